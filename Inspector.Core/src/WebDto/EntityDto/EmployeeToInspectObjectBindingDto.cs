/*
 * Links one employee to one inspect object by their Guids, alongside the shared Id, Revision and
 * Deleted fields.
 */
using System;

namespace Inspector.Core.WebDto.EntityDto
{
    public sealed class EmployeeToInspectObjectBindingDto : EntityDto
    {
        public Guid EmployeeId { get; set; }
        public Guid InspectObjectId { get; set; }
    }
}
