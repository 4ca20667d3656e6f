// Stand-in for MvvmCross's weak subscriptions: the source holds only a weak reference to the handler's
// target, so a subscriber can be collected; disposing unsubscribes.
using System;
using System.Collections.Specialized;
using System.Reflection;
using System.Windows.Input;

namespace MvvmCross.Platform.WeakSubscription
{
	public static class MvxWeakSubscriptionExtensions
	{
		public static IDisposable WeakSubscribe(this INotifyCollectionChanged source, EventHandler<NotifyCollectionChangedEventArgs> eventHandler)
		{
			var weak = new WeakHandler<NotifyCollectionChangedEventArgs>(eventHandler);
			NotifyCollectionChangedEventHandler forward = null;
			forward = (sender, args) => { if (!weak.Invoke(sender, args)) source.CollectionChanged -= forward; };
			source.CollectionChanged += forward;
			return new Unsubscriber(() => source.CollectionChanged -= forward);
		}

		public static IDisposable WeakSubscribe(this ICommand source, EventHandler<EventArgs> eventHandler)
		{
			var weak = new WeakHandler<EventArgs>(eventHandler);
			EventHandler forward = null;
			forward = (sender, args) => { if (!weak.Invoke(sender, args)) source.CanExecuteChanged -= forward; };
			source.CanExecuteChanged += forward;
			return new Unsubscriber(() => source.CanExecuteChanged -= forward);
		}

		/// <summary>Subscribes to the source's event of the given name, whose type is EventHandler.</summary>
		public static IDisposable WeakSubscribe<TSource>(this TSource source, string eventName, EventHandler eventHandler) where TSource : class
		{
			var eventInfo = source.GetType().GetEvent(eventName, BindingFlags.Public | BindingFlags.Instance)
				?? throw new ArgumentException("No event " + eventName + " on " + source.GetType().FullName);
			var weak = new WeakHandler<EventArgs>(eventHandler);
			EventHandler forward = null;
			forward = (sender, args) => { if (!weak.Invoke(sender, args)) eventInfo.RemoveEventHandler(source, forward); };
			eventInfo.AddEventHandler(source, forward);
			return new Unsubscriber(() => eventInfo.RemoveEventHandler(source, forward));
		}

		sealed class WeakHandler<TArgs>
		{
			readonly WeakReference target;
			readonly MethodInfo method;
			readonly Delegate staticHandler;

			/// <summary>Keeps the handler's target only weakly (a static handler is kept as it is).</summary>
			public WeakHandler(Delegate handler)
			{
				if (handler.Target == null)
					staticHandler = handler;
				else
					target = new WeakReference(handler.Target);
				method = handler.Method;
			}

			/// <summary>Calls the handler; false once its target has been collected.</summary>
			public bool Invoke(object sender, TArgs args)
			{
				if (staticHandler != null)
				{
					staticHandler.DynamicInvoke(sender, args);
					return true;
				}

				var alive = target.Target;
				if (alive == null)
					return false;
				method.Invoke(alive, BindingFlags.DoNotWrapExceptions, null, new object[] { sender, args }, null);
				return true;
			}
		}

		sealed class Unsubscriber : IDisposable
		{
			Action unsubscribe;

			public Unsubscriber(Action unsubscribe)
			{
				this.unsubscribe = unsubscribe;
			}

			public void Dispose()
			{
				unsubscribe?.Invoke();
				unsubscribe = null;
			}
		}
	}
}
