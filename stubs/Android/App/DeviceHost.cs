// Stand-in for the Android system side that runs an app (activity manager, main looper, window manager): it
// creates the Application, starts activities from intents with the usual back-stack rules (NewTask/ClearTask,
// ClearTop, SingleTop, NoHistory, results), runs their lifecycles, and keeps a UI work queue, the shown dialogs,
// toasts and intents meant for other apps. A console host drives it: RunPending after each step.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Java.Interop;

namespace Android.App
{
	public static class DeviceHost
	{
		static readonly object sync = new object();
		static readonly ConcurrentQueue<Action> work = new ConcurrentQueue<Action>();
		static readonly AutoResetEvent workSignal = new AutoResetEvent(false);
		static readonly List<Activity> activities = new List<Activity>();
		static readonly List<Dialog> dialogs = new List<Dialog>();
		static readonly List<string> toasts = new List<string>();
		static readonly List<Intent> externalIntents = new List<Intent>();
		static Context deviceContext;
		static int uiThreadId = -1;

		/// <summary>The app's package name (defaults to the Application class's namespace, lower case).</summary>
		public static string PackageName { get; set; } = "app";

		public static Application Application { get; private set; }

		internal static Context DeviceContext => deviceContext ?? (deviceContext = new ContextImpl());

		public static void BecomeUiThread() => uiThreadId = Thread.CurrentThread.ManagedThreadId;

		/// <summary>The activities of the task, bottom first.</summary>
		public static IReadOnlyList<Activity> Activities
		{
			get
			{
				lock (sync)
				{
					return activities.ToList();
				}
			}
		}

		public static Activity TopActivity
		{
			get
			{
				lock (sync)
				{
					return activities.LastOrDefault();
				}
			}
		}

		/// <summary>The dialogs now on screen, oldest first.</summary>
		public static IReadOnlyList<Dialog> Dialogs
		{
			get
			{
				lock (sync)
				{
					return dialogs.ToList();
				}
			}
		}

		/// <summary>Toast texts shown so far (the host may clear the list).</summary>
		public static IList<string> Toasts => toasts;

		/// <summary>Intents for other apps (no activity class): a browser URL, a mail, ...</summary>
		public static IList<Intent> ExternalIntents => externalIntents;

		internal static void AddDialog(Dialog dialog)
		{
			lock (sync)
			{
				if (!dialogs.Contains(dialog))
				{
					dialogs.Add(dialog);
				}
			}

			workSignal.Set();
		}

		internal static void RemoveDialog(Dialog dialog)
		{
			lock (sync)
			{
				dialogs.Remove(dialog);
			}
		}

		/// <summary>Queues work for the UI thread (run by RunPending).</summary>
		public static void Post(Action action)
		{
			work.Enqueue(action);
			workSignal.Set();
		}

		/// <summary>Waits until work is queued (or a dialog shows), at most the timeout; true when signalled.</summary>
		public static bool WaitForWork(int timeoutMilliseconds) => workSignal.WaitOne(timeoutMilliseconds);

		/// <summary>Runs queued UI work (posts, activity starts and finishes) until none is left; returns how many.</summary>
		public static int RunPending()
		{
			var count = 0;
			while (work.TryDequeue(out var action))
			{
				action();
				count++;
			}

			return count;
		}

		/// <summary>The class marked [Application] in an assembly.</summary>
		public static Type FindApplicationType(Assembly assembly)
			=> assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null && typeof(Application).IsAssignableFrom(t));

