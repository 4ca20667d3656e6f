/*
 * Android application object that tracks which activity is current and how many are visible, and
 * sets up OneSignal push notification handling. It registers itself for activity lifecycle
 * callbacks, so the started and stopped callbacks keep a foreground counter. The create, start and
 * resume callbacks also update the cross-platform current-activity plugin. When a notification is
 * opened, it first starts a sync, then launches the splash screen only when no activity is in the
 * foreground.
 */
using System;
using Android.App;
using Android.Runtime;
using Android.OS;
using MvvmCross.Droid.Support.V7.AppCompat;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using Android.Content;
using MvvmCross.Platform;
using Inspector.Droid.Views;
using Inspector.Core.Interfaces;

namespace Inspector.Droid
{
    [Application]
    public class MainApplication : Application, Application.IActivityLifecycleCallbacks
    {
        /// <summary>
        /// Xamarin.Android calls this constructor when it creates the managed wrapper for the Java
        /// application object.
        /// </summary>
        public MainApplication(IntPtr handle, Android.Runtime.JniHandleOwnership transer)
          : base(handle, transer)
        {
        }

        /// <summary>
        /// Counts activities that have started but not yet stopped; zero means the app has nothing
        /// visible.
        /// </summary>
        public int ActivitiesInForeground
        {
            get;
            private set;
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Registering in OnCreate, before any activity starts, keeps the counter and the
            // current activity correct from the first activity on.
            RegisterActivityLifecycleCallbacks(this);

            OneSignal.Current.StartInit("YOUR_ONESIGNAL_APP_ID")
                .HandleNotificationOpened(result =>
                {
                    // TryResolve leaves syncController null when no ISyncController is registered,
                    // so the sync is skipped.
                    Mvx.TryResolve(out ISyncController syncController);
                    if (syncController != null)
                    {
                        // The returned task is not awaited, so the handler goes on without waiting
                        // for the sync.
                        syncController.TrySyncAsync(null, null, false);
                    }

                    // With a visible activity, opening the notification only syncs and does not
                    // relaunch the app.
                    if (ActivitiesInForeground > 0)
                    {
                        return;
                    }

                    var intent = new Intent(ApplicationContext, typeof(SplashScreenActivity));
                    // NewTask is required because the activity is started from the application
                    // context, not from an activity.
                    intent.AddFlags(ActivityFlags.NewTask);
                    intent.SetAction(Intent.ActionMain);
                    intent.AddCategory(Intent.CategoryLauncher);
                    ApplicationContext.StartActivity(intent);
                }).EndInit();
        }

        public override void OnTerminate()
        {
            base.OnTerminate();
            UnregisterActivityLifecycleCallbacks(this);
        }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
            ActivitiesInForeground++;
        }

        public void OnActivityStopped(Activity activity)
        {
            // Paired with the increment in OnActivityStarted.
            ActivitiesInForeground--;
        }
    }
}
