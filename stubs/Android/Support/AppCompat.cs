// Stand-in for the Android Support library parts of Xamarin.Android (V4 fragments and FragmentActivity,
// DrawerLayout, GravityCompat, V7 AppCompatActivity, ActionBar, Toolbar, ActionMode, ActionBarDrawerToggle,
// AppCompat widgets, Design NavigationView): state kept as on a device, with a host entry point for the tap on
// a drawer item.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
	[Register("android/support/v4/app/Fragment", DoNotGenerateAcw = true)]
	public class Fragment : FragmentBase
	{
		public Fragment()
		{
		}

		protected Fragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public FragmentActivity Activity => HostActivity as FragmentActivity;
	}

	[Register("android/support/v4/app/FragmentManager", DoNotGenerateAcw = true)]
	public class FragmentManager : FragmentManagerBase
	{
		internal FragmentManager(Android.App.Activity host) : base(host)
		{
		}

		public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

		public Fragment FindFragmentById(int id) => FindById(id) as Fragment;

		public IList<Fragment> Fragments => Added.OfType<Fragment>().ToList();
	}

	[Register("android/support/v4/app/FragmentTransaction", DoNotGenerateAcw = true)]
	public class FragmentTransaction : FragmentTransactionBase<FragmentTransaction, Fragment>
	{
		internal FragmentTransaction(FragmentManager manager) : base(manager)
		{
		}
	}

	[Register("android/support/v4/app/FragmentActivity", DoNotGenerateAcw = true)]
	public class FragmentActivity : Android.App.Activity
	{
		FragmentManager supportFragmentManager;

		public FragmentActivity()
		{
		}

		protected FragmentActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public FragmentManager SupportFragmentManager
		{
			get
			{
				if (supportFragmentManager == null)
				{
					supportFragmentManager = new FragmentManager(this);
					AddFragmentManager(supportFragmentManager);
				}

				return supportFragmentManager;
			}
		}

		/// <summary>Pops the fragment back stack first; with none left, finishes.</summary>
		public override void OnBackPressed()
		{
			if (supportFragmentManager != null && supportFragmentManager.PopBackStackImmediate())
			{
				return;
			}

			base.OnBackPressed();
		}
	}
}

namespace Android.Support.V4.View
{
	public static class GravityCompat
	{
		public const int Start = (int)GravityFlags.Start;
		public const int End = (int)GravityFlags.End;
	}
}

namespace Android.Support.V4.Widget
{
	using View = Android.Views.View;

	[Register("android/support/v4/widget/DrawerLayout", DoNotGenerateAcw = true)]
	public class DrawerLayout : ViewGroup
	{
		readonly List<IDrawerListener> listeners = new List<IDrawerListener>();
		readonly HashSet<View> open = new HashSet<View>();

		public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected DrawerLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public interface IDrawerListener : IJavaObject
		{
			void OnDrawerClosed(View drawerView);
			void OnDrawerOpened(View drawerView);
			void OnDrawerSlide(View drawerView, float slideOffset);
			void OnDrawerStateChanged(int newState);
		}

		public void AddDrawerListener(IDrawerListener listener) => listeners.Add(listener);

		/// <summary>
		/// Keeps only the low three gravity bits, so Start becomes 3 (left) and End becomes 5
		/// (right), without the right-to-left resolution that the support DrawerLayout does.
		/// </summary>
		static int Side(int gravity) => gravity & 7;

		/// <summary>The drawer child on a side (by its layout_gravity), or null.</summary>
		public View FindDrawer(int gravity)
		{
			for (var i = 0; i < ChildCount; i++)
			{
				var child = GetChildAt(i);
				var childGravity = child.LayoutParameters?.Gravity ?? 0;
				if (childGravity != 0 && Side(childGravity) == Side(gravity))
				{
					return child;
				}
			}

			return null;
		}

		public void OpenDrawer(int gravity)
		{
			var drawer = FindDrawer(gravity);
			if (drawer == null)
			{
				throw new Java.Lang.IllegalArgumentException("No drawer view found with gravity " + (Side(gravity) == 3 ? "LEFT" : "RIGHT"));
			}

			OpenDrawer(drawer);
		}

