// Stands in for MvvmCross.Droid.Platform's MvxAndroidSetup and MvxAndroidSetupSingleton: the Android side of the
// setup (lifetime monitor and top activity, views container, presenter, binding builder, value converters found in
// the app's assemblies), and the one setup per process, found as the class named Setup in the app's assembly.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Droid;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Shared.Presenter;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Droid.Views;

namespace MvvmCross.Droid.Platform
{
	public abstract class MvxAndroidSetup : MvxSetup
	{
		protected MvxAndroidSetup(Context applicationContext)
		{
			ApplicationContext = applicationContext;
		}

		public Context ApplicationContext { get; }

		public override void InitializePrimary()
		{
			base.InitializePrimary();
			var monitor = CreateLifetimeMonitor();
			Mvx.RegisterSingleton<IMvxAndroidActivityLifetimeListener>(monitor);
			Mvx.RegisterSingleton<IMvxAndroidCurrentTopActivity>(monitor);
			var application = ApplicationContext as Application ?? DeviceHost.Application;
			application?.RegisterActivityLifecycleCallbacks(new MvxAndroidLifetimeMonitor.Callbacks(monitor));
		}

		public override void InitializeSecondary()
		{
			base.InitializeSecondary();
			var container = CreateViewsContainer(ApplicationContext);
			container.AddAll(AndroidViewAssemblies);
			Mvx.RegisterSingleton<IMvxAndroidViewModelRequestTranslator>(container);
			InitializeBindingBuilder();
		}

		/// <summary>Where the activities and fragments are (the setup's own assembly).</summary>
		protected virtual IEnumerable<Assembly> AndroidViewAssemblies => new[] { GetType().Assembly };

		/// <summary>
		/// The library's MvxAndroidSetup presents with MvxAndroidViewPresenter by default, which
		/// shows activities only; this stub defaults to the fragments presenter for every app.
		/// </summary>
		protected override IMvxViewPresenter CreateViewPresenter() => new MvxFragmentsPresenter(AndroidViewAssemblies);

		protected virtual MvxAndroidViewsContainer CreateViewsContainer(Context applicationContext) => new MvxAndroidViewsContainer(applicationContext);

		protected virtual MvxAndroidLifetimeMonitor CreateLifetimeMonitor() => new MvxAndroidLifetimeMonitor();

		protected virtual MvxAndroidBindingBuilder CreateBindingBuilder() => new MvxAndroidBindingBuilder();

		protected virtual void InitializeBindingBuilder()
		{
			CreateBindingBuilder().DoRegistration();
			FillValueConverters(Mvx.Resolve<IMvxValueConverterRegistry>());
			FillTargetFactories(Mvx.Resolve<IMvxTargetBindingFactoryRegistry>());
		}

		/// <summary>The setup's assembly and the app's (core) assembly.</summary>
		protected virtual IEnumerable<Assembly> ValueConverterAssemblies
		{
			get
			{
				var assemblies = new List<Assembly> { GetType().Assembly };
				IMvxApplication app;
				if (Mvx.TryResolve(out app) && !assemblies.Contains(app.GetType().Assembly))
					assemblies.Add(app.GetType().Assembly);
				return assemblies;
			}
		}

		/// <summary>Registers each public value converter class of ValueConverterAssemblies under its name less "ValueConverter"/"Converter".</summary>
		protected virtual void FillValueConverters(IMvxValueConverterRegistry registry)
		{
			foreach (var type in ValueConverterAssemblies.SelectMany(a => a.GetTypes()))
			{
				if (!type.IsPublic || type.IsAbstract || type.ContainsGenericParameters || !typeof(IMvxValueConverter).IsAssignableFrom(type)
					|| type.GetConstructor(Type.EmptyTypes) == null)
					continue;
				registry.AddOrOverwrite(MvxValueConverterRegistry.NameOf(type), (IMvxValueConverter)Activator.CreateInstance(type));
			}
		}

		protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
		{
		}
	}

	public class MvxAndroidSetupSingleton
	{
		static readonly object sync = new object();
		static MvxAndroidSetupSingleton instance;
		bool initialized;

		MvxAndroidSetupSingleton(MvxAndroidSetup setup)
		{
			Setup = setup;
		}

		public MvxAndroidSetup Setup { get; }

		/// <summary>The process's setup singleton; the first call builds the app's Setup with the application context.</summary>
		public static MvxAndroidSetupSingleton EnsureSingletonAvailable(Context applicationContext, Assembly appAssembly = null)
		{
			lock (sync)
			{
				return instance ?? (instance = new MvxAndroidSetupSingleton(CreateSetup(applicationContext, appAssembly)));
			}
		}

		/// <summary>Runs the setup once; the splash screen passes itself so it is known as the top activity.</summary>
		public void EnsureInitialized(Activity splashScreen = null)
		{
			lock (sync)
			{
				if (initialized)
					return;
				initialized = true;
			}

			// In this stub, Setup.Initialize runs to the end on the calling thread, and the splash
			// screen gets no completion call. The library's splash screen initialization runs
			// InitializeSecondary on a pool thread and tells the splash screen when it is done.
			Setup.Initialize();
			IMvxAndroidActivityLifetimeListener listener;
			if (splashScreen != null && Mvx.TryResolve(out listener))
				listener.OnCreate(splashScreen);
		}

		static MvxAndroidSetup CreateSetup(Context applicationContext, Assembly appAssembly)
		{
			var assemblies = new List<Assembly>();
			if (appAssembly != null)
				assemblies.Add(appAssembly);
			if (DeviceHost.Application != null)
				assemblies.Add(DeviceHost.Application.GetType().Assembly);
			assemblies.AddRange(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic));
			var setupType = assemblies.Distinct().SelectMany(Types)
				.FirstOrDefault(t => t.Name == "Setup" && !t.IsAbstract && typeof(MvxAndroidSetup).IsAssignableFrom(t));
			if (setupType == null)
				throw new InvalidOperationException("No class named Setup deriving from MvxAndroidSetup in the app's assembly");
			var ctor = setupType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Context) }, null)
				?? throw new MissingMethodException(setupType.FullName + " has no (Context applicationContext) constructor");
			return (MvxAndroidSetup)ctor.Invoke(new object[] { applicationContext });
		}

		static IEnumerable<Type> Types(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(t => t != null);
			}
		}
	}
}
