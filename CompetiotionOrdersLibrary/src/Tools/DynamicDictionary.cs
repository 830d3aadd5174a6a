using System.Collections.Generic;

namespace CompetiotionOrdersLibrary.Tools
{
    /// <summary>
    /// Строка таблицы голосования: значения по именам колонок (UserId, голос по лоту, комментарий).
    /// Колонки идут в порядке их первого задания; значение отсутствующей колонки - null.
    /// </summary>
    public class DynamicDictionary
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly List<string> _columns = new List<string>();

        public IList<string> Columns
        {
            get { return _columns; }
        }

        public object GetValue(string columnName)
        {
            object value;
            return columnName != null && _values.TryGetValue(columnName, out value) ? value : null;
        }

        public void SetValue(string columnName, object value)
        {
            if (!_values.ContainsKey(columnName))
                _columns.Add(columnName);
            _values[columnName] = value;
        }

        /// <summary>
        /// Доступ к значению колонки по имени для привязки ячеек таблицы голосования ("[имя]").
        /// </summary>
        public object this[string columnName]
        {
            get { return GetValue(columnName); }
            set { SetValue(columnName, value); }
        }
    }
}
