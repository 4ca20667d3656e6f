// Stand-in for MvvmCross's IMvxApplication/MvxApplication: the app object the platform setup builds,
// asks to load plugins, initializes, and asks for the view model locator of a request.
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Core.ViewModels
{
	public interface IMvxViewModelLocatorCollection
	{
		IMvxViewModelLocator FindViewModelLocator(MvxViewModelRequest request);
	}

	public interface IMvxApplication : IMvxViewModelLocatorCollection
	{
		void LoadPlugins(IMvxPluginManager pluginManager);
		void Initialize();
	}

	public class MvxApplication : IMvxApplication
	{
		IMvxViewModelLocator defaultLocator;

		public virtual void LoadPlugins(IMvxPluginManager pluginManager)
		{
		}

		public virtual void Initialize()
		{
		}

		/// <summary>The default locator is created at the first request, after the app's constructor has run.</summary>
		public IMvxViewModelLocator FindViewModelLocator(MvxViewModelRequest request)
		{
			return defaultLocator ?? (defaultLocator = CreateDefaultViewModelLocator());
		}

		protected virtual IMvxViewModelLocator CreateDefaultViewModelLocator()
		{
			return new MvxDefaultViewModelLocator();
		}
	}
}
