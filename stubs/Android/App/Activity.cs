// Stand-in for Android.App.Application and Activity of Xamarin.Android: the lifecycle methods are the usual
// protected virtuals, and public Perform* entry points let the device host (DeviceHost or a console device)
// run them; SetContentView inflates the app's layout XML so FindViewById returns the declared views.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	/// <summary>
	/// This stub takes no properties, unlike Xamarin.Android's ApplicationAttribute, which offers
	/// Label, Icon, Theme and more.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute
	{
	}

	/// <summary>
	/// This stub has only these six properties; Xamarin.Android's ActivityAttribute also has Icon,
	/// Theme, ScreenOrientation, ConfigurationChanges and others.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public Type ParentActivity { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
	}

	public enum Result
	{
		Canceled = 0,
		Ok = -1,
	}

	/// <summary>Where an activity is in its lifecycle (read by the host).</summary>
	public enum ActivityState
	{
		Initialized,
		Created,
		Started,
		Resumed,
		Paused,
		Stopped,
		Destroyed,
	}

	[Register("android/app/Application", DoNotGenerateAcw = true)]
	public class Application : ContextWrapper
	{
		readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

		protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		/// <summary>The application context of the running app.</summary>
		public static Android.Content.Context Context => DeviceHost.Application ?? DeviceHost.DeviceContext;

		public override Android.Content.Context ApplicationContext => this;

		public virtual void OnCreate()
		{
		}

		public virtual void OnTerminate()
		{
		}

		public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
		{
			lock (callbacks)
			{
				callbacks.Add(callback);
			}
		}

		public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
		{
			lock (callbacks)
			{
				callbacks.Remove(callback);
			}
		}

		internal void Dispatch(Action<IActivityLifecycleCallbacks> action)
		{
			IActivityLifecycleCallbacks[] current;
			lock (callbacks)
			{
				current = callbacks.ToArray();
			}

			foreach (var callback in current)
			{
				action(callback);
			}
		}

		public interface IActivityLifecycleCallbacks : IJavaObject
		{
			void OnActivityCreated(Activity activity, Bundle savedInstanceState);
			void OnActivityStarted(Activity activity);
			void OnActivityResumed(Activity activity);
			void OnActivityPaused(Activity activity);
			void OnActivityStopped(Activity activity);
			void OnActivitySaveInstanceState(Activity activity, Bundle outState);
			void OnActivityDestroyed(Activity activity);
		}
	}

	[Register("android/view/ContextThemeWrapper", DoNotGenerateAcw = true)]
	public class ContextThemeWrapper : ContextWrapper
	{
		public ContextThemeWrapper() : base((Android.Content.Context)null)
		{
		}

		protected ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}
	}

	[Register("android/app/Activity", DoNotGenerateAcw = true)]
	public class Activity : ContextThemeWrapper
	{
		FrameLayout content;
		LayoutInflater inflater;
		FragmentManager fragmentManager;
		readonly List<FragmentManagerBase> fragmentManagers = new List<FragmentManagerBase>();
		string title;

		public Activity()
		{
		}

		protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public Intent Intent { get; set; }

		public Application Application { get; internal set; }

		public ActivityState State { get; private set; }

		public bool IsFinishing { get; private set; }

		public bool IsDestroyed => State == ActivityState.Destroyed;

		/// <summary>The activity that asked for a result from this one, and the request code.</summary>
		internal Activity ResultTarget { get; set; }

		internal int RequestCode { get; set; } = -1;

		public Result ResultCode { get; private set; } = Result.Canceled;

		public Intent ResultData { get; private set; }

		/// <summary>The window's content frame (android.R.id.content), holding what SetContentView set.</summary>
		public FrameLayout ContentFrame
		{
			get
			{
				if (content == null)
				{
					content = new FrameLayout(this) { Id = Android.Resource.Id.Content };
				}

				return content;
			}
		}

		/// <summary>The options menu that PerformCreateOptionsMenu built (null before).</summary>
		public IMenu OptionsMenu { get; private set; }

		public virtual string Title
		{
			get => title ?? GetType().GetCustomAttributes(typeof(ActivityAttribute), false).OfType<ActivityAttribute>().FirstOrDefault()?.Label;
			set
			{
				title = value;
				OnTitleChanged(value);
			}
		}

		internal virtual void OnTitleChanged(string value)
		{
		}

		public virtual LayoutInflater LayoutInflater => inflater ?? (inflater = new LayoutInflater(this));

		/// <summary>
		/// This stub builds a new inflater on every read, whereas Android's Activity creates one
		/// and keeps it.
		/// </summary>
		public virtual MenuInflater MenuInflater => new MenuInflater(this);

		public FragmentManager FragmentManager
		{
			get
			{
				if (fragmentManager == null)
				{
					fragmentManager = new FragmentManager(this);
					AddFragmentManager(fragmentManager);
				}

				return fragmentManager;
			}
		}

		internal void AddFragmentManager(FragmentManagerBase manager) => fragmentManagers.Add(manager);

		public override Java.Lang.Object GetSystemService(string name)
		{
			return name == LayoutInflaterService ? LayoutInflater : base.GetSystemService(name);
		}

		public virtual void SetContentView(int layoutResID)
		{
			ContentFrame.RemoveAllViews();
			LayoutInflater.Inflate(layoutResID, ContentFrame, true);
			OnContentChanged();
		}

		public virtual void SetContentView(View view)
		{
			ContentFrame.RemoveAllViews();
			ContentFrame.AddView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
			OnContentChanged();
		}

		public virtual void OnContentChanged()
		{
		}

		public View FindViewById(int id) => ContentFrame.FindViewById(id);

		public T FindViewById<T>(int id) where T : View => ContentFrame.FindViewById<T>(id);

		public override void StartActivity(Intent intent) => DeviceHost.RequestStart(intent, this, -1);

		public virtual void StartActivityForResult(Intent intent, int requestCode) => DeviceHost.RequestStart(intent, this, requestCode);

		public virtual void Finish()
		{
			if (IsFinishing)
			{
				return;
			}

			IsFinishing = true;
			DeviceHost.RequestFinish(this);
		}

		// Lifecycle: what the platform calls.

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
			Application?.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
		}

		protected virtual void OnPostCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnStart()
		{
			Application?.Dispatch(c => c.OnActivityStarted(this));
		}

		protected virtual void OnRestart()
		{
		}

		protected virtual void OnResume()
		{
			Application?.Dispatch(c => c.OnActivityResumed(this));
		}

		protected virtual void OnPostResume()
		{
		}

		protected virtual void OnPause()
		{
			Application?.Dispatch(c => c.OnActivityPaused(this));
		}

		protected virtual void OnStop()
		{
			Application?.Dispatch(c => c.OnActivityStopped(this));
		}

		protected virtual void OnDestroy()
		{
			Application?.Dispatch(c => c.OnActivityDestroyed(this));
		}

		protected virtual void OnNewIntent(Intent intent)
		{
		}

		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
		}

		public virtual void OnBackPressed() => Finish();

		public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

		public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;

		/// <summary>
		/// This stub always returns false, whereas Android's Activity itself handles the home item
		/// when the action bar shows it as Up.
		/// </summary>
		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

		public virtual void OnConfigurationChanged(Configuration newConfig)
		{
		}

		public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
		{
		}

		// Entry points for the device host.

		/// <summary>Attaches the activity to its application, base context and intent (before PerformCreate).</summary>
		public void PerformAttach(Application application, Android.Content.Context baseContext, Intent intent)
		{
			Application = application;
			Intent = intent;
			PerformAttachBaseContext(baseContext);
		}

		public void PerformCreate(Bundle savedInstanceState)
		{
			OnCreate(savedInstanceState);
			State = ActivityState.Created;
			DispatchFragments(FragmentState.ActivityCreated);
		}

		public void PerformPostCreate(Bundle savedInstanceState) => OnPostCreate(savedInstanceState);

		public void PerformStart()
		{
			OnStart();
			State = ActivityState.Started;
			DispatchFragments(FragmentState.Started);
		}

		public void PerformRestart()
		{
			OnRestart();
			PerformStart();
		}

		public void PerformResume()
		{
			OnResume();
			State = ActivityState.Resumed;
			DispatchFragments(FragmentState.Resumed);
			OnPostResume();
		}

		public void PerformPause()
		{
			DispatchFragments(FragmentState.Started);
			OnPause();
			State = ActivityState.Paused;
		}

		public void PerformStop()
		{
			DispatchFragments(FragmentState.ActivityCreated);
			OnStop();
			State = ActivityState.Stopped;
		}

		public void PerformDestroy()
		{
			DispatchFragments(FragmentState.Initializing);
			OnDestroy();
			State = ActivityState.Destroyed;
		}

		public void PerformNewIntent(Intent intent) => OnNewIntent(intent);

		public void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

		public void PerformBackPressed() => OnBackPressed();

		/// <summary>Builds the options menu (OnCreateOptionsMenu, then OnPrepareOptionsMenu) and keeps it.</summary>
		public IMenu PerformCreateOptionsMenu()
		{
			var menu = new MenuBuilder();
			if (OnCreateOptionsMenu(menu))
			{
				OnPrepareOptionsMenu(menu);
				OptionsMenu = menu;
			}
			else
			{
				OptionsMenu = null;
			}

			return OptionsMenu;
		}

		/// <summary>Selects an options item by id (android.R.id.home for the Up button).</summary>
		public bool PerformOptionsItemSelected(int itemId)
		{
			var item = OptionsMenu?.FindItem(itemId) ?? new MenuItemImpl(itemId, null);
			return OnOptionsItemSelected(item);
		}

		internal void DispatchFragments(FragmentState state)
		{
			foreach (var manager in fragmentManagers.ToList())
			{
				manager.DispatchState(state);
			}
		}

		public override string ToString() => GetType().Name;
	}
}
