/*
 * Shows a photo screen whose toolbar title comes from the view model, with an Up arrow that closes
 * the activity; the image and its commands come from the bound layout.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Inspector.Core.ViewModels;
using Inspector.Droid.Views.MvvmCrossBackwardCompatibility;

namespace Inspector.Droid.Views
{
	/// <summary>
	/// A task photo at full size, with commands to replace or delete it.
	/// </summary>
	[Activity(Label = "PhotoPreviewView", LaunchMode = LaunchMode.SingleTop, WindowSoftInputMode = SoftInput.StateHidden)]
	public sealed class PhotoPreviewView
		: InspectorMvxAppCompactActivity<PhotoPreviewViewModel>
	{
		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			SetContentView(Resource.Layout.PhotoPreviewView);

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);

			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);
			// Taken once from ViewModel.Title, so a later change of the title is not shown.
			SupportActionBar.Title = ViewModel.Title;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if(item.ItemId == global::Android.Resource.Id.Home)
			{
				// Up closes the preview and returns to the screen beneath it.
				Finish();
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
