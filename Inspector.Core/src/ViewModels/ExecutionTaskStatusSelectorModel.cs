/*
 * Wraps one ScheduledTaskStatus as a picker row labelled by ScheduledTaskStatusConverter. IsEmpty
 * is fixed to false, so each row stands for a real status.
 */
using Inspector.Core.Entities;

namespace Inspector.Core.ViewModels
{
    public sealed class ExecutionTaskStatusSelectorModel : BindablePickerRow
    {
        public ExecutionTaskStatusSelectorModel(ScheduledTaskStatus status)
        {
            StringView = ScheduledTaskStatusConverter.ConvertToString(status);
            Status = status;
            IsEmpty = false;
        }

        public ScheduledTaskStatus Status { get; }
        public override bool IsEmpty { get; }
    }
}
