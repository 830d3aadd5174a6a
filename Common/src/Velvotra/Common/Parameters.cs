using System;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Data;

namespace Velvotra.Common
{
    /// <summary>
    /// Системные параметры.
    /// </summary>
    public class Parameters
    {
        private static Parameters _instance = null;
        /// <summary>
        /// Is and PerInstance are created when the type initialises and do not depend on Instance
        /// being set.
        /// </summary>
        private static ParametersIs _parametrsIs = new ParametersIs();
        private static ParametersPerInstance _parametrsPerInstance = new ParametersPerInstance();

        private StringDictionary _items;
        private Regex _parameterLabelsRegex;

        /// <summary>
        /// Проиницилизированы ли системные параметры.
        /// </summary>
        public static bool IsInitialized
        {
            get { return _instance != null; }
        }

        /// <summary>
        /// Системные параметры клиентского приложения.
        /// </summary>
        public static Parameters Instance
        {
            // Reading Instance before it is assigned throws. Check IsInitialized first when the
            // caller may run before setup.
            get
            {
                if (_instance == null)
                    throw new NullReferenceException("system parameters not initialized");

                return _instance;
            }
            set { _instance = value; }
        }

        public static ParametersIs Is
        {
            get { return _parametrsIs; }
        }


        public static ParametersPerInstance PerInstance
        {
            get { return _parametrsPerInstance; }
        }


        private readonly string _humanReadableTrue = "да";

        /// <summary>
        /// Конструктор.
        /// </summary>
        public Parameters()
        {
            _items = new StringDictionary();
            // The lazy match stops at the first closing brace, so "${a}x${b}" yields the names a
            // and b rather than one span.
            _parameterLabelsRegex = new Regex(@"\${(?<name>.*?)}",
                RegexOptions.IgnoreCase | RegexOptions.Compiled);
        }

        /// <summary>
        /// Добавить параметр.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <param name="value">Значение параметра.</param>
        public void AddParameter(string name, string value)
        {
            // Overwrites an existing value. LoadParameters, by contrast, keeps the first value and
            // skips duplicates.
            if (_items.ContainsKey(name.ToLower()))
                _items[name.ToLower()] = value;
            else
                _items.Add(name.ToLower(), value);
        }

        /// <summary>
        /// Загрузить параметры из строки источника данных.
        /// </summary>
        /// <param name="row">Строка источника данных c параметрами в виде столбцов.</param>
        public void LoadRowAsParameters( DataRow row, params string[] columns )
        {
            foreach( string columnName in columns )
            {
                // A column that is missing, null or empty only writes a trace warning. Any value
                // already stored under that name is kept.
                if( row.Table.Columns.Contains( columnName ) && !row.IsNull( columnName ) &&
                    row[ columnName ].ToString() != string.Empty )
                {
                    AddParameter( columnName, row[ columnName ].ToString() );
                }
                else
                {
                    Trace.WriteLine(
                        string.Format("WARNING! Column {0} not find, null or empty. Parameter not added",
                            columnName), "[LoadParameters]");
                }
            }
        }

        /// <summary>
        /// Загрузить системные параметры из таблицы.
        /// </summary>
        /// <param name="table">Таблица, которая содержит строки с системными параметрами.</param>
        public void LoadParameters(DataTable table)
        {
            // Throws before any row is read, leaving the current items unchanged.
            if (!table.Columns.Contains("name") ||
                !table.Columns.Contains("value"))
                throw new NotSupportedException("for load system parameters need table with columns 'name' and 'value'");

            foreach (DataRow row in table.Rows)
            {
                if (row.IsNull("name") ||
                    row.IsNull("value"))
                {
                    Trace.WriteLine(
                        "Skip parameter row - name or value is NULL.", "[Load parameters]" );
                    continue;
                }

                // The casts throw InvalidCastException if these columns are not string-typed.
                // Names are trimmed and lowercased, so "Foo " and "foo" count as the same
                // parameter.
                string name = ((string)row["name"]).Trim().ToLower();
                string value = ((string)row["value"]).Trim();

                // Any existing key blocks the row, including one added earlier through
                // AddParameter. Loading never overwrites.
                if (_items.ContainsKey(name))
                {
                    Trace.WriteLine(
                        string.Format("Skip parameter row - duplicate parameter name '{0}'.", name ), "[Load parameters]" );
                    continue;
                }

				_items.Add(name, value);
            }
        }

        /// <summary>
        /// Очистить от загруженных системных параметров.
        /// </summary>
        public void Clear()
        {
            _items.Clear();
        }

        /// <summary>
        /// Содержит ли системные параметры такой параметр или нет.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <returns>true - если системные параметры содежат такой параметр, иначе false.</returns>
        public bool Contains(string name)
        {
            return _items.ContainsKey(name.ToLower());
        }

        /// <summary>
        /// Получить параметр по его имени в интерпретации булевых значений.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <returns>Значение параметра.</returns>
        public bool this[string name]
        {
            // A missing parameter reads as false. Only "true" in any case, or _humanReadableTrue,
            // reads as true, so "1" or "yes" give false.
            get
            {
                if (!_items.ContainsKey(name.ToLower()))
                    return false;

                string value = _items[name.ToLower()].ToLower();
                return (value == bool.TrueString.ToLower() || value == _humanReadableTrue);
            }
        }

        /// <summary>
        /// Получить строковое значение параметра по его имени.
        /// </summary>
        /// <param name="name">Имя параметра.</param>
        /// <returns>Строковое значение параметра.</returns>
        public string GetValue(string name)
        {
            // A missing parameter and a stored empty value both return an empty string. Use
            // Contains to tell them apart.
            if (!_items.ContainsKey(name.ToLower()))
                return string.Empty;

            return _items[name.ToLower()];
        }

        /// <summary>
        /// Заменить в строке все обращения к системным параметрам на их значения.
        /// </summary>
        /// <param name="value">Строка с упоминанием системным параметров.</param>
        /// <returns>Строка с заменеными упоминниями системных параметров их значениями.</returns>
        public string Replace(string value)
        {
            // Names are matched case-insensitively and unknown names stay as written. For example,
            // with a=1, "${A}-${z}" becomes "1-${z}". Each Replace call replaces every occurrence
            // of that placeholder at once.
            string valueToReturn = value;

            // Placeholders are collected from the input string before any substitution. A null
            // value throws ArgumentNullException here.
            MatchCollection matches = _parameterLabelsRegex.Matches(value);

            foreach (Match match in matches)
            {
                string name = match.Groups["name"].Value.ToLower();
                if( name != null && _items.ContainsKey(name) )
                    valueToReturn = valueToReturn.Replace( match.Value, _items[ name ] );
            }

            return valueToReturn;
        }
    }
}
