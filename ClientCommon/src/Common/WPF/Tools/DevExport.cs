/*
 * Exports table rows to an .xls file with the DevExpress exporter. The DataGridView overload maps
 * each visible column's DataPropertyName to its header text and width. The DataTable overload
 * takes all its rows. The DataRow[] overload writes the sheet: one column per map entry, a bold
 * header row, then one row per data row, with an auto filter over the filled range.
 */
using DevExpress.Export.Xl;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace Velvotra.Common.WPF.Tools
{
    public static class DevExport
    {
        /// <summary>
        /// The extension is appended as given, so "xls" without a dot yields a name with no
        /// separator before it.
        /// </summary>
        public static string GetTempFile(string ext)
        {
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + ext;
        }

        public static bool ConvertXls(this DataGridView view, DataTable table, string fileName)
        {
            var dict = new Dictionary<string, KeyValuePair<string, int>>();
            foreach (DataGridViewColumn col in view.Columns)
            {
                if (col.Visible)
                {
                    // A later visible column with the same DataPropertyName overwrites the earlier
                    // entry, so each field is exported once.
                    dict[col.DataPropertyName] = new KeyValuePair<string, int>(col.HeaderText, col.Width);
                }
            }

            return ConvertXls(table, dict, fileName);
        }


        public static bool ConvertXls(this DataTable table, Dictionary<string, KeyValuePair<string, int>> headers, string fileName)
        {
            return ConvertXls(table.Select(), headers, fileName);
        }

        public static bool ConvertXls(this DataRow[] rows, Dictionary<string, KeyValuePair<string, int>> headers, string fileName)
        {
            IXlExporter exporter = XlExport.CreateExporter(XlDocumentFormat.Xls);

            // FileMode.Create overwrites an existing file of the same name.
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite))
            using (IXlDocument document = exporter.CreateDocument(stream))
            {
                XlCellFormatting format = new XlCellFormatting();
                format.Font = new XlFont { SchemeStyle = XlFontSchemeStyles.None };

                XlCellFormatting hdrformat = new XlCellFormatting();
                hdrformat.CopyFrom(format);
                hdrformat.Font.Bold = true;
                hdrformat.Font.Color = XlColor.FromTheme(XlThemeColor.Light1, 0);
                hdrformat.Fill = XlFill.SolidFill(XlColor.FromTheme(XlThemeColor.Accent2, 0));

                using (IXlSheet sheet = document.CreateSheet())
                {
                    foreach (var hdr in headers)
                    {
                        using (IXlColumn columnCheckIn = sheet.CreateColumn())
                        {
                            // Column width is the grid column's width plus 100 pixels; a 50-pixel
                            // grid column becomes 150.
                            columnCheckIn.WidthInPixels = 100 + hdr.Value.Value;
                        }
                    }

                    using (IXlRow row = sheet.CreateRow())
                    {
                        foreach (KeyValuePair<string, KeyValuePair<string, int>> name in headers)
                        {
                            using (IXlCell cell = row.CreateCell())
                            {
                                cell.Value = name.Value.Key;
                                cell.ApplyFormatting(hdrformat);
                            }
                        }
                    }

                    foreach (DataRow rw in rows)
                    {
                        using (IXlRow row = sheet.CreateRow())
                        {
                            foreach (KeyValuePair<string, KeyValuePair<string, int>> name in headers)
                            {
                                using (IXlCell cell = row.CreateCell())
                                {
                                    // Cells get the field's ToString text, or null for a null
                                    // field, so numbers and dates are written as strings.
                                    cell.Value = rw.Field<object>(name.Key)?.ToString();
                                    cell.ApplyFormatting(format);
                                }

                            }
                        }
                    }

                    // DataRange covers the header row and the data rows written above.
                    sheet.AutoFilterRange = sheet.DataRange;
                }
            }

            return true;
        }
    }
}
