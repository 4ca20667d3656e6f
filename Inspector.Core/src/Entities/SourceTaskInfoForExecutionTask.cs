/*
 * Plain holder of an execution task's source audit name, task name and object id.
 */
using System;

namespace Inspector.Core.Entities
{
    public sealed class SourceTaskInfoForExecutionTask
    {
        public string SourceAuditName { get; set; }
        public string SourceTaskName { get; set; }
        public Guid SelectedInspectObjectId { get; set; }
    }
}
