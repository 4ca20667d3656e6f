// Stands in for MvvmCross.Binding.Droid's binding context and inflation (IMvxAndroidBindingContext,
// MvxAndroidBindingContext, IMvxLayoutInflaterHolder, MvxContextWrapper, MvxLayoutInflater, BindingInflate):
// inflating through a binding context collects each inflated view's MvxBind attribute (any app namespace) and
// binds it to the context's data context once the layout is built.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;

namespace MvvmCross.Binding.Droid.Views
{
	public interface IMvxLayoutInflaterHolder
	{
		LayoutInflater LayoutInflater { get; }
	}

	public class MvxSimpleLayoutInflaterHolder : IMvxLayoutInflaterHolder
	{
		public MvxSimpleLayoutInflaterHolder(LayoutInflater layoutInflater)
		{
			LayoutInflater = layoutInflater;
		}

		public LayoutInflater LayoutInflater { get; }
	}

	/// <summary>
	/// A base context wrapped so that layouts inflated through it (LayoutInflater.From(context)) are bound to the
	/// owner's data context.
	/// </summary>
	public class MvxContextWrapper : ContextWrapper
	{
		readonly IMvxBindingContextOwner bindingContextOwner;
		LayoutInflater inflater;

		protected MvxContextWrapper(Context @base, IMvxBindingContextOwner bindingContextOwner) : base(@base)
		{
			this.bindingContextOwner = bindingContextOwner;
		}

		public static ContextWrapper Wrap(Context @base, IMvxBindingContextOwner bindingContextOwner)
			=> new MvxContextWrapper(@base, bindingContextOwner);

		public override Java.Lang.Object GetSystemService(string name)
		{
			if (name == LayoutInflaterService)
				return inflater ?? (inflater = new MvxLayoutInflater(this, bindingContextOwner));
			return base.GetSystemService(name);
		}
	}

	/// <summary>A layout inflater whose layouts are bound to a binding context owner's data context.</summary>
	public class MvxLayoutInflater : LayoutInflater
	{
		readonly IMvxBindingContextOwner owner;

		public MvxLayoutInflater(Context context, IMvxBindingContextOwner owner) : base(context)
		{
			this.owner = owner;
		}

		public override LayoutInflater CloneInContext(Context newContext) => new MvxLayoutInflater(newContext, owner);

		public override View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			if (MvxBindingInflation.IsCollecting || !(owner?.BindingContext is MvxAndroidBindingContext context))
				return base.Inflate(resource, root, attachToRoot);
			return MvxBindingInflation.Inflate(context, () => base.Inflate(resource, root, attachToRoot));
		}
	}
}

namespace MvvmCross.Binding.Droid.BindingContext
{
	public interface IMvxAndroidBindingContext : IMvxBindingContext
	{
		IMvxLayoutInflaterHolder LayoutInflaterHolder { get; }
		View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
	}

	public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
	{
		readonly Context droidContext;

		public MvxAndroidBindingContext(Context droidContext, IMvxLayoutInflaterHolder layoutInflaterHolder, object source = null)
			: base(source)
		{
			this.droidContext = droidContext;
			LayoutInflaterHolder = layoutInflaterHolder;
		}

		public IMvxLayoutInflaterHolder LayoutInflaterHolder { get; }

		LayoutInflater Inflater => LayoutInflaterHolder?.LayoutInflater ?? LayoutInflater.From(droidContext ?? Android.App.Application.Context);

		public virtual View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
			=> MvxBindingInflation.Inflate(this, () => Inflater.Inflate(resourceId, viewGroup, attachToRoot));
	}

	/// <summary>The binding context whose layout is being inflated now (list adapters built inside a layout take it).</summary>
	public static class MvxAndroidBindingContextHelpers
	{
		public static IMvxAndroidBindingContext Current() => MvxBindingInflation.CurrentContext;
	}

	public static class MvxAndroidBindingContextOwnerExtensions
	{
		public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup, bool attachToRoot)
			=> AndroidContext(owner).BindingInflate(resourceId, viewGroup, attachToRoot);

		static IMvxAndroidBindingContext AndroidContext(IMvxBindingContextOwner owner)
			=> owner.BindingContext as IMvxAndroidBindingContext
				?? throw new InvalidOperationException(owner.GetType().Name + " has no Android binding context");
	}

	internal static class MvxBindingInflation
	{
		const string AppNamespace = "http://schemas.android.com/apk/res-auto";

		[ThreadStatic]
		static Stack<KeyValuePair<MvxAndroidBindingContext, List<KeyValuePair<View, string>>>> running;

		static bool hooked;

		public static bool IsCollecting => running != null && running.Count > 0;

		public static IMvxAndroidBindingContext CurrentContext => IsCollecting ? running.Peek().Key : null;

		public static View Inflate(MvxAndroidBindingContext context, Func<View> inflate)
		{
			lock (typeof(MvxBindingInflation))
			{
				if (!hooked)
				{
					LayoutInflater.ViewInflated += OnViewInflated;
					hooked = true;
				}
			}

			if (running == null)
				running = new Stack<KeyValuePair<MvxAndroidBindingContext, List<KeyValuePair<View, string>>>>();
			var found = new List<KeyValuePair<View, string>>();
			running.Push(new KeyValuePair<MvxAndroidBindingContext, List<KeyValuePair<View, string>>>(context, found));
			View view;
			try
			{
				view = inflate();
			}
			finally
			{
				running.Pop();
			}

			foreach (var pair in found)
				context.AddBindings(pair.Key, pair.Value);
			return view;
		}

		static void OnViewInflated(View view, IAttributeSet attrs)
		{
			if (!IsCollecting)
				return;
			// Only the MvxBind attribute is read here, and only in the res-auto namespace;
			// MvvmCross itself also applies MvxLang attributes from layouts, which this stub
			// ignores.
			var bind = attrs.GetAttributeValue(AppNamespace, "MvxBind");
			if (!string.IsNullOrWhiteSpace(bind))
				running.Peek().Value.Add(new KeyValuePair<View, string>(view, bind));
		}
	}
}
