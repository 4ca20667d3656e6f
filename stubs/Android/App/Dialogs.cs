// Stand-in for Android.App.Dialog, AlertDialog (+Builder) and ProgressDialog of Xamarin.Android: a shown dialog
// is listed in DeviceHost.Dialogs with its title, message, buttons, items and content view, and a host presses
// a button or chooses an item through Press/Choose, which runs the app's handler as a tap would.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	[Register("android/app/Dialog", DoNotGenerateAcw = true)]
	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		IDialogInterfaceOnDismissListener dismissListener;
		IDialogInterfaceOnCancelListener cancelListener;
		FrameLayout content;
		bool open;

		public Dialog(Context context)
		{
			Context = context;
		}

		protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public Context Context { get; }

		public bool IsShowing { get; private set; }

		public bool Cancelable { get; private set; } = true;

		public string Title { get; private set; }

		/// <summary>The content view (SetContentView), null when none was set.</summary>
		public View ContentView => content != null && content.ChildCount > 0 ? content.GetChildAt(0) : null;

		public virtual void SetTitle(string title) => Title = title;

		public void SetCancelable(bool flag) => Cancelable = flag;

		public virtual void SetContentView(View view)
		{
			content = content ?? new FrameLayout(Context);
			content.RemoveAllViews();
			// Android throws when the view already has a parent, because ViewGroup.AddView refuses
			// such a child; this stub takes the view out of its old parent instead.
			if (view.Parent is ViewGroup parent)
			{
				parent.RemoveView(view);
			}

			content.AddView(view);
		}

		public virtual void SetContentView(int layoutResID)
		{
			content = content ?? new FrameLayout(Context);
			content.RemoveAllViews();
			LayoutInflater.From(Context).Inflate(layoutResID, content, true);
		}

		public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => dismissListener = listener;

		public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => cancelListener = listener;

		public virtual void Show()
		{
			if (IsShowing)
			{
				return;
			}

			var first = !open;
			open = true;
			IsShowing = true;
			DeviceHost.AddDialog(this);
			if (first)
			{
				// Only OnStart runs on the first show in this stub; Android also calls the
				// dialog's OnCreate once before it.
				OnStart();
			}
		}

		public virtual void Hide()
		{
			if (IsShowing)
			{
				IsShowing = false;
				DeviceHost.RemoveDialog(this);
			}
		}

		public virtual void Dismiss()
		{
			if (!open)
			{
				return;
			}

			open = false;
			IsShowing = false;
			DeviceHost.RemoveDialog(this);
			OnStop();
			// The dismiss listener runs at once in this stub; Android sends it as a message that
			// the main thread handles later.
			dismissListener?.OnDismiss(this);
		}

		public virtual void Cancel()
		{
			// The cancel listener runs at once in this stub, before the dismiss; Android posts it
			// as a message that the main thread handles later.
			cancelListener?.OnCancel(this);
			Dismiss();
		}

		/// <summary>Host entry: the Back key while the dialog shows (cancels it when cancelable).</summary>
		public virtual void OnBackPressed()
		{
			if (Cancelable)
			{
				Cancel();
			}
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnStop()
		{
		}

		public override string ToString() => GetType().Name + (Title != null ? " \"" + Title + "\"" : string.Empty);
	}

	[Register("android/app/AlertDialog", DoNotGenerateAcw = true)]
	public class AlertDialog : Dialog
	{
		sealed class ButtonInfo
		{
			public string Text;
			public EventHandler<DialogClickEventArgs> Handler;
			public IDialogInterfaceOnClickListener Listener;
		}

		readonly Dictionary<DialogButtonType, ButtonInfo> buttons = new Dictionary<DialogButtonType, ButtonInfo>();
		readonly Dictionary<DialogButtonType, Button> buttonViews = new Dictionary<DialogButtonType, Button>();
		EventHandler<DialogClickEventArgs> itemsHandler;
		IDialogInterfaceOnClickListener itemsListener;

		protected AlertDialog(Context context) : base(context)
		{
		}

		public string Message { get; private set; }

		/// <summary>The list items (SetItems / SetSingleChoiceItems), null when none.</summary>
		public string[] Items { get; private set; }

		public int CheckedItem { get; private set; } = -1;

		public bool SingleChoice { get; private set; }

		/// <summary>The button texts by kind (positive, negative, neutral), for those set.</summary>
		public IReadOnlyDictionary<DialogButtonType, string> ButtonTexts => buttons.ToDictionary(b => b.Key, b => b.Value.Text);

		public void SetMessage(string message) => Message = message;

		public void SetView(View view) => SetContentView(view);

		internal void SetButton(DialogButtonType whichButton, string text, EventHandler<DialogClickEventArgs> handler, IDialogInterfaceOnClickListener listener)
			=> buttons[whichButton] = new ButtonInfo { Text = text, Handler = handler, Listener = listener };

		internal void SetItems(string[] items, EventHandler<DialogClickEventArgs> handler, IDialogInterfaceOnClickListener listener, int checkedItem, bool singleChoice)
		{
			Items = items;
			itemsHandler = handler;
			itemsListener = listener;
			CheckedItem = checkedItem;
			SingleChoice = singleChoice;
		}

		/// <summary>Host entry: presses a button; its handler runs, then the dialog closes.</summary>
		public bool Press(DialogButtonType whichButton)
		{
			if (!buttons.TryGetValue(whichButton, out var button))
			{
				return false;
			}

			if (buttonViews.TryGetValue(whichButton, out var view) && !view.Enabled)
			{
				return false;
			}

			button.Handler?.Invoke(this, new DialogClickEventArgs((int)whichButton));
			button.Listener?.OnClick(this, (int)whichButton);
			Dismiss();
			return true;
		}

		/// <summary>Host entry: presses the button with this text (case-insensitive).</summary>
		public bool Press(string text)
		{
			var match = buttons.FirstOrDefault(b => string.Equals(b.Value.Text, text, StringComparison.OrdinalIgnoreCase));
			return match.Value != null && Press(match.Key);
		}

		/// <summary>Host entry: taps list item `which` (0-based); a plain list closes after it.</summary>
		public bool Choose(int which)
		{
			if (Items == null)
			{
				return false;
			}

			if (SingleChoice)
			{
				CheckedItem = which;
			}

			itemsHandler?.Invoke(this, new DialogClickEventArgs(which));
			itemsListener?.OnClick(this, which);
			if (!SingleChoice)
			{
				Dismiss();
			}

			return true;
		}

		[Register("android/app/AlertDialog$Builder", DoNotGenerateAcw = true)]
		public class Builder : Java.Lang.Object
		{
			readonly Context context;
			readonly List<Action<AlertDialog>> steps = new List<Action<AlertDialog>>();

			public Builder(Context context)
			{
				this.context = context;
			}

			Builder Step(Action<AlertDialog> step)
			{
				steps.Add(step);
				return this;
			}

			public Builder SetTitle(string title) => Step(d => d.SetTitle(title));

			public Builder SetTitle(int titleId) => SetTitle(context.GetString(titleId));

			public Builder SetMessage(string message) => Step(d => d.SetMessage(message));

			public Builder SetMessage(int messageId) => SetMessage(context.GetString(messageId));

			public Builder SetView(View view) => Step(d => d.SetView(view));

			public Builder SetView(int layoutResId) => Step(d => d.SetContentView(layoutResId));

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Step(d => d.SetButton(DialogButtonType.Positive, text, handler, null));

			public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(context.GetString(textId), handler);

			public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) => Step(d => d.SetButton(DialogButtonType.Positive, text, null, listener));

			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Step(d => d.SetButton(DialogButtonType.Negative, text, handler, null));

			public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(context.GetString(textId), handler);

			public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) => Step(d => d.SetButton(DialogButtonType.Negative, text, null, listener));

			public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) => Step(d => d.SetItems(items, handler, null, -1, false));

			public Builder SetItems(string[] items, IDialogInterfaceOnClickListener listener) => Step(d => d.SetItems(items, null, listener, -1, false));

			public Builder SetItems(int itemsId, EventHandler<DialogClickEventArgs> handler) => SetItems(context.Resources.GetStringArray(itemsId), handler);

			public virtual AlertDialog Create()
			{
				var dialog = new AlertDialog(context);
				foreach (var step in steps)
				{
					step(dialog);
				}

				return dialog;
			}
		}
	}

	[Register("android/app/ProgressDialog", DoNotGenerateAcw = true)]
	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context)
		{
		}

		/// <summary>
		/// The indeterminate argument is ignored in this stub; Android passes it to
		/// SetIndeterminate.
		/// </summary>
		public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable)
		{
			var dialog = new ProgressDialog(context);
			dialog.SetTitle(title);
			dialog.SetMessage(message);
			dialog.SetCancelable(cancelable);
			dialog.Show();
			return dialog;
		}
	}
}
