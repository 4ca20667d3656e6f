/*
 * Edits one checklist template: its name, its RequireVerifiable flag and the ordered list of its
 * task templates. Init loads the checklist by id, and Start copies its fields into bindable
 * properties and builds Rows. Any TaskTemplate change reported by the entity service re-runs
 * UpdateRows, which merges the current non-deleted tasks into Rows in place. Adding and deleting
 * tasks only write entities, and Rows follows through that subscription. Drag reordering is
 * bracketed by BeginReorder and EndReorder. Name and flag are written back on ViewPaused.
 */
namespace Inspector.Core.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Common;
    using Common.Collections;
    using Common.Extentions;
    using Common.Interfaces;
    using Entities;
    using Interfaces;
    using JetBrains.Annotations;
    using MvvmCross.Core.ViewModels;

    public class CheckListEditViewModel : BaseViewModel
    {
        protected readonly IEntityService entityService;
        private readonly IBusinessLogicService businessLogicService;
        private readonly IPopUpController _popUpController;
        private CheckListTemplate editableCheckList;
        private string name;
        private bool requireVerifiable;
        /// <summary>
        /// While true, UpdateRows returns at once, so change notifications cannot reshuffle Rows
        /// under a drag in progress; only EndReorder clears it.
        /// </summary>
        private bool inReorderMode;

        [UsedImplicitly]
        public CheckListEditViewModel(IEntityService entityService, IBusinessLogicService businessLogicService,
            IPopUpController popUpController)
        {
            this.entityService = entityService;
            this.businessLogicService = businessLogicService;
            _popUpController = popUpController;
            rows = new ObservableCollection<TaskTemplateRowModel>();

            AddNewTaskCommand = new MvxCommand(AddNewTask);
            EditTaskCommand = new MvxCommand<TaskTemplateRowModel>(EditTask);

            // Reacts to changes of any TaskTemplate, including ones of other checklists, by
            // re-merging this checklist's rows; AddDisposable ties the subscription's lifetime to
            // this view model.
            AddDisposable(entityService.GetEntitiesObservable<TaskTemplate>().Subscribe(t => UpdateRows()));
        }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public bool RequireVerifiable
        {
            get { return requireVerifiable; }
            set
            {
                requireVerifiable = value;
                RaisePropertyChanged(() => RequireVerifiable);
            }
        }

        protected ObservableCollection<TaskTemplateRowModel> rows;
        public ObservableCollection<TaskTemplateRowModel> Rows
        {
            get { return rows; }
        }

        public MvxCommand AddNewTaskCommand { get; }

        public MvxCommand<TaskTemplateRowModel> EditTaskCommand { get; }

        /// <summary>
        /// Must run before Start, which dereferences editableCheckList and would throw if no
        /// checklist was loaded.
        /// </summary>
        [UsedImplicitly]
        public void Init(Guid checkListId)
        {
            editableCheckList = entityService.Get<CheckListTemplate>(checkListId);
        }

        public override void Start()
        {
            Name = editableCheckList.Name;
            RequireVerifiable = editableCheckList.RequireVerifiable;
            UpdateRows();
        }

        protected void EditTask([NotNull] TaskTemplateRowModel taskRow)
        {
            if (taskRow == null)
                throw new ArgumentNullException("taskRow");
            // MvvmCross matches the anonymous property name taskId to the parameter of the target
            // view model's Init, so renaming either side breaks the navigation.
            ShowViewModel<TaskEditViewModel>(new { taskId = taskRow.Template.Id });
        }

        public void BeginReorder()
        {
            inReorderMode = true;
        }

        /// <summary>
        /// Renumbers Order from the current visual order of Rows, e.g. rows A,B,C after dragging C
        /// to the top become C=0, A=1, B=2, and saves them all in one call. The flag is cleared
        /// before saving so notifications from that save are no longer ignored.
        /// </summary>
        public void EndReorder()
        {
            var index = 0;
            var changed = new List<TaskTemplate>();
            foreach (var row in Rows)
            {
                var task = row.Template;
                task.Order = index++;
                changed.Add(task);
            }
            inReorderMode = false;
            entityService.Save(changed);
        }

        /// <summary>
        /// Reconciles Rows with the stored tasks instead of rebuilding, so existing row objects
        /// keep their identity. index is the next target position: an unknown task is inserted
        /// there, a known one is moved there if needed and refreshed. Rows left past index belong
        /// to tasks no longer returned. Example: Rows [A,B,C], query [B,C]: B moves 1→0, C moves
        /// 2→1, index ends at 2, and A, now last, is removed.
        /// </summary>
        private void UpdateRows()
        {
            if (inReorderMode)
                return;

            var index = 0;
            foreach (var task in entityService.GetAll<TaskTemplate>(t => !t.Deleted && t.CheckListId == editableCheckList.Id).OrderBy(t => t.Order))
            {
                // SingleOrDefault throws if two rows share a template id; the merge keeps at most
                // one row per template.
                var row = Rows.SingleOrDefault(r => r.Template.Id == task.Id);
                if (row == null)
                    Rows.Insert(index++, CreateCheckListEditRowModel(task));
                else
                {
                    var currentIndex = Rows.IndexOf(row);
                    if (currentIndex == index)
                    {
                        row.Update(task);
                        ++index;
                    }
                    else
                    {
                        Rows.Move(currentIndex, index++);
                        row.Update(task);
                    }
                }
            }

            if (Rows.Count > index)
                Rows.Remove(Rows.Skip(index).ToList());
        }

        /// <summary>
        /// Overridable so derived view models can supply their own row type; each row gets
        /// DeleteTask as its delete callback.
        /// </summary>
        protected virtual TaskTemplateRowModel CreateCheckListEditRowModel([NotNull] TaskTemplate task)
        {
            return new TaskTemplateRowModel(task, DeleteTask);
        }

        /// <summary>
        /// Rows is not touched here; the row disappears only when UpdateRows sees the task no
        /// longer returned.
        /// </summary>
        protected void DeleteTask([NotNull] TaskTemplateRowModel row)
        {
            businessLogicService.DeleteTask(row.Template);
        }

        /// <summary>
        /// Offers four task types keyed by their int value, which the callback casts back to
        /// TaskType. The saved template's row appears through the TaskTemplate subscription rather
        /// than here.
        /// </summary>
        private void AddNewTask()
        {
            _popUpController.ShowListDialog(Resources.SelectTaskTypeToAdd,
                new System.Collections.Generic.Dictionary<int, string>()
                {
                    { (int)TaskType.Question,Resources.QuestionTaskType},
                    {(int)TaskType.TextSingleLine,Resources.SingleLineTextType},
                    {(int)TaskType.TextMultipleLine,Resources.TextTaskType},
                    {(int)TaskType.Mark,Resources.MarkTaskType},
                },
                (selected) =>
                {
                    var taskType = (TaskType)selected;
                    var template = businessLogicService.GetNewTaskTemplate(editableCheckList, taskType);
                    entityService.Save(template);
                });
        }

        /// <summary>
        /// A blank name skips the whole write-back, so a RequireVerifiable change is lost too; task
        /// order is saved separately by EndReorder.
        /// </summary>
        public override void ViewPaused()
        {
            base.ViewPaused();
            if (Name.IsNullOrWhiteSpace())
                return;
            editableCheckList.Name = Name;
            editableCheckList.RequireVerifiable = RequireVerifiable;
            entityService.Save(editableCheckList);
        }
    }
}
