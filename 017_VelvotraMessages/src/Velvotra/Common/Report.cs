using System;

namespace Velvotra.Common
{
    /// <summary>
    /// Отчет сервера: имя, описание и параметры, с которыми он формируется;
    /// MappingCatalog - раздел клиента, к которому отчет привязан (например "Candidate").
    /// </summary>
    [Serializable]
    public class Report
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string MappingCatalog { get; set; }

        public ReportParameterCollection Parameters { get; } = new ReportParameterCollection();

        public Report(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
