using System;

namespace Velvotra.Common
{
    /// <summary>
    /// Параметр отчета; Type - имя типа значения ("string", ...).
    /// </summary>
    [Serializable]
    public class ReportParameter
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string Type { get; set; }

        public object Value { get; set; }

        public bool Required { get; set; }

        public bool Hidden { get; set; }

        /// <summary>У параметра есть запрос на сервере (список значений или значение по умолчанию).</summary>
        public bool QueryPresent { get; set; }

        /// <summary>Значение выбирается из списка.</summary>
        public bool IsComboBox { get; set; }

        /// <summary>Список ищется на сервере по введенному тексту.</summary>
        public bool Searchable { get; set; }

        /// <summary>Выбор нескольких значений (дерево).</summary>
        public bool MultiValue { get; set; }

        /// <summary>Имена параметров, от которых зависит список, через пробел.</summary>
        public string Depends { get; set; }

        public bool IsInt { get { return IsType("int"); } }

        public bool IsString { get { return IsType("string"); } }

        public bool IsDateTime { get { return IsType("DateTime"); } }

        public bool IsBool { get { return IsType("bool"); } }

        private bool IsType(string type)
        {
            return string.Equals(Type, type, StringComparison.OrdinalIgnoreCase);
        }

        public ReportParameter Copy()
        {
            return (ReportParameter)MemberwiseClone();
        }

        public ReportParameter(string name, string description, string type)
        {
            Name = name;
            Description = description;
            Type = type;
        }
    }
}
