/*
 * Shows the PDF report of a processed audit in a web view and offers an export command. Init loads
 * the audit by id. Start asks the server service for the report address and adapts it to the
 * platform idiom.
 */
using System;
using Common.Interfaces;
using JetBrains.Annotations;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.File;
using MvvmCross.Plugins.Visibility;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using MvvmCross.Platform;

namespace Inspector.Core.ViewModels
{
    public sealed class WebReportViewModel : BaseViewModel
    {
        private readonly IEntityService entityService;
        private readonly IServerCommunicationService serverCommunicationService;
        private readonly IReportsController reportsController;

        private ProcessedAudit processedAudit;

        [UsedImplicitly]
        public WebReportViewModel(
            IEntityService entityService, 
            IServerCommunicationService serverCommunicationService,
            IPopUpController popUpController, 
            IReportsController reportsController)
        {
            this.entityService = entityService;
            this.serverCommunicationService = serverCommunicationService;
            this.reportsController = reportsController;
            // The command reads processedAudit when it runs, not when it is built, so Init must
            // have happened before it is executed.
            ExportCommand = new MvxCommand(() => {
                reportsController.ExportAudit(processedAudit.Id);
            });
        }

        public string ReportUrl { get; private set; }

        public MvxCommand ExportCommand { get; }

        [UsedImplicitly]
        public void Init(Guid processedAuditId)
        {
            processedAudit = entityService.Get<ProcessedAudit>(processedAuditId);
        }

        public override void Start()
        {
            // The first argument tells the server service which report to build: the audit PDF,
            // for this audit's id.
            var reportUrl = serverCommunicationService.GetReportUrl("AuditPdfReport", processedAudit.Id);
            // The idiom comes from the service locator, not from the constructor.
            var osIdion = Mvx.Resolve<IApplicationSettings>().ApplicationIdiom;
            switch (osIdion) {
                case OSIdiom.Android:
                    // On Android the report address is inserted as it is, as the url parameter of
                    // an external document viewer.
                    ReportUrl = $"https://docs.google.com/viewer?url={reportUrl}";
                    break;
                case OSIdiom.iOS:
                    // On iOS the web view loads the report address directly.
                    ReportUrl = reportUrl;
                    break;
                default:
                    // Any other idiom throws, so Start cannot complete on other platforms.
                    throw new IndexOutOfRangeException($"Unknown OSIdion {osIdion}");
            }
        }
    }
}
