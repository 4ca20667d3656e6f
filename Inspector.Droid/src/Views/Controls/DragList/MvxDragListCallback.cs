using Java.Lang;

namespace Inspector.Droid.Views.Controls.DragList
{
    /// <summary>
    ///     MvvmCross implementation of the <see cref="Com.Gartarex.Draglistview.DragListView.IDragListCallback"/>.
    /// </summary>
    public class MvxDragListCallback : Object, Com.Gartarex.Draglistview.DragListView.IDragListCallback
    {
        #region fields

        /// <summary>
        ///     The <see cref="MvxDragListContext"/> instance.
        /// </summary>
        private readonly MvxDragListContext context;

        #endregion fields

        #region constructors

        /// <summary>
        ///     Initializes a new instance of <see cref="MvxDragListCallback"/> class.
        /// </summary>
        /// <param name="context">
        ///     The <see cref="MvxDragListContext"/> instance.
        /// </param>
        public MvxDragListCallback(MvxDragListContext context)
        {
            this.context = context;
        }

        #endregion constructors

        /// <summary>
        ///     Called once when an item starts being dragged to determine if it is dragable.
        /// </summary>
        /// <param name="position">The item position.</param>
        /// <returns>
        ///     A value indicating if the item will be draggable or not.
        /// </returns>
        public bool CanDragItemAtPosition(int position)
        {
            // With no predicate set, every item can be dragged.
            if (context.CanDragItemAtPosition == null)
            {
                return true;
            }

            return context.CanDragItemAtPosition(position);
        }

        /// <summary>
        ///     Called when an item can no longer be dropped at its current position when for instance the list is scrolling.
        /// </summary>
        /// <param name="position">The item position.</param>
        /// <returns>
        ///     Value indicating if the item can be dropped on.
        /// </returns>
        public bool CanDropItemAtPosition(int position)
        {
            // With no predicate set, every position accepts a drop.
            if (context.CanDropItemAtPosition == null)
            {
                return true;
            }

            return context.CanDropItemAtPosition(position);
        }
    }
}
