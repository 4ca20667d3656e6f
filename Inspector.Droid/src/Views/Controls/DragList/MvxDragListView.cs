using JetBrains.Annotations;
using Com.Gartarex.Draglistview;
using Android.Content;
using Android.Util;

namespace Inspector.Droid.Views.Controls.DragList
{
    /// <summary>
    ///     MvvmCross <see cref="DragListView"/> implementation.
    /// </summary>
    [UsedImplicitly]
    public class MvxDragListView : DragListView
    {
        #region fields

        /// <summary>
        ///     The <see cref="MvxDragListContext"/> instance.
        /// </summary>
        private readonly MvxDragListContext context = new MvxDragListContext();

        #endregion fields

        #region constructors

        /// <summary>
        ///     Initializes a new instance of <see cref="MvxDragListView"/> class.
        /// </summary>
        /// <param name="context">Android context.</param>
        /// <param name="attrs">Layout attributes.</param>
        /// <param name="defStyleAttr">Default style attribute.</param>
        public MvxDragListView(Context context, IAttributeSet attrs, int defStyleAttr)
            : base(context, attrs, defStyleAttr)
        {
            // Init runs after the base constructor, so the context and callbacks are in place
            // before any binding sets commands.
            Init();
        }

        /// <summary>
        ///     Initializes a new instance of <see cref="MvxDragListView"/> class.
        /// </summary>
        /// <param name="context">Android context.</param>
        /// <param name="attrs">Layout attributes.</param>
        public MvxDragListView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Init();
        }

        /// <summary>
        ///     Initializes a new instance of <see cref="MvxDragListView"/> class.
        /// </summary>
        /// <param name="context">Android context.</param>
        public MvxDragListView(Context context)
            : base(context)
        {
            Init();
        }

        #endregion constructors

        /// <summary>
        ///     Gets <see cref="MvxDragListContext"/> instance.
        /// </summary>
        public MvxDragListContext MvxDragListContext => context;

        /// <summary>
        ///     Initializes <see cref="MvxDragListView"/> instance.
        /// </summary>
        private void Init()
        {
            // The listener and callback hold this single context instance, so commands and
            // predicates set later through MvxDragListContext reach them without being set up
            // again.
            MvxDragListContext.Context = Context;
            SetDragListListener(new MvxDragListListener(MvxDragListContext));
            SetDragListCallback(new MvxDragListCallback(MvxDragListContext));
        }
    }
}
