// Stand-in for MvvmCross's MvxPluginBootstrapAction<TLoader>: a bootstrap step that loads one plugin
// through the registered plugin manager.
namespace MvvmCross.Platform.Plugins
{
	public class MvxPluginBootstrapAction<TLoader> : IMvxBootstrapAction where TLoader : IMvxPluginLoader
	{
		public virtual void Run()
		{
			Mvx.Resolve<IMvxPluginManager>().EnsurePluginLoaded<TLoader>();
		}
	}
}
