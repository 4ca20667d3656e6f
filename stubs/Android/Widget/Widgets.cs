// Stand-in for the Android.Widget and Android.Webkit views of Xamarin.Android: each keeps its state (text,
// checked, progress, image, adapter rows) and raises its events when that state changes, so a host can read
// and drive the screen; layout and drawing are no-ops.
using System;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	[Register("android/widget/FrameLayout", DoNotGenerateAcw = true)]
	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	[Register("android/widget/LinearLayout", DoNotGenerateAcw = true)]
	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	[Register("android/widget/RelativeLayout", DoNotGenerateAcw = true)]
	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	[Register("android/widget/ScrollView", DoNotGenerateAcw = true)]
	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	[Register("android/widget/TextView", DoNotGenerateAcw = true)]
	public class TextView : View
	{
		string text = string.Empty;
		IInputFilter[] filters = new IInputFilter[0];

		public TextView(Context context) : base(context) { }
		public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		internal override void OnInflateAttributes(IAttributeSet attrs)
		{
			base.OnInflateAttributes(attrs);
			var ns = XmlAttributeSet.AndroidNs;
			var maxLength = attrs.GetAttributeIntValue(ns, "maxLength", -1);
			if (maxLength >= 0)
			{
				filters = new IInputFilter[] { new InputFilterLengthFilter(maxLength) };
			}

			Hint = ResourceTable.ResolveText(attrs.GetAttributeValue(ns, "hint")) ?? Hint;
			var value = attrs.GetAttributeValue(ns, "text");
			if (value != null)
			{
				text = ResourceTable.ResolveText(value);
			}

			var inputType = attrs.GetAttributeValue(ns, "inputType");
			if (inputType != null)
			{
				foreach (var part in inputType.Split('|'))
				{
					switch (part.Trim())
					{
						case "number": InputType |= InputTypes.ClassNumber; break;
						case "numberDecimal": InputType |= InputTypes.ClassNumber | InputTypes.NumberFlagDecimal; break;
						case "numberSigned": InputType |= InputTypes.ClassNumber | InputTypes.NumberFlagSigned; break;
						case "phone": InputType |= InputTypes.ClassPhone; break;
						case "textPassword": InputType |= InputTypes.ClassText | InputTypes.TextVariationPassword; break;
						case "textEmailAddress": InputType |= InputTypes.ClassText | InputTypes.TextVariationEmailAddress; break;
						case "textMultiLine": InputType |= InputTypes.ClassText | InputTypes.TextFlagMultiLine; break;
						// Every other inputType value, such as numberPassword or none, only adds
						// the text class here, where Android would set that value's own class and
						// flags.
						default: InputType |= InputTypes.ClassText; break;
					}
				}
			}
		}

		/// <summary>
		/// The text; setting it runs the input filters (as Android's setText does) and raises
		/// TextChanged and AfterTextChanged.
		/// </summary>
		public virtual string Text
		{
			get => text;
			set => SetText(value);
		}

		public void SetText(string value)
		{
			value = value ?? string.Empty;
			foreach (var filter in filters)
			{
				var result = filter.FilterFormatted(new Java.Lang.String(value), 0, value.Length, new SpannedString(string.Empty), 0, 0);
				if (result != null)
				{
					value = result.ToString();
				}
			}

			text = value;
			TextChanged?.Invoke(this, new TextChangedEventArgs());
			AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
		}

		public event EventHandler<TextChangedEventArgs> TextChanged;

		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

		public void SetFilters(IInputFilter[] filters) => this.filters = filters ?? new IInputFilter[0];

		public string Hint { get; set; }

		public string Error { get; set; }

		public InputTypes InputType { get; set; }

		public override string ToString() => base.ToString() + " \"" + text + "\"";
	}

	[Register("android/widget/EditText", DoNotGenerateAcw = true)]
	public class EditText : TextView
	{
		public EditText(Context context) : base(context) { Focusable = true; }
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; }
		protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	[Register("android/widget/AutoCompleteTextView", DoNotGenerateAcw = true)]
	public class AutoCompleteTextView : EditText
	{
		public AutoCompleteTextView(Context context) : base(context) { }
		public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected AutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public IListAdapter Adapter { get; set; }

		public void SetAdapter(IListAdapter adapter) => Adapter = adapter;

		public int Threshold { get; set; } = 2;

		/// <summary>
		/// Nothing in this class raises ItemClick, while Xamarin.Android raises it when the user
		/// picks a suggestion from the drop-down.
		/// </summary>
		public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;
	}

	[Register("android/widget/Button", DoNotGenerateAcw = true)]
	public class Button : TextView
	{
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
		protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	[Register("android/widget/CompoundButton", DoNotGenerateAcw = true)]
	public abstract class CompoundButton : Button
	{
		bool isChecked;
		IOnCheckedChangeListener listener;

		protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		internal override void OnInflateAttributes(IAttributeSet attrs)
		{
			base.OnInflateAttributes(attrs);
			isChecked = attrs.GetAttributeBooleanValue(XmlAttributeSet.AndroidNs, "checked", false);
		}

		public virtual bool Checked
		{
			get => isChecked;
			set
			{
				if (isChecked == value)
				{
					return;
				}

				isChecked = value;
				listener?.OnCheckedChanged(this, value);
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
			}
		}

		public virtual void Toggle() => Checked = !Checked;

		/// <summary>Toggles, then calls the click listener (Android's performClick of a compound button).</summary>
		public override bool PerformClick()
		{
			Toggle();
			return base.PerformClick();
		}

		public interface IOnCheckedChangeListener : IJavaObject
		{
			void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; }
		}
	}

	[Register("android/widget/CheckBox", DoNotGenerateAcw = true)]
	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	[Register("android/widget/Switch", DoNotGenerateAcw = true)]
	public class Switch : CompoundButton
	{
		public Switch(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	[Register("android/widget/RadioButton", DoNotGenerateAcw = true)]
	public class RadioButton : CompoundButton
	{
		public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

		/// <summary>A radio button only turns on when tapped.</summary>
		public override void Toggle()
		{
			if (!Checked)
			{
				Checked = true;
			}
		}
	}

	[Register("android/widget/CheckedTextView", DoNotGenerateAcw = true)]
	public class CheckedTextView : TextView
	{
		public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public bool Checked { get; set; }
	}

	[Register("android/widget/ImageView", DoNotGenerateAcw = true)]
	public class ImageView : View
	{
		public ImageView(Context context) : base(context) { }
		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
		public ImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
		protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		internal override void OnInflateAttributes(IAttributeSet attrs)
		{
			base.OnInflateAttributes(attrs);
			var src = attrs.GetAttributeValue(XmlAttributeSet.AndroidNs, "src") ?? attrs.GetAttributeValue(XmlAttributeSet.AppNs, "srcCompat");
			if (src != null)
			{
				Drawable = Drawable.FromReference(src);
			}
		}

		public Drawable Drawable { get; private set; }

		public void SetImageResource(int resId) => Drawable = resId == 0 ? null : new ResourceDrawable(resId);

		public void SetImageBitmap(Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable(Resources, bm);

		/// <summary>
		/// Ignores the color, so the image keeps its look; Android's ImageView.setColorFilter tints
		/// the drawn image with it.
		/// </summary>
		public void SetColorFilter(Color color)
		{
		}
	}

	[Register("android/widget/ImageButton", DoNotGenerateAcw = true)]
	public class ImageButton : ImageView
	{
		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
	}

	[Register("android/widget/ProgressBar", DoNotGenerateAcw = true)]
	public class ProgressBar : View
	{
		int progress;

		public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

		internal override void OnInflateAttributes(IAttributeSet attrs)
		{
			base.OnInflateAttributes(attrs);
			Max = attrs.GetAttributeIntValue(XmlAttributeSet.AndroidNs, "max", Max);
			progress = attrs.GetAttributeIntValue(XmlAttributeSet.AndroidNs, "progress", 0);
			Indeterminate = attrs.GetAttributeBooleanValue(XmlAttributeSet.AndroidNs, "indeterminate", Indeterminate);
		}

		/// <summary>
		/// Setting Max leaves progress as it is, even above the new Max; Android's setMax lowers
		/// the progress to the new maximum.
		/// </summary>
		public int Max { get; set; } = 100;

		public bool Indeterminate { get; set; }

		public virtual int Progress
		{
			get => progress;
			set
			{
				// Like Android, this clamps to 0..Max, so 150 with Max 100 gives 100. Unlike
				// Android, which ignores setProgress while the bar is indeterminate, it stores the
				// value whatever Indeterminate says.
				var clamped = System.Math.Max(0, System.Math.Min(Max, value));
				if (clamped != progress)
				{
					progress = clamped;
					OnProgressRefresh(clamped);
				}
			}
		}

		internal virtual void OnProgressRefresh(int value)
		{
		}
	}

	[Register("android/widget/SeekBar", DoNotGenerateAcw = true)]
	public class SeekBar : ProgressBar
	{
		public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

		internal override void OnProgressRefresh(int value) => ProgressChanged?.Invoke(this, new ProgressChangedEventArgs());

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		/// <summary>
		/// Carries no data, unlike Xamarin.Android's args, which give the SeekBar, the Progress and
		/// whether the user made the change (FromUser).
		/// </summary>
		public class ProgressChangedEventArgs : EventArgs
		{
		}
	}
}

namespace Android.Webkit
{
	[Register("android/webkit/WebView", DoNotGenerateAcw = true)]
	public class WebView : AbsoluteLayoutBase
	{
		public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected WebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public WebSettings Settings { get; } = new WebSettings();

		/// <summary>
		/// Loads nothing and raises no page events, where Android's WebView fetches and shows the
		/// page at the URL.
		/// </summary>
		public virtual void LoadUrl(string url)
		{
		}
	}

	/// <summary>The ViewGroup a WebView derives from.</summary>
	public abstract class AbsoluteLayoutBase : ViewGroup
	{
		protected AbsoluteLayoutBase(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected AbsoluteLayoutBase(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	public sealed class WebSettings : Java.Lang.Object
	{
		public bool JavaScriptEnabled { get; set; }
	}
}
