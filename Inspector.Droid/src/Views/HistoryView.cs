using Android.OS;
using Android.Views;
using Inspector.Core.ViewModels;
using Inspector.Droid.UIHelpers;
using Inspector.Droid.Views.Controls;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Shared.Attributes;
using MvvmCross.Droid.Support.V4;

namespace Inspector.Droid.Views
{
	/// <summary>
	/// Processed audits grouped by the chosen grouping; the first group opens expanded and the
	/// open groups are kept across pause and resume. Placed into contentFrame of MainMenuView.
	/// </summary>
	[MvxFragment(typeof(MainMenuViewModel), Resource.Id.contentFrame)]
	public sealed class HistoryView
		: MvxFragment<HistoryViewModel>
	{
		private ExpandedGroupsKeeper expandedGroupsKeeper;

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			View rootView = this.BindingInflate(Resource.Layout.HistoryView, container, false);

			var historyList = rootView.FindViewById<HistoryExpandableListView>(Resource.Id.history_list);
			if (expandedGroupsKeeper == null)
			{
				expandedGroupsKeeper = new ExpandedGroupsKeeper(historyList, ExpandedGroupsKeeperBehaviour.FirstExpanded);
			}
			else
			{
				expandedGroupsKeeper.Update(historyList);
			}

			return rootView;
		}

		public override void OnResume()
		{
			base.OnResume();
			expandedGroupsKeeper?.OnResume();
		}

		public override void OnPause()
		{
			expandedGroupsKeeper?.OnPause();
			base.OnPause();
		}
	}
}
