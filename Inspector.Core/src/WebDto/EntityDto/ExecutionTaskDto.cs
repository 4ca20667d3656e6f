/*
 * Execution task as sent over the wire, with a description, status, due date and optional close
 * date, a required creator and optional assignee, plus optional links to a processed task and an
 * inspect object.
 */
using System;
using Inspector.Core.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Inspector.Core.WebDto.EntityDto
{
    public sealed class ExecutionTaskDto : EntityDto
    {
        public string Description { get; set; }

        /// <summary>
        /// StringEnumConverter writes Status as its enum member name rather than its integer value,
        /// and reads it back from that name.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ExecutionTaskStatus Status { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime? CloseDate { get; set; }
        public Guid? AssigneeId { get; set; }
        public Guid CreatorId { get; set; }
        public Guid? SourceProcessedTaskId { get; set; }
        public Guid? SelectedInspectObjectId { get; set; }
        public string Comment { get; set; }
    }
}
