using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

using Android.Views;
using Android.Support.V7.Widget;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Platform.WeakSubscription;

namespace Inspector.Droid.Views.Controls.DragList
{
    /// <summary>
    ///     MvvmCross <see cref="Com.Gartarex.Draglistview.DragItemAdapter"/> implementation.
    /// </summary>
    /// <typeparam name="T">Items view model type.</typeparam>
    public class MvxDragItemAdapter<T> : Com.Gartarex.Draglistview.DragItemAdapter
    {
        #region fields

        /// <summary>
        ///     The <see cref="MvxDragListContext"/> instance.
        /// </summary>
        private readonly MvxDragListContext dragListContext;

        /// <summary>
        ///     <see cref="Android.Views.View"/> instance which is used to drag an item in a <see cref="RecyclerView"/>.
        /// </summary>
        private readonly int grabHandleId;

        /// <summary>
        ///     A flag that indicates if the drag should start on long press.
        /// </summary>
        private readonly bool dragOnLongPress;

        /// <summary>
        ///     Collection change event subscription handler.
        /// </summary>
        private IDisposable subscription;

        #endregion fields

        #region constructors

        /// <summary>
        ///     Initializes a new instance of <see cref="MvxDragItemAdapter{T}"/> class.
        /// </summary>
        /// <param name="grabHandleId">Identifier of the <see cref="Android.Views.View"/>
        /// to be used for dragging an item in a <see cref="RecyclerView"/></param>
        /// <param name="dragOnLongPress">
        ///     A flag indicating whether the dragging should start from long click or immediately.
        /// </param>
        /// <param name="dragListContext">
        ///     The <see cref="MvxDragListContext"/> instance.
        /// </param>
        public MvxDragItemAdapter(int grabHandleId, bool dragOnLongPress, MvxDragListContext dragListContext)
        {
            this.grabHandleId = grabHandleId;
            this.dragOnLongPress = dragOnLongPress;
            this.dragListContext = dragListContext;
            // Stable ids are required by DragItemAdapter to follow an item while it is dragged.
            HasStableIds = true;

            ItemsTemplateId = new Dictionary<Type, int>();
        }

        #endregion constructors

        /// <summary>
        ///     Item template Id.
        /// </summary>
        public int ItemTemplateId
        {
            // Throws KeyNotFoundException if read before a value is set.
            get => ItemsTemplateId[typeof(T)];
            set
            {
                // Only the first assignment counts; later values for the same type are ignored.
                if (!ItemsTemplateId.ContainsKey(typeof(T)))
                {
                    ItemsTemplateId.Add(typeof(T), value);
                }
            }
        }

        /// <summary>
        ///     Items view model <see cref="Type"/> and template <see cref="int"/> Id cache.
        /// </summary>
        public Dictionary<Type, int> ItemsTemplateId { get; }


        /// <summary>
        ///     Items <see cref="IEnumerable"/> source.
        /// </summary>
        public IEnumerable ItemsSource
        {
            // Returns the adapter's own list, not the source passed in.
            get => ItemList;
            set => SetItemsSource(value);
        }

        /// <summary>
        ///     Gets the item at the specified position.
        /// </summary>
        /// <param name="itemPosition">Position of the item.</param>
        /// <returns>
        ///     Item view model of type <see cref="T"/>.
        /// </returns>
        public T GetItem(int itemPosition) => (T)MItemList[itemPosition];

        /// <summary>
        /// Returns item type by its template (MvxTemplate) Id.
        /// </summary>
        /// <returns>The item view type.</returns>
        /// <param name="position">Position.</param>
        public override int GetItemViewType(int position)
        {
            // Every item's runtime type has to be registered in ItemsTemplateId, or this throws;
            // the template id also serves as the view type.
            var item = GetItem(position);
            return ItemsTemplateId[item.GetType()];
        }

        /// <summary>
        ///     Called when RecyclerView needs a new <see cref="MyViewHolder"/> of the given type to represent an item.
        ///     https://developer.android.com/reference/android/support/v7/widget/RecyclerView.Adapter.html#onCreateViewHolder(android.view.ViewGroup, int).
        /// </summary>
        /// <param name="parent">Group.</param>
        /// <param name="viewType">View type.</param>
        /// <returns></returns>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = CreateBindableView(viewType);
            // Full-width, content-height rows for a vertical list.
            var lp = new RecyclerView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            view.LayoutParameters = lp;
            return new MyViewHolder(view, dragListContext, grabHandleId, dragOnLongPress);
        }

