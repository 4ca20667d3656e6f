/*
 * Checklist template placed by Order, flagged by RequireVerifiable and tied to its parent audit
 * template through a required AuditTemplateId.
 */
using System;

namespace Inspector.Core.WebDto.EntityDto
{
    public class CheckListTemplateDto : NamedEntityDto
    {
        public int Order { get; set; }
        public bool RequireVerifiable { get; set; }
        public Guid AuditTemplateId { get; set; }
    }
}
