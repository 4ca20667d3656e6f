using Android.App;
using Android.Content.PM;
using Android.Widget;
using Inspector.Core.ViewModels;
using Inspector.Droid.Views.MvvmCrossBackwardCompatibility;

namespace Inspector.Droid.Views
{
	/// <summary>
	/// Shown once after an organization is registered; its button opens the main menu with the back
	/// stack cleared.
	/// </summary>
	[Activity(Label = "IntroductionView", LaunchMode = LaunchMode.SingleTop)]
	public sealed class IntroductionView
		: InspectorMvxAppCompactActivity<IntroductionViewModel>
	{
		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			SetContentView(Resource.Layout.IntroductionView);

			// The view model offers a method rather than a command, so the button calls it here.
			FindViewById<Button>(Resource.Id.btnStart).Click += (sender, args) => ViewModel.ShowMainMenuViewModel();
		}
	}
}
