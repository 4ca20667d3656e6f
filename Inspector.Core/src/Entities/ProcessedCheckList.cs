/*
 * Checklist inside a processed audit, optionally copied from a template, with an order and an
 * optional verifier employee id.
 */
using System;

namespace Inspector.Core.Entities
{
    public class ProcessedCheckList : NamedEntity
    {
        public Guid? CheckListTemplateId { get; set; }
        public int Order { get; set; }
        public bool RequireVerifiable { get; set; }
        public Guid? VerifiableId { get; set; }
        public Guid ProcessedAuditId { get; set; }
    }
}
