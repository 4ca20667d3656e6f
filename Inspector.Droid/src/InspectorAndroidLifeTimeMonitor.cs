/*
 * Passes Android activity pause, resume and destroy events on to the app's view models. Each
 * override first lets the MvvmCross base monitor do its own tracking. Then, if the activity is an
 * MvvmCross Android view whose view model derives from BaseViewModel, it calls that view model's
 * matching hook. Any other activity, and a null or unrelated view model, is skipped silently.
 */
using Android.App;
using Inspector.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Views;

namespace Inspector.Droid
{
	sealed class InspectorAndroidLifeTimeMonitor : MvxAndroidLifetimeMonitor
	{
		public override void OnPause(Activity activity)
		{
			base.OnPause(activity);

            var activityMVx = activity as IMvxAndroidView;

            if (activityMVx == null)
                return;

            var viewModel = activityMVx.ViewModel as BaseViewModel;

			if (viewModel == null)
                return;

            viewModel.ViewPaused();
        }

		public override void OnResume(Activity activity)
		{
			base.OnResume(activity);

            var activityMVx = activity as IMvxAndroidView;

            if (activityMVx == null)
                return;

            var viewModel = activityMVx.ViewModel as BaseViewModel;

			if (viewModel == null)
                return;

            viewModel.ViewResume();
        }

		public override void OnDestroy(Activity activity)
		{
			base.OnDestroy(activity);

            var activityMVx = activity as IMvxAndroidView;

            if (activityMVx == null)
                return;

            var viewModel = activityMVx.ViewModel as BaseViewModel;

			if (viewModel == null)
                return;

            viewModel.ViewDestroyed();
        }
	}
}
