// Stands in for MvvmCross.Droid.Views' MvxAndroidLifetimeMonitor: hears every activity's lifecycle (through the
// application's activity lifecycle callbacks) and keeps the activity now on top for IMvxAndroidCurrentTopActivity.
using Android.App;
using Android.OS;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Droid.Views;

namespace MvvmCross.Droid.Views
{
	/// <summary>
	/// The library's monitor also derives from its lifetime monitor base and raises
	/// lifetime-changed events as activities come and go; this stub only keeps the top activity and
	/// raises no such events.
	/// </summary>
	public class MvxAndroidLifetimeMonitor : IMvxAndroidActivityLifetimeListener, IMvxAndroidCurrentTopActivity
	{
		public Activity Activity { get; private set; }

		public virtual void OnCreate(Activity activity)
		{
			Activity = activity;
		}

		public virtual void OnStart(Activity activity)
		{
			Activity = activity;
		}

		public virtual void OnResume(Activity activity)
		{
			Activity = activity;
		}

		public virtual void OnPause(Activity activity)
		{
		}

		public virtual void OnStop(Activity activity)
		{
		}

		public virtual void OnDestroy(Activity activity)
		{
			if (Activity == activity)
				Activity = DeviceHost.TopActivity == activity ? null : DeviceHost.TopActivity;
		}

		/// <summary>Passes the application's activity lifecycle callbacks to a lifetime listener.</summary>
		internal sealed class Callbacks : Java.Lang.Object, Application.IActivityLifecycleCallbacks
		{
			readonly IMvxAndroidActivityLifetimeListener listener;

			public Callbacks(IMvxAndroidActivityLifetimeListener listener)
			{
				this.listener = listener;
			}

			public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => listener.OnCreate(activity);

			public void OnActivityStarted(Activity activity) => listener.OnStart(activity);

			public void OnActivityResumed(Activity activity) => listener.OnResume(activity);

			public void OnActivityPaused(Activity activity) => listener.OnPause(activity);

			public void OnActivityStopped(Activity activity) => listener.OnStop(activity);

			public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
			{
			}

			public void OnActivityDestroyed(Activity activity) => listener.OnDestroy(activity);
		}
	}
}
