// Stand-in for the MvvmCross File plugin's loader: registers an IMvxFileStore on disk under RootFolder
// (set by the platform side, e.g. to the device's files folder), unless one is registered already.
using System;
using System.IO;
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.File
{
	public sealed class PluginLoader : IMvxPluginLoader
	{
		public static readonly PluginLoader Instance = new PluginLoader();

		/// <summary>Defaults to $INSPECTOR_DEVICE_HOME/files, or device-home/files under the working directory.</summary>
		public static string RootFolder { get; set; } = Path.Combine(
			Environment.GetEnvironmentVariable("INSPECTOR_DEVICE_HOME") ?? Path.Combine(Directory.GetCurrentDirectory(), "device-home"),
			"files");

		public void EnsureLoaded()
		{
			if (!Mvx.CanResolve<IMvxFileStore>())
				Mvx.RegisterSingleton<IMvxFileStore>(new MvxIoFileStore(RootFolder));
		}
	}
}
