using System;

namespace Inspector.Core.Converters
{
    /// <summary>
    /// Предоставляет методы расширения для работы с датами, используя формат SQLite.
    /// </summary>
    public static class SqlFormatExtension
    {
        /// <summary>
        /// Выполняет преобразование даты к строкому виду подходящему для хранения в SQLite.
        /// </summary>
        /// <param name="date">
        /// Дата.
        /// </param>
        /// <returns>
        /// Строка.
        /// </returns>
        public static string ToSqlFormat(this DateTime date)
        {
            // The pattern sqlite-net stores dates in, so the two compare as text in date order,
            // e.g. 2 March 2021 14:05:09.123 gives "2021-03-02T14:05:09.123".
            return date.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
