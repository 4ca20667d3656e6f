// Stand-in for MvvmCross's platform-neutral setup sequence, which a platform setup derives from:
// fresh IoC, trace, main-thread dispatcher, plugin manager and converter registry; the platform's own
// registrations (InitializeFirstChance); bootstrap actions (plugin loading) found in the setup's
// assembly; the app (built, plugins loaded, initialized); the view model loader; the presenter and
// view dispatcher; InitializeLastChance.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.IoC;
using MvvmCross.Platform.Platform;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Core.Platform
{
	public abstract class MvxSetup
	{
		public virtual void Initialize()
		{
			InitializePrimary();
			InitializeSecondary();
		}

		public virtual void InitializePrimary()
		{
			MvxSimpleIoCContainer.Initialize();
			Mvx.RegisterSingleton<IMvxTrace>(CreateDebugTrace());
			Mvx.RegisterSingleton<IMvxMainThreadDispatcher>(CreateMainThreadDispatcher());
		}

		public virtual void InitializeSecondary()
		{
			var pluginManager = new MvxPluginManager();
			Mvx.RegisterSingleton<IMvxPluginManager>(pluginManager);
			Mvx.RegisterSingleton<IMvxValueConverterRegistry>(new MvxValueConverterRegistry());
			InitializeFirstChance();
			PerformBootstrapActions();

			var app = CreateApp();
			Mvx.RegisterSingleton<IMvxApplication>(app);
			Mvx.RegisterSingleton<IMvxViewModelLocatorCollection>(app);
			app.LoadPlugins(pluginManager);
			app.Initialize();
			Mvx.RegisterSingleton<IMvxViewModelLoader>(CreateViewModelLoader(app));

			var presenter = CreateViewPresenter();
			Mvx.RegisterSingleton<IMvxViewPresenter>(presenter);
			Mvx.RegisterSingleton<IMvxViewDispatcher>(CreateViewDispatcher(presenter));
			InitializeLastChance();
		}

		protected virtual IMvxTrace CreateDebugTrace()
		{
			return MvxDefaultTrace.Instance;
		}

		protected virtual IMvxMainThreadDispatcher CreateMainThreadDispatcher()
		{
			return new MvxMainThreadDispatcher();
		}

		protected virtual void InitializeFirstChance()
		{
		}

		protected virtual IEnumerable<Assembly> GetBootstrapOwningAssemblies()
		{
			return new[] { GetType().Assembly };
		}

		protected virtual void PerformBootstrapActions()
		{
			var actionTypes = GetBootstrapOwningAssemblies().SelectMany(a => a.GetTypes())
				.Where(t => typeof(IMvxBootstrapAction).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters);
			// An action that throws here ends the whole setup, unlike MvvmCross, whose bootstrap
			// runner catches a failing action and only traces a warning.
			foreach (var actionType in actionTypes)
				((IMvxBootstrapAction)Activator.CreateInstance(actionType)).Run();
		}

		protected abstract IMvxApplication CreateApp();

		protected virtual IMvxViewModelLoader CreateViewModelLoader(IMvxApplication app)
		{
			return new MvxViewModelLoader(app);
		}

		protected abstract IMvxViewPresenter CreateViewPresenter();

		protected virtual IMvxViewDispatcher CreateViewDispatcher(IMvxViewPresenter presenter)
		{
			return new MvxViewDispatcher(Mvx.Resolve<IMvxMainThreadDispatcher>(), presenter);
		}

		protected virtual void InitializeLastChance()
		{
		}
	}
}
