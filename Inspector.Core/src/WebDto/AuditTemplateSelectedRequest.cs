/*
 * Carries a chain Guid and an audit Guid as a plain request body with no base class.
 */
using System;

namespace Inspector.Core.WebDto
{
    public class AuditTemplateSelectedRequest
    {
        public Guid ChainId { get; set; }
        public Guid AuditId { get; set; }
    }
}
