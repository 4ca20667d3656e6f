/*
 * Registers the app's services and controllers as singletons in the MvvmCross container, then
 * picks the first screen from the local database and the stored login. The main menu opens, with a
 * sync flag set, only when the database has data and the stored login is complete and not logged
 * out. The login must also name an employee found locally; otherwise the login screen opens. The
 * constructor's locator becomes the default view-model locator.
 */
using Common.Extentions;
using Common.Interfaces;
using Common.Services;
using Inspector.Core.Controllers;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using Inspector.Core.Services;
using Inspector.Core.ViewModels;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.Color;
using MvvmCross.Plugins.Visibility;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace Inspector.Core
{
    public sealed class App : MvxApplication
    {
        /// <summary>
        /// Supplied by the caller and handed back from CreateDefaultViewModelLocator in place of
        /// the framework's own.
        /// </summary>
        private readonly IMvxViewModelLocator defaultLocator;

        public App(IMvxViewModelLocator defaultLocator)
        {
            this.defaultLocator = defaultLocator;

            // Each call builds its instance at once, resolving constructor dependencies from the
            // container, so a type needing another interface must be registered after it.
            Mvx.ConstructAndRegisterSingleton<IDataBaseService, InspectorDataBase>();
            Mvx.ConstructAndRegisterSingleton<IEntityService, EntityService>();
            Mvx.ConstructAndRegisterSingleton<IAppSessionService, AppSessionService>();
            Mvx.ConstructAndRegisterSingleton<IBusinessLogicService, BusinessLogicService>();
            Mvx.ConstructAndRegisterSingleton<IEntityUpdateEventService, EntityUpdateEventService>();
            Mvx.ConstructAndRegisterSingleton<IRestService, RestService>();
            Mvx.ConstructAndRegisterSingleton<IServerCommunicationService, ServerCommunicationService>();
            Mvx.ConstructAndRegisterSingleton<IMvxHttpFileDownloader, MvxHttpFileDownloader>();
            Mvx.ConstructAndRegisterSingleton<IImageService, ImageService>();
            Mvx.ConstructAndRegisterSingleton<ISynchronizationService, SynchronizationService>();
            Mvx.ConstructAndRegisterSingleton<ISyncController, SyncController>();
            Mvx.ConstructAndRegisterSingleton<IJobsService, JobsService>();
            // Registers the permissions plugin's existing instance instead of constructing a new
            // one.
            Mvx.RegisterSingleton<IPermissions>(CrossPermissions.Current);
            Mvx.ConstructAndRegisterSingleton<IImagesController, ImagesController>();
            Mvx.ConstructAndRegisterSingleton<IReportsController, ReportsController>();
            Mvx.ConstructAndRegisterSingleton<IPushService, PushService>();
            Mvx.ConstructAndRegisterSingleton<ILoginController, LoginController>();
            Mvx.ConstructAndRegisterSingleton<IShowModalWindowWithDownloadNewAppForAndroidController, ShowModalWindowWithDownloadNewAppForAndroidController>();

            // These resolves return the singletons built above; the database and stored session
            // are read during startup.
            var entityService = Mvx.Resolve<IEntityService>();
            var appSessionService = Mvx.Resolve<IAppSessionService>();
            var dbService = Mvx.Resolve<IDataBaseService>();

            var loginInformation = appSessionService.LoginInformation;
            // Short-circuiting keeps the employee lookup last, so it runs only when every earlier
            // check passes; for example, LoggedOut being true sends the user to login even with a
            // full database.
            if (!dbService.IsDbEmpty()
                && loginInformation != null
                && loginInformation.Login != "disable_check"
                && !loginInformation.Login.IsNullOrEmpty()
                && !loginInformation.Password.IsNullOrEmpty()
                && !loginInformation.LoggedOut
                && entityService.TryGet<Employee>(loginInformation.AuthorizedEmployeeId) != null)
            {
                // Static flag on MainMenuViewModel, set before the start view model is registered.
                MainMenuViewModel.NeedSyncAtInit = true;
                Mvx.RegisterSingleton<IMvxAppStart>(new MvxAppStart<MainMenuViewModel>());
            }
            else
            {
                // Static flag set only on this login path.
                MainMenuViewModel.IsFirstPageLoginViewModel = true;
                Mvx.RegisterSingleton<IMvxAppStart>(new MvxAppStart<LoginViewModel>());
            }
        }

        /// <summary>
        /// Runs the base loading first, then forces the Visibility and Color plugins to load.
        /// </summary>
        public override void LoadPlugins(IMvxPluginManager pluginManager)
        {
            base.LoadPlugins(pluginManager);
            MvvmCross.Plugins.Visibility.PluginLoader.Instance.EnsureLoaded();
            MvvmCross.Plugins.Color.PluginLoader.Instance.EnsureLoaded();
        }

        protected override IMvxViewModelLocator CreateDefaultViewModelLocator()
        {
            return this.defaultLocator;
        }
    }
}
