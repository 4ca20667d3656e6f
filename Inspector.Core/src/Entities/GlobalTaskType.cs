/*
 * Task kinds with explicit numbers: Processed 0, Execution 1, Scheduled 2.
 */
namespace Inspector.Core.Entities
{
    public enum GlobalTaskType
    {
        Processed = 0,
        Execution = 1,
        Scheduled = 2
    }
}
