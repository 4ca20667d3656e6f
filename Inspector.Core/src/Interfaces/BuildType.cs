/*
 * Build configurations Debug, Test and Release, numbered 0 to 2.
 */
namespace Inspector.Core.Interfaces
{
    public enum BuildType
    {
        Debug, Test, Release
    }
}
