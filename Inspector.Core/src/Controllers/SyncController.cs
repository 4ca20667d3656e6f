/*
 * Runs a sync on the thread pool and reports the outcome through optional callbacks on the
 * caller's synchronization context. Success calls onSucessAction. Any other result calls
 * onFailureAction with that result, after showing an error alert when the result is Unauthorized
 * and showPopupIfUnautorized is true. If Sync throws, onFailureAction receives null and the
 * exception is logged as non-fatal. The method must be called from a thread that has a
 * SynchronizationContext, because both continuations are scheduled on it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Inspector.Core.Interfaces;
using JetBrains.Annotations;

namespace Inspector.Core.Controllers
{
	
    public class SyncController: ISyncController
    {
        private readonly ISynchronizationService _syncService;
        private readonly IAnalyticService _analyticService;
        private readonly IPopUpController _popUpController;


        [UsedImplicitly]
        public SyncController(ISynchronizationService syncService, IAnalyticService analyticService, IPopUpController popUpController)
        {
            _syncService = syncService;
            _analyticService = analyticService;
            _popUpController = popUpController;
        }

        public void TrySyncAsync(
            Action onSucessAction = null,
            Action<SyncResultState?> onFailureAction = null,
            bool showPopupIfUnautorized = true)
        {
            // В фоновом потоке запускаем синхронизацию
            var task = Task.Factory.StartNew(_syncService.Sync, CancellationToken.None, TaskCreationOptions.AttachedToParent, TaskScheduler.Default);

            // Если отработали без исключения то результат синхронизации анализируем
            task.ContinueWith(
                t=>
                {
                    if (t.Result == SyncResultState.Success)
                    {
                        // Synchronized
                        onSucessAction?.Invoke();
                    }
                    else                        
                    {
                        // Sync Error
                        if (t.Result == SyncResultState.Unauthorized && showPopupIfUnautorized)
                        {   
                            _popUpController.ShowErrorAlert(_syncService.GetCommonSyncErrorText(t.Result));
                        }
                        onFailureAction?.Invoke(t.Result);
                    }
                }
                ,CancellationToken.None,
                TaskContinuationOptions.OnlyOnRanToCompletion,
                TaskScheduler.FromCurrentSynchronizationContext()
                );

            // Если при вызове синхронизации случилось нефатальное исключение то в этой continuation обрабатываем его, чтобы не нарушать жизненный цикл приложения
            // Такое исключение отображаем для репорта об ошибки и в любом случае вызываем failure action
            task.ContinueWith(t =>
                {
                    // Null tells the callback that an exception occurred, as opposed to a sync
                    // result; the callback runs before the logging.
                    onFailureAction?.Invoke(null);
                    _analyticService.LogNotFatalException(t.Exception);
                },
                CancellationToken.None,
                TaskContinuationOptions.OnlyOnFaulted,
                TaskScheduler.FromCurrentSynchronizationContext()
                );
        }
    }
}
