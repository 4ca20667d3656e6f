// Stand-in for MvvmCross's plugin contracts: a plugin's loader registers the plugin's services once.
namespace MvvmCross.Platform.Plugins
{
	public interface IMvxPluginLoader
	{
		void EnsureLoaded();
	}

	public interface IMvxPluginManager
	{
		void EnsurePluginLoaded<TLoader>() where TLoader : IMvxPluginLoader;
	}

	/// <summary>A startup step the platform setup finds by type and runs before the app is built.</summary>
	public interface IMvxBootstrapAction
	{
		void Run();
	}
}
