/*
 * Drives the screen that either starts a new audit from a template or reopens an existing
 * processed audit, with the inspected object picked from a list. Init loads the template, the
 * optional existing audit and the optional scheduled task. It then builds the picker list from an
 * empty option plus the current user's work places, sorted by display text, and chooses the first
 * selection. On an existing audit, changing the selection saves it at once. StartAudit creates or
 * updates the audit, links a scheduled task if there is one, and opens the processing screen. Init
 * must run before any property that reads existingAudit or scheduledTask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Collections;
using Common.Extentions;
using Common.Interfaces;
using JetBrains.Annotations;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.File;
using MvvmCross.Plugins.PictureChooser;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using Inspector.Core.ViewModels.AuditProcessing;

namespace Inspector.Core.ViewModels
{
    public sealed class StartAuditViewModel : BaseViewModel
    {
        private readonly IEntityService entityService;
        private readonly IAppSessionService appSessionService;
        private readonly IBusinessLogicService businessLogicService;
        private readonly IPopUpController popUpController;

        private string auditName;
        /// <summary>
        /// The list instance is never replaced. Init only changes its contents, so bindings keep
        /// the same reference.
        /// </summary>
        private readonly List<InspectObjectItemSelectorModel> availableInspectObjectsSelectorModels =
            new List<InspectObjectItemSelectorModel>();
        private InspectObjectItemSelectorModel selectedInspectObjectSelectorModel;

        private DateTime auditStartTime;
        private AuditTemplate auditTemplate;
        private ProcessedAudit existingAudit;
        private ScheduledTask scheduledTask;

        [UsedImplicitly]
        public StartAuditViewModel(
            IAppSessionService appSessionService, 
            IEntityService entityService, 
            IBusinessLogicService businessLogicService,
            IPopUpController popUpController)
        {
            this.appSessionService = appSessionService;
            this.entityService = entityService;
            this.businessLogicService = businessLogicService;
            this.popUpController = popUpController;

            StartAuditCommand = new MvxCommand(StartAudit);
        }

        public MvxCommand StartAuditCommand { get; }

        public List<InspectObjectItemSelectorModel> AvailableInspectObjectsSelectorModels {
            get { return availableInspectObjectsSelectorModels; }
        }

        public InspectObjectItemSelectorModel SelectedInspectObjectSelectorModel {
            get { return selectedInspectObjectSelectorModel; }
            // The setter saves first and notifies second, so listeners only see a selection that
            // has already been saved. During Init it is set to the existing audit's own object,
            // and SaveAuditIfNeeded then finds the ids equal and does not save.
            set {
                selectedInspectObjectSelectorModel = value;
                SaveAuditIfNeeded();
                RaisePropertyChanged(() => SelectedInspectObjectSelectorModel);
            }
        }

        public string AuditName { get { return auditName; } }
        public DateTime AuditStartTime { get { return auditStartTime; } }
        public string InspectorName { get; set; }
        public bool IsEditExistingAudit { get {return existingAudit != null;} }
        /// <summary>
        /// A new audit is always editable by the current user. For an existing audit the business
        /// logic service decides.
        /// </summary>
        public bool CurrentUserCanEditAudit { get {
            if (existingAudit == null)
                return true;
            return businessLogicService.CurrentUserCanEditAudit(existingAudit); 
        } }

        /// <summary>
        /// Three cases: a new audit gives the start text, an existing audit the user cannot edit
        /// gives the view text, and an editable existing audit gives the edit text.
        /// </summary>
        public string StartAuditButtonText {
            get {
                if (!IsEditExistingAudit)
                    return Resources.StartChecklist;
                if (!CurrentUserCanEditAudit)
                    return Resources.ViewChecklist;
                return Resources.EditChecklist;
            }
        }

        /// <summary>
        /// The picker is locked when the user cannot edit, or when a scheduled task already names
        /// an object. This holds even for a new audit.
        /// </summary>
        public bool CanChangeInspectObject {
            get { return CurrentUserCanEditAudit && (scheduledTask.IsNullOrDefault() ||
                         !scheduledTask.SelectedInspectObjectId.HasValue); }
        } 

        [UsedImplicitly]
        public void Init(Guid auditTemplateId, Guid existingAuditId, Guid scheduledId)
        {
            // Guid.Empty in existingAuditId or scheduledId means there is no such entity, and the
            // field stays null.
            auditTemplate = entityService.Get<AuditTemplate>(auditTemplateId);
            existingAudit = existingAuditId == Guid.Empty 
                ? null 
                : entityService.Get<ProcessedAudit>(existingAuditId);
            scheduledTask = scheduledId == Guid.Empty
                ? null
                : entityService.Get<ScheduledTask>(scheduledId);
            // A new audit shows the current user as inspector. An existing audit shows the
            // employee stored on it.
            InspectorName = existingAudit.IsNullOrDefault()
                ? appSessionService.User.Name
                : entityService.Get<Employee>(existingAudit.InspectorId).Name;
            var inspectObjects = businessLogicService.GetEmployeeWorkPlaces(appSessionService.User);
            var definedEmptyOption = InspectObjectItemSelectorModel.Empty;
            // The empty option always goes first, before the sorted work places.
            AvailableInspectObjectsSelectorModels.Add(definedEmptyOption);
            AvailableInspectObjectsSelectorModels.AddRange(
                inspectObjects
                    .Select(o => new InspectObjectItemSelectorModel(o))
                    .OrderBy(i => i.StringView));
            if (!existingAudit.IsNullOrDefault()) {
                auditName = existingAudit.Name;
                auditStartTime = existingAudit.StartTime;
                var selectedInspectObject = entityService.Get<InspectObject>(existingAudit.SelectedInspectObjectId);
                // If the audit's object is not among the user's work places, a model for it is
                // added at the end of the list so the picker can still show it.
                if (!inspectObjects.Contains(selectedInspectObject)) {
                    SelectedInspectObjectSelectorModel = new InspectObjectItemSelectorModel(selectedInspectObject);
                    AvailableInspectObjectsSelectorModels.Add(SelectedInspectObjectSelectorModel);
                } else {
                    // Single throws unless exactly one model matches. The null check skips the
                    // empty option, whose InspectObject is not compared.
                    SelectedInspectObjectSelectorModel = AvailableInspectObjectsSelectorModels.Single(m =>
                        !m.InspectObject.IsNullOrDefault() && m.InspectObject.Equals(selectedInspectObject));
                }
            } else {
                // A new audit takes its name from the template and its start time from the device
                // clock.
                auditName = auditTemplate.Name;
                auditStartTime = DateTime.Now;
                // Simple sheduled logic
                if (!scheduledTask.IsNullOrDefault() && scheduledTask.SelectedInspectObjectId != null) {
                    var selectedInspectObject = entityService.Get<InspectObject>(scheduledTask.SelectedInspectObjectId.Value);
                    // A scheduled task with a preset object empties the whole list, the empty
                    // option included, and leaves only that object. The picker then has a single
                    // choice.
                    AvailableInspectObjectsSelectorModels.RemoveRange(0, AvailableInspectObjectsSelectorModels.Count);
                    AvailableInspectObjectsSelectorModels.Add(new InspectObjectItemSelectorModel(selectedInspectObject));
                    SelectedInspectObjectSelectorModel = AvailableInspectObjectsSelectorModels.Single(m =>
                        !m.InspectObject.IsNullOrDefault() && m.InspectObject.Equals(selectedInspectObject));
                } else {
                    // With exactly one work place the list is [Empty, A], so A is selected. With
                    // zero or two or more work places the empty option stays selected and the user
                    // must choose.
                    SelectedInspectObjectSelectorModel = inspectObjects.Count == 1
                        // Select first initialized inspect object
                        ? AvailableInspectObjectsSelectorModels.First(o => !o.IsEmpty)
                        // Select predefined empty option
                        : definedEmptyOption;
                }
            }
            // This runs after the selection is chosen. It passes the final list through
            // SetIndexForDuplicates and writes the result back into the same list instance.
            AvailableInspectObjectsSelectorModels.Set(BindablePickerRow.SetIndexForDuplicates(AvailableInspectObjectsSelectorModels)
                .ToList());
        }

        private void StartAudit()
        {
            // An empty selection shows an alert, and nothing is saved or opened.
            if (SelectedInspectObjectSelectorModel.IsEmpty) {
                popUpController.ShowOkAlert(Resources.InspectedObjectNotSet);
                return;
            }

            if (!existingAudit.IsNullOrDefault()) {
                existingAudit.SelectedInspectObjectId = SelectedInspectObjectSelectorModel.InspectObject.Id;
                entityService.Save(existingAudit);
            } else {
                // The new audit is built with all the template's tasks. It is then stored in
                // existingAudit, so a second press updates this audit instead of creating another.
                var processedAudit = businessLogicService.GenerateProcessedAuditWithAllTasks(auditTemplate);
                processedAudit.SelectedInspectObjectId = SelectedInspectObjectSelectorModel.InspectObject.Id;
                entityService.Save(processedAudit);
                existingAudit = processedAudit;
                if (!scheduledTask.IsNullOrDefault()) {
                    // The scheduled task is read again by id before it is changed, so the edits
                    // apply to the stored entity. It is then assigned to the current user, linked
                    // to the new audit and marked in progress.
                    scheduledTask = entityService.Get<ScheduledTask>(scheduledTask.Id);
                    scheduledTask.AssigneeId = appSessionService.User.Id;
                    scheduledTask.SelectedInspectObjectId = existingAudit.SelectedInspectObjectId;
                    scheduledTask.ProcessedAuditId = existingAudit.Id;
                    scheduledTask.Status = ScheduledTaskStatus.InProgress;
                    entityService.Save(scheduledTask);
                }
            }

            // Both branches arrive here with existingAudit set, so its id is always available for
            // navigation.
            ShowViewModel<ProrcessingAuditViewModel>(new {processedAuditId = existingAudit.Id});
        }

        private void SaveAuditIfNeeded()
        {
            // A save happens only when all three hold: an audit exists, an object is selected, and
            // the stored object id differs from the selected one.
            if (!existingAudit.IsNullOrDefault() && !SelectedInspectObjectSelectorModel.IsEmpty &&
                existingAudit.SelectedInspectObjectId != SelectedInspectObjectSelectorModel.InspectObject.Id) {
                existingAudit.SelectedInspectObjectId = SelectedInspectObjectSelectorModel.InspectObject.Id;
                entityService.Save(existingAudit);
            }
        }
    }
}
