// Stands in for MvvmCross.Platform.Droid's activity contracts: IMvxAndroidCurrentTopActivity (the activity on top,
// which dialogs and the presenter use), IMvxAndroidActivityLifetimeListener and IMvxStartActivityForResult.
using Android.App;
using Android.Content;
using Android.OS;

namespace MvvmCross.Platform.Droid.Platform
{
	public interface IMvxAndroidCurrentTopActivity
	{
		Activity Activity { get; }
	}
}

namespace MvvmCross.Platform.Droid.Views
{
	public interface IMvxAndroidActivityLifetimeListener
	{
		void OnCreate(Activity activity);
		void OnStart(Activity activity);
		void OnResume(Activity activity);
		void OnPause(Activity activity);
		void OnStop(Activity activity);
		void OnDestroy(Activity activity);
	}

	public interface IMvxStartActivityForResult
	{
		void MvxInternalStartActivityForResult(Intent intent, int requestCode);
	}
}
