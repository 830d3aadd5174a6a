// Stands in for the DevExpress suite (DevExpress.Xpf.Grid), not the real library: only the members the project uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Xpf.Editors.Settings;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/grid", "DevExpress.Xpf.Grid")]
[assembly: XmlnsDefinition("http://schemas.devexpress.com/winfx/2008/xaml/grid", "DevExpress.Xpf.Grid.LookUp")]

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// Mirrors the DevExpress WPF grid and tree list types the project uses, but holds no rows.
    /// ItemsSource is stored without building rows or nodes, and row and node queries answer null,
    /// zero or an invalid handle. Most commands have empty bodies. Only the ItemsSource,
    /// SelectedItem and CurrentItem property callbacks raise their events; the other events
    /// declared here are never raised, unlike in the real grid. Code that compiles against these
    /// types shows nothing about how the real grid filters, sorts, edits or exports.
    /// </summary>
    public enum AutoGenerateColumnsMode { None, AddNew }
    public enum MultiSelectMode { None, Row }
    public enum FixedStyle { None, Left }
    public enum GridViewNavigationStyle { Row, Cell }
    public enum CellsResizeMode { None, Both }
    /// <summary>
    /// This enum has only Always, so DataViewBase.ShowSearchPanelMode defaults to Always in this
    /// stub; the real enum also has Default, HotKey and Never, and the real property defaults to
    /// Default.
    /// </summary>
    public enum ShowSearchPanelMode { Always }
    public enum FilterBoxControlSelectionMode { None, SelectedRow }
    public enum GridSummaryItemAlignment { Right }
    public enum ExceptionMode { NoAction }

    /// <summary>Columns by position, or by FieldName through the string indexer.</summary>
    public class ColumnCollectionBase<TColumn> : ObservableCollection<TColumn> where TColumn : ColumnBase
    {
        public TColumn this[string fieldName] { get { return this.FirstOrDefault(c => c.FieldName == fieldName); } }
    }

    public class GridColumnCollection : ColumnCollectionBase<GridColumn>
    {
    }

    public class TreeListColumnCollection : ColumnCollectionBase<TreeListColumn>
    {
    }

    public class GridSummaryItemCollection : ObservableCollection<GridSummaryItem>
    {
    }

    public class GridControlBandCollection : ObservableCollection<GridControlBand>
    {
    }

    public class GridSortInfo
    {
        public string FieldName { get; set; }
        public ColumnSortOrder SortOrder { get; set; }
    }

    public class SortInfoCollection : ObservableCollection<GridSortInfo>
    {
        public void ClearSorting() { Clear(); }
    }

    public abstract class ColumnBase : FrameworkContentElement
    {
        public static readonly DependencyProperty FieldNameProperty = Dp.Of<ColumnBase, string>("FieldName");
        public string FieldName { get => (string)GetValue(FieldNameProperty); set => SetValue(FieldNameProperty, value); }
        public static readonly DependencyProperty HeaderProperty = Dp.Of<ColumnBase, object>("Header");
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public static readonly DependencyProperty HeaderTemplateProperty = Dp.Of<ColumnBase, DataTemplate>("HeaderTemplate");
        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
        public static readonly DependencyProperty CellTemplateProperty = Dp.Of<ColumnBase, DataTemplate>("CellTemplate");
        public DataTemplate CellTemplate { get => (DataTemplate)GetValue(CellTemplateProperty); set => SetValue(CellTemplateProperty, value); }
        public static readonly DependencyProperty CellTemplateSelectorProperty = Dp.Of<ColumnBase, DataTemplateSelector>("CellTemplateSelector");
        public DataTemplateSelector CellTemplateSelector { get => (DataTemplateSelector)GetValue(CellTemplateSelectorProperty); set => SetValue(CellTemplateSelectorProperty, value); }
        public static readonly DependencyProperty EditSettingsProperty = Dp.Of<ColumnBase, BaseEditSettings>("EditSettings");
        public BaseEditSettings EditSettings { get => (BaseEditSettings)GetValue(EditSettingsProperty); set => SetValue(EditSettingsProperty, value); }
        public static readonly DependencyProperty AllowEditingProperty = Dp.Of<ColumnBase, DevExpress.Utils.DefaultBoolean>("AllowEditing", DevExpress.Utils.DefaultBoolean.Default);
        public DevExpress.Utils.DefaultBoolean AllowEditing { get => (DevExpress.Utils.DefaultBoolean)GetValue(AllowEditingProperty); set => SetValue(AllowEditingProperty, value); }
        public static readonly DependencyProperty ReadOnlyProperty = Dp.Of<ColumnBase, bool>("ReadOnly");
        public bool ReadOnly { get => (bool)GetValue(ReadOnlyProperty); set => SetValue(ReadOnlyProperty, value); }
        public static readonly DependencyProperty VisibleProperty = Dp.Of<ColumnBase, bool>("Visible", true);
        public bool Visible { get => (bool)GetValue(VisibleProperty); set => SetValue(VisibleProperty, value); }
        public static readonly DependencyProperty WidthProperty = Dp.Of<ColumnBase, double>("Width", double.NaN);
        public double Width { get => (double)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
        public static readonly DependencyProperty MinWidthProperty = Dp.Of<ColumnBase, double>("MinWidth");
        public double MinWidth { get => (double)GetValue(MinWidthProperty); set => SetValue(MinWidthProperty, value); }
        public static readonly DependencyProperty FixedProperty = Dp.Of<ColumnBase, FixedStyle>("Fixed");
        public FixedStyle Fixed { get => (FixedStyle)GetValue(FixedProperty); set => SetValue(FixedProperty, value); }
        public static readonly DependencyProperty UnboundTypeProperty = Dp.Of<ColumnBase, UnboundColumnType>("UnboundType");
        public UnboundColumnType UnboundType { get => (UnboundColumnType)GetValue(UnboundTypeProperty); set => SetValue(UnboundTypeProperty, value); }
        public static readonly DependencyProperty ActiveFilterEnabledProperty = Dp.Of<ColumnBase, bool>("ActiveFilterEnabled", true);
        public bool ActiveFilterEnabled { get => (bool)GetValue(ActiveFilterEnabledProperty); set => SetValue(ActiveFilterEnabledProperty, value); }
        public static readonly DependencyProperty AutoFilterRowCellStyleProperty = Dp.Of<ColumnBase, Style>("AutoFilterRowCellStyle");
        public Style AutoFilterRowCellStyle { get => (Style)GetValue(AutoFilterRowCellStyleProperty); set => SetValue(AutoFilterRowCellStyleProperty, value); }
        public static readonly DependencyProperty AutoFilterValueProperty = Dp.Of<ColumnBase, object>("AutoFilterValue");
        public object AutoFilterValue { get => GetValue(AutoFilterValueProperty); set => SetValue(AutoFilterValueProperty, value); }
        public static readonly DependencyProperty ShowInCustomizationFormProperty = Dp.Of<ColumnBase, bool>("ShowInCustomizationForm", true);
        public bool ShowInCustomizationForm { get => (bool)GetValue(ShowInCustomizationFormProperty); set => SetValue(ShowInCustomizationFormProperty, value); }
        /// <summary>The binding that gives the column its cell values (a plain property: XAML sets the Binding object itself).</summary>
        public BindingBase Binding { get; set; }
        public HorizontalAlignment HorizontalHeaderContentAlignment { get; set; }
        public Style CellStyle { get; set; }
        public bool AllowAutoFilter { get; set; } = true;
        public bool FixedWidth { get; set; }
        public bool ShowInColumnChooser { get; set; } = true;
        public DevExpress.Utils.DefaultBoolean AllowMoving { get; set; } = DevExpress.Utils.DefaultBoolean.Default;
        public DevExpress.Utils.DefaultBoolean AllowResizing { get; set; } = DevExpress.Utils.DefaultBoolean.Default;
        public static readonly DependencyProperty AllowSortingProperty = Dp.Of<ColumnBase, DevExpress.Utils.DefaultBoolean>("AllowSorting", DevExpress.Utils.DefaultBoolean.Default);
        public DevExpress.Utils.DefaultBoolean AllowSorting { get => (DevExpress.Utils.DefaultBoolean)GetValue(AllowSortingProperty); set => SetValue(AllowSortingProperty, value); }
        /// <summary>
        /// Returns Header alone, so it is null when only FieldName is set; the real column falls
        /// back to a caption built from FieldName.
        /// </summary>
        public object HeaderCaption { get { return Header; } }
        public Type FieldType { get; set; }
        public int VisibleIndex { get; set; }
        /// <summary>
        /// ActualWidth and ActualHeaderWidth are plain properties that nothing here computes, so
        /// they stay 0 unless code sets them; the real grid updates them from layout.
        /// </summary>
        public double ActualWidth { get; set; }
        public double ActualHeaderWidth { get; set; }
    }

    [ContentProperty("Columns")]
    public class GridControlBand : FrameworkContentElement
    {
        private readonly GridColumnCollection columns = new GridColumnCollection();
        public GridColumnCollection Columns { get { return columns; } }
        public static readonly DependencyProperty HeaderProperty = Dp.Of<GridControlBand, object>("Header");
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public static readonly DependencyProperty HeaderTemplateProperty = Dp.Of<GridControlBand, DataTemplate>("HeaderTemplate");
        public DataTemplate HeaderTemplate { get => (DataTemplate)GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }
        public static readonly DependencyProperty VisibleProperty = Dp.Of<GridControlBand, bool>("Visible", true);
        public bool Visible { get => (bool)GetValue(VisibleProperty); set => SetValue(VisibleProperty, value); }
        public static readonly DependencyProperty MinWidthProperty = Dp.Of<GridControlBand, double>("MinWidth");
        public double MinWidth { get => (double)GetValue(MinWidthProperty); set => SetValue(MinWidthProperty, value); }
        public HorizontalAlignment HorizontalHeaderContentAlignment { get; set; }
    }

    public class GridColumn : ColumnBase
    {
        public int GroupIndex { get; set; } = -1;
        public bool IsGrouped { get { return GroupIndex >= 0; } }
    }

    public class TreeListColumn : ColumnBase
    {
    }

    public class GridSummaryItem : DependencyObject
    {
        public static readonly DependencyProperty FieldNameProperty = Dp.Of<GridSummaryItem, string>("FieldName");
        public string FieldName { get => (string)GetValue(FieldNameProperty); set => SetValue(FieldNameProperty, value); }
        public static readonly DependencyProperty DisplayFormatProperty = Dp.Of<GridSummaryItem, string>("DisplayFormat");
        public string DisplayFormat { get => (string)GetValue(DisplayFormatProperty); set => SetValue(DisplayFormatProperty, value); }
        public static readonly DependencyProperty SummaryTypeProperty = Dp.Of<GridSummaryItem, SummaryItemType>("SummaryType");
        public SummaryItemType SummaryType { get => (SummaryItemType)GetValue(SummaryTypeProperty); set => SetValue(SummaryTypeProperty, value); }
        public GridSummaryItemAlignment Alignment { get; set; }
        public static readonly DependencyProperty VisibleProperty = Dp.Of<GridSummaryItem, bool>("Visible", true);
        public bool Visible { get => (bool)GetValue(VisibleProperty); set => SetValue(VisibleProperty, value); }
    }

    public abstract class DataControlBase : Control
    {
        public const int InvalidRowHandle = DataControllerBase.InvalidRow;

        private readonly ObservableCollection<object> selectedItems = new ObservableCollection<object>();
        /// <summary>
        /// Nothing here adds to or removes from this list, and changing SelectedItem leaves it as
        /// it is; in the real control it follows the row selection.
        /// </summary>
        public IList SelectedItems { get { return selectedItems; } }

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(object), typeof(DataControlBase),
            new PropertyMetadata(null, (d, e) => ((DataControlBase)d).ItemsSourceChanged?.Invoke(d, new ItemsSourceChangedEventArgs())));
        public object ItemsSource { get => GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(DataControlBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DataControlBase)d).SelectedItemChanged?.Invoke(d, new SelectedItemChangedEventArgs(e.NewValue))));
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register("CurrentItem", typeof(object), typeof(DataControlBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DataControlBase)d).CurrentItemChanged?.Invoke(d, new CurrentItemChangedEventArgs())));
        public object CurrentItem { get => GetValue(CurrentItemProperty); set => SetValue(CurrentItemProperty, value); }
        public ColumnBase CurrentColumn { get; set; }
        public static readonly DependencyProperty AutoGenerateColumnsProperty = Dp.Of<DataControlBase, AutoGenerateColumnsMode>("AutoGenerateColumns");
        public AutoGenerateColumnsMode AutoGenerateColumns { get => (AutoGenerateColumnsMode)GetValue(AutoGenerateColumnsProperty); set => SetValue(AutoGenerateColumnsProperty, value); }
        public static readonly DependencyProperty EnableSmartColumnsGenerationProperty = Dp.Of<DataControlBase, bool>("EnableSmartColumnsGeneration");
        public bool EnableSmartColumnsGeneration { get => (bool)GetValue(EnableSmartColumnsGenerationProperty); set => SetValue(EnableSmartColumnsGenerationProperty, value); }
        public static readonly DependencyProperty SelectionModeProperty = Dp.Of<DataControlBase, MultiSelectMode>("SelectionMode");
        public MultiSelectMode SelectionMode { get => (MultiSelectMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public static readonly DependencyProperty ShowLoadingPanelProperty = Dp.Of<DataControlBase, bool>("ShowLoadingPanel");
        public bool ShowLoadingPanel { get => (bool)GetValue(ShowLoadingPanelProperty); set => SetValue(ShowLoadingPanelProperty, value); }
        public static readonly DependencyProperty ViewProperty = Dp.Of<DataControlBase, DataViewBase>("View");
        public DataViewBase View { get => (DataViewBase)GetValue(ViewProperty); set => SetValue(ViewProperty, value); }
        /// <summary>
        /// A plain property that is not tied to FilterCriteria: setting one leaves the other
        /// unchanged and filters nothing, while the real control keeps the two in step.
        /// </summary>
        public string FilterString { get; set; }
        public static readonly DependencyProperty FilterCriteriaProperty = Dp.Of<DataControlBase, CriteriaOperator>("FilterCriteria");
        public CriteriaOperator FilterCriteria { get => (CriteriaOperator)GetValue(FilterCriteriaProperty); set => SetValue(FilterCriteriaProperty, value); }
        public bool IsFilterEnabled { get; set; } = true;
        /// <summary>The stand-in keeps no rows: the number of visible rows is 0.</summary>
        public int VisibleRowCount { get { return 0; } }

        public event CurrentItemChangedEventHandler CurrentItemChanged;
        public event SelectedItemChangedEventHandler SelectedItemChanged;
        public event GridSelectionChangedEventHandler SelectionChanged;
        public event ItemsSourceChangedEventHandler ItemsSourceChanged;
        public event RoutedEventHandler FilterChanged;
        public event RoutedEventHandler StartSorting;
        public event RoutedEventHandler EndSorting;

        // The stand-in keeps no rows: row queries find nothing, row commands do nothing.
        public void RefreshData() { }
        public void BeginDataUpdate() { }
        public void EndDataUpdate() { }
        public object GetRow(int rowHandle) { return null; }
        public object GetCellValue(int rowHandle, string fieldName) { return null; }
        public void SetCellValue(int rowHandle, string fieldName, object value) { }
        public object GetFocusedRowCellValue(string fieldName) { return null; }
        public object GetFocusedRowCellValue(ColumnBase column) { return null; }
        public int[] GetSelectedRowHandles() { return new int[0]; }
    }

    [ContentProperty("Columns")]
    public class GridControl : DataControlBase
    {
        private readonly GridColumnCollection columns = new GridColumnCollection();
        private readonly GridSummaryItemCollection totalSummary = new GridSummaryItemCollection();
        private readonly GridControlBandCollection bands = new GridControlBandCollection();
        private readonly SortInfoCollection sortInfo = new SortInfoCollection();
        private readonly DataController dataController = new DataController();
        public GridColumnCollection Columns { get { return columns; } }
        public GridSummaryItemCollection TotalSummary { get { return totalSummary; } }
        public GridControlBandCollection Bands { get { return bands; } }
        public SortInfoCollection SortInfo { get { return sortInfo; } }
        public DataController DataController { get { return dataController; } }

        public event CustomColumnSortEventHandler CustomColumnSort;
        public event CustomGroupDisplayTextEventHandler CustomGroupDisplayText;
        public event CustomSummaryEventHandler CustomSummary;
        public event GridColumnDataEventHandler CustomUnboundColumnData;

        // The stand-in keeps no rows: row queries find nothing, row commands do nothing.
        public int FindRowByValue(string fieldName, object value) { return InvalidRowHandle; }
        public int GetChildRowCount(int rowHandle) { return 0; }
        public int GetChildRowHandle(int rowHandle, int childIndex) { return InvalidRowHandle; }
        public object GetFocusedValue() { return null; }
        public int GetParentRowHandle(int rowHandle) { return InvalidRowHandle; }
        public object GetRowByListIndex(int listSourceRowIndex) { return null; }
        public int GetRowHandleByListIndex(int listIndex) { return InvalidRowHandle; }
        public int GetRowLevelByRowHandle(int rowHandle) { return 0; }
        public bool IsGroupRowHandle(int rowHandle) { return false; }
        public bool IsMasterRowExpanded(int rowHandle, object detailDescriptor = null) { return false; }
        public bool IsValidRowHandle(int rowHandle) { return false; }
        public void RefreshRow(int rowHandle) { }
        public void SelectItem(int rowHandle) { }
        public void SetFocusedRowCellValue(string fieldName, object value) { }
        public void SetMasterRowExpanded(int rowHandle, bool expand, object detailDescriptor = null) { }
        /// <summary>
        /// Neither layout method touches the file at path; the real grid writes the column layout
        /// to XML and reads it back.
        /// </summary>
        public void SaveLayoutToXml(string path) { }
        public void RestoreLayoutFromXml(string path) { }
    }

    [ContentProperty("Columns")]
    public class TreeListControl : DataControlBase
    {
        private readonly TreeListColumnCollection columns = new TreeListColumnCollection();
        public TreeListColumnCollection Columns { get { return columns; } }
    }

    public abstract class DataViewBase : Control
    {
        public static readonly DependencyProperty AllowEditingProperty = Dp.Of<DataViewBase, bool>("AllowEditing", true);
        public bool AllowEditing { get => (bool)GetValue(AllowEditingProperty); set => SetValue(AllowEditingProperty, value); }
        public static readonly DependencyProperty AllowSortingProperty = Dp.Of<DataViewBase, bool>("AllowSorting", true);
        public bool AllowSorting { get => (bool)GetValue(AllowSortingProperty); set => SetValue(AllowSortingProperty, value); }
        public static readonly DependencyProperty AllowColumnFilteringProperty = Dp.Of<DataViewBase, bool>("AllowColumnFiltering", true);
        public bool AllowColumnFiltering { get => (bool)GetValue(AllowColumnFilteringProperty); set => SetValue(AllowColumnFilteringProperty, value); }
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowMoveColumnToDropArea { get; set; } = true;
        public static readonly DependencyProperty ShowTotalSummaryProperty = Dp.Of<DataViewBase, bool>("ShowTotalSummary");
        public bool ShowTotalSummary { get => (bool)GetValue(ShowTotalSummaryProperty); set => SetValue(ShowTotalSummaryProperty, value); }
        public static readonly DependencyProperty NavigationStyleProperty = Dp.Of<DataViewBase, GridViewNavigationStyle>("NavigationStyle");
        public GridViewNavigationStyle NavigationStyle { get => (GridViewNavigationStyle)GetValue(NavigationStyleProperty); set => SetValue(NavigationStyleProperty, value); }
        public static readonly DependencyProperty SearchStringProperty = Dp.Of<DataViewBase, string>("SearchString");
        public string SearchString { get => (string)GetValue(SearchStringProperty); set => SetValue(SearchStringProperty, value); }
        public static readonly DependencyProperty SearchPanelAllowFilterProperty = Dp.Of<DataViewBase, bool>("SearchPanelAllowFilter", true);
        public bool SearchPanelAllowFilter { get => (bool)GetValue(SearchPanelAllowFilterProperty); set => SetValue(SearchPanelAllowFilterProperty, value); }
        public static readonly DependencyProperty ShowSearchPanelModeProperty = Dp.Of<DataViewBase, ShowSearchPanelMode>("ShowSearchPanelMode");
        public ShowSearchPanelMode ShowSearchPanelMode { get => (ShowSearchPanelMode)GetValue(ShowSearchPanelModeProperty); set => SetValue(ShowSearchPanelModeProperty, value); }
        public static readonly DependencyProperty ShowSearchPanelCloseButtonProperty = Dp.Of<DataViewBase, bool>("ShowSearchPanelCloseButton", true);
        public bool ShowSearchPanelCloseButton { get => (bool)GetValue(ShowSearchPanelCloseButtonProperty); set => SetValue(ShowSearchPanelCloseButtonProperty, value); }
        public static readonly DependencyProperty ShowSearchPanelFindButtonProperty = Dp.Of<DataViewBase, bool>("ShowSearchPanelFindButton");
        public bool ShowSearchPanelFindButton { get => (bool)GetValue(ShowSearchPanelFindButtonProperty); set => SetValue(ShowSearchPanelFindButtonProperty, value); }
        public static readonly DependencyProperty ShowSearchPanelNavigationButtonsProperty = Dp.Of<DataViewBase, bool>("ShowSearchPanelNavigationButtons");
        public bool ShowSearchPanelNavigationButtons { get => (bool)GetValue(ShowSearchPanelNavigationButtonsProperty); set => SetValue(ShowSearchPanelNavigationButtonsProperty, value); }
        public static readonly DependencyProperty ShowLoadingPanelProperty = Dp.Of<DataViewBase, bool>("ShowLoadingPanel");
        public bool ShowLoadingPanel { get => (bool)GetValue(ShowLoadingPanelProperty); set => SetValue(ShowLoadingPanelProperty, value); }
        public int FocusedRowHandle { get; set; }
        public static readonly DependencyProperty ShowAutoFilterRowProperty = Dp.Of<DataViewBase, bool>("ShowAutoFilterRow");
        public bool ShowAutoFilterRow { get => (bool)GetValue(ShowAutoFilterRowProperty); set => SetValue(ShowAutoFilterRowProperty, value); }
        public FilterCondition SearchPanelFindFilter { get; set; }
        /// <summary>
        /// Set only by hand: assigning a view to DataControlBase.View does not set it here, so
        /// TableView.Grid stays null. The real grid sets it when the view is attached.
        /// </summary>
        public DataControlBase DataControl { get; set; }
        public DataViewBase FocusedView { get { return this; } }
        public bool IsEditing { get; private set; }

        public event CellValueChangedEventHandler CellValueChanging;
        public event CellValueChangedEventHandler CellValueChanged;
        public event ColumnHeaderClickEventHandler ColumnHeaderClick;
        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event RowDoubleClickEventHandler RowDoubleClick;
        public event ShowingEditorEventHandler ShowingEditor;

        // The stand-in has no cell editors: nothing is being edited.
        public bool CommitEditing() { return true; }
        public bool CommitEditing(bool forceCommit, bool forceShowError = false) { return true; }
        public void CloseEditor() { }
        public void ShowEditor() { }
        public void PostEditor() { }
        public void ShowSearchPanel(bool moveFocusToSearchPanel) { }
        public void ShowColumnChooser() { }
        public void ShowPrintPreview(FrameworkElement owner) { }
        public FrameworkElement GetRowElementByRowHandle(int rowHandle) { return null; }
        public int GetRowHandleByMouseEventArgs(MouseEventArgs e) { return DataControlBase.InvalidRowHandle; }
    }

    public class TableView : DataViewBase
    {
        public static readonly DependencyProperty AutoWidthProperty = Dp.Of<TableView, bool>("AutoWidth");
        public bool AutoWidth { get => (bool)GetValue(AutoWidthProperty); set => SetValue(AutoWidthProperty, value); }
        public bool PrintAutoWidth { get; set; } = true;
        public static readonly DependencyProperty AllowGroupingProperty = Dp.Of<TableView, bool>("AllowGrouping", true);
        public bool AllowGrouping { get => (bool)GetValue(AllowGroupingProperty); set => SetValue(AllowGroupingProperty, value); }
        public static readonly DependencyProperty ShowGroupPanelProperty = Dp.Of<TableView, bool>("ShowGroupPanel", true);
        public bool ShowGroupPanel { get => (bool)GetValue(ShowGroupPanelProperty); set => SetValue(ShowGroupPanelProperty, value); }
        public static readonly DependencyProperty ShowGroupedColumnsProperty = Dp.Of<TableView, bool>("ShowGroupedColumns");
        public bool ShowGroupedColumns { get => (bool)GetValue(ShowGroupedColumnsProperty); set => SetValue(ShowGroupedColumnsProperty, value); }
        public static readonly DependencyProperty ShowBandsInCustomizationFormProperty = Dp.Of<TableView, bool>("ShowBandsInCustomizationForm", true);
        public bool ShowBandsInCustomizationForm { get => (bool)GetValue(ShowBandsInCustomizationFormProperty); set => SetValue(ShowBandsInCustomizationFormProperty, value); }
        public static readonly DependencyProperty ShowBandsInGroupColumnChooserProperty = Dp.Of<TableView, bool>("ShowBandsInGroupColumnChooser", true);
        public bool ShowBandsInGroupColumnChooser { get => (bool)GetValue(ShowBandsInGroupColumnChooserProperty); set => SetValue(ShowBandsInGroupColumnChooserProperty, value); }
        public static readonly DependencyProperty ResizeCellsModeProperty = Dp.Of<TableView, CellsResizeMode>("ResizeCellsMode");
        public CellsResizeMode ResizeCellsMode { get => (CellsResizeMode)GetValue(ResizeCellsModeProperty); set => SetValue(ResizeCellsModeProperty, value); }
        public static readonly DependencyProperty FilterBoxControlSelectionModeProperty = Dp.Of<TableView, FilterBoxControlSelectionMode>("FilterBoxControlSelectionMode");
        public FilterBoxControlSelectionMode FilterBoxControlSelectionMode { get => (FilterBoxControlSelectionMode)GetValue(FilterBoxControlSelectionModeProperty); set => SetValue(FilterBoxControlSelectionModeProperty, value); }
        public Style RowStyle { get; set; }
        public GridControl Grid { get { return DataControl as GridControl; } }

        public event InvalidRowExceptionEventHandler InvalidRowException;
        public event RowEventHandler RowCanceled;
        public event GridRowValidationEventHandler ValidateRow;

        public void AddNewRow() { }
        public void MoveLastRow() { }
        public void MoveNextRow() { }
        public void MoveNextCell() { }
        /// <summary>
        /// Both exports return without creating a file; the real view writes the grid's rows to
        /// filePath.
        /// </summary>
        public void ExportToXls(string filePath) { }
        public void ExportToXlsx(string filePath) { }
    }

    public class TreeListView : DataViewBase
    {
        private readonly List<TreeListNode> nodes = new List<TreeListNode>();
        /// <summary>
        /// Stays empty unless code adds nodes. Neither ItemsSource nor KeyFieldName and
        /// ParentFieldName build nodes here, as they do in the real tree list.
        /// </summary>
        public IList<TreeListNode> Nodes { get { return nodes; } }
        public static readonly DependencyProperty AutoWidthProperty = Dp.Of<TreeListView, bool>("AutoWidth");
        public bool AutoWidth { get => (bool)GetValue(AutoWidthProperty); set => SetValue(AutoWidthProperty, value); }
        public static readonly DependencyProperty KeyFieldNameProperty = Dp.Of<TreeListView, string>("KeyFieldName");
        public string KeyFieldName { get => (string)GetValue(KeyFieldNameProperty); set => SetValue(KeyFieldNameProperty, value); }
        public static readonly DependencyProperty ParentFieldNameProperty = Dp.Of<TreeListView, string>("ParentFieldName");
        public string ParentFieldName { get => (string)GetValue(ParentFieldNameProperty); set => SetValue(ParentFieldNameProperty, value); }
        public TreeListNode FocusedNode { get; set; }
        public new event TreeListCellValueChangedEventHandler CellValueChanging;
        public event TreeListCustomColumnSortEventHandler CustomColumnSort;
        public event TreeListNodeFilterEventHandler CustomNodeFilter;
        public event TreeListUnboundColumnDataEventHandler CustomUnboundColumnData;

        public void ExpandNode(int rowHandle) { }
        public void ExpandAllNodes() { }
        public void CollapseAllNodes() { }
        /// <summary>
        /// Node lookups find nothing whatever the argument: a null node, a null value and -1 for
        /// the visible index.
        /// </summary>
        public TreeListNode GetNodeByKeyValue(object keyValue) { return null; }
        public object GetNodeValue(TreeListNode node, ColumnBase column) { return null; }
        public int GetNodeVisibleIndex(TreeListNode node) { return -1; }
    }

    public class TreeListNode
    {
        private readonly List<TreeListNode> nodes = new List<TreeListNode>();
        public IList<TreeListNode> Nodes { get { return nodes; } }
        public TreeListNode ParentNode { get; set; }
        public object Content { get; set; }
        public int RowHandle { get; set; }
        public int Level { get { return ParentNode == null ? 0 : ParentNode.Level + 1; } }
        public bool IsExpanded { get; set; }
        /// <summary>
        /// Counts every child with no filter applied, so a node whose children the real tree list
        /// would hide still reports true here.
        /// </summary>
        public bool HasVisibleChildren { get { return nodes.Count > 0; } }
        public void ExpandAll() { IsExpanded = true; foreach (var n in nodes) n.ExpandAll(); }
        public void CollapseAll() { IsExpanded = false; foreach (var n in nodes) n.CollapseAll(); }
    }

    public class TreeListViewHitInfo
    {
        public int RowHandle { get; set; }
        public ColumnBase Column { get; set; }
    }

    public enum IndicatorState { None, AutoFilterRow }

    public class RowData : DependencyObject
    {
        public object Row { get; set; }
        public IndicatorState IndicatorState { get; set; }
    }

    public class GridColumnData : DependencyObject
    {
        public ColumnBase Column { get; set; }
        public DataViewBase View { get; set; }
        public object Value { get; set; }
    }

    public class GridCellData : GridColumnData
    {
        public RowData RowData { get; set; }
    }

    public class EditGridCellData : GridCellData
    {
    }

    public class CellEditor : ContentControl
    {
        public ColumnBase Column { get; set; }
    }

    public class GridCellContentPresenter : ContentControl
    {
        public FrameworkElement Element { get; set; }
        public ColumnBase Column { get; set; }
    }

    public class GridDetailExpandButton : Button
    {
    }

    public static class DataControlSerializationOptions
    {
        public static readonly DependencyProperty AddNewColumnsProperty = DependencyProperty.RegisterAttached("AddNewColumns", typeof(bool), typeof(DataControlSerializationOptions), new PropertyMetadata(true));
        public static void SetAddNewColumns(DependencyObject d, bool value) { d.SetValue(AddNewColumnsProperty, value); }
    }

    public class RowControl : ContentControl
    {
    }

    public class LightweightCellEditor : ContentControl
    {
    }

    public class FilterCellContentPresenter : ContentControl
    {
    }

    public class RowEventArgs : RoutedEventArgs
    {
        public int RowHandle { get; set; }
        public object Row { get; set; }
    }

    public class CellValueChangedEventArgs : RowEventArgs
    {
        public new DataViewBase Source { get => (DataViewBase)base.Source; set => base.Source = value; }
        public ColumnBase Column { get; set; }
        public object Value { get; set; }
        public object OldValue { get; set; }
    }

    public class TreeListCellValueChangedEventArgs : CellValueChangedEventArgs
    {
        public TreeListNode Node { get; set; }
    }

    public class CurrentItemChangedEventArgs : RoutedEventArgs
    {
    }

    public class SelectedItemChangedEventArgs : RoutedEventArgs
    {
        public SelectedItemChangedEventArgs(object newItem) { NewItem = newItem; }
        public object NewItem { get; private set; }
    }

    public class GridSelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public class ItemsSourceChangedEventArgs : RoutedEventArgs
    {
    }

    public class CustomColumnSortEventArgs : EventArgs
    {
        public GridColumn Column { get; set; }
        public GridControl Source { get; set; }
        public object Value1 { get; set; }
        public object Value2 { get; set; }
        public int ListSourceRowIndex1 { get; set; }
        public int ListSourceRowIndex2 { get; set; }
        public ColumnSortOrder SortOrder { get; set; }
        public int Result { get; set; }
        public bool Handled { get; set; }
    }

    public class TreeListCustomColumnSortEventArgs : EventArgs
    {
        public object Value1 { get; set; }
        public object Value2 { get; set; }
        public ColumnSortOrder SortOrder { get; set; }
        public int Result { get; set; }
        public bool Handled { get; set; }
    }

    public class CustomGroupDisplayTextEventArgs : RoutedEventArgs
    {
        public GridColumn Column { get; set; }
        public object Value { get; set; }
        public string DisplayText { get; set; }
    }

    public class GridColumnDataEventArgs : EventArgs
    {
        private readonly Func<string, object> listSourceFieldValue;
        public GridColumnDataEventArgs(GridColumn column, int listSourceRowIndex, bool isGetData, object value, Func<string, object> listSourceFieldValue)
        {
            Column = column; ListSourceRowIndex = listSourceRowIndex; IsGetData = isGetData; Value = value; this.listSourceFieldValue = listSourceFieldValue;
        }
        public GridColumn Column { get; private set; }
        public int ListSourceRowIndex { get; private set; }
        public bool IsGetData { get; private set; }
        public bool IsSetData { get { return !IsGetData; } }
        public object Value { get; set; }
        public object GetListSourceFieldValue(string fieldName) { return listSourceFieldValue?.Invoke(fieldName); }
    }

    public class TreeListUnboundColumnDataEventArgs : EventArgs
    {
        public TreeListColumn Column { get; set; }
        public TreeListNode Node { get; set; }
        public bool IsGetData { get; set; }
        public bool IsSetData { get { return !IsGetData; } }
        public object Value { get; set; }
    }

    public class TreeListNodeFilterEventArgs : EventArgs
    {
        public TreeListNode Node { get; set; }
        public bool Visible { get; set; }
        public bool Handled { get; set; }
    }

    public class CellMergeEventArgs : RoutedEventArgs
    {
        public GridColumn Column { get; set; }
        public int RowHandle1 { get; set; }
        public int RowHandle2 { get; set; }
        public bool Merge { get; set; }
        public bool Handled { get; set; }
    }

    public class GridMenuEventArgs : RoutedEventArgs
    {
    }

    public class ColumnHeaderClickEventArgs : RoutedEventArgs
    {
    }

    public class FocusedRowChangedEventArgs : RoutedEventArgs
    {
    }

    public class RowDoubleClickEventArgs : RoutedEventArgs
    {
        public MouseButton ChangedButton { get; set; }
        public object HitInfo { get; set; }
    }

    public class ShowingEditorEventArgs : RowEventArgs
    {
        public ColumnBase Column { get; set; }
        public bool Cancel { get; set; }
    }

    public class InvalidRowExceptionEventArgs : RowEventArgs
    {
        public ExceptionMode ExceptionMode { get; set; }
    }

    public class GridRowValidationEventArgs : RowEventArgs
    {
        public bool IsValid { get; set; }
        public object ErrorContent { get; set; }
        public DevExpress.XtraEditors.DXErrorProvider.ErrorType ErrorType { get; set; }
    }

    public delegate void RowEventHandler(object sender, RowEventArgs e);
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
    public delegate void TreeListCellValueChangedEventHandler(object sender, TreeListCellValueChangedEventArgs e);
    public delegate void CurrentItemChangedEventHandler(object sender, CurrentItemChangedEventArgs e);
    public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);
    public delegate void GridSelectionChangedEventHandler(object sender, GridSelectionChangedEventArgs e);
    public delegate void ItemsSourceChangedEventHandler(object sender, ItemsSourceChangedEventArgs e);
    public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);
    public delegate void TreeListCustomColumnSortEventHandler(object sender, TreeListCustomColumnSortEventArgs e);
    public delegate void CustomGroupDisplayTextEventHandler(object sender, CustomGroupDisplayTextEventArgs e);
    public delegate void GridColumnDataEventHandler(object sender, GridColumnDataEventArgs e);
    public delegate void TreeListUnboundColumnDataEventHandler(object sender, TreeListUnboundColumnDataEventArgs e);
    public delegate void TreeListNodeFilterEventHandler(object sender, TreeListNodeFilterEventArgs e);
    public delegate void ColumnHeaderClickEventHandler(object sender, ColumnHeaderClickEventArgs e);
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
    public delegate void RowDoubleClickEventHandler(object sender, RowDoubleClickEventArgs e);
    public delegate void ShowingEditorEventHandler(object sender, ShowingEditorEventArgs e);
    public delegate void InvalidRowExceptionEventHandler(object sender, InvalidRowExceptionEventArgs e);
    public delegate void GridRowValidationEventHandler(object sender, GridRowValidationEventArgs e);
}

namespace DevExpress.Xpf.Grid.LookUp
{
    public class LookUpEdit : DevExpress.Xpf.Editors.LookUpEditBase
    {
        public static readonly DependencyProperty AutoPopulateColumnsProperty = Dp.Of<LookUpEdit, bool>("AutoPopulateColumns");
        public bool AutoPopulateColumns { get => (bool)GetValue(AutoPopulateColumnsProperty); set => SetValue(AutoPopulateColumnsProperty, value); }
    }
}
