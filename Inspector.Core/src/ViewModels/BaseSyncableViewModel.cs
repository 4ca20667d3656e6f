/*
 * Base for view models that refresh their data through a sync. SyncCommand runs Syncronize, which
 * passes two callbacks to the sync controller's TrySyncAsync. Both callbacks clear IsRefreshing.
 * The first then calls the subclass's UpdateViewModel. The second inspects a nullable result state
 * and, only for Unauthorized, shows the common sync error text as an alert. That alert is deferred
 * through a Timer and, off the phone idiom, posted to the main thread.
 */
namespace Inspector.Core.ViewModels
{
    using Common;
    using Interfaces;
    using MvvmCross.Core.ViewModels;

    public abstract class BaseSyncableViewModel : BaseViewModel
    {
        private bool _isRefreshing;
        private readonly ISyncController _syncController;
        protected readonly IAppSessionService _appSessionService;
        protected readonly IPopUpController _popUpController;
        private readonly ISynchronizationService _synchronizationService;
        private readonly IApplicationSettings _applicationSettings;

        protected BaseSyncableViewModel(ISyncController syncController,
                                        IAppSessionService appSessionService,
                                        IPopUpController popUpController,
                                        ISynchronizationService synchronizationService,
                                        IApplicationSettings applicationSettings)
        {
            _syncController = syncController;
            _appSessionService = appSessionService;
            _popUpController = popUpController;
            _synchronizationService = synchronizationService;
            _applicationSettings = applicationSettings;
            SyncCommand = new MvxCommand(Syncronize);
        }

        public MvxCommand SyncCommand { get; }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged,
        /// so bound views see each reset that the sync callbacks make.
        /// </summary>
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                RaisePropertyChanged(() => IsRefreshing);
            }
        }

        /// <summary>
        /// Runs from the first TrySyncAsync callback after IsRefreshing has already been set to
        /// false, so an implementation can rebuild its bound state there.
        /// </summary>
        protected abstract void UpdateViewModel();

        private void Syncronize()
        {
            _syncController.TrySyncAsync
                            (() =>
                             {
                                 IsRefreshing = false; 
                                 UpdateViewModel();
                             },
                             synResult =>
                             {
                                 IsRefreshing = false;
                                 // A null result, or any state other than Unauthorized, ends the
                                 // refresh without any message.
                                 if (synResult.HasValue && synResult.Value == Interfaces.SyncResultState.Unauthorized)
                                 {
                                     new Timer(() =>
                                               {
                                                   // On the phone idiom the alert is shown straight
                                                   // from the timer callback; for other idioms it is
                                                   // marshalled with BeginInvokeOnMainThread.
                                                   if (_applicationSettings.ApplicationIdiom == OSIdiom.Phone)
                                                   {
                                                       _popUpController.ShowErrorAlert(_synchronizationService.GetCommonSyncErrorText(synResult.Value));
                                                   }
                                                   else
                                                   {
                                                       _applicationSettings.BeginInvokeOnMainThread(() =>
                                                                                                    {
                                                                                                        _popUpController.ShowErrorAlert(_synchronizationService.GetCommonSyncErrorText(synResult.Value));
                                                                                                    });
                                                   }
                                               },
                                               1000,
                                               1);
                                 }
                             },
                             false);
        }
    }
}
