using System;

namespace Common.Extentions
{
	public static class EnumExtentions
	{
		/// <summary>
		/// Parses an enum member name; throws for a name the enum does not have.
		/// </summary>
		public static T ParseEnum<T>(this string value) where T : struct => (T)Enum.Parse(typeof(T), value);
	}
}
