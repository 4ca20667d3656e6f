/*
 * Client half of a sync exchange: for each entity collection it pairs an integer
 * known-server-revision counter with an array of DTOs to send, and adds the chain, the logged-in
 * employee, a history window in days and the app protocol. SyncResponce repeats the same counter
 * names. Some collections go up as a counter only, and report intents go up as an array only.
 */
using System;
using Inspector.Core.WebDto.EntityDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Inspector.Core.WebDto
{
    public class SyncRequest
    {
        public Guid ChainId { get; set; }
        public Guid? LoginEmployeeId { get; set; }
        /// <summary>
        /// Nullable day count, so a request can leave the history window unset.
        /// </summary>
        public int? DaysDownloadForHistory { get; set; }
        public int AuditTemplateKnownServerRevision { get; set; }
        public AuditTemplateDto[] AuditTemplates { get; set; }
        /// <summary>
        /// Counter names use Know or Known as written; Json.NET takes keys from property names by
        /// default, so these spellings must match on both ends.
        /// </summary>
        public int AuditToRoleBindingKnowServerRevision { get; set; }
        public AuditToRoleBindingDto[] AuditToRoleBindings { get; set; }
        public int EmployeeToInspectObjectBindingKnowServerRevision { get; set; }
        public EmployeeToInspectObjectBindingDto[] EmployeeToInspectObjectBindings { get; set; }
        public int CheckListTemplateKnownServerRevision { get; set; }
        public CheckListTemplateDto[] CheckListTemplates { get; set; }
        public int TaskTemplateKnownServerRevision { get; set; }
        public TaskTemplateDto[] TaskTemplates { get; set; }
        public int ProcessedAuditKnownServerRevision { get; set; }
        public ProcessedAuditDto[] ProcessedAudits { get; set; }
        public int ProcessedCheckListKnownServerRevision { get; set; }
        public ProcessedCheckListDto[] ProcessedCheckLists { get; set; }
        public int ProcessedTaskKnownServerRevision { get; set; }
        public ProcessedTaskDto[] ProcessedTasks { get; set; }
        /// <summary>
        /// Employees go up with both a counter and an array; inspect objects, image infos, roles
        /// and scheduled-task bindings send only their counters.
        /// </summary>
        public int EmployeeKnownServerRevision { get; set; }
        public int InspectObjectKnownServerRevision { get; set; }
        public EmployeeDto[] Employees { get; set; }
        public int ImageInfosKnownServerRevision { get; set; }
        public int RoleKnownServerRevision { get; set; }
        public int ExecutionTaskKnowServerRevision { get; set; }
        public ExecutionTaskDto[] ExecutionTasks { get; set; }
        /// <summary>
        /// Report intents have no revision counter of their own.
        /// </summary>
        public SendReportIntentDto[] SendReportIntents { get; set; }
        public int ScheduledTasksKnownServerRevision { get; set; }
        public ScheduledTaskDto[] ScheduledTasks { get; set; }
        public int ScheduledTaskToEmployeeBindingsKnownRevision { get; set; }

        /// <summary>
        /// AppProtocol is written as its enum member name.
        /// </summary>
        [JsonConverter(converterType: typeof(StringEnumConverter))]
        public AppProtocol AppProtocol { get; set; }
    }
}
