/*
 * Hooks the File plugin's loader into MvvmCross setup so it loads.
 */
using MvvmCross.Platform.Plugins;

namespace Inspector.Droid.Bootstrap
{
	public class FilePluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.File.PluginLoader>
	{
	}
}
