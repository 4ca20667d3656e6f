/*
 * Records a pending report send for one processed audit by its id.
 */
using System;

namespace Inspector.Core.Entities
{
    public sealed class SendReportIntent: Common.EntitiesInfrastructure.Entities.Entity
    {
        public Guid ProcessedAuditId { get; set; }
    }
}
