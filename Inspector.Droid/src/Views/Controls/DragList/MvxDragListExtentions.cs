using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V7.Widget;
using Com.Gartarex.Draglistview;
using JetBrains.Annotations;

namespace Inspector.Droid.Views.Controls.DragList
{
    /// <summary>
    /// Extension methods that set up an MvxDragListView as a vertical list with a custom drag
    /// appearance.
    /// </summary>
    public static class MvxDragListExtentions
    {
        /// <summary>
        ///     Sets list view defult layout manager and drag callbacks.
        /// </summary>
        /// <param name="view"><see cref="MvxDragListView"/> instance.</param>
        /// <param name="context">Android context.</param>
        public static void SetupLinerList([NotNull] this MvxDragListView view, [NotNull] Context context)
        {
            view.RecyclerView.VerticalScrollBarEnabled = true;
            // Call this before items are shown; only vertical reordering is allowed.
            view.SetLayoutManager(new LinearLayoutManager(context));
            view.SetCanDragHorizontally(false);
            view.SetCustomDragItem(new GrayDragItem(context));
            view.RecyclerView.AddItemDecoration(new DividerItemDecoration(context, DividerItemDecoration.Vertical));
        }

        /// <summary>
        ///     Extention of <see cref="DragItem"/> providing a bit gray backgroud settings.
        /// </summary>
        private class GrayDragItem : DragItem
        {
            /// <summary>
            ///     Initializes a new instance of <see cref="GrayDragItem"/> class.
            /// </summary>
            /// <param name="context">Android context.</param>
            public GrayDragItem(Context context) : base(context)
            {
            }

            /// <summary>
            ///     Called when the dragging view is bound. This implementation changes the background color to white,
            ///     and makes a copy of the item to give it the dragging look, and changes the background color back to white.
            /// </summary>
            /// <param name="clickedView">Clicked view.</param>
            /// <param name="dragView">Dragged view.</param>
            public override void OnBindDragView(Android.Views.View clickedView, Android.Views.View dragView)
            {
                var color = global::Android.Graphics.Color.White;
                // The primary color is set only while the snapshot is taken, so the dragged copy
                // shows it and the row left in the list does not.
                clickedView.SetBackgroundColor(dragView.Resources.GetColor(Resource.Color.inspector_primary));
                // Throws if the view has not been laid out yet, because a width or height of zero
                // is not allowed.
                var bitmap = global::Android.Graphics.Bitmap.CreateBitmap(clickedView.Width, clickedView.Height,
                        global::Android.Graphics.Bitmap.Config.Argb8888);
                var canvas = new global::Android.Graphics.Canvas(bitmap);
                clickedView.Draw(canvas);
                // The Background setter maps to setBackground, which exists from API 16; older
                // versions need the deprecated method.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.JellyBean)
                {
                    dragView.Background = new BitmapDrawable(clickedView.Resources, bitmap);
                }
                else
                {
                    dragView.SetBackgroundDrawable(new BitmapDrawable(clickedView.Resources, bitmap));
                }

                // Sets the row to white afterwards, whatever its background was before.
                clickedView.SetBackgroundColor(color);
            }
        }
    }
}
