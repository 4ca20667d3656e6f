/*
 * Plain row for the history report, not an entity: one audit run with its start time, inspector,
 * template and object names, completion percentage and closed flag.
 */
using System;
using JetBrains.Annotations;

namespace Inspector.Core.Entities
{
    [UsedImplicitly]
    public sealed class HistoryReportRow
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public DateTime StartTime { get; set; }
        public Guid InspectorId { get; set; }
        public float PercentOfCompletedTasks { get; set; }
        public Guid AuditTemplateId { get; set; }
        public string AuditTemplateName { get; set; }
        public Guid InspectObjectId { get; set; }
        public string InspectObjectName { get; set; }
        public bool IsClosed { get; set; }
    }
}
