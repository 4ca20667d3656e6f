/*
 * Runs a two-way data sync between the local entity store and the server, and turns sync failures
 * into display text. Sync holds a lock and logs in once per session if needed. It then builds a
 * request from each entity type's known server revision and the entities returned for its
 * last-sent local revision, plus all pending send-report intents. After sending it, Sync converts
 * the returned DTOs to entities, saves them and deletes the intents it sent. Last, it records a
 * revision pair for every type. IsolateFromAutoSync takes the same lock, so a caller can keep Sync
 * from running until it disposes the returned handle.
 */
namespace Inspector.Core.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Common;
    using Common.Collections;
    using Common.Interfaces;
    using Converters;
    using Entities;
    using Interfaces;
    using JetBrains.Annotations;
    using ViewModels;
    using WebDto;

    public class SynchronizationService : ISynchronizationService
    {
        #region Fields

        private readonly IEntityService entityService;
        /// <summary>
        /// Lock shared by Sync and IsolateFromAutoSync. Monitor locks are re-entrant, so a thread
        /// that already holds isolation can still call Sync itself, while other threads wait.
        /// </summary>
        private readonly object syncLock = new object();
        private readonly IAppSessionService appSessionService;
        private readonly IServerCommunicationService serverCommunicationService;
        private readonly IEntityUpdateEventService entityUpdateEventService;
        private readonly IImageService imageService;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Keeps the services Sync and BuildSyncRequest call. It takes no other action, and nothing
        /// here talks to the server.
        /// </summary>
        [UsedImplicitly]
        public SynchronizationService(IEntityService entityService,
                                      IAppSessionService appSessionService,
                                      IAnalyticService analyticService,
                                      IServerCommunicationService serverCommunicationService,
                                      IEntityUpdateEventService entityUpdateEventService,
                                      IImageService imageService)
        {
            this.entityService = entityService;
            this.appSessionService = appSessionService;
            this.serverCommunicationService = serverCommunicationService;
            this.entityUpdateEventService = entityUpdateEventService;
            this.imageService = imageService;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Serialized through syncLock. Failures that the code detects come back as SyncResultState
        /// values rather than exceptions, and a non-success result from the server is passed on
        /// unchanged. Local data is written only after every check has passed.
        /// </summary>
        public SyncResultState Sync()
        {
            lock (this.syncLock)
            {

                // Without stored credentials there is nothing to log in with, and this case is
                // reported as SomeException rather than Unauthorized.
                if (this.appSessionService.LoginInformation == null)
                {
                    return SyncResultState.SomeException;
                }

                // Login happens at most once per session. The flag is set only after the server
                // confirms authorization, so a failed login is retried on the next Sync.
                if (!this.appSessionService.AutorizedInCurrentSession)
                {
                    var loginInformation = this.appSessionService.LoginInformation;
                    var response = this.serverCommunicationService.Login(new LoginRequest(loginInformation.Login, loginInformation.Password), false);

                    if (!response.IsAuthorized)
                    {
                        return SyncResultState.Unauthorized;
                    }

                    this.appSessionService.AutorizedInCurrentSession = true;
                }

                // Captured before the request is built and before any downloaded entity is saved.
                // This same value is passed to StoreEvent for every type at the end, together with
                // the server revision from the response.
                int revision = entityService.Revision;
                // Snapshot of the chain, compared again after the server round trip.
                Guid chainId = this.appSessionService.LoginInformation.ChainId;

                // Image sync runs before the data request and its outcome does not affect the
                // result returned here.
                this.imageService.SyncImagesIfNeeded();

                // The history page settings are required to size the history download; without
                // them the sync stops before contacting the server for data.
                var pageSettings = this.entityService.TryGetSingleton<HistoryPageSettings>();

                if (pageSettings == null)
                {
                    return SyncResultState.SomeException;
                }

                HistoryFilterByDateType typedPageFilterState;

                // The TryParse result is ignored. If the stored string does not parse,
                // typedPageFilterState keeps the enum's default (value 0), and that value is what
                // the converter turns into a day count relative to DateTime.Now.
                Enum.TryParse(pageSettings.DateStateString, out typedPageFilterState);

                // Read once, and this same list is both sent and later deleted. An intent stored
                // after this read is neither sent nor deleted in this run.
                var intents = this.entityService.GetAll<SendReportIntent>();

                var syncRequest = this.BuildSyncRequest(this.appSessionService.LoginInformation.ChainId,
                                                        this.appSessionService.LoginInformation.AuthorizedEmployeeId,
                                                        HistoryFilterToDaysConverter.Convert(typedPageFilterState, DateTime.Now),
                                                        intents);

                var syncResult = this.serverCommunicationService.Sync(syncRequest);

                if (!syncResult.Success)
                {
                    return SyncResultState.SomeException;
                }

                // The login may have been cleared or switched to another chain while the request
                // was in flight. In that case the response is dropped so data fetched for one
                // chain is never written under another.
                if (this.appSessionService.LoginInformation == null || chainId != this.appSessionService.LoginInformation.ChainId)
                {
                    return SyncResultState.SomeException;
                }

                // Server-side states such as AppVersionNotSupproted or LicenseExpired reach the
                // caller as-is, and GetCommonSyncErrorText can map them to text.
                if (syncResult.ResultState != SyncResultState.Success)
                {
                    return syncResult.ResultState;
                }

                // Every DTO collection is converted and materialized with ToList before the first
                // save. A converter that throws therefore leaves the local store untouched.
                var auditTemplatesEntities = syncResult.AuditTemplates.ToEnumerableIfNull().Select(DtoToEntityConverter.ConvertAuditTemplate).ToList();
                var auditToRoleBindingsEntities = syncResult.AuditToRoleBindings.ToEnumerableIfNull().Select(DtoToEntityConverter.ConvertAuditAvailableForRoleBinding).ToList();
                var employeeToInspectObjectBindings = syncResult.EmployeeToInspectObjectBindings.ToEnumerableIfNull().Select(DtoToEntityConverter.ConvertEmployeeToInspectObjectBinding).ToList();
                var checkListTemplatesEntities = syncResult.CheckListTemplates.ToEnumerableIfNull().Select(DtoToEntityConverter.ConvertCheckListTemplate).ToList();
                var tasktemplateEntities = syncResult.TaskTemplates.ToEnumerableIfNull().Select(DtoToEntityConverter.ConvertTaskTemplate).ToList();
                var employeeEntities = syncResult.Employees.ToEnumerableIfNull().Select(DtoToEntityConverter.ConvertEmployee).ToList();
                var inspectObjectEntities = syncResult.InspectObjects.ToEnumerableIfNull().Select(DtoToEntityConverter.ConvertInspectObject).ToList();
                var processedAuditEntities = syncResult.ProcessedAudits.ToEnumerableIfNull().Select(DtoToEntityConverter.ConvertProcessedAudit).ToList();
                var processedCheckListsEntities = syncResult.ProcessedCheckLists.ToEnumerableIfNull().Select(DtoToEntityConverter.ConvertProcessedCheckList).ToList();
                var processedTaskEntities = syncResult.ProcessedTasks.ToEnumerableIfNull().Select(DtoToEntityConverter.ConvertProcessedTask).ToList();
                var imageInfoEntities = syncResult.ImageInfos.ToEnumerableIfNull().Select(DtoToEntityConverter.ConvertImageInfo).ToList();
                var roleEntities = syncResult.Roles.ToEnumerableIfNull().Select(DtoToEntityConverter.ConvertRole).ToList();
                var executionTaskEntities = syncResult.ExecutionTasks.ToEnumerableIfNull().Select(DtoToEntityConverter.ConvertExecutionTask).ToList();
                var scheduledTaskEntities = syncResult.ScheduledTasks.ToEnumerableIfNull().Select(DtoToEntityConverter.ConvertScheduledTask).ToList();
                var scheduledTaskToEmployeeBindingEntities = syncResult.ScheduledTaskToEmployeeBindings.ToEnumerableIfNull().Select(DtoToEntityConverter.ConvertScheduledTaskToEmployeeBinding).ToList();

                // Audit templates are saved directly. The two binding types go through helpers
                // that first remove stored bindings that clash with incoming ones.
                this.entityService.Save(auditTemplatesEntities, false);
                this.ProcessAuditToRoleBindings(auditToRoleBindingsEntities);
                this.ProcessEmployeeToWorkPlaceBindings(employeeToInspectObjectBindings);
                this.entityService.Save(checkListTemplatesEntities, false);
                this.entityService.Save(tasktemplateEntities, false);
                this.entityService.Save(inspectObjectEntities, false);
                this.entityService.Save(employeeEntities, false);
                this.entityService.Save(processedAuditEntities, false);
                this.entityService.Save(processedCheckListsEntities, false);
                this.entityService.Save(processedTaskEntities, false);
                this.entityService.Save(imageInfoEntities, false);
                this.entityService.Save(roleEntities, false);
                this.entityService.Save(executionTaskEntities, false);

                // Intents are deleted only after the server reported success and the saves above
                // completed. If anything earlier throws or returns, they stay and are sent again
                // on the next Sync.
                foreach (var intent in intents)
                {
                    this.entityService.Delete<SendReportIntent>(intent.Id);
                }

                this.entityService.Save(scheduledTaskToEmployeeBindingEntities, false);
                this.entityService.Save(scheduledTaskEntities, false);

                // Revisions are recorded last, after every save. If Sync ends earlier, the next
                // BuildSyncRequest still reads the previous values for each type.
                this.entityUpdateEventService.StoreEvent(syncResult.AuditTemplateKnownServerRevision, revision, typeof(AuditTemplate));
                this.entityUpdateEventService.StoreEvent(syncResult.AuditToRoleBindingKnowServerRevision, revision, typeof(AuditToRoleBinding));
                this.entityUpdateEventService.StoreEvent(syncResult.EmployeeToInspectObjectBindingKnowServerRevision, revision, typeof(EmployeeToInspectObjectBinding));
                this.entityUpdateEventService.StoreEvent(syncResult.CheckListTemplateKnownServerRevision, revision, typeof(CheckListTemplate));
                this.entityUpdateEventService.StoreEvent(syncResult.TaskTemplateKnownServerRevision, revision, typeof(TaskTemplate));
                this.entityUpdateEventService.StoreEvent(syncResult.ProcessedAuditKnownServerRevision, revision, typeof(ProcessedAudit));
                this.entityUpdateEventService.StoreEvent(syncResult.ProcessedCheckListKnownServerRevision, revision, typeof(ProcessedCheckList));
                this.entityUpdateEventService.StoreEvent(syncResult.ProcessedTaskKnownServerRevision, revision, typeof(ProcessedTask));
                this.entityUpdateEventService.StoreEvent(syncResult.EmployeeKnownServerRevision, revision, typeof(Employee));
                this.entityUpdateEventService.StoreEvent(syncResult.InspectObjectKnownServerRevision, revision, typeof(InspectObject));
                this.entityUpdateEventService.StoreEvent(syncResult.ImageInfosKnownServerRevision, revision, typeof(ImageInfo));
                this.entityUpdateEventService.StoreEvent(syncResult.RoleKnownServerRevision, revision, typeof(Role));
                this.entityUpdateEventService.StoreEvent(syncResult.ExecutionTaskKnowServerRevision, revision, typeof(ExecutionTask));
                this.entityUpdateEventService.StoreEvent(syncResult.ScheduledTaskToEmployeeBindingsKnownRevision, revision, typeof(ScheduledTaskToEmployeeBinding));
                this.entityUpdateEventService.StoreEvent(syncResult.ScheduledTasksKnownServerRevision, revision, typeof(ScheduledTask));

                return SyncResultState.Success;
            }
        }

        /// <summary>
        /// Keeps at most one stored binding per AuditId/RoleId pair. For example, a stored binding
        /// with Id A for audit 1 and role 2, when the server sends Id B for the same pair, causes A
        /// to be deleted and B saved. A binding with the same Id is not treated as a clash and is
        /// simply overwritten by Save.
        /// </summary>
        private void ProcessAuditToRoleBindings(List<AuditToRoleBinding> auditToRoleBindingsEntities)
        {
            var currentBindings = this.entityService.GetAll<AuditToRoleBinding>();

            foreach (var newBinding in auditToRoleBindingsEntities)
            {
                // SingleOrDefault throws InvalidOperationException if more than one stored binding
                // matches, so this relies on the store already holding at most one binding per
                // pair.
                var invalidBinding = currentBindings.SingleOrDefault(b => b.AuditId == newBinding.AuditId && b.RoleId == newBinding.RoleId && b.Id != newBinding.Id);

                if (invalidBinding != null)
                {
                    this.entityService.Delete<AuditToRoleBinding>(invalidBinding.Id);
                }
            }

            this.entityService.Save(auditToRoleBindingsEntities, false);
        }

        /// <summary>
        /// Same rule as ProcessAuditToRoleBindings, keyed on EmployeeId and InspectObjectId: a
        /// stored binding for the same pair under a different Id is deleted before the incoming
        /// bindings are saved.
        /// </summary>
        private void ProcessEmployeeToWorkPlaceBindings(List<EmployeeToInspectObjectBinding> bindings)
        {
            var currentBindings = this.entityService.GetAll<EmployeeToInspectObjectBinding>();

            foreach (var newBinding in bindings)
            {
                // As above, more than one matching stored binding makes SingleOrDefault throw.
                var invalidBinding = currentBindings.SingleOrDefault(b => b.EmployeeId == newBinding.EmployeeId && b.InspectObjectId == newBinding.InspectObjectId && b.Id != newBinding.Id);

                if (invalidBinding != null)
                {
                    this.entityService.Delete<EmployeeToInspectObjectBinding>(invalidBinding.Id);
                }
            }

            this.entityService.Save(bindings, false);
        }

        /// <summary>
        /// Blocks until any running Sync finishes, then holds syncLock until the returned object is
        /// disposed. Dispose must run on the same thread that called this method, because
        /// Monitor.Exit throws SynchronizationLockException on a thread that does not own the lock.
        /// </summary>
        public IDisposable IsolateFromAutoSync()
        {
            Monitor.Enter(this.syncLock);

            return Disposable.Create(() => Monitor.Exit(this.syncLock));
        }

        /// <summary>
        /// For each type, the request carries the known server revision and the entities
        /// GetAllByRevision returns for that type's last-sent local revision, converted to DTOs.
        /// For InspectObject, ImageInfo, Role and ScheduledTaskToEmployeeBinding only the known
        /// revision is set and no entity list is filled in. Every intent in the given list is
        /// included.
        /// </summary>
        private SyncRequest BuildSyncRequest(Guid chainId, Guid loginEmployeeId, int daysDownloadForHistory, List<SendReportIntent> intents)
        {
            // Each query is run with ToArray while the request is built, so the request is a fixed
            // snapshot. Entities saved afterwards, including the downloaded ones, are not part of
            // it.
            var result = new SyncRequest
            {
                ChainId = chainId,
                LoginEmployeeId = loginEmployeeId,
                AppProtocol = this.appSessionService.CurrentAppProtocol,
                DaysDownloadForHistory = daysDownloadForHistory,
                AuditTemplateKnownServerRevision = this.entityUpdateEventService.GetKnownServerRevision(typeof(AuditTemplate)),
                AuditTemplates = this.entityService
                .GetAllByRevision<AuditTemplate>(this.entityUpdateEventService.GetLastSendLocalRevision(typeof(AuditTemplate))).Select(EntityToDtoConverter.ConvertAuditTemplate)
                .ToArray(),
                AuditToRoleBindingKnowServerRevision = this.entityUpdateEventService.GetKnownServerRevision(typeof(AuditToRoleBinding)),
                AuditToRoleBindings = this.entityService
                .GetAllByRevision<AuditToRoleBinding>(this.entityUpdateEventService.GetLastSendLocalRevision(typeof(AuditToRoleBinding))).Select(EntityToDtoConverter.ConvertAuditToRoleBinding)
                .ToArray(),
                CheckListTemplateKnownServerRevision = this.entityUpdateEventService.GetKnownServerRevision(typeof(CheckListTemplate)),
                CheckListTemplates = this.entityService
                .GetAllByRevision<CheckListTemplate>(this.entityUpdateEventService.GetLastSendLocalRevision(typeof(CheckListTemplate))).Select(EntityToDtoConverter.ConvertCheckListTemplate)
                .ToArray(),
                TaskTemplateKnownServerRevision = this.entityUpdateEventService.GetKnownServerRevision(typeof(TaskTemplate)),
                TaskTemplates = this.entityService
                .GetAllByRevision<TaskTemplate>(this.entityUpdateEventService.GetLastSendLocalRevision(typeof(TaskTemplate))).Select(EntityToDtoConverter.ConvertTaskTemplate)
                .ToArray(),
                ProcessedAuditKnownServerRevision = this.entityUpdateEventService.GetKnownServerRevision(typeof(ProcessedAudit)),
                ProcessedAudits = this.entityService
                .GetAllByRevision<ProcessedAudit>(this.entityUpdateEventService.GetLastSendLocalRevision(typeof(ProcessedAudit))).Select(EntityToDtoConverter.ConvertProcessedAudit)
                .ToArray(),
                ProcessedCheckListKnownServerRevision = this.entityUpdateEventService.GetKnownServerRevision(typeof(ProcessedCheckList)),
                ProcessedCheckLists = this.entityService
                .GetAllByRevision<ProcessedCheckList>(this.entityUpdateEventService.GetLastSendLocalRevision(typeof(ProcessedCheckList))).Select(EntityToDtoConverter.ConvertProcessedCheckList)
                .ToArray(),
                ProcessedTaskKnownServerRevision = this.entityUpdateEventService.GetKnownServerRevision(typeof(ProcessedTask)),
                ProcessedTasks = this.entityService
                .GetAllByRevision<ProcessedTask>(this.entityUpdateEventService.GetLastSendLocalRevision(typeof(ProcessedTask)))
                .Select(EntityToDtoConverter.ConvertProcessedTask)
                .ToArray(),
                EmployeeKnownServerRevision = this.entityUpdateEventService.GetKnownServerRevision(typeof(Employee)),
                Employees = this.entityService
                                    .GetAllByRevision<Employee>(this.entityUpdateEventService.GetLastSendLocalRevision(typeof(Employee)))
                                    .Select(EntityToDtoConverter.ConvertEmployee)
                                    .ToArray(),

                EmployeeToInspectObjectBindingKnowServerRevision = this.entityUpdateEventService.GetKnownServerRevision(typeof(EmployeeToInspectObjectBinding)),
                EmployeeToInspectObjectBindings = this.entityService.GetAllByRevision<EmployeeToInspectObjectBinding>(this.entityUpdateEventService.GetLastSendLocalRevision(typeof(EmployeeToInspectObjectBinding))).Select(EntityToDtoConverter.ConvertEmployeeToInspectObjectBinding).ToArray(),

                InspectObjectKnownServerRevision = this.entityUpdateEventService.GetKnownServerRevision(typeof(InspectObject)),
                ExecutionTaskKnowServerRevision = this.entityUpdateEventService.GetKnownServerRevision(typeof(ExecutionTask)),
                ExecutionTasks = this.entityService
                                     .GetAllByRevision<ExecutionTask>(this.entityUpdateEventService.GetLastSendLocalRevision(typeof(ExecutionTask)))
                                     .Select(EntityToDtoConverter.ConvertExecutionTask)
                                     .ToArray(),
                ImageInfosKnownServerRevision = this.entityUpdateEventService.GetKnownServerRevision(typeof(ImageInfo)),
                RoleKnownServerRevision = this.entityUpdateEventService.GetKnownServerRevision(typeof(Role)),
                SendReportIntents = intents.Select(EntityToDtoConverter.ConvertSendReportIntent).ToArray(),
                ScheduledTaskToEmployeeBindingsKnownRevision = this.entityUpdateEventService.GetKnownServerRevision(typeof(ScheduledTaskToEmployeeBinding)),
                ScheduledTasksKnownServerRevision = this.entityUpdateEventService.GetKnownServerRevision(typeof(ScheduledTask)),
                ScheduledTasks = this.entityService
                                     .GetAllByRevision<ScheduledTask>(this.entityUpdateEventService.GetLastSendLocalRevision(typeof(ScheduledTask)))
                                     .Select(EntityToDtoConverter.ConvertScheduledTask)
                                     .ToArray()
            };

            return result;
        }

        /// <summary>
        /// Maps a failed sync state to a resource string for the user. Success is not an error and
        /// is rejected with ArgumentOutOfRangeException.
        /// </summary>
        public string GetCommonSyncErrorText(SyncResultState syncResultState)
        {
            switch (syncResultState)
            {
                case SyncResultState.Success:
                    throw new ArgumentOutOfRangeException("syncResultState");

                case SyncResultState.AppVersionNotSupproted:
                    return Resources.TooOldAppVersion;

                case SyncResultState.LicenseExpired:
                    return Resources.LicenseExpired;

                case SyncResultState.SomeException:
                    return Resources.UnknownErrorException;

                case SyncResultState.Unauthorized:
                    return Resources.Unauthorized;
            }

            // Any state not listed above yields null, so callers must handle a missing message.
            return null;
        }

        #endregion Methods
    }
}
