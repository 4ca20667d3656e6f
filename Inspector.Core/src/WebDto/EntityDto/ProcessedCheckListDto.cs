/*
 * Checklist inside a processed audit, linked by ProcessedAuditId; its template and verifiable
 * links are nullable, unlike the required AuditTemplateId of CheckListTemplateDto.
 */
using System;

namespace Inspector.Core.WebDto.EntityDto
{
    public class ProcessedCheckListDto : NamedEntityDto
    {
        public Guid? CheckListTemplateId { get; set; }
        public int Order { get; set; }
        public bool RequireVerifiable { get; set; }
        public Guid? VerifiableId { get; set; }
        public Guid ProcessedAuditId { get; set; }
    }
}
