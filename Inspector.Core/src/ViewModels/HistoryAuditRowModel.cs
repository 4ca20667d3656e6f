/*
 * One audit entry in the history list, kept beside group headers under the shared
 * BaseHistoryRowItem base. It carries display text, completion percent, the closed flag and the
 * ids needed to reopen the audit. Its command passes the row itself to the supplied callback.
 */
using System;
using MvvmCross.Core.ViewModels;

namespace Inspector.Core.ViewModels
{
    public sealed class HistoryAuditRowModel : BaseHistoryRowItem
    {
        public HistoryAuditRowModel(string text, string additionalText, float completePercent, bool isClosed, Guid processedAuditId, Guid auditTemplateId, Action<HistoryAuditRowModel> showAudit)
        {
            ShowSelectedAuditCommand = new MvxCommand(() => showAudit(this));
            Text = text;
            AdditionalText = additionalText;
            CompletePercent = completePercent;
            IsClosed = isClosed;
            ProcessedAuditId = processedAuditId;
            AuditTemplateId = auditTemplateId;
        }

        public MvxCommand ShowSelectedAuditCommand { get; }

        public string Text { get; }

        public string AdditionalText { get; }

        public float CompletePercent { get; }

        public bool IsClosed { get; }

        public Guid ProcessedAuditId { get; }

        public Guid AuditTemplateId { get; }
    }
}
