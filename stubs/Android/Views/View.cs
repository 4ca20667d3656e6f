// Stand-in for Android.Views.View and ViewGroup of Xamarin.Android: a view keeps its state (id, visibility,
// enabled, tag, parent/children, layout parameters, listeners) so a host can read the tree and raise clicks;
// measuring and drawing are no-ops.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8,
	}

	[Register("android/view/View", DoNotGenerateAcw = true)]
	public class View : Java.Lang.Object
	{
		public const int NoId = -1;

		IOnClickListener clickListener;
		ClickImplementor clickImplementor;
		bool enabled = true;

		public View(Context context)
		{
			Context = context;
		}

		public View(Context context, IAttributeSet attrs) : this(context, attrs, 0)
		{
		}

		public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
		{
		}

		public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
		{
			Context = context;
			if (attrs != null)
			{
				OnInflateAttributes(attrs);
			}
		}

		protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		internal override void OnJavaConstructed(object[] args)
		{
			if (Context == null && args.Length > 0 && args[0] is Context context)
			{
				Context = context;
			}

			if (args.Length > 1 && args[1] is IAttributeSet attrs)
			{
				OnInflateAttributes(attrs);
			}
		}

		/// <summary>Reads the layout attributes this view understands (what the Java constructor does).</summary>
		internal virtual void OnInflateAttributes(IAttributeSet attrs)
		{
			var id = attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "id");
			if (id != null)
			{
				Id = ResourceTable.ResolveId(id, true);
			}

			var visibility = attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "visibility");
			if (visibility != null)
			{
				Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			}

			var tag = attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "tag");
			if (tag != null)
			{
				Tag = new Java.Lang.String(ResourceTable.ResolveText(tag));
			}

			enabled = attrs.GetAttributeBooleanValue(XmlAttributeSet.AndroidNs, "enabled", enabled);
			Clickable = attrs.GetAttributeBooleanValue(XmlAttributeSet.AndroidNs, "clickable", Clickable);
			Focusable = attrs.GetAttributeBooleanValue(XmlAttributeSet.AndroidNs, "focusable", Focusable);
			ContentDescription = ResourceTable.ResolveText(attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "contentDescription")) ?? ContentDescription;
			var alpha = attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "alpha");
			if (alpha != null && float.TryParse(alpha, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var a))
			{
				Alpha = a;
			}

			var background = attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "background");
			if (background != null)
			{
				Background = Drawable.FromReference(background);
			}
		}

		public Context Context { get; internal set; }

		public Resources Resources => Context?.Resources ?? DeviceHost.DeviceContext.Resources;

		public virtual int Id { get; set; } = NoId;

		public virtual Java.Lang.Object Tag { get; set; }

		public virtual ViewStates Visibility { get; set; }

		public virtual bool Enabled
		{
			get => enabled;
			set => enabled = value;
		}

		public bool Clickable { get; set; }

		public bool Focusable { get; set; }

		public bool Selected { get; set; }

		public float Alpha { get; set; } = 1;

		public string ContentDescription { get; set; }

		public bool VerticalScrollBarEnabled { get; set; }

		public ViewGroup Parent { get; internal set; }

		public ViewGroup.LayoutParams LayoutParameters { get; set; }

		public virtual Drawable Background { get; set; }

		public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

		public void SetBackgroundDrawable(Drawable d) => Background = d;

		/// <summary>
		/// Always 0 in this stub, because nothing is measured or laid out. On Android these give
		/// the view's laid-out size.
		/// </summary>
		public int Width { get; }

		public int Height { get; }

		/// <summary>True when this view and every parent are visible.</summary>
		public bool IsShown => Visibility == ViewStates.Visible && (!(Parent is View parent) || parent.IsShown);

		public View FindViewById(int id) => FindViewTraversal(id);

		public T FindViewById<T>(int id) where T : View => (T)FindViewTraversal(id);

		internal virtual View FindViewTraversal(int id) => id == Id && id != NoId ? this : null;

		/// <summary>This view and every view below it, depth first.</summary>
		public virtual IEnumerable<View> Flatten()
		{
			yield return this;
		}

		public interface IOnClickListener : IJavaObject
		{
			void OnClick(View v);
		}

		public interface IOnLongClickListener : IJavaObject
		{
			bool OnLongClick(View v);
		}

		public void SetOnClickListener(IOnClickListener listener)
		{
			if (!Clickable)
			{
				Clickable = true;
			}

			clickListener = listener;
		}

		/// <summary>
		/// Ignores the listener in this stub. Android keeps it and makes the view long-clickable.
		/// </summary>
		public void SetOnLongClickListener(IOnLongClickListener listener)
		{
		}

		public event EventHandler Click
		{
			add
			{
				if (clickImplementor == null || clickListener != clickImplementor)
				{
					clickImplementor = new ClickImplementor(this);
					SetOnClickListener(clickImplementor);
				}

				clickImplementor.Handler += value;
			}
			remove
			{
				if (clickImplementor != null)
				{
					clickImplementor.Handler -= value;
				}
			}
		}

		/// <summary>Calls the click listener, as Android's performClick does (whatever Enabled is).</summary>
		public virtual bool PerformClick()
		{
			if (clickListener == null)
			{
				return false;
			}

			clickListener.OnClick(this);
			return true;
		}

		sealed class ClickImplementor : Java.Lang.Object, IOnClickListener
		{
			readonly View sender;
			public EventHandler Handler;

			public ClickImplementor(View sender) { this.sender = sender; }

			public void OnClick(View v) => Handler?.Invoke(sender, EventArgs.Empty);
		}

		/// <summary>
		/// Draws nothing in this stub, while Android draws the background and content.
		/// </summary>
		public void Draw(Canvas canvas)
		{
		}

		/// <summary>Called when inflation has added this view's children.</summary>
		protected virtual void OnFinishInflate()
		{
		}

		internal void FinishInflate() => OnFinishInflate();

		public override string ToString()
		{
			var entry = ResourceTable.Lookup(Id);
			return GetType().Name + (entry != null ? "#" + entry.Value.Value : string.Empty);
		}
	}

	[Register("android/view/ViewGroup", DoNotGenerateAcw = true)]
	public abstract class ViewGroup : View
	{
		readonly List<View> children = new List<View>();

		protected ViewGroup(Context context) : base(context)
		{
		}

		protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public int ChildCount => children.Count;

		public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

		public virtual void AddView(View child) => AddView(child, -1);

		public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());

		public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

		public virtual void AddView(View child, int index, LayoutParams @params)
		{
			if (child.Parent != null)
			{
				throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
			}

			child.LayoutParameters = @params;
			child.Parent = this;
			// An index past the end appends the child here. Android's ViewGroup throws
			// IndexOutOfBoundsException for such an index.
			if (index < 0 || index > children.Count)
			{
				children.Add(child);
			}
			else
			{
				children.Insert(index, child);
			}

			OnViewAdded(child);
		}

		public virtual void RemoveView(View view)
		{
			if (children.Remove(view))
			{
				view.Parent = null;
				OnViewRemoved(view);
			}
		}

		public virtual void RemoveAllViews()
		{
			foreach (var child in children.ToList())
			{
				RemoveView(child);
			}
		}

		public virtual void OnViewAdded(View child)
		{
		}

		public virtual void OnViewRemoved(View child)
		{
		}

		protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

		public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new MarginLayoutParams(attrs);

		internal override View FindViewTraversal(int id)
		{
			var self = base.FindViewTraversal(id);
			if (self != null)
			{
				return self;
			}

			foreach (var child in children)
			{
				var found = child.FindViewTraversal(id);
				if (found != null)
				{
					return found;
				}
			}

			return null;
		}

		public override IEnumerable<View> Flatten()
		{
			yield return this;
			foreach (var child in children.ToList())
			{
				foreach (var view in child.Flatten())
				{
					yield return view;
				}
			}
		}

		[Register("android/view/ViewGroup$LayoutParams", DoNotGenerateAcw = true)]
		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			/// <summary>
			/// Width and height are dropped in this stub. Android keeps them in the Width and
			/// Height fields.
			/// </summary>
			public LayoutParams(int width, int height)
			{
			}

			public LayoutParams(IAttributeSet attrs)
			{
				// Only layout_gravity is read here. Android's ViewGroup.LayoutParams reads
				// layout_width and layout_height from the attributes, throws when either is
				// missing, and keeps no gravity.
				Gravity = GravityParser.Parse(attrs?.GetAttributeValue(XmlAttributeSet.AndroidNs, "layout_gravity"));
			}

			/// <summary>android:layout_gravity (kept on every kind of layout parameters here).</summary>
			public int Gravity { get; set; }
		}

		[Register("android/view/ViewGroup$MarginLayoutParams", DoNotGenerateAcw = true)]
		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height) : base(width, height)
			{
			}

			public MarginLayoutParams(IAttributeSet attrs) : base(attrs)
			{
			}
		}
	}

	[Flags]
	public enum GravityFlags
	{
		NoGravity = 0,
		Left = 3,
		Top = 48,
		Right = 5,
		Bottom = 80,
		Center = 17,
		CenterHorizontal = 1,
		CenterVertical = 16,
		Start = 8388611,
		End = 8388613,
	}

	internal static class GravityParser
	{
		public static int Parse(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return 0;
			}

			var result = 0;
			foreach (var part in text.Split('|'))
			{
				var name = string.Concat(part.Trim().Split('_').Select(w => w.Length == 0 ? w : char.ToUpperInvariant(w[0]) + w.Substring(1)));
				if (Enum.TryParse<GravityFlags>(name, out var flag))
				{
					result |= (int)flag;
				}
			}

			return result;
		}
	}

	[Register("android/view/MotionEvent", DoNotGenerateAcw = true)]
	public sealed class MotionEvent : Java.Lang.Object
	{
	}

	[Flags]
	public enum SoftInput
	{
		StateHidden = 2,
		AdjustPan = 32,
	}
}
