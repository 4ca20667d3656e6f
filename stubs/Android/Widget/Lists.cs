// Stand-in for the adapter views of Xamarin.Android (AdapterView, ListView, ExpandableListView, Spinner,
// BaseAdapter, BaseExpandableListAdapter, DataSetObserver): a list view asks its adapter for every row when the
// adapter is set or reports a change and keeps them as its children, so the rows can be read and tapped.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Database
{
	[Register("android/database/DataSetObserver", DoNotGenerateAcw = true)]
	public abstract class DataSetObserver : Java.Lang.Object
	{
		public virtual void OnChanged()
		{
		}
	}

	internal sealed class ActionDataSetObserver : DataSetObserver
	{
		readonly Action changed;

		public ActionDataSetObserver(Action changed) { this.changed = changed; }

		public override void OnChanged() => changed();
	}
}

namespace Android.Widget
{
	public interface IAdapter : IJavaObject
	{
		int Count { get; }
		bool HasStableIds { get; }
		bool IsEmpty { get; }
		int ViewTypeCount { get; }
		Java.Lang.Object GetItem(int position);
		long GetItemId(int position);
		int GetItemViewType(int position);
		View GetView(int position, View convertView, ViewGroup parent);
		void RegisterDataSetObserver(DataSetObserver observer);
		void UnregisterDataSetObserver(DataSetObserver observer);
	}

	public interface IListAdapter : IAdapter
	{
		bool AreAllItemsEnabled();
		bool IsEnabled(int position);
	}

