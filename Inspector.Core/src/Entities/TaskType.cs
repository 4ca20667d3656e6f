/*
 * Data-contract task kinds, numbered implicitly from 0 in order, Question through Mark.
 */
using System.Runtime.Serialization;

namespace Inspector.Core.Entities
{
	[DataContract]
	public enum TaskType
	{
		[EnumMember]
		Question,
		[EnumMember]
		TextSingleLine,
		[EnumMember]
		TextMultipleLine,
        [EnumMember]
        Mark
    }
}
