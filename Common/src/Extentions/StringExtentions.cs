using System;
using System.Collections.Generic;
using System.Globalization;

namespace Common.Extentions
{
	public static class StringExtentions
	{
		public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);

		public static bool IsNullOrWhiteSpace(this string value) => string.IsNullOrWhiteSpace(value);

		public static string Join(this IEnumerable<string> values, string separator) => string.Join(separator, values);

		/// <summary>
		/// The culture's full date pattern with a short time, so no seconds.
		/// </summary>
		public static string ToFullDateWithoutSeconds(this DateTime value, CultureInfo culture) => value.ToString("f", culture);
	}
}