		/// <summary>
		/// Opens at once: each listener gets a slide offset of 1, then OnDrawerOpened, then the
		/// idle state, with none of the dragging or settling states that a device reports while
		/// animating.
		/// </summary>
		public void OpenDrawer(View drawerView)
		{
			if (!open.Add(drawerView))
			{
				return;
			}

			foreach (var listener in listeners.ToList())
			{
				listener.OnDrawerSlide(drawerView, 1);
				listener.OnDrawerOpened(drawerView);
				listener.OnDrawerStateChanged(0);
			}
		}

		/// <summary>
		/// Does nothing when no drawer is found, unlike the support DrawerLayout, which throws
		/// IllegalArgumentException here just as OpenDrawer does.
		/// </summary>
		public void CloseDrawer(int gravity)
		{
			var drawer = FindDrawer(gravity);
			if (drawer != null)
			{
				CloseDrawer(drawer);
			}
		}

		public void CloseDrawer(View drawerView)
		{
			if (!open.Remove(drawerView))
			{
				return;
			}

			foreach (var listener in listeners.ToList())
			{
				listener.OnDrawerSlide(drawerView, 0);
				listener.OnDrawerClosed(drawerView);
				listener.OnDrawerStateChanged(0);
			}
		}

		public void CloseDrawers()
		{
			foreach (var drawer in open.ToList())
			{
				CloseDrawer(drawer);
			}
		}

		public bool IsDrawerOpen(int drawerGravity)
		{
			var drawer = FindDrawer(drawerGravity);
			return drawer != null && open.Contains(drawer);
		}
	}
}

namespace Android.Support.V7.View
{
	[Register("android/support/v7/view/ActionMode", DoNotGenerateAcw = true)]
	public abstract class ActionMode : Java.Lang.Object
	{
		public abstract MenuInflater MenuInflater { get; }

		public abstract void Finish();

		[Register("android/support/v7/view/ActionMode$Callback", "", "Android.Support.V7.View.ActionMode/ICallbackInvoker")]
		public interface ICallback : IJavaObject
		{
			bool OnActionItemClicked(ActionMode mode, IMenuItem item);
			bool OnCreateActionMode(ActionMode mode, IMenu menu);
			void OnDestroyActionMode(ActionMode mode);
			bool OnPrepareActionMode(ActionMode mode, IMenu menu);
		}
	}

	/// <summary>The action mode an AppCompatActivity shows in its action bar.</summary>
	public sealed class StandaloneActionMode : ActionMode
	{
		readonly ICallback callback;
		readonly Context context;
		readonly MenuBuilder menu = new MenuBuilder();
		readonly Action<StandaloneActionMode> finished;

		internal StandaloneActionMode(Context context, ICallback callback, Action<StandaloneActionMode> finished)
		{
			this.context = context;
			this.callback = callback;
			this.finished = finished;
		}

		public bool IsFinished { get; private set; }

		public override MenuInflater MenuInflater => new MenuInflater(context);

		internal bool Start() => callback.OnCreateActionMode(this, menu) && (callback.OnPrepareActionMode(this, menu) || true);

		public override void Finish()
		{
			if (IsFinished)
			{
				return;
			}

			IsFinished = true;
			callback.OnDestroyActionMode(this);
			finished(this);
		}
	}
}

namespace Android.Support.V7.App
{
	/// <summary>The app bar an AppCompatActivity shows (backed by its support Toolbar).</summary>
	[Register("android/support/v7/app/ActionBar", DoNotGenerateAcw = true)]
	public class ActionBar : Java.Lang.Object
	{
		readonly Android.Support.V7.Widget.Toolbar toolbar;
		string title;

		internal ActionBar(Android.Support.V7.Widget.Toolbar toolbar)
		{
			this.toolbar = toolbar;
		}

		public string Title
		{
			get => toolbar != null ? toolbar.Title : title;
			set
			{
				title = value;
				if (toolbar != null)
				{
					toolbar.Title = value;
				}
			}
		}

