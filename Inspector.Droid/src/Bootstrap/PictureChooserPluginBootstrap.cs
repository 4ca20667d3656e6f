/*
 * Hooks the PictureChooser plugin's loader into MvvmCross setup so it loads.
 */
using MvvmCross.Platform.Plugins;

namespace Inspector.Droid.Bootstrap
{
    public class PictureChooserPluginBootstrap
        : MvxPluginBootstrapAction<MvvmCross.Plugins.PictureChooser.PluginLoader>
    {
    }
}
