/*
 * Shows an OLAP cube in a DevExpress pivot grid and lets the user pick a cube and a saved report,
 * restore the report's layout, rearrange fields, and save, create or delete reports, with xls
 * export and an optional chart. Cubes, reports, hidden filters and an OLAP-enabled flag come from
 * one server call, cached lazily in a dictionary under integer keys. When the grid loads,
 * InitPivotGrid connects asynchronously and retrieves fields. Its callback then reloads the report
 * list, loads the selected report and applies the hidden filters. Hidden filters are reset before
 * a layout is saved and reapplied afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.PivotGrid;
using DevExpress.Xpf.PivotGrid.Internal;
using DevExpress.Xpf.PivotGrid.Printing;
using Microsoft.Win32;
using Velvotra.Common.OlapData;
using Velvotra.Messages;
using Velvotra.Security;

namespace Velvotra.Common.WPF.Olap
{
    public partial class Wnd_OlapViewer : DXWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Filled by the first accessor that finds it null, using one server call. Key 1 holds the
        /// cube list, 2 the report list, 3 the hidden filters and 4 the OLAP-enabled flag. Any key
        /// may be absent, and each accessor returns null or false in that case.
        /// </summary>
        private Dictionary<int, object> _olapAdditionalData;

        /// <summary>
        /// In this window it guards only the write of the cancel flag in ButtonBase_OnClick.
        /// </summary>
        private object locker = new object();

        /// <summary>
        /// Starts true. The refresh button reads it to choose between applying the deferred field
        /// list and reloading data directly.
        /// </summary>
        private bool _deferRefresh = true;

        public bool DeferRefresh
        {
            get { return _deferRefresh; }
            set
            {
                _deferRefresh = value;
                OnPropertyChanged("DeferRefresh");
            }
        }

        /// <summary>
        /// This class raises no change notification for this property, so a binding to it sees a
        /// new value only when something else prompts a re-read.
        /// </summary>
        public int progress
        {
            get { return PivotGridControlEx.Progress; }
        }

        public IEnumerable<OlapCube> OlapCubes
        {
            get
            {
                if (_olapAdditionalData == null)
                {
                    _olapAdditionalData = ServerProxyCommon.Instance.OlapGetAdditionalData();
                }
                // The stored value is cast to List<OlapCube>. Key 1 being absent yields null
                // rather than an empty list.
                if (_olapAdditionalData.ContainsKey(1))
                {
                    return (List<OlapCube>)_olapAdditionalData[1];
                }
                return null;
            }
        }

        /// <summary>
        /// The getter returns a new list on every read: one default-constructed OlapReport first,
        /// then the cached reports whose OlapCubeId matches the selected cube. For example, cached
        /// reports for cubes 5, 5 and 7 with cube 5 selected give three items: the leading entry
        /// plus the two cube-5 reports. It returns null when no cube is selected, key 2 is absent
        /// or the stored list is null.
        /// </summary>
        public IEnumerable<OlapReport> OlapReports
        {
            get
            {
                if (_olapAdditionalData == null)
                {
                    _olapAdditionalData = ServerProxyCommon.Instance.OlapGetAdditionalData();
                }
                if (cbCubes.SelectedItem == null)
                {
                    return null;
                }
                if (_olapAdditionalData.ContainsKey(2))
                {
                    List<OlapReport> allReports = (List<OlapReport>)_olapAdditionalData[2];
                    if (allReports == null)
                    {
                        return null;
                    }
                    OlapCube selectedCube = (OlapCube)cbCubes.SelectedItem;
                    IEnumerable<OlapReport> cubeReports = allReports.Where(report => report.OlapCubeId == selectedCube.CubeId);
                    List<OlapReport> result = new List<OlapReport> { new OlapReport() };
                    result.AddRange(cubeReports);
                    return result;
                }
                return null;
            }
            set
            {
                // The setter does nothing until the cache has been loaded by a getter. After that
                // it stores the value under key 2 and raises the change notification.
                if (_olapAdditionalData == null)
                {
                    return;
                }
                if (_olapAdditionalData.ContainsKey(2))
                {
                    _olapAdditionalData[2] = value;
                }
                else
                {
                    _olapAdditionalData.Add(2, value);
                }
                OnPropertyChanged("OlapReports");
            }
        }

        private bool IsUseOlap
        {
            get
            {
                if (_olapAdditionalData == null)
                {
                    _olapAdditionalData = ServerProxyCommon.Instance.OlapGetAdditionalData();
                }
                // True only when key 4 exists and its boxed value unboxes to true.
                return _olapAdditionalData.ContainsKey(4) && (bool)_olapAdditionalData[4];
            }
        }

        /// <summary>
        /// Maps a field name to the values that must stay applied to that field. The user never
        /// sees these fields in the customization form while the filters are in place.
        /// </summary>
        public Dictionary<string, List<object>> HiddenFilters
        {
            get
            {
                if (_olapAdditionalData == null)
                {
                    _olapAdditionalData = ServerProxyCommon.Instance.OlapGetAdditionalData();
                }
                if (_olapAdditionalData.ContainsKey(3))
                {
                    return (Dictionary<string, List<object>>)_olapAdditionalData[3];
                }
                return null;
            }
        }

        public bool CanEditOlapReports
        {
            // Read from the local permission set on every access, so the result is not cached.
            get { return PermissionSet.LocalPermissions["Reports", "EditOLAP"]; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public Wnd_OlapViewer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When the cache says OLAP is not in use, the handler returns before anything is wired up,
        /// and the grid is never connected. Otherwise it registers an EmptyDropTargetFactory on the
        /// element named DragBorder, fills the diagram combo with five chart types and connects the
        /// grid.
        /// </summary>
        private void OnPivotGridLoaded(object sender, RoutedEventArgs e)
        {
            if (!IsUseOlap)
            {
                return;
            }
            DragManager.SetDropTargetFactory(FindChild<DXBorder>(this, "DragBorder"), new EmptyDropTargetFactory());
            ChartFactory.InitComboBox(cbDiagramTypes, new Type[]
            {
                ChartFactory.XYDiagram2DType,
                ChartFactory.SimpleDiagram2DType,
                ChartFactory.SimpleDiagram3DType,
                ChartFactory.XYDiagram3DType,
                ChartFactory.DefaultSeriesType
            });
            InitPivotGrid();
        }

        private void SetDefaultPrintOptions()
        {
            // Returns silently if the grid control does not exist yet.
            if (pivotGridControl == null)
            {
                return;
            }
            pivotGridControl.PrintColumnHeaders = true;
            pivotGridControl.PrintRowHeaders = true;
            pivotGridControl.PrintFilterHeaders = false;
            pivotGridControl.PrintDataHeaders = false;
            pivotGridControl.PrintHeadersOnEveryPage = false;
            pivotGridControl.PrintUnusedFilterFields = false;
            pivotGridControl.MergeColumnFieldValues = true;
            pivotGridControl.MergeRowFieldValues = true;
            pivotGridControl.PrintHorzLines = true;
            pivotGridControl.PrintVertLines = true;
            pivotGridControl.PrintInsertPageBreaks = false;
            pivotGridControl.PrintLayoutMode = PrintLayoutMode.Auto;
        }

        /// <summary>
        /// Reverses the user-facing part of AddHiddenFilter. Each named field goes back into the
        /// customization form, and its filter becomes Excluded with an empty value list, which
        /// excludes nothing. Visibility and area are left as AddHiddenFilter set them. Names with
        /// no matching field are skipped.
        /// </summary>
        private void ClearHiddenFilters()
        {
            if (HiddenFilters == null)
            {
                return;
            }
            foreach (KeyValuePair<string, List<object>> filter in HiddenFilters)
            {
                PivotGridField field = pivotGridControl.Fields[filter.Key];
                if (field != null)
                {
                    field.ShowInCustomizationForm = true;
                    field.FilterValues.Clear();
                    field.FilterValues.FilterType = FieldFilterType.Excluded;
                }
            }
        }

        private void AddHiddenFilters()
        {
            if (HiddenFilters == null)
            {
                return;
            }
            // Each field is handled in its own call, so one failing filter does not stop the
            // others.
            foreach (KeyValuePair<string, List<object>> filter in HiddenFilters)
            {
                AddHiddenFilter(filter.Key, filter.Value);
            }
        }

        /// <summary>
        /// Hides the field, moves it to the filter area and makes it an Included filter holding
        /// exactly the given values, so only those values pass. An unknown field name does nothing.
        /// An exception shows a message and leaves the field partly configured.
        /// </summary>
        private void AddHiddenFilter(string fieldName, IEnumerable<object> filterValues)
        {
            PivotGridField field = pivotGridControl.Fields[fieldName];
            if (field != null)
            {
                try
                {
                    field.ShowInCustomizationForm = false;
                    field.Visible = false;
                    field.Area = FieldArea.FilterArea;
                    field.FilterValues.FilterType = FieldFilterType.Included;
                    field.FilterValues.Clear();
                    foreach (object value in filterValues)
                    {
                        field.FilterValues.Add(value);
                    }
                }
                catch (Exception e)
                {
                    DXMessageBox.Show(this, "Ошибка загрузки фильтра. " + e.Message, "Загрузка фильтра", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        private void InitPivotGrid()
        {
            // Returns without reconnecting while an async operation is running or no cube is
            // selected.
            if (pivotGridControl.IsPivotGridBusy)
            {
                return;
            }
            if (cbCubes.SelectedItem == null)
            {
                return;
            }
            // Fields and groups are cleared before connecting, so the Count check in the callback
            // sees only fields created by the new connection.
            pivotGridControl.Fields.Clear();
            pivotGridControl.Groups.Clear();
            pivotGridControl.SetOlapConnectionStringAsync(BuildCubeConnectionString(), connectResult =>
            {
                // Fields are fetched, with the false flag, into the filter area only when
                // connecting produced none. The report list is reloaded before the report is
                // loaded, so LoadReportToGrid works against the new cube's reports.
                if (pivotGridControl.Fields.Count == 0)
                {
                    pivotGridControl.RetrieveFieldsAsync(FieldArea.FilterArea, false, retrieveResult =>
                    {
                        ReloadReportList();
                        LoadReportToGrid();
                        AddHiddenFilters();
                    });
                }
            });
        }

        /// <summary>
        /// Stores the server's reports for the selected cube through the OlapReports setter.
        /// Readers then get them filtered by cube and preceded by the leading default entry. With
        /// no cube selected, the list becomes null.
        /// </summary>
        private void ReloadReportList()
        {
            if (cbCubes.SelectedItem == null)
            {
                OlapReports = null;
                return;
            }
            OlapReports = ServerProxyCommon.Instance.OlapGetReports(((OlapCube)cbCubes.SelectedItem).CubeId);
        }

        private void LoadReportToGrid()
        {
            OlapReport selectedReport;
            // With no report selected, the first entry, the leading default one, is selected and
            // nothing is loaded in this call.
            if (cbReports.SelectedItem == null && OlapReports != null)
            {
                cbReports.SelectedItem = OlapReports.FirstOrDefault();
                return;
            }
            if (cbReports.SelectedItem == null)
            {
                return;
            }
            OlapReport report = cbReports.SelectedItem as OlapReport;
            // A report without a Name is the leading entry. Choosing it clears the grid instead of
            // restoring a layout.
            if (report != null && report.Name == null)
            {
                ClearData();
                return;
            }
            try
            {
                selectedReport = (OlapReport)cbReports.SelectedItem;
                if (selectedReport.LayoutData != null)
                {
                    // The catch covers decoding the base64 text and starting the restore. The
                    // callback runs after this method has returned. A report with null LayoutData
                    // leaves the grid unchanged.
                    MemoryStream layoutStream = new MemoryStream(Convert.FromBase64String(selectedReport.LayoutData)) { Position = 0L };
                    pivotGridControl.RestoreLayoutFromStreamAsync(layoutStream, restoreResult =>
                    {
                        // Hidden filters are reapplied after the restore, because the restored
                        // layout replaces field settings. The collapsed state is restored last, on
                        // top of the restored layout.
                        pivotGridControl.UseAsyncMode = true;
                        AddHiddenFilters();
                        if (selectedReport.CollapsedStateData != null)
                        {
                            MemoryStream collapsedStream = new MemoryStream(Convert.FromBase64String(selectedReport.CollapsedStateData)) { Position = 0L };
                            pivotGridControl.RestoreCollapsedStateFromStreamAsync(collapsedStream);
                        }
                    });
                }
            }
            catch (Exception e)
            {
                DXMessageBox.Show(this, "Не удалось загрузить отчет. " + e.Message, "Загрузка отчета", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Appends the selected cube's name to the fixed data source. For example, a cube named
        /// Sales gives the base string followed by ";Cube Name=Sales". With no cube, the base
        /// string is returned as is.
        /// </summary>
        private string BuildCubeConnectionString()
        {
            string connectionString = "Data Source=***";
            if (cbCubes.SelectedItem != null)
            {
                connectionString = connectionString + ";Cube Name=" + ((OlapCube)cbCubes.SelectedItem).CubeName;
            }
            return connectionString;
        }

        /// <summary>
        /// Assigned only once, on the first deferred refresh. Later refreshes compare the current
        /// data's hidden fields against it.
        /// </summary>
        private FieldListFields FieldListField { get; set; }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant with the given
        /// Name. A matching element of another type makes the (T) cast throw. Children that are not
        /// FrameworkElements are passed down as null, so their descendants are not searched.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null)
            {
                return default(T);
            }
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            if (childrenCount == 0)
            {
                return default(T);
            }
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                FrameworkElement element = child as FrameworkElement;
                if (element != null && element.Name == childName)
                {
                    return (T)child;
                }
                T found = FindChild<T>(element, childName);
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        private void bbiRefreshData_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // Ignored while the grid is busy.
            if (pivotGridControl.IsPivotGridBusy)
            {
                return;
            }
            if (DeferRefresh)
            {
                // The grid's data object is reached through the private "dataReference" field,
                // held as a WeakReference. If reflection finds no such field, the click does
                // nothing. Data that has been collected comes back as null.
                FieldInfo dataReferenceField = typeof(PivotGridControl).GetField("dataReference", BindingFlags.Instance | BindingFlags.NonPublic);
                if (dataReferenceField != null)
                {
                    PivotGridWpfData data = (dataReferenceField.GetValue(pivotGridControl) as WeakReference)?.Target as PivotGridWpfData;
                    // On the first click the snapshot is created and the deferred field list is
                    // applied. On later clicks, if the hidden fields match the snapshot's in
                    // order, the data is reloaded instead. Otherwise the field list is applied
                    // again.
                    if (FieldListField == null)
                    {
                        FieldListField = new FieldListFields(data);
                    }
                    else if (data != null && FieldListField.HiddenFields.SequenceEqual(data.FieldListFields.HiddenFields))
                    {
                        pivotGridControl.ReloadDataAsync();
                        return;
                    }
                    if (data != null)
                    {
                        data.FieldListFields.SetFieldsToData();
                    }
                }
            }
            else
            {
                pivotGridControl.ReloadDataAsync();
            }
        }

        private void bbiExportData_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // The dialog offers only .xls. Nothing is exported if it is cancelled.
            SaveFileDialog dialog = new SaveFileDialog
            {
                AddExtension = true,
                CheckPathExists = true,
                DefaultExt = "xls",
                Filter = "xls (*.xls)|*.xls"
            };
            if (dialog.ShowDialog() == true)
            {
                pivotGridControl.ExportToXls(dialog.FileName);
            }
        }

        private void bbiClearData_OnItemClick(object sender, ItemClickEventArgs e)
        {
            ClearData();
        }

        /// <summary>
        /// Inside one BeginUpdate/EndUpdateAsync batch, hides every field the user can see in the
        /// customization form, except hidden-filter fields, whose restrictions stay in place.
        /// Filter-area fields also lose their filter values, since an empty Excluded list lets
        /// everything through.
        /// </summary>
        private void ClearData()
        {
            PivotGridFieldCollection fields = pivotGridControl.Fields;
            pivotGridControl.BeginUpdate();
            for (int i = 0; i < fields.Count; i++)
            {
                if (HiddenFilters == null || !HiddenFilters.ContainsKey(fields[i].FieldName))
                {
                    if (fields[i].ShowInCustomizationForm)
                    {
                        PivotGridField field = fields[i];
                        if (field.Area == FieldArea.FilterArea)
                        {
                            field.FilterValues.FilterType = FieldFilterType.Excluded;
                            field.FilterValues.Clear();
                        }
                        field.Visible = false;
                    }
                }
            }
            pivotGridControl.EndUpdateAsync();
        }

        private void bbiCreateReport_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // A report needs a cube id, so nothing is created without a selected cube.
            if (cbCubes.SelectedItem == null)
            {
                DXMessageBox.Show(this, "Не выбран куб.", "Сохранение отчета", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            Wnd_NewOlapReport newReportWindow = new Wnd_NewOlapReport();
            newReportWindow.Owner = this;
            if (newReportWindow.ShowDialog() == true)
            {
                // The new report has only a cube id and a name. SaveReport fills in the current
                // layout and collapsed state before sending it to the server.
                OlapReport report = new OlapReport();
                report.OlapCubeId = ((OlapCube)cbCubes.SelectedItem).CubeId;
                report.Name = newReportWindow.ReportName;
                SaveReport(report);
                ReloadReportList();
            }
        }

        private void bbiSaveCurrentReport_OnItemClick(object sender, ItemClickEventArgs e)
        {
            if (cbReports.SelectedItem == null)
            {
                DXMessageBox.Show(this, "Не выбран отчет для сохранения.", "Сохранение отчета", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            OlapReport selected = cbReports.SelectedItem as OlapReport;
            // The leading entry has no name and cannot be overwritten.
            if (selected == null || selected.Name == null)
            {
                DXMessageBox.Show(this, "невозможно сохранить данный отчет. Для сохранения создайте новый отчет или выберите имеющийся", "Сохранение отчета", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            string reportName = ((OlapReport)cbReports.SelectedItem).Name;
            if (DXMessageBox.Show(this, string.Format("Сохранить структуру таблицы в отчет \"{0}\"?", reportName), "Сохранение отчета", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                OlapReport report = (OlapReport)cbReports.SelectedItem;
                SaveReport(report);
                ReloadReportList();
            }
        }

        /// <summary>
        /// Hidden filter values are reset first, so the saved layout does not carry them. The
        /// layout and collapsed state are stored as base64 text. The server signals failure with a
        /// non-blank error string rather than an exception. The finally block reapplies the hidden
        /// filters whether or not saving succeeded.
        /// </summary>
        private void SaveReport(OlapReport report)
        {
            try
            {
                ClearHiddenFilters();
                string error;
                using (MemoryStream layoutStream = new MemoryStream())
                {
                    pivotGridControl.SaveLayoutToStream(layoutStream);
                    report.LayoutData = Convert.ToBase64String(layoutStream.ToArray());
                }
                using (MemoryStream collapsedStream = new MemoryStream())
                {
                    pivotGridControl.SaveCollapsedStateToStream(collapsedStream);
                    report.CollapsedStateData = Convert.ToBase64String(collapsedStream.ToArray());
                }
                error = ServerProxyCommon.Instance.OlapSaveReport(report);
                if (!string.IsNullOrWhiteSpace(error))
                {
                    DXMessageBox.Show(this, "Ошибка при сохранении отчета: " + error, "Сохранение отчета", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            catch (Exception e)
            {
                DXMessageBox.Show(this, "Ошибка при сохранении отчета: " + e.Message, "Сохранение отчета", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            finally
            {
                AddHiddenFilters();
            }
        }

        private void bbiLoadCurrentReport_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // Re-reads the selected report's saved layout, replacing the current arrangement.
            // Ignored while the grid is busy.
            if (pivotGridControl.IsPivotGridBusy)
            {
                return;
            }
            LoadReportToGrid();
        }

        private void bbiDeleteReport_OnItemClick(object sender, ItemClickEventArgs e)
        {
            if (cbReports.SelectedItem == null)
            {
                return;
            }
            OlapReport selected = cbReports.SelectedItem as OlapReport;
            // The leading entry has no report id to delete, so it is refused.
            if (selected == null || selected.Name == null)
            {
                DXMessageBox.Show(this, "невозможно удалить данный отчет. ", "Удаление отчета", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            string reportName = ((OlapReport)cbReports.SelectedItem).Name;
            if (DXMessageBox.Show(this, string.Format("Удалить отчет \"{0}\"?", reportName), "Удаление отчета", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // After deletion the list is reloaded. If the combo still has items, the selection
                // is reloaded, and an empty selection picks the first entry. Otherwise the grid is
                // reconnected from scratch.
                ServerProxyCommon.Instance.OlapDeleteReport(((OlapReport)cbReports.SelectedItem).ReportId);
                ReloadReportList();
                if (cbReports.Items.Count > 0)
                {
                    LoadReportToGrid();
                    return;
                }
                InitPivotGrid();
            }
        }

        /// <summary>
        /// A cube change rebuilds everything. InitPivotGrid returns early while the grid is busy.
        /// </summary>
        private void cbCubeName_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            InitPivotGrid();
        }

        private void cbReportName_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            LoadReportToGrid();
        }

        private void bbiShowDiagram_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // A hidden panel opens at half the pivot group's current rendered height. A visible
            // one is collapsed with its height set to zero.
            if (lgChartGroup.Visibility == Visibility.Collapsed || lgChartGroup.Visibility == Visibility.Hidden)
            {
                lgChartGroup.Height = lgPivotDataGroup.ActualHeight / 2d;
                lgChartGroup.Visibility = Visibility.Visible;
                return;
            }
            lgChartGroup.Height = 0d;
            lgChartGroup.Visibility = Visibility.Collapsed;
        }

        private void cbDiagramTypes_SelectedIndexChanged(object sender, RoutedEventArgs e)
        {
            // A negative index means nothing is selected, so the chart keeps its diagram.
            if (cbDiagramTypes.SelectedIndex < 0)
            {
                return;
            }
            // The combo item's Tag holds the diagram Type placed there by
            // ChartFactory.InitComboBox. Empty cells are not passed to the chart.
            chartControl.Diagram = ChartFactory.GenerateDiagram((Type)((ComboBoxEditItem)cbDiagramTypes.SelectedItem).Tag, false);
            pivotGridControl.ChartProvideEmptyCells = false;
        }

        private void bbiExpandAll_OnItemClick(object sender, ItemClickEventArgs e)
        {
            pivotGridControl.ExpandAllAsync();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Only sets the cancel flag under the lock. This window does not wait for or check the
            // cancellation.
            lock (locker)
            {
                PivotGridControlEx.NeedCancel = true;
            }
        }
    }
}
