/*
 * Shows an audit's result screen. OnViewModelSet inflates the layout and sets up a toolbar with an
 * up button and the AuditResult title, and the up button finishes the activity.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Inspector.Core.ViewModels;
using Inspector.Droid.Views.MvvmCrossBackwardCompatibility;

namespace Inspector.Droid.Views
{
	/// <summary>
	/// Results of a processed audit per checklist, its comment, and the commands to complete or export it.
	/// </summary>
	[Activity(Label = "AuditResultReportView", LaunchMode = LaunchMode.SingleTop, WindowSoftInputMode = SoftInput.StateHidden)]
	public sealed class AuditResultReportView
		: InspectorMvxAppCompactActivity<AuditResultReportViewModel>
	{
		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			// The layout must be set before the toolbar is looked up, because FindViewById
			// searches only the current content view.
			SetContentView(Resource.Layout.AuditResultReportView);

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);

			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);
			SupportActionBar.Title = Inspector.Core.Resources.AuditResult;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// Only the up button is handled here; every other menu item goes to the base class.
			if(item.ItemId == global::Android.Resource.Id.Home)
			{
				Finish();
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
