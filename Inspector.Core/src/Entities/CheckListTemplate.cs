/*
 * Named checklist template inside an audit template, with a sort order and a verifier requirement.
 */
using System;

namespace Inspector.Core.Entities
{
    public class CheckListTemplate : NamedEntity
    {
        public int Order { get; set; }
        public bool RequireVerifiable { get; set; }
        public Guid AuditTemplateId { get; set; }
    }
}
