/*
 * Builds the registration screen: the layout is inflated, its toolbar becomes the action bar with
 * an Up arrow, and pressing Up abandons the form by finishing the activity.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Inspector.Core.ViewModels;
using Inspector.Droid.Views.MvvmCrossBackwardCompatibility;

namespace Inspector.Droid.Views
{
	/// <summary>
	/// Organization registration form; the organization type is picked from a bound spinner.
	/// </summary>
	[Activity(Label = "RegisterOrganizationView", LaunchMode = LaunchMode.SingleTop, WindowSoftInputMode = SoftInput.StateHidden)]
	public sealed class RegisterOrganizationView
		: InspectorMvxAppCompactActivity<RegisterOrganizationViewModel>
	{
		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			SetContentView(Resource.Layout.RegisterOrganizationView);

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);

			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);
			// The title comes from the core project's resources rather than the Android string
			// table.
			SupportActionBar.Title = Inspector.Core.Resources.CreateNewOrganization;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if(item.ItemId == global::Android.Resource.Id.Home)
			{
				// Finishing drops whatever was typed into the form and returns to the previous
				// screen.
				Finish();
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