		public bool DisplayHomeAsUpEnabled { get; private set; }

		public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUpEnabled = showHomeAsUp;

		/// <summary>
		/// Ignores the flag, whereas the support ActionBar uses it to show or hide the home
		/// element.
		/// </summary>
		public void SetDisplayShowHomeEnabled(bool showHome)
		{
		}
	}

	[Register("android/support/v7/app/AppCompatActivity", DoNotGenerateAcw = true)]
	public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
	{
		public AppCompatActivity()
		{
		}

		protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public ActionBar SupportActionBar { get; private set; }

		/// <summary>The action mode now shown (StartSupportActionMode), null when none.</summary>
		public Android.Support.V7.View.StandaloneActionMode SupportActionMode { get; private set; }

		public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
		{
			SupportActionBar = toolbar == null ? null : new ActionBar(toolbar);
			if (toolbar != null && toolbar.Title == null)
			{
				toolbar.Title = Title;
			}
		}

		internal override void OnTitleChanged(string value)
		{
			if (SupportActionBar != null)
			{
				SupportActionBar.Title = value;
			}
		}

		public Android.Support.V7.View.ActionMode StartSupportActionMode(Android.Support.V7.View.ActionMode.ICallback callback)
		{
			SupportActionMode?.Finish();
			var mode = new Android.Support.V7.View.StandaloneActionMode(this, callback, m =>
			{
				if (SupportActionMode == m)
				{
					SupportActionMode = null;
				}
			});
			if (!mode.Start())
			{
				return null;
			}

			SupportActionMode = mode;
			return mode;
		}

		/// <summary>The Up button: finishes this activity.</summary>
		public virtual bool OnSupportNavigateUp()
		{
			// Always finishes and returns true, whereas the support class navigates to the
			// declared parent activity and returns false when there is none.
			Finish();
			return true;
		}

		/// <summary>The Back key: closes an action mode first.</summary>
		public override void OnBackPressed()
		{
			if (SupportActionMode != null)
			{
				SupportActionMode.Finish();
				return;
			}

			base.OnBackPressed();
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (base.OnOptionsItemSelected(item))
			{
				return true;
			}

			if (item.ItemId == Android.Resource.Id.Home && SupportActionBar != null && SupportActionBar.DisplayHomeAsUpEnabled)
			{
				return OnSupportNavigateUp();
			}

			return false;
		}
	}

	[Register("android/support/v7/app/ActionBarDrawerToggle", DoNotGenerateAcw = true)]
	public class ActionBarDrawerToggle : Java.Lang.Object, Android.Support.V4.Widget.DrawerLayout.IDrawerListener
	{
		readonly Android.Support.V4.Widget.DrawerLayout drawerLayout;

		/// <summary>
		/// Keeps only the drawer layout: the activity, toolbar and content description resources
		/// are ignored, while the support class with a toolbar makes its navigation button toggle
		/// the drawer.
		/// </summary>
		public ActionBarDrawerToggle(Android.App.Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, Android.Support.V7.Widget.Toolbar toolbar,
			int openDrawerContentDescRes, int closeDrawerContentDescRes)
		{
			this.drawerLayout = drawerLayout;
		}

		protected ActionBarDrawerToggle(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>
		/// Fixed at true with no setter, unlike the support class, where the indicator can be
		/// switched off.
		/// </summary>
		public bool DrawerIndicatorEnabled { get; } = true;

		void Toggle()
		{
			if (drawerLayout == null)
			{
				return;
			}

			if (drawerLayout.IsDrawerOpen(Android.Support.V4.View.GravityCompat.Start))
			{
				drawerLayout.CloseDrawer(Android.Support.V4.View.GravityCompat.Start);
			}
			else
			{
				drawerLayout.OpenDrawer(Android.Support.V4.View.GravityCompat.Start);
			}
		}

		/// <summary>
		/// Does nothing in this stub, whereas the support class updates the indicator to match the
		/// drawer's open or closed state; OnConfigurationChanged below is empty in the same way.
		/// </summary>
		public void SyncState()
		{
		}

		public void OnConfigurationChanged(Configuration newConfig)
		{
		}

		public virtual bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item != null && item.ItemId == Android.Resource.Id.Home && DrawerIndicatorEnabled)
			{
				Toggle();
				return true;
			}

