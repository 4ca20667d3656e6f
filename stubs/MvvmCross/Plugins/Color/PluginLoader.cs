// Stand-in for the MvvmCross Color plugin's loader. The plugin has no platform-neutral service here: the
// platform side registers its native colour converters when it loads the plugin.
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.Color
{
	public sealed class PluginLoader : IMvxPluginLoader
	{
		public static readonly PluginLoader Instance = new PluginLoader();

		public void EnsureLoaded()
		{
		}
	}
}
