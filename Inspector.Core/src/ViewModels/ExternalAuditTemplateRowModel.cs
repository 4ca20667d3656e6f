/*
 * Immutable row for one external audit template, holding its id, name and description plus a
 * command; running the command hands this same row to the owner's callback, which decides what
 * loading it means.
 */
using System;
using JetBrains.Annotations;
using MvvmCross.Core.ViewModels;

namespace Inspector.Core.ViewModels
{
    public sealed class ExternalAuditTemplateRowModel : BaseViewModel
    {
        public ExternalAuditTemplateRowModel([NotNull] Guid externalAuditTemplateId, [NotNull] string name, [NotNull] string description,
                                             [NotNull] Action<ExternalAuditTemplateRowModel> loadExternalAudit)
        {
            // The lambda captures this, so the callback can read the chosen template id.
            LoadExternalAuditCommand = new MvxCommand(() => loadExternalAudit(this));
            ExternalAuditTemplateId = externalAuditTemplateId;
            Name = name;
            Description = description;
        }

        [NotNull]
        public MvxCommand LoadExternalAuditCommand { get; }

        [NotNull]
        public Guid ExternalAuditTemplateId { get; }

        [NotNull]
        public string Name { get; }

        [NotNull]
        public string Description { get; }
    }
}
