namespace Inspector.Core.Interfaces
{
    /// <summary>
    /// Device jobs run from the portable core; the implementation starts them when it is built.
    /// </summary>
    public interface IJobsService
    {
    }
}
