/*
 * Planned audit task with start and due dates, a template, an assignee, a target object, an
 * optional processed audit and a close date. The full constructor sets every stored property,
 * including the inherited Id, Name and Deleted; the parameterless one leaves all of them at their
 * defaults. As an ITaskWithDeadline it reports Status through ScheduledTaskStatus and always null
 * through ExecutionTaskStatus, and ExecutionTaskComparer orders it by StartDate before DueDate.
 */
using System;
using Common.EntitiesInfrastructure.Entities;
using Inspector.Core.Interfaces;
using JetBrains.Annotations;

namespace Inspector.Core.Entities
{
    public sealed class ScheduledTask : NamedEntity, ITaskWithDeadline
    {
        [UsedImplicitly]
        public ScheduledTask() {}
        /// <summary>
        /// Parameter order differs from property order: inspectedObjectId maps to
        /// SelectedInspectObjectId, and templateId maps to TemplateId, which is separate from
        /// auditTemplateId.
        /// </summary>
        public ScheduledTask(Guid id, Guid? inspectedObjectId, DateTime startDate, DateTime dueDate, Guid templateId, string name, bool deleted, Guid? assigneeId, Guid? processedAuditId, DateTime? closeDate, ScheduledTaskStatus status, Guid? auditTemplateId, string comment)
        {
            Id = id;
            Name = name;
            Deleted = deleted;
            SelectedInspectObjectId = inspectedObjectId;
            StartDate = startDate;
            DueDate = dueDate;
            TemplateId = templateId;
            AssigneeId = assigneeId;
            ProcessedAuditId = processedAuditId;
            CloseDate = closeDate;
            Status = status;
            AuditTemplateId = auditTemplateId;
            Comment = comment;
        }

        public DateTime? CloseDate { get; set; }
        public Guid? ProcessedAuditId { get; set; }
        public Guid? SelectedInspectObjectId { get; set; }
        public Guid? AssigneeId { get; set; }
        public DateTime StartDate { get; set; }
        public ScheduledTaskStatus? ScheduledTaskStatus => Status;
        public ExecutionTaskStatus? ExecutionTaskStatus => null;
        public string Comment { get; set; }
        public DateTime DueDate { get; set; }
        public Guid TemplateId { get; set; }
        public ScheduledTaskStatus Status { get; set; }
        public Guid? AuditTemplateId { get; set; }

        Guid ITask.Id
        {
            get { return Id; }
            set { Id = value; }
        }
    }
}
