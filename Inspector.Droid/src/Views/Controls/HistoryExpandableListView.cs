using Android.Runtime;
using Android.Util;

using MvvmCross.Binding.Droid.Views;
using Android.Content;
using Inspector.Core.ViewModels;

namespace Inspector.Droid.Views.Controls
{
    /// <summary>
    ///     History tab <see cref="MvxExpandableListView"/> control.
    /// </summary>
    public sealed class HistoryExpandableListView : MvxExpandableListView
    {
        #region constructors

        /// <summary>
        ///     Initializes a new instance of <see cref="HistoryExpandableListView"/> class.
        /// </summary>
        /// <param name="context">Application context.</param>
        /// <param name="attrs">Control attributes.</param>
        public HistoryExpandableListView(Context context, IAttributeSet attrs)
            : this(context, attrs, new LinerExpadbleListAdapter<HistoryGroupRowModel, HistoryAuditRowModel>(context))
        {
        }

        /// <summary>
        ///     Initializes a new instance of <see cref="HistoryExpandableListView"/> class.
        /// </summary>
        /// <param name="context">Application context.</param>
        /// <param name="attrs">Control attributes.</param>
        /// <param name="adapter">List adapter.</param>
        public HistoryExpandableListView(Context context, IAttributeSet attrs, MvxExpandableListAdapter adapter)
            : base(context, attrs, adapter)
        {
        }

        /// <summary>
        /// JNI constructor used by the runtime when it wraps an existing Java instance.
        /// </summary>
        public HistoryExpandableListView(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        #endregion constructors
    }
}
