/*
 * Task answer inside a processed checklist: it repeats the question, flags, order, weight, task
 * type and MaxValue found on TaskTemplateDto, and adds an Answer, a Note, a result-type string and
 * a Multiplier.
 */
using System;
using Inspector.Core.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Inspector.Core.WebDto.EntityDto
{
    public class ProcessedTaskDto : NamedEntityDto
    {
        /// <summary>
        /// Nullable, so a processed task can be sent with no template link.
        /// </summary>
        public Guid? TaskTemplateId { get; set; }
        public int Order { get; set; }
        
        public string Question { get; set; }
        public string Answer { get; set; }
        public bool RequiredQuestion { get; set; }
        public bool CanSkipTask { get; set; }
        public bool RequirePhoto { get; set; }
        public string Description { get; set; }
        public string Note { get; set; }
        public string CheckResultTypeString { get; set; }
        
        public Guid ProcessedCheckListId { get; set; }
        public int Weight { get; set; }

        /// <summary>
        /// Sent as the TaskType member name through StringEnumConverter, the same way
        /// TaskTemplateDto sends it.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public TaskType TaskType { get; set; }
        public double Multiplier { get; set; }
        public int MaxValue { get; set; }
    }
}
