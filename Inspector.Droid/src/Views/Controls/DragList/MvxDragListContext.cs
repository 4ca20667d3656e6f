using System;
using System.Collections.Generic;
using System.Windows.Input;
using Android.Content;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;

namespace Inspector.Droid.Views.Controls.DragList
{
    /// <summary>
    ///     <see cref="MvxDragListView"/> context.
    /// </summary>
    public class MvxDragListContext
    {
        /// <summary>
        ///     Android context.
        /// </summary>
        public Context Context { get; set; }

        /// <summary>
        ///     Binding context.
        /// </summary>
        public IMvxAndroidBindingContext BindingContext { get; set; }

        /// <summary>
        ///     Item dragg started <see cref="MvxCommand"/>.
        /// </summary>
        public MvxCommand<int> ItemDragStartedCommand { get; set; }

        /// <summary>
        ///     Item dragg ended <see cref="MvxCommand"/>.
        /// </summary>
        public MvxCommand<KeyValuePair<int, int>> ItemDragEndedCommand { get; set; }

        /// <summary>
        ///     Called once when an item starts being dragged to determine if it is dragable.
        /// </summary>
        public Func<int, bool> CanDragItemAtPosition { get; set; }

        /// <summary>
        ///     This method is called every time a list is scrolling
        ///     to determine if the item can still be dropped where the dragged item is.
        /// </summary>
        public Func<int, bool> CanDropItemAtPosition { get; set; }

        /// <summary>
        ///     List item click command.
        /// </summary>
        public ICommand ItemClick { get; set; }

        /// <summary>
        ///     List item long click command.
        /// </summary>
        public ICommand ItemLongClick { get; set; }
    }
}
