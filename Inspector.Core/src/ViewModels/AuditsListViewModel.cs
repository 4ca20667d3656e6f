/*
 * Lists the audit templates the current user may see and keeps that list in step with entity
 * changes. Template changes flow into AddOrUpdateRows, which adds, updates, reorders or removes
 * rows. Role-binding changes reload the cached bindings and run every template through
 * UpdateViewModel again. Each row carries callbacks to start, delete and edit its template, and
 * editing and deleting need admin rights. Starting an audit first resolves any unfinished audit of
 * the same template. The external-templates command syncs, downloads shared templates and hands
 * them to the next screens through static properties.
 */
using JetBrains.Annotations;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Collections;
using Common.EntitiesInfrastructure.Entities;
using Common.Interfaces;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using Inspector.Core.WebDto.EntityDto;

namespace Inspector.Core.ViewModels
{
    [UsedImplicitly]
    public sealed class AuditsListViewModel : BaseSyncableViewModel
    {
        private readonly ISynchronizationService _synchronizationService;
        private readonly IEntityService _entityService;
        private readonly IBusinessLogicService _businessLogicService;
        private readonly IServerCommunicationService _serverCommunicationService;
        private readonly IReportsController _reportsController;
        private readonly MvxObservableCollection<AuditTemplateRowModel> _audits = new MvxObservableCollection<AuditTemplateRowModel>();
        /// <summary>
        /// Non-deleted role bindings, reloaded only by UpdateViewModel; template-change updates
        /// reuse whatever set was cached last.
        /// </summary>
        private readonly List<AuditToRoleBinding> _auditToRoleBindings = new List<AuditToRoleBinding>();

        public AuditsListViewModel(IAppSessionService appSessionService,
            ISyncController syncController, IEntityService entityService,
            IBusinessLogicService businessLogicService, IPopUpController popUpController,
            IServerCommunicationService serverCommunicationService,
            IReportsController reportsController, ISynchronizationService synchronizationService,
            IApplicationSettings applicationSettings)
            : base(syncController, appSessionService, popUpController, synchronizationService, applicationSettings)
        {
            _entityService = entityService;
            _businessLogicService = businessLogicService;
            _serverCommunicationService = serverCommunicationService;
            _reportsController = reportsController;
            _synchronizationService = synchronizationService;

            PresentMasterCommand = new MvxCommand(PresentMaster);
            AddNewAuditCommand = new MvxCommand(AddNewAudit);
            ShowExternalAuditsCommand = new MvxCommand(ShowExternalAudits);
            StartAuditCommand = new MvxCommand<AuditTemplateRowModel>(StartAudit);

            // Template changes process only the changed entities. A binding change can alter the
            // visibility of every template, so it triggers a full rebuild.
            AddDisposable(entityService.GetEntitiesObservable<AuditTemplate>().Subscribe(args => AddOrUpdateRows(args.ChangedEntities)));
            AddDisposable(entityService.GetEntitiesObservable<AuditToRoleBinding>().Subscribe(args => UpdateViewModel()));
        }

        public MvxObservableCollection<AuditTemplateRowModel> Audits
        {
            get { return _audits; }
        }

        public MvxCommand PresentMasterCommand { get; }

        public MvxCommand AddNewAuditCommand { get; }

        public MvxCommand ShowExternalAuditsCommand { get; }

        public MvxCommand<AuditTemplateRowModel> StartAuditCommand { get; }

        public Employee CurrentUser
        {
            get { return _appSessionService.User; }
        }

        private void PresentMaster()
        {
            ChangePresentation(new ShowMasterPresentationHint());
        }

        private void EditAudit([NotNull] AuditTemplateRowModel item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            if (!CurrentUser.IsAdminInInspector)
            {
                _popUpController.ShowOkAlert(Resources.NeedAdminRightsToEditAudit);
                return;
            }

            ShowViewModel<AuditEditViewModel>(new { auditId = item.AuditTemplate.Id });
        }

