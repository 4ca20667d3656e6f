using Android.App;
using Android.Content.PM;
using Android.Views;
using Inspector.Core.ViewModels;
using Inspector.Droid.Views.MvvmCrossBackwardCompatibility;

namespace Inspector.Droid.Views
{
	/// <summary>
	/// Roles that may run the audit; a tap on a row toggles it, and the choice is saved when the screen pauses.
	/// </summary>
	[Activity(Label = "AuditToRoleBindingsView", LaunchMode = LaunchMode.SingleTop, WindowSoftInputMode = SoftInput.StateHidden)]
	public sealed class AuditToRoleBindingsView
		: InspectorMvxAppCompactActivity<AuditToRoleBindingsViewModel>
	{
		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			SetContentView(Resource.Layout.AuditToRoleBindingsView);

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);

			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);
			SupportActionBar.Title = GetString(Resource.String.title_roles);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if(item.ItemId == global::Android.Resource.Id.Home)
			{
				Finish();
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
