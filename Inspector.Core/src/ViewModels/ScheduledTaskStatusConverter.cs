/*
 * Maps scheduled task statuses to display text from the resource strings, to hex color strings,
 * and to and from the execution status enum. Each switch throws ArgumentOutOfRangeException for
 * any value that has no case. Only four statuses exist on both sides, so the execution mappings
 * are narrower than the text and color ones.
 */
using System;
using Inspector.Core.Entities;

namespace Inspector.Core.ViewModels
{
    internal static class ScheduledTaskStatusConverter
    {
        /// <summary>
        /// Every one of the six scheduled statuses listed here has its own text, so only a value
        /// outside these cases reaches the throw.
        /// </summary>
        public static string ConvertToString(ScheduledTaskStatus status)
        {
            switch (status)
            {
                case ScheduledTaskStatus.WaitForExecution:
                    return Resources.WaitForExecution;

                case ScheduledTaskStatus.InProgress:
                    return Resources.InProgress;

                case ScheduledTaskStatus.Done:
                    return Resources.Done;

                case ScheduledTaskStatus.NonExecutable:
                    return Resources.NonExecutable;

                case ScheduledTaskStatus.Missed:
                    return Resources.Missed;

                case ScheduledTaskStatus.Unavailable:
                    return Resources.Unavailable;
                    
                // Reached by an undefined enum value, such as an integer cast to the enum, or by a
                // status added later without a case here.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns a hex color string; NonExecutable and Missed fall through to the same value, so
        /// the two look alike in color.
        /// </summary>
        public static string ConvertToColor(ScheduledTaskStatus status)
        {
            switch (status)
            {
                case ScheduledTaskStatus.WaitForExecution:
                    return "#698CC8";

                case ScheduledTaskStatus.InProgress:
                    return "#5fb6e6";

                case ScheduledTaskStatus.Done:
                    return "#009900";

                case ScheduledTaskStatus.Unavailable:
                    return "#a3a3a4";

                case ScheduledTaskStatus.NonExecutable:
                case ScheduledTaskStatus.Missed:
                    return "#474a4f";

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Missed and Unavailable have no execution counterpart and fall to default, so a caller
        /// must handle them before converting.
        /// </summary>
        public static ExecutionTaskStatus ConvertToExecutionTaskStatus(ScheduledTaskStatus status)
        {
            switch (status)
            {
                case ScheduledTaskStatus.WaitForExecution:
                    return ExecutionTaskStatus.WaitForExecution;

                case ScheduledTaskStatus.InProgress:
                    return ExecutionTaskStatus.InProgress;

                case ScheduledTaskStatus.Done:
                    return ExecutionTaskStatus.Done;

                case ScheduledTaskStatus.NonExecutable:
                    return ExecutionTaskStatus.NonExecutable;

                default:
                    throw new ArgumentOutOfRangeException("status");
            }
        }

        /// <summary>
        /// The inverse of the method above: any of the four shared statuses converted there and
        /// back returns the starting value, for example Done becomes ExecutionTaskStatus.Done and
        /// then ScheduledTaskStatus.Done again.
        /// </summary>
        public static ScheduledTaskStatus ConvertToScheduledTaskStatus(ExecutionTaskStatus status)
        {
            switch (status)
            {
                case ExecutionTaskStatus.WaitForExecution:
                    return ScheduledTaskStatus.WaitForExecution;
                
                case ExecutionTaskStatus.InProgress:
                    return ScheduledTaskStatus.InProgress;

                case ExecutionTaskStatus.Done:
                    return ScheduledTaskStatus.Done;

                case ExecutionTaskStatus.NonExecutable:
                    return ScheduledTaskStatus.NonExecutable;

                default:
                    throw new ArgumentOutOfRangeException("status");
            }
        }
    }
}
