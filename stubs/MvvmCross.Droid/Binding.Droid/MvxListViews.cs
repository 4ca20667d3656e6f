// Stands in for MvvmCross.Binding.Droid.Views' list support (IMvxAdapter, MvxAdapter, IMvxListItemView,
// MvxListItemView, MvxListView, MvxExpandableListAdapter, MvxExpandableListView, MvxSpinner): an adapter over a
// bound ItemsSource (refreshed on collection changes) whose rows inflate the MvxItemTemplate layout bound to the
// row's item; the ItemClick command gets the tapped item.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.ExtensionMethods;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Droid;

namespace MvvmCross.Binding.Droid.Views
{
	internal static class MvxAttributeHelpers
	{
		const string AppNamespace = "http://schemas.android.com/apk/res-auto";

		/// <summary>
		/// The context arguments of the three readers below are ignored, and this reads the raw
		/// attribute in the res-auto namespace, whereas MvvmCross reads these through the context's
		/// styled attributes; a missing attribute or null attrs gives 0, which the adapters take as
		/// no template.
		/// </summary>
		public static int ReadTemplateId(IAttributeSet attrs, string name)
			=> attrs == null ? 0 : attrs.GetAttributeResourceValue(AppNamespace, name, 0);

		public static int ReadListItemTemplateId(Context context, IAttributeSet attrs) => ReadTemplateId(attrs, "MvxItemTemplate");

		public static int ReadDropDownListItemTemplateId(Context context, IAttributeSet attrs) => ReadTemplateId(attrs, "MvxDropDownItemTemplate");

		public static int ReadGroupItemTemplateId(Context context, IAttributeSet attrs) => ReadTemplateId(attrs, "MvxGroupItemTemplate");
	}

	public interface IMvxListItemView : IMvxBindingContextOwner, IMvxDataConsumer
	{
		int TemplateId { get; }
	}

	/// <summary>A list row: the item template inflated into this frame and bound to the row's item.</summary>
	public class MvxListItemView : FrameLayout, IMvxListItemView
	{
		public MvxListItemView(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object dataContext, int templateId)
			: this(context, layoutInflaterHolder, dataContext, null, templateId)
		{
		}

		public MvxListItemView(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object dataContext, ViewGroup parent, int templateId)
			: base(context)
		{
			TemplateId = templateId;
			var bindingContext = new MvxAndroidBindingContext(context, layoutInflaterHolder, dataContext);
			BindingContext = bindingContext;
			bindingContext.BindingInflate(templateId, this, true);
		}

		protected MvxListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public IMvxBindingContext BindingContext { get; set; }

		public object DataContext
		{
			get => BindingContext.DataContext;
			set => BindingContext.DataContext = value;
		}

		public int TemplateId { get; }

		public override string ToString() => "row " + DataContext;
	}

	public interface IMvxAdapter : IListAdapter, ISpinnerAdapter
	{
		IEnumerable ItemsSource { get; set; }
		int ItemTemplateId { get; set; }
		int DropDownItemTemplateId { get; set; }
		object GetRawItem(int position);
		int GetPosition(object item);
	}

	public class MvxAdapter : BaseAdapter, IMvxAdapter
	{
		IEnumerable itemsSource;
		INotifyCollectionChanged observed;

		public MvxAdapter(Context context) : this(context, MvxAndroidBindingContextHelpers.Current())
		{
		}

		public MvxAdapter(Context context, IMvxAndroidBindingContext bindingContext)
		{
			Context = context;
			// When no binding context is current, this builds its own from the context's inflater,
			// whereas MvvmCross throws, since its adapters expect a binding context already placed
			// on the stack.
			BindingContext = bindingContext
				?? new MvxAndroidBindingContext(context, new MvxSimpleLayoutInflaterHolder(LayoutInflater.From(context)));
		}

		protected MvxAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		protected Context Context { get; }

		protected IMvxAndroidBindingContext BindingContext { get; }

		public int ItemTemplateId { get; set; }

		public int DropDownItemTemplateId { get; set; }

		public virtual IEnumerable ItemsSource
		{
			get => itemsSource;
			set => SetItemsSource(value);
		}

		protected virtual void SetItemsSource(IEnumerable value)
		{
			if (ReferenceEquals(itemsSource, value))
				return;
			if (observed != null)
				observed.CollectionChanged -= OnItemsSourceCollectionChanged;
			itemsSource = value;
			observed = value as INotifyCollectionChanged;
			if (observed != null)
				observed.CollectionChanged += OnItemsSourceCollectionChanged;
			NotifyDataSetChanged();
		}

