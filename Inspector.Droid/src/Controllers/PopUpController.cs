/*
 * Shows alerts, input prompts, list pickers and a blocking progress dialog on the activity at the
 * top, which is resolved through Mvx on each call. Alert, input and list dialogs are fragments
 * added under a tag and committed with state loss allowed. One progress dialog at a time is
 * tracked in shared fields, together with the activity that shows it. OpenUrl also writes that
 * activity field.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Common;
using Inspector.Core.Controllers;
using Inspector.Core.Interfaces;
using Inspector.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace Inspector.Droid.Controllers
{
    public sealed class PopUpController : BasePopUpController
    {
        private ProgressDialog currentProgress;
        private Activity currentActivity;

        protected override void ShowAlert(string title, string message, string okButton, string cancelButton, Action<bool> onSelectAction)
        {
            // This local shadows the field, so alerts leave the activity tracked for the progress
            // dialog unchanged.
            var currentActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            var dialog = SimpleAlertDialog.NewInstance(title, message, okButton, cancelButton, onSelectAction);

            var ft = currentActivity.FragmentManager.BeginTransaction();
            ft.Add(dialog, "dialog");
            // Committing this way does not throw after the activity has saved its state, though
            // the dialog can then be lost when the activity is restored.
            ft.CommitAllowingStateLoss();
        }

        public override void ShowAlertViewWithInput(string message, string defaultInputValue, string okButton,
            string cancelButton, Action<KeyValuePair<bool, string>> actionOnSelect, InputDialogType dialogType, int textMaxLength)
        {
            var currentActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

            var dialog = InputAlertDialog.NewInstance(null, defaultInputValue, message, okButton, cancelButton,
                actionOnSelect, dialogType, textMaxLength);

            var ft = currentActivity.FragmentManager.BeginTransaction();
            ft.Add(dialog, "input_dialog");
            ft.CommitAllowingStateLoss();
        }

        public override void ShowListDialog(string title, Dictionary<int, string> items, Action<int> onSelected)
        {
            var currentActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            
            var dialog = SimpleListDialog.NewInstance(title, items, onSelected);

            var ft = currentActivity.FragmentManager.BeginTransaction();
            ft.Add(dialog, "dialogList");
            ft.CommitAllowingStateLoss();
        }

        protected override void StartProgressBar(string title, string message)
        {
            // A dialog that is still showing is dismissed first, so calling Start twice leaves
            // only one on screen.
            if (currentProgress != null)
            {
                currentProgress.Dismiss();
            }

            currentActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            // The dialog is indeterminate and not cancelable, so Back cannot close it; it stays
            // until StopProgressBar runs.
            currentProgress = ProgressDialog.Show(currentActivity, title, message, true, false);
        }

        protected override void StopProgressBar()
        {
            // Dismisses unless its activity is already destroyed. Either way the references are
            // cleared, so a later Stop does nothing.
            if (currentProgress != null && !currentActivity.IsDestroyed)
            {
                currentProgress.Dismiss();
            }

            currentActivity = null;
            currentProgress = null;
        }

        public override void RunInUiThread(Action action)
        {
            // Runs the action on the UI thread: at once when called there, else queued to it.
            InvokeOnMainThread(action);
        }

        public override void OpenUrl(string url)
        {
            currentActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            // A view intent for the parsed URI lets the system pick the app that opens it.
            currentActivity.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(url)));
        }
    }
}
