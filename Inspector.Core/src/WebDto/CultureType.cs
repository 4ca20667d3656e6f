/*
 * Data-contract enum with explicit values, Ru = 0 and En = 1, so each culture's number is fixed.
 */
using System.Runtime.Serialization;

namespace Inspector.Core.WebDto
{
    [DataContract]
    public enum CultureType
    {
        Ru = 0,

        En = 1
    }
}
