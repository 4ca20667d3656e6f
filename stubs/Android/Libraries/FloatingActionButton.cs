// Stand-in for com.refractored.fab (the FloatingActionButton control): the image button type whose namespace
// the app imports.
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace com.refractored.fab
{
	[Register("com/refractored/fab/FloatingActionButton", DoNotGenerateAcw = true)]
	public class FloatingActionButton : ImageButton
	{
		public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}
}
