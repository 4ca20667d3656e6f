/*
 * Builds the grouped audit history list shown to the current user. The constructor restores
 * grouping and date filter from the HistoryPageSettings singleton, subscribes to ProcessedAudit
 * changes and builds the rows once. UpdateViewModel filters report rows to the date window and to
 * the user's own audits unless IsAdminInInspector is set, then emits a header plus its audit rows
 * per group. Changes arriving while the view is paused wait for ViewResume. Changing the grouping
 * only rebuilds, while a new date filter saves settings, wipes local processed history and resyncs
 * before rebuilding.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Common.Collections;
using Common.EntitiesInfrastructure;
using Common.Extentions;
using Common.Interfaces;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using JetBrains.Annotations;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform.Platform;

namespace Inspector.Core.ViewModels
{
    public sealed class HistoryViewModel : BaseSyncableViewModel
    {
        /// <summary>
        /// Exposed through HistoryRows; UpdateViewModel replaces its whole content on each rebuild.
        /// </summary>
        private readonly TrackedCollection<BaseHistoryRowItem> historyRows = new TrackedCollection<BaseHistoryRowItem>();

        [UsedImplicitly]
        public HistoryViewModel([NotNull] IAppSessionService appSessionService, [NotNull] IEntityService entityService,
                                [NotNull] IBusinessLogicService businessLogicService, [NotNull] IPopUpController popUpController,
                                [NotNull] IMvxTrace trace, [NotNull] IDataBaseService dataBaseService,
                                [NotNull] IEntityUpdateEventService entityUpdateEventService, [NotNull] ISynchronizationService synchronizationService,
                                [NotNull] ISyncController syncController, [NotNull] IApplicationSettings applicationSettings)
            : base(syncController, appSessionService, popUpController, synchronizationService, applicationSettings)
        {
            this.entityService = entityService;
            this.businessLogicService = businessLogicService;
            this.popUpController = popUpController;
            this.trace = trace;
            _dataBaseService = dataBaseService;
            _entityUpdateEventService = entityUpdateEventService;
            _synchronizationService = synchronizationService;

            Log("Start init model");
            // Settings persist both enums by name, so renaming a member of either enum stops older
            // stored strings from matching it.
            HistoryPageSettings settings = entityService.GetSingleton<HistoryPageSettings>();
            selectedGroupingType = settings.HistoryPageStateString.ParseEnum<HistoryGroupingType>();
            selectedFilterType = settings.DateStateString.ParseEnum<HistoryFilterByDateType>();
            // The just-parsed values are written straight back, so the singleton is re-saved from
            // the enum names before the first rebuild.
            SaveHistorySettings();
            AddDisposable(entityService.GetEntitiesObservable<ProcessedAudit>().Subscribe(args =>
                                                                                          {
                                                                                              // isNowResume is false until the first ViewResume
                                                                                              // and again after ViewPaused, so changes in those
                                                                                              // periods only raise needUpdate and wait for the
                                                                                              // next resume.
                                                                                              if (isNowResume)
                                                                                              {
                                                                                                  UpdateViewModel();
                                                                                                  return;
                                                                                              }
                                                                                              needUpdate = true;
                                                                                          }));
            PresentMasterCommand = new MvxCommand(PresentMaster);
            ShowProcessedAuditCommand = new MvxCommand<HistoryAuditRowModel>(ShowProcessedAudit);
            ChangeGroupingStateCommand = new MvxCommand(NextGroupingState);
            ShowSelectFilterDialogCommand = new MvxCommand(ShowSelectFilterDialog);

            // The first build happens in the constructor, so a user must already be in the session
            // or UpdateViewModel throws.
            UpdateViewModel();
            Log("Finish init model");
        }

        [NotNull]
        public TrackedCollection<BaseHistoryRowItem> HistoryRows
        {
            get { return historyRows; }
        }

        [NotNull]
        public MvxCommand PresentMasterCommand { get; }

        [NotNull]
        public MvxCommand<HistoryAuditRowModel> ShowProcessedAuditCommand { get; }

        [NotNull]
        public MvxCommand ChangeGroupingStateCommand { get; }

        [NotNull]
        public MvxCommand ShowSelectFilterDialogCommand { get; }

        private void PresentMaster()
        {
            ChangePresentation(new ShowMasterPresentationHint());
        }

        private void ShowProcessedAudit([NotNull] HistoryAuditRowModel row)
        {
            // Opens the existing audit; the anonymous object's property names become navigation
            // parameters, so they have to match what StartAuditViewModel expects.
            ShowViewModel<StartAuditViewModel>(new { auditTemplateId = row.AuditTemplateId, existingAuditId = row.ProcessedAuditId });
        }

        private void NextGroupingState()
        {
            // Cycles ByAudits to ByRestaurants to ByDate and back; a value outside these three is
            // left unchanged, yet it is still saved and the list rebuilt.
            switch (selectedGroupingType)
            {
                case HistoryGroupingType.ByAudits:
                    selectedGroupingType = HistoryGroupingType.ByRestaurants;
                    break;

                case HistoryGroupingType.ByRestaurants:
                    selectedGroupingType = HistoryGroupingType.ByDate;
                    break;

                case HistoryGroupingType.ByDate:
                    selectedGroupingType = HistoryGroupingType.ByAudits;
                    break;
            }

            SaveHistorySettings();
            UpdateViewModel();
        }

        private void ShowSelectFilterDialog()
        {
            // Changing the period needs a sync, so without authorization in this session the
            // dialog is not shown and the unauthorized sync message appears instead.
            if (!_appSessionService.AutorizedInCurrentSession)
            {
                popUpController.ShowErrorAlert(_synchronizationService.GetCommonSyncErrorText(SyncResultState.Unauthorized));
                return;
            }
            // The mapping is inverted into enum value to localized label; the enum values are
            // distinct, so ToDictionary meets no duplicate key, and the chosen key is cast back to
            // the filter.
            popUpController.ShowListDialog(Resources.ChoosePeriod,
                                           dateActionsMapping.ToDictionary(p => (int)p.Value, p => p.Key),
                                           i =>
                                               {
                                                   // Re-picking the current period does nothing, so no
                                                   // history is wiped.
                                                   if (selectedFilterType == (HistoryFilterByDateType)i)
                                                       return;
                                                   // The field changes before the background work so
                                                   // that SaveHistorySettings inside it persists the
                                                   // new period.
                                                   selectedFilterType = (HistoryFilterByDateType)i;
                                                   popUpController.RunWithProgressBar(
                                                                                      text: Resources.DataLoading,
                                                                                      backgroundFunc:
                                                                                          () =>
                                                                                              {
                                                                                                  // Auto sync is held off while settings are saved,
                                                                                                  // local processed audits are deleted and the
                                                                                                  // explicit Sync runs, in that order, so the sync
                                                                                                  // starts from an empty local history after the new
                                                                                                  // period is saved.
                                                                                                  using (_synchronizationService.IsolateFromAutoSync())
                                                                                                  {
                                                                                                      SaveHistorySettings();
                                                                                                      ClearHistory();
                                                                                                      return
                                                                                                          _synchronizationService
                                                                                                              .Sync();
                                                                                                  }
                                                                                              },
                                                                                      onFinished:
                                                                                          syncResult =>
                                                                                              {
                                                                                                  if (syncResult ==
                                                                                                      SyncResultState.Success)
                                                                                                  {
                                                                                                      // Only a successful sync rebuilds the list; on
                                                                                                      // failure the local history stays cleared and only
                                                                                                      // an error text is shown.
                                                                                                      UpdateViewModel();
                                                                                                  }
                                                                                                  else
                                                                                                  {
                                                                                                      popUpController
                                                                                                          .ShowErrorAlert
                                                                                                          (_synchronizationService
                                                                                                               .GetCommonSyncErrorText
                                                                                                               (syncResult));
                                                                                                  }
                                                                                              });
                                               });
        }

        protected override void UpdateViewModel()
        {
            Log("Start update ViewModel");
            // Rows are rebuilt from scratch on each call from the business layer's report rows;
            // nothing from the previous list is reused.
            List<HistoryReportRow> tasks = businessLogicService.GetHistoryReportTasks();
            List<BaseHistoryRowItem> newRows = new List<BaseHistoryRowItem>();
            DateTime now = DateTime.Now;

            Employee currentUser = _appSessionService.User;
            // Filtering by inspector needs the user, so a missing user is treated as a programming
            // error rather than as an empty list.
            if (currentUser == null)
                throw new InvalidOperationException("User must be not null, when show history list view.");

            // A row passes when its StartTime is in the selected window and the user has
            // IsAdminInInspector set or is the row's own inspector.
            List<HistoryReportRow> filteredReportTasks = tasks
                .Where(a => IsValidProcessedAuditForSelectedDate(a, now))
                .Where(a => currentUser.IsAdminInInspector || currentUser.Id == a.InspectorId)
                .ToList();

            switch (selectedGroupingType)
            {
                case HistoryGroupingType.ByAudits:
                    // Sorting by audit name before GroupBy orders groups by their first row's
                    // name, since GroupBy keeps first-appearance order; groups are keyed by
                    // template id, so two templates sharing a name stay separate.
                    filteredReportTasks
                        .OrderBy(row => row.Name)
                        .GroupBy(row => row.AuditTemplateId)
                        .ForEach(group =>
                                 {
                                     // The header shows the group's mean completion rounded to
                                     // CommonConstants.AuditResultDigits places: rows at 40, 60
                                     // and 80 give 60. GroupBy never yields an empty group, so the
                                     // count is never zero.
                                     HistoryGroupRowModel itemGroup = new HistoryGroupRowModel((float)Math.Round(group.Sum(row => row.PercentOfCompletedTasks) / group.Count(), CommonConstants.AuditResultDigits),
                                                                                     group.First()
                                                                                          .AuditTemplateName);
                                     newRows.Add(itemGroup);
                                     // Within a group the newest audit comes first; in this
                                     // grouping the row text is the inspected object name and the
                                     // detail is the start date.
                                     group.OrderByDescending(row => row.StartTime).ForEach(row =>
                                                                                           {
                                                                                               newRows.Add(new HistoryAuditRowModel(row.InspectObjectName, row.StartTime.ToShortDate(Resources.Culture),
                                                                                                                                    row.PercentOfCompletedTasks, row.IsClosed, row.Id, row.AuditTemplateId, ShowProcessedAudit));
                                                                                           });
                                 });
                    break;

                case HistoryGroupingType.ByRestaurants:
                    // Groups follow the inspected objects' names in the same first-appearance way,
                    // keyed by object id.
                    filteredReportTasks
                        .OrderBy(row => row.InspectObjectName)
                        .GroupBy(row => row.InspectObjectId)
                        .ForEach(group =>
                                 {
                                     // The header title comes from the stored InspectObject rather
                                     // than from the rows, so the entity has to be loadable for
                                     // every object id in the report.
                                     InspectObject inspectObject = entityService.Get<InspectObject>(group.Key);
                                     HistoryGroupRowModel itemGroup = new HistoryGroupRowModel((float)Math.Round(group.Sum(row => row.PercentOfCompletedTasks) / group.Count(), CommonConstants.AuditResultDigits),
                                                                                     inspectObject.Name);
                                     newRows.Add(itemGroup);
                                     group.OrderByDescending(row => row.StartTime).ForEach(row =>
                                                                                           {
                                                                                               // Here the row text is the audit name, since the
                                                                                               // group header already names the object.
                                                                                               newRows.Add(new HistoryAuditRowModel(row.Name, row.StartTime.ToShortDate(Resources.Culture), row.PercentOfCompletedTasks,
                                                                                                                                    row.IsClosed, row.Id, row.AuditTemplateId, ShowProcessedAudit));
                                                                                           });
                                 });
                    break;

                case HistoryGroupingType.ByDate:
                    // Sorting newest first before grouping by calendar date puts the most recent
                    // day's group at the top.
                    filteredReportTasks
                        .OrderByDescending(row => row.StartTime)
                        .GroupBy(row => row.StartTime.Date)
                        .ForEach(group =>
                                 {
                                     HistoryGroupRowModel itemGroup = new HistoryGroupRowModel((float)Math.Round(group.Sum(row => row.PercentOfCompletedTasks) / group.Count(), CommonConstants.AuditResultDigits),
                                                                                     group.Key.ToShortDate(Resources.Culture));
                                     newRows.Add(itemGroup);
                                     group.OrderByDescending(row => row.StartTime).ForEach(row =>
                                                                                           {
                                                                                               // Rows under a date show the object name and the
                                                                                               // audit name, since the date is already in the
                                                                                               // header.
                                                                                               newRows.Add(new HistoryAuditRowModel(row.InspectObjectName, row.Name, row.PercentOfCompletedTasks,
                                                                                                                                    row.IsClosed, row.Id, row.AuditTemplateId, ShowProcessedAudit));
                                                                                           });
                                 });
                    break;

                default:
                    throw new IndexOutOfRangeException($"Unknows history page state: {selectedGroupingType}");
            }

            // Clear and AddRange run inside WithoutTracking given a Reset event argument, which
            // describes the whole replacement as one reset of the list.
            using (HistoryRows.WithoutTracking(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset), false))
            {
                HistoryRows.Clear();
                HistoryRows.AddRange(newRows);
            }
        }

        private void SaveHistorySettings()
        {
            // Stores both choices by enum name as the single HistoryPageSettings record the
            // constructor reads back.
            entityService.SaveAsSingleton(new HistoryPageSettings
                                          {
                                              HistoryPageStateString = selectedGroupingType.ToString(),
                                              DateStateString = selectedFilterType.ToString()
                                          });
        }

        private bool IsValidProcessedAuditForSelectedDate([NotNull] HistoryReportRow reportRow, DateTime now)
        {
            // The window runs from now.AbsoluteStart() stepped back by the converter's day count
            // up to now.AbsoluteEnd(); with Month on the 15th it steps back 14 days. It is
            // recomputed for every row, using the same now passed in by UpdateViewModel.
            int days = HistoryFilterToDaysConverter.Convert(selectedFilterType, now);
            DateTime start = now.AbsoluteStart().AddDays(-days);
            DateTime end = now.AbsoluteEnd();
            return reportRow.StartTime.Between(start, end);
        }

        private void ClearHistory()
        {
            // Processed tasks, check lists and audits are deleted, then the update events of the
            // same three types are reset; this runs only inside the isolated background step
            // before Sync.
            _dataBaseService.DeleteAll<ProcessedTask>();
            _dataBaseService.DeleteAll<ProcessedCheckList>();
            _dataBaseService.DeleteAll<ProcessedAudit>();
            _entityUpdateEventService.ResetEvent(typeof(ProcessedTask));
            _entityUpdateEventService.ResetEvent(typeof(ProcessedCheckList));
            _entityUpdateEventService.ResetEvent(typeof(ProcessedAudit));
        }

        public override void ViewResume()
        {
            base.ViewResume();
            // Set before the check, so changes arriving from here on rebuild at once instead of
            // waiting.
            isNowResume = true;
            if (needUpdate)
            {
                UpdateViewModel();
                // Cleared only after the rebuild, which itself throws when no user is in the
                // session.
                needUpdate = false;
            }
        }

        public override void ViewPaused()
        {
            base.ViewPaused();
            // From now on ProcessedAudit changes are only recorded in needUpdate.
            isNowResume = false;
        }

        private void Log(string info)
        {
            // Diagnostic-level trace tagged with this class name.
            trace.Trace(MvxTraceLevel.Diagnostic, nameof(HistoryViewModel), info);
        }

        #region Fields

        [NotNull]
        private readonly IEntityService entityService;

        [NotNull]
        private readonly IBusinessLogicService businessLogicService;

        [NotNull]
        private readonly IPopUpController popUpController;

        [NotNull]
        private readonly IMvxTrace trace;

        [NotNull]
        private readonly IDataBaseService _dataBaseService;

        [NotNull]
        private readonly IEntityUpdateEventService _entityUpdateEventService;

        [NotNull]
        private readonly ISynchronizationService _synchronizationService;

        /// <summary>
        /// Maps each localized period label to its filter; the period dialog offers these entries.
        /// </summary>
        private static readonly Dictionary<string, HistoryFilterByDateType> dateActionsMapping;

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so two resource labels with equal text would
        /// make this static constructor, and thus every use of the class, fail.
        /// </summary>
        static HistoryViewModel()
        {
            dateActionsMapping = new Dictionary<string, HistoryFilterByDateType>();
            dateActionsMapping.Add(Resources.Today, HistoryFilterByDateType.Today);
            dateActionsMapping.Add(Resources.ThisWeek, HistoryFilterByDateType.Week);
            dateActionsMapping.Add(Resources.ThisMonth, HistoryFilterByDateType.Month);
            dateActionsMapping.Add(Resources.ThreeDays, HistoryFilterByDateType.ThreeDays);
            dateActionsMapping.Add(Resources.SevenDays, HistoryFilterByDateType.SevenDays);
            dateActionsMapping.Add(Resources.ThirtyDays, HistoryFilterByDateType.ThirtyDays);
            dateActionsMapping.Add(Resources.YearDays, HistoryFilterByDateType.Year);
        }

        #endregion

        /// <summary>
        /// Restored in the constructor and changed only by NextGroupingState and the filter dialog;
        /// SaveHistorySettings always saves both together.
        /// </summary>
        private HistoryGroupingType selectedGroupingType;
        private HistoryFilterByDateType selectedFilterType;

        /// <summary>
        /// isNowResume tracks whether the view is shown; needUpdate records ProcessedAudit changes
        /// missed while it was not.
        /// </summary>
        private bool isNowResume;
        private bool needUpdate;
    }

    /// <summary>
    /// Integer values serve as keys of the period dialog and names are what settings store, so
    /// reordering changes only dialog keys, while renaming affects stored settings.
    /// </summary>
    public enum HistoryFilterByDateType
    {
        Today,
        ThreeDays,
        Week,
        SevenDays,
        Month,
        ThirtyDays,
        Year
    }

    /// <summary>
    /// ChangeGroupingStateCommand walks these in declaration order, wrapping from ByDate back to
    /// ByAudits.
    /// </summary>
    public enum HistoryGroupingType
    {
        ByAudits,
        ByRestaurants,
        ByDate
    }
}
