// Stands in for the DevExpress WPF pivot grid (DevExpress.Xpf.PivotGrid), not the real library: only the members the OLAP viewer and the pivot table window use.
// No OLAP engine stands behind it: connecting gives no fields; the field list, its areas and filters, and the layout kept in a stream work.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.PivotGrid.Printing;

namespace DevExpress.Xpf.PivotGrid
{
    public enum FieldArea { RowArea, ColumnArea, FilterArea, DataArea }

    public enum FieldFilterType { Excluded, Included }

    public enum DataProcessingEngine { Default, Legacy, Optimized }

    public class PivotGridFieldFilterValues : List<object>
    {
        public FieldFilterType FilterType { get; set; }
    }

    public class PivotGridField
    {
        public string FieldName { get; set; }
        public FieldArea Area { get; set; }
        public bool Visible { get; set; } = true;
        public bool ShowInCustomizationForm { get; set; } = true;
        public PivotGridFieldFilterValues FilterValues { get; } = new PivotGridFieldFilterValues();
    }

    public class PivotGridFieldCollection : Collection<PivotGridField>
    {
        public PivotGridField this[string fieldName]
        {
            get { return this.FirstOrDefault(x => x.FieldName == fieldName); }
        }
    }

    public class PivotGridGroupCollection : Collection<object>
    {
    }

    public class AsyncOperationResult
    {
    }

    public class PivotGridControl : Control
    {
        public static readonly DependencyProperty IsPivotGridBusyProperty = Dp.Of<PivotGridControl, bool>("IsPivotGridBusy");
        public static readonly DependencyProperty ChartDataSourceProperty = Dp.Of<PivotGridControl, object>("ChartDataSource");

        public PivotGridFieldCollection Fields { get; } = new PivotGridFieldCollection();
        public object DataSource { get; set; }
        public PivotGridGroupCollection Groups { get; } = new PivotGridGroupCollection();
        public bool IsPivotGridBusy { get => (bool)GetValue(IsPivotGridBusyProperty); set => SetValue(IsPivotGridBusyProperty, value); }
        public object ChartDataSource { get => GetValue(ChartDataSourceProperty); set => SetValue(ChartDataSourceProperty, value); }
        public DataProcessingEngine DataProcessingEngine { get; set; }
        public bool UseAsyncMode { get; set; }
        public bool ChartProvideEmptyCells { get; set; }
        public bool PrintColumnHeaders { get; set; }
        public bool PrintRowHeaders { get; set; }
        public bool PrintFilterHeaders { get; set; }
        public bool PrintDataHeaders { get; set; }
        public bool PrintHeadersOnEveryPage { get; set; }
        public bool PrintUnusedFilterFields { get; set; }
        public bool MergeColumnFieldValues { get; set; }
        public bool MergeRowFieldValues { get; set; }
        public bool PrintHorzLines { get; set; }
        public bool PrintVertLines { get; set; }
        public bool PrintInsertPageBreaks { get; set; }
        public PrintLayoutMode PrintLayoutMode { get; set; }

        /// <summary>
        /// The callback runs at once on the calling thread, before the method returns, and nothing
        /// is connected or loaded.
        /// </summary>
        public void SetOlapConnectionStringAsync(string connectionString, Action<AsyncOperationResult> completed) => completed?.Invoke(new AsyncOperationResult());
        /// <summary>
        /// No fields are added; the callback runs synchronously before the method returns.
        /// </summary>
        public void RetrieveFieldsAsync(FieldArea area, bool visible, Action<AsyncOperationResult> completed) => completed?.Invoke(new AsyncOperationResult());
        public void ReloadDataAsync() { }
        public void ExpandAllAsync() { }
        public void BeginUpdate() { }
        public void EndUpdateAsync() { }
        public void RestoreCollapsedStateFromStreamAsync(Stream stream) { }
        public void SaveCollapsedStateToStream(Stream stream) { }

        /// <summary>Раскладка - строки "поле;область;видимость"</summary>
        public void SaveLayoutToStream(Stream stream)
        {
            var writer = new StreamWriter(stream);
            foreach (var field in Fields)
                writer.WriteLine(field.FieldName + ";" + field.Area + ";" + field.Visible);
            writer.Flush();
        }

        /// <summary>
        /// Reading happens synchronously and the callback runs before the method returns; a field
        /// name not yet in Fields is added as a new field.
        /// </summary>
        public void RestoreLayoutFromStreamAsync(Stream stream, Action<AsyncOperationResult> completed)
        {
            var reader = new StreamReader(stream);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var parts = line.Split(';');
                var field = Fields[parts[0]];
                if (field == null)
                    Fields.Add(field = new PivotGridField { FieldName = parts[0] });
                field.Area = (FieldArea)Enum.Parse(typeof(FieldArea), parts[1]);
                field.Visible = bool.Parse(parts[2]);
            }
            completed?.Invoke(new AsyncOperationResult());
        }

        /// <summary>
        /// This writes plain text, one visible field name per line, not an Excel workbook as the
        /// real export does.
        /// </summary>
        public void ExportToXls(string fileName)
        {
            File.WriteAllLines(fileName, Fields.Where(x => x.Visible).Select(x => x.FieldName));
        }
    }
}

namespace DevExpress.Xpf.PivotGrid.Printing
{
    public enum PrintLayoutMode { Auto, SinglePageLayout, MultiplePagesLayout }
}

namespace DevExpress.Xpf.PivotGrid.Internal
{
    public class PivotGridWpfData
    {
        public FieldListFields FieldListFields { get; } = new FieldListFields(null);
    }

    public class FieldListFields
    {
        public FieldListFields(PivotGridWpfData data)
        {
        }

        public IEnumerable<string> HiddenFields { get; } = new List<string>();

        public void SetFieldsToData() { }
    }
}
