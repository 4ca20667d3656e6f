/*
 * Runs an action on the thread pool after dueTime milliseconds, up to callCount times with period
 * milliseconds between starts, until Dispose cancels.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Common
{
	public sealed class Timer : CancellationTokenSource, IDisposable
	{
		delegate void TimerCallback(object state);

		public Timer(Action action, int period, int callCount = int.MaxValue) : this(action, period, period, callCount)
		{
		}

		public Timer(Action action, int dueTime, int period, int callCount = int.MaxValue)
		{
			// Cancelling during the first delay leaves the delay task not run to completion, so
			// the loop never starts; runs are not awaited and may overlap.
			Task.Delay(dueTime, Token).ContinueWith((_) =>
			{
				for (int i = 0; i < callCount; i++)
				{
					if (IsCancellationRequested) break;
					Task.Run(action);
					Task.Delay(period).Wait();
				}
			}, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion | TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
		}

		public void Dispose() => Cancel();
	}
}
