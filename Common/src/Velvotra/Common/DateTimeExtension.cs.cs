using System;

namespace Velvotra.Common
{
    /// <summary>
    /// Класс расширения для даты (требуется для конвертации даты в строку, когда значение может быть NULL).
    /// </summary>
    public static class DateTimeExtension
    {
        /// <summary>
        /// MM is the month; mm would be minutes. An unseparated yyyyMMdd string is read the same
        /// way by SQL Server whatever its language or DATEFORMAT setting.
        /// </summary>
        private const string UNIVERSAL_DATE_FORMAT = "yyyyMMdd";

        /// <summary>
        /// Универсальное преобразование даты в строку для типа "дата" на сервере SQL.
        /// </summary>
        /// <returns>Дата в виде строки к формате yyyymmdd</returns>
        public static string ToUniversalString(this DateTime? date)
        {
            // Null maps to null rather than to an empty string.
            if (!date.HasValue)
                return null;

            // No culture is passed, so the current culture's calendar supplies the year, month and
            // day.
            return ((DateTime)date).ToString(UNIVERSAL_DATE_FORMAT);
        }

        /// <summary>
        /// Универсальное преобразование даты в строку для типа "дата" на сервере SQL.
        /// </summary>
        /// <returns>Дата в виде строки к формате yyyymmdd</returns>
        public static string ToUniversalString(this DateTime date)
        {
            return date.ToString(UNIVERSAL_DATE_FORMAT);
        }

        /// <summary>
        /// Проверяет является ли дата "пустой" (то есть равной Null или Constants.MinDBTimeStamp)
        /// </summary>
        /// <returns>true - если дата равна Null или Constants.MinDBTimeStamp, иначе false</returns>
        public static bool IsEmpty(this DateTime? date)
        {
            if (!date.HasValue)
                return true;

            // Equality is exact, including time of day. A date equal to MinDBTimeStamp only in its
            // date part is not treated as empty.
            return date == Constants.MinDBTimeStamp;
        }

        /// <summary>
        /// Проверяет является ли дата "пустой" (то есть равной Constants.MinDBTimeStamp)
        /// </summary>
        /// <returns>true - если дата равна Constants.MinDBTimeStamp, иначе false</returns>
        public static bool IsEmpty(this DateTime date)
        {
            return date == Constants.MinDBTimeStamp;
        }
    }
}