		protected virtual void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (Mvx.TryResolve(out IMvxMainThreadDispatcher dispatcher))
				dispatcher.RequestMainThreadAction(NotifyDataSetChanged);
			else
				NotifyDataSetChanged();
		}

		public override int Count => itemsSource.Count();

		public virtual object GetRawItem(int position) => itemsSource.ElementAt(position);

		public virtual int GetPosition(object item) => itemsSource.GetPosition(item);

		public override Java.Lang.Object GetItem(int position) => new MvxJavaContainer(GetRawItem(position));

		public override long GetItemId(int position) => position;

		public override View GetView(int position, View convertView, ViewGroup parent)
			=> GetView(position, convertView, parent, ItemTemplateId);

		public override View GetDropDownView(int position, View convertView, ViewGroup parent)
			=> GetView(position, convertView, parent, DropDownItemTemplateId != 0 ? DropDownItemTemplateId : ItemTemplateId);

		/// <summary>
		/// There is no null check on ItemsSource here, whereas MvvmCross's adapter traces an error
		/// and returns no view when ItemsSource is null.
		/// </summary>
		protected virtual View GetView(int position, View convertView, ViewGroup parent, int templateId)
			=> GetBindableView(convertView, GetRawItem(position), parent, templateId);

		protected virtual View GetBindableView(View convertView, object dataContext, ViewGroup parent, int templateId)
		{
			if (templateId == 0)
			{
				// No template: the item's text, as Android's simple list item shows it.
				var text = convertView as TextView ?? new TextView(Context);
				text.Text = dataContext?.ToString() ?? string.Empty;
				return text;
			}

			if (convertView is IMvxListItemView row && row.TemplateId == templateId)
			{
				row.DataContext = dataContext;
				return convertView;
			}

			return CreateBindableView(dataContext, parent, templateId) as View;
		}

