/*
 * Server half of the sync exchange, inheriting Success and Error: a SyncResultState plus, for each
 * collection, a known-server-revision counter and an array of DTOs. It has arrays for all fifteen
 * collections whose counters SyncRequest sends, including inspect objects, image infos, roles and
 * scheduled-task bindings, which the request sends as counters only. Report intents have no
 * counterpart here.
 */
using Inspector.Core.Interfaces;
using Inspector.Core.WebDto.EntityDto;


namespace Inspector.Core.WebDto
{
    public class SyncResponce : ServerResponse
    {
        public SyncResultState ResultState { get; set; }
        public int AuditTemplateKnownServerRevision { get; set; }
        public AuditTemplateDto[] AuditTemplates { get; set; }
        /// <summary>
        /// Property names, including the Know and Known spellings, match SyncRequest so each
        /// counter keeps the same JSON key in both directions.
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
        public int EmployeeKnownServerRevision { get; set; }
        public EmployeeDto[] Employees { get; set; }
        public int InspectObjectKnownServerRevision { get; set; }
        public InspectObjectDto[] InspectObjects { get; set; }
        public int ImageInfosKnownServerRevision { get; set; }
        public ImageInfoDto[] ImageInfos { get; set; }
        public int ExecutionTaskKnowServerRevision { get; set; }
        public ExecutionTaskDto[] ExecutionTasks { get; set; }
        public int RoleKnownServerRevision { get; set; }
        public RoleDto[] Roles { get; set; }
        public int ScheduledTasksKnownServerRevision { get; set; }
        public ScheduledTaskDto[] ScheduledTasks { get; set; }
        /// <summary>
        /// This binding counter uses KnownRevision without Server, as it does in SyncRequest.
        /// </summary>
        public int ScheduledTaskToEmployeeBindingsKnownRevision { get; set; }
        public ScheduledTaskToEmployeeBindingDto[] ScheduledTaskToEmployeeBindings { get; set; }
    }
}
