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

        public ReportParameter(string name, string description, string type)
        {
            Name = name;
            Description = description;
            Type = type;
        }
    }
}
