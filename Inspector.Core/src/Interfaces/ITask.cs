/*
 * Task contracts: each task has a settable Guid Id, and tasks with deadlines add a DueDate.
 */
using System;

namespace Inspector.Core.Interfaces
{
    public interface ITask
    {
        Guid Id { get; set; }
    }
    
    public interface ITaskWithDeadline : ITask
    {
        DateTime DueDate { get; set; }
    }
}
