/*
 * Drives step-by-step processing of one stored audit, one checklist page at a time. Init loads the
 * audit's non-deleted checklists that have at least one non-deleted task, wraps each in a
 * checklist view model and selects the first page without going through the CurrentCheckList
 * setter. The back, forward and fast-move commands all change the page through that setter. The
 * setter first saves the page being left and may copy its inspector to later pages, then refreshes
 * the button texts and the header. Going back from the first page closes the view, and going
 * forward from the last page validates every page before the result report opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Collections;
using Common.EntitiesInfrastructure.Entities;
using Common.Interfaces;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using JetBrains.Annotations;
using MvvmCross.Core.ViewModels;

namespace Inspector.Core.ViewModels.AuditProcessing
{

    public class ProrcessingAuditViewModel : BaseViewModel
    {
        readonly IBusinessLogicService _businessLogicService;
        protected readonly IEntityService entityService;

        protected readonly IPopUpController popUpController;
        protected readonly IImagesController imagesController;

        /// <summary>
        /// Selected page. Only Init assigns this field directly; everything else uses
        /// CurrentCheckList so that saving and label refreshes run.
        /// </summary>
        ProrcessingCheckListViewModel currentCheckList;
        string currentHeaderName;
        string previousCheckListButtonText;
        string nextCheckListButtonText;
        ProcessedAudit processedAudit;

        [UsedImplicitly]
        public ProrcessingAuditViewModel(IEntityService entityService, IPopUpController popUpController, IImagesController imagesController, IBusinessLogicService businessLogicService)
        {
            this.entityService = entityService;
            this.popUpController = popUpController;
            _businessLogicService = businessLogicService;
            this.imagesController = imagesController;

            PreviousCheckListCommand = new MvxCommand(PreviousCheckList);
            NextCheckListCommand = new MvxCommand(NextCheckList);
            FastMoveCommand = new MvxCommand(ShowFastMoveSelector);
        }

        public MvxCommand PreviousCheckListCommand { get; }
        public MvxCommand NextCheckListCommand { get; }
        public MvxCommand FastMoveCommand { get; }


        public List<ProrcessingCheckListViewModel> ProrcessingCheckListViewModels => _prorcessingCheckListViewModels;

        private readonly List<ProrcessingCheckListViewModel> _prorcessingCheckListViewModels = new List<ProrcessingCheckListViewModel>();

        public ProrcessingCheckListViewModel CurrentCheckList 
        {
            get { return currentCheckList; }
            set
            {
                // OnCurrentCheckListChanging reads the outgoing page, so the field must still hold
                // the old value here. As written it always returns true, so the assignment always
                // happens.
                if (!OnCurrentCheckListChanging(value))
                    return;
                currentCheckList = value;
                OnCurrentCheckListChanged();
                RaisePropertyChanged(() => CurrentCheckList);
            }
        }

        public string CurrentHeaderName 
        { get { return currentHeaderName; }
            private set
            {
                currentHeaderName = value;
                RaisePropertyChanged(() => CurrentHeaderName);
            } 
        }

        public string PreviousCheckListButtonText
        {
            get { return previousCheckListButtonText; }
            private set
            {
                previousCheckListButtonText = value;
                RaisePropertyChanged(() => PreviousCheckListButtonText);
            }
        }

        public string NextCheckListButtonText 
        {
            get { return nextCheckListButtonText; }
            private set
            {
                nextCheckListButtonText = value;
                RaisePropertyChanged(() => NextCheckListButtonText);
            }
        }

        [UsedImplicitly]
        public virtual void Init(Guid processedAuditId)
        {
            processedAudit = entityService.Get<ProcessedAudit>(processedAuditId);
            var availableEmployes = _businessLogicService.GetEmplyeesWorkedAtObject(processedAudit.SelectedInspectObjectId);
	        var allExecutionTasksBindedToAudit = _businessLogicService.GetAllBindedToAuditExecutionTasks(processedAuditId);
          
            

            // Checklists are sorted by Order and paired with their tasks, which are also sorted by
            // Order. Pairs whose task sequence is empty are dropped, so a checklist without tasks
            // never gets a page.
            var checkListsWithTasks = entityService.GetAll<ProcessedCheckList>(c => c.ProcessedAuditId == processedAudit.Id && !c.Deleted)
                .OrderBy(c => c.Order)
                .ToDictionary(c => c, c => entityService.GetAll<ProcessedTask>(t => t.ProcessedCheckListId == c.Id && !t.Deleted).OrderBy(t => t.Order))
                .Where(p => p.Value.Any())
                .ToList();

			// True when the audit name contains any of three fixed substrings. Every page model
			// receives it, and it stops the first page's inspector from being copied onward when
			// that page is left.
			verifableCanBeEmpty = processedAudit.Name.Contains("درجة الحرارة") || // arab
							   processedAudit.Name.Contains("temperat") || // eng
							   processedAudit.Name.Contains("температу"); // rus

			var canEditAudit = _businessLogicService.CurrentUserCanEditAudit(processedAudit);

            ProrcessingCheckListViewModels.AddRange(checkListsWithTasks.Select(pair => CreateNewProrcessingCheckListViewModel(pair.Key, pair.Value, availableEmployes, canEditAudit, allExecutionTasksBindedToAudit, verifableCanBeEmpty)));

            // First throws when no checklist has tasks. The field is set directly because the
            // setter would call SaveIfNeeded on a still-null current page.
            currentCheckList = ProrcessingCheckListViewModels.First();
            UpdateLabelsText();
        }

        /// <summary>
        /// Being protected virtual, this lets a derived view model build its own page type while
        /// Init keeps the loading logic.
        /// </summary>
        protected virtual ProrcessingCheckListViewModel CreateNewProrcessingCheckListViewModel(ProcessedCheckList processedCheckList, IOrderedEnumerable<ProcessedTask> tasksFromCheckList, IReadOnlyCollection<Employee> availableEmployes, bool canEditAudit, IReadOnlyCollection<ExecutionTask> allExecutionTasksBindedToAudit, bool verifCanBeEmpty)
	    {
			return new ProrcessingCheckListViewModel(entityService, popUpController, imagesController, processedCheckList, tasksFromCheckList, availableEmployes, canEditAudit, allExecutionTasksBindedToAudit, verifCanBeEmpty);
		}

        bool verifableCanBeEmpty;


        private void UpdateLabelsText()
        {
            // Every label is derived from the current page's position, so a page must already be
            // selected.
            if (CurrentCheckList == null)
                throw new NullReferenceException("CurrentCheckList");

            PreviousCheckListButtonText = GetPreviousCheckListButtonText(CurrentCheckList);
            NextCheckListButtonText = GetNextCheckListButtonText(CurrentCheckList);
            CurrentHeaderName = GetCheckListHeaderName(CurrentCheckList);
        }

        protected string GetNextCheckListButtonText([NotNull] ProrcessingCheckListViewModel checkList)
        {
        

            if (checkList == null)
                throw new ArgumentNullException("checkList");

            // Example with 3 pages: index 1 gives the format filled with 3, the next page's
            // 1-based number. Index 2 is the last page, so the text becomes the audit result
            // label.
            var currentIndex = ProrcessingCheckListViewModels.IndexOf(checkList);
            return currentIndex == ProrcessingCheckListViewModels.Count - 1 
                ? Resources.AuditResult 
                : string.Format(Resources.GoToNextCheckListFormat, currentIndex + 2);
        }

        protected string GetPreviousCheckListButtonText([NotNull] ProrcessingCheckListViewModel checkList)
        {
        


            if (checkList == null)
                throw new ArgumentNullException("checkList");

            // Example: index 2 gives the format filled with 2, the previous page's 1-based number.
            // Index 0 offers the way back to the audit start.
            var currentIndex = ProrcessingCheckListViewModels.IndexOf(checkList);
            return currentIndex == 0
                ? Resources.GoToAuditStart
                : string.Format(Resources.GoToPreviousCheckListFormat, currentIndex);
        }

        protected string GetCheckListHeaderName([NotNull] ProrcessingCheckListViewModel checkList)
        {
        

            if (checkList == null)
                throw new ArgumentNullException("checkList");

            var currentIndex = ProrcessingCheckListViewModels.IndexOf(checkList);
            // Example: the second of three pages named Safety shows "Safety (2/3)".
            return $"{checkList.ProcessedCheckList.Name} ({currentIndex + 1}/{ProrcessingCheckListViewModels.Count})";
        }

        void ShowFastMoveSelector()
        {
            int index = 0;
            // The captured counter increases once per page, so the keys 0..n-1 match list
            // positions. The callback relies on this to look the page up by index.
            var items = ProrcessingCheckListViewModels.ToDictionary(c => index++, c => c.ProcessedCheckList.Name);
            popUpController.ShowListDialog(Resources.FastPassage, items, (i => 
            {
                var checkList = ProrcessingCheckListViewModels.GetByIndex<ProrcessingCheckListViewModel>(i);
                // Picking the page already shown does nothing, so no save or label refresh runs.
                if (CurrentCheckList == checkList)
                    return;
                CurrentCheckList = checkList;
            }));
        }

        protected virtual void PreviousCheckList()
        {

            if (CurrentCheckList == null)
                throw new NullReferenceException("CurrentCheckList");

            var currentIndex = ProrcessingCheckListViewModels.IndexOf(CurrentCheckList);
            // On the first page, the back command leaves the audit instead of moving. The page is
            // saved after Close is requested.
            if (currentIndex == 0)
            {
                Close(this);
                CurrentCheckList.SaveIfNeeded();
			    return;
            }
        
            CurrentCheckList = ProrcessingCheckListViewModels.GetByIndex<ProrcessingCheckListViewModel>(currentIndex - 1);
        }

        protected virtual void NextCheckList()
        {
            var currentIndex = ProrcessingCheckListViewModels.IndexOf(CurrentCheckList);
            var count = ProrcessingCheckListViewModels.Count;

            // On the last page, forward means finishing: the page is saved before validation so
            // that the latest input is checked.
            if (currentIndex == count - 1)
            {
                CurrentCheckList.SaveIfNeeded();
                
                foreach (var checkListModel in ProrcessingCheckListViewModels)
                {
                    // Only the first page that returns an error is reported, and the loop returns
                    // after raising the alert.
                    var validationError = checkListModel.GetValidationError();
                    if (validationError == null)
                        continue;

                    popUpController.ShowAlertWithAction(validationError, Resources.GoToBlock, Resources.Cancel,
                        result =>
                        {
                            // The jump happens only when the user confirms and the failing page is
                            // not already shown. The jump goes through the setter, so the page
                            // being left is saved.
                            if (result && CurrentCheckList != checkListModel)
                                CurrentCheckList = checkListModel;
                        });
                    return;
                }

                // Reached only when every page passes validation. The audit id is passed in an
                // anonymous object whose property name is the parameter key.
                ShowViewModel<AuditResultReportViewModel>(new { processedAuditId = processedAudit.Id });
                return;
            }
            
            // Middle pages simply advance by one, and the setter handles saving and labels.
            CurrentCheckList = ProrcessingCheckListViewModels.GetByIndex<ProrcessingCheckListViewModel>(currentIndex + 1);
        }

        bool OnCurrentCheckListChanging([NotNull] ProrcessingCheckListViewModel newValue)
        {
            if (newValue == null)
                throw new ArgumentNullException("newValue");

            // Applies only when leaving the first page with a non-empty inspector selection and
            // the audit is not of the can-be-empty kind. The selected employee is then offered to
            // every later page, and each page decides through SetDefaultInspectorIfNeeded.
            if (ProrcessingCheckListViewModels.IndexOf(CurrentCheckList) == 0 &&
                CurrentCheckList.VerifiableSelectorModel != null &&
                !CurrentCheckList.VerifiableSelectorModel.IsEmpty && !verifableCanBeEmpty)
            {
                    ProrcessingCheckListViewModels
                        .Skip(1)
                        .ForEach(c => c.SetDefaultInspectorIfNeeded(CurrentCheckList.VerifiableSelectorModel.Employee));
                
            }


            // The outgoing page is always saved before the switch, whatever the target is.
            CurrentCheckList.SaveIfNeeded();
            return true;
        }

        void OnCurrentCheckListChanged()
        {
            // Labels are recomputed after the field holds the new page, because they depend on its
            // index.
            UpdateLabelsText();
        }
    }
}
