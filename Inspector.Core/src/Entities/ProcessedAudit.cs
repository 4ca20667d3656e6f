/*
 * One run of an audit template by an inspector on a selected object, with a start time, an
 * optional end time, a comment and a closed flag.
 */
using System;

namespace Inspector.Core.Entities
{
    public class ProcessedAudit : NamedEntity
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
