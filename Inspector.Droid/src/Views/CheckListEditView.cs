/*
 * Android screen that lists a view model's task rows in a drag list, with tap to edit, long press
 * to delete and a toolbar action to add a task. All wiring happens in OnViewModelSet, once the
 * view model is available, because the rows and commands come from it. The contextMenu field is
 * shared between the long-press handler, which sets it, and the delete callback, which reads and
 * finishes it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Inspector.Core.ViewModels;
using Inspector.Droid.Views.Controls;
using Inspector.Droid.Views.Controls.DragList;
using Inspector.Droid.Views.MvvmCrossBackwardCompatibility;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Droid.Platform;
using RadioButton = Android.Support.V7.Widget.AppCompatRadioButton;
using Android.Support.V7.Widget;
using Android.Support.V7.View;
using static Android.Support.V7.View.ActionMode;
using InterfaceCallback = Android.Support.V7.View.ActionMode.ICallback;
using Android.OS;
using Android.Support.V7.App;
using Android.Runtime;
using Java.Interop;
using com.refractored.fab;
using static Android.Views.View;
using MvvmCross.Platform.WeakSubscription;
using MvvmCross.Droid.Support.V4;
using Activity = Android.App.Activity;

namespace Inspector.Droid.Views {
    /// <summary>
    /// ParentActivity gives up-navigation its target, and SingleTop reuses an instance already on
    /// top of the stack instead of stacking a new one.
    /// </summary>
    [Activity(ParentActivity = typeof(AuditEditView), LaunchMode = LaunchMode.SingleTop, WindowSoftInputMode = SoftInput.AdjustPan, Label = "CheckListEditView")]
    public sealed class CheckListEditView : InspectorMvxAppCompactActivity<CheckListEditViewModel> {
        /// <summary>
        /// Current contextual action bar, replaced on each long press and closed by the delete
        /// callback.
        /// </summary>
        private Android.Support.V7.View.ActionMode contextMenu;

        protected override void OnViewModelSet() {
            base.OnViewModelSet();
            SetContentView(Resource.Layout.IM4U_CheckListEditView);

            // The toolbar must become the support action bar before SupportActionBar is used
            // below.
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.Toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);

            SupportActionBar.Title = Inspector.Core.Resources.Block;

            MvxDragListView list = FindViewById<MvxDragListView>(Resource.Id.drag_list_view);
            list.SetupLinerList(this);
            // The drag list gets the activity's binding context so row layouts can bind to row
            // models.
            list.MvxDragListContext.BindingContext = (BindingContext as IMvxAndroidBindingContext);

            CheckListEditListAdapter listAdapter = new CheckListEditListAdapter(list.MvxDragListContext, ViewModel);
            // Rows of type TaskTemplateRowModel are inflated from this layout.
            listAdapter.ItemsTemplateId.Add(typeof(TaskTemplateRowModel), Resource.Layout.IM4U_TaskTemplateRowModel);
            listAdapter.ItemsSource = ViewModel.Rows;
            list.SetAdapter(listAdapter, true);

            // A tap forwards the tapped row model to the view model's edit command.
            list.MvxDragListContext.ItemClick = new MvxCommand<TaskTemplateRowModel>(model => ViewModel.EditTaskCommand.Execute(model));
            list.MvxDragListContext.ItemLongClick = new MvxCommand<TaskTemplateRowModel>(model => {
                // The delete callback captures the model of this long press, so it deletes the row
                // that was pressed.
                contextMenu = StartSupportActionMode(new BaseContextMenu(Resource.Menu.IM4U_MenuTaskEditContext
                                                        , Resource.Id.delete_task, () => {
                                                            // With no action mode stored, the delete is skipped.
                                                            if (contextMenu == null) {
                                                                return;
                                                            }

                                                            model.DeleteCommand.Execute();
                                                            // The contextual bar is closed after the row is
                                                            // deleted.
                                                            contextMenu.Finish();
                                                        }));
            });
        }

        public override bool OnCreateOptionsMenu(IMenu menu) {
            MenuInflater.Inflate(Resource.Menu.IM4U_MenuCheckListEdit, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item) {
            // The create-task item runs the add command and returns true to consume the event,
            // while other items go to the base implementation.
            if (item.ItemId == Resource.Id.action_create_task) {
                ViewModel.AddNewTaskCommand.Execute();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
