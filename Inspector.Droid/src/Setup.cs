using Android.Content;
using Com.OneSignal;
using Common.Interfaces;
using Inspector.Core;
using Inspector.Core.Interfaces;
using Inspector.Core.Services;
using Inspector.Droid.Bindings;
using Inspector.Droid.Controllers;
using Inspector.Droid.Services;
using MvvmCross.Binding.Droid;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Platform;
using MvvmCross.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace Inspector.Droid
{
    /// <summary>
    /// Started by the splash screen: registers the Android services, then builds the app with the
    /// Android view model loader, the custom presenter, views container, lifetime monitor and
    /// binding builder.
    /// </summary>
    public sealed class Setup : MvxAndroidSetup
    {
        public Setup(Context applicationContext) : base(applicationContext)
        {
        }

        protected override IMvxApplication CreateApp()
        {
            return new App(new AndroidViewModelLoader());
        }

        /// <summary>
        /// Runs before the app is built, so the services App's constructor resolves are in place.
        /// </summary>
        protected override void InitializeFirstChance()
        {
            base.InitializeFirstChance();

#if DEBUG
            const BuildType buildType = BuildType.Debug;
#else
            const BuildType buildType = BuildType.Release;
#endif
            Mvx.RegisterSingleton<IApplicationSettings>(new ApplicationSettings(buildType, OSIdiom.Android,
                action => Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(action)));
            Mvx.ConstructAndRegisterSingleton<ISQLiteService, Services.SQLite>();
            Mvx.ConstructAndRegisterSingleton<ILocaleService, LocaleServiceAndroid>();
            Mvx.ConstructAndRegisterSingleton<IAnalyticService, AnalyticServiceAndroid>();
            Mvx.ConstructAndRegisterSingleton<IPopUpController, PopUpController>();
        }

        /// <summary>
        /// The push service exists once the app is built: OneSignal hands it the device's id, which
        /// it sends to the server after a login.
        /// </summary>
        protected override void InitializeLastChance()
        {
            base.InitializeLastChance();
            OneSignal.Current.IdsAvailable((playerId, pushToken) => Mvx.Resolve<IPushService>().KeepDeviceId(playerId));
        }

        protected override IMvxViewPresenter CreateViewPresenter()
        {
            var presenter = new CustomAndroidPresenter(AndroidViewAssemblies);
            Mvx.RegisterSingleton<IMvxAndroidViewPresenter>(presenter);
            return presenter;
        }

        protected override MvxAndroidViewsContainer CreateViewsContainer(Context applicationContext)
        {
            return new InspectorAndroidViewsContainer(applicationContext);
        }

        protected override MvxAndroidLifetimeMonitor CreateLifetimeMonitor()
        {
            return new InspectorAndroidLifeTimeMonitor();
        }

        protected override MvxAndroidBindingBuilder CreateBindingBuilder()
        {
            return new InspectorBindingBuilder();
        }
    }
}
