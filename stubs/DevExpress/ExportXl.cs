// Stands in for the DevExpress suite (DevExpress.Export.Xl), not the real library: only the members the project uses.
// The stand-in writes nothing to the document's stream: sheets, rows and cells are held in memory.
using System;
using System.Collections.Generic;
using System.IO;

namespace DevExpress.Export.Xl
{
    public enum XlDocumentFormat { Xls }
    public enum XlThemeColor { Light1, Accent2 }
    public enum XlFontSchemeStyles { None }

    public class XlColor
    {
        private XlColor(XlThemeColor themeColor, double tint) { ThemeColor = themeColor; Tint = tint; }
        public XlThemeColor ThemeColor { get; private set; }
        public double Tint { get; private set; }
        public static XlColor FromTheme(XlThemeColor themeColor, double tint) { return new XlColor(themeColor, tint); }
    }

    public class XlFill
    {
        private XlFill(XlColor color) { Color = color; }
        public XlColor Color { get; private set; }
        public static XlFill SolidFill(XlColor color) { return new XlFill(color); }
    }

    public class XlFont
    {
        public XlFontSchemeStyles SchemeStyle { get; set; }
        public bool Bold { get; set; }
        public XlColor Color { get; set; }
    }

    public class XlCellFormatting
    {
        public XlFont Font { get; set; }
        public XlFill Fill { get; set; }

        public void CopyFrom(XlCellFormatting value)
        {
            Font = value.Font == null ? null : new XlFont { SchemeStyle = value.Font.SchemeStyle, Bold = value.Font.Bold, Color = value.Font.Color };
            Fill = value.Fill;
        }
    }

    public class XlCellRange
    {
        public XlCellRange(int rowCount, int columnCount) { RowCount = rowCount; ColumnCount = columnCount; }
        public int RowCount { get; private set; }
        public int ColumnCount { get; private set; }
    }

    public interface IXlCell : IDisposable
    {
        object Value { get; set; }
        void ApplyFormatting(XlCellFormatting formatting);
    }

    public interface IXlRow : IDisposable
    {
        IXlCell CreateCell();
    }

    public interface IXlColumn : IDisposable
    {
        int WidthInPixels { get; set; }
    }

    public interface IXlSheet : IDisposable
    {
        IXlColumn CreateColumn();
        IXlRow CreateRow();
        XlCellRange DataRange { get; }
        XlCellRange AutoFilterRange { get; set; }
    }

    public interface IXlDocument : IDisposable
    {
        IXlSheet CreateSheet();
    }

    public interface IXlExporter
    {
        IXlDocument CreateDocument(Stream stream);
    }

    public static class XlExport
    {
        /// <summary>
        /// The document format is ignored: this stub returns the same in-memory exporter for any
        /// value, where DevExpress creates an exporter for the format asked for.
        /// </summary>
        public static IXlExporter CreateExporter(XlDocumentFormat documentFormat) { return new Exporter(); }

        private class Exporter : IXlExporter
        {
            public IXlDocument CreateDocument(Stream stream) { return new Document(); }
        }

        private class Document : IXlDocument
        {
            private readonly List<Sheet> sheets = new List<Sheet>();
            public IXlSheet CreateSheet() { var sheet = new Sheet(); sheets.Add(sheet); return sheet; }
            public void Dispose() { }
        }

        private class Sheet : IXlSheet
        {
            private readonly List<Column> columns = new List<Column>();
            private readonly List<Row> rows = new List<Row>();
            public IXlColumn CreateColumn() { var column = new Column(); columns.Add(column); return column; }
            public IXlRow CreateRow() { var row = new Row(); rows.Add(row); return row; }
            public XlCellRange DataRange { get { int cols = 0; foreach (var r in rows) cols = Math.Max(cols, r.Cells.Count); return new XlCellRange(rows.Count, cols); } }
            public XlCellRange AutoFilterRange { get; set; }
            public void Dispose() { }
        }

        private class Column : IXlColumn
        {
            public int WidthInPixels { get; set; }
            public void Dispose() { }
        }

        private class Row : IXlRow
        {
            public readonly List<Cell> Cells = new List<Cell>();
            public IXlCell CreateCell() { var cell = new Cell(); Cells.Add(cell); return cell; }
            public void Dispose() { }
        }

        private class Cell : IXlCell
        {
            public object Value { get; set; }
            public XlCellFormatting Formatting { get; private set; }
            public void ApplyFormatting(XlCellFormatting formatting) { Formatting = formatting; }
            public void Dispose() { }
        }
    }
}
