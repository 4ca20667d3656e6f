/*
 * Launcher activity that shows the splash layout while MvvmCross starts; NoHistory keeps it off
 * the back stack.
 */
using Android.App;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace Inspector.Droid.Views
{
	[Activity(
		Label = "Service Inspector (old)",
		MainLauncher = true,
		NoHistory = true)]
	public class SplashScreenActivity
		: MvxSplashScreenAppCompatActivity
	{
		public SplashScreenActivity()
			: base(Resource.Layout.SplashScreenActivity)
		{
		}
	}
}
