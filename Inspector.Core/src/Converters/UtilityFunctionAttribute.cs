using System;

namespace Inspector.Core.Converters
{
    /// <summary>
    /// Marks a private helper that the converters' public methods share.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class UtilityFunctionAttribute : Attribute
    {
    }
}
