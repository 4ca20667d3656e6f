/*
 * Backs the login screen. It prefills the credentials from the stored session. The login command
 * checks the credentials and then hands them to the login controller, whose success callback
 * registers the push device id, opens the main menu and hides the register button. The register
 * command asks the user to confirm, then fetches organization types under a progress bar. It
 * passes them to the registration view model through a static property before navigating there. On
 * each resume, the Android new-version controller is asked whether to show its download window.
 */
using System.ComponentModel.DataAnnotations;
using System.Reactive;
using System.Windows.Input;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using JetBrains.Annotations;
using MvvmCross.Core.ViewModels;

namespace Inspector.Core.ViewModels
{
    public sealed class LoginViewModel : BaseViewModel
    {
        [UsedImplicitly]
        public LoginViewModel(IAppSessionService appSessionService, IPopUpController popUpController,
                              IServerCommunicationService serverCommunicationService, IPushService pushService, IRestService restService,
                              ILoginController loginController, IShowModalWindowWithDownloadNewAppForAndroidController showModalWindowWithDownloadNewAppForAndroidController)
        {
            this.popUpController = popUpController;
            this.serverCommunicationService = serverCommunicationService;
            this.pushService = pushService;
            _restService = restService;
            _loginController = loginController;
            _showModalWindowWithDownloadNewAppForAndroidController = showModalWindowWithDownloadNewAppForAndroidController;
            // Stored login information means an earlier sign-in, so its login and password fill
            // the fields and the register button is hidden; with none stored, the button is shown.
            var loginInformation = appSessionService.LoginInformation;
            if (loginInformation != null)
            {
                Login = loginInformation.Login;
                Password = loginInformation.Password;
                ShowRegisterButton = false;
            }
            else
            {
                ShowRegisterButton = true;
            }
        }

        public string Login
        {
            get { return login; }
            set
            {
                login = value;
                RaisePropertyChanged(() => Login);
            }
        }

        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        public bool ShowRegisterButton
        {
            get { return _showRegisterButton; }
            private set
            {
                _showRegisterButton = value;
                RaisePropertyChanged(() => ShowRegisterButton);
            }
        }

        /// <summary>
        /// Each read of this property builds a new command object, and the bound view keeps
        /// whichever instance it fetched.
        /// </summary>
        public ICommand LoginCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Null, empty and whitespace-only values are all rejected with an alert, so
                    // the login controller only receives non-blank credentials.
                    if (string.IsNullOrWhiteSpace(Login) || string.IsNullOrWhiteSpace(Password))
                    {
                        popUpController.ShowOkAlert(Resources.EnterCredentials);
                        return;
                    }

                    // The exact login text disable_check acts as a command rather than a user
                    // name. It turns off the REST service's internet connection check, shows a
                    // fixed alert and stops without logging in; the check above still demands a
                    // non-blank password.
                    if (Login == "disable_check")
                    {
                        _restService.DisableInternetConnectionCheck();
                        popUpController.ShowOkAlert("Проверки выключены");
                        return;
                    }
                    // The callback runs only when the controller reports success. The push id is
                    // sent before navigating, and the button is hidden on this instance after the
                    // main menu is shown.
                    _loginController.Login(Login, Password, () =>
                    {
                        pushService.SendDeviceIdToServerIfNeededSafe();
                        ShowViewModel<MainMenuViewModel>();
                        ShowRegisterButton = false;
                    });
                });
            }
        }

        public ICommand RegisterCommand
        {
            get
            {
                return new MvxCommand(
                    () =>
                    popUpController.ShowAlertWithAction(Resources.CreateNewOrganization, Resources.Register, Resources.Cancel,
                                                        result =>
                                                        {
                                                            // A cancelled dialog leaves the screen unchanged;
                                                            // only a confirmed one starts the network request.
                                                            if (!result) return;
                                                            popUpController.RunWithProgressBar(null, Resources.LoadingProgressBar, () => serverCommunicationService.GetSupportedOrgnaizationTypes(),
                                                             dtos =>
                                                             {
                                                                 // The static property is assigned before
                                                                 // ShowViewModel, so the value is already in place
                                                                 // when the registration view model is created.
                                                                 RegisterOrganizationViewModel.OrganizationTypesDtos = dtos;
                                                                 ShowViewModel<RegisterOrganizationViewModel>();
                                                             });
                                                        }));
            }
        }

        public override void ViewResume()
        {
            base.ViewResume();
            // Runs after the base resume handling, and on every resume rather than only the first
            // display.
            _showModalWindowWithDownloadNewAppForAndroidController.CheckNeedShowModalWindowWithDownloadNewAppForAndroid();
        }

        private readonly IPopUpController popUpController;
        private readonly IServerCommunicationService serverCommunicationService;
        private readonly IPushService pushService;
        private readonly IRestService _restService;
        private readonly ILoginController _loginController;
        private readonly IShowModalWindowWithDownloadNewAppForAndroidController _showModalWindowWithDownloadNewAppForAndroidController;
        private string login;
        private string password;
        private bool _showRegisterButton;
    }
}