		/// <summary>The activity marked [Activity(MainLauncher = true)] in an assembly.</summary>
		public static Type FindMainLauncher(Assembly assembly)
			=> assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true && typeof(Activity).IsAssignableFrom(t));

		/// <summary>Creates the application object (through its (IntPtr, JniHandleOwnership) or default constructor), without OnCreate.</summary>
		public static Application CreateApplication(Type applicationType)
		{
			if (uiThreadId == -1)
			{
				BecomeUiThread();
			}

			if (applicationType.Namespace != null && PackageName == "app")
			{
				PackageName = applicationType.Namespace.ToLowerInvariant();
			}

			var application = (Application)Instantiate(applicationType, "android/app/Application");
			application.PerformAttachBaseContext(DeviceContext);
			Application = application;
			return application;
		}

		/// <summary>Creates the application and runs its OnCreate.</summary>
		public static Application StartApplication(Type applicationType)
		{
			var application = CreateApplication(applicationType);
			application.OnCreate();
			return application;
		}

		static object Instantiate(Type type, string jniClass)
		{
			var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			var plain = type.GetConstructor(flags, null, Type.EmptyTypes, null);
			if (plain != null)
			{
				return plain.Invoke(null);
			}

			var peer = type.GetConstructor(flags, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
			if (peer == null)
			{
				throw new MissingMethodException(type.FullName + " has neither a default nor an (IntPtr, JniHandleOwnership) constructor");
			}

			return peer.Invoke(new object[] { JavaPeers.NewHandle(jniClass), JniHandleOwnership.DoNotTransfer });
		}

		/// <summary>Queues an activity start (what Context.StartActivity does); RunPending carries it out.</summary>
		public static void RequestStart(Intent intent, Activity source, int requestCode = -1)
		{
			Post(() => StartNow(intent, source, requestCode));
		}

		internal static void RequestFinish(Activity activity) => Post(() => FinishNow(activity));

		/// <summary>Creates an activity for an intent and attaches it (no lifecycle calls yet); it goes on top of the task.</summary>
		public static Activity CreateActivity(Intent intent)
		{
			var activity = (Activity)Instantiate(intent.ComponentType, "android/app/Activity");
			activity.PerformAttach(Application, DeviceContext, intent);
			lock (sync)
			{
				activities.Add(activity);
			}

			return activity;
		}

		/// <summary>Starts an activity now: creates it on top and runs create, start, post-create and resume.</summary>
		public static Activity Launch(Intent intent)
		{
			var activity = CreateActivity(intent);
			Bring(activity, ActivityState.Resumed);
			return activity;
		}

		static void Bring(Activity activity, ActivityState target)
		{
			if (activity.State == ActivityState.Initialized)
			{
				activity.PerformCreate(null);
				activity.PerformStart();
				activity.PerformPostCreate(null);
			}
			else if (activity.State == ActivityState.Stopped)
			{
				activity.PerformRestart();
			}

			if (target == ActivityState.Resumed && activity.State != ActivityState.Resumed && !activity.IsFinishing)
			{
				activity.PerformResume();
			}
		}

		static void Destroy(Activity activity)
		{
			if (activity.State == ActivityState.Resumed)
			{
				activity.PerformPause();
			}

			if (activity.State == ActivityState.Started || activity.State == ActivityState.Paused || activity.State == ActivityState.Created)
			{
				activity.PerformStop();
			}

			lock (sync)
			{
				activities.Remove(activity);
			}

			if (activity.State != ActivityState.Destroyed && activity.State != ActivityState.Initialized)
			{
				activity.PerformDestroy();
			}
		}

		static bool IsSingleTop(Type type, Intent intent)
			=> (intent.Flags & ActivityFlags.SingleTop) != 0 || type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode == LaunchMode.SingleTop;

		static void StartNow(Intent intent, Activity source, int requestCode)
		{
			var type = intent.ComponentType;
			if (type == null)
			{
				lock (sync)
				{
					externalIntents.Add(intent);
				}

				if (requestCode >= 0 && source != null)
				{
					Post(() => source.PerformActivityResult(requestCode, Result.Canceled, null));
				}

				return;
			}

			if ((intent.Flags & ActivityFlags.ClearTask) != 0 && (intent.Flags & ActivityFlags.NewTask) != 0)
			{
				foreach (var old in Activities.Reverse())
				{
					Destroy(old);
				}
			}
			else if ((intent.Flags & ActivityFlags.ClearTop) != 0)
			{
				var list = Activities;
				var index = -1;
				for (var i = list.Count - 1; i >= 0; i--)
				{
					if (list[i].GetType() == type && !list[i].IsFinishing)
					{
						index = i;
						break;
					}
				}

				if (index >= 0)
				{
					for (var i = list.Count - 1; i > index; i--)
					{
						Destroy(list[i]);
					}

					var existing = list[index];
					if (IsSingleTop(type, intent))
					{
						existing.PerformNewIntent(intent);
						Bring(existing, ActivityState.Resumed);
						return;
					}

					Destroy(existing);
				}
			}

			var top = TopActivity;
			if (top != null && top.GetType() == type && !top.IsFinishing && IsSingleTop(type, intent))
			{
				top.PerformNewIntent(intent);
				Bring(top, ActivityState.Resumed);
				return;
			}

			if (top != null && top.State == ActivityState.Resumed)
			{
				top.PerformPause();
			}

			var activity = CreateActivity(intent);
			activity.ResultTarget = requestCode >= 0 ? source : null;
			activity.RequestCode = requestCode;
			Bring(activity, ActivityState.Resumed);
			if (top != null && !top.IsDestroyed && !activity.IsFinishing)
			{
				if (top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true && !top.IsFinishing)
				{
					Destroy(top);
				}
				else if (top.State == ActivityState.Paused)
				{
					top.PerformStop();
				}
			}
		}

		static void FinishNow(Activity activity)
		{
			if (activity.IsDestroyed)
			{
				return;
			}

			var wasTop = TopActivity == activity;
			if (activity.State == ActivityState.Resumed)
			{
				activity.PerformPause();
			}

			lock (sync)
			{
				activities.Remove(activity);
			}

			if (wasTop)
			{
				var below = TopActivity;
				if (below != null)
				{
					if (activity.ResultTarget == below && activity.RequestCode >= 0)
					{
						below.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
					}

					Bring(below, ActivityState.Resumed);
				}
			}

			Destroy(activity);
		}

		/// <summary>Host entry: the Back key — to the top dialog if one shows, else to the top activity.</summary>
		public static void Back()
		{
			var dialog = Dialogs.LastOrDefault();
			if (dialog != null)
			{
				dialog.OnBackPressed();
			}
			else
			{
				TopActivity?.PerformBackPressed();
			}

			RunPending();
		}
	}
}
