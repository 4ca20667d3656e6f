/*
 * A task answered inside a processed checklist, optionally copied from a task template, with
 * question, answer, photo and weighting fields. Its check result is stored as text and read
 * through CheckResult, which SQLite does not map to a column.
 */
using System;
using Inspector.Core.Interfaces;
using SQLite;

namespace Inspector.Core.Entities
{
    public class ProcessedTask : NamedEntity, ITask
    {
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
        public int Weight { get; set; }
        public TaskType TaskType { get; set; }
        public int MaxValue { get; set; }
        public double Multiplier { get; set; }

        [Ignore]
        public CheckResultType CheckResult
        {
            get
            {
                CheckResultType result;
                // A null, empty or unparsable string fails TryParse and throws, so reading
                // CheckResult before any value is set raises InvalidOperationException.
                if (!Enum.TryParse(CheckResultTypeString, out result))
                {
                    throw new InvalidOperationException("Cannot parse CheckResultTypeString");
                }

                return result;
            }

            // Stores the enum name, e.g. CheckResultType.Skip becomes "Skip", which the getter
            // parses back.
            set { CheckResultTypeString = value.ToString(); }
        }

        public Guid ProcessedCheckListId { get; set; }

        Guid ITask.Id
        {
            get { return Id; }
            set { Id = value; }
        }
    }
}
