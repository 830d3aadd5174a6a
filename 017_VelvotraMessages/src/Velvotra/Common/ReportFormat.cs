using System;
using System.Collections;

namespace Velvotra.Common
{
    /// <summary>
    /// Формат файла отчета: имя формата на сервере и расширение файла.
    /// </summary>
    [Serializable]
    public class ReportFormat
    {
        /// <summary>Известные форматы отчетов.</summary>
        public static readonly ArrayList List = new ArrayList
        {
            new ReportFormat("EXCEL", ".xls", "Microsoft Excel"),
            new ReportFormat("PDF", ".pdf", "Adobe Acrobat Reader"),
            new ReportFormat("AWDOC", ".doc", "Microsoft Word"),
            new ReportFormat("AWDOCX", ".docx", "Microsoft Word 2007"),
            new ReportFormat("MHTML", ".mht", "Веб-архив"),
        };

        public string Name { get; private set; }

        public string Extension { get; private set; }

        public string Description { get; private set; }

        public ReportFormat(string name, string extension, string description)
        {
            Name = name;
            Extension = extension;
            Description = description;
        }
    }
}
