/*
 * Data-contract statuses for execution tasks, with explicit numbers 0 to 3.
 */
using System.Runtime.Serialization;

namespace Inspector.Core.Entities
{
    [DataContract]
    public enum ExecutionTaskStatus
    {
        [EnumMember]
        WaitForExecution = 0,
        [EnumMember]
        InProgress = 1,
        [EnumMember]
        Done = 2,
        [EnumMember]
        NonExecutable = 3
    }
}