        private void StartAudit([NotNull] AuditTemplateRowModel selectedRow)
        {
            if (selectedRow == null)
                throw new ArgumentNullException("selectedRow");

            var selectedAuditTemplate = selectedRow.AuditTemplate;
            var startedAudit = _businessLogicService.GetStartedNotClosedAudit(selectedRow.AuditTemplate,
                    CurrentUser);
            if (startedAudit != null)
            {
                _popUpController.ShowAlertWithAction(Resources.AlreadyStartedChecklist,
                    Resources.Continue, Resources.StartNew, clickGo =>
                    {
                        if (clickGo)
                            NavigateToAudit(selectedAuditTemplate, startedAudit);
                        else
                        {
                            // Starting fresh disposes of the old audit by its age. One started
                            // within the last seven days is closed and reported, and an older one
                            // is soft-deleted without a report. For example, an audit started 3
                            // days ago is closed, and one started 10 days ago is deleted.
                            if (startedAudit.StartTime > DateTime.Now.AddDays(-7))
                            {
                                startedAudit.IsClosed = true;
                                startedAudit.EndTime = DateTime.Now;
                                // A blank comment becomes empty; otherwise the auto-close text
                                // from resources is appended to the existing comment.
                                startedAudit.Comment = string.IsNullOrWhiteSpace(startedAudit.Comment)
                                    ? string.Empty
                                    : startedAudit.Comment + Resources.CheckListWasClosedAutomatic;
                                _entityService.Save(startedAudit);
                                // Navigation to the new audit runs as the report controller's
                                // continuation, after the closed audit is handed over for
                                // reporting.
                                _reportsController.SendReportByAuditIfNeeded(startedAudit.Id, () => NavigateToAudit(selectedAuditTemplate));
                            }
                            else
                            {
                                startedAudit.Deleted = true;
                                _entityService.Save(startedAudit);
                                NavigateToAudit(selectedAuditTemplate);
                            }
                        }
                    });
            }
            else
            {
                NavigateToAudit(selectedAuditTemplate);
            }
        }

        private void NavigateToAudit([NotNull] AuditTemplate auditTemplate,
            [CanBeNull] ProcessedAudit processedAudit = null)
        {
            if (auditTemplate == null)
                throw new ArgumentNullException("auditTemplate");

            // Resuming passes the existing audit's id; a new audit passes Guid.Empty for both the
            // existing audit and the schedule.
            if (processedAudit != null)
            {
                ShowViewModel<StartAuditViewModel>(new
                {
                    auditTemplateId = auditTemplate.Id,
                    existingAuditId = processedAudit.Id,
                    scheduledId = Guid.Empty
                });
            }
            else
            {
                var collection = _businessLogicService.GetCheckListsWithTasks(auditTemplate);
                // A template whose checklists contain no tasks at all cannot be started, so the
                // user is told and stays on the list.
                if (!collection.Values.SelectMany(c => c).Any())
                {
                    _popUpController.ShowOkAlert(Resources.ChecklistWithoutChecks);
                }
                else ShowViewModel<StartAuditViewModel>(new
                {
                    auditTemplateId = auditTemplate.Id,
                    existingAuditId = Guid.Empty,
                    scheduledId = Guid.Empty
                });
            }
        }

        private void DeleteAudit([NotNull] AuditTemplateRowModel selectedRow)
        {
            if (selectedRow == null)
                throw new ArgumentNullException("selectedRow");

            var item = selectedRow.AuditTemplate;

            if (!CurrentUser.IsAdminInInspector)
            {
                _popUpController.ShowOkAlert(Resources.NeedAdminRightsToEditAudit);
                return;
            }

            // The template is only flagged and saved. If that save comes back through the template
            // subscription, IsVisibleAuditTemplateForUser rejects it and AddOrUpdateRows removes
            // its row.
            item.Deleted = true;
            _entityService.Save(item);
        }

        private void AddNewAudit()
        {
            // The new template is only saved; no row is added here, so it appears only when a
            // later AddOrUpdateRows run picks it up.
            var auditTemplate = _businessLogicService.GetNewAudit();
            _entityService.Save(auditTemplate);
        }

