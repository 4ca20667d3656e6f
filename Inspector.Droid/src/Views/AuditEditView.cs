/*
 * Edits an audit template's rows. OnViewModelSet sets up the toolbar and a drag list whose adapter
 * picks a layout for each row model type and reads ViewModel.Rows. A tap sends checklist rows to
 * EditCheckListCommand and all other rows to EditTaskCommand. A long press opens a contextual
 * action mode whose delete item runs that row's DeleteCommand.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Inspector.Core.ViewModels;
using Inspector.Droid.Views.Controls;
using Inspector.Droid.Views.Controls.DragList;
using Inspector.Droid.Views.MvvmCrossBackwardCompatibility;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;

namespace Inspector.Droid.Views
{
	/// <summary>
	/// Audit template editor: name, description and a drag list of checklists with their tasks. A
	/// tap edits the row, a long press offers to delete it.
	/// </summary>
	[Activity(ParentActivity = typeof(MainMenuView), LaunchMode = LaunchMode.SingleTop, WindowSoftInputMode = SoftInput.AdjustPan, Label = "AuditEditView")]
	public sealed class AuditEditView
		: InspectorMvxAppCompactActivity<AuditEditViewModel>
	{
		/// <summary>
		/// Set by the long-press handler. The delete callback reads it to finish the action mode
		/// after deleting, and returns without deleting while it is null.
		/// </summary>
		private Android.Support.V7.View.ActionMode contextMenu;

		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();
			SetContentView(Resource.Layout.AuditEditView);

			var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
			SetSupportActionBar(toolbar);
			SupportActionBar.SetDisplayHomeAsUpEnabled(true);
			SupportActionBar.SetDisplayShowHomeEnabled(true);
			SupportActionBar.Title = Inspector.Core.Resources.EditChecklist;

			MvxDragListView list = FindViewById<MvxDragListView>(Resource.Id.drag_list_view);
			// SetupLinerList runs first, and the binding context is assigned before the adapter is
			// built from MvxDragListContext.
			list.SetupLinerList(this);
			list.MvxDragListContext.BindingContext = (BindingContext as IMvxAndroidBindingContext);

			// Checklist and task rows have their own templates.
			var listAdapter = new AuditEditListAdapter(list.MvxDragListContext, ViewModel);
			listAdapter.ItemsTemplateId.Add(typeof(AuditEditCheckListRowModel), Resource.Layout.AuditEditCheckListRowModel);
			listAdapter.ItemsTemplateId.Add(typeof(AuditEditTaskRowModel), Resource.Layout.AuditEditTaskRowModel);
			listAdapter.ItemsSource = ViewModel.Rows;
			list.SetAdapter(listAdapter, true);

			list.MvxDragListContext.ItemClick = new MvxCommand<BaseAuditEditRowModel>(row =>
			{
				if (row is AuditEditCheckListRowModel checkListRow)
				{
					ViewModel.EditCheckListCommand.Execute(checkListRow);
				}
				else
				{
					// Any row that is not a checklist row is cast to a task row, so a third row
					// model type would throw InvalidCastException here.
					ViewModel.EditTaskCommand.Execute((AuditEditTaskRowModel)row);
				}
			});
			list.MvxDragListContext.ItemLongClick = new MvxCommand<BaseAuditEditRowModel>(row =>
			{
				// The delete callback runs only after the user picks the item. By then
				// StartSupportActionMode has returned and this field holds the mode.
				contextMenu = StartSupportActionMode(new BaseContextMenu(Resource.Menu.MenuAuditEditContext, Resource.Id.delete_row, () =>
				{
					if (contextMenu == null)
					{
						return;
					}

					row.DeleteCommand.Execute();
					contextMenu.Finish();
				}));
			});
		}

		public override bool OnCreateOptionsMenu(IMenu menu)
		{
			MenuInflater.Inflate(Resource.Menu.MenuAuditEdit, menu);
			return base.OnCreateOptionsMenu(menu);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// The two menu actions go straight to view model commands, and the up button closes
			// the screen without a command.
			if (item.ItemId == Resource.Id.action_create_checklist)
			{
				ViewModel.AddNewCheckListCommand.Execute();
				return true;
			}

			if (item.ItemId == Resource.Id.action_role_bindings)
			{
				ViewModel.EditAuditToRoleBindingsCommand.Execute();
				return true;
			}

			if (item.ItemId == global::Android.Resource.Id.Home)
			{
				Finish();
				return true;
			}

			return base.OnOptionsItemSelected(item);
		}
	}
}
