// Stand-in for the MvvmCross PictureChooser plugin's loader: registers the host-fed picture chooser.
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.PictureChooser
{
	public sealed class PluginLoader : IMvxPluginLoader
	{
		public static readonly PluginLoader Instance = new PluginLoader();

		public void EnsureLoaded()
		{
			if (!Mvx.CanResolve<IMvxPictureChooserTask>())
				Mvx.RegisterSingleton<IMvxPictureChooserTask>(new MvxPictureChooserTask());
		}
	}
}
