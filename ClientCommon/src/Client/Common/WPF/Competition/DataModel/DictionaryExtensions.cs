using System;
using System.Collections.Generic;

namespace Velvotra.Client.Common.WPF.Competition.DataModel
{
    /// <summary>
    /// Чтение полей торгов из словаря, полученного с сервера (CompetitionFetch)
    /// </summary>
    internal static class DictionaryExtensions
    {
        /// <summary>
        /// Значение поля, приведённое к T; нет поля или оно пустое — default(T)
        /// </summary>
        public static T GetValue<T>(this Dictionary<string, object> dictionary, string key)
        {
            object value;
            if (!dictionary.TryGetValue(key, out value) || value == null || value is DBNull)
                return default(T);
            return value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T));
        }
    }
}
