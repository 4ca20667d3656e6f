/*
 * Links one audit to one role by their Guids; as an EntityDto it also carries Id, Revision and
 * Deleted.
 */
using System;

namespace Inspector.Core.WebDto.EntityDto
{
    public sealed class AuditToRoleBindingDto : EntityDto
    {
        public Guid AuditId { get; set; }
        public Guid RoleId { get; set; }
    }
}
