// Stand-in for com.refractored.fab (the FloatingActionButton control): an image button that shows, hides and
// can follow a list's scrolling.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace com.refractored.fab
{
	[Register("com/refractored/fab/FloatingActionButton", DoNotGenerateAcw = true)]
	public class FloatingActionButton : ImageButton
	{
		public FloatingActionButton(Context context) : base(context) { }
		public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public FloatingActionButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
		protected FloatingActionButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public bool IsVisible => Visibility == ViewStates.Visible;

		public View AttachedTo { get; private set; }

		public void Show() => Show(true);

		public void Show(bool animate) => Visibility = ViewStates.Visible;

		public void Hide() => Hide(true);

		public void Hide(bool animate) => Visibility = ViewStates.Invisible;

		public void AttachToRecyclerView(Android.Support.V7.Widget.RecyclerView recyclerView) => AttachedTo = recyclerView;
	}
}
