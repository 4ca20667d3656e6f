/*
 * Builds local entities from the web DTOs, with one public static Convert method per type; each
 * creates a new entity and copies fields onto it one by one. Most of them first call two private
 * extension helpers: SetFieldsFromNamedEntityDto hands Id and Deleted to SetFieldsFromEntityDto
 * and then adds Name, so a named type gets all three shared fields from one call. ExecutionTask,
 * ScheduledTask and ScheduledTaskToEmployeeBinding skip the helpers and pass values through an
 * object initializer or a constructor instead. EntityToDtoConverter maps most of these types the
 * other way.
 */
using System;
using Inspector.Core.Converters;
using Inspector.Core.Entities;
using Inspector.Core.WebDto.EntityDto;
using JetBrains.Annotations;

namespace Inspector.Core.Converters
{
    internal static class DtoToEntityConverter
    {
        /// <summary>
        /// Copies the two fields shared by every entity, Id and Deleted, and throws
        /// ArgumentNullException for a null entity or dto before writing anything. The public
        /// converters do no null check of their own, so a null dto given to any converter that uses
        /// the helpers fails here.
        /// </summary>
        [UtilityFunction, AssertionMethod]
        private static void SetFieldsFromEntityDto([JetBrains.Annotations.NotNull] this Common.EntitiesInfrastructure.Entities.Entity entity, 
                                                   [JetBrains.Annotations.NotNull] EntityDto dto)
        {
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            if (dto == null) throw new ArgumentNullException(nameof(dto));

            entity.Id = dto.Id;
            entity.Deleted = dto.Deleted;
        }

        /// <summary>
        /// Calls SetFieldsFromEntityDto first for Id and Deleted and then sets Name, so a converter
        /// for a named type needs only this one call to fill all three shared fields.
        /// </summary>
        [UtilityFunction, AssertionMethod]
        private static void SetFieldsFromNamedEntityDto([JetBrains.Annotations.NotNull] this NamedEntity entity, 
                                                        [JetBrains.Annotations.NotNull] NamedEntityDto dto)
        {
            if (entity == null) throw new ArgumentNullException(nameof(entity));
            if (dto == null) throw new ArgumentNullException(nameof(dto));

            entity.SetFieldsFromEntityDto(dto);
            entity.Name = dto.Name;
        }

        [PublicAPI]
        public static AuditTemplate ConvertAuditTemplate([JetBrains.Annotations.NotNull] AuditTemplateDto dto)
        {
            var auditTemplate = new AuditTemplate();
            auditTemplate.SetFieldsFromNamedEntityDto(dto);
            auditTemplate.Description = dto.Description;
            return auditTemplate;
        }

        /// <summary>
        /// Its name differs from the reverse method,
        /// EntityToDtoConverter.ConvertAuditToRoleBinding, but it reads the same
        /// AuditToRoleBindingDto; beyond Id and Deleted only AuditId and RoleId are copied.
        /// </summary>
        [PublicAPI]
        public static AuditToRoleBinding ConvertAuditAvailableForRoleBinding([JetBrains.Annotations.NotNull] AuditToRoleBindingDto dto)
        {
            var binding = new AuditToRoleBinding();
            binding.SetFieldsFromEntityDto(dto);
            binding.AuditId = dto.AuditId;
            binding.RoleId = dto.RoleId;
            return binding;
        }

        [PublicAPI]
        public static CheckListTemplate ConvertCheckListTemplate([JetBrains.Annotations.NotNull] CheckListTemplateDto dto)
        {
            var checkListTemplate = new CheckListTemplate();
            checkListTemplate.SetFieldsFromNamedEntityDto(dto);
            checkListTemplate.Order = dto.Order;
            checkListTemplate.RequireVerifiable = dto.RequireVerifiable;
            checkListTemplate.AuditTemplateId = dto.AuditTemplateId;
            return checkListTemplate;
        }