        private void ShowExternalAudits()
        {
            // The work function syncs first and skips the download when the sync fails. In that
            // case it queues its error alert onto the main thread and returns null.
            _popUpController.RunWithProgressBar<AllSharedAuditTemplatesResponce>(null, Resources.DownloadTemplates,
                () =>
                {
                    var syncResult = _synchronizationService.Sync();
                    if (syncResult != SyncResultState.Success)
                    {
                        _popUpController.InvokeOnMainThread(() => _popUpController.ShowErrorAlert(_synchronizationService.GetCommonSyncErrorText(syncResult)));
                        return null;
                    }
                    return _serverCommunicationService.GetAllSharedAuditTemplates();
                },
                responce =>
                {
                    // Both a null response, including the one returned after a failed sync, and an
                    // unsuccessful one end with the common error.
                    if(responce == null || !responce.Success)
                    {
                        _popUpController.ShowCommonError();
                        return;
                    }
                    // The downloaded data goes into static properties of the next view models, so
                    // these must be set before ShowViewModel opens the first of them.
                    OrganizationTypeTemplatesViewModel.OrganizationTypeTemplates = responce.OrganizationTypeTemplates;
                    ExternalAuditTemplatesViewModel.LastLoadedTemlates = responce.SharedAudits;
                    ShowViewModel<OrganizationTypeTemplatesViewModel>();
                });
        }

        public override void Start()
        {
            base.Start();
            UpdateViewModel();
        }

        protected override void UpdateViewModel()
        {
            var templates = _entityService.GetAll<AuditTemplate>();
            _auditToRoleBindings.Set(_entityService.GetAll<AuditToRoleBinding>().Where(b => !b.Deleted));
            AddOrUpdateRows(templates);
        }

        private void AddOrUpdateRows([NotNull] IEnumerable<AuditTemplate> changedTemplates)
        {
            // Templates are walked in descending name order because new rows are inserted at the
            // front. For an empty list with B, A and C, the order C, B, A gives C, then B C, then
            // A B C, which is ascending by name.
            foreach (var auditTemplate in changedTemplates.OrderByDescending(a => a.Name))
            {
                var existRow = Audits.FirstOrDefault(r => r.AuditTemplate.Id == auditTemplate.Id);

                if (existRow != null)
                {
                    // A row whose template is now deleted, or no longer visible to the user's
                    // role, is removed rather than updated.
                    if (!IsVisibleAuditTemplateForUser(auditTemplate))
                    {
                        Audits.Remove(existRow);
                    }
                    else
                    {
                        existRow.Update(auditTemplate);
                        // The update may have changed the name, so the row's position in
                        // name-sorted order is compared with its current index, and the row is
                        // moved when they differ.
                        var rightIndex = Audits.OrderBy(a => a.Name).Index(existRow);
                        var curIndex = Audits.IndexOf(existRow);
                        if (rightIndex != curIndex)
                        {
                            Audits.Remove(existRow);
                            Audits.Insert(rightIndex, existRow);
                        }
                    }
                }
                else if (IsVisibleAuditTemplateForUser(auditTemplate))
                {
                    // New visible rows go to index 0; unlike updated rows, they are not moved to a
                    // sorted position.
                    Audits.Insert(0, CreateRowModel(auditTemplate));
                }
            }
        }

        private bool IsVisibleAuditTemplateForUser([NotNull] AuditTemplate auditTemplate)
        {
            // Deleted templates are hidden from everyone, and admins see all others. Anyone else
            // sees a template that has no role bindings or has one for their role. For example,
            // bindings to roles 1 and 2 hide the template from a role-3 user.
            if (auditTemplate.Deleted)
                return false;
           
            if (CurrentUser.IsAdminInInspector)
                return true;
            
            var auditTemplateBindings = _auditToRoleBindings
                .Where(b => b.AuditId == auditTemplate.Id).ToList();
            return auditTemplateBindings.Count == 0 || auditTemplateBindings
                .FirstOrDefault(b => b.RoleId == CurrentUser.RoleId) != null;
        }

        [NotNull]
        private AuditTemplateRowModel CreateRowModel([NotNull]AuditTemplate template)
        {
            if (template == null)
                throw new ArgumentNullException("template");

            // Each row gets this view model's start, delete and edit handlers as its callbacks.
            return new AuditTemplateRowModel(template, StartAudit, DeleteAudit, EditAudit);
        }
    }
}
