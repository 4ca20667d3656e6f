/*
 * Keeps the expanded groups of an expandable list across pause and resume. OnPause saves an
 * expanded flag for each group index, and OnResume expands those groups again. Before any pause
 * has been saved, OnResume applies the default behaviour instead. Update swaps in a new list view
 * and keeps the saved flags. Both methods do nothing unless the adapter is an
 * MvxExpandableListAdapter.
 */
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Droid.Views;

namespace Inspector.Droid.UIHelpers
{
    public sealed class ExpandedGroupsKeeper
    {
        private MvxExpandableListView expandableListView;
        private readonly ExpandedGroupsKeeperBehaviour defaultBehaviour;

        /// <summary>
        /// Null until the first OnPause; each pause builds a new list.
        /// </summary>
        private List<bool> expandedGroups;

        public ExpandedGroupsKeeper
        (
            MvxExpandableListView expandableListView,
            ExpandedGroupsKeeperBehaviour defaultBehaviour
        )
        {
            this.expandableListView = expandableListView;
            this.defaultBehaviour = defaultBehaviour;
        }

        public void Update(MvxExpandableListView newExpandableListView)
        {
            this.expandableListView = newExpandableListView;
        }

        public void OnResume()
        {
            if (!(expandableListView.ExpandableListAdapter is MvxExpandableListAdapter adapter))
            {
                return;
            }

            if (expandedGroups == null)
            {
                switch (defaultBehaviour)
                {
                    case ExpandedGroupsKeeperBehaviour.FirstExpanded:
                        if (adapter.GroupCount > 0)
                        {
                            expandableListView.ExpandGroup(0);
                        }

                        break;

                    case ExpandedGroupsKeeperBehaviour.AllExpanded:
                        for (var i = 0; i < adapter.GroupCount; i++)
                        {
                            expandableListView.ExpandGroup(i);
                        }

                        break;
                }
            }
            else
            {
                // Groups are only expanded, never collapsed. Example: saved [false, true, true]
                // with two groups now expands only group 1, and index 2 is skipped.
                for (var i = 0; i < expandedGroups.Count; i++)
                {
                    if (i >= adapter.GroupCount)
                    {
                        break;
                    }

                    if (expandedGroups[i])
                    {
                        expandableListView.ExpandGroup(i);
                    }
                }
            }
        }

        public void OnPause()
        {
            if (!(expandableListView.ExpandableListAdapter is MvxExpandableListAdapter adapter))
            {
                return;
            }

            expandedGroups = new List<bool>();

            for (var i = 0; i < adapter.GroupCount; i++)
            {
                expandedGroups.Add(expandableListView.IsGroupExpanded(i));
            }
        }
    }

    public enum ExpandedGroupsKeeperBehaviour
    {
        FirstExpanded = 0,
        AllExpanded = 1
    }
}
