/*
 * Handles report delivery for audits. ExportAudit asks for one or more email addresses, prefilled
 * with the last text used, and checks them on a background thread. It then asks the server to
 * email the audit report and remembers the typed text as the next default. Invalid addresses are
 * raised as a ValidationException so its text can be shown to the user. SendReportByAuditIfNeeded
 * saves a SendReportIntent only when the audit has none yet, runs a sync under a progress bar, and
 * continues to the caller's callback whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using Common.Extentions;
using Common.Interfaces;
using Common.Utils;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;
using JetBrains.Annotations;

namespace Inspector.Core.Controllers
{
    sealed internal class ReportsController: IReportsController
    {
        private readonly IEntityService _entityService;
        private readonly IPopUpController _popUpController;
        private readonly IServerCommunicationService _serverCommunicationService;
        private readonly ISynchronizationService _synchronizationService;


        [UsedImplicitly]
        public ReportsController(
            IEntityService entityService,
            IPopUpController popUpController,
            IServerCommunicationService serverCommunicationService,
            ISynchronizationService synchronizationService)
        {
            _entityService = entityService;
            _popUpController = popUpController;
            _serverCommunicationService = serverCommunicationService;
            _synchronizationService = synchronizationService;
        }

        public void ExportAudit(Guid auditId)
        {
            var loginInfo = _entityService.GetSingleton<LoginInformation>();
            // Input is capped at 256 characters, and only a true Key with non-blank text goes on
            // to sending.
            _popUpController.ShowAlertViewWithInput(Resources.SetEmail, loginInfo.LastUsedReportEmail, Resources.Send, Resources.Cancel,
                (pair =>
                {
                    if(pair.Key && !pair.Value.IsNullOrWhiteSpace())
                    {
                        // Declared outside the lambdas so that the list built on the background
                        // thread is visible to the success handler.
                        List<string> emails = null;

                        _popUpController.RunWithProgressBar(null, Resources.SendingReport, () =>
                        {
                            // maybe semicolon separated.
                            emails = pair.Value.Trim(' ', ';', ',').Split(' ', ';', ',').Where(e => !e.IsNullOrEmpty()).ToList();

                            // Text made only of separators, such as ";;", gives an empty list, so
                            // nothing is sent and no alert appears. If any address fails the
                            // check, nothing is sent and the exception lists only the invalid
                            // ones, joined with "'; '".
                            if (emails.Count > 0)
                            {
                                // Check
                                if (emails.All(EmailUtils.CheckIsValidEmail))
                                {
                                    _serverCommunicationService.SendReportOnEmail(String.Join(";", emails), auditId);
                                }
                                else
                                {
                                    // Invalid emails.
                                    throw new System.ComponentModel.DataAnnotations.ValidationException(
                                        String.Format(Resources.InvalidEmails,
                                            string.Join("'; '", emails.Where(e => !EmailUtils.CheckIsValidEmail(e)))));
                                }
                            }
                            // Unit.Default only fills the generic result type.
                            return Unit.Default;
                        },
                            (Unit result) =>
                            {
                                if (emails != null && emails.Count > 0)
                                {
                                    _popUpController.ShowOkAlert(string.Format(Resources.ReportSuccessfullySendedFormat, string.Join("; ", emails)));
                                    // The raw typed text is saved rather than the normalized list,
                                    // so the next prompt shows exactly what the user entered.
                                    loginInfo.LastUsedReportEmail = pair.Value;
                                    _entityService.SaveAsSingleton(loginInfo);
                                }
                            },
                            error =>
                            {
                                // The error is the task's AggregateException, and InnerException
                                // is its first inner exception. Because this handler is passed,
                                // the base controller's own lookup is skipped, and this check
                                // alone chooses between the validation text and the generic error.
                                if (error.InnerException is System.ComponentModel.DataAnnotations.ValidationException)
                                {
                                    _popUpController.ShowErrorAlert(error.InnerException.Message);
                                }
                                else
                                {
                                    _popUpController.ShowCommonError();
                                }
                            }
                        );
                    }
                }),
                InputDialogType.Text, 256);
        }

        public void SendReportByAuditIfNeeded(Guid processedAuditId,[NotNull] Action afterSync)
        {
	        // An intent is saved only when none exists for this audit, so repeated calls do not
	        // create duplicates.
	        if (_entityService.GetAll<SendReportIntent>(p => p.ProcessedAuditId == processedAuditId).FirstOrDefault() == null)
	        {
		        var intent = new SendReportIntent
		        {
			        ProcessedAuditId = processedAuditId,
		        };
		        _entityService.Save(intent, false);
	        }


			// The sync runs even when an intent already existed.
			_popUpController.RunWithProgressBar(null, Resources.BuildAndSendReport,
				() => _synchronizationService.Sync(), syncResult =>
					{
						// Only Unauthorized shows an alert, and afterSync then waits until that
						// alert is dismissed; other results and exceptions call afterSync at once,
						// so the caller always continues.
						if (syncResult == SyncResultState.Unauthorized)
						{
							_popUpController.ShowErrorAlert(_synchronizationService.GetCommonSyncErrorText(syncResult),a => afterSync.Invoke());
						}
						else
						{
							afterSync.Invoke();
						}

					}, e => afterSync.Invoke()
			);
        }
	}
}
