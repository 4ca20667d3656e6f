/*
 * Follow-up task with status, due date, assignee, creator and links to its source processed task
 * and object. As an ITaskWithDeadline it reports its own status through ExecutionTaskStatus and
 * always null through ScheduledTaskStatus.
 */
using System;
using Common.EntitiesInfrastructure.Entities;
using Inspector.Core.Interfaces;

namespace Inspector.Core.Entities
{
    public sealed class ExecutionTask : Common.EntitiesInfrastructure.Entities.Entity, ITaskWithDeadline
    {
        public string Description { get; set; }
        public ExecutionTaskStatus Status { get; set; }
        public DateTime DueDate { get; set; }
        public ScheduledTaskStatus? ScheduledTaskStatus => null;
        public ExecutionTaskStatus? ExecutionTaskStatus => Status;
        public DateTime? CloseDate { get; set; }
        public Guid? AssigneeId { get; set; }
        public Guid CreatorId { get; set; }
        public Guid? SourceProcessedTaskId { get; set; }
        public Guid? SelectedInspectObjectId { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Explicit ITask.Id reads and writes the inherited Id.
        /// </summary>
        Guid ITask.Id
        {
            get { return Id; }
            set { Id = value; }
        }
    }
}
