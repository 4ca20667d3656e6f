/*
 * Links one audit to one role by their ids; each binding row is a separate entity.
 */
using System;
using Common.EntitiesInfrastructure.Entities;
using Inspector.Core.Entities;

namespace Inspector.Core.Entities
{
    public sealed class AuditToRoleBinding : Common.EntitiesInfrastructure.Entities.Entity
    {
        public Guid AuditId { get; set; }
        public Guid RoleId { get; set; }
    }
}
