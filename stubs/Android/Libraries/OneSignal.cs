// Stand-in for the OneSignal push SDK (Com.OneSignal, Com.OneSignal.Abstractions): init keeps the handlers, and the
// device gets a player id (kept in the device folder, INSPECTOR_DEVICE_HOME, as an installed app keeps it).
using System;
using System.IO;

namespace Com.OneSignal.Abstractions
{
	public delegate void NotificationOpened(OSNotificationOpenedResult result);

	public delegate void IdsAvailableCallback(string playerID, string pushToken);

	public sealed class OSNotificationOpenedResult
	{
	}

	public interface IOneSignal
	{
		Builder StartInit(string appId);
		void IdsAvailable(IdsAvailableCallback callback);
	}

	public sealed class Builder
	{
		readonly OneSignalDevice owner;

		internal Builder(OneSignalDevice owner)
		{
			this.owner = owner;
		}

		public Builder HandleNotificationOpened(NotificationOpened handler)
		{
			owner.Opened = handler;
			return this;
		}

		public void EndInit() => owner.Initialized = true;
	}

	/// <summary>The device side of the push SDK: one player id, the app's handlers, tags.</summary>
	public sealed class OneSignalDevice : IOneSignal
	{
		internal NotificationOpened Opened;

		public bool Initialized { get; internal set; }

		public bool Subscribed { get; private set; } = true;

		public string PlayerId { get; } = KeptPlayerId();

		static string KeptPlayerId()
		{
			var file = Path.Combine(Environment.GetEnvironmentVariable("INSPECTOR_DEVICE_HOME") ?? "device-home", "onesignal-player-id");
			if (File.Exists(file))
			{
				return File.ReadAllText(file).Trim();
			}

			var id = Guid.NewGuid().ToString();
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			File.WriteAllText(file, id);
			return id;
		}

		public Builder StartInit(string appId) => new Builder(this);

		public void IdsAvailable(IdsAvailableCallback callback) => callback?.Invoke(Initialized && Subscribed ? PlayerId : null, null);
	}
}

namespace Com.OneSignal
{
	using Com.OneSignal.Abstractions;

	public static class OneSignal
	{
		static readonly OneSignalDevice device = new OneSignalDevice();

		public static IOneSignal Current => device;
	}
}
