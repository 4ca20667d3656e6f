/*
 * Lists the external audit templates of one organization type and lets the user copy one into
 * their account. Init stores the type. Start then filters the statically cached LastLoadedTemlates
 * array by that type and builds name-sorted rows whose commands call LoadExternalAudit. That
 * method first asks the server to add the template for the session's chain. Only when the server
 * reports success does it run a full synchronization, each step behind a progress bar with its own
 * error or success alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Inspector.Core.Interfaces;
using Inspector.Core.WebDto;
using Inspector.Core.WebDto.EntityDto;
using JetBrains.Annotations;
using MvvmCross.Core.ViewModels;

namespace Inspector.Core.ViewModels
{
    public sealed class ExternalAuditTemplatesViewModel : BaseViewModel
    {
        [NotNull]
        public MvxCommand<ExternalAuditTemplateRowModel> LoadExternalAuditCommand { get; }

        [UsedImplicitly]
        public ExternalAuditTemplatesViewModel([NotNull] ISynchronizationService synchronizationService, [NotNull] IPopUpController popUpController,
                                               [NotNull] IServerCommunicationService serverCommunicationService,
                                               [NotNull] IAppSessionService appSessionService)
        {
            this.synchronizationService = synchronizationService;
            this.popUpController = popUpController;
            this.serverCommunicationService = serverCommunicationService;
            this.appSessionService = appSessionService;

            // The view-model level command and every row's own command end in the same
            // LoadExternalAudit method.
            LoadExternalAuditCommand = new MvxCommand<ExternalAuditTemplateRowModel>(LoadExternalAudit);
        }

        [UsedImplicitly]
        public void Init([NotNull] string organizationType)
        {
            // Start filters by this value, so it has to be set before Start runs.
            this.organizationType = organizationType;
        }

        [UsedImplicitly]
        [NotNull]
        public List<ExternalAuditTemplateRowModel> Rows
        {
            get { return rows; }
        }

        public override void Start()
        {
            base.Start();
            // With no cached template array the list stays empty; nothing is fetched here.
            if (LastLoadedTemlates != null)
            {
                // Rows are filtered by organization type and ordered by name; Select comes before
                // OrderBy, so sorting uses the row model's Name, which equals the template's.
                rows.AddRange(LastLoadedTemlates
                                .Where(t => t.OrganizationType == organizationType)
                                .Select(t => new ExternalAuditTemplateRowModel(t.Id, t.Name, t.Description, LoadExternalAudit))
                                .OrderBy(t => t.Name));
            }
        }

        private void LoadExternalAudit([NotNull] ExternalAuditTemplateRowModel row)
        {
            // Read once when the command runs; .Value throws InvalidOperationException inside the
            // background function if the session has no chain id.
            Guid? chainId = appSessionService.ChainId;
            popUpController.RunWithProgressBar(text: Resources.ExternalAuditCopy, backgroundFunc: () => serverCommunicationService.AuditTemplateSelected(row.ExternalAuditTemplateId, chainId.Value),
                                               onFinished: response =>
                                                   {
                                                       // A failed server call stops the chain here, so no
                                                       // sync is attempted.
                                                       if (!response.Success)
                                                       {
                                                           popUpController.ShowCommonError();
                                                           return;
                                                       }
                                                       // The sync runs only after the server accepted the
                                                       // template, and the success alert appears only when
                                                       // the sync also returns Success.
                                                       popUpController.RunWithProgressBar(Resources.DataLoading,
                                                                                         synchronizationService.Sync,
                                                                                         syncResult =>
                                                                                             {
                                                                        if (syncResult != SyncResultState.Success)
                                                                        {
                                                                            popUpController.ShowErrorAlert(synchronizationService.GetCommonSyncErrorText(syncResult));
                                                                            return;
                                                                        }

                                                                        popUpController.ShowOkAlert(Resources.ExternalAuditSuccessfullyAdded);
                                                                                                });
                                                   });
        }

        /// <summary>
        /// Set outside this class; every instance started afterwards reads the same array, so it
        /// must be assigned before a view model is started.
        /// </summary>
        [CanBeNull]
        internal static SharedAuditTemplateDto[] LastLoadedTemlates { get; set; }

        [NotNull]
        private readonly List<ExternalAuditTemplateRowModel> rows = new List<ExternalAuditTemplateRowModel>();

        [NotNull]
        private readonly ISynchronizationService synchronizationService;

        [NotNull]
        private readonly IServerCommunicationService serverCommunicationService;

        [NotNull]
        private readonly IAppSessionService appSessionService;

        [NotNull]
        private readonly IPopUpController popUpController;

        private string organizationType;
    }
}
