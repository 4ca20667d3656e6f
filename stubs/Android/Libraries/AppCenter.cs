// Stand-in for the AppCenter SDK (Microsoft.AppCenter, .Analytics, .Crashes): nothing is sent; start, user id,
// events and errors are kept in memory (and written to standard error when APPCENTER_LOG is set).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
	public static class AppCenter
	{
		static readonly List<Type> services = new List<Type>();

		public static bool Configured { get; private set; }

		public static string UserId { get; private set; }

		public static void Start(string appSecret, params Type[] serviceTypes)
		{
			Configured = true;
			services.AddRange(serviceTypes);
			Log("start " + string.Join(", ", serviceTypes.Select(t => t.Name)));
		}

		public static void SetUserId(string userId)
		{
			UserId = userId;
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
	using System.Collections.Generic;

	public static class Analytics
	{
		static readonly List<KeyValuePair<string, IDictionary<string, string>>> events = new List<KeyValuePair<string, IDictionary<string, string>>>();
	}
}

namespace Microsoft.AppCenter.Crashes
{
	using System;
	using System.Collections.Generic;

	public static class Crashes
	{
		static readonly List<Exception> errors = new List<Exception>();

		public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
		{
			errors.Add(exception);
			AppCenter.Log("error " + exception);
		}
	}
}
