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

        /// <summary>Заголовок отчета для пользователя.</summary>
        public string Title { get; set; }

        /// <summary>Путь папки отчета в списке, части через "/".</summary>
        public string Path { get; set; }

        /// <summary>Папка списка отчетов (строится на клиенте), а не отчет.</summary>
        public bool IsFolder { get; set; }

        public bool Hidden { get; set; }

        public int FolderSystemId { get; set; }

        public int? FolderSystemParentId { get; set; }

        /// <summary>Формат отчета (имя ReportFormat); пусто - формат выбирает пользователь.</summary>
        public string FormatName { get; set; }

        /// <summary>"Тяжелый" отчет: формируется только в фоновом режиме.</summary>
        public bool Tough { get; set; }

        public bool IsStimulsoft { get; set; }

        /// <summary>Id запроса на сервере, уже начатого для этого отчета.</summary>
        public int? RequestId { get; set; }

        public ReportParameterCollection Parameters { get; } = new ReportParameterCollection();

        public Report()
        {
        }

        public Report(int id, string name)
        {
            Id = id;
            Name = name;
        }

        /// <summary>Копия отчета с копиями параметров: значения копии меняются, не трогая исходный отчет.</summary>
        public Report(Report report)
        {
            Id = report.Id;
            Name = report.Name;
            Description = report.Description;
            MappingCatalog = report.MappingCatalog;
            Title = report.Title;
            Path = report.Path;
            IsFolder = report.IsFolder;
            Hidden = report.Hidden;
            FolderSystemId = report.FolderSystemId;
            FolderSystemParentId = report.FolderSystemParentId;
            FormatName = report.FormatName;
            Tough = report.Tough;
            IsStimulsoft = report.IsStimulsoft;
            RequestId = report.RequestId;
            foreach (ReportParameter parameter in report.Parameters)
                Parameters.Add(parameter.Copy());
        }
    }
}
