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
    public enum AutoGenerateColumnsMode { None, AddNew, KeepOld, RemoveOld }
    public enum MultiSelectMode { None, Row, Cell, MultipleRow }
    public enum FixedStyle { None, Left, Right }
    public enum GridViewNavigationStyle { Row, Cell, None }
    public enum CellsResizeMode { None, Both, Row, Column }
    public enum ShowSearchPanelMode { Default, Always, Never }
    public enum FilterBoxControlSelectionMode { None, SelectedRow }
    public enum GridSummaryItemAlignment { Default, Left, Right }
    public enum ExceptionMode { DisplayError, ThrowException, NoAction, Ignore }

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
        public static readonly DependencyProperty FieldNameProperty = DependencyProperty.Register("FieldName", typeof(string), typeof(ColumnBase));
        public string FieldName { get { return (string)GetValue(FieldNameProperty); } set { SetValue(FieldNameProperty, value); } }
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(ColumnBase));
        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
        public static readonly DependencyProperty HeaderTemplateProperty = DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(ColumnBase));
        public DataTemplate HeaderTemplate { get { return (DataTemplate)GetValue(HeaderTemplateProperty); } set { SetValue(HeaderTemplateProperty, value); } }
        public static readonly DependencyProperty CellTemplateProperty = DependencyProperty.Register("CellTemplate", typeof(DataTemplate), typeof(ColumnBase));
        public DataTemplate CellTemplate { get { return (DataTemplate)GetValue(CellTemplateProperty); } set { SetValue(CellTemplateProperty, value); } }
        public static readonly DependencyProperty CellTemplateSelectorProperty = DependencyProperty.Register("CellTemplateSelector", typeof(DataTemplateSelector), typeof(ColumnBase));
        public DataTemplateSelector CellTemplateSelector { get { return (DataTemplateSelector)GetValue(CellTemplateSelectorProperty); } set { SetValue(CellTemplateSelectorProperty, value); } }
        public static readonly DependencyProperty EditSettingsProperty = DependencyProperty.Register("EditSettings", typeof(BaseEditSettings), typeof(ColumnBase));
        public BaseEditSettings EditSettings { get { return (BaseEditSettings)GetValue(EditSettingsProperty); } set { SetValue(EditSettingsProperty, value); } }
        public static readonly DependencyProperty AllowEditingProperty = DependencyProperty.Register("AllowEditing", typeof(DevExpress.Utils.DefaultBoolean), typeof(ColumnBase), new PropertyMetadata(DevExpress.Utils.DefaultBoolean.Default));
        public DevExpress.Utils.DefaultBoolean AllowEditing { get { return (DevExpress.Utils.DefaultBoolean)GetValue(AllowEditingProperty); } set { SetValue(AllowEditingProperty, value); } }
        public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register("ReadOnly", typeof(bool), typeof(ColumnBase));
        public bool ReadOnly { get { return (bool)GetValue(ReadOnlyProperty); } set { SetValue(ReadOnlyProperty, value); } }
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(ColumnBase), new PropertyMetadata(true));
        public bool Visible { get { return (bool)GetValue(VisibleProperty); } set { SetValue(VisibleProperty, value); } }
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double), typeof(ColumnBase), new PropertyMetadata(double.NaN));
        public double Width { get { return (double)GetValue(WidthProperty); } set { SetValue(WidthProperty, value); } }
        public static readonly DependencyProperty MinWidthProperty = DependencyProperty.Register("MinWidth", typeof(double), typeof(ColumnBase));
        public double MinWidth { get { return (double)GetValue(MinWidthProperty); } set { SetValue(MinWidthProperty, value); } }
        public static readonly DependencyProperty FixedProperty = DependencyProperty.Register("Fixed", typeof(FixedStyle), typeof(ColumnBase));
        public FixedStyle Fixed { get { return (FixedStyle)GetValue(FixedProperty); } set { SetValue(FixedProperty, value); } }
        public static readonly DependencyProperty UnboundTypeProperty = DependencyProperty.Register("UnboundType", typeof(UnboundColumnType), typeof(ColumnBase));
        public UnboundColumnType UnboundType { get { return (UnboundColumnType)GetValue(UnboundTypeProperty); } set { SetValue(UnboundTypeProperty, value); } }
        public static readonly DependencyProperty ActiveFilterEnabledProperty = DependencyProperty.Register("ActiveFilterEnabled", typeof(bool), typeof(ColumnBase), new PropertyMetadata(true));
        public bool ActiveFilterEnabled { get { return (bool)GetValue(ActiveFilterEnabledProperty); } set { SetValue(ActiveFilterEnabledProperty, value); } }
        public static readonly DependencyProperty AutoFilterRowCellStyleProperty = DependencyProperty.Register("AutoFilterRowCellStyle", typeof(Style), typeof(ColumnBase));
        public Style AutoFilterRowCellStyle { get { return (Style)GetValue(AutoFilterRowCellStyleProperty); } set { SetValue(AutoFilterRowCellStyleProperty, value); } }
        public static readonly DependencyProperty AutoFilterValueProperty = DependencyProperty.Register("AutoFilterValue", typeof(object), typeof(ColumnBase));
        public object AutoFilterValue { get { return GetValue(AutoFilterValueProperty); } set { SetValue(AutoFilterValueProperty, value); } }
        public static readonly DependencyProperty ShowInCustomizationFormProperty = DependencyProperty.Register("ShowInCustomizationForm", typeof(bool), typeof(ColumnBase), new PropertyMetadata(true));
        public bool ShowInCustomizationForm { get { return (bool)GetValue(ShowInCustomizationFormProperty); } set { SetValue(ShowInCustomizationFormProperty, value); } }
        public static readonly DependencyProperty BindingProperty = DependencyProperty.Register("Binding", typeof(BindingBase), typeof(ColumnBase));
        public BindingBase Binding { get { return (BindingBase)GetValue(BindingProperty); } set { SetValue(BindingProperty, value); } }
        public static readonly DependencyProperty HorizontalHeaderContentAlignmentProperty = DependencyProperty.Register("HorizontalHeaderContentAlignment", typeof(HorizontalAlignment), typeof(ColumnBase));
        public HorizontalAlignment HorizontalHeaderContentAlignment { get { return (HorizontalAlignment)GetValue(HorizontalHeaderContentAlignmentProperty); } set { SetValue(HorizontalHeaderContentAlignmentProperty, value); } }
        public static readonly DependencyProperty CellStyleProperty = DependencyProperty.Register("CellStyle", typeof(Style), typeof(ColumnBase));
        public Style CellStyle { get { return (Style)GetValue(CellStyleProperty); } set { SetValue(CellStyleProperty, value); } }
        public static readonly DependencyProperty AllowAutoFilterProperty = DependencyProperty.Register("AllowAutoFilter", typeof(bool), typeof(ColumnBase), new PropertyMetadata(true));
        public bool AllowAutoFilter { get { return (bool)GetValue(AllowAutoFilterProperty); } set { SetValue(AllowAutoFilterProperty, value); } }
        public static readonly DependencyProperty FixedWidthProperty = DependencyProperty.Register("FixedWidth", typeof(bool), typeof(ColumnBase));
        public bool FixedWidth { get { return (bool)GetValue(FixedWidthProperty); } set { SetValue(FixedWidthProperty, value); } }
        public static readonly DependencyProperty ShowInColumnChooserProperty = DependencyProperty.Register("ShowInColumnChooser", typeof(bool), typeof(ColumnBase), new PropertyMetadata(true));
        public bool ShowInColumnChooser { get { return (bool)GetValue(ShowInColumnChooserProperty); } set { SetValue(ShowInColumnChooserProperty, value); } }
        public static readonly DependencyProperty AllowMovingProperty = DependencyProperty.Register("AllowMoving", typeof(DevExpress.Utils.DefaultBoolean), typeof(ColumnBase), new PropertyMetadata(DevExpress.Utils.DefaultBoolean.Default));
        public DevExpress.Utils.DefaultBoolean AllowMoving { get { return (DevExpress.Utils.DefaultBoolean)GetValue(AllowMovingProperty); } set { SetValue(AllowMovingProperty, value); } }
        public static readonly DependencyProperty AllowResizingProperty = DependencyProperty.Register("AllowResizing", typeof(DevExpress.Utils.DefaultBoolean), typeof(ColumnBase), new PropertyMetadata(DevExpress.Utils.DefaultBoolean.Default));
        public DevExpress.Utils.DefaultBoolean AllowResizing { get { return (DevExpress.Utils.DefaultBoolean)GetValue(AllowResizingProperty); } set { SetValue(AllowResizingProperty, value); } }
        public static readonly DependencyProperty AllowSortingProperty = DependencyProperty.Register("AllowSorting", typeof(DevExpress.Utils.DefaultBoolean), typeof(ColumnBase), new PropertyMetadata(DevExpress.Utils.DefaultBoolean.Default));
        public DevExpress.Utils.DefaultBoolean AllowSorting { get { return (DevExpress.Utils.DefaultBoolean)GetValue(AllowSortingProperty); } set { SetValue(AllowSortingProperty, value); } }
        public object HeaderCaption { get { return Header; } }
        public Type FieldType { get; set; }
        public int VisibleIndex { get; set; }
        public double ActualWidth { get; set; }
        public double ActualHeaderWidth { get; set; }
    }

    [ContentProperty("Columns")]
    public class GridControlBand : FrameworkContentElement
    {
        private readonly GridColumnCollection columns = new GridColumnCollection();
        public GridColumnCollection Columns { get { return columns; } }
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(GridControlBand));
        public object Header { get { return GetValue(HeaderProperty); } set { SetValue(HeaderProperty, value); } }
        public static readonly DependencyProperty HeaderTemplateProperty = DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(GridControlBand));
        public DataTemplate HeaderTemplate { get { return (DataTemplate)GetValue(HeaderTemplateProperty); } set { SetValue(HeaderTemplateProperty, value); } }
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(GridControlBand), new PropertyMetadata(true));
        public bool Visible { get { return (bool)GetValue(VisibleProperty); } set { SetValue(VisibleProperty, value); } }
        public static readonly DependencyProperty MinWidthProperty = DependencyProperty.Register("MinWidth", typeof(double), typeof(GridControlBand));
        public double MinWidth { get { return (double)GetValue(MinWidthProperty); } set { SetValue(MinWidthProperty, value); } }
        public static readonly DependencyProperty HorizontalHeaderContentAlignmentProperty = DependencyProperty.Register("HorizontalHeaderContentAlignment", typeof(HorizontalAlignment), typeof(GridControlBand));
        public HorizontalAlignment HorizontalHeaderContentAlignment { get { return (HorizontalAlignment)GetValue(HorizontalHeaderContentAlignmentProperty); } set { SetValue(HorizontalHeaderContentAlignmentProperty, value); } }
    }

    public class GridColumn : ColumnBase
    {
        public static readonly DependencyProperty GroupIndexProperty = DependencyProperty.Register("GroupIndex", typeof(int), typeof(GridColumn), new PropertyMetadata(-1));
        public int GroupIndex { get { return (int)GetValue(GroupIndexProperty); } set { SetValue(GroupIndexProperty, value); } }
        public bool IsGrouped { get { return GroupIndex >= 0; } }
    }

    public class TreeListColumn : ColumnBase
    {
    }

    public class GridSummaryItem : DependencyObject
    {
        public static readonly DependencyProperty FieldNameProperty = DependencyProperty.Register("FieldName", typeof(string), typeof(GridSummaryItem));
        public string FieldName { get { return (string)GetValue(FieldNameProperty); } set { SetValue(FieldNameProperty, value); } }
        public static readonly DependencyProperty DisplayFormatProperty = DependencyProperty.Register("DisplayFormat", typeof(string), typeof(GridSummaryItem));
        public string DisplayFormat { get { return (string)GetValue(DisplayFormatProperty); } set { SetValue(DisplayFormatProperty, value); } }
        public static readonly DependencyProperty SummaryTypeProperty = DependencyProperty.Register("SummaryType", typeof(SummaryItemType), typeof(GridSummaryItem));
        public SummaryItemType SummaryType { get { return (SummaryItemType)GetValue(SummaryTypeProperty); } set { SetValue(SummaryTypeProperty, value); } }
        public static readonly DependencyProperty AlignmentProperty = DependencyProperty.Register("Alignment", typeof(GridSummaryItemAlignment), typeof(GridSummaryItem));
        public GridSummaryItemAlignment Alignment { get { return (GridSummaryItemAlignment)GetValue(AlignmentProperty); } set { SetValue(AlignmentProperty, value); } }
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool), typeof(GridSummaryItem), new PropertyMetadata(true));
        public bool Visible { get { return (bool)GetValue(VisibleProperty); } set { SetValue(VisibleProperty, value); } }
    }

    public abstract class DataControlBase : Control
    {
        public const int InvalidRowHandle = DataControllerBase.InvalidRow;

        private readonly ObservableCollection<object> selectedItems = new ObservableCollection<object>();
        public IList SelectedItems { get { return selectedItems; } }

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(object), typeof(DataControlBase),
            new PropertyMetadata(null, (d, e) => ((DataControlBase)d).ItemsSourceChanged?.Invoke(d, new ItemsSourceChangedEventArgs(e.OldValue, e.NewValue))));
        public object ItemsSource { get { return GetValue(ItemsSourceProperty); } set { SetValue(ItemsSourceProperty, value); } }
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(DataControlBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DataControlBase)d).SelectedItemChanged?.Invoke(d, new SelectedItemChangedEventArgs(e.OldValue, e.NewValue))));
        public object SelectedItem { get { return GetValue(SelectedItemProperty); } set { SetValue(SelectedItemProperty, value); } }
        public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register("CurrentItem", typeof(object), typeof(DataControlBase),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DataControlBase)d).CurrentItemChanged?.Invoke(d, new CurrentItemChangedEventArgs(e.OldValue, e.NewValue))));
        public object CurrentItem { get { return GetValue(CurrentItemProperty); } set { SetValue(CurrentItemProperty, value); } }
        public static readonly DependencyProperty CurrentColumnProperty = DependencyProperty.Register("CurrentColumn", typeof(ColumnBase), typeof(DataControlBase));
        public ColumnBase CurrentColumn { get { return (ColumnBase)GetValue(CurrentColumnProperty); } set { SetValue(CurrentColumnProperty, value); } }
        public static readonly DependencyProperty AutoGenerateColumnsProperty = DependencyProperty.Register("AutoGenerateColumns", typeof(AutoGenerateColumnsMode), typeof(DataControlBase));
        public AutoGenerateColumnsMode AutoGenerateColumns { get { return (AutoGenerateColumnsMode)GetValue(AutoGenerateColumnsProperty); } set { SetValue(AutoGenerateColumnsProperty, value); } }
        public static readonly DependencyProperty EnableSmartColumnsGenerationProperty = DependencyProperty.Register("EnableSmartColumnsGeneration", typeof(bool), typeof(DataControlBase));
        public bool EnableSmartColumnsGeneration { get { return (bool)GetValue(EnableSmartColumnsGenerationProperty); } set { SetValue(EnableSmartColumnsGenerationProperty, value); } }
        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register("SelectionMode", typeof(MultiSelectMode), typeof(DataControlBase));
        public MultiSelectMode SelectionMode { get { return (MultiSelectMode)GetValue(SelectionModeProperty); } set { SetValue(SelectionModeProperty, value); } }
        public static readonly DependencyProperty ShowLoadingPanelProperty = DependencyProperty.Register("ShowLoadingPanel", typeof(bool), typeof(DataControlBase));
        public bool ShowLoadingPanel { get { return (bool)GetValue(ShowLoadingPanelProperty); } set { SetValue(ShowLoadingPanelProperty, value); } }
        public static readonly DependencyProperty ViewProperty = DependencyProperty.Register("View", typeof(DataViewBase), typeof(DataControlBase));
        public DataViewBase View { get { return (DataViewBase)GetValue(ViewProperty); } set { SetValue(ViewProperty, value); } }
        public static readonly DependencyProperty FilterStringProperty = DependencyProperty.Register("FilterString", typeof(string), typeof(DataControlBase));
        public string FilterString { get { return (string)GetValue(FilterStringProperty); } set { SetValue(FilterStringProperty, value); } }
        public static readonly DependencyProperty FilterCriteriaProperty = DependencyProperty.Register("FilterCriteria", typeof(CriteriaOperator), typeof(DataControlBase));
        public CriteriaOperator FilterCriteria { get { return (CriteriaOperator)GetValue(FilterCriteriaProperty); } set { SetValue(FilterCriteriaProperty, value); } }
        public static readonly DependencyProperty IsFilterEnabledProperty = DependencyProperty.Register("IsFilterEnabled", typeof(bool), typeof(DataControlBase), new PropertyMetadata(true));
        public bool IsFilterEnabled { get { return (bool)GetValue(IsFilterEnabledProperty); } set { SetValue(IsFilterEnabledProperty, value); } }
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
        public bool IsGroupRowHandle(int rowHandle) { return rowHandle < 0 && rowHandle != InvalidRowHandle; }
        public bool IsMasterRowExpanded(int rowHandle, object detailDescriptor = null) { return false; }
        public bool IsValidRowHandle(int rowHandle) { return false; }
        public void RefreshRow(int rowHandle) { }
        public void SelectItem(int rowHandle) { }
        public void SetFocusedRowCellValue(string fieldName, object value) { }
        public void SetMasterRowExpanded(int rowHandle, bool expand, object detailDescriptor = null) { }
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
        public static readonly DependencyProperty AllowEditingProperty = DependencyProperty.Register("AllowEditing", typeof(bool), typeof(DataViewBase), new PropertyMetadata(true));
        public bool AllowEditing { get { return (bool)GetValue(AllowEditingProperty); } set { SetValue(AllowEditingProperty, value); } }
        public static readonly DependencyProperty AllowSortingProperty = DependencyProperty.Register("AllowSorting", typeof(bool), typeof(DataViewBase), new PropertyMetadata(true));
        public bool AllowSorting { get { return (bool)GetValue(AllowSortingProperty); } set { SetValue(AllowSortingProperty, value); } }
        public static readonly DependencyProperty AllowColumnFilteringProperty = DependencyProperty.Register("AllowColumnFiltering", typeof(bool), typeof(DataViewBase), new PropertyMetadata(true));
        public bool AllowColumnFiltering { get { return (bool)GetValue(AllowColumnFilteringProperty); } set { SetValue(AllowColumnFilteringProperty, value); } }
        public static readonly DependencyProperty AllowColumnMovingProperty = DependencyProperty.Register("AllowColumnMoving", typeof(bool), typeof(DataViewBase), new PropertyMetadata(true));
        public bool AllowColumnMoving { get { return (bool)GetValue(AllowColumnMovingProperty); } set { SetValue(AllowColumnMovingProperty, value); } }
        public static readonly DependencyProperty AllowMoveColumnToDropAreaProperty = DependencyProperty.Register("AllowMoveColumnToDropArea", typeof(bool), typeof(DataViewBase), new PropertyMetadata(true));
        public bool AllowMoveColumnToDropArea { get { return (bool)GetValue(AllowMoveColumnToDropAreaProperty); } set { SetValue(AllowMoveColumnToDropAreaProperty, value); } }
        public static readonly DependencyProperty ShowTotalSummaryProperty = DependencyProperty.Register("ShowTotalSummary", typeof(bool), typeof(DataViewBase));
        public bool ShowTotalSummary { get { return (bool)GetValue(ShowTotalSummaryProperty); } set { SetValue(ShowTotalSummaryProperty, value); } }
        public static readonly DependencyProperty NavigationStyleProperty = DependencyProperty.Register("NavigationStyle", typeof(GridViewNavigationStyle), typeof(DataViewBase));
        public GridViewNavigationStyle NavigationStyle { get { return (GridViewNavigationStyle)GetValue(NavigationStyleProperty); } set { SetValue(NavigationStyleProperty, value); } }
        public static readonly DependencyProperty SearchStringProperty = DependencyProperty.Register("SearchString", typeof(string), typeof(DataViewBase));
        public string SearchString { get { return (string)GetValue(SearchStringProperty); } set { SetValue(SearchStringProperty, value); } }
        public static readonly DependencyProperty SearchPanelAllowFilterProperty = DependencyProperty.Register("SearchPanelAllowFilter", typeof(bool), typeof(DataViewBase), new PropertyMetadata(true));
        public bool SearchPanelAllowFilter { get { return (bool)GetValue(SearchPanelAllowFilterProperty); } set { SetValue(SearchPanelAllowFilterProperty, value); } }
        public static readonly DependencyProperty ShowSearchPanelModeProperty = DependencyProperty.Register("ShowSearchPanelMode", typeof(ShowSearchPanelMode), typeof(DataViewBase));
        public ShowSearchPanelMode ShowSearchPanelMode { get { return (ShowSearchPanelMode)GetValue(ShowSearchPanelModeProperty); } set { SetValue(ShowSearchPanelModeProperty, value); } }
        public static readonly DependencyProperty ShowSearchPanelCloseButtonProperty = DependencyProperty.Register("ShowSearchPanelCloseButton", typeof(bool), typeof(DataViewBase), new PropertyMetadata(true));
        public bool ShowSearchPanelCloseButton { get { return (bool)GetValue(ShowSearchPanelCloseButtonProperty); } set { SetValue(ShowSearchPanelCloseButtonProperty, value); } }
        public static readonly DependencyProperty ShowSearchPanelFindButtonProperty = DependencyProperty.Register("ShowSearchPanelFindButton", typeof(bool), typeof(DataViewBase));
        public bool ShowSearchPanelFindButton { get { return (bool)GetValue(ShowSearchPanelFindButtonProperty); } set { SetValue(ShowSearchPanelFindButtonProperty, value); } }
        public static readonly DependencyProperty ShowSearchPanelNavigationButtonsProperty = DependencyProperty.Register("ShowSearchPanelNavigationButtons", typeof(bool), typeof(DataViewBase));
        public bool ShowSearchPanelNavigationButtons { get { return (bool)GetValue(ShowSearchPanelNavigationButtonsProperty); } set { SetValue(ShowSearchPanelNavigationButtonsProperty, value); } }
        public static readonly DependencyProperty ShowLoadingPanelProperty = DependencyProperty.Register("ShowLoadingPanel", typeof(bool), typeof(DataViewBase));
        public bool ShowLoadingPanel { get { return (bool)GetValue(ShowLoadingPanelProperty); } set { SetValue(ShowLoadingPanelProperty, value); } }
        public static readonly DependencyProperty FocusedRowHandleProperty = DependencyProperty.Register("FocusedRowHandle", typeof(int), typeof(DataViewBase));
        public int FocusedRowHandle { get { return (int)GetValue(FocusedRowHandleProperty); } set { SetValue(FocusedRowHandleProperty, value); } }
        public static readonly DependencyProperty ShowAutoFilterRowProperty = DependencyProperty.Register("ShowAutoFilterRow", typeof(bool), typeof(DataViewBase));
        public bool ShowAutoFilterRow { get { return (bool)GetValue(ShowAutoFilterRowProperty); } set { SetValue(ShowAutoFilterRowProperty, value); } }
        public static readonly DependencyProperty SearchPanelFindFilterProperty = DependencyProperty.Register("SearchPanelFindFilter", typeof(FilterCondition), typeof(DataViewBase));
        public FilterCondition SearchPanelFindFilter { get { return (FilterCondition)GetValue(SearchPanelFindFilterProperty); } set { SetValue(SearchPanelFindFilterProperty, value); } }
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
        public FrameworkElement GetRowElementByRowHandle(int rowHandle) { return null; }
        public int GetRowHandleByMouseEventArgs(MouseEventArgs e) { return DataControlBase.InvalidRowHandle; }
    }

    public class TableView : DataViewBase
    {
        public static readonly DependencyProperty AutoWidthProperty = DependencyProperty.Register("AutoWidth", typeof(bool), typeof(TableView));
        public bool AutoWidth { get { return (bool)GetValue(AutoWidthProperty); } set { SetValue(AutoWidthProperty, value); } }
        public static readonly DependencyProperty AllowGroupingProperty = DependencyProperty.Register("AllowGrouping", typeof(bool), typeof(TableView), new PropertyMetadata(true));
        public bool AllowGrouping { get { return (bool)GetValue(AllowGroupingProperty); } set { SetValue(AllowGroupingProperty, value); } }
        public static readonly DependencyProperty ShowGroupPanelProperty = DependencyProperty.Register("ShowGroupPanel", typeof(bool), typeof(TableView), new PropertyMetadata(true));
        public bool ShowGroupPanel { get { return (bool)GetValue(ShowGroupPanelProperty); } set { SetValue(ShowGroupPanelProperty, value); } }
        public static readonly DependencyProperty ShowGroupedColumnsProperty = DependencyProperty.Register("ShowGroupedColumns", typeof(bool), typeof(TableView));
        public bool ShowGroupedColumns { get { return (bool)GetValue(ShowGroupedColumnsProperty); } set { SetValue(ShowGroupedColumnsProperty, value); } }
        public static readonly DependencyProperty ShowBandsInCustomizationFormProperty = DependencyProperty.Register("ShowBandsInCustomizationForm", typeof(bool), typeof(TableView), new PropertyMetadata(true));
        public bool ShowBandsInCustomizationForm { get { return (bool)GetValue(ShowBandsInCustomizationFormProperty); } set { SetValue(ShowBandsInCustomizationFormProperty, value); } }
        public static readonly DependencyProperty ShowBandsInGroupColumnChooserProperty = DependencyProperty.Register("ShowBandsInGroupColumnChooser", typeof(bool), typeof(TableView), new PropertyMetadata(true));
        public bool ShowBandsInGroupColumnChooser { get { return (bool)GetValue(ShowBandsInGroupColumnChooserProperty); } set { SetValue(ShowBandsInGroupColumnChooserProperty, value); } }
        public static readonly DependencyProperty ResizeCellsModeProperty = DependencyProperty.Register("ResizeCellsMode", typeof(CellsResizeMode), typeof(TableView));
        public CellsResizeMode ResizeCellsMode { get { return (CellsResizeMode)GetValue(ResizeCellsModeProperty); } set { SetValue(ResizeCellsModeProperty, value); } }
        public static readonly DependencyProperty FilterBoxControlSelectionModeProperty = DependencyProperty.Register("FilterBoxControlSelectionMode", typeof(FilterBoxControlSelectionMode), typeof(TableView));
        public FilterBoxControlSelectionMode FilterBoxControlSelectionMode { get { return (FilterBoxControlSelectionMode)GetValue(FilterBoxControlSelectionModeProperty); } set { SetValue(FilterBoxControlSelectionModeProperty, value); } }
        public static readonly DependencyProperty RowStyleProperty = DependencyProperty.Register("RowStyle", typeof(Style), typeof(TableView));
        public Style RowStyle { get { return (Style)GetValue(RowStyleProperty); } set { SetValue(RowStyleProperty, value); } }
        public GridControl Grid { get { return DataControl as GridControl; } }

        public event InvalidRowExceptionEventHandler InvalidRowException;
        public event RowEventHandler RowCanceled;
        public event GridRowValidationEventHandler ValidateRow;

        public void AddNewRow() { }
        public void MoveLastRow() { }
        public void MoveNextRow() { }
        public void MoveNextCell() { }
        public void ExportToXls(string filePath) { }
        public void ExportToXlsx(string filePath) { }
    }

    public class TreeListView : DataViewBase
    {
        private readonly List<TreeListNode> nodes = new List<TreeListNode>();
        public IList<TreeListNode> Nodes { get { return nodes; } }
        public static readonly DependencyProperty AutoWidthProperty = DependencyProperty.Register("AutoWidth", typeof(bool), typeof(TreeListView));
        public bool AutoWidth { get { return (bool)GetValue(AutoWidthProperty); } set { SetValue(AutoWidthProperty, value); } }
        public static readonly DependencyProperty KeyFieldNameProperty = DependencyProperty.Register("KeyFieldName", typeof(string), typeof(TreeListView));
        public string KeyFieldName { get { return (string)GetValue(KeyFieldNameProperty); } set { SetValue(KeyFieldNameProperty, value); } }
        public static readonly DependencyProperty ParentFieldNameProperty = DependencyProperty.Register("ParentFieldName", typeof(string), typeof(TreeListView));
        public string ParentFieldName { get { return (string)GetValue(ParentFieldNameProperty); } set { SetValue(ParentFieldNameProperty, value); } }
        public static readonly DependencyProperty FocusedNodeProperty = DependencyProperty.Register("FocusedNode", typeof(TreeListNode), typeof(TreeListView));
        public TreeListNode FocusedNode { get { return (TreeListNode)GetValue(FocusedNodeProperty); } set { SetValue(FocusedNodeProperty, value); } }
        public new event TreeListCellValueChangedEventHandler CellValueChanging;
        public event TreeListCustomColumnSortEventHandler CustomColumnSort;
        public event TreeListNodeFilterEventHandler CustomNodeFilter;
        public event TreeListUnboundColumnDataEventHandler CustomUnboundColumnData;

        public void ExpandNode(int rowHandle) { }
        public void ExpandAllNodes() { }
        public void CollapseAllNodes() { }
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
        public bool HasVisibleChildren { get { return nodes.Count > 0; } }
        public void ExpandAll() { IsExpanded = true; foreach (var n in nodes) n.ExpandAll(); }
        public void CollapseAll() { IsExpanded = false; foreach (var n in nodes) n.CollapseAll(); }
    }

    public class TreeListViewHitInfo
    {
        public int RowHandle { get; set; }
        public ColumnBase Column { get; set; }
    }

    public enum IndicatorState { None, Focused, Changed, NewItemRow, Editing, Error, FocusedError, AutoFilterRow }

    public class RowData : DependencyObject
    {
        public object Row { get; set; }
        public IndicatorState IndicatorState { get; set; }
    }

    public class GridCellData : DependencyObject
    {
        public RowData RowData { get; set; }
        public ColumnBase Column { get; set; }
        public DataViewBase View { get; set; }
        public object Value { get; set; }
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
        public static bool GetAddNewColumns(DependencyObject d) { return (bool)d.GetValue(AddNewColumnsProperty); }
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
        public CurrentItemChangedEventArgs(object oldItem, object newItem) { OldItem = oldItem; NewItem = newItem; }
        public object OldItem { get; private set; }
        public object NewItem { get; private set; }
    }

    public class SelectedItemChangedEventArgs : RoutedEventArgs
    {
        public SelectedItemChangedEventArgs(object oldItem, object newItem) { OldItem = oldItem; NewItem = newItem; }
        public object OldItem { get; private set; }
        public object NewItem { get; private set; }
    }

    public class GridSelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public class ItemsSourceChangedEventArgs : RoutedEventArgs
    {
        public ItemsSourceChangedEventArgs(object oldItemsSource, object newItemsSource) { OldItemsSource = oldItemsSource; NewItemsSource = newItemsSource; }
        public object OldItemsSource { get; private set; }
        public object NewItemsSource { get; private set; }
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
        public static readonly DependencyProperty AutoPopulateColumnsProperty = DependencyProperty.Register("AutoPopulateColumns", typeof(bool), typeof(LookUpEdit));
        public bool AutoPopulateColumns { get { return (bool)GetValue(AutoPopulateColumnsProperty); } set { SetValue(AutoPopulateColumnsProperty, value); } }
    }
}
