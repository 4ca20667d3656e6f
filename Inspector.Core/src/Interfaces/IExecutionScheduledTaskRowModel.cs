/*
 * Display data for one task row: status text and color, due and shown dates, overdue and
 * availability flags, assignee info and the task; only the status text is settable.
 */
using System;

namespace Inspector.Core.Interfaces
{
    public interface IExecutionScheduledTaskRowModel
    {
        string TaskStatusInStringView { get; set; }
        string StatusColor { get; }
        DateTime DueDate { get; }
        bool IsOverdue { get; }
        string AssigneeName { get; }
        string Description { get; }
        string TopDateInStringView { get; }
        string BottomDateInStringView { get; }
        bool BottomDateVisible { get; }
        bool AssigneeNotEmpty { get; }
        bool AssigneesNotEmpty { get; }
        bool AvailableNow { get; }
        ITaskWithDeadline Task { get; }
    }
}
