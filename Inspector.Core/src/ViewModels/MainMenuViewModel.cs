namespace Inspector.Core.ViewModels
{
    using System.Collections.Generic;
    using Interfaces;
    using JetBrains.Annotations;
    using MvvmCross.Core.ViewModels;

    /// <summary>
    /// Drawer screen: shows tasks, audits, history or employees as its page and logs out.
    /// </summary>
    public sealed class MainMenuViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by App when a stored session opens the main menu directly; the first start syncs.
        /// </summary>
        public static bool NeedSyncAtInit { get; set; }

        /// <summary>
        /// Set by App when the login screen is the first page; otherwise the main menu runs the
        /// new-app check the login screen would have run.
        /// </summary>
        public static bool IsFirstPageLoginViewModel { get; set; }

        [UsedImplicitly]
        public MainMenuViewModel(IAppSessionService appSessionService, ILoginController loginController, ISyncController syncController,
                                 IShowModalWindowWithDownloadNewAppForAndroidController showModalWindowWithDownloadNewAppForAndroidController)
        {
            _appSessionService = appSessionService;
            _loginController = loginController;
            _syncController = syncController;
            _showModalWindowWithDownloadNewAppForAndroidController = showModalWindowWithDownloadNewAppForAndroidController;

            ShowTasksCommand = new MvxCommand(() => ShowPage<ExecutionTasksViewModel>(MainMenuState.Tasks));
            ShowAuditsListCommand = new MvxCommand(() => ShowPage<AuditsListViewModel>(MainMenuState.Audits));
            ShowHistoryCommand = new MvxCommand(() => ShowPage<HistoryViewModel>(MainMenuState.HistoryPage));
            ShowEmployeesCommand = new MvxCommand(() => ShowPage<EmployeesListViewModel>(MainMenuState.Employees));
            QuitCommand = new MvxCommand(Quit);
        }

        public MvxCommand ShowTasksCommand { get; }

        public MvxCommand ShowAuditsListCommand { get; }

        public MvxCommand ShowHistoryCommand { get; }

        public MvxCommand ShowEmployeesCommand { get; }

        public MvxCommand QuitCommand { get; }

        public MainMenuState CurrentState
        {
            get { return _currentState; }
            private set
            {
                _currentState = value;
                RaisePropertyChanged(() => CurrentState);
            }
        }

        /// <summary>
        /// Only admins manage employees, so only they see that page.
        /// </summary>
        public bool ShowNomenclature => _appSessionService.User.IsAdminInInspector;

        public override void Start()
        {
            base.Start();
            if (NeedSyncAtInit)
            {
                NeedSyncAtInit = false;
                _syncController.TrySyncAsync();
            }

            if (!IsFirstPageLoginViewModel)
            {
                _showModalWindowWithDownloadNewAppForAndroidController.CheckNeedShowModalWindowWithDownloadNewAppForAndroid();
            }
        }

        private void ShowPage<TViewModel>(MainMenuState state) where TViewModel : MvxViewModel
        {
            CurrentState = state;
            ShowViewModel<TViewModel>();
        }

        /// <summary>
        /// Logs out and opens the login screen with the back stack cleared, so Back cannot return
        /// to the signed-in pages.
        /// </summary>
        private void Quit()
        {
            _loginController.LogOut();
            IsFirstPageLoginViewModel = true;
            IMvxBundle presentationBundle = new MvxBundle(new Dictionary<string, string>
                                                          {
                                                              {
                                                                  "PreventBackToPreviousPage", string.Empty
                                                              }
                                                          });
            ShowViewModel<LoginViewModel>(null, presentationBundle);
        }

        private readonly IAppSessionService _appSessionService;
        private readonly ILoginController _loginController;
        private readonly ISyncController _syncController;
        private readonly IShowModalWindowWithDownloadNewAppForAndroidController _showModalWindowWithDownloadNewAppForAndroidController;
        private MainMenuState _currentState;
    }
}
