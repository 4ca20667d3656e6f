/*
 * Filter choices for the task list: active tasks, or completed and missed ones.
 */
using JetBrains.Annotations;

namespace Inspector.Core.ViewModels
{
    public enum ExecutionTasksViewFilterType
    {
        OnlyActive,
        CompletedAndMissed
    }
}
