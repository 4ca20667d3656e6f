/*
 * Links one employee to one inspected object by their ids.
 */
using System;

namespace Inspector.Core.Entities
{
    public sealed class EmployeeToInspectObjectBinding : Common.EntitiesInfrastructure.Entities.Entity
    {
        public Guid EmployeeId { get; set; }
        public Guid InspectObjectId { get; set; }
    }
}
