/*
 * One audit run: the template, inspector and inspect object it uses, a start time and nullable end
 * time, a comment and a closed flag.
 */
using System;

namespace Inspector.Core.WebDto.EntityDto
{
    public class ProcessedAuditDto : NamedEntityDto
    {
        public Guid AuditTemplateId { get; set; }

        public Guid InspectorId { get; set; }

        public Guid SelectedInspectObjectId { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime? EndTime { get; set; }

        public string Comment { get; set; }
        
        public bool IsClosed { get; set; }
    }
}
