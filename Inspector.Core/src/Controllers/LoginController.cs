/*
 * Logs a user in with two chained progress-bar steps: the server credential check, then local
 * session setup and a full sync. If nothing is stored locally, or the server reports a different
 * employee than the stored one, the local database is wiped and a new LoginInformation singleton
 * is written. The same employee keeps its local data and only has its credentials refreshed. The
 * caller's callback runs only when the sync succeeds, and LogOut only flags the stored session as
 * logged out.
 */
using System;
using Common.Interfaces;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using Inspector.Core.WebDto;

namespace Inspector.Core.Controllers
{
    public sealed class LoginController: ILoginController
    {
        private readonly IAnalyticService _analyticService;
        private readonly IPopUpController _popUpController;
        private readonly IServerCommunicationService _serverCommunicationService;
        private readonly ISynchronizationService _synchronizationService;
        private readonly IAppSessionService _appSessionService;
        private readonly IDataBaseService _dataBaseService;
        private readonly IEntityService _entityService;


        public LoginController(IAnalyticService analyticService, 
            IPopUpController popUpController, 
            IServerCommunicationService serverCommunicationService, 
            ISynchronizationService synchronizationService,
            IAppSessionService appSessionService,
            IDataBaseService dataBaseService,
            IEntityService entityService)
        {
            
            _analyticService = analyticService;
            _popUpController = popUpController;
            _serverCommunicationService = serverCommunicationService;
            _synchronizationService = synchronizationService;
            _appSessionService = appSessionService;
            _dataBaseService = dataBaseService;
            _entityService = entityService;

        }


        public void Login(string login, string password, Action afterSuccessLoginAndSync)
        {
            // The analytics user id is set before the server answers, so it is set even when
            // authorization then fails.
            _analyticService.SetUserId(login);

            _popUpController.RunWithProgressBar(Resources.Entrance, Resources.Autorization,
                () =>
                {
                    return _serverCommunicationService.Login(new LoginRequest
                    {
                        Login = login,
                        Pass = password
                    }, false);
                },
                (LoginResponce loginResult) =>
                {
                    // A response without Success shows the generic error, while one that succeeds
                    // but is not authorized shows the unknown-credentials message; both cases stop
                    // before any local data is touched.
                    if(!loginResult.Success)
                    {
                        _popUpController.ShowCommonError();
                        return;
                    }

                    if (!loginResult.IsAuthorized)
                    {
                        _popUpController.ShowOkAlert(Resources.UnknownUserCredentials);
                        return;
                    }

                    // This second step is started from the first step's result handler, so its
                    // data work also runs on the thread pool and its own result handler runs back
                    // on the UI context.
                    _popUpController.RunWithProgressBar(Resources.Entrance, Resources.DataLoading,() =>
                    {
                        using (_synchronizationService.IsolateFromAutoSync())
                        {
                            var loginInfo = _appSessionService.LoginInformation;
                            // Example: stored employee 5 and server employee 7 takes the
                            // wipe-and-recreate branch, while stored 5 and server 5 takes the
                            // update branch below.
                            if (loginInfo == null || loginInfo.AuthorizedEmployeeId != loginResult.EmployeeId)
                            {
                                //to ensure that all local data is purged
                                using (_synchronizationService.IsolateFromAutoSync())
                                {
                                    _dataBaseService.ClearDBAndCreateInfrastructure(false);

                                    // EmployeeId and ChainId are read with .Value, so if the
                                    // server leaves either null the InvalidOperationException
                                    // faults this task and the generic error is shown.
                                    // LastUsedReportEmail is seeded with the organization email so
                                    // the report export prompt has a default.
                                    _entityService.SaveAsSingleton(new LoginInformation
                                    {
                                        AuthorizedEmployeeId = loginResult.EmployeeId.Value,
                                        ChainId = loginResult.ChainId.Value,
                                        Login = login,
                                        Password = password,
                                        OrganizationEmail = loginResult.OrganizationEmail,
                                        LastUsedReportEmail = loginResult.OrganizationEmail,
                                        LoggedOut = false,
                                    });
                                }
                            }
                            else
                            {
                                // Fields not set here, such as LastUsedReportEmail, keep their
                                // stored values.
                                loginInfo.Login = login;
                                loginInfo.Password = password;
                                loginInfo.OrganizationEmail = loginResult.OrganizationEmail;
                                loginInfo.LoggedOut = false;
                                _entityService.SaveAsSingleton(loginInfo);
                            }

                            // The session is marked authorized before Sync runs, so it stays
                            // marked even if the sync then fails.
                            _appSessionService.AutorizedInCurrentSession = true;
                            return _synchronizationService.Sync();
                        }
                    }, (SyncResultState syncResult) =>
                    {
                        // Any non-success sync result shows that result's error text, and the
                        // callback is not invoked.
                        if (syncResult == SyncResultState.Success)
                            afterSuccessLoginAndSync();
                        else
                            _popUpController.ShowErrorAlert(_synchronizationService.GetCommonSyncErrorText(syncResult));

                    });
                });
        }

        /// <summary>
        /// Requires an existing LoginInformation, which is not null-checked here. Local data and
        /// the stored password are left in place, so a later login by the same employee takes the
        /// update path.
        /// </summary>
        public void LogOut()
        {
            var loginInfo = _appSessionService.LoginInformation;
            loginInfo.LoggedOut = true;

            _entityService.SaveAsSingleton(loginInfo);

            _appSessionService.AutorizedInCurrentSession = false;
        }
    }
}