        /// <summary>
        /// Copies the role flags and DenyAttachPhotoFromGallery, the flag that
        /// ImagesController.TakeImageForTask reads on the session user to decide whether to offer
        /// the gallery as well as the camera. EntityToDtoConverter.ConvertEmployee writes back only
        /// Id, Deleted and Name, so these four values do not come back in the other direction.
        /// </summary>
        [PublicAPI]
        public static Employee ConvertEmployee([JetBrains.Annotations.NotNull] EmployeeDto dto)
        {
            var employee = new Employee();
            employee.SetFieldsFromNamedEntityDto(dto);
            employee.IsInspector = dto.IsInspector;
            employee.IsAdminInInspector = dto.IsAdminInInspector;
            employee.DenyAttachPhotoFromGallery = dto.DenyAttachPhotoFromGallery;
            employee.RoleId = dto.RoleId;
            return employee;
        }

        [PublicAPI]
        public static EmployeeToInspectObjectBinding ConvertEmployeeToInspectObjectBinding([JetBrains.Annotations.NotNull] EmployeeToInspectObjectBindingDto dto)
        {
            var binding = new EmployeeToInspectObjectBinding();
            binding.SetFieldsFromEntityDto(dto);
            binding.EmployeeId = dto.EmployeeId;
            binding.InspectObjectId = dto.InspectObjectId;
            return binding;
        }

        /// <summary>
        /// An inspect object carries nothing beyond Id, Deleted and Name, as does Role in
        /// ConvertRole below.
        /// </summary>
        [PublicAPI]
        public static InspectObject ConvertInspectObject([JetBrains.Annotations.NotNull] InspectObjectDto dto)
        {
            var inspectObject = new InspectObject();
            inspectObject.SetFieldsFromNamedEntityDto(dto);
            return inspectObject;
        }

        [PublicAPI]
        public static ProcessedAudit ConvertProcessedAudit([JetBrains.Annotations.NotNull] ProcessedAuditDto dto)
        {
            var processedAudit = new ProcessedAudit();
            processedAudit.SetFieldsFromNamedEntityDto(dto);
            processedAudit.AuditTemplateId = dto.AuditTemplateId;
            processedAudit.InspectorId = dto.InspectorId;
            processedAudit.SelectedInspectObjectId = dto.SelectedInspectObjectId;
            processedAudit.StartTime = dto.StartTime;
            processedAudit.EndTime = dto.EndTime;
            processedAudit.Comment = dto.Comment;
            processedAudit.IsClosed = dto.IsClosed;
            return processedAudit;
        }

        [PublicAPI]
        public static ProcessedCheckList ConvertProcessedCheckList([JetBrains.Annotations.NotNull] ProcessedCheckListDto dto)
        {
            var processedCheckList = new ProcessedCheckList();
            processedCheckList.SetFieldsFromNamedEntityDto(dto);
            processedCheckList.CheckListTemplateId = dto.CheckListTemplateId;
            processedCheckList.Order = dto.Order;
            processedCheckList.RequireVerifiable = dto.RequireVerifiable;
            processedCheckList.VerifiableId = dto.VerifiableId;
            processedCheckList.ProcessedAuditId = dto.ProcessedAuditId;
            return processedCheckList;
        }

        /// <summary>
        /// Unlike ConvertTaskTemplate, this also copies Answer, Note, CheckResultTypeString,
        /// Multiplier and the ProcessedCheckListId link; the same fifteen fields go back in
        /// EntityToDtoConverter.ConvertProcessedTask.
        /// </summary>
        [PublicAPI]
        public static ProcessedTask ConvertProcessedTask([JetBrains.Annotations.NotNull] ProcessedTaskDto dto)
        {
            var processedTask = new ProcessedTask();
            processedTask.SetFieldsFromNamedEntityDto(dto);
            processedTask.TaskTemplateId = dto.TaskTemplateId;
            processedTask.Order = dto.Order;
            processedTask.Question = dto.Question;
            processedTask.Answer = dto.Answer;
            processedTask.RequiredQuestion = dto.RequiredQuestion;
            processedTask.CanSkipTask = dto.CanSkipTask;
            processedTask.RequirePhoto = dto.RequirePhoto;
            processedTask.Description = dto.Description;
            processedTask.Note = dto.Note;
            processedTask.CheckResultTypeString = dto.CheckResultTypeString;
            processedTask.ProcessedCheckListId = dto.ProcessedCheckListId;
            processedTask.Weight = dto.Weight;
            processedTask.TaskType = dto.TaskType;
            processedTask.Multiplier = dto.Multiplier;
            processedTask.MaxValue = dto.MaxValue;
            return processedTask;
        }

