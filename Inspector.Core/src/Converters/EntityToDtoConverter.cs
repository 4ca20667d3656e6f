/*
 * Turns local entities into web DTOs, the reverse of most mappings in DtoToEntityConverter: each
 * public Convert method creates a new DTO and copies fields onto it. Shared fields come from two
 * private extension helpers, with SetFieldsFromNamedEntity calling SetFieldsFromEntity for Id and
 * Deleted and then adding Name. The execution-task, scheduled-task, scheduled-binding and
 * send-report conversions build their DTOs through an initializer or a constructor instead. Some
 * methods copy fewer fields than their counterparts in the other direction, as noted on each.
 */
using System;
using Inspector.Core.Entities;
using Inspector.Core.WebDto.EntityDto;
using JetBrains.Annotations;

namespace Inspector.Core.Converters
{
    public static class EntityToDtoConverter
    {
        /// <summary>
        /// Writes Id and Deleted onto the DTO and throws ArgumentNullException for a null dto or
        /// entity first; every converter that uses the helpers reaches this check, so a null entity
        /// passed to one of them fails here.
        /// </summary>
        [UtilityFunction, AssertionMethod]
        private static void SetFieldsFromEntity([JetBrains.Annotations.NotNull] this EntityDto dto,
                                                [JetBrains.Annotations.NotNull] Common.EntitiesInfrastructure.Entities.Entity entity)
        {
            if (dto == null) throw new ArgumentNullException("dto");
            if (entity == null) throw new ArgumentNullException("entity");
            dto.Id = entity.Id;
            dto.Deleted = entity.Deleted;
        }

        /// <summary>
        /// Calls SetFieldsFromEntity for Id and Deleted and then adds Name, so a named DTO needs
        /// only this one call.
        /// </summary>
        [UtilityFunction, AssertionMethod]
        private static void SetFieldsFromNamedEntity ([JetBrains.Annotations.NotNull] this NamedEntityDto dto,
                                                      [JetBrains.Annotations.NotNull] NamedEntity entity)
        {
            if (dto == null) throw new ArgumentNullException("dto");
            if (entity == null) throw new ArgumentNullException("entity");
            dto.SetFieldsFromEntity(entity);
            dto.Name = entity.Name;
        }

        [PublicAPI]
        public static AuditTemplateDto ConvertAuditTemplate([JetBrains.Annotations.NotNull] AuditTemplate entity)
        {
            var dto = new AuditTemplateDto();
            dto.SetFieldsFromNamedEntity(entity);
            dto.Description = entity.Description;
            return dto;
        }

        [PublicAPI]
        public static AuditToRoleBindingDto ConvertAuditToRoleBinding([JetBrains.Annotations.NotNull] AuditToRoleBinding entity)
        {
            var dto = new AuditToRoleBindingDto();
            dto.SetFieldsFromEntity(entity);
            dto.AuditId = entity.AuditId;
            dto.RoleId = entity.RoleId;
            return dto;
        }

        [PublicAPI]
        public static CheckListTemplateDto ConvertCheckListTemplate([JetBrains.Annotations.NotNull] CheckListTemplate entity)
        {
            var checkListTemplateDto = new CheckListTemplateDto();
            checkListTemplateDto.SetFieldsFromNamedEntity(entity);
            checkListTemplateDto.Order = entity.Order;
            checkListTemplateDto.RequireVerifiable = entity.RequireVerifiable;
            checkListTemplateDto.AuditTemplateId = entity.AuditTemplateId;
            return checkListTemplateDto;
        }

        /// <summary>
        /// Only Id, Deleted and Name are sent; IsInspector, IsAdminInInspector,
        /// DenyAttachPhotoFromGallery and RoleId, which DtoToEntityConverter.ConvertEmployee reads,
        /// are not written to the DTO here.
        /// </summary>
        [PublicAPI]
        public static EmployeeDto ConvertEmployee([JetBrains.Annotations.NotNull] Employee entity)
        {
            var employeeDto = new EmployeeDto();
            employeeDto.SetFieldsFromNamedEntity(entity);
            return employeeDto;
        }

        [PublicAPI]
        public static EmployeeToInspectObjectBindingDto ConvertEmployeeToInspectObjectBinding([JetBrains.Annotations.NotNull] EmployeeToInspectObjectBinding entity)
        {
            var dto = new EmployeeToInspectObjectBindingDto();
            dto.SetFieldsFromEntity(entity);
            dto.EmployeeId = entity.EmployeeId;
            dto.InspectObjectId = entity.InspectObjectId;
            return dto;
        }

        /// <summary>
        /// Reads entity members directly instead of using the helpers, so a null entity throws
        /// NullReferenceException and no Deleted value is carried; the same ten fields are read
        /// back by DtoToEntityConverter.ConvertExecutionTask.
        /// </summary>
        [PublicAPI]
        public static ExecutionTaskDto ConvertExecutionTask([JetBrains.Annotations.NotNull] ExecutionTask entity)
        {
            return new ExecutionTaskDto
            {
                Id = entity.Id, 
                Description = entity.Description, 
                Status = entity.Status, 
                DueDate = entity.DueDate, 
                CloseDate = entity.CloseDate, 
                AssigneeId = entity.AssigneeId, 
                CreatorId = entity.CreatorId, 
                SourceProcessedTaskId = entity.SourceProcessedTaskId, 
                SelectedInspectObjectId = entity.SelectedInspectObjectId, 
                Comment = entity.Comment
            };
        }

