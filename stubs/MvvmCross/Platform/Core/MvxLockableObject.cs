// Stand-in for MvvmCross's MvxLockableObject: runs actions under one lock per object, now when the
// lock is free, otherwise on the thread pool once it is.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MvvmCross.Platform.Core
{
	public abstract class MvxLockableObject
	{
		readonly object lockObject = new object();

		protected void RunSyncWithLock(Action action)
		{
			lock (lockObject)
			{
				action();
			}
		}

		protected void RunSyncOrAsyncWithLock(Action action, Action whenComplete = null)
		{
			if (Monitor.TryEnter(lockObject))
			{
				try
				{
					action();
				}
				finally
				{
					Monitor.Exit(lockObject);
				}
				whenComplete?.Invoke();
			}
			else
			{
				Task.Run(() =>
				{
					RunSyncWithLock(action);
					whenComplete?.Invoke();
				});
			}
		}
	}
}
