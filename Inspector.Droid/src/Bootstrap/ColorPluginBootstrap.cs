/*
 * Hooks the Color plugin's loader into MvvmCross setup so it loads.
 */
using MvvmCross.Platform.Plugins;

namespace Inspector.Droid.Bootstrap
{
	public class ColorPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.Color.PluginLoader>
	{
	}
}
