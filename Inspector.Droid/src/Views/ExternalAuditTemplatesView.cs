/*
 * Hosts the shared-template list in a layout with its own toolbar, which becomes the action bar
 * with a fixed title; pressing Up finishes the activity instead of navigating anywhere.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Inspector.Core.ViewModels;
using Inspector.Droid.Views.MvvmCrossBackwardCompatibility;

namespace Inspector.Droid.Views
{
	/// <summary>
	/// Shared audit templates of one organization type; a tap loads the template into the organization.
	/// </summary>
	[Activity(Label = "ExternalAuditTemplatesView", LaunchMode = LaunchMode.SingleTop, WindowSoftInputMode = SoftInput.StateHidden)]
	public sealed class ExternalAuditTemplatesView
		: InspectorMvxAppCompactActivity<ExternalAuditTemplatesViewModel>
	{
		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			SetContentView(Resource.Layout.ExternalAuditTemplatesView);

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			// SupportActionBar is used only after this call has made the toolbar the action bar.
			SetSupportActionBar(toolbar);

			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);
			SupportActionBar.Title = GetString(Resource.String.title_external_templates);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if(item.ItemId == global::Android.Resource.Id.Home)
			{
				// Finishing pops this activity, so the screen that opened the list shows again;
				// true stops further handling of the item.
				Finish();
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
