/*
 * Opens an audit: a toolbar titled with AuditName, with up navigation to MainMenuView through the
 * declared parent activity. The inspect-object selector starts at
 * SelectedInspectObjectSelectorModel and writes every new choice back to it.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Inspector.Core;
using Inspector.Core.ViewModels;
using Inspector.Droid.Adapters.InputFilters;
using Inspector.Droid.Converters;
using Inspector.Droid.Views.Controls;
using Inspector.Droid.Views.MvvmCrossBackwardCompatibility;
using MvvmCross.Binding.ExtensionMethods;

namespace Inspector.Droid.Views
{
	[Activity(Label = "StartAuditView", LaunchMode = LaunchMode.SingleTop,
		ParentActivity = typeof(MainMenuView))]
	public sealed class StartAuditView
		: InspectorMvxAppCompactActivity<StartAuditViewModel>
	{
		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			// Inflated after base.OnViewModelSet so the bound layout has its view model.
			SetContentView(Resource.Layout.StartAuditView);

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);

			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);
			SupportActionBar.Title = ViewModel.AuditName;

			#region Binding Controls
			BaseAppCompatAutoCompleteTextView inspectObject = 
				FindViewById<BaseAppCompatAutoCompleteTextView>(Resource.Id.actInspectObjectSelector);

			inspectObject.SelectedItem = ViewModel.SelectedInspectObjectSelectorModel;
			inspectObject.SelectedItemChanged += (row) =>
			{
				// The cast throws if the row isn't an InspectObjectItemSelectorModel.
				ViewModel.SelectedInspectObjectSelectorModel = (InspectObjectItemSelectorModel)row;
			};
			#endregion
		}
	}
}
