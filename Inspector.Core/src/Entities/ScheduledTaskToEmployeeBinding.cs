/*
 * Links one employee to a scheduled task template by their ids. The full constructor sets Id,
 * Deleted and both ids without checks; the parameterless one leaves all of them at their defaults.
 */
using System;
using Common.EntitiesInfrastructure.Entities;
using JetBrains.Annotations;

namespace Inspector.Core.Entities
{
    public sealed class ScheduledTaskToEmployeeBinding : Common.EntitiesInfrastructure.Entities.Entity
    {
        [UsedImplicitly]
        public ScheduledTaskToEmployeeBinding() {}
        public ScheduledTaskToEmployeeBinding(Guid id, Guid employeeId, bool deleted, Guid scheduledTaskTemplateId)
        {
            Id = id;
            EmployeeId = employeeId;
            Deleted = deleted;
            ScheduledTaskTemplateId = scheduledTaskTemplateId;
        }

        public Guid EmployeeId { get; set; }
        public Guid ScheduledTaskTemplateId { get; set; }
    }
}