        [PublicAPI]
        public static TaskTemplate ConvertTaskTemplate([JetBrains.Annotations.NotNull] TaskTemplateDto dto)
        {
            var taskTemplate = new TaskTemplate();
            taskTemplate.SetFieldsFromNamedEntityDto(dto);
            taskTemplate.Order = dto.Order;
            taskTemplate.Question = dto.Question;
            taskTemplate.RequiredQuestion = dto.RequiredQuestion;
            taskTemplate.CanSkipTask = dto.CanSkipTask;
            taskTemplate.RequirePhoto = dto.RequirePhoto;
            taskTemplate.Description = dto.Description;
            taskTemplate.CheckListId = dto.CheckListId;
            taskTemplate.Weight = dto.Weight;
            taskTemplate.TaskType = dto.TaskType;
            taskTemplate.MaxValue = dto.MaxValue;
            return taskTemplate;
        }

        /// <summary>
        /// Image records built here are marked Synced, while the ImageInfo that
        /// ImagesController.PictureAvailable creates for a new photo leaves Synced at its default.
        /// </summary>
        [PublicAPI]
        public static ImageInfo ConvertImageInfo([JetBrains.Annotations.NotNull] ImageInfoDto dto)
        {
            var info = new ImageInfo();
            info.SetFieldsFromEntityDto(dto);
            info.Url = dto.Url;
            // TaskId is read through Value, so a dto whose TaskId holds no value makes the
            // conversion throw instead of producing an image with no task.
            info.TaskId = dto.TaskId.Value;
            info.Deleted = dto.Deleted;
            info.EmployeeId = dto.EmployeeId;
            info.DateTime = dto.DateTime;
            info.Synced = true;
            return info;
        }

        [PublicAPI]
        public static Role ConvertRole([JetBrains.Annotations.NotNull] RoleDto dto)
        {
            var role = new Role();
            role.SetFieldsFromNamedEntityDto(dto);
            return role;
        }

        /// <summary>
        /// Built with an initializer rather than the helpers, so Id is set directly, no Deleted
        /// value is copied, and a null dto throws NullReferenceException, not
        /// ArgumentNullException.
        /// </summary>
        [PublicAPI]
        public static ExecutionTask ConvertExecutionTask([JetBrains.Annotations.NotNull] ExecutionTaskDto dto)
        {
            return new ExecutionTask
            {
                Id = dto.Id,
                Description = dto.Description,
                Status = dto.Status,
                DueDate = dto.DueDate,
                CloseDate = dto.CloseDate,
                AssigneeId = dto.AssigneeId,
                CreatorId = dto.CreatorId,
                SourceProcessedTaskId = dto.SourceProcessedTaskId,
                SelectedInspectObjectId = dto.SelectedInspectObjectId,
                Comment = dto.Comment
            };
        }

        /// <summary>
        /// Arguments are positional, so their order must match the ScheduledTask constructor's
        /// parameters; swapping two arguments of the same type would still compile. The dto's
        /// InspectedObjectId goes into the slot that the reverse converter fills from the entity's
        /// SelectedInspectObjectId.
        /// </summary>
        [PublicAPI]
        public static ScheduledTask ConvertScheduledTask([JetBrains.Annotations.NotNull] ScheduledTaskDto dto)
        {
            return new ScheduledTask(dto.Id,
                                     dto.InspectedObjectId,
                                     dto.StartDate,
                                     dto.DueDate,
                                     dto.TemplateId,
                                     dto.Name,
                                     dto.Deleted,
                                     dto.AssigneeId,
                                     dto.ProcessedAuditId,
                                     dto.CloseDate,
                                     dto.Status,
                                     dto.AuditTemplateId,
                                     dto.Comment);
        }

        /// <summary>
        /// Also positional: Id, EmployeeId, Deleted, then ScheduledTaskTemplateId, the same order
        /// the reverse converter passes to the DTO constructor.
        /// </summary>
        [PublicAPI]
        public static ScheduledTaskToEmployeeBinding ConvertScheduledTaskToEmployeeBinding([JetBrains.Annotations.NotNull] ScheduledTaskToEmployeeBindingDto dto)
        {
            return new ScheduledTaskToEmployeeBinding(dto.Id,
                                                      dto.EmployeeId,
                                                      dto.Deleted,
                                                      dto.ScheduledTaskTemplateId);
        }
    }
}
