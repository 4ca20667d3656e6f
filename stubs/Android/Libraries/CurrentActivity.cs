// Stand-in for the Xamarin plugin Plugin.CurrentActivity: the current activity is the one the app sets
// (Plugin.Permissions and Plugin.Connectivity stand in stubs/Plugins).
using System;

namespace Plugin.CurrentActivity
{
	public interface ICurrentActivity
	{
		Android.App.Activity Activity { get; set; }
	}

	public static class CrossCurrentActivity
	{
		static readonly CurrentActivityImplementation current = new CurrentActivityImplementation();

		public static ICurrentActivity Current => current;

		sealed class CurrentActivityImplementation : ICurrentActivity
		{
			WeakReference<Android.App.Activity> activity;

			public Android.App.Activity Activity
			{
				get => activity != null && activity.TryGetTarget(out var a) ? a : null;
				set => activity = value == null ? null : new WeakReference<Android.App.Activity>(value);
			}
		}
	}
}
