// Stands in for MvvmCross.Droid.Support.V7.AppCompat's MvxActionBarDrawerToggle: the AppCompat drawer toggle that
// also raises a C# event when the drawer has closed.
using System;
using Android.App;
using Android.Support.V4.Widget;
using Android.Views;

namespace MvvmCross.Droid.Support.V7.AppCompat
{
	public class ActionBarDrawerEventArgs : EventArgs
	{
	}

	public class MvxActionBarDrawerToggle : Android.Support.V7.App.ActionBarDrawerToggle
	{
		public MvxActionBarDrawerToggle(Activity activity, DrawerLayout drawerLayout, Android.Support.V7.Widget.Toolbar toolbar,
			int openDrawerContentDescRes, int closeDrawerContentDescRes)
			: base(activity, drawerLayout, toolbar, openDrawerContentDescRes, closeDrawerContentDescRes)
		{
		}

		public event EventHandler<ActionBarDrawerEventArgs> DrawerClosed;

		public override void OnDrawerClosed(View drawerView)
		{
			base.OnDrawerClosed(drawerView);
			DrawerClosed?.Invoke(this, new ActionBarDrawerEventArgs());
		}
	}
}
