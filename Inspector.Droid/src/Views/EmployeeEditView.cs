/*
 * Sets up the employee screen once its view model is attached: the layout is inflated, its toolbar
 * becomes the action bar with an Up arrow, and that arrow closes the activity.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Inspector.Core.ViewModels;
using Inspector.Droid.Views.MvvmCrossBackwardCompatibility;

namespace Inspector.Droid.Views
{
	/// <summary>
	/// An employee and the inspected objects bound to them; a tap on a row toggles the binding.
	/// </summary>
	[Activity(Label = "EmployeeEditView", LaunchMode = LaunchMode.SingleTop, WindowSoftInputMode = SoftInput.StateHidden)]
	public sealed class EmployeeEditView
		: InspectorMvxAppCompactActivity<EmployeeEditViewModel>
	{
		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			SetContentView(Resource.Layout.EmployeeEditView);

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);

			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);
			// Read once here, so a later change of EmployeeName leaves the title as it was.
			SupportActionBar.Title = ViewModel.EmployeeName;
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if(item.ItemId == global::Android.Resource.Id.Home)
			{
				// Up only ends this activity, so the user returns to whichever screen started it;
				// true marks the item as handled.
				Finish();
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
