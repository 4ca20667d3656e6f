/*
 * Collects disposables and disposes them in reverse push order, once. Afterwards the stack is
 * null, which IsDisposed reports and Push rejects.
 */
using System;
using System.Collections.Generic;

namespace Common
{
	public sealed class StackDisposable : IDisposable
	{
		public bool IsDisposed { get { return this.disposables == null; } }

		Stack<IDisposable> disposables = new Stack<IDisposable>();

		public void Push(IDisposable disposable)
		{
			if (disposable == null)
				throw new ArgumentNullException("disposable");
			if (this.disposables == null)
				throw new ObjectDisposedException("StackDisposable");
			this.disposables.Push(disposable);
		}

		public void Dispose()
		{
			if (this.disposables == null)
				return;
			var disposables = this.disposables;
			this.disposables = null;
			while (disposables.Count > 0)
			{
				disposables.Pop().Dispose();
			}
		}
	}
}
