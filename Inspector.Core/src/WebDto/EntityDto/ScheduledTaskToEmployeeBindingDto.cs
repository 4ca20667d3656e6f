/*
 * Binds one employee to one scheduled task template, with a parameterless constructor for
 * deserializers and a full one for building bindings in code.
 */
using System;
using JetBrains.Annotations;

namespace Inspector.Core.WebDto.EntityDto
{
    public sealed class ScheduledTaskToEmployeeBindingDto : EntityDto
    {
        [UsedImplicitly]
        public ScheduledTaskToEmployeeBindingDto()
        {
        }

        public ScheduledTaskToEmployeeBindingDto(Guid id, Guid employeeId, bool deleted,
            Guid scheduledTaskTemplateId)
        {
            // Revision is not passed in, so it stays at 0 for bindings built here.
            Id = id;
            EmployeeId = employeeId;
            Deleted = deleted;
            ScheduledTaskTemplateId = scheduledTaskTemplateId;
        }

        public Guid EmployeeId { get; set; }
        public Guid ScheduledTaskTemplateId { get; set; }
    }
}
