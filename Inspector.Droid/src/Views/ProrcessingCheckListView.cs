/*
 * Fragment for one checklist, placed in the audit activity's contentFrame. It inflates a bound
 * layout and links the employee selector to the view model by hand. The selector first shows
 * VerifiableSelectorModel, and every later selection is written back to that property.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Inspector.Core.ViewModels.AuditProcessing;
using Inspector.Droid.Views.Controls;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Shared.Attributes;
using MvvmCross.Droid.Support.V4;

namespace Inspector.Droid.Views
{
	[MvxFragment(typeof(ProrcessingAuditViewModel), Resource.Id.contentFrame)]
	public sealed class ProrcessingCheckListView
		: MvxFragment<ProrcessingCheckListViewModel>
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			// With attachToRoot false, the container adds the view itself after OnCreateView
			// returns.
			View rootView = this.BindingInflate(Resource.Layout.ProrcessingCheckListView, container, false);

			#region Binding Controls
			BaseAppCompatAutoCompleteTextView employee =
				rootView.FindViewById<BaseAppCompatAutoCompleteTextView>(Resource.Id.emplSelector);

			employee.SelectedItem = ViewModel.VerifiableSelectorModel;
			employee.SelectedItemChanged += (row) =>
			{
				// The cast throws if the control reports a row that isn't an
				// EmployeeItemSelectorModel.
				ViewModel.VerifiableSelectorModel = (EmployeeItemSelectorModel)row;
			};
			#endregion

			return rootView;
		}
	}
}