			return false;
		}

		public virtual void OnDrawerClosed(Android.Views.View drawerView)
		{
		}

		public virtual void OnDrawerOpened(Android.Views.View drawerView)
		{
		}

		public virtual void OnDrawerSlide(Android.Views.View drawerView, float slideOffset)
		{
		}

		public virtual void OnDrawerStateChanged(int newState)
		{
		}
	}
}

namespace Android.Support.V7.Widget
{
	[Register("android/support/v7/widget/Toolbar", DoNotGenerateAcw = true)]
	public class Toolbar : ViewGroup
	{
		public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected Toolbar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		internal override void OnInflateAttributes(IAttributeSet attrs)
		{
			base.OnInflateAttributes(attrs);
			Title = ResourceTable.ResolveText(attrs.GetAttributeValue(XmlAttributeSet.AppNs, "title") ?? attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "title"));
		}

		public string Title { get; set; }
	}

	[Register("android/support/v7/widget/AppCompatAutoCompleteTextView", DoNotGenerateAcw = true)]
	public class AppCompatAutoCompleteTextView : AutoCompleteTextView
	{
		public AppCompatAutoCompleteTextView(Context context) : base(context) { }
		public AppCompatAutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected AppCompatAutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	[Register("android/support/v7/widget/AppCompatRadioButton", DoNotGenerateAcw = true)]
	public class AppCompatRadioButton : RadioButton
	{
		public AppCompatRadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}
}

namespace Android.Support.Design.Widget
{
	[Register("android/support/design/widget/NavigationView", DoNotGenerateAcw = true)]
	public class NavigationView : FrameLayout
	{
		readonly List<Android.Views.View> headers = new List<Android.Views.View>();
		IOnNavigationItemSelectedListener listener;

		public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected NavigationView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		internal override void OnInflateAttributes(IAttributeSet attrs)
		{
			base.OnInflateAttributes(attrs);
			var header = attrs.GetAttributeResourceValue(XmlAttributeSet.AppNs, "headerLayout", 0);
			if (header != 0)
			{
				InflateHeaderView(header);
			}

			var menu = attrs.GetAttributeResourceValue(XmlAttributeSet.AppNs, "menu", 0);
			if (menu != 0)
			{
				InflateMenu(menu);
			}
		}

		public IMenu Menu { get; } = new MenuBuilder();

		public Android.Views.View InflateHeaderView(int res)
		{
			var view = LayoutInflater.From(Context).Inflate(res, this, false);
			headers.Add(view);
			AddView(view);
			return view;
		}

		public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, Menu);

		static IEnumerable<IMenuItem> AllItems(IMenu menu)
		{
			for (var i = 0; i < menu.Size(); i++)
			{
				var item = menu.GetItem(i);
				yield return item;
				if (item.HasSubMenu)
				{
					foreach (var sub in AllItems(item.SubMenu))
					{
						yield return sub;
					}
				}
			}
		}

		public interface IOnNavigationItemSelectedListener : IJavaObject
		{
			bool OnNavigationItemSelected(IMenuItem menuItem);
		}

		public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

		/// <summary>Host entry: taps a drawer menu item by id.</summary>
		public bool PerformNavigationItemSelected(int itemId)
		{
			var item = Menu.FindItem(itemId);
			if (item == null || !item.IsVisible || !item.IsEnabled)
			{
				return false;
			}

			var handled = listener?.OnNavigationItemSelected(item) ?? false;
			var args = new NavigationItemSelectedEventArgs(handled, item);
			NavigationItemSelected?.Invoke(this, args);
			return args.Handled;
		}

		public class NavigationItemSelectedEventArgs : EventArgs
		{
			public NavigationItemSelectedEventArgs(bool handled, IMenuItem menuItem)
			{
				Handled = handled;
				MenuItem = menuItem;
			}

			public bool Handled { get; set; }
			public IMenuItem MenuItem { get; }
		}
	}
}
