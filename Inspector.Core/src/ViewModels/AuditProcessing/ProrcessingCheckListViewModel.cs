/*
 * View model for filling in one processed checklist during an audit. The constructor builds a
 * picker list headed by an Empty entry, selects the stored verifier through Update, and wraps each
 * ordered task in a row model paired with its execution task. GetValidationError checks the
 * verifier, then required answers, then required photos. SaveIfNeeded writes the chosen verifier
 * back only when the checklist requires one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.Collections;
using Common.Extentions;
using Common.Interfaces;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using JetBrains.Annotations;
using MvvmCross.Core.ViewModels;

namespace Inspector.Core.ViewModels.AuditProcessing
{
    [UsedImplicitly]
    public class ProrcessingCheckListViewModel : BaseViewModel
    {
        public const string CurrentProrcessingCheckListViewModelId = "CurrentProrcessingCheckListViewModelId";

        private readonly IEntityService _entityService;
        private readonly IPopUpController _popUpController;
        /// <summary>
        /// Employees offered by the caller; Update checks the stored verifier against this set to
        /// decide whether to append it to the picker.
        /// </summary>
        private readonly IReadOnlyCollection<Employee> _availableEmployes;

        private ProcessedCheckList _processedCheckList;
        private EmployeeItemSelectorModel _verifiableSelectorModel;
        /// <summary>
        /// When true, GetValidationError accepts a missing verifier even if the checklist requires
        /// one; SaveIfNeeded then stores null.
        /// </summary>
        private readonly bool verifableCanBeEmpty;

        private readonly List<EmployeeItemSelectorModel> _availableEmployesSelectorModels = new List<EmployeeItemSelectorModel>();
        private readonly List<ProcessedTaskRowModel> _rows = new List<ProcessedTaskRowModel>();

        public ProrcessingCheckListViewModel(
            IEntityService entityService, 
            IPopUpController popUpController,
            IImagesController imagesController,
            ProcessedCheckList processedCheckList, 
            IOrderedEnumerable<ProcessedTask> tasksFromCheckList,
            IReadOnlyCollection<Employee> availableEmployes,
            bool canEditAudit,
            IReadOnlyCollection<ExecutionTask> allExecutionTasksBindedToAudit,
            bool verifableCanBeEmpty)
        {
            _entityService = entityService;
            _processedCheckList = processedCheckList;
            _availableEmployes = availableEmployes;
            _popUpController = popUpController;
            CanEditAudit = canEditAudit;
            this.verifableCanBeEmpty = verifableCanBeEmpty;

            // Empty goes in before the employees so the picker's first entry means no verifier.
            _availableEmployesSelectorModels.Add(EmployeeItemSelectorModel.Empty);
            _availableEmployesSelectorModels.AddRange(availableEmployes.Select(e => new EmployeeItemSelectorModel(e)));
            // Update must run after the list is filled, because it searches the list with Single
            // and may append to it.
            Update(processedCheckList);

            // Each task is paired with the first execution task whose SourceProcessedTaskId equals
            // the task's Id, or with null; the virtual GetTaskRowModel runs before any derived
            // constructor body.
            _rows.AddRange(tasksFromCheckList.Select(t => GetTaskRowModel(t, entityService, popUpController, imagesController, allExecutionTasksBindedToAudit.FirstOrDefault(e => e.SourceProcessedTaskId == t.Id))));
        }

        [UsedImplicitly]
        public bool CanEditAudit { get; }

        public ProcessedCheckList ProcessedCheckList => _processedCheckList;

        [UsedImplicitly]
        public List<ProcessedTaskRowModel> Rows => _rows;

        [UsedImplicitly]
        public List<EmployeeItemSelectorModel> AvailableEmployesSelectorModels => _availableEmployesSelectorModels;

        [UsedImplicitly]
        public EmployeeItemSelectorModel VerifiableSelectorModel
        {
            get { return _verifiableSelectorModel; }
            set
            {
                _verifiableSelectorModel = value;
                RaisePropertyChanged(() => VerifiableSelectorModel);
            }
        }

        /// <summary>
        /// Loads the verifier employee by VerifiableId and selects the matching picker entry, or
        /// Empty when no id is stored.
        /// </summary>
        private void Update([NotNull] ProcessedCheckList newProcessedCheckList)
        {
            if (_processedCheckList == null)
                throw new ArgumentNullException(nameof(_processedCheckList));

            _processedCheckList = newProcessedCheckList;
            if (ProcessedCheckList.VerifiableId.HasValue)
            {
                var verifiable = _entityService.Get<Employee>(ProcessedCheckList.VerifiableId.Value);
                // A verifier not among the offered employees gets a new entry appended at the end,
                // so the picker can still show the current selection.
                if (!_availableEmployes.Contains(verifiable))
                {
                    VerifiableSelectorModel = new EmployeeItemSelectorModel(verifiable);
                    _availableEmployesSelectorModels.Add(_verifiableSelectorModel);
                }
                else
                {
                    // Single throws unless exactly one entry holds an equal employee.
                    VerifiableSelectorModel = _availableEmployesSelectorModels.Single(c => c.Employee != null && Equals(c.Employee, verifiable));
                }
            }
            else
            {
                VerifiableSelectorModel = EmployeeItemSelectorModel.Empty;
            }

            // Runs after any append, so the list passed to SetIndexForDuplicates includes the
            // appended verifier; its result replaces the list contents.
            _availableEmployesSelectorModels.Set(BindablePickerRow.SetIndexForDuplicates(_availableEmployesSelectorModels).ToList());
        }

        /// <summary>
        /// Returns the first problem found as a message, or null when all checks pass, so callers
        /// get at most one of the three messages.
        /// </summary>
        public string GetValidationError()
        {
            // A required verifier left Empty fails at once, unless verifableCanBeEmpty was passed
            // as true.
            if (ProcessedCheckList.RequireVerifiable && VerifiableSelectorModel.IsEmpty && !this.verifableCanBeEmpty)
                return string.Format(Resources.EmployeeNotSelectedInBlock, ProcessedCheckList.Name);

            // The index is taken before filtering so numbers match row positions. Mark and
            // skippable tasks never count; Question needs a result other than NotSelected, other types a
            // non-blank Answer.
            var tasksWithoutAnswer = Rows.Select(r => r.ProcessedTask).Select((t, i) => new { Task = t, Index = i })
                .Where(p => p.Task.TaskType != TaskType.Mark && !p.Task.CanSkipTask &&
                    ((p.Task.TaskType == TaskType.Question && p.Task.CheckResult == CheckResultType.NotSelected)
                    || (p.Task.TaskType != TaskType.Question && p.Task.Answer.IsNullOrWhiteSpace()))).ToList();

            if (tasksWithoutAnswer.Any())
            {
                var sb = new StringBuilder(string.Format(Resources.RequiredAnswersNotSetInBlock, ProcessedCheckList.Name));
                // Together with the newline before each item, this leaves a blank line after the
                // header; the third row reads 3.'Name'.
                sb.Append(Environment.NewLine);
                tasksWithoutAnswer.ForEach(t => sb.Append($"{Environment.NewLine}{t.Index + 1}.'{t.Task.Name}'"));
                // Messages longer than 300 characters are cut to 300 and get "...", e.g. a
                // 350-character text becomes 303 characters.
                return sb.Length > 300 ? sb.ToString(0, 300) + "..." : sb.ToString();
            }

            // Positions count every row; CheckResult is only read for photo-required rows without
            // photos, and rows marked Skip are excused.
            var tasksWithoutPhoto = Rows.Select((t, i) => new { Task = t, Index = i })
                .Where(p => p.Task.ProcessedTask.RequirePhoto 
                    && p.Task.PhotoPreviewModels.Count == 0
                    && p.Task.ProcessedTask.CheckResult != CheckResultType.Skip).ToList();

            if (tasksWithoutPhoto.Any())
            {
                var sb = new StringBuilder(string.Format(Resources.RequiredPhotosNotSetInBlock, ProcessedCheckList.Name));
                sb.Append(Environment.NewLine);
                tasksWithoutPhoto.ForEach(t => sb.Append($"{Environment.NewLine}{t.Index + 1}.'{t.Task.ProcessedTask.Name}'"));
                return sb.Length > 300 ? sb.ToString(0, 300) + "..." : sb.ToString();
            }


            return null;
        }

        /// <summary>
        /// Selects defaultVerifiable only when nothing is chosen yet and a picker entry matches it
        /// by Id; otherwise the selection is unchanged.
        /// </summary>
        public void SetDefaultInspectorIfNeeded([CanBeNull] Employee defaultVerifiable)
        {
            if (defaultVerifiable == null)
                return;

            if (VerifiableSelectorModel == EmployeeItemSelectorModel.Empty)
            {
                // Empty is excluded before Employee.Id is read; SingleOrDefault returns null when
                // no entry matches and throws if several do.
                var defaultSelectorModel = AvailableEmployesSelectorModels
                    .Where(e => !e.IsEmpty)
                    .SingleOrDefault(e => e.Employee.Id == defaultVerifiable.Id);
                if (defaultSelectorModel != null)
                    VerifiableSelectorModel = defaultSelectorModel;
            } 
        }

        /// <summary>
        /// Writes the selected employee's id, or null for Empty, into VerifiableId and saves the
        /// checklist; checklists without RequireVerifiable are never saved here.
        /// </summary>
        public void SaveIfNeeded()
        {
            if (ProcessedCheckList.RequireVerifiable)
            {
                ProcessedCheckList.VerifiableId = VerifiableSelectorModel.IsEmpty
                    ? (Guid?)null
                    : VerifiableSelectorModel.Employee.Id;
                _entityService.Save(ProcessedCheckList, true);
            }
        }

        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            // Stores the checklist id as text under the class key before the base class saves its
            // own state.
            bundle.Data.Add(CurrentProrcessingCheckListViewModelId, ProcessedCheckList.Id.ToString());
            base.SaveStateToBundle(bundle);
        }

        protected virtual ProcessedTaskRowModel GetTaskRowModel(ProcessedTask processedTask, IEntityService entityService,
            IPopUpController popUpController, IImagesController imagesController, ExecutionTask bindedExecutionTask)
        {
            return new ProcessedTaskRowModel(processedTask, entityService, popUpController, imagesController, bindedExecutionTask);
        }
    }
}
