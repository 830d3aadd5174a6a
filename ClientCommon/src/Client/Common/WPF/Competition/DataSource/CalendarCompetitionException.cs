using System;

namespace Velvotra.Client.Common.WPF.Competition.DataSource
{
    /// <summary>
    /// Исключение календаря торгов (данные с сервера не получены или календарь не сформирован)
    /// </summary>
    class CalendarCompetitionException : Exception
    {
        public CalendarCompetitionException(String message) : base(message) { }
    }
}
