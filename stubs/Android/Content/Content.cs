// Stand-in for the Android.Content API of Xamarin.Android (Context, ContextWrapper, Intent, dialog interfaces,
// Resources, Configuration, package-manager enums) plus Android.Net.Uri: plain objects, and a start request
// goes to the in-process device (Android.App.DeviceHost).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Content
{
	[Register("android/content/Context", DoNotGenerateAcw = true)]
	public abstract class Context : Java.Lang.Object
	{
		public const string LayoutInflaterService = "layout_inflater";

		protected Context()
		{
		}

		protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public abstract Context ApplicationContext { get; }

		public abstract Resources Resources { get; }

		public abstract void StartActivity(Intent intent);

		public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));

		public abstract Java.Lang.Object GetSystemService(string name);

		public string GetString(int resId) => Resources.GetString(resId);
	}

	/// <summary>The device's own context: resources, services and activity starts.</summary>
	internal sealed class ContextImpl : Context
	{
		readonly Resources resources = new Resources();

		public override Context ApplicationContext => DeviceHost.Application ?? (Context)this;

		public override Resources Resources => resources;

		public override void StartActivity(Intent intent) => DeviceHost.RequestStart(intent, null);

		public override Java.Lang.Object GetSystemService(string name)
		{
			return name == LayoutInflaterService ? new LayoutInflater(this) : null;
		}
	}

	[Register("android/content/ContextWrapper", DoNotGenerateAcw = true)]
	public class ContextWrapper : Context
	{
		Context baseContext;

		public ContextWrapper(Context @base)
		{
			baseContext = @base;
		}

		protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		protected virtual void AttachBaseContext(Context @base)
		{
			if (baseContext != null)
			{
				throw new Java.Lang.IllegalStateException("Base context already set");
			}

			baseContext = @base;
		}

		/// <summary>
		/// Device entry: runs AttachBaseContext; if an override set no base context, the given one is used.
		/// </summary>
		public void PerformAttachBaseContext(Context @base)
		{
			AttachBaseContext(@base);
			if (baseContext == null)
			{
				baseContext = @base;
			}
		}

		/// <summary>Sets the base context without the AttachBaseContext call (for a context wrapper helper).</summary>
		public void BindBaseContext(Context @base)
		{
			baseContext = @base;
		}

		/// <summary>
		/// With no base context set, calls go to the device context; Android's ContextWrapper would
		/// fail with a NullPointerException on a null base.
		/// </summary>
		Context Base => baseContext ?? DeviceHost.DeviceContext;

		public override Context ApplicationContext => Base.ApplicationContext;

		public override Resources Resources => Base.Resources;

		public override void StartActivity(Intent intent) => Base.StartActivity(intent);

		public override Java.Lang.Object GetSystemService(string name)
		{
			// Each call makes a new inflater bound to this wrapper; Android's ContextWrapper
			// forwards the request to its base context.
			if (name == LayoutInflaterService)
			{
				return new LayoutInflater(this);
			}

			return Base.GetSystemService(name);
		}
	}

	[Flags]
	public enum ActivityFlags
	{
		ClearTask = 0x8000,
		NewTask = 0x10000000,
		ClearTop = 0x4000000,
		SingleTop = 0x20000000,
		NoHistory = 0x40000000,
	}

	[Register("android/content/Intent", DoNotGenerateAcw = true)]
	public class Intent : Java.Lang.Object
	{
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionView = "android.intent.action.VIEW";
		public const string CategoryLauncher = "android.intent.category.LAUNCHER";

		readonly List<string> categories = new List<string>();

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public Intent(Context packageContext, Type type)
		{
			// The package context is ignored; Android's Intent also stores the package name taken
			// from it in the component it names.
			ComponentType = type;
		}

		/// <summary>The activity class the intent names (Intent(Context, Type) / SetClass).</summary>
		public Type ComponentType { get; set; }

		public string Action { get; set; }

		public Android.Net.Uri Data { get; set; }

		public ActivityFlags Flags { get; set; }

		public Bundle Extras { get; private set; }

		public Intent SetAction(string action)
		{
			Action = action;
			return this;
		}

		public Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent SetFlags(ActivityFlags flags)
		{
			Flags = flags;
			return this;
		}

		public Intent AddCategory(string category)
		{
			categories.Add(category);
			return this;
		}

		Bundle EnsureExtras() => Extras ?? (Extras = new Bundle());

		public Intent PutExtra(string name, string value)
		{
			EnsureExtras().PutString(name, value);
			return this;
		}

		public Intent PutExtra(string name, string[] value)
		{
			EnsureExtras().PutStringArray(name, value);
			return this;
		}

		public Intent PutExtra(string name, int value)
		{
			EnsureExtras().PutInt(name, value);
			return this;
		}

		public Intent PutExtra(string name, long value)
		{
			EnsureExtras().PutLong(name, value);
			return this;
		}

		public Intent PutExtra(string name, bool value)
		{
			EnsureExtras().PutBoolean(name, value);
			return this;
		}

		public Intent PutExtra(string name, Bundle value)
		{
			EnsureExtras().PutBundle(name, value);
			return this;
		}

		public string GetStringExtra(string name) => Extras?.GetString(name);

		public void RemoveExtra(string name) => Extras?.Remove(name);

		public override string ToString()
		{
			return "Intent { " + (Action != null ? "act=" + Action + " " : string.Empty)
				+ (Data != null ? "dat=" + Data + " " : string.Empty)
				+ (ComponentType != null ? "cmp=" + ComponentType.FullName + " " : string.Empty)
				+ (Flags != 0 ? "flg=0x" + ((int)Flags).ToString("x") + " " : string.Empty) + "}";
		}
	}

	public interface IDialogInterface : IJavaObject
	{
		void Cancel();
		void Dismiss();
	}

	public interface IDialogInterfaceOnClickListener : IJavaObject
	{
		void OnClick(IDialogInterface dialog, int which);
	}

	public interface IDialogInterfaceOnDismissListener : IJavaObject
	{
		void OnDismiss(IDialogInterface dialog);
	}

	public interface IDialogInterfaceOnCancelListener : IJavaObject
	{
		void OnCancel(IDialogInterface dialog);
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which) { Which = which; }
		public int Which { get; }
	}

	public enum DialogButtonType
	{
		Positive = -1,
		Negative = -2,
	}
}

