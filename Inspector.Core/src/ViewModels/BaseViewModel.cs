/*
 * Base view model that owns disposables registered through AddDisposable and disposes them at most
 * once, when Dispose or ViewDestroyed runs. ViewResume and ViewPaused are empty hooks for
 * subclasses.
 */
using System;

using Common;

using MvvmCross.Core.ViewModels;

namespace Inspector.Core.ViewModels
{
	public abstract class BaseViewModel : MvxViewModel, IDisposable
	{
		private readonly StackDisposable disposables = new StackDisposable();
		private bool isDisposed;

		protected bool IsDisposed { get { return isDisposed; } }

		public virtual void Dispose()
		{
			if (isDisposed)
				return;
			disposables.Dispose();
			isDisposed = true;
		}

		protected T AddDisposable<T>(T disposable) where T : IDisposable
		{
			disposables.Push(disposable);
			return disposable;
		}

		public virtual void ViewResume() {}
		public virtual void ViewPaused() {}

		public virtual void ViewDestroyed()
		{
			Dispose();
		}

		/// <summary>
		/// Builds a new command on every read, and that command closes this view model.
		/// </summary>
		public MvxCommand GoBackCommand { get { return new MvxCommand(() => Close(this)); } }
	}
}
