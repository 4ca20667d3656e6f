using System;
using System.Globalization;

namespace Common.Extentions
{
	public static class DateTimeExtentions
	{
		/// <summary>
		/// The culture's short date pattern, e.g. 3/2/2021 in en-US.
		/// </summary>
		public static string ToShortDate(this DateTime value, CultureInfo culture) => value.ToString("d", culture);

		/// <summary>
		/// The culture's month and day pattern, e.g. March 02 in en-US.
		/// </summary>
		public static string ToDateWithoutYear(this DateTime value, CultureInfo culture) => value.ToString("M", culture);

		/// <summary>
		/// Midnight at the start of the value's day.
		/// </summary>
		public static DateTime AbsoluteStart(this DateTime value) => value.Date;

		/// <summary>
		/// The last tick of the value's day.
		/// </summary>
		public static DateTime AbsoluteEnd(this DateTime value) => value.Date.AddDays(1).AddTicks(-1);

		/// <summary>
		/// True when the value lies within start and end, both included.
		/// </summary>
		public static bool Between(this DateTime value, DateTime start, DateTime end) => value >= start && value <= end;
	}
}
