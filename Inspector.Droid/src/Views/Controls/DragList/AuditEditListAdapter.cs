using System.Collections.Generic;
using Inspector.Core.ViewModels;
using MvvmCross.Core.ViewModels;

namespace Inspector.Droid.Views.Controls.DragList
{
    /// <summary>
    ///     Checklist and task rows of an audit; a row dragged by its handle is moved in the view model's
    ///     rows, which then renumbers checklists or tasks.
    /// </summary>
    public sealed class AuditEditListAdapter : MvxDragItemAdapter<BaseAuditEditRowModel>
    {
        private readonly AuditEditViewModel viewModel;

        public AuditEditListAdapter(MvxDragListContext dragListContext, AuditEditViewModel viewModel)
            : base(Resource.Id.drag_handle, false, dragListContext)
        {
            this.viewModel = viewModel;

            dragListContext.ItemDragStartedCommand = new MvxCommand<int>(viewModel.BeginReorder);
            dragListContext.ItemDragEndedCommand = new MvxCommand<KeyValuePair<int, int>>(OnItemDragEnded);
        }

        private void OnItemDragEnded(KeyValuePair<int, int> positions)
        {
            var moved = positions.Key != positions.Value;
            if (!ReferenceEquals(ItemList, viewModel.Rows) && moved)
            {
                viewModel.Rows.Move(positions.Key, positions.Value);
            }

            viewModel.EndReorder(moved);
        }
    }
}