        /// <summary>
        /// Positional arguments must match the ScheduledTaskDto constructor's order. The entity's
        /// SelectedInspectObjectId fills the second slot, which DtoToEntityConverter reads back as
        /// the dto's InspectedObjectId.
        /// </summary>
        [PublicAPI]
        public static ScheduledTaskDto ConvertScheduledTask([JetBrains.Annotations.NotNull] ScheduledTask entity)
        {
            return new ScheduledTaskDto(entity.Id, 
                                        entity.SelectedInspectObjectId, 
                                        entity.StartDate, 
                                        entity.DueDate, 
                                        entity.TemplateId, 
                                        entity.Name, 
                                        entity.Deleted, 
                                        entity.AssigneeId, 
                                        entity.ProcessedAuditId, 
                                        entity.CloseDate, 
                                        entity.Status, 
                                        entity.AuditTemplateId, 
                                        entity.Comment);
        }

        /// <summary>
        /// Positional: Id, EmployeeId, Deleted, then ScheduledTaskTemplateId.
        /// </summary>
        [PublicAPI]
        public static ScheduledTaskToEmployeeBindingDto ConvertScheduledTaskToEmployeeBinding([JetBrains.Annotations.NotNull] ScheduledTaskToEmployeeBinding entity)
        {
            return new ScheduledTaskToEmployeeBindingDto(entity.Id,
                                                         entity.EmployeeId,
                                                         entity.Deleted,
                                                         entity.ScheduledTaskTemplateId);
        }

        /// <summary>
        /// Copies the same seven fields beyond the named ones as
        /// DtoToEntityConverter.ConvertProcessedAudit, in a different order, so the two directions
        /// agree.
        /// </summary>
        [PublicAPI]
        public static ProcessedAuditDto ConvertProcessedAudit([JetBrains.Annotations.NotNull] ProcessedAudit entity)
        {
            var dto = new ProcessedAuditDto();
            dto.SetFieldsFromNamedEntity(entity);
            dto.AuditTemplateId = entity.AuditTemplateId;
            dto.Comment = entity.Comment;
            dto.InspectorId = entity.InspectorId;
            dto.SelectedInspectObjectId = entity.SelectedInspectObjectId;
            dto.StartTime = entity.StartTime;
            dto.EndTime = entity.EndTime;
            dto.IsClosed = entity.IsClosed;
            return dto;
        }

        [PublicAPI]
        public static ProcessedCheckListDto ConvertProcessedCheckList([JetBrains.Annotations.NotNull] ProcessedCheckList entity)
        {
            var dto = new ProcessedCheckListDto();
            dto.SetFieldsFromNamedEntity(entity);
            dto.CheckListTemplateId = entity.CheckListTemplateId;
            dto.Order = entity.Order;
            dto.RequireVerifiable = entity.RequireVerifiable;
            dto.ProcessedAuditId = entity.ProcessedAuditId;
            dto.VerifiableId = entity.VerifiableId;
            return dto;
        }

        /// <summary>
        /// Copies the same fifteen fields beyond the named ones as
        /// DtoToEntityConverter.ConvertProcessedTask, including Answer, Note and Multiplier, which
        /// task templates do not carry.
        /// </summary>
        [PublicAPI]
        public static ProcessedTaskDto ConvertProcessedTask([JetBrains.Annotations.NotNull] ProcessedTask entity)
        {
            var dto = new ProcessedTaskDto();
            dto.SetFieldsFromNamedEntity(entity);
            dto.TaskTemplateId = entity.TaskTemplateId;
            dto.Order = entity.Order;
            dto.Question = entity.Question;
            dto.Answer = entity.Answer;
            dto.RequiredQuestion = entity.RequiredQuestion;
            dto.CanSkipTask = entity.CanSkipTask;
            dto.Description = entity.Description;
            dto.RequirePhoto = entity.RequirePhoto;
            dto.Note = entity.Note;
            dto.CheckResultTypeString = entity.CheckResultTypeString;
            dto.ProcessedCheckListId = entity.ProcessedCheckListId;
            dto.Weight = entity.Weight;
            dto.TaskType = entity.TaskType;
            dto.Multiplier = entity.Multiplier;
            dto.MaxValue = entity.MaxValue;
            return dto;
        }

        /// <summary>
        /// Copies the same ten fields as DtoToEntityConverter.ConvertTaskTemplate; no Multiplier,
        /// Answer or Note is sent for a template.
        /// </summary>
        [PublicAPI]
        public static TaskTemplateDto ConvertTaskTemplate([JetBrains.Annotations.NotNull] TaskTemplate entity)
        {
            var taskTemplateDto = new TaskTemplateDto();
            taskTemplateDto.SetFieldsFromNamedEntity(entity);
            taskTemplateDto.Order = entity.Order;
            taskTemplateDto.Question = entity.Question;
            taskTemplateDto.RequiredQuestion = entity.RequiredQuestion;
            taskTemplateDto.CanSkipTask = entity.CanSkipTask;
            taskTemplateDto.RequirePhoto = entity.RequirePhoto;
            taskTemplateDto.Description = entity.Description;
            taskTemplateDto.CheckListId = entity.CheckListId;
            taskTemplateDto.Weight = entity.Weight;
            taskTemplateDto.TaskType = entity.TaskType;
            taskTemplateDto.MaxValue = entity.MaxValue;
            return taskTemplateDto;
        }

        /// <summary>
        /// Only ProcessedAuditId is sent; no Id or Deleted is set, and a null entity throws
        /// NullReferenceException.
        /// </summary>
        [PublicAPI]
        public static SendReportIntentDto ConvertSendReportIntent([JetBrains.Annotations.NotNull] SendReportIntent entity)
        {
            return new SendReportIntentDto
            {
                ProcessedAuditId = entity.ProcessedAuditId
            };
        }
    }
}
