using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Inspector.Droid.Views.Controls
{
    /// <summary>
    ///     Auto-complete field that picks one row of a bound <see cref="ItemsSource"/>; a row shows as its
    ///     ToString text and a pick is reported through <see cref="SelectedItemChanged"/>.
    /// </summary>
    public class BaseAppCompatAutoCompleteTextView : AppCompatAutoCompleteTextView
    {
        private List<object> items = new List<object>();
        private object selectedItem;

        public BaseAppCompatAutoCompleteTextView(Context context) : base(context)
        {
            Init();
        }

        public BaseAppCompatAutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public BaseAppCompatAutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        ///     Raised with the row the user picked from the drop-down.
        /// </summary>
        public event Action<object> SelectedItemChanged;

        /// <summary>
        ///     The rows offered in the drop-down. A copy is kept, so later changes of the source are not seen.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get => items;
            set
            {
                items = value?.Cast<object>().ToList() ?? new List<object>();
                SetAdapter(new RowsAdapter(Context, items));
            }
        }

        /// <summary>
        ///     The picked row; setting it shows its text without raising <see cref="SelectedItemChanged"/>.
        /// </summary>
        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                selectedItem = value;
                Text = value?.ToString() ?? string.Empty;
            }
        }

        private void Init()
        {
            // The whole list drops down on a tap, with nothing typed yet.
            Threshold = 0;
            ItemClick += OnItemClick;
        }

        private void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (e.Position < 0 || e.Position >= items.Count)
            {
                return;
            }

            selectedItem = items[e.Position];
            SelectedItemChanged?.Invoke(selectedItem);
        }

        /// <summary>
        ///     Lists the rows as plain text lines.
        /// </summary>
        private sealed class RowsAdapter : BaseAdapter
        {
            private readonly Context context;
            private readonly List<object> rows;

            public RowsAdapter(Context context, List<object> rows)
            {
                this.context = context;
                this.rows = rows;
            }

            public override int Count => rows.Count;

            public override Java.Lang.Object GetItem(int position) => rows[position]?.ToString() ?? string.Empty;

            public override long GetItemId(int position) => position;

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                var view = convertView as TextView ?? new TextView(context);
                view.Text = rows[position]?.ToString() ?? string.Empty;
                return view;
            }
        }
    }
}
