namespace Inspector.Core.Entities
{
    /// <summary>
    /// Scheduled task states as the task queries name them; each value is the ScheduledTaskStatus
    /// number stored in ScheduledTask.Status.
    /// </summary>
    public enum TaskStatus
    {
        New = ScheduledTaskStatus.WaitForExecution,
        Accepted = ScheduledTaskStatus.InProgress,
        Completed = ScheduledTaskStatus.Done,
        OverdueRescheduled = ScheduledTaskStatus.NonExecutable,
        OverdueNotCompletted = ScheduledTaskStatus.Missed
    }
}
