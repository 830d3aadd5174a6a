using System;
using Velvotra.Client.Common.WPF.Competition.ViewModel;

namespace Velvotra.Common.WPF.Competition
{
    /// <summary>
    /// Расширения, которыми пользуется окно параметров торгов
    /// </summary>
    internal static class CalendarAccessExtensions
    {
        /// <summary>
        /// Права на методы календаря торгов: флаг остаётся, если условие выполнено, иначе - Default
        /// </summary>
        public static AccessToMethod ReturnOrDefault(this AccessToMethod access, Func<bool> predicate)
        {
            return predicate() ? access : AccessToMethod.Default;
        }

        /// <summary>
        /// Выполняет действие над объектом и возвращает сам объект (null пропускается)
        /// </summary>
        public static T With<T>(this T obj, Action<T> action) where T : class
        {
            if (obj != null)
                action(obj);
            return obj;
        }
    }
}
