// Stand-in for the MvvmCross Visibility plugin's loader: adds "Visibility" and "InvertedVisibility" to
// the registered value converter registry, when the platform's binding side has registered one.
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Plugins.Visibility
{
	public sealed class PluginLoader : IMvxPluginLoader
	{
		public static readonly PluginLoader Instance = new PluginLoader();

		public void EnsureLoaded()
		{
			IMvxValueConverterRegistry registry;
			if (!Mvx.TryResolve(out registry))
				return;
			registry.AddOrOverwrite("Visibility", new MvxVisibilityValueConverter());
			registry.AddOrOverwrite("InvertedVisibility", new MvxInvertedVisibilityValueConverter());
		}
	}
}
