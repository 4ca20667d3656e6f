/*
 * Builds a simple alert whose title, message, button labels and callback are set by NewInstance.
 * These values live in static fields, so every instance shows the values from the most recent
 * NewInstance call. Each button dismisses the dialog and then reports true for OK or false for
 * Cancel.
 */
using Android.App;
using Android.Content;
using Android.OS;
using MvvmCross;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;
using System;

namespace Inspector.Droid.Views
{
	[Activity]
	public sealed class SimpleAlertDialog
		: DialogFragment
	{
		private static string title;
		private static string message;
		private static string okButton;
		private static string cancelButton;
		private static Action<bool> onSelectAction;

		public static SimpleAlertDialog NewInstance(string newTitle, string newMessage,
			string newOkButton, string newCancelButton, Action<bool> newOnSelectAction)
		{
			var frag = new SimpleAlertDialog();
			title = newTitle;
			message = newMessage;
			okButton = newOkButton;
			cancelButton = newCancelButton;
			onSelectAction = newOnSelectAction;
			return frag;
		}

		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			// Builds on the activity MvvmCross reports as topmost, not on this fragment's own
			// activity.
			var topActivity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
			AlertDialog.Builder builder = new AlertDialog.Builder(topActivity);

			if(title != null)
			{
				builder.SetTitle(title);
			}

			builder.SetMessage(message);

			// A null label leaves that button out, so passing null for both gives a dialog with no
			// buttons.
			if(okButton != null)
			{
				builder.SetPositiveButton(okButton, (sender, args) =>
				{
					this.Dismiss();
					// A null callback is skipped; the dialog still closes.
					onSelectAction?.Invoke(true);
				});
			}

			if (cancelButton != null)
			{
				builder.SetNegativeButton(cancelButton, (sender, args) =>
				{
					this.Dismiss();
					onSelectAction?.Invoke(false);
				});
			}

			return builder.Create();
		}
	}
}
