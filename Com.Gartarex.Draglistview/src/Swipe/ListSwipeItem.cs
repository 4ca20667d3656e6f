using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Com.Gartarex.Draglistview.Swipe
{
    /// <summary>
    /// A list row that can be swiped sideways; the swipe listener names the row and the direction it went.
    /// </summary>
    [Register("com/gartarex/draglistview/swipe/ListSwipeItem", DoNotGenerateAcw = true)]
    public class ListSwipeItem : RelativeLayout
    {
        protected ListSwipeItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "(Landroid/content/Context;Landroid/util/AttributeSet;)V", "")]
        public ListSwipeItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// The Java enum of swipe directions.
        /// </summary>
        [Register("com/gartarex/draglistview/swipe/ListSwipeItem$SwipeDirection", DoNotGenerateAcw = true)]
        public sealed class SwipeDirection : Java.Lang.Object
        {
            SwipeDirection(string name)
            {
                Name = name;
            }

            public string Name { get; }

            public static SwipeDirection Left { get; } = new SwipeDirection("LEFT");

            public static SwipeDirection Right { get; } = new SwipeDirection("RIGHT");

            public static SwipeDirection None { get; } = new SwipeDirection("NONE");

            public override string ToString() => Name;
        }
    }
}
