/*
 * Hosts the main screen: a toolbar, a navigation drawer and a content area whose screen is picked
 * by MainMenuViewModel commands. Once the view model is set, the layout is built, the drawer menu
 * is titled and filtered, and either the audits list or the tasks screen opens based on
 * CurrentState. A drawer tap only records the item id, and the matching command runs when the
 * drawer-closed event fires. The checked entry is then resynced from CurrentState.
 */
using System;

using Android.App;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Content.PM;
using MvvmCross.Droid.Support.V7.AppCompat;
using Android.Support.Design.Widget;
using Android.Views;
using Inspector.Core;
using Inspector.Core.ViewModels;
using MvvmCross;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using Inspector.Droid.Views.Controls;
using MvvmCross.Droid.Shared.Presenter;

namespace Inspector.Droid.Views
{
    [Activity(
		Label = "MainMenuView",
		LaunchMode = LaunchMode.SingleTop)]
    public class MainMenuView
		: NonCachingFragmentCompatActivity<MainMenuViewModel>
	{
		private DrawerLayout mDrawer;
		/// <summary>
		/// Set by a drawer tap and cleared after the deferred command runs, so closing the drawer
		/// by swipe or back runs no command.
		/// </summary>
		private bool mDrawerItemClicked;
		/// <summary>
		/// Id of the tapped item; 0 means no tap is pending.
		/// </summary>
		private int mDrawerLastSelectedItemId;
		private NavigationView nvDrawer;
		private Toolbar toolbar;
		private MvxActionBarDrawerToggle actionBarDrawerToggle;
		/// <summary>
		/// Creates the toggle that OnOptionsItemSelected, OnPostCreate and OnConfigurationChanged
		/// all use, so it must run before them.
		/// </summary>
		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();

			SetContentView(Resource.Layout.MainMenuView);

			toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);

			mDrawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
			nvDrawer = FindViewById<NavigationView>(Resource.Id.nvView);
			SetMenuItemsTitles();
			HideMenuItemsIfNeeded();

			actionBarDrawerToggle =
				new MvxActionBarDrawerToggle(this, mDrawer, toolbar, Resource.String.drawer_open, Resource.String.drawer_close);
			actionBarDrawerToggle.DrawerClosed += OnDrawerToggleOnDrawerClosed;

			mDrawer.AddDrawerListener(actionBarDrawerToggle);

			nvDrawer.NavigationItemSelected += OnMenuItemNavigationSelected;

			// Audits opens the audits list, and every other state falls back to the tasks screen.
			if(ViewModel.CurrentState == MainMenuState.Audits)
			{
				ViewModel.ShowAuditsListCommand.Execute(null);
			}
			else
			{
				ViewModel.ShowTasksCommand.Execute(null);
			}
			UpdateSelecteInMenuItem();
		}

		private void OnMenuItemNavigationSelected(object sender, NavigationView.NavigationItemSelectedEventArgs navigationItemSelectedEventArgs)
		{
			mDrawerItemClicked = true;
			mDrawerLastSelectedItemId = navigationItemSelectedEventArgs.MenuItem.ItemId;
			mDrawer.CloseDrawers();
		}

		private void OnDrawerToggleOnDrawerClosed(object sender, ActionBarDrawerEventArgs actionBarDrawerEventArgs)
		{
			// The switch maps drawer ids to commands. Ids it doesn't list go to default but still
			// resync the checks and reset the pending state.
			if (mDrawerItemClicked && mDrawerLastSelectedItemId != 0)
			{
				switch (mDrawerLastSelectedItemId)
				{
					case (Resource.Id.notifications):
						ViewModel.ShowTasksCommand.Execute(null);
						break;
					case (Resource.Id.shopping):
						ViewModel.ShowAuditsListCommand.Execute(null);
						break;
					case (Resource.Id.history):
						ViewModel.ShowHistoryCommand.Execute(null);
						break;
					case (Resource.Id.quit):
						ViewModel.QuitCommand.Execute(null);
						break;
					case (Resource.Id.employee):
						ViewModel.ShowEmployeesCommand.Execute(null);
						break;
					default:
						break;
				}

				UpdateSelecteInMenuItem();
				mDrawerItemClicked = false;
				mDrawerLastSelectedItemId = 0;
			}
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// The toggle handles the home button first; if it declines, the home item still opens
			// the drawer from the start edge.
			if (actionBarDrawerToggle.OnOptionsItemSelected(item))
			{
				return true;
			}

			if(item.ItemId == global::Android.Resource.Id.Home)
			{
				mDrawer.OpenDrawer(Android.Support.V4.View.GravityCompat.Start);
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}

		protected override void OnPostCreate(Bundle savedInstanceState)
		{
			base.OnPostCreate(savedInstanceState);
			// Syncs the drawer indicator with the drawer's restored open or closed state.
			actionBarDrawerToggle.SyncState();
		}

		public override void OnConfigurationChanged(global::Android.Content.Res.Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			actionBarDrawerToggle.OnConfigurationChanged(newConfig);
		}

		private void SetMenuItemsTitles()
		{
			var menu = nvDrawer.Menu;

			menu.FindItem(Resource.Id.menu_list).SetTitle(Inspector.Core.Resources.MainMenu);
			menu.FindItem(Resource.Id.notifications).SetTitle(Inspector.Core.Resources.Tasks);
			menu.FindItem(Resource.Id.shopping).SetTitle(Inspector.Core.Resources.Checklists);
			menu.FindItem(Resource.Id.history).SetTitle(Inspector.Core.Resources.ProcessedChecklists);
			menu.FindItem(Resource.Id.employee).SetTitle(Inspector.Core.Resources.Employees);
			menu.FindItem(Resource.Id.quit).SetTitle(Inspector.Core.Resources.LogOut);
		}

		private void HideMenuItemsIfNeeded()
		{
			// Hides the entry at position 3 of the first item's submenu when ShowNomenclature is
			// false; the position decides which entry goes, not an id.
			var subMenu = nvDrawer.Menu.GetItem(0).SubMenu;

			if (!ViewModel.ShowNomenclature)
			{
				subMenu.GetItem(3).SetVisible(false);
			}
		}

		private void UpdateSelecteInMenuItem()
		{
			var subMenu = nvDrawer.Menu.GetItem(0).SubMenu;

			// Position i is checked only when CurrentState's underlying value equals i, so the
			// enum order must follow the menu order. For example, state value 2 checks the third
			// entry and unchecks positions 0, 1, 3 and 4. Null items are skipped.
			for(int i=0; i<5; i++)
			{
				var item = subMenu.GetItem(i);
				if(item != null)
				{
					item.SetChecked(ViewModel.CurrentState == (MainMenuState)i);
				}
			}
		}
	}
}