		protected virtual IMvxListItemView CreateBindableView(object dataContext, ViewGroup parent, int templateId)
			=> new MvxListItemView(Context, BindingContext.LayoutInflaterHolder, dataContext, parent, templateId);
	}

	public class MvxListView : ListView
	{
		public MvxListView(Context context, IAttributeSet attrs) : this(context, attrs, new MvxAdapter(context))
		{
		}

		public MvxListView(Context context, IAttributeSet attrs, IMvxAdapter adapter) : base(context, attrs)
		{
			if (adapter != null)
			{
				adapter.ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
				adapter.DropDownItemTemplateId = MvxAttributeHelpers.ReadDropDownListItemTemplateId(context, attrs);
				Adapter = adapter;
			}

			base.ItemClick += OnItemClick;
		}

		protected MvxListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public new IMvxAdapter Adapter
		{
			get => base.Adapter as IMvxAdapter;
			set => base.Adapter = value;
		}

		public IEnumerable ItemsSource
		{
			get => Adapter?.ItemsSource;
			set => Adapter.ItemsSource = value;
		}

		/// <summary>Runs with the tapped row's item.</summary>
		public new ICommand ItemClick { get; set; }

		void OnItemClick(object sender, ItemClickEventArgs e)
		{
			if (ItemClick == null || Adapter == null || e.Position < 0 || e.Position >= Adapter.Count)
				return;
			var item = Adapter.GetRawItem(e.Position);
			if (ItemClick.CanExecute(item))
				ItemClick.Execute(item);
		}
	}

	/// <summary>Groups are the items of ItemsSource, each group's children the items of the group (an enumerable).</summary>
	public class MvxExpandableListAdapter : MvxAdapter, IExpandableListAdapter
	{
		public MvxExpandableListAdapter(Context context) : base(context)
		{
		}

		public MvxExpandableListAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
		{
		}

		protected MvxExpandableListAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public int GroupTemplateId { get; set; }

		public int GroupCount => Count;

		public virtual object GetRawGroup(int groupPosition) => GetRawItem(groupPosition);

		public virtual object GetRawItem(int groupPosition, int position) => ((IEnumerable)GetRawGroup(groupPosition)).ElementAt(position);

		public virtual int GetChildrenCount(int groupPosition) => (GetRawGroup(groupPosition) as IEnumerable).Count();

		public Java.Lang.Object GetGroup(int groupPosition) => new MvxJavaContainer(GetRawGroup(groupPosition));

		public Java.Lang.Object GetChild(int groupPosition, int childPosition) => new MvxJavaContainer(GetRawItem(groupPosition, childPosition));

		public long GetGroupId(int groupPosition) => groupPosition;

		public long GetChildId(int groupPosition, int childPosition) => childPosition;

		public virtual View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
			=> GetBindableView(convertView, GetRawGroup(groupPosition), parent, GroupTemplateId);

		public virtual View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
			=> GetBindableView(convertView, GetRawItem(groupPosition, childPosition), parent, ItemTemplateId);

		public virtual bool IsChildSelectable(int groupPosition, int childPosition) => true;

		public virtual void OnGroupExpanded(int groupPosition)
		{
		}

		public virtual void OnGroupCollapsed(int groupPosition)
		{
		}
	}

	public class MvxExpandableListView : ExpandableListView
	{
		public MvxExpandableListView(Context context, IAttributeSet attrs) : this(context, attrs, new MvxExpandableListAdapter(context))
		{
		}

		public MvxExpandableListView(Context context, IAttributeSet attrs, MvxExpandableListAdapter adapter) : base(context, attrs)
		{
			adapter.ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
			adapter.GroupTemplateId = MvxAttributeHelpers.ReadGroupItemTemplateId(context, attrs);
			SetAdapter(adapter);
			ChildClick += OnChildClick;
		}

		protected MvxExpandableListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public MvxExpandableListAdapter ThisAdapter => ExpandableListAdapter as MvxExpandableListAdapter;

		public IEnumerable ItemsSource
		{
			get => ThisAdapter?.ItemsSource;
			set => ThisAdapter.ItemsSource = value;
		}

		/// <summary>Runs with the tapped child item.</summary>
		public new ICommand ItemClick { get; set; }

		void OnChildClick(object sender, ChildClickEventArgs e)
		{
			var adapter = ThisAdapter;
			if (ItemClick == null || adapter == null)
				return;
			var item = adapter.GetRawItem(e.GroupPosition, e.ChildPosition);
			if (!ItemClick.CanExecute(item))
				return;
			ItemClick.Execute(item);
			e.Handled = true;
		}
	}

	/// <summary>
	/// A spinner over a bound ItemsSource; SelectedItem is the chosen item (two-way through SelectedItemChanged), kept
	/// selected when the items change.
	/// </summary>
	public class MvxSpinner : Spinner
	{
		object wantedItem;

		public MvxSpinner(Context context, IAttributeSet attrs) : this(context, attrs, new MvxAdapter(context))
		{
		}

		public MvxSpinner(Context context, IAttributeSet attrs, IMvxAdapter adapter) : base(context, attrs)
		{
			adapter.ItemTemplateId = MvxAttributeHelpers.ReadListItemTemplateId(context, attrs);
			adapter.DropDownItemTemplateId = MvxAttributeHelpers.ReadDropDownListItemTemplateId(context, attrs);
			Adapter = adapter;
			adapter.RegisterDataSetObserver(new ItemsObserver(this));
			ItemSelected += OnItemSelected;
		}

		protected MvxSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public new IMvxAdapter Adapter
		{
			get => base.Adapter as IMvxAdapter;
			set => base.Adapter = value;
		}

		public IEnumerable ItemsSource
		{
			get => Adapter.ItemsSource;
			set => Adapter.ItemsSource = value;
		}

		public new object SelectedItem
		{
			get => SelectedItemPosition >= 0 && SelectedItemPosition < Adapter.Count ? Adapter.GetRawItem(SelectedItemPosition) : null;
			set
			{
				wantedItem = value;
				Select(value);
			}
		}

		void Select(object item)
		{
			var position = item == null || Adapter.ItemsSource == null ? InvalidPosition : Adapter.GetPosition(item);
			if (position != SelectedItemPosition)
				SetSelection(position);
		}

		public event EventHandler SelectedItemChanged;

		void OnItemSelected(object sender, ItemSelectedEventArgs e)
		{
			wantedItem = SelectedItem;
			SelectedItemChanged?.Invoke(this, EventArgs.Empty);
		}

		sealed class ItemsObserver : Android.Database.DataSetObserver
		{
			readonly MvxSpinner spinner;

			public ItemsObserver(MvxSpinner spinner)
			{
				this.spinner = spinner;
			}

			public override void OnChanged() => spinner.Select(spinner.wantedItem);
		}
	}
}
