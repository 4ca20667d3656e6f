using System.Collections.Generic;
using Inspector.Core.ViewModels;
using MvvmCross.Core.ViewModels;

namespace Inspector.Droid.Views.Controls.DragList
{
    /// <summary>
    ///     Task rows of a checklist; a row dragged by its handle is moved in the view model's rows, which
    ///     then saves the new task order.
    /// </summary>
    public sealed class CheckListEditListAdapter : MvxDragItemAdapter<TaskTemplateRowModel>
    {
        private readonly CheckListEditViewModel viewModel;

        public CheckListEditListAdapter(MvxDragListContext dragListContext, CheckListEditViewModel viewModel)
            : base(Resource.Id.drag_handle, false, dragListContext)
        {
            this.viewModel = viewModel;

            dragListContext.ItemDragStartedCommand = new MvxCommand<int>(position => viewModel.BeginReorder());
            dragListContext.ItemDragEndedCommand = new MvxCommand<KeyValuePair<int, int>>(OnItemDragEnded);
        }

        private void OnItemDragEnded(KeyValuePair<int, int> positions)
        {
            // The drop has moved the row in the adapter's list; the view model's rows follow unless
            // they are that very list.
            if (!ReferenceEquals(ItemList, viewModel.Rows) && positions.Key != positions.Value)
            {
                viewModel.Rows.Move(positions.Key, positions.Value);
            }

            viewModel.EndReorder();
        }
    }
}
