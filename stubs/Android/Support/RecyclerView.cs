// Stand-in for Android.Support.V7.Widget.RecyclerView of the Android Support library (adapter, view holders,
// layout managers, decorations, scroll and touch listeners): the view asks its adapter for a holder per item and
// binds it whenever the adapter is set or reports a change, and keeps the item views as its children.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
	using View = Android.Views.View;

	[Register("android/support/v7/widget/RecyclerView", DoNotGenerateAcw = true)]
	public class RecyclerView : ViewGroup
	{
		public const int NoPosition = -1;
		public const long NoId = -1;
		public const int Vertical = 1;

		Adapter adapter;
		LayoutManager layoutManager;
		readonly List<ViewHolder> holders = new List<ViewHolder>();
		readonly List<ItemDecoration> decorations = new List<ItemDecoration>();

		public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public virtual void SetAdapter(Adapter newAdapter)
		{
			if (adapter == newAdapter)
			{
				return;
			}

			if (adapter != null)
			{
				adapter.Detach(this);
				adapter.OnDetachedFromRecyclerView(this);
			}

			adapter = newAdapter;
			if (adapter != null)
			{
				adapter.Attach(this);
				adapter.OnAttachedToRecyclerView(this);
			}

			Rebind();
		}

		public virtual void SetLayoutManager(LayoutManager layout)
		{
			layoutManager = layout;
			Rebind();
		}

		/// <summary>
		/// Does nothing in this stub. The support library keeps this flag and uses it to skip a
		/// full relayout when only the adapter's contents change.
		/// </summary>
		public void SetHasFixedSize(bool hasFixedSize)
		{
		}

		public virtual void AddItemDecoration(ItemDecoration decor) => decorations.Add(decor);

		/// <summary>Creates and binds a holder for every adapter item (no recycling), replacing the children.</summary>
		internal void Rebind()
		{
			foreach (var holder in holders)
			{
				adapter?.OnViewRecycled(holder);
			}

			holders.Clear();
			RemoveAllViews();
			if (adapter == null || layoutManager == null)
			{
				return;
			}

			// The support library creates holders only for the items its layout manager lays out,
			// and reuses them while scrolling. This stub creates and binds a holder for every item
			// on each rebind.
			var count = adapter.ItemCount;
			for (var position = 0; position < count; position++)
			{
				var viewType = adapter.GetItemViewType(position);
				var holder = adapter.OnCreateViewHolder(this, viewType);
				holder.Position = position;
				holder.ItemId = adapter.HasStableIds ? adapter.GetItemId(position) : NoId;
				adapter.OnBindViewHolder(holder, position);
				holders.Add(holder);
				if (holder.ItemView.Parent is ViewGroup old)
				{
					old.RemoveView(holder.ItemView);
				}

				AddView(holder.ItemView);
			}
		}

		[Register("android/support/v7/widget/RecyclerView$Adapter", DoNotGenerateAcw = true)]
		public abstract class Adapter : Java.Lang.Object
		{
			readonly List<RecyclerView> owners = new List<RecyclerView>();
			bool hasStableIds;

			protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			public abstract int ItemCount { get; }

			public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

			public abstract void OnBindViewHolder(ViewHolder holder, int position);

			public virtual int GetItemViewType(int position) => 0;

			public virtual long GetItemId(int position) => NoId;

			public bool HasStableIds
			{
				get => hasStableIds;
				set
				{
					if (owners.Count > 0)
					{
						throw new Java.Lang.IllegalStateException("Cannot change whether this adapter has stable IDs while the adapter has registered observers.");
					}

					hasStableIds = value;
				}
			}

			public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView)
			{
			}

			public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView)
			{
			}

			public virtual void OnViewRecycled(ViewHolder holder)
			{
			}

			internal void Attach(RecyclerView owner) => owners.Add(owner);

			internal void Detach(RecyclerView owner) => owners.Remove(owner);

			void Changed()
			{
				foreach (var owner in owners.ToList())
				{
					owner.Rebind();
				}
			}

			public void NotifyDataSetChanged() => Changed();

			/// <summary>
			/// Rebinds every item here, as NotifyDataSetChanged does. The support library reports
			/// just this one move to the view.
			/// </summary>
			public void NotifyItemMoved(int fromPosition, int toPosition) => Changed();
		}

		[Register("android/support/v7/widget/RecyclerView$ViewHolder", DoNotGenerateAcw = true)]
		public abstract class ViewHolder : Java.Lang.Object
		{
			protected ViewHolder(View itemView)
			{
				if (itemView == null)
				{
					throw new Java.Lang.IllegalArgumentException("itemView may not be null");
				}

				ItemView = itemView;
			}

			protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}

			public View ItemView { get; set; }

			internal int Position { get; set; } = NoPosition;

			public long ItemId { get; internal set; } = NoId;

			public override string ToString() => "ViewHolder{position=" + Position + " id=" + ItemId + "}";
		}

		[Register("android/support/v7/widget/RecyclerView$LayoutManager", DoNotGenerateAcw = true)]
		public abstract class LayoutManager : Java.Lang.Object
		{
			protected LayoutManager()
			{
			}

			protected LayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}
		}

		[Register("android/support/v7/widget/RecyclerView$ItemDecoration", DoNotGenerateAcw = true)]
		public abstract class ItemDecoration : Java.Lang.Object
		{
			protected ItemDecoration()
			{
			}

			protected ItemDecoration(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}
		}

		[Register("android/support/v7/widget/RecyclerView$OnScrollListener", DoNotGenerateAcw = true)]
		public abstract class OnScrollListener : Java.Lang.Object
		{
			protected OnScrollListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
			{
			}
		}

		[Register("android/support/v7/widget/RecyclerView$OnItemTouchListener", "", "Android.Support.V7.Widget.RecyclerView/IOnItemTouchListenerInvoker")]
		public interface IOnItemTouchListener : IJavaObject
		{
			bool OnInterceptTouchEvent(RecyclerView rv, MotionEvent e);
			void OnTouchEvent(RecyclerView rv, MotionEvent e);
			void OnRequestDisallowInterceptTouchEvent(bool disallowIntercept);
		}

		[Register("android/support/v7/widget/RecyclerView$LayoutParams", DoNotGenerateAcw = true)]
		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height) : base(width, height) { }
		}
	}

	[Register("android/support/v7/widget/LinearLayoutManager", DoNotGenerateAcw = true)]
	public class LinearLayoutManager : RecyclerView.LayoutManager
	{
		public const int Vertical = 1;

		public LinearLayoutManager(Context context) : this(context, Vertical, false) { }

		/// <summary>
		/// Orientation and reverseLayout are ignored in this stub. The support class lays items out
		/// along the given orientation, and in reverse when asked.
		/// </summary>
		public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
		{
		}

		protected LinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	[Register("android/support/v7/widget/DividerItemDecoration", DoNotGenerateAcw = true)]
	public class DividerItemDecoration : RecyclerView.ItemDecoration
	{
		public const int Vertical = 1;

		/// <summary>
		/// Draws nothing in this stub. The support class draws the theme's list divider between
		/// items along the given orientation.
		/// </summary>
		public DividerItemDecoration(Context context, int orientation) { }
	}
}
