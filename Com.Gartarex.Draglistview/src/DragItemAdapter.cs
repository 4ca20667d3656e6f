using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Java.Interop;

namespace Com.Gartarex.Draglistview
{
	/// <summary>
	/// The adapter a DragListView shows: it holds the item list, and its view holders report taps and
	/// long presses on their item view. The drag list calls changeItemPosition when an item is dropped at a
	/// new place.
	/// </summary>
	[global::Android.Runtime.Register("com/gartarex/draglistview/DragItemAdapter", DoNotGenerateAcw = true)]
	public abstract class DragItemAdapter : RecyclerView.Adapter
	{
		static readonly JniPeerMembers _members = new XAPeerMembers("com/gartarex/draglistview/DragItemAdapter", typeof(DragItemAdapter));

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override JniPeerMembers JniPeerMembers => _members;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override Type ThresholdType => _members.ManagedPeerType;

		protected DragItemAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		[Register(".ctor", "()V", "")]
		public unsafe DragItemAdapter() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			if (Handle != IntPtr.Zero)
				return;

			var __r = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
			SetHandle(__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance("()V", this, null);
		}

		/// <summary>
		/// The Java field mItemList: the list the adapter shows.
		/// </summary>
		protected IList MItemList { get; set; }

		/// <summary>
		/// The id of the item being dragged, or RecyclerView.NoId. Its row is bound invisible while the drag lasts.
		/// </summary>
		protected long MDragItemId { get; set; } = RecyclerView.NoId;

		public virtual IList ItemList
		{
			[Register("getItemList", "()Ljava/util/List;", "GetGetItemListHandler")]
			get => MItemList;
			[Register("setItemList", "(Ljava/util/List;)V", "GetSetItemList_Ljava_util_List_Handler")]
			set
			{
				MItemList = value;
				NotifyDataSetChanged();
			}
		}

		public override int ItemCount => MItemList == null ? 0 : MItemList.Count;

		[Register("getDragItemId", "()J", "GetGetDragItemIdHandler")]
		public virtual long DragItemId
		{
			get => MDragItemId;
			[Register("setDragItemId", "(J)V", "GetSetDragItemId_JHandler")]
			set => MDragItemId = value;
		}

		[Register("getPositionForItem", "(Ljava/lang/Object;)I", "GetGetPositionForItem_Ljava_lang_Object_Handler")]
		public virtual int GetPositionForItem(Java.Lang.Object item) => MItemList == null ? -1 : MItemList.IndexOf(item);

		/// <summary>
		/// Moves an item of the list to another position, as a drop does.
		/// </summary>
		[Register("changeItemPosition", "(II)V", "GetChangeItemPosition_IIHandler")]
		public virtual void ChangeItemPosition(int fromPos, int toPos)
		{
			if (MItemList == null || fromPos < 0 || toPos < 0 || fromPos >= MItemList.Count || toPos >= MItemList.Count || fromPos == toPos)
				return;

			var item = MItemList[fromPos];
			MItemList.RemoveAt(fromPos);
			MItemList.Insert(toPos, item);
			NotifyItemMoved(fromPos, toPos);
		}

		/// <summary>
		/// The binding the library does for each row: the dragged item's row stays hidden while it is dragged.
		/// </summary>
		[Register("onBindViewHolder", "(Lcom/gartarex/draglistview/DragItemAdapter$ViewHolder;I)V", "GetOnBindViewHolder_Lcom_gartarex_draglistview_DragItemAdapter_ViewHolder_IHandler")]
		public virtual void OnBindViewHolder(Java.Lang.Object holder, int position)
		{
			var viewHolder = (ViewHolder)holder;
			viewHolder.MItemId = GetItemId(position);
			viewHolder.ItemView.Visibility = MDragItemId != RecyclerView.NoId && viewHolder.MItemId == MDragItemId ? ViewStates.Invisible : ViewStates.Visible;
		}

		public override long GetItemId(int position) => MItemList == null || position < 0 || position >= MItemList.Count ? RecyclerView.NoId : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(MItemList[position]);

		[global::Android.Runtime.Register("com/gartarex/draglistview/DragItemAdapter$ViewHolder", DoNotGenerateAcw = true)]
		public class ViewHolder : RecyclerView.ViewHolder
		{
			protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			/// <summary>
			/// The item view reports taps to OnItemClicked and long presses to OnItemLongClicked;
			/// handleResId names the grab view inside it that drags the row.
			/// </summary>
			[Register(".ctor", "(Landroid/view/View;IZ)V", "")]
			public ViewHolder(View itemView, int handleResId, bool dragOnLongPress) : base(itemView)
			{
				MGrabView = itemView.FindViewById(handleResId);
				MDragOnLongPress = dragOnLongPress;
				itemView.SetOnClickListener(new ItemListener(this));
				itemView.SetOnLongClickListener(new ItemListener(this));
			}

			public View MGrabView { get; set; }

			public long MItemId { get; set; } = RecyclerView.NoId;

			protected bool MDragOnLongPress { get; set; }

			[Register("onItemClicked", "(Landroid/view/View;)V", "GetOnItemClicked_Landroid_view_View_Handler")]
			public virtual void OnItemClicked(View view)
			{
			}

			[Register("onItemLongClicked", "(Landroid/view/View;)Z", "GetOnItemLongClicked_Landroid_view_View_Handler")]
			public virtual bool OnItemLongClicked(View view) => false;

			[Register("onItemTouch", "(Landroid/view/View;Landroid/view/MotionEvent;)Z", "GetOnItemTouch_Landroid_view_View_Landroid_view_MotionEvent_Handler")]
			public virtual bool OnItemTouch(View view, MotionEvent e) => false;

			sealed class ItemListener : Java.Lang.Object, View.IOnClickListener, View.IOnLongClickListener
			{
				readonly ViewHolder holder;

				public ItemListener(ViewHolder holder)
				{
					this.holder = holder;
				}

				public void OnClick(View v) => holder.OnItemClicked(v);

				public bool OnLongClick(View v) => holder.OnItemLongClicked(v);
			}
		}
	}
}
