using System;
using System.Data;

namespace Velvotra.Common
{
    public static class DataRowExtensions
    {
        /// <summary>
        /// Значение поля строки; если столбца нет или значение пустое (DBNull) — значение по умолчанию.
        /// </summary>
        public static T GetField<T>(this DataRow row, string columnName, T defaultValue)
        {
            if (!row.Table.Columns.Contains(columnName) || row.IsNull(columnName))
                return defaultValue;
            object value = row[columnName];
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)(value is T ? value : Convert.ChangeType(value, type));
        }
    }
}
