using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Widget;
using Inspector.Core.Interfaces;
using Inspector.Droid.Adapters.InputFilters;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace Inspector.Droid.Views
{
	/// <summary>
	/// Alert with one text field. Like SimpleAlertDialog, it keeps its arguments in static fields,
	/// so a dialog shows whatever the latest NewInstance call stored.
	/// </summary>
	public sealed class InputAlertDialog
		: DialogFragment
	{
		private static string title;
		private static string defaultInputValue;
		private static string message;
		private static string okButton;
		private static string cancelButton;
		private static Action<KeyValuePair<bool, string>> onSelectAction;
		private static InputDialogType dialogType;
		private static int textMaxLength;

		public static InputAlertDialog NewInstance(string newTitle, string newDefaultInputValue, string newMessage,
			string newOkButton, string newCancelButton, Action<KeyValuePair<bool, string>> newOnSelectAction,
			InputDialogType newDialogType, int newTextMaxLength)
		{
			var frag = new InputAlertDialog();
			title = newTitle;
			defaultInputValue = newDefaultInputValue;
			message = newMessage;
			okButton = newOkButton;
			cancelButton = newCancelButton;
			onSelectAction = newOnSelectAction;
			dialogType = newDialogType;
			textMaxLength = newTextMaxLength;
			return frag;
		}

		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			var topActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
			AlertDialog.Builder builder = new AlertDialog.Builder(topActivity);

			if (title != null)
			{
				builder.SetTitle(title);
			}

			builder.SetMessage(message);

			// The field starts with the default value; its length is capped at textMaxLength and
			// an e-mail field takes no spaces.
			var input = new EditText(topActivity);
			input.SetFilters(dialogType == InputDialogType.Email
				? new IInputFilter[] { new InputFilterLengthFilter(textMaxLength), new NoWhitespaceInputFilter() }
				: new IInputFilter[] { new InputFilterLengthFilter(textMaxLength) });
			input.InputType = dialogType == InputDialogType.Email
				? InputTypes.ClassText | InputTypes.TextVariationEmailAddress
				: InputTypes.ClassText;
			input.Text = defaultInputValue ?? string.Empty;
			builder.SetView(input);

			// The callback gets true with the text for OK and false with the text for cancel.
			if (okButton != null)
			{
				builder.SetPositiveButton(okButton, (sender, args) =>
				{
					this.Dismiss();
					onSelectAction?.Invoke(new KeyValuePair<bool, string>(true, input.Text));
				});
			}

			if (cancelButton != null)
			{
				builder.SetNegativeButton(cancelButton, (sender, args) =>
				{
					this.Dismiss();
					onSelectAction?.Invoke(new KeyValuePair<bool, string>(false, input.Text));
				});
			}

			return builder.Create();
		}
	}
}
