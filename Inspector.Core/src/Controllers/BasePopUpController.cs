/*
 * Gives platform pop-up controllers a shared layer: subclasses supply the raw alert, input, list
 * and progress-bar primitives, and this class builds the standard OK, error and confirm alerts and
 * a background-work runner on top of them. RunWithProgressBar shows a progress bar and runs a
 * function on the thread pool. On the caller's synchronization context it then either hands the
 * result to a callback or logs the failure and reports it through a caller handler or an alert.
 * Validation errors raised in the background reach the user with their own text, and other
 * failures show the generic error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Extentions;
using Inspector.Core.Interfaces;
using JetBrains.Annotations;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace Inspector.Core.Controllers
{
   public abstract partial class BasePopUpController : IPopUpController
    {
        /// <summary>
        /// ShowOkAlert passes null for the title, cancel button and callback, so every subclass
        /// must accept null in those arguments.
        /// </summary>
        protected abstract void ShowAlert(string title, string message, string okButton, string cancelButton, Action<bool> onSelectAction);
        public abstract void ShowAlertViewWithInput(
            string message,
            string defaultInputValue,
            string okButton,
            string cancelButton,
            Action<KeyValuePair<bool, string>> actionOnSelect,
            InputDialogType dialogType,
            int textMaxLength);
        public abstract void ShowListDialog(string title, Dictionary<int, string> items, Action<int> onSelected);

        protected abstract void StartProgressBar(string title, string message);
        protected abstract void StopProgressBar();

        public abstract void RunInUiThread(Action action);
        public abstract void OpenUrl(string url);

        public void ShowOkAlert(string message)
        {
            ShowAlert(null, message, Resources.Ok, null, null);
        }

        public void ShowErrorAlert(string message,Action<bool> onSelectAction = null)
        {
            ShowAlert(Resources.Error, message, Resources.Ok, null, onSelectAction);
        }

        public void ShowCommonError()
        {
            ShowErrorAlert(Resources.UnknownErrorException);
        }

        public void ShowAlertWithAction(string message, string okButton, string cancelButton,
            Action<bool> actionOnSelect)
        {
            ShowAlert(null, message, okButton,cancelButton,actionOnSelect);
        }

        public void InvokeOnMainThread(Action action)
        {
            Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(action);
        }

        /// <summary>
        /// The message is required and checked first, while the title may be null, as the short
        /// overload passes. The caller must be on a thread with a SynchronizationContext, such as
        /// the UI thread, because both continuations use
        /// TaskScheduler.FromCurrentSynchronizationContext, which throws when there is none.
        /// </summary>
        public void RunWithProgressBar<TResult>([CanBeNull] string title, [NotNull]string message,
            Func<TResult> action, 
            Action<TResult> afterAction, Action<Exception> onError = null)
        {
            if(message == null)
                throw new ArgumentNullException(nameof(message));

            // Stopping first means a bar left open by an earlier call is replaced rather than
            // stacked under the new one.
            StopProgressBar();

            StartProgressBar(title, message);

            // В фоновом потоке
            var task = Task<TResult>.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.AttachedToParent, TaskScheduler.Default);

            // После окончания фоной работы запускаем в потоке UI, чтобы иметь возможность взаимодействия с UI
            var successContinuation = task.ContinueWith(result =>
                {
                    StopProgressBar();
                    // Reading Result here does not block, because this continuation runs only
                    // after the task ran to completion; for a finished or failed task exactly one
                    // of the two continuations fires.
                    afterAction(result.Result);
                },
                CancellationToken.None,
                TaskContinuationOptions.OnlyOnRanToCompletion,
                TaskScheduler.FromCurrentSynchronizationContext());

            // Если произошел непредвиденный эксепшен но в подписке на него не было потребности то отображаем ошибку
            var errorContinuation = task.ContinueWith(t =>
                {
                    // Every background failure is logged before the UI reacts, whether or not the
                    // caller supplied onError.
                    Mvx.Resolve<IAnalyticService>().LogNotFatalException(t.Exception);

                    StopProgressBar();

                    // When onError is given, the caller owns all error display and the
                    // ValidationException lookup below is skipped; ReportsController passes its
                    // own handler for this reason.
                    if (onError != null)
                        onError(t.Exception);
                    else
                    {
                        string errorText = TryGetErrorTextByException(t.Exception);
                        if (!errorText.IsNullOrWhiteSpace())
                            ShowErrorAlert(errorText);
                        else
                            ShowCommonError();
                    }
                },
                CancellationToken.None,
                TaskContinuationOptions.OnlyOnFaulted,
                TaskScheduler.FromCurrentSynchronizationContext());
        }

        public void RunWithProgressBar<TResult>([NotNull] string text, Func<TResult> backgroundFunc, Action<TResult> onFinished)
        {
            RunWithProgressBar(null, text, backgroundFunc, onFinished);
        }

        /// <summary>
        /// The text of a ValidationException raised by the background work (e.g. invalid report
        /// emails), or null when the error has no text meant for the user.
        /// </summary>
        [CanBeNull]
        private static string TryGetErrorTextByException(AggregateException exception)
        {
            // Flatten unwraps nested AggregateExceptions, so a ValidationException thrown in a
            // child task is still found; when there are several, the first one's message is used.
            return exception.Flatten().InnerExceptions.OfType<ValidationException>().FirstOrDefault()?.Message;
        }
    }
}
