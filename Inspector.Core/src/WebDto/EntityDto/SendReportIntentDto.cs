/*
 * Asks for a report on one processed audit and is sent up in SyncRequest.SendReportIntents.
 */
using System;

namespace Inspector.Core.WebDto.EntityDto
{
    public class SendReportIntentDto
    {
        public Guid ProcessedAuditId { get; set; }
    }
}
