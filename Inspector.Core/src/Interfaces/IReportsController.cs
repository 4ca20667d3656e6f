/*
 * Contract for exporting an audit and sending its report, with a callback for the sync step.
 */
using System;
namespace Inspector.Core.Interfaces
{
    public interface IReportsController
	{
		void ExportAudit (Guid auditId);
		void SendReportByAuditIfNeeded (Guid processedAuditId, Action afterSync);
    }
}
