/*
 * Lists the report file formats the client knows and maps a format name to its file extension.
 * Formats compare by Name, so lookups in List work with either a ReportFormat or a bare name
 * string.
 */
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

        /// <summary>Расширение файла формата name или null.</summary>
        public static string GetExtensionByName(string name)
        {
            // A linear scan with case-sensitive comparison, so "excel" matches nothing and the
            // method returns null.
            foreach (ReportFormat format in List)
                if (format.Name == name)
                    return format.Extension;
            return null;
        }

        public string Name { get; private set; }

        public string Extension { get; private set; }

        public string Description { get; private set; }

        public ReportFormat(string name, string extension, string description)
        {
            Name = name;
            Extension = extension;
            Description = description;
        }

        /// <summary>Формат равен формату или строке со своим именем (List.IndexOf("EXCEL")).</summary>
        public override bool Equals(object obj)
        {
            // The comparison is one-sided: format.Equals("PDF") is true, but "PDF".Equals(format)
            // is false. ArrayList.IndexOf calls Equals on the stored elements, which is why the
            // string lookup works.
            if (obj is string name)
                return Name == name;
            return obj is ReportFormat format && Name == format.Name;
        }

        public override int GetHashCode()
        {
            // Hashes Name only, in line with Equals, which ignores Extension and Description.
            return Name == null ? 0 : Name.GetHashCode();
        }
    }
}
