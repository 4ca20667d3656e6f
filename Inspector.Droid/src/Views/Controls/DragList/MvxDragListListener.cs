using System.Collections.Generic;

using Java.Lang;

namespace Inspector.Droid.Views.Controls.DragList
{
    /// <summary>
    ///     MvvmCross implementation of the <see cref="Com.Gartarex.Draglistview.DragListView.IDragListListener"/>.
    /// </summary>
    public class MvxDragListListener : Object, Com.Gartarex.Draglistview.DragListView.IDragListListener
    {
        #region fields

        /// <summary>
        ///     <see cref="MvxDragListContext"/> instance.
        /// </summary>
        private readonly MvxDragListContext context;

        #endregion fields

        #region constructors

        /// <summary>
        ///     Initializes a new instance of <see cref="MvxDragListListener"/>  class.
        /// </summary>
        /// <param name="context"><see cref="MvxDragListContext"/> class.</param>
        public MvxDragListListener(MvxDragListContext context)
        {
            this.context = context;
        }

        #endregion constructors

        /// <summary>
        ///     Called when an item starts to be dragged.
        /// </summary>
        /// <param name="index">The item index.</param>
        public void OnItemDragStarted(int index)
        {
            if (context.ItemDragStartedCommand != null)
            {
                // The index is boxed into the generic command; nothing runs when no command is
                // set.
                context.ItemDragStartedCommand.Execute(index);
            }
        }

        /// <summary>
        ///     Called when an item is being dragged.
        /// </summary>
        /// <param name="position">The item position.</param>
        /// <param name="x">X-axis position of the item relative the view dragged to</param>
        /// <param name="y">Y-axis position of the item relative the view dragged to</param>
        public void OnItemDragging(int position, float x, float y)
        {
        }

        /// <summary>
        ///     Called when an item finished being dragged.
        /// </summary>
        /// <param name="fromPosition">The original item position.</param>
        /// <param name="toPosition">The last position when the item was released.</param>
        public void OnItemDragEnded(int fromPosition, int toPosition)
        {
            if (context.ItemDragEndedCommand != null)
            {
                // The key is the start position and the value is the drop position; both can be
                // equal when the item did not move.
                context.ItemDragEndedCommand.Execute(new KeyValuePair<int, int>(fromPosition, toPosition));
            }
        }
    }
}
