// Stands in for the DevExpress suite (DevExpress.Spreadsheet, DevExpress.XtraSpreadsheet), not the real library: only the members the project uses.
// The stand-in reads and writes no workbook files: a workbook is one sheet of cells held in memory.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DevExpress.Spreadsheet
{
    public enum DocumentFormat { OpenXml }
    public enum SpreadsheetHorizontalAlignment { Center }
    public enum BuiltInTableStyleId { TableStyleMedium9 }

    public class Alignment
    {
        public SpreadsheetHorizontalAlignment Horizontal { get; set; }
    }

    public class Range
    {
        private readonly Alignment alignment = new Alignment();
        public Range(int rowCount, int columnCount) { RowCount = rowCount; ColumnCount = columnCount; }
        public int RowCount { get; private set; }
        public int ColumnCount { get; private set; }
        public Alignment Alignment { get { return alignment; } }
        /// <summary>
        /// NumberFormat and the column width are only stored, and DisplayText ignores the number
        /// format, unlike the real spreadsheet, which formats displayed values with it.
        /// </summary>
        public string NumberFormat { get; set; }
        public double ColumnWidthInCharacters { get; set; }
    }

    public class Cell
    {
        public object Value { get; set; }
        /// <summary>
        /// Text comes from Convert.ToString in the current culture, with no cell formatting
        /// applied.
        /// </summary>
        public string DisplayText { get { return Convert.ToString(Value) ?? string.Empty; } }
    }

    public class CellCollection
    {
        private readonly Dictionary<Tuple<int, int>, Cell> cells = new Dictionary<Tuple<int, int>, Cell>();

        public Cell this[int rowIndex, int columnIndex]
        {
            get
            {
                Cell cell;
                var key = Tuple.Create(rowIndex, columnIndex);
                if (!cells.TryGetValue(key, out cell))
                    cells[key] = cell = new Cell();
                return cell;
            }
        }

        internal IEnumerable<Tuple<int, int>> Used { get { return cells.Where(c => c.Value.Value != null).Select(c => c.Key); } }
    }

    public class TableStyle
    {
    }

    public class TableStyleCollection
    {
        public TableStyle this[BuiltInTableStyleId id] { get { return new TableStyle(); } }
    }

    public class TableColumn
    {
        public TableColumn(Range dataRange) { DataRange = dataRange; }
        public string Name { get; set; }
        public Range DataRange { get; private set; }
    }

    public class Table
    {
        private readonly List<TableColumn> columns = new List<TableColumn>();

        public Table(Range range, bool hasHeaders)
        {
            Range = range;
            HeaderRowRange = new Range(hasHeaders ? 1 : 0, range.ColumnCount);
            for (int i = 0; i < range.ColumnCount; i++)
                columns.Add(new TableColumn(new Range(range.RowCount - (hasHeaders ? 1 : 0), 1)));
        }

        public Range Range { get; private set; }
        public Range HeaderRowRange { get; private set; }
        /// <summary>
        /// The style is only stored; nothing is drawn with it.
        /// </summary>
        public TableStyle Style { get; set; }
        public IList<TableColumn> Columns { get { return columns; } }
    }

    public class TableCollection : List<Table>
    {
        public new Table Add(Range range, bool hasHeaders)
        {
            var table = new Table(range, hasHeaders);
            base.Add(table);
            return table;
        }
    }

    public class Worksheet
    {
        private readonly CellCollection cells = new CellCollection();
        private readonly TableCollection tables = new TableCollection();

        public Worksheet(IWorkbook workbook) { Workbook = workbook; }
        public IWorkbook Workbook { get; private set; }
        public CellCollection Cells { get { return cells; } }
        public TableCollection Tables { get { return tables; } }

        /// <summary>Puts the table's values (after a row of column names, if asked) into the cells from the given corner.</summary>
        public void Import(DataTable source, bool addHeader, int firstRowIndex, int firstColumnIndex)
        {
            int row = firstRowIndex;
            if (addHeader)
            {
                for (int c = 0; c < source.Columns.Count; c++)
                    cells[row, firstColumnIndex + c].Value = source.Columns[c].ColumnName;
                row++;
            }
            foreach (DataRow dataRow in source.Rows)
            {
                for (int c = 0; c < source.Columns.Count; c++)
                    cells[row, firstColumnIndex + c].Value = dataRow.IsNull(c) ? null : dataRow[c];
                row++;
            }
        }

        /// <summary>The range from A1 to the last cell holding a value.</summary>
        public Range GetUsedRange()
        {
            // For example, values in row 2 column 0 and row 4 column 3 give a range of 5 rows by 4
            // columns.
            var used = cells.Used.ToList();
            return new Range(used.Count == 0 ? 0 : used.Max(k => k.Item1) + 1, used.Count == 0 ? 0 : used.Max(k => k.Item2) + 1);
        }
    }

    public interface IWorkbook
    {
        IList<Worksheet> Worksheets { get; }
        TableStyleCollection TableStyles { get; }
    }
}

namespace DevExpress.XtraSpreadsheet
{
    using System.Collections.Generic;
    using DevExpress.Spreadsheet;

    public class DetailList<T> : List<T>
    {
    }

    public class SpreadsheetControl : System.Windows.Forms.Control
    {
        private readonly Workbook document = new Workbook();
        public IWorkbook Document { get { return document; } }

        /// <summary>The stand-in reads no files: nothing is loaded.</summary>
        public bool LoadDocument(string fileName) { return false; }

        /// <summary>The stand-in writes no files.</summary>
        public void SaveDocument(string fileName, DocumentFormat format) { }

        private class Workbook : IWorkbook
        {
            private readonly List<Worksheet> worksheets = new List<Worksheet>();
            private readonly TableStyleCollection tableStyles = new TableStyleCollection();
            public Workbook() { worksheets.Add(new Worksheet(this)); }
            public IList<Worksheet> Worksheets { get { return worksheets; } }
            public TableStyleCollection TableStyles { get { return tableStyles; } }
        }
    }
}