namespace Android.Content.PM
{
	public enum LaunchMode
	{
		SingleTop = 1,
	}

	public enum Permission
	{
	}
}

namespace Android.Content.Res
{
	[Register("android/content/res/Configuration", DoNotGenerateAcw = true)]
	public class Configuration : Java.Lang.Object
	{
	}

	[Register("android/content/res/Resources", DoNotGenerateAcw = true)]
	public class Resources : Java.Lang.Object
	{
		public string GetString(int id) => ResourceTable.GetString(id);

		public string[] GetStringArray(int id) => ResourceTable.GetStringArray(id);

		public Android.Graphics.Color GetColor(int id) => new Android.Graphics.Color(ResourceTable.GetColor(id));

		public class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException(string message) : base(message) { }
		}
	}
}

namespace Android.Net
{
	[Register("android/net/Uri", DoNotGenerateAcw = true)]
	public sealed class Uri : Java.Lang.Object
	{
		readonly string value;

		Uri(string value) { this.value = value; }

		/// <summary>
		/// A null string is accepted here; Android's Uri.parse throws a NullPointerException for
		/// it.
		/// </summary>
		public static Uri Parse(string uriString) => new Uri(uriString);

		public override string ToString() => value;

		public override bool Equals(object obj) => obj is Uri other && other.value == value;

		public override int GetHashCode() => value.GetHashCode();
	}
}
