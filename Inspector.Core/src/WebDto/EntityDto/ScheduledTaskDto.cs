/*
 * Scheduled task with start and due dates, a required template link, optional assignee, inspect
 * object, processed audit and audit template links, an optional close date, a status and a
 * comment. A parameterless constructor serves deserializers, and a full constructor fills every
 * field except Revision in one call.
 */
using System;
using Inspector.Core.Entities;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Inspector.Core.WebDto.EntityDto
{
    public sealed class ScheduledTaskDto : NamedEntityDto
    {
        /// <summary>
        /// UsedImplicitly tells JetBrains code analysis this constructor is used without a visible
        /// caller; Json.NET builds the object through a public parameterless constructor and then
        /// sets the properties.
        /// </summary>
        [UsedImplicitly]
        public ScheduledTaskDto()
        {
        }

        public ScheduledTaskDto(Guid id, Guid? inspectedObjectId, DateTime startDate, DateTime dueDate,
            Guid templateId, string name, bool deleted, Guid? assigneeId,
            Guid? processedAuditId, DateTime? closeDate, ScheduledTaskStatus status, Guid? auditTemplateId,
            string comment)
        {
            // Revision is not among the arguments, so an object built here keeps the default 0
            // until it is set.
            Id = id;
            Name = name;
            Deleted = deleted;
            InspectedObjectId = inspectedObjectId;
            StartDate = startDate;
            DueDate = dueDate;
            TemplateId = templateId;
            AssigneeId = assigneeId;
            ProcessedAuditId = processedAuditId;
            CloseDate = closeDate;
            Status = status;
            AuditTemplateId = auditTemplateId;
            Comment = comment;
        }

        public DateTime? CloseDate { get; set; }
        public Guid? ProcessedAuditId { get; set; }
        public Guid? AssigneeId { get; set; }
        public Guid? InspectedObjectId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }
        public Guid TemplateId { get; set; }
        public Guid? AuditTemplateId { get; set; }
        /// <summary>
        /// Status travels as its enum member name through StringEnumConverter.
        /// </summary>
        [JsonConverter(converterType: typeof(StringEnumConverter))]
        public ScheduledTaskStatus Status { get; set; }
        public string Comment { get; set; }
    }
}
