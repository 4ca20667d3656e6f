/*
 * Named task template inside a checklist, holding the question, requirement and photo flags,
 * description, weight, task type and maximum value that ProcessedTask mirrors.
 */
using System;

namespace Inspector.Core.Entities
{
    public class TaskTemplate : NamedEntity
    {
        public int Order { get; set; }
        public string Question { get; set; }
        public bool RequiredQuestion { get; set; }
        public bool CanSkipTask { get; set; }
        public bool RequirePhoto { get; set; }
        public string Description { get; set; }
        public int Weight { get; set; }
        public TaskType TaskType { get; set; }
        public Guid CheckListId { get; set; }
        public int MaxValue { get; set; }
    }
}
