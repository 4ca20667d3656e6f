/*
 * Hooks the Visibility plugin's loader into MvvmCross setup so it loads.
 */
using MvvmCross.Platform.Plugins;

namespace Inspector.Droid.Bootstrap
{
	public class VisibilityPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.Visibility.PluginLoader>
	{
	}
}
