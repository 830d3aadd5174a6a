using System;
using System.Globalization;

namespace Velvotra.Integration.Utils
{
	/// <summary>
	/// Перевод дат между локальным временем и часовым поясом сервера ЭП.
	/// Пока ServerTimeZone не задан, даты не сдвигаются.
	/// </summary>
	public static class TimeMachine
	{
		private const string DefaultFormat = "dd-MM-yyyy HH:mm:ss";

		private static readonly string[] _formats = { DefaultFormat, "dd-MM-yyyy HH:mm", "dd-MM-yyyy" };

		public static TimeZoneInfo ServerTimeZone { get; set; }

		/// <summary>
		/// Дата ЭП (время сервера) в локальное время.
		/// </summary>
		public static DateTime Parse(string value)
		{
			DateTime date = DateTime.ParseExact(value.Trim(), _formats, CultureInfo.InvariantCulture, DateTimeStyles.None);
			return ServerTimeZone == null ? date : TimeZoneInfo.ConvertTime(date, ServerTimeZone, TimeZoneInfo.Local);
		}

		public static string ToString(DateTime date)
		{
			return ToString(date, DefaultFormat);
		}

		/// <summary>
		/// Локальная дата во время сервера ЭП в заданном формате.
		/// </summary>
		public static string ToString(DateTime date, string format)
		{
			if (ServerTimeZone != null)
				date = TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(date, DateTimeKind.Unspecified), TimeZoneInfo.Local, ServerTimeZone);
			return date.ToString(format, CultureInfo.InvariantCulture);
		}
	}
}
