/*
 * Shows the result summary of one processed audit and lets the user close it, save progress or
 * export its report. Init must run before Start. Init loads the audit by id and decides whether
 * the current user may edit it. Start reads that audit to fill the end time, overall percent,
 * comment and per-checklist rows. The complete command, the export command and pausing the view
 * all save through SaveResult, and only when editing is allowed. Completing also marks the linked
 * scheduled task, then passes the report controller a continuation that opens the main menu.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Collections;
using Common.EntitiesInfrastructure.Entities;
using Common.Interfaces;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using MvvmCross.Core.ViewModels;

namespace Inspector.Core.ViewModels
{
    public sealed class AuditResultReportViewModel : BaseViewModel
    {
        [NotNull] private readonly IEntityService entityService;
        [NotNull] private readonly IBusinessLogicService businessLogicService;
        [NotNull] private readonly ISynchronizationService synchronizationService;
        [NotNull] private readonly IPopUpController popUpController;
        [NotNull] private readonly IReportsController reportsController;
        /// <summary>
        /// One row per checklist, filled in Start and only for checklists that have at least one
        /// task.
        /// </summary>
        [NotNull] private readonly List<CheckListResultRowItem> auditCheckListsResults = new List<CheckListResultRowItem>();
        private string comment;

        [UsedImplicitly]
        public AuditResultReportViewModel([NotNull] IEntityService entityService,
            [NotNull] IBusinessLogicService businessLogicService,
            [NotNull] ISynchronizationService synchronizationService,
            [NotNull] IPopUpController popUpController,
            [NotNull] IReportsController reportsController)
        {
            this.entityService = entityService;
            this.businessLogicService = businessLogicService;
            this.synchronizationService = synchronizationService;
            this.popUpController = popUpController;
            this.reportsController = reportsController;
            CompleteAuditCommand = new MvxCommand(CompelteAudit);
            ExportAuditCommand = new MvxCommand(SendReportOrShowPreview);
            BackCommand = new MvxCommand(() => Close(this));
        }

        public ProcessedAudit ProcessedAudit { get; set; }
        /// <summary>
        /// Set by Init and checked before every save, because SaveResult throws when it is false.
        /// </summary>
        public bool CanEditAudit { private get; set; }

        [NotNull]
        public List<CheckListResultRowItem> AuditCheckListsResults
        {
            get { return auditCheckListsResults; }
        }

        public float TotalPercentComplete { get; private set; }

        /// <summary>
        /// Captured in Start and written to the audit by every save. A completed audit therefore
        /// records the time this screen started, not the moment the complete command ran.
        /// </summary>
        public DateTime EndTime { get; private set; }

        public string Comment
        {
            get { return comment; }
            set
            {
                comment = value;
                RaisePropertyChanged(() => Comment);
            }
        }

        public MvxCommand CompleteAuditCommand { get; }

        public MvxCommand ExportAuditCommand { get; }

        public MvxCommand BackCommand { get; }

        [UsedImplicitly]
        public void Init(Guid processedAuditId)
        {
            ProcessedAudit = entityService.Get<ProcessedAudit>(processedAuditId);
            CanEditAudit = businessLogicService.CurrentUserCanEditAudit(ProcessedAudit);
        }

        public override void Start()
        {
            // A closed audit keeps its stored end time and falls back to now only when none was
            // stored; an open audit shows the current time.
            if (ProcessedAudit.IsClosed)
                EndTime = ProcessedAudit.EndTime ?? DateTime.Now;
            else
                EndTime = DateTime.Now;

            TotalPercentComplete = businessLogicService.CalculateAuditCompletePercent(ProcessedAudit);
            Comment = ProcessedAudit.Comment;
            // Checklists with no tasks are dropped. The rest are ordered by their Order value
            // before their names and completion percents become rows.
            var checkLists = businessLogicService
                .GetProcessedCheckListsWithTasks(ProcessedAudit)
                .Where(p => p.Value.Any())
                .OrderBy(p => p.Key.Order)
                .Select(p => p.Key);
            auditCheckListsResults.AddRange(
                checkLists.Select(
                    c => new CheckListResultRowItem(c.Name, businessLogicService.CalculateCheckListCompletePercent(c))));
        }

        private void CompelteAudit()
        {
            // For users who cannot edit, the command does nothing and shows no message.
            if (CanEditAudit)
            {
                // Only Question tasks count. Other task types with no selected result do not
                // block completion.
                var hasNotReadyTasks =
                    businessLogicService.GetProcessedCheckListsWithTasks(ProcessedAudit)
                        .Select(p => p.Value)
                        .Concat()
                        .Any(
                            c => c.TaskType == TaskType.Question && c.CheckResult == CheckResultType.NotSelected);
                if (hasNotReadyTasks)
                {
                    // A true flag from the alert leaves the audit open; false closes it and sends
                    // the report.
                    popUpController.ShowAlertWithAction(Resources.SomeTasksNotCompleted,
                        Resources.ContinueAudit, Resources.CompleteAudit, continueAuditSelected =>
                        {
                            if (continueAuditSelected)
                                return;

                            SaveResult(completeAudit: true);
                            SendReportIfNeeded();
                        });
                }
                else
                {
                    SaveResult(completeAudit: true);
                    SendReportIfNeeded();
                }
            }
        }

        private void SendReportOrShowPreview()
        {
            // Pending changes are stored without closing the audit before the sync below runs.
            if(CanEditAudit)
                SaveResult();
            popUpController.ShowAlertWithAction(Resources.AuditReport, Resources.AuditReportPreview,
                 Resources.SendAuditReportOnEmail, showPreview =>
                 {
                     // The preview or export happens only after a successful sync; any other
                     // result shows the sync service's error text instead.
                     popUpController.RunWithProgressBar<SyncResultState>(null,
                         Resources.Sync,
                         () => synchronizationService.Sync(),
                         syncResult =>
                         {
                             if (syncResult == SyncResultState.Success)
                             {
                                 if (showPreview)
                                 {
                                     ShowViewModel<WebReportViewModel>(new
                                     {
                                         processedAuditId =
                                             ProcessedAudit.Id
                                     });
                                 }
                                 else
                                 {
                                     reportsController.ExportAudit(ProcessedAudit.Id);
                                 }
                             }
                             else
                             {
                                 popUpController.ShowErrorAlert(synchronizationService.GetCommonSyncErrorText(syncResult));
                             }
                         });
                 });
        }

        /// <summary>
        /// With completeAudit false, only the end time and comment are written. True also closes
        /// the audit and updates its scheduled task.
        /// </summary>
        private void SaveResult(bool completeAudit = false)
        {
            if (!CanEditAudit)
                throw new InvalidOperationException("Can't save ProcessedAudit, current user can't edit audit.");

            if (completeAudit)
                ProcessedAudit.IsClosed = true;

            ProcessedAudit.EndTime = EndTime;
            ProcessedAudit.Comment = Comment;
            entityService.Save(ProcessedAudit);

            if (completeAudit)
            {
                // SingleOrDefault throws if more than one scheduled task points at this audit;
                // when none does, the task update is skipped.
                var scheduledTask = entityService.GetAll<ScheduledTask>()
                    .SingleOrDefault(t => t.ProcessedAuditId == ProcessedAudit.Id);
                if (scheduledTask != null)
                {
                    // A missed task keeps its Missed status but still gets a close date, stored in
                    // UTC.
                    if (scheduledTask.Status != ScheduledTaskStatus.Missed)
                        scheduledTask.Status = ScheduledTaskStatus.Done;
                    scheduledTask.CloseDate = EndTime.ToUniversalTime();
                    entityService.Save(scheduledTask);
                }
            }
        }

        private void SendReportIfNeeded()
        {
            // The report controller is given navigation to the main menu as its continuation.
            reportsController.SendReportByAuditIfNeeded(ProcessedAudit.Id, () => ShowViewModel<MainMenuViewModel>());
        }

        public override void ViewPaused()
        {
            base.ViewPaused();
            // Pausing the view saves progress without closing the audit.
            if (CanEditAudit)
                SaveResult();
        }
    }
}
