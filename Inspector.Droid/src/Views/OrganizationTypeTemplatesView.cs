/*
 * Shows the organization types in its layout under a toolbar that serves as the action bar; the
 * title is a fixed string resource, and Up closes the activity rather than opening a parent
 * screen.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Inspector.Core.ViewModels;
using Inspector.Droid.Views.MvvmCrossBackwardCompatibility;

namespace Inspector.Droid.Views
{
	/// <summary>
	/// Organization types that offer shared audit templates; a tap lists the templates of the type.
	/// </summary>
	[Activity(Label = "OrganizationTypeTemplatesView", LaunchMode = LaunchMode.SingleTop, WindowSoftInputMode = SoftInput.StateHidden)]
	public sealed class OrganizationTypeTemplatesView
		: InspectorMvxAppCompactActivity<OrganizationTypeTemplatesViewModel>
	{
		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			SetContentView(Resource.Layout.OrganizationTypeTemplatesView);

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			// The toolbar has to be the action bar before the SupportActionBar calls that follow.
			SetSupportActionBar(toolbar);

			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);
			SupportActionBar.Title = GetString(Resource.String.title_organization_types);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if(item.ItemId == global::Android.Resource.Id.Home)
			{
				// Returning true after Finish keeps the base class from handling Up as well.
				Finish();
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
