/*
 * Task template tied to a checklist through CheckListId, with a question, order, weight, flags for
 * required answers, skipping and photos, a task type and a maximum value.
 */
using System;
using Inspector.Core.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Inspector.Core.WebDto.EntityDto
{
    public class TaskTemplateDto : NamedEntityDto
    {
        public int Order { get; set; }
        public string Question { get; set; }
        public bool RequiredQuestion { get; set; }
        public bool CanSkipTask { get; set; }
        public bool RequirePhoto { get; set; }
        public string Description { get; set; }
        public Guid CheckListId { get; set; }
        public int Weight { get; set; }

        /// <summary>
        /// TaskType is written as its member name, matching ProcessedTaskDto.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public TaskType TaskType { get; set; }
        public int MaxValue { get; set; }
    }
}
