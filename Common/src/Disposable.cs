/*
 * Wraps a delegate as an IDisposable, and every Dispose call invokes that delegate.
 */
using System;

namespace Common
{
	public sealed class Disposable : IDisposable
	{
		readonly Action onDisposeAction;

		private Disposable(Action onDisposeAction)
		{
			this.onDisposeAction = onDisposeAction;
		}

		public static Disposable Create(Action action) => new Disposable(action);

		public void Dispose() => this.onDisposeAction();
	}
}
