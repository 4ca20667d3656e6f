// Stand-in for the AppCenter SDK (Microsoft.AppCenter, .Analytics, .Crashes): nothing is sent; start, user id
// and errors are written to standard error when APPCENTER_LOG is set.
using System;
using System.Linq;

namespace Microsoft.AppCenter
{
	public static class AppCenter
	{
		public static void Start(string appSecret, params Type[] serviceTypes)
		{
			Log("start " + string.Join(", ", serviceTypes.Select(t => t.Name)));
		}

		public static void SetUserId(string userId)
		{
			Log("user " + userId);
		}

		internal static void Log(string text)
		{
			if (Environment.GetEnvironmentVariable("APPCENTER_LOG") != null)
			{
				Console.Error.WriteLine("AppCenter: " + text);
			}
		}
	}
}

namespace Microsoft.AppCenter.Analytics
{
	public static class Analytics
	{
	}
}

namespace Microsoft.AppCenter.Crashes
{
	using System;
	using System.Collections.Generic;

	public static class Crashes
	{
		public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
		{
			AppCenter.Log("error " + exception);
		}
	}
}
