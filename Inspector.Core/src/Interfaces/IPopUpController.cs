/*
 * Declares the UI contract that core code uses to show alerts, input and list dialogs, run work
 * behind a progress bar, and move actions onto the UI thread. Every method returns void, so
 * callers get the user's choice or the work's result only through the actions they pass in.
 */
using System;
using System.Collections.Generic;

namespace Inspector.Core.Interfaces
{
    public interface IPopUpController
    {
		void ShowOkAlert (string message);
		void ShowErrorAlert (string message, Action<bool> onSelectAction = null);
		void ShowCommonError ();
		void ShowAlertWithAction(string message, string okButton, string cancelButton, Action<bool> actionOnSelect);
		/// <summary>
		/// When the caller omits textMaxLength, the input is capped at 256 characters. The callback
		/// gets a KeyValuePair that pairs a bool with the entered string.
		/// </summary>
		void ShowAlertViewWithInput (string message, string defaultInputValue, string okButton, string cancelButton, Action <KeyValuePair<bool, string>> actionOnSelect, InputDialogType dialogType, int textMaxLength =  256);
		void InvokeOnMainThread (Action action);
		void ShowListDialog (string title, Dictionary<int, string> items, Action<int> onSelected);
		/// <summary>
		/// Unlike the shorter overload, this one takes a separate title and message and an optional
		/// error callback, which may be null.
		/// </summary>
		void RunWithProgressBar<TResult> (string title, string message, Func<TResult> action, Action<TResult> afterAction, Action <Exception> onError = null);
		void RunWithProgressBar<TResult> (string text, Func<TResult> backgroundFunc, Action<TResult> onFinished);
		void RunInUiThread (Action action);
		void OpenUrl (string url);     
    }
}