        /// <summary>
        ///     Called by RecyclerView to display the data at the specified position. This method should update the contents of the
        ///     <see cref="MyViewHolder"/> to reflect the item at the given position.
        ///     https://developer.android.com/reference/android/support/v7/widget/RecyclerView.Adapter.html#onBindViewHolder(VH, int).
        /// </summary>
        /// <param name="holder"><see cref="MyViewHolder"/> instance.</param>
        /// <param name="position">Position.</param>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Base binding runs first so the drag library sets up the holder before the data
            // context is assigned.
            OnBindViewHolder((Java.Lang.Object)holder, position);
            var item = GetItem(position);
            ((MyViewHolder)holder).ListItemView.DataContext = item;
        }

        /// <summary>
        ///     Creates bindable view.
        /// </summary>
        /// <param name="templateId"><see cref="MvxTemplate"/> Id.</param>
        /// <returns>
        ///     Instance of <see cref="MvxListItemView"/>.
        /// </returns>
        protected virtual MvxListItemView CreateBindableView(int templateId)
        {
            return new MvxListItemView(dragListContext.Context, dragListContext.BindingContext.LayoutInflaterHolder, null, templateId);
        }

        /// <summary>
        ///     Sets items source.
        /// </summary>
        /// <param name="value">Items source.</param>
        protected virtual void SetItemsSource(IEnumerable value)
        {
            // This compares against ItemList, which holds a copy, so passing the same source
            // object again still resubscribes and copies.
            if (ItemList == value)
            {
                return;
            }

            // Remove items source event subscription
            if (subscription != null)
            {
                subscription.Dispose();
                subscription = null;
            }

            var newObservable = value as INotifyCollectionChanged;
            if (newObservable != null)
            {
                // A weak subscription lets the source collection be garbage collected while the
                // adapter is still alive.
                subscription = newObservable.WeakSubscribe(OnItemsSourceCollectionChanged);
            }

            // Copies only items of type T; other items are dropped. A null value shows no items.
            ItemList = value?.OfType<T>().ToList();
        }

        /// <summary>
        ///     Is called when <see cref="Com.Gartarex.Draglistview.DragItemAdapter.ItemList"/> value has been changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        protected virtual void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // After any change the adapter uses the source list itself and drops its filtered
            // copy. A source that is not an IList sets this to null.
            ItemList = sender as IList;
        }

        /// <summary>
        ///     Disposes this instance and removes the items source event subscription.
        /// </summary>
        /// <param name="disposing">
        ///     <see langword="true"/> to release both managed and unmanaged resources;
        ///     <see langword="false"/> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Releases the subscription whatever the disposing flag is, so no change events arrive
            // after disposal.
            base.Dispose(disposing);
            if (subscription != null)
            {
                subscription.Dispose();
                subscription = null;
            }
        }

        /// <summary>
        ///     Defines the <see cref="Android.Support.V7.Widget.RecyclerView.ViewHolder"/>
        ///     associated with a <see cref="Android.Support.V7.Widget.RecyclerView"/>.
        /// </summary>
        private class MyViewHolder : ViewHolder
        {
            /// <summary>
            ///     <see cref="ListItemView"/> instance.
            /// </summary>
            private readonly IMvxListItemView listItemView;

            /// <summary>
            ///     <see cref="MvxDragListContext"/> instance.
            /// </summary>
            private readonly MvxDragListContext context;

            /// <summary>
            ///     Initializes a new instance of
            ///     <see cref="Com.Gartarex.Draglistview.DragItemAdapter.ViewHolder"/> class.
            /// </summary>
            /// <param name="view"><see cref="MvxListItemView"/> instance paresented by this holder.</param>
            /// <param name="context"><see cref="MvxDragListContext"/> instance.</param>
            /// <param name="grabHandleId">
            ///     ID of the view to be used for dragging an item in <see cref="DragListView"/>.
            /// </param>
            /// <param name="dragOnLongPress">
            ///     Flag indicating whether the dragging should start from long click or immediately.
            /// </param>
            public MyViewHolder(MvxListItemView view, MvxDragListContext context, int grabHandleId, bool dragOnLongPress)
                : base(view, grabHandleId, dragOnLongPress)
            {
                listItemView = view;
                this.context = context;
            }

            /// <summary>
            ///     Gets the list item view.
            /// </summary>
            public IMvxListItemView ListItemView
            {
                get { return listItemView; }
            }

            /// <summary>
            ///     Is invoked when this item is clicked. Executes the
            ///     <see cref="MvxDragListContext.ItemClick"/> command with the item's data context.
            /// </summary>
            /// <param name="view">The clicked view.</param>
            public override void OnItemClicked(View view)
            {
                // Any DataContext is passed to the command, even null, with no CanExecute check.
                base.OnItemClicked(view);
                if (context.ItemClick != null)
                {
                    var item = listItemView.DataContext;
                    context.ItemClick.Execute(item);
                }
            }

            /// <summary>
            ///     Is called when the item is long clicked. Executes the
            ///     <see cref="MvxDragListContext.ItemLongClick"/> command with the item's data context, if it is set.
            /// </summary>
            /// <param name="view">The clicked view..</param>
            /// <returns>A value indicating of the item is long clicked.</returns>
            public override bool OnItemLongClicked(View view)
            {
                // Returning true consumes the long click, so the base handling, which may start a
                // drag when dragOnLongPress is set, is skipped while a long-click command is set.
                if (context.ItemLongClick != null)
                {
                    var item = listItemView.DataContext;
                    context.ItemLongClick.Execute(item);
                    return true;
                }

                return base.OnItemLongClicked(view);
            }
        }
    }
}
