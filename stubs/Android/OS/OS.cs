// Stand-in for the Android.OS API of Xamarin.Android (Bundle, Build, SystemClock): a Bundle is a key/value map.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.OS
{
	[Register("android/os/Bundle", DoNotGenerateAcw = true)]
	public sealed class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public Bundle()
		{
		}

		public void Remove(string key) => values.Remove(key);

		T Read<T>(string key, T defaultValue) => values.TryGetValue(key, out var value) && value is T t ? t : defaultValue;

		public void PutString(string key, string value) => values[key] = value;
		public string GetString(string key) => Read<string>(key, null);
		public void PutStringArray(string key, string[] value) => values[key] = value;
		public void PutInt(string key, int value) => values[key] = value;
		public void PutLong(string key, long value) => values[key] = value;
		public void PutBoolean(string key, bool value) => values[key] = value;
		public void PutBundle(string key, Bundle value) => values[key] = value;

		public override string ToString() => "Bundle[{" + string.Join(", ", values.Select(p => p.Key + "=" + p.Value)) + "}]";
	}

	public enum BuildVersionCodes
	{
		Base = 1,
		JellyBean = 16,
		M = 23,
		N = 24,
		OMr1 = 27,
		P = 28,
	}

	public static class Build
	{
		public static class VERSION
		{
			/// <summary>
			/// Always reports API level 27 (OMr1) in this stub, whereas Xamarin.Android reads the
			/// level of the running device.
			/// </summary>
			public static BuildVersionCodes SdkInt => BuildVersionCodes.OMr1;
		}
	}

	public static class SystemClock
	{
		/// <summary>Milliseconds since the machine started, as the Android call gives.</summary>
		public static long ElapsedRealtime() => Environment.TickCount64;
	}
}