	public interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView(int position, View convertView, ViewGroup parent);
	}

	[Register("android/widget/BaseAdapter", DoNotGenerateAcw = true)]
	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		readonly List<DataSetObserver> observers = new List<DataSetObserver>();

		protected BaseAdapter()
		{
		}

		protected BaseAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public abstract int Count { get; }

		public abstract Java.Lang.Object GetItem(int position);

		public abstract long GetItemId(int position);

		public abstract View GetView(int position, View convertView, ViewGroup parent);

		public virtual bool HasStableIds => false;

		public virtual bool IsEmpty => Count == 0;

		public virtual int ViewTypeCount => 1;

		public virtual int GetItemViewType(int position) => 0;

		public virtual bool AreAllItemsEnabled() => true;

		public virtual bool IsEnabled(int position) => true;

		public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);

		/// <summary>
		/// Accepts null and an observer that is already registered, so the same observer can be
		/// added twice and then called twice per change. Android's DataSetObservable throws for a
		/// null observer or one that is already registered.
		/// </summary>
		public virtual void RegisterDataSetObserver(DataSetObserver observer) => observers.Add(observer);

		/// <summary>
		/// Does nothing when the observer was not registered. Android's DataSetObservable throws in
		/// that case.
		/// </summary>
		public virtual void UnregisterDataSetObserver(DataSetObserver observer) => observers.Remove(observer);

		public virtual void NotifyDataSetChanged()
		{
			foreach (var observer in observers.ToList())
			{
				observer.OnChanged();
			}
		}
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }

		public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object;
	}

	[Register("android/widget/AdapterView", DoNotGenerateAcw = true)]
	public abstract class AdapterView : ViewGroup
	{
		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public const int InvalidPosition = -1;

		/// <summary>
		/// Nothing in this stub raises this event. Android raises it when a row is tapped.
		/// </summary>
		public event EventHandler<ItemClickEventArgs> ItemClick;

		public event EventHandler<ItemLongClickEventArgs> ItemLongClick;

		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		protected void RaiseItemSelected(int position)
		{
			if (position >= 0)
			{
				ItemSelected?.Invoke(this, new ItemSelectedEventArgs(position));
			}
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(int position)
			{
				Position = position;
			}

			public int Position { get; }
		}

		public class ItemLongClickEventArgs : ItemClickEventArgs
		{
			public ItemLongClickEventArgs(int position) : base(position)
			{
			}
		}

		public class ItemSelectedEventArgs : ItemClickEventArgs
		{
			public ItemSelectedEventArgs(int position) : base(position)
			{
			}
		}
	}

	public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
	{
		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public abstract T Adapter { get; set; }
	}

	[Register("android/widget/ListView", DoNotGenerateAcw = true)]
	public class ListView : AdapterView<IListAdapter>
	{
		IListAdapter adapter;
		DataSetObserver observer;

		public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public override IListAdapter Adapter
		{
			get => adapter;
			set
			{
				if (adapter != null && observer != null)
				{
					adapter.UnregisterDataSetObserver(observer);
				}

				adapter = value;
				if (adapter != null)
				{
					observer = new ActionDataSetObserver(RefreshRows);
					adapter.RegisterDataSetObserver(observer);
				}

				RefreshRows();
			}
		}

		/// <summary>Asks the adapter for every row again and keeps them as this view's children.</summary>
		public virtual void RefreshRows()
		{
			RemoveAllViews();
			if (adapter == null)
			{
				return;
			}

			// Android builds only the rows that fit on screen and passes recycled rows back as
			// convertView. This stub asks for every row with a null convertView, so a list of 500
			// items gets 500 children.
			for (var i = 0; i < adapter.Count; i++)
			{
				var row = adapter.GetView(i, null, this);
				if (row != null)
				{
					if (row.Parent is ViewGroup old)
					{
						old.RemoveView(row);
					}

					AddView(row);
				}
			}
		}
	}

	[Register("android/widget/Spinner", DoNotGenerateAcw = true)]
	public class Spinner : AdapterView<ISpinnerAdapter>
	{
		ISpinnerAdapter adapter;
		int selected = InvalidPosition;

		public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public override ISpinnerAdapter Adapter
		{
			get => adapter;
			set
			{
				adapter = value;
				SetSelection(adapter != null && adapter.Count > 0 ? 0 : InvalidPosition);
			}
		}

		public int SelectedItemPosition => selected;

		public Java.Lang.Object SelectedItem => selected >= 0 && adapter != null && selected < adapter.Count ? adapter.GetItem(selected) : null;

		public void SetSelection(int position)
		{
			if (position == selected)
			{
				return;
			}

			selected = position;
			RaiseItemSelected(position);
		}
	}

	public interface IExpandableListAdapter : IJavaObject
	{
		int GroupCount { get; }
		bool HasStableIds { get; }
		bool IsEmpty { get; }
		int GetChildrenCount(int groupPosition);
		Java.Lang.Object GetGroup(int groupPosition);
		Java.Lang.Object GetChild(int groupPosition, int childPosition);
		long GetGroupId(int groupPosition);
		long GetChildId(int groupPosition, int childPosition);
		View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
		View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
		bool IsChildSelectable(int groupPosition, int childPosition);
		bool AreAllItemsEnabled();
		void OnGroupExpanded(int groupPosition);
		void OnGroupCollapsed(int groupPosition);
		void RegisterDataSetObserver(DataSetObserver observer);
		void UnregisterDataSetObserver(DataSetObserver observer);
	}

	[Register("android/widget/BaseExpandableListAdapter", DoNotGenerateAcw = true)]
	public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
	{
		readonly List<DataSetObserver> observers = new List<DataSetObserver>();

		public abstract int GroupCount { get; }
		public abstract bool HasStableIds { get; }
		public abstract int GetChildrenCount(int groupPosition);
		public abstract Java.Lang.Object GetGroup(int groupPosition);
		public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
		public abstract long GetGroupId(int groupPosition);
		public abstract long GetChildId(int groupPosition, int childPosition);
		public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
		public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
		public abstract bool IsChildSelectable(int groupPosition, int childPosition);

		public virtual bool IsEmpty => GroupCount == 0;

		public virtual bool AreAllItemsEnabled() => true;

		public virtual void OnGroupExpanded(int groupPosition)
		{
		}

		public virtual void OnGroupCollapsed(int groupPosition)
		{
		}

		/// <summary>
		/// Keeps duplicates and ignores unknown observers, as BaseAdapter does here, unlike
		/// Android's DataSetObservable, which throws.
		/// </summary>
		public virtual void RegisterDataSetObserver(DataSetObserver observer) => observers.Add(observer);

		public virtual void UnregisterDataSetObserver(DataSetObserver observer) => observers.Remove(observer);
	}

	[Register("android/widget/ExpandableListView", DoNotGenerateAcw = true)]
	public class ExpandableListView : ListView
	{
		IExpandableListAdapter expandableAdapter;
		DataSetObserver groupObserver;
		readonly HashSet<int> expanded = new HashSet<int>();

		public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		protected ExpandableListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public IExpandableListAdapter ExpandableListAdapter => expandableAdapter;

		public virtual void SetAdapter(IExpandableListAdapter adapter)
		{
			if (expandableAdapter != null && groupObserver != null)
			{
				expandableAdapter.UnregisterDataSetObserver(groupObserver);
			}

			expandableAdapter = adapter;
			expanded.Clear();
			if (adapter != null)
			{
				groupObserver = new ActionDataSetObserver(RefreshRows);
				adapter.RegisterDataSetObserver(groupObserver);
			}

			RefreshRows();
		}

		public bool IsGroupExpanded(int groupPosition) => expanded.Contains(groupPosition);

		public bool ExpandGroup(int groupPosition)
		{
			if (!expanded.Add(groupPosition))
			{
				return false;
			}

			expandableAdapter?.OnGroupExpanded(groupPosition);
			RefreshRows();
			return true;
		}

		public bool CollapseGroup(int groupPosition)
		{
			if (!expanded.Remove(groupPosition))
			{
				return false;
			}

			expandableAdapter?.OnGroupCollapsed(groupPosition);
			RefreshRows();
			return true;
		}

		public override void RefreshRows()
		{
			// With no expandable adapter, the rows of a plain list adapter set through Adapter are
			// shown. Android's ExpandableListView throws when it is given a plain list adapter.
			if (expandableAdapter == null)
			{
				base.RefreshRows();
				return;
			}

			RemoveAllViews();
			for (var g = 0; g < expandableAdapter.GroupCount; g++)
			{
				Add(expandableAdapter.GetGroupView(g, expanded.Contains(g), null, this));
				if (!expanded.Contains(g))
				{
					continue;
				}

				var count = expandableAdapter.GetChildrenCount(g);
				for (var c = 0; c < count; c++)
				{
					Add(expandableAdapter.GetChildView(g, c, c == count - 1, null, this));
				}
			}
		}

		void Add(View row)
		{
			if (row == null)
			{
				return;
			}

			if (row.Parent is ViewGroup old)
			{
				old.RemoveView(row);
			}

			AddView(row);
		}

		/// <summary>
		/// Nothing in this stub raises this event, and GroupPosition and ChildPosition have no
		/// setter, so they stay 0. Android raises it when a child row is tapped.
		/// </summary>
		public event EventHandler<ChildClickEventArgs> ChildClick;

		public class ChildClickEventArgs : EventArgs
		{
			public bool Handled { get; set; }
			public int GroupPosition { get; }
			public int ChildPosition { get; }
		}
	}
}
