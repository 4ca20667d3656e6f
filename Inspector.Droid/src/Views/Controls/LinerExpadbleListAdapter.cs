using System.Linq;

using Android.Content;
using Android.Views;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;

namespace Inspector.Droid.Views.Controls
{
    /// <summary>
    ///     <see cref="MvxExpandableListAdapter"/> implementation which is based on another <see cref="MvxExpandableListAdapter"/>,
    ///     and adds some usefull properties.
    /// </summary>
    /// <typeparam name="TGroup">Group item type</typeparam>
    /// <typeparam name="TChild">Child item type</typeparam>
    public class LinerExpadbleListAdapter<TGroup, TChild> : MvxExpandableListAdapter
    {
        #region constructors

        /// <summary>
        ///     Initializes a new instance of <see cref="LinerExpadbleListAdapter{TGroup, TChild}"/> class.
        /// </summary>
        /// <param name="context">Android context.</param>
        public LinerExpadbleListAdapter(Context context)
            : base(context)
        {
        }

        /// <summary>
        ///     Initializes a new instance of <see cref="LinerExpadbleListAdapter{TGroup, TChild}"/> class.
        /// </summary>
        /// <param name="context">Android context.</param>
        /// <param name="bindingContext">MvxBind context.</param>
        public LinerExpadbleListAdapter(Context context, IMvxAndroidBindingContext bindingContext)
            : base(context, bindingContext)
        {
        }

        /// <summary>
        /// JNI constructor used by the runtime when it wraps an existing Java instance.
        /// </summary>
        public LinerExpadbleListAdapter(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        #endregion constructors

        /// <summary>
        ///     Returns the data object associated with the specified position in the <see cref="MvxExpandableListAdapter.ItemsSource"/>
        ///     list of items, most likely in ListView/ExpandableListView derived classes.
        /// </summary>
        /// <param name="groupPosition">Position of the group in the overall item source.</param>
        /// <param name="position">Position of the item within the group's sublist.</param>
        /// <returns>The raw item.</returns>
        public override object GetRawItem(int groupPosition, int position)
        {
            // ItemsSource is one flat sequence in which each TGroup is followed by its TChild
            // items. Children are found by skipping past the group by reference and then indexing;
            // for [G0, a, b, G1, c], group 1 position 0 gives c. If the group is missing,
            // ElementAt throws.
            var group = GetRawGroup(groupPosition);
            return ItemsSource.OfType<object>()
                              .SkipWhile(i => i != group)
                              .Skip(1)
                              .ElementAt(position);
        }

        /// <summary>
        ///     Returns the data object associated with the specified group in the <see cref="MvxExpandableListAdapter.ItemsSource"/>
        ///     list of items.
        /// </summary>
        /// <param name="groupPosition">Position of the group.</param>
        /// <returns>The raw group item.</returns>
        public override object GetRawGroup(int groupPosition)
        {
            // Counts only TGroup items, so child entries never shift group indices.
            return ItemsSource.OfType<TGroup>().ElementAt(groupPosition);
        }

        /// <summary>
        ///     Gets the number of children items within a group.
        /// </summary>
        /// <param name="groupPosition">Position of the group.</param>
        /// <returns>Count of child items within the group.</returns>
        public override int GetChildrenCount(int groupPosition)
        {
            if (ItemsSource == null)
            {
                return 0;
            }

            var group = GetRawGroup(groupPosition);
            // Counts the run of TChild right after the group and stops at the next group; for [G0,
            // a, b, G1, c] group 0 gives 2.
            return ItemsSource.OfType<object>()
                              .SkipWhile(i => i != group)
                              .Skip(1)
                              .ToList()
                              .TakeWhile(i => i is TChild)
                              .Count();
        }

        /// <summary>
        ///     Gets the indicator determining how many groups are in the <see cref="MvxExpandableListAdapter.ItemsSource"/>
        ///     list of items.
        /// </summary>
        /// <value>The total amount of groups within the items source.</value>
        public override int Count
        {
            get
            {
                if (ItemsSource == null)
                {
                    return 0;
                }

                return ItemsSource.OfType<TGroup>().Count();
            }
        }

        /// <summary>
        ///     Gets the group view.
        /// </summary>
        /// <param name="groupPosition">Group position.</param>
        /// <param name="isExpanded">Indicator if group is expanded.</param>
        /// <param name="convertView">Android view.</param>
        /// <param name="parent">Parent view.</param>
        /// <returns>Android <see cref="View"/> instance.</returns>
        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            var view = base.GetGroupView(groupPosition, isExpanded, convertView, parent);

            if (view != null)
            {
                var groupImageView = view.FindViewById<BaseImageView>(Resource.Id.group_indicator_image_view);

                if (groupImageView != null)
                {
                    // A new command is set on every bind, but BaseImageView attaches its click
                    // handler only once, so the latest command, holding this call's isExpanded and
                    // position, is the one that runs.
                    groupImageView.ClickCommand = new MvvmCross.Core.ViewModels.MvxCommand(() =>
                    {
                        // Collapse and expand work only when the parent is the MVVM expandable
                        // list.
                        if (!(parent is MvxExpandableListView expListView))
                        {
                            return;
                        }

                        if (isExpanded)
                        {
                            expListView.CollapseGroup(groupPosition);
                        }
                        else
                        {
                            expListView.ExpandGroup(groupPosition);
                        }
                    });

                    var image = isExpanded ? Resource.Drawable.baseline_expand_less_24 : Resource.Drawable.baseline_expand_more_24;

                    // The != compares Java object references, so a fresh Integer never equals the
                    // stored tag and the image resource is set again on every bind.
                    if (groupImageView.Tag == null || groupImageView.Tag != new Java.Lang.Integer(image))
                    {
                        groupImageView.SetImageResource(image);
                        groupImageView.Tag = new Java.Lang.Integer(image);
                    }
                }
            }

            return view;
        }
    }
}
