/*
 * Builds template entities with default values, turns an audit template into a saved set of
 * processed audit, checklists and tasks, and soft-deletes checklist and task templates. It also
 * computes weighted completion percentages and runs raw SQL lookups for employees, reports,
 * execution tasks and scheduled tasks. Every read and write goes through the injected entity
 * service, via GetAll with a predicate, Save, RunInTransaction and ExecuteQuery. The session
 * service supplies the current user, who becomes the inspector of new audits and decides edit
 * rights. Sibling templates keep a dense, 0-based Order: a new item takes the count of live
 * siblings, and a deletion shifts the later ones down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Collections;
using Common.Interfaces;
using Inspector.Core.Converters;
using Inspector.Core.Entities;
using Inspector.Core.Interfaces;

namespace Inspector.Core.Services
{
    public sealed class BusinessLogicService : IBusinessLogicService
    {
        /// <summary>
        /// Source of every query and save in this class; nothing is cached between calls.
        /// </summary>
        private readonly IEntityService entityService;
        /// <summary>
        /// Read for the current user's Id and admin flag at the moment of each call.
        /// </summary>
        private readonly IAppSessionService appSessionService;

        public BusinessLogicService(IEntityService entityService, IAppSessionService appSessionService)
        {
            this.entityService = entityService;
            this.appSessionService = appSessionService;
        }

        /// <summary>
        /// The ?? only replaces null, so an empty name is kept as given rather than replaced by the
        /// resource text.
        /// </summary>
        public Employee GetNewEmployee(string employeeName = null, bool isAdmin = false)
        {
            return new Employee
            {
                Name = employeeName ?? Resources.NewEmployee,
                IsAdminInInspector = isAdmin
            };
        }

        public InspectObject GetNewInspectObject(string inspectObjectName = null)
        {
            return new InspectObject {Name = inspectObjectName ?? Resources.NewInspectedObject};
        }

        public AuditTemplate GetNewAudit()
        {
            return new AuditTemplate {Description = Resources.ChecklistDesription, Name = Resources.NewChecklist};
        }

        /// <summary>
        /// Order is the number of live checklists already under the parent, so with existing orders
        /// 0, 1 and 2 the new block gets 3 and lands at the end.
        /// </summary>
        public CheckListTemplate GetNewCheckList(AuditTemplate parrent)
        {
            var count = entityService.GetAll<CheckListTemplate>(c => !c.Deleted && c.AuditTemplateId == parrent.Id).Count;
            return new CheckListTemplate
            {
                Name = Resources.NewBlock,
                Order = count,
                AuditTemplateId = parrent.Id,
                RequireVerifiable = true
            };
        }

        /// <summary>
        /// Order is the count of live tasks in the parent checklist, which appends the new check
        /// after the existing ones.
        /// </summary>
        public TaskTemplate GetNewTaskTemplate(CheckListTemplate parrent, TaskType taskType)
        {
            var count = entityService.GetAll<TaskTemplate>(t => !t.Deleted && t.CheckListId == parrent.Id).Count;
            var task = new TaskTemplate
            {
                Name = Resources.NewCheck,
                Description = string.Empty,
                CheckListId = parrent.Id,
                Order = count,
                CanSkipTask = true
            };
            // Only Question and Mark tasks get a nonzero weight; a weight of 0 keeps other types
            // from affecting completion percentages.
            task.Weight = taskType == TaskType.Question || taskType == TaskType.Mark ? 50 : 0;
            task.TaskType = taskType;
            task.MaxValue = taskType == TaskType.Mark ? 5 : 0;
            return task;
        }

        /// <summary>
        /// The new audit belongs to the session user and starts now in local time; only live
        /// checklists and tasks are copied, and the result is saved before it is returned.
        /// </summary>
        public ProcessedAudit GenerateProcessedAuditWithAllTasks(AuditTemplate template)
        {
            if (template == null)
            {
                throw new ArgumentNullException(nameof(template));
            }

            ProcessedAudit processedAudit = new ProcessedAudit
            {
                AuditTemplateId = template.Id,
                Name = template.Name,
                InspectorId = appSessionService.User.Id,
                StartTime = DateTime.Now
            };

            var allCheckListTemplatesFromAudit = entityService.GetAll<CheckListTemplate>(c => c.AuditTemplateId == template.Id && !c.Deleted);
            // All live tasks are loaded in one query and then filtered in memory to those whose
            // CheckListId is one of this audit's checklists.
            var allTaskTemplateFromCheckLists = entityService.GetAll<TaskTemplate>(t => !t.Deleted).Where(t => CollectionHelper.In(t.CheckListId, allCheckListTemplatesFromAudit.Select(c => c.Id))).ToList();

            // Each live checklist maps to its own task list, which is empty when it has no tasks.
            var checkListTemplatesWithTasks = allCheckListTemplatesFromAudit
                .ToDictionary(c => c, c => allTaskTemplateFromCheckLists.Where(a => a.CheckListId == c.Id).ToList());
            // Checklists without tasks are dropped here, so the processed audit never gets an
            // empty checklist.
            var processedCheckListsWithTasks = checkListTemplatesWithTasks
                .Where(pair => pair.Value.Any())
                .Select(pair =>
                {
                    // ProcessedAuditId copies processedAudit.Id as it is now, before any Save
                    // runs.
                    var processedCheckList = new ProcessedCheckList
                    {
                        Name = pair.Key.Name,
                        CheckListTemplateId = pair.Key.Id,
                        RequireVerifiable = pair.Key.RequireVerifiable,
                        Order = pair.Key.Order,
                        ProcessedAuditId = processedAudit.Id
                    };
                    // This is a deferred query. It is enumerated when the transaction below saves
                    // it.
                    IEnumerable<ProcessedTask> tasks = pair.Value.Select(taskTemplate => new ProcessedTask
                    {
                        Name = taskTemplate.Name,
                        TaskTemplateId = taskTemplate.Id,
                        Order = taskTemplate.Order,
                        Question = taskTemplate.Question,
                        RequiredQuestion = taskTemplate.RequiredQuestion,
                        CanSkipTask = taskTemplate.CanSkipTask,
                        Description = taskTemplate.Description,
                        CheckResult = CheckResultType.NotSelected,
                        ProcessedCheckListId = processedCheckList.Id,
                        Weight = taskTemplate.Weight,
                        TaskType = taskTemplate.TaskType,
                        RequirePhoto = taskTemplate.RequirePhoto,
                        MaxValue = taskTemplate.MaxValue
                    });
                    // ToDictionary runs this lambda once per checklist, so each processed
                    // checklist exists once and the deferred task query reads the Id of that same
                    // instance.
                    return new KeyValuePair<ProcessedCheckList, IEnumerable<ProcessedTask>>(processedCheckList, tasks);
                })
                .ToDictionary(pair => pair.Key, pair => pair.Value);

            // One transaction saves parents before children: the audit, then the checklists, then
            // all tasks flattened into one sequence; a failure inside leaves none of them
            // committed.
            entityService.RunInTransaction(() =>
            {
                entityService.Save(processedAudit);
                entityService.Save(processedCheckListsWithTasks.Keys);
                entityService.Save(CollectionHelper.Concat(processedCheckListsWithTasks.Values));
            });
            return processedAudit;
        }

        /// <summary>
        /// Soft-deletes the checklist and closes the gap in Order among its live siblings. Example:
        /// orders 0, 1, 2, 3 and deleting 1 leaves 0, 2→1, 3→2. The item being deleted is among the
        /// loaded siblings, but its own Order is not greater than itself, so it is not shifted.
        /// </summary>
        public void DeleteCheckList(CheckListTemplate checkListToDelete)
        {
            if (checkListToDelete == null)
            {
                throw new ArgumentNullException(nameof(checkListToDelete));
            }
            
            var checkLists =
                entityService.GetAll<CheckListTemplate>(
                    c => (c.AuditTemplateId == checkListToDelete.AuditTemplateId) && !c.Deleted);

            List<CheckListTemplate> checkListsToSave = new List<CheckListTemplate>();

            checkLists.Where(c => c.Order > checkListToDelete.Order).ForEach(c =>
            {
                c.Order--;
                checkListsToSave.Add(c);
            });

            checkListToDelete.Deleted = true;
            checkListsToSave.Add(checkListToDelete);
            // One Save call writes the shifted siblings and the deleted checklist; untouched
            // siblings are not saved.
            entityService.Save(checkListsToSave);
        }

        /// <summary>
        /// Same gap-closing soft delete as DeleteCheckList, applied to the live tasks of one
        /// checklist.
        /// </summary>
        public void DeleteTask(TaskTemplate taskToDelete)
        {
            if (taskToDelete == null)
            {
                throw new ArgumentNullException(nameof(taskToDelete));
            }

            var tasks = entityService.GetAll<TaskTemplate>(t => (t.CheckListId == taskToDelete.CheckListId) && !t.Deleted);

            List<TaskTemplate> tasksToSave = new List<TaskTemplate>();

            tasks.Where(t => t.Order > taskToDelete.Order).ForEach(t =>
            {
                t.Order--;
                tasksToSave.Add(t);
            });
            
            taskToDelete.Deleted = true;
            tasksToSave.Add(taskToDelete);
            entityService.Save(tasksToSave);
        }

        /// <summary>
        /// Among unclosed, unscheduled audits of this template by this inspector, picks the one
        /// with the smallest Id, which is a stable choice but not ordered by start time; returns
        /// null when none exist.
        /// </summary>
        public ProcessedAudit GetStartedNotClosedAudit(AuditTemplate template, Employee inspecor)
        {
            if (template == null)
            {
                throw new ArgumentNullException(nameof(template));
            }

            if (inspecor == null)
            {
                throw new ArgumentNullException(nameof(inspecor));
            }

            return
                GetAllNotClosedProcessedAuditsWithoutSchedule(template.Id, inspecor.Id)
                    .OrderBy(a => a.Id)
                    .FirstOrDefault();
        }

        /// <summary>
        /// One query loads the checklists, then one more query per checklist loads its tasks; a
        /// checklist without tasks maps to an empty list.
        /// </summary>
        public Dictionary<CheckListTemplate, List<TaskTemplate>> GetCheckListsWithTasks(AuditTemplate audit)
        {
            if (audit == null)
            {
                throw new ArgumentNullException(nameof(audit));
            }

            var checkLists = entityService.GetAll<CheckListTemplate>(c => !c.Deleted && c.AuditTemplateId == audit.Id);
            return checkLists.ToDictionary(checkList => checkList, 
                checkList => entityService.GetAll<TaskTemplate>(t => !t.Deleted && t.CheckListId == checkList.Id).ToList());
        }

        public Dictionary<ProcessedCheckList, List<ProcessedTask>> GetProcessedCheckListsWithTasks(ProcessedAudit audit)
        {
            if (audit == null)
            {
                throw new ArgumentNullException(nameof(audit));
            }

            var checkLists = entityService.GetAll<ProcessedCheckList>(c => !c.Deleted && c.ProcessedAuditId == audit.Id);
            return checkLists.ToDictionary(checkList => checkList,
                checkList => entityService.GetAll<ProcessedTask>(t => !t.Deleted && t.ProcessedCheckListId == checkList.Id).ToList());
        }

        /// <summary>
        /// The percentage covers all live tasks across all live processed checklists of the audit,
        /// weighted together rather than averaged per checklist.
        /// </summary>
        public float CalculateAuditCompletePercent(ProcessedAudit processedAudit)
        {
            if (processedAudit == null)
            {
                throw new ArgumentNullException(nameof(processedAudit));
            }

            var processedCheckListsWithTasks = GetProcessedCheckListsWithTasks(processedAudit);
            var allTasks = CollectionHelper.Concat(processedCheckListsWithTasks.Values).ToList();
            return CalculatePercentOfCompletedTasks(allTasks);
        }

        public float CalculateCheckListCompletePercent(ProcessedCheckList processedCheckList)
        {
            if (processedCheckList == null)
            {
                throw new ArgumentNullException(nameof(processedCheckList));
            }

            var tasks = entityService.GetAll<ProcessedTask>(t => !t.Deleted && t.ProcessedCheckListId == processedCheckList.Id);
            // A checklist with no live tasks counts as fully complete.
            if (tasks.Count == 0)
            {
                return 100f;
            }
            return CalculatePercentOfCompletedTasks(tasks);
        }

        /// <summary>
        /// Percentage is the sum of Multiplier × Weight divided by the weight of non-skipped tasks.
        /// Example: two unskipped tasks of weight 50 with Multiplier 1 and 0 give 50 × 100 / 100 =
        /// 50.
        /// </summary>
        private float CalculatePercentOfCompletedTasks(List<ProcessedTask> tasks)
        {
            // Skipped tasks drop out of the denominator, but the numerator still sums every task.
            // The result therefore relies on skipped tasks contributing a zero product.
            var maxWeight = tasks.Where(t => t.CheckResult != CheckResultType.Skip).Sum(t => t.Weight);
            // Zero happens when every task is skipped or has weight 0; it returns 100 instead of
            // dividing by zero.
            if (maxWeight == 0)
            {
                return 100f;
            }
            var checkListWeight = tasks.Sum(t => t.Multiplier * t.Weight);

            // The division is done in double and rounded to AuditResultDigits places before
            // narrowing to float.
            return (float)Math.Round(checkListWeight * 100d / (float)maxWeight, CommonConstants.AuditResultDigits);
        }

        /// <summary>
        /// Admins may edit any audit; other users only audits where they are the inspector.
        /// </summary>
        public bool CurrentUserCanEditAudit(ProcessedAudit audit)
        {
            if (audit == null)
            {
                throw new ArgumentNullException(nameof(audit));
            }

            return appSessionService.User.IsAdminInInspector || audit.InspectorId.Equals(appSessionService.User.Id);
        }

        public List<Employee> GetEmplyeesWorkedAtObject(Guid inspectObjectId)
        {
            // Employees with a live binding to this object come first in the result.
            var employeesOnObject = entityService.ExecuteQuery<Employee>(string.Format(@"
select e.* from Employee as e 
inner join EmployeeToInspectObjectBinding as b on e.Id = b.EmployeeId 
where e.Deleted = 0 and b.InspectObjectId = '{0}' and b.Deleted = 0", inspectObjectId));

            // Then employees with no live binding to any object; someone bound only to other
            // objects appears in neither list.
            var employeesWhoDoNotWorkHere = entityService.ExecuteQuery<Employee>(@"
select e.* from Employee as e 
where e.Deleted = 0 and e.Id not in (select distinct(b.EmployeeId) from EmployeeToInspectObjectBinding as b where b.Deleted = 0)");

            return employeesOnObject.Concat(employeesWhoDoNotWorkHere).ToList();
        }

        /// <summary>
        /// An employee without live bindings gets every live object. Otherwise the join returns
        /// bound objects in binding order, and a binding whose object is deleted or absent drops
        /// out.
        /// </summary>
        public List<InspectObject> GetEmployeeWorkPlaces(Employee employee)
        {
            var employeeToInspectObjectBindings =
                entityService.GetAll<EmployeeToInspectObjectBinding>(b => b.EmployeeId == employee.Id && !b.Deleted);
            var allInspectObjects = entityService.GetAll<InspectObject>(o => !o.Deleted);
            if (employeeToInspectObjectBindings.Count == 0)
            {
                return allInspectObjects;
            }

            return employeeToInspectObjectBindings.Join(
                    allInspectObjects,
                    b => b.InspectObjectId,
                    i => i.Id,
                    (b, i) => i)
                .ToList();
        }

        /// <summary>
        /// Computes the audit percentage in SQL: Weight × Multiplier over Weight, both summed over
        /// non-skipped tasks and rounded to 2 places. An audit whose total is 0 or that has no
        /// tasks gets 100 through the ELSE branch. The inner joins drop audits whose template or
        /// inspected object row is missing.
        /// </summary>
        public List<HistoryReportRow> GetHistoryReportTasks()
        {
            return entityService.ExecuteQuery<HistoryReportRow>(@"SELECT a.Id, a.Name, a.StartTime, a.InspectorId, a.AuditTemplateId, a.IsClosed, t.Name as AuditTemplateName,
        a.SelectedInspectObjectId as InspectObjectId, i.Name as InspectObjectName,
        (CASE WHEN TotalAuditWeight.TotalWeight != 0
                   THEN round(100*SuccessAuditWeight.SucessWeight/ cast(TotalAuditWeight.TotalWeight as float), 2)
                   ELSE 100 END) as PercentOfCompletedTasks
FROM ProcessedAudit AS a
LEFT JOIN (SELECT  a.Id AS Id, SUM(t.Weight * t.Multiplier) AS SucessWeight
FROM ProcessedAudit AS a
            INNER JOIN ProcessedCheckList AS c ON c.ProcessedAuditId = a.Id
            INNER JOIN ProcessedTask AS t ON t.ProcessedCheckListId = c.Id
            WHERE t.CheckResultTypeString != 'Skip'
            GROUP BY a.Id) AS SuccessAuditWeight ON a.Id = SuccessAuditWeight.Id
LEFT JOIN (SELECT  a.Id, SUM(t.Weight) AS TotalWeight
FROM ProcessedAudit AS a
            INNER JOIN ProcessedCheckList AS c ON c.ProcessedAuditId = a.Id
            INNER JOIN ProcessedTask AS t ON t.ProcessedCheckListId = c.Id
WHERE t.CheckResultTypeString != 'Skip'
           GROUP BY a.Id) AS TotalAuditWeight ON a.Id = TotalAuditWeight.Id
INNER JOIN AuditTemplate as t ON t.Id = a.AuditTemplateId
INNER JOIN InspectObject as i ON i.Id = a.SelectedInspectObjectId
WHERE a.Deleted = 0");
        }

        /// <summary>
        /// Walks from each execution task to its source processed task, then its checklist and
        /// audit, keeping those whose audit matches auditId.
        /// </summary>
        public List<ExecutionTask> GetAllBindedToAuditExecutionTasks(Guid auditId)
        {
            return entityService.ExecuteQuery<ExecutionTask>(
                @"select et.* from ExecutionTask as et join ProcessedTask as t on t.Id=et.SourceProcessedTaskId join ProcessedCheckList as c on c.Id=t.ProcessedCheckListId join ProcessedAudit as a on a.Id=c.ProcessedAuditId " +
                $"where a.Id='{auditId}'");
        }

        /// <summary>
        /// The left join with the null check keeps only audits that no ScheduledTask row refers to,
        /// which marks them as started by hand.
        /// </summary>
        public List<ProcessedAudit> GetAllNotClosedProcessedAuditsWithoutSchedule(Guid templateId, Guid inspectorId)
        {
            return entityService.ExecuteQuery<ProcessedAudit>(
                "select a.* from ProcessedAudit as a left join ScheduledTask st on a.Id = st.ProcessedAuditId " +
                $"where a.AuditTemplateId='{templateId}' and a.Deleted = 0 and a.InspectorId='{inspectorId}' " +
                $"and st.ProcessedAuditId is null and a.IsClosed = 0");
        }

        /// <summary>
        /// Returns null when the task is not found; SingleOrDefault throws if the joins yield more
        /// than one row.
        /// </summary>
        public SourceTaskInfoForExecutionTask GetSourceTaskInfoForExecutionTask(Guid processedTaskId)
        {
            return
                entityService.ExecuteQuery<SourceTaskInfoForExecutionTask>(
                        "select a.Name as SourceAuditName, t.Name as SourceTaskName, a.SelectedInspectObjectId from ProcessedTask as t join ProcessedCheckList as c on c.Id=t.ProcessedCheckListId join ProcessedAudit as a on a.Id=c.ProcessedAuditId " +
                        $"where t.Id='{processedTaskId}'")
                    .SingleOrDefault();
        }

        /// <summary>
        /// Since AND binds before OR, the user matches through a live binding on the task's
        /// template or as assignee. The task must be due by now, or be overdue or completed, and
        /// must have started within the last 7 days. The inner join still requires some binding row
        /// for the template.
        /// </summary>
        public List<ScheduledTask> CompletedAndMissedTasks(DateTime now, Guid curentUserId)
        {
            return entityService.ExecuteQuery<ScheduledTask>("select distinct t.* from ScheduledTask t join ScheduledTaskToEmployeeBinding b on t.TemplateId = b.ScheduledTaskTemplateId "
                + $"where t.Deleted = 0 and (b.Deleted = 0 and b.EmployeeId = '{curentUserId}' or t.AssigneeId = '{curentUserId}') "
                + $"AND (t.DueDate <= '{now.ToSqlFormat()}' OR t.Status = {(int)TaskStatus.OverdueNotCompletted} OR t.Status = {(int)TaskStatus.OverdueRescheduled} "
                + $"OR t.Status = {(int)TaskStatus.Completed}) AND t.StartDate >= '{now.AddDays(-7).ToSqlFormat()}'");
        }

        /// <summary>
        /// Here the Accepted condition applies only to the assignee branch, while a live binding
        /// matches regardless of status. The due date must be strictly after now, and the status
        /// must be New or Accepted.
        /// </summary>
        public List<ScheduledTask> ActiveTasks(DateTime now, Guid curentUserId)
        {
            return entityService.ExecuteQuery<ScheduledTask>("select distinct t.* from ScheduledTask t join ScheduledTaskToEmployeeBinding b on t.TemplateId = b.ScheduledTaskTemplateId "
                + $"where t.Deleted = 0 and (b.Deleted = 0 and b.EmployeeId = '{curentUserId}' or t.AssigneeId = '{curentUserId}' and t.Status = {(int)TaskStatus.Accepted}) "
                + "and t.DueDate > '" + now.ToSqlFormat() + "'"
                + $"and (t.Status = {(int)TaskStatus.New} or t.Status = {(int)TaskStatus.Accepted})");
        }
    }
}
