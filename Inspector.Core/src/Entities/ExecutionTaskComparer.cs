/*
 * Orders deadline tasks: when both are ScheduledTask, the earlier StartDate comes first;
 * otherwise, or when start dates tie, the earlier DueDate decides.
 */
using System.Collections.Generic;
using Inspector.Core.Interfaces;

namespace Inspector.Core.Entities
{
    public class ExecutionTaskComparer : IComparer<ITaskWithDeadline>
    {
        public int Compare(ITaskWithDeadline x, ITaskWithDeadline y)
        {
            var startResult = 0;

            // Any pair that is not two ScheduledTasks keeps startResult at 0, so only DueDate
            // orders it.
            var xScheduled = x as ScheduledTask;
            if (xScheduled != null)
            {
                var yScheduled = y as ScheduledTask;
                if (yScheduled != null)
                {
                    startResult = xScheduled.StartDate.CompareTo(yScheduled.StartDate);
                }
            }

            if (startResult != 0)
            {
                return startResult;
            }

            return x.DueDate.CompareTo(y.DueDate);
        }
    }
}
