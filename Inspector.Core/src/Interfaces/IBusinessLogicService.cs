using System;
using System.Collections.Generic;
using Inspector.Core.Entities;
using JetBrains.Annotations;

namespace Inspector.Core.Interfaces
{
    // Facade of all BL functions for UI
    // Все функции должны активироваться из потока UI
    public interface IBusinessLogicService
    {
        [NotNull]
        Employee GetNewEmployee(string employeeName = null, bool isAdmin = false);
        [NotNull]
        InspectObject GetNewInspectObject(string inspectObjectName = null);
        [NotNull]
        AuditTemplate GetNewAudit();
        [NotNull]
        CheckListTemplate GetNewCheckList([NotNull]AuditTemplate parrent);
        [NotNull]
        TaskTemplate GetNewTaskTemplate([NotNull]CheckListTemplate parrent,TaskType taskType);

        /// <summary>
        /// Создает new processed audit на основе template со всеми tasks
        /// </summary>       
        [NotNull]
        ProcessedAudit GenerateProcessedAuditWithAllTasks([NotNull]AuditTemplate template);

        /// <summary>
        /// Возвращает ранее созданный/историчный ProcessedAudit
        /// </summary>
        [CanBeNull]
        ProcessedAudit GetStartedNotClosedAudit([NotNull]AuditTemplate template, [NotNull]Employee inspecor);

        /// <summary>
        /// Получить чеклисты этого ревизионного списка со своими заданиями
        /// </summary>       
        Dictionary<CheckListTemplate, List<TaskTemplate>> GetCheckListsWithTasks([NotNull]AuditTemplate audit);
        /// <summary>
        /// Получить обработанные чеклисты этой обработанной ревизии со своими обработанными заданиями
        /// </summary>       
        Dictionary<ProcessedCheckList, List<ProcessedTask>> GetProcessedCheckListsWithTasks([NotNull]ProcessedAudit audit);

        /// <summary>
        /// Удалить шаблон списка и все его связи
        /// </summary>       
        void DeleteCheckList([NotNull]CheckListTemplate checkListToDelete);
        /// <summary>
        /// Удалить шаблон задания и все его связи
        /// </summary>		
        void DeleteTask([NotNull]TaskTemplate task);
        /// <summary>
        /// Получить процент выполнения ревизионного списка
        /// </summary>        
        float CalculateAuditCompletePercent([NotNull]ProcessedAudit processedAudit);
        /// <summary>
        /// Получить процент выполнения чеклиста
        /// </summary>        
        float CalculateCheckListCompletePercent([NotNull]ProcessedCheckList processedCheckList);
		/// <summary>
		/// Проверить может ли текущий авторизованный и тот кто указан в аудите редактировать его
		/// </summary>
		bool CurrentUserCanEditAudit([NotNull]ProcessedAudit audit);
        /// <summary>
        /// Получить список сотрудников когда либо работавщих в данном объекте
        /// </summary>       
        List<Employee> GetEmplyeesWorkedAtObject(Guid inspectObjectId);
        /// <summary>
        /// Перечень объектов на которых когда либо был занят сотрудник
        /// </summary>        
        List<InspectObject> GetEmployeeWorkPlaces(Employee employee);
        /// <summary>
        /// Получить данные о выполнении задач аудита по всем объектам 
        /// </summary>        
        List<HistoryReportRow> GetHistoryReportTasks();
        /// <summary>
        /// Получить список всех запланированных заданий по конкретному шаблону ревизии
        /// </summary>        
        List<ExecutionTask> GetAllBindedToAuditExecutionTasks(Guid auditId);
        /// <summary>
        /// Получить список всех unclosed обработанных аудитов по шаблону с "ручным" выбором объекта
        /// </summary>        
        List<ProcessedAudit> GetAllNotClosedProcessedAuditsWithoutSchedule(Guid templateId, Guid inspectorId);
        /// <summary>
        /// Получить информацию по исходному заданию для запланированных
        /// </summary>        
        [CanBeNull]
        SourceTaskInfoForExecutionTask GetSourceTaskInfoForExecutionTask(Guid processedTaskId);
        /// <summary>
        /// Получить завершенные и пропущенные Scheduled Tasks
        /// </summary>        
        List<ScheduledTask> CompletedAndMissedTasks(DateTime date, Guid curentUserId);
        /// <summary>
        /// Получить активные задания
        /// </summary>        
        List<ScheduledTask> ActiveTasks(DateTime date, Guid currentUserId);
        
    }
}
