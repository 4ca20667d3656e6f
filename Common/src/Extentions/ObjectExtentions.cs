using System.Collections.Generic;

namespace Common.Extentions
{
	public static class ObjectExtentions
	{
		/// <summary>
		/// True for null and for the type's default value.
		/// </summary>
		public static bool IsNullOrDefault<T>(this T value) => EqualityComparer<T>.Default.Equals(value, default(T));
	}
}
