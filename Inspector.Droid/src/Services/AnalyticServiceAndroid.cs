/*
 * Reports analytics and non-fatal errors through App Center. Creating an instance is what starts
 * App Center with its Analytics and Crashes modules.
 */
using System;
using Inspector.Core.Interfaces;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace Inspector.Droid.Services
{
    public class AnalyticServiceAndroid : IAnalyticService
    {
        public AnalyticServiceAndroid()
        {
            AppCenter.Start
            (
                "YOUR_APPCENTER_APP_SECRET",
                typeof(Analytics),
                typeof(Crashes)
            );
        }

        public void SetUserId(string userId)
        {
            AppCenter.SetUserId(userId);
        }

        public void LogNotFatalException(Exception exception)
        {
            // Reports the exception to Crashes without ending the app.
            Crashes.TrackError(exception);
        }
    }
}
