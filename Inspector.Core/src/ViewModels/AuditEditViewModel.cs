/*
 * Keeps an editable, flat list of one audit's checklists and their tasks in sync with the entity
 * store, and writes user edits back to it. Init loads the audit and Start copies its name and
 * description and builds Rows. After that, UpdateRows rebuilds Rows whenever the checklist or task
 * observables emit, except while a drag is in progress. BeginReorder and EndReorder turn the
 * dragged row order back into Order and CheckListId values and save them. ViewPaused saves the
 * edited name and description.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MvvmCross.Core.ViewModels;
using Common.Collections;
using Common.Extentions;
using Common.Interfaces;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using JetBrains.Annotations;

namespace Inspector.Core.ViewModels
{
    public class AuditEditViewModel : BaseViewModel
    {
        #region Fields

        private readonly IEntityService entityService;
        private readonly IBusinessLogicService businessLogicService;
        private readonly IPopUpController popUpController;
        /// <summary>
        /// Loaded in Init. Its Id limits which checklists UpdateRows shows, and ViewPaused writes
        /// Name and Description back into it.
        /// </summary>
        private AuditTemplate editableAudit;
        private string name;
        private string description;

        /// <summary>
        /// Set by BeginReorder and cleared by EndReorder. While it is true, UpdateRows returns at
        /// once.
        /// </summary>
        private bool inReorderMode;

        /// <summary>
        /// Flat list in display order: each checklist row is followed directly by the rows of its
        /// active tasks.
        /// </summary>
        protected ObservableCollection<BaseAuditEditRowModel> rows;

        /// <summary>
        /// The row captured by BeginReorder. Its type decides whether EndReorder renumbers
        /// checklists or tasks.
        /// </summary>
        protected BaseAuditEditRowModel orderedItem;

        /// <summary>
        /// Serialises UpdateRows runs, since either subscription can start one.
        /// </summary>
        private readonly object lockForUpdate = new object();

        #endregion

        #region Constructors
        public AuditEditViewModel([NotNull]IEntityService entityService,
                                         [NotNull]IBusinessLogicService businessLogicService,
                                         [NotNull]IPopUpController popUpController)
        {
            this.entityService = entityService;
            this.businessLogicService = businessLogicService;
            this.popUpController = popUpController;

            AddNewCheckListCommand = new MvxCommand(AddNewCheckList);
            EditCheckListCommand = new MvxCommand<AuditEditCheckListRowModel>(EditCheckList);
            EditTaskCommand = new MvxCommand<AuditEditTaskRowModel>(EditTask);
            EditAuditToRoleBindingsCommand = new MvxCommand(EditAuditToRoleBindings);

            rows = new ObservableCollection<BaseAuditEditRowModel>();

            // Any emission about checklist or task templates triggers a full reconciliation of
            // Rows; the subscriptions are registered through AddDisposable.
            AddDisposable(entityService
                .GetEntitiesObservable<CheckListTemplate>()
                .Subscribe(_ => UpdateRows()));

            AddDisposable(entityService
                .GetEntitiesObservable<TaskTemplate>()
                .Subscribe(_ => UpdateRows()));
        }

        #region IMvxViewModel implementation

        /// <summary>
        /// Must run before Start, because Start and UpdateRows both read editableAudit.
        /// </summary>
        [UsedImplicitly]
        public void Init(Guid auditId)
        {
            editableAudit = entityService.Get<AuditTemplate>(auditId);
        }

        public override void Start()
        {
            Name = editableAudit.Name;
            Description = editableAudit.Description;

            UpdateRows();
        }
        #endregion
        #endregion

        #region Properties

        public ObservableCollection<BaseAuditEditRowModel> Rows
        {
            get { return rows; }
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

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                RaisePropertyChanged(() => Description);
            }
        }

        /// <summary>
        /// Read-only, with no change notification; only BeginReorder and EndReorder change the
        /// backing field.
        /// </summary>
        public bool InReorderMode
        {
            get { return inReorderMode; }
        }

        #endregion

        #region Commands

        public MvxCommand AddNewCheckListCommand { get; private set; }

        public MvxCommand<AuditEditCheckListRowModel> EditCheckListCommand { get; private set; }

        public MvxCommand<AuditEditTaskRowModel> EditTaskCommand { get; private set; }

        public MvxCommand EditAuditToRoleBindingsCommand { get; private set; }

        #endregion

        #region Other public methods
        /// <summary>
        /// Records the row being dragged and switches off live updates until EndReorder.
        /// </summary>
        public virtual void BeginReorder(int sourceRow)
        {
            if (Rows.Count < sourceRow)
                return;

            inReorderMode = true;

            orderedItem = null;
            orderedItem = Rows[sourceRow];
        }

        public void EndReorder(bool changed = true)
        {
            // A cancelled drag, or one with no captured row, only leaves reorder mode; no Order
            // values change.
            if (orderedItem == null || !changed)
            {
                inReorderMode = false;
                return;
            }

            // Dragging a checklist renumbers all checklists in their current row order and ignores
            // tasks.
            var checkListRow = orderedItem as AuditEditCheckListRowModel;
            if (checkListRow != null)
            {
                // For example, rows [B, t1, A] give B.Order = 0 and A.Order = 1.
                var order = 0;
                var checkLists = Rows.OfType<AuditEditCheckListRowModel>()
                    .Select(r => r.Template)
                    .ToList();
                checkLists.ForEach(c => c.Order = order++);

                // The flag is cleared before saving, so an UpdateRows run caused by the save is
                // not skipped by the early return.
                inReorderMode = false;
                entityService.Save(checkLists, true);

                return;
            }

            // Dragging a task renumbers every task: Order restarts at 0 after each checklist row,
            // and each task is assigned to the checklist row above it, so a task dropped under
            // another checklist moves to that checklist. A task dropped above the first checklist
            // row goes to the top of that first checklist.
            var taskOrder = 0;
            var tasks = new List<TaskTemplate>();
            CheckListTemplate checkList = Rows.OfType<AuditEditCheckListRowModel>().FirstOrDefault()?.Template;


            foreach (var row in Rows)
            {
                checkListRow = row as AuditEditCheckListRowModel;

                if (checkListRow != null)
                {
                    if (checkList != checkListRow.Template)
                    {
                        taskOrder = 0;
                    }
                    checkList = checkListRow.Template;
                    continue;
                }

                // Every row that is not a checklist row is cast to a task row here.
                var taskRow = (AuditEditTaskRowModel)row;
                var task = taskRow.Template;
                task.Order = taskOrder++;
                task.CheckListId = checkList.Id;

                tasks.Add(task);
            }

            // As in the checklist branch, reorder mode ends before the save so that follow-up
            // updates are processed.
            inReorderMode = false;
            entityService.Save(tasks, true);
        }

        #endregion

        #region Event Handler

        /// <summary>
        /// Rows is not changed here; the new checklist shows up only when UpdateRows runs after the
        /// checklist observable emits.
        /// </summary>
        private void AddNewCheckList()
        {
            CheckListTemplate newCheckListTemplate = businessLogicService.GetNewCheckList(editableAudit);
            entityService.Save(newCheckListTemplate, true);
        }

        /// <summary>
        /// Opens the checklist editor, passing the template's Id as checkListId.
        /// </summary>
        protected void EditCheckList([NotNull] AuditEditCheckListRowModel checkListRow)
        {
            if (checkListRow == null) throw new ArgumentNullException("checkListRow");

            ShowViewModel<CheckListEditViewModel>(new { checkListId = checkListRow.Template.Id });
        }

        protected void EditTask([NotNull] AuditEditTaskRowModel taskRow)
        {
            if (taskRow == null) throw new ArgumentNullException("taskRow");

            ShowViewModel<TaskEditViewModel>(new { taskId = taskRow.Template.Id });
        }

        /// <summary>
        /// Opens the role-binding editor for the audit being edited.
        /// </summary>
        private void EditAuditToRoleBindings()
        {
            ShowViewModel<AuditToRoleBindingsViewModel>(new {auditId = editableAudit.Id});
        }

        /// <summary>
        /// Refuses to delete a checklist that still has any non-deleted task and shows an alert
        /// instead; otherwise the business logic service performs the delete.
        /// </summary>
        protected void DeleteCheckList([NotNull] AuditEditCheckListRowModel checkListRow)
        {
            var checkListToDelete = checkListRow.Template;

            if (entityService.GetAll<TaskTemplate>(t => t.CheckListId == checkListToDelete.Id && !t.Deleted)
                .Any())
            {
                popUpController.ShowOkAlert(Resources.CantDeleteBlockWithChecks);
                return;
            }

            businessLogicService.DeleteCheckList(checkListToDelete);
        }

        /// <summary>
        /// Tasks are deleted without the dependency check used for checklists.
        /// </summary>
        protected void DeleteTask([NotNull] AuditEditTaskRowModel taskRow)
        {
            businessLogicService.DeleteTask(taskRow.Template);
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Reconciles Rows with the store in place instead of clearing it, so existing row models
        /// are kept, updated and moved. Cursor i marks the next position that must hold the
        /// expected row.
        /// </summary>
        private void UpdateRows()
        {
            if (inReorderMode)
                return;

            lock (lockForUpdate)
            {
                // Maps each non-deleted checklist of this audit to its non-deleted tasks.
                var checkListTaskPairs = entityService.GetAll<CheckListTemplate>(c => c.AuditTemplateId == editableAudit.Id && !c.Deleted)
                                                          .ToArray()
                                                          .ToDictionary(c => c, GetActiveTasks)
                                                          .ToList();

                var i = 0;

                // Example: Rows is [A, t1, B], with A.Order = 1 and B.Order = 0. B moves to index
                // 0, giving i = 1. A is already at 1, so it is updated and i becomes 2. t1 is at
                // 2, so i becomes 3 and nothing is trimmed.
                foreach (var checkListWithTasks in checkListTaskPairs.OrderBy(pair => pair.Key.Order))
                {
                    // Checklist rows are matched with Equals on the template, while task rows
                    // below are matched by Id.
                    var checkListRow = Rows.OfType<AuditEditCheckListRowModel>().SingleOrDefault(c => c.Template.Equals(checkListWithTasks.Key));

                    if (checkListRow == null)
                    {
                        // A checklist without a row gets fresh rows for itself and every one of
                        // its tasks, inserted at the cursor.
                        Rows.Insert(i++, CreateAuditEditCheckListRowModel(checkListWithTasks.Key));

                        foreach (var task in checkListWithTasks.Value.OrderBy(t => t.Order))
                            Rows.Insert(i++, CreateAuditEditTaskRowModel(task));
                    }
                    else
                    {
                        // An existing row away from the cursor is moved there before it is
                        // updated, so the order follows checklist Order.
                        var checkListRowIndex = Rows.Index(checkListRow);

                        if (checkListRowIndex == i)
                        {
                            checkListRow.Update(checkListWithTasks.Key);
                            i++;
                        }
                        else
                        {
                            Rows.Move(checkListRowIndex, i++);
                            checkListRow.Update(checkListWithTasks.Key);
                        }

                        foreach (var task in checkListWithTasks.Value.OrderBy(t => t.Order))
                        {
                            // The search covers all of Rows, so a task whose CheckListId changed
                            // is moved under its new checklist instead of being recreated.
                            var taskRow = Rows.OfType<AuditEditTaskRowModel>().SingleOrDefault(t => t.Template.Id == task.Id);

                            if (taskRow == null)
                                Rows.Insert(i++, CreateAuditEditTaskRowModel(task));
                            else if (Rows.IndexOf(taskRow) == i)
                            {
                                taskRow.Update(task);
                                i++;
                            }
                            else
                            {
                                Rows.Move(Rows.IndexOf(taskRow), i++);
                                taskRow.Update(task);
                            }
                        }
                    }
                }
                // Any rows past the cursor belong to checklists or tasks that are no longer
                // active, so the trailing rows are removed.
                if (Rows.Count > i)
                    Rows.Remove(Rows.Skip(i).ToList());
            }
        }

        /// <summary>
        /// Used as the value selector when building the checklist-to-tasks map in UpdateRows.
        /// </summary>
        private List<TaskTemplate> GetActiveTasks(CheckListTemplate c)
        {
            return entityService.GetAll<TaskTemplate>(t => t.CheckListId == c.Id && !t.Deleted);
        }

        /// <summary>
        /// Virtual so that subclasses can supply their own row types. Each row receives this view
        /// model's delete handler.
        /// </summary>
        protected virtual AuditEditCheckListRowModel CreateAuditEditCheckListRowModel(
            [NotNull]CheckListTemplate template)
        {
            return new AuditEditCheckListRowModel(template, DeleteCheckList);
        }

        protected virtual AuditEditTaskRowModel CreateAuditEditTaskRowModel([NotNull]TaskTemplate template)
        {
            return new AuditEditTaskRowModel(template, DeleteTask);
        }
        #endregion

        #region BaseViewModel overrides
        /// <summary>
        /// Saves the edits when the view pauses, unless Name is blank. In that case nothing is
        /// written, Description included.
        /// </summary>
        public override void ViewPaused()
        {
            base.ViewPaused();

            if (Name.IsNullOrWhiteSpace())
                return;

            editableAudit.Name = Name;
            editableAudit.Description = Description;
            entityService.Save(editableAudit, true);
        }
        #endregion
    }
}
