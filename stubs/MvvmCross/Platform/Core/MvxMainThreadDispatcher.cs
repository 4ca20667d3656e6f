// Stand-in for a platform's MvvmCross main-thread dispatcher: the thread that builds it is the main
// thread; work asked for from it runs at once, work asked for from other threads waits in a queue
// until the host pumps it (RunPending / WaitAndRunPending). The constructor also makes the main thread's
// SynchronizationContext post into that queue, so awaits and FromCurrentSynchronizationContext continue
// there. RunInline makes every request run at once on the calling thread (for tests).
using System;
using System.Collections.Concurrent;
using System.Threading;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Platform.Core
{
	public class MvxMainThreadDispatcher : IMvxMainThreadDispatcher
	{
		readonly BlockingCollection<Tuple<Action, bool>> queue = new BlockingCollection<Tuple<Action, bool>>();
		readonly int mainThreadId;

		public MvxMainThreadDispatcher(bool runInline = false)
		{
			RunInline = runInline;
			mainThreadId = Environment.CurrentManagedThreadId;
			SynchronizationContext.SetSynchronizationContext(new MainThreadSynchronizationContext(this));
		}

		public bool RunInline { get; }

		public bool IsOnMainThread { get { return Environment.CurrentManagedThreadId == mainThreadId; } }

		public bool RequestMainThreadAction(Action action, bool maskExceptions = true)
		{
			if (RunInline || IsOnMainThread)
				Run(action, maskExceptions);
			else
				queue.Add(Tuple.Create(action, maskExceptions));
			return true;
		}

		/// <summary>Runs every queued action on the calling (main) thread; returns how many ran.</summary>
		public int RunPending()
		{
			var count = 0;
			Tuple<Action, bool> item;
			while (queue.TryTake(out item))
			{
				Run(item.Item1, item.Item2);
				count++;
			}
			return count;
		}

		/// <summary>Waits up to timeout for a queued action, then runs all queued ones; returns how many ran.</summary>
		public int WaitAndRunPending(TimeSpan timeout)
		{
			Tuple<Action, bool> item;
			if (!queue.TryTake(out item, timeout))
				return 0;
			Run(item.Item1, item.Item2);
			return 1 + RunPending();
		}

		sealed class MainThreadSynchronizationContext : SynchronizationContext
		{
			readonly MvxMainThreadDispatcher dispatcher;

			public MainThreadSynchronizationContext(MvxMainThreadDispatcher dispatcher)
			{
				this.dispatcher = dispatcher;
			}

			public override void Post(SendOrPostCallback callback, object state)
			{
				if (dispatcher.RunInline)
					callback(state);
				else
					dispatcher.queue.Add(Tuple.Create<Action, bool>(() => callback(state), false));
			}

			public override void Send(SendOrPostCallback callback, object state)
			{
				if (dispatcher.RunInline || dispatcher.IsOnMainThread)
				{
					callback(state);
					return;
				}

				using (var done = new ManualResetEventSlim())
				{
					dispatcher.queue.Add(Tuple.Create<Action, bool>(() => { try { callback(state); } finally { done.Set(); } }, false));
					done.Wait();
				}
			}

			public override SynchronizationContext CreateCopy()
			{
				return this;
			}
		}

		static void Run(Action action, bool maskExceptions)
		{
			if (!maskExceptions)
			{
				action();
				return;
			}

			try
			{
				action();
			}
			catch (Exception e)
			{
				MvxTrace.Error("Exception masked on the main thread: {0}", e);
			}
		}
	}
}
