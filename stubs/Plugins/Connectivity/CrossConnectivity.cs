// Stand-in for Plugin.Connectivity: whether the device (this machine) has a working network, read from
// System.Net.NetworkInformation. The loopback interface counts, since the stand-in server listens there.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
	public class ConnectivityChangedEventArgs : EventArgs
	{
		public bool IsConnected { get; set; }
	}

	/// <summary>
	/// This stub declares only IsConnected and the change event, while the plugin's IConnectivity
	/// also offers connection types, bandwidths and reachability checks.
	/// </summary>
	public interface IConnectivity
	{
		bool IsConnected { get; }
		event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
	}
}

namespace Plugin.Connectivity
{
	public static class CrossConnectivity
	{
		static readonly Lazy<IConnectivity> implementation = new Lazy<IConnectivity>(() => new ConnectivityImplementation());

		public static IConnectivity Current { get { return implementation.Value; } }
	}

	public class ConnectivityImplementation : IConnectivity
	{
		EventHandler<ConnectivityChangedEventArgs> connectivityChanged;
		bool lastConnected;

		public bool IsConnected
		{
			get
			{
				return NetworkInterface.GetAllNetworkInterfaces().Any(i => i.OperationalStatus == OperationalStatus.Up
					|| i.NetworkInterfaceType == NetworkInterfaceType.Loopback && i.OperationalStatus == OperationalStatus.Unknown);
			}
		}

		/// <summary>Raised when the machine's network availability changes.</summary>
		public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged
		{
			add
			{
				lock (this)
				{
					if (connectivityChanged == null)
					{
						lastConnected = IsConnected;
						NetworkChange.NetworkAvailabilityChanged += OnNetworkChanged;
						NetworkChange.NetworkAddressChanged += OnNetworkChanged;
					}
					connectivityChanged += value;
				}
			}
			remove
			{
				lock (this)
				{
					connectivityChanged -= value;
					if (connectivityChanged == null)
					{
						NetworkChange.NetworkAvailabilityChanged -= OnNetworkChanged;
						NetworkChange.NetworkAddressChanged -= OnNetworkChanged;
					}
				}
			}
		}

		void OnNetworkChanged(object sender, EventArgs e)
		{
			EventHandler<ConnectivityChangedEventArgs> handlers;
			var connected = IsConnected;
			lock (this)
			{
				if (connected == lastConnected)
					return;
				lastConnected = connected;
				handlers = connectivityChanged;
			}
			handlers?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = connected });
		}
	}
}
