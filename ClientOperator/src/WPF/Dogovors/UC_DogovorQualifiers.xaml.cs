/*
 * A DevExpress WPF registry control that shows either a flat list of contracts ("Dogovors" mode)
 * or qualifier groups with a detail grid of contracts and plan rows ("Qualifiers" mode). The _type
 * field holds the mode, and SetRegistryParameters swaps everything tied to it: the server data
 * method, the detail grid, the layout file names and the footer summaries. The mode is read from
 * the GUI config when AdditionalData arrives, and SaveParams writes it back. Selection handlers
 * keep IsMain, IsDetail and SelectedDetailRow current, and the GetSelected…Row helpers read them
 * to decide which row a toolbar action targets. Toolbar handlers create, copy, edit, delete,
 * check, sign or change the status of contracts through ServerProxyCommon, running batch work on a
 * shared background worker, then call RefreshData. RefreshData saves expanded master rows so they
 * can be expanded again once the new data source arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.XPath;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Velvotra.Client.Operator.WPF.Integration1c;
using Velvotra.Client.Operator.WPF.Planning;
using Velvotra.Common;
using Velvotra.Common.Dogovors;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.CommonForms;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Dogovors;
using Velvotra.Common.WPF.Signs;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Config;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Security;
using CommonMessageBoxResult = System.Windows.MessageBoxResult;
using CommonOpenFileDialog = System.Windows.Forms.OpenFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using CommonMouseEventArgs = System.Windows.Input.MouseEventArgs;
using DevExpress.Xpf.Core.Serialization;
using FontStyle = System.Windows.FontStyle;
using SelectionMode = DevExpress.Xpf.Grid.MultiSelectMode;
using Style = System.Windows.Style;

namespace Velvotra.Client.Operator.WPF.Dogovors
{
    public partial class UC_DogovorQualifiers : DetailCustomUserControl, ITools
    {
        /// <summary>
        /// Holds the UniqueColumn values of master rows that were expanded before a refresh.
        /// SaveExpandedRowId fills it, and dgMain_ItemsSourceChanged uses it and then clears it,
        /// but only in Qualifiers mode.
        /// </summary>
        private LinkedList<string> _expandedRowIds = new LinkedList<string>(); 

        /// <summary>
        /// These overrides let the base class reach the concrete grid, filter panel, dock manager,
        /// toolbar, pager and side panels declared in XAML.
        /// </summary>
        public override GridControl dgMain
        {
            get { return dgDogovorQualifiers; }
        }

        public override StackPanelDropTarget stackPanelDropTarget
        {
            get { return spdtFilterPanel; }
        }

        public override DockLayoutManager dockLM
        {
            get { return dockLayoutManager; }
        }

        public override BarManager bm
        {
            get { return barManager; }
        }

        public override UC_PageCounter pageCounter
        {
            get { return PageCounter; }
        }

        public override LayoutPanel FiltersPanel
        {
            get { return lpFilters; }
        }

        public override LayoutPanel ControlInspectorPanel
        {
            get { return lpControlInspector; }
        }

        public override Bar ToolbarPanel
        {
            get { return tbToolbar; }
        }

        public override AsyncObjectDataProvider InternalDataProvider
        {
            // Returns null if the GridData resource is not an AsyncObjectDataProvider.
            // SetRegistryParameters assigns its MethodName, so the resource must exist before any
            // mode switch.
            get { return Resources["GridData"] as AsyncObjectDataProvider; }
        }

        protected override string UniqueColumnName
        {
            // Names the column whose value identifies a master row across refreshes;
            // SaveExpandedRowId and ExpandeRow both read it.
            get { return "UniqueColumn"; }
        }

        protected override string InternalDataProviderMethodName { get { return _internalDataProviderMethodName; } }
        protected override string synchronizeColumnsParametrName { get { return _synchronizeColumnsParametrName; } }
        /// <summary>
        /// The initial values match Dogovors mode, which is the starting _type.
        /// SetRegistryParameters overwrites both on every mode change.
        /// </summary>
        private string _internalDataProviderMethodName = "GetDogovorsWPF";
        private string _synchronizeColumnsParametrName = "ClientOperator_Dogovors_WPF";

        /// <summary>
        /// Используется для возможности фокуса и применения фильтров 
        /// для дочерних гридов
        /// </summary>
        public override GridControl dgDetail
        {
            // Null in Dogovors mode and dgDogovors in Qualifiers mode, so every caller checks it
            // for null before use.
            get { return _dgDetailGridControl; }
        }
        protected override string synchronizeDetailColumnsParametrName
        {
            get { return "ClientOperator_Detail_DogovorQualifiers"; }
        }
        private GridControl _dgDetailGridControl;

        public String CreateDogovorContent
        {
            // The label differs when SystemUUID.IsIrkutsk is set. It is also interpolated into
            // every confirmation and error message of the create flow.
            get { return SystemUUID.IsIrkutsk ? "Создать счет/авансовый отчет/договор" : "Создать договор"; }
        }

        /// <summary>
        /// A dependency property so XAML bindings can follow it. It defaults to false and is raised
        /// only around the 1c import.
        /// </summary>
        public static readonly DependencyProperty IsDataLoadingProperty =
            DependencyProperty.Register("IsDataLoading", typeof(bool), typeof(UC_DogovorQualifiers),
                                        new PropertyMetadata(false));
        /// <summary>
        /// Raised with CellClickEventArgs whose FilterData points at the linked plan or contract,
        /// so subscribers can open a filtered registry.
        /// </summary>
        public event EventHandler PlanLinkPlanCellClick;

        protected virtual void OnPlanLinkPlanCellClick(object sender, CellClickEventArgs e)
        {
            EventHandler handler = PlanLinkPlanCellClick;
            if (handler != null) handler(sender, e);
        }

        public event EventHandler QualifierCodePlanDogovorCellClick;

        protected virtual void OnQualifierCodePlanDogovorCellClick(object sender, CellClickEventArgs e)
        {
            EventHandler handler = QualifierCodePlanDogovorCellClick;
            if (handler != null) handler(sender, e);
        }

        public String ChangeRegistryButtonName
        {
            // Names the registry the button would switch to, not the current one: in Qualifiers
            // mode it offers the contract registry, and in Dogovors mode the qualifier one.
            get { return _type.Equals("Qualifiers") ? "Реестр по договорам" : "Реестр по КБК"; }
        }

        /// <summary>
        /// Layout file names for both modes, captured once in the constructor so that
        /// SetRegistryParameters can later swap PARAMETRS_FILE_NAME and BASE_FILE_NAME between
        /// them.
        /// </summary>
        private readonly string _parametrsFileNameQualifiers;
        private readonly string _baseFileNameQualifiers;

        private readonly string _parametrsFileNameDogovors;
        private readonly string _baseFileNameDogovors;

        /// <summary>
        /// The current registry mode, either "Dogovors" or "Qualifiers". Every mode-dependent
        /// branch compares against these literals.
        /// </summary>
        private string _type = "Dogovors";

        /// <summary>
        /// A single worker shared by status changes, batch error checks and the 1c import.
        /// </summary>
        private MyBackgroundWorker _myBackgroundWorker = new MyBackgroundWorker();
        /// <summary>
        /// Cache of status name and value pairs, filled lazily by StatusesList.
        /// </summary>
        private List<MyItems> _statusesList = new List<MyItems>();

        private Boolean _isQualifiers
        {
            get { return _type.Equals("Qualifiers"); }
        }

        public bool IsDataLoading
        {
            get { return (bool)GetValue(IsDataLoadingProperty); }
            set { SetValue(IsDataLoadingProperty, value); }
        }
        public DataSet AdditionalDataSet
        {
            // Returns null when AdditionalData.Data is not a DataSet.
            get { return AdditionalData.Data as DataSet; }
        }

        public DefaultBoolean ShowDetailButtons
        {
            // True only in Qualifiers mode, where master rows have a detail grid. A null or empty
            // _type yields False.
            get { return string.IsNullOrEmpty(_type) || !_type.Equals("Qualifiers") ? DefaultBoolean.False : DefaultBoolean.True; }
        }

        public Visibility ImportDogovorFrom1cVisibility
        {
            // Both 1c buttons are shown only with their Integration permissions; otherwise they
            // are collapsed and take no space.
            get { return PermissionSet.LocalPermissions["Integration", "ImportDogovorQualifiersFrom1c"] ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility ExportDogovorTo1cVisibility
        {
            get { return PermissionSet.LocalPermissions["Integration", "ExportDogovorQualifiersTo1c"] ? Visibility.Visible : Visibility.Collapsed; }
        }

        public UC_DogovorQualifiers()
            : base("DogovorQualifiers")
        {
            // At this point PARAMETRS_FILE_NAME and BASE_FILE_NAME still hold the values from the
            // base constructor. They are kept as the Qualifiers names before any
            // SetRegistryParameters call overwrites them; the Dogovors names are fixed literals.
            _parametrsFileNameQualifiers = PARAMETRS_FILE_NAME;
            _baseFileNameQualifiers = BASE_FILE_NAME;
            _parametrsFileNameDogovors = "DogovorsWPFParams";
            _baseFileNameDogovors = "DogovorsWPFBase";
            // _type is still the initial "Dogovors" here, so this always picks "Date".
            DEFAULT_FILTER_COLUMN_NAME = _type.Equals("Dogovors") ? "Date" : "qualifierYear";


            InitializeComponent();
            // Notifies bindings on FilterDictionary once the XAML tree exists.
            OnPropertyChanged("FilterDictionary");
            // Both grids get the same serializer hooks, so saving and restoring layout collection
            // items works alike for master and detail.
            dgMain.AddHandler(DXSerializer.ShouldSerializeCollectionItemEvent,new XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            dgMain.AddHandler(DXSerializer.CreateCollectionItemEvent,new XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));
            // Follows the initial Dogovors mode, so the detail grid is not wired yet.
            // SetRegistryParameters assigns it later if the stored mode turns out to be
            // Qualifiers.
            _dgDetailGridControl = _type.Equals("Dogovors") ? null : dgDogovors;
            if (dgDetail != null)
            {
                dgDetail.AddHandler(DXSerializer.ShouldSerializeCollectionItemEvent,new XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
                dgDetail.AddHandler(DXSerializer.CreateCollectionItemEvent, new XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));
            }
            // Any change in the filter panel refreshes the values shown in the auto-filter row.
            stackPanelDropTarget.ValueUpdated += (s, e) => RefreshAutoFilterRowValues();
            VelvotraHelpProvider.AddHelpProvider(lpFilters,"DevExPanelFilter");
            VelvotraHelpProvider.AddHelpProvider(lpControlInspector, "DevExPanelConfig");
            VelvotraHelpProvider.AddHelpProvider(dpWorkArea, "ReestrCommon");
            VelvotraHelpProvider.AddHelpProvider(dgDogovorQualifiers, "ReestrSearch");
            // Built for the initial mode; SetRegistryParameters rebuilds it on each switch.
            FormTotalSummary();
        }

        private void FormTotalSummary()
        {
            // Clears and rebuilds the footer summaries for the current mode. Each mode gets two
            // Custom items, which dgMain_CustomSummary fills with overall totals. It also gets a
            // Count and a Sum item that the grid computes itself from the rows it has loaded.
            dgMain.TotalSummary.Clear();
            if (_isQualifiers)
            {
                dgMain.TotalSummary.Add(new GridSummaryItem
                {
                    SummaryType = DevExpress.Data.SummaryItemType.Custom,
                    DisplayFormat = "Всего строк {0} ",
                    Alignment = GridSummaryItemAlignment.Right,
                    FieldName = "qualifierCode"
                });
                dgMain.TotalSummary.Add(new GridSummaryItem
                {
                    SummaryType = DevExpress.Data.SummaryItemType.Custom,
                    DisplayFormat = "опубликованно на сумму {0:C} ",
                    Alignment = GridSummaryItemAlignment.Right,
                    FieldName = "planPublicSumm"
                });
                dgMain.TotalSummary.Add(new GridSummaryItem
                {
                    SummaryType = DevExpress.Data.SummaryItemType.Count,
                    DisplayFormat = "На странице строк {0} ",
                    Alignment = GridSummaryItemAlignment.Right,
                    FieldName = "qualifierCode"
                });
                dgMain.TotalSummary.Add(new GridSummaryItem
                {
                    SummaryType = DevExpress.Data.SummaryItemType.Sum,
                    DisplayFormat = " опубликованно на сумму {0:C} ",
                    Alignment = GridSummaryItemAlignment.Right,
                    FieldName = "planPublicSumm"
                });
            }
            else
            {
                dgMain.TotalSummary.Add(new GridSummaryItem
                {
                    SummaryType = DevExpress.Data.SummaryItemType.Custom,
                    DisplayFormat = "Всего договоров {0} ",
                    Alignment = GridSummaryItemAlignment.Right,
                    FieldName = "Numer"
                });
                dgMain.TotalSummary.Add(new GridSummaryItem
                {
                    SummaryType = DevExpress.Data.SummaryItemType.Custom,
                    DisplayFormat = "на сумму {0:C} ",
                    Alignment = GridSummaryItemAlignment.Right,
                    FieldName = "Sum"
                });
                dgMain.TotalSummary.Add(new GridSummaryItem
                {
                    SummaryType = DevExpress.Data.SummaryItemType.Count,
                    DisplayFormat = "На странице договоров {0} ",
                    Alignment = GridSummaryItemAlignment.Right,
                    FieldName = "Numer"
                });
                dgMain.TotalSummary.Add(new GridSummaryItem
                {
                    SummaryType = DevExpress.Data.SummaryItemType.Sum,
                    DisplayFormat = " на сумму {0:C} ",
                    Alignment = GridSummaryItemAlignment.Right,
                    FieldName = "Sum"
                });
            }
        }

        private void dgMain_CustomSummary(object sender, CustomSummaryEventArgs e)
        {
            // Only Custom summary items reach this handler. The count item gets the value of
            // GridDataRowCount. Any other custom item takes the total column from the first row of
            // the DataTable, or " 0р." when the source is not a DataTable, has no rows, or lacks
            // that column.
            if (_isQualifiers)
            {
                // The count check uses qualifierCode, the field FormTotalSummary registers its
                // count on.
                if (e.Item is GridSummaryItem && ((GridSummaryItem)e.Item).FieldName == "qualifierCode")
                    e.TotalValue = string.Format("{0}", GridDataRowCount());
                else if (dgMain.ItemsSource is DataTable && (dgMain.ItemsSource as DataTable).Rows.Count > 0 && (dgMain.ItemsSource as DataTable).Columns.Contains("QualifierTotalSum"))
                {
                    e.TotalValue = string.Format("{0:C}", (dgMain.ItemsSource as DataTable).Rows[0]["QualifierTotalSum"]);
                }
                else
                {
                    e.TotalValue = " 0р.";
                }
            }
            else
            {
                if (e.Item is GridSummaryItem)
                {
                    // An empty FieldName is handled like Numer and also receives the row count.
                    if (((GridSummaryItem)e.Item).FieldName == "" || ((GridSummaryItem)e.Item).FieldName == "Numer")
                    {
                        e.TotalValue = string.Format("{0}", GridDataRowCount());
                        return;
                    }
                }

                // Example: if the first row carries TotalSum 1500, the footer shows 1500 formatted
                // as currency, however many rows the page holds.
                if (dgMain.ItemsSource is DataTable && (dgMain.ItemsSource as DataTable).Rows.Count > 0 && (dgMain.ItemsSource as DataTable).Columns.Contains("TotalSum"))
                {
                    e.TotalValue = string.Format("{0:C}", (dgMain.ItemsSource as DataTable).Rows[0]["TotalSum"]);
                }
                else
                {
                    e.TotalValue = " 0р.";
                }
            }
        }

        #region Методы

        protected override void ReLoadGridParamsAdditionalActions()
        {
            // Setting the template to null before reassigning it makes the property really change
            // even when the same template instance is assigned again. The Numer cells are then
            // rebuilt and pass through ReestrNumberETPCell_Loaded.
            if (dgMain.Columns["Numer"] != null)
            {
                dgMain.Columns["Numer"].CellTemplate = null;
                dgMain.Columns["Numer"].CellTemplate = dgMain.Resources["ReestrNumberETPCellTemplate"] as DataTemplate;
            }
        }

        protected override void LoadGridParamsAdditionalActions()
        {
            // Restores saved filter panel entries by column name. Each name is looked up on the
            // master grid first and then on the detail grid; names found on neither are skipped.
            if (FiltersItems != null)
                foreach (string filterItem in FiltersItems)
                {
                    if (dgMain.Columns[filterItem] != null)
                        stackPanelDropTarget.AddFilterItem(dgMain.Columns[filterItem]);
                    else if (dgDetail != null && dgDetail.Columns[filterItem] != null)
                        stackPanelDropTarget.AddFilterItem(dgDetail.Columns[filterItem]);
                }
            // Link templates are applied only when planning use is permitted; without it these
            // columns keep their default templates.
            if (PermissionSet.LocalPermissions["Planning", "UsePlan"])
            {
                if (dgMain.Columns["PlanLink"] != null) dgMain.Columns["PlanLink"].CellTemplate = dgMain.Resources["PlanLinkCellTemplate"] as DataTemplate;
                if (dgMain.Columns["planString"] != null) dgMain.Columns["planString"].CellTemplate = dgMain.Resources["PlanLinkCellTemplate"] as DataTemplate;
            }

            if (PermissionSet.LocalPermissions["Order", "UseOrdersDirectoryWPF"])
            {
                // Order links become clickable only with the WPF orders directory permission;
                // OrderCell_MouseLeftButtonUp then handles the click.
                if (dgMain.Columns["OrderLink"] != null) dgMain.Columns["OrderLink"].CellTemplate = dgMain.Resources["dtOrderCellTemplate"] as DataTemplate;
            }

            if (dgMain.Columns["Numer"] != null)
            {
                dgMain.Columns["Numer"].CellTemplate = dgMain.Resources["ReestrNumberETPCellTemplate"] as DataTemplate; 
            }

            // Row selection mode lets GetSelectedDogovorList collect whole rows from
            // SelectedItems.
            dgMain.SelectionMode = SelectionMode.Row;

            if (dgDetail != null)
            {
                // These tags mark columns whose filters use a combo box of values.
                if (dgDetail.Columns["CodeOKPD"] != null) dgDetail.Columns["CodeOKPD"].Tag = FilterControlType.ComboBox;
                if (dgDetail.Columns["Group_Name"] != null) dgDetail.Columns["Group_Name"].Tag = FilterControlType.ComboBox;
                if (dgMain.Columns["Recipient_Name"] != null) dgMain.Columns["Recipient_Name"].Tag = FilterControlType.ComboBox;
                if (dgMain.Columns["CandidateName"] != null) dgMain.Columns["CandidateName"].Tag = FilterControlType.ComboBox;
                if (dgDetail != null && PermissionSet.LocalPermissions["Planning", "UsePlan"])
                    if (dgDogovors.Columns["planString"] != null) dgDetail.Columns["planString"].CellTemplateSelector = dgDetail.Resources["PlanNumerCellTemplateSelector"] as DataTemplateSelector;
                dgDetail.SelectionMode = SelectionMode.Row;
            }
        }

        protected override void ApplyAutoFilterTemplates()
        {
            // Combo-box tags are set only after the base templates, and only when column metadata
            // from the database is present. Without that metadata the base call is skipped as
            // well.
            if (ColumnsDataDB != null && ColumnsDataDB.Length != 0)
            {
                base.ApplyAutoFilterTemplates();
                if (dgMain.Columns["Recipient_Name"] != null) dgMain.Columns["Recipient_Name"].Tag = FilterControlType.ComboBox;
                if (dgMain.Columns["Cust_Name"] != null) dgMain.Columns["Cust_Name"].Tag = FilterControlType.ComboBox;
                if (dgMain.Columns["Group_Name"] != null) dgMain.Columns["Group_Name"].Tag = FilterControlType.ComboBox;
                if (dgMain.Columns["CodeOKPD"] != null) dgMain.Columns["CodeOKPD"].Tag = FilterControlType.ComboBox;
                if (dgMain.Columns["Candidate_Name"] != null) dgMain.Columns["Candidate_Name"].Tag = FilterControlType.ComboBox;
                if (dgMain.Columns["ProjectName"] != null) dgMain.Columns["ProjectName"].Tag = FilterControlType.ComboBox;
            }
            // The detail Numer column gets a year-month filter whether or not metadata is present.
            if (dgDetail != null && dgDetail.Columns["Numer"] != null)
                dgDetail.Columns["Numer"].Tag = FilterControlType.YearMonth;
        }

        protected override void ApplyColumnsPremissionsScheme()
        {
            // Runs on every selection change through ManySelectedCase, so button visibility
            // follows permissions and enabled states follow the current selection. The registry
            // switch needs both the DogovorsAsDogovorQualifiers parameter and the
            // AllowUseDogovorQualifiers permission.
            btnChangeRegistry.SetVisible(Parameters.Instance["DogovorsAsDogovorQualifiers"] && PermissionSet.LocalPermissions["Dogovor", "AllowUseDogovorQualifiers"]);
            // Создание
            btnCreateDogovor.SetVisible(PermissionSet.LocalPermissions["Dogovor", "CreateDogovorFromPlan"] &&
                                        (_isQualifiers || !SystemUUID.IsKemerovo));
            // Editing is offered for either permission, because btnEdit_Click opens either a
            // contract or a plan row.
            btnEdit.SetVisible(PermissionSet.LocalPermissions["Dogovor", "EditDogovor"] || PermissionSet.LocalPermissions["Planning", "Edit"]);
            btnCopyDogovor.SetVisible(PermissionSet.LocalPermissions["Dogovor", "CopyDogovor"]);
            btnHistory.SetVisible(PermissionSet.LocalPermissions["Dogovor", "ViewHistory"]);
            btnChangeStatus.SetVisible(PermissionSet.LocalPermissions["Dogovor", "ChangeStatus"]);
            btnDeleteDogovor.SetVisible(PermissionSet.LocalPermissions["Dogovor", "Deleted"]);
            btnCertificate.SetVisible(PermissionSet.LocalPermissions["Dogovor", "ViewSignatures"]);
            btnDetachAllSignature.SetVisible(PermissionSet.LocalPermissions["Dogovor", "DetachAllSignatures"]);

            // Ticket creation appears in both the toolbar and the menu only when the UseHelpDesk
            // parameter is on.
            btnCreateTicket.SetVisible(AllowCreateTicket);
            miCreateTicket.SetVisible(AllowCreateTicket);

            // Single-row actions are disabled while several rows are selected.
            btnCreateDogovor.IsEnabled = !(IsManySelected);
            btnEdit.IsEnabled = !(IsManySelected);
            btnHistory.IsEnabled = !(IsManySelected);
            btnCopyDogovor.IsEnabled = !(IsManySelected);

            // These actions need at least one selected row in either grid. The null-conditional
            // makes a missing detail grid count as no selection.
            btnChangeStatus.IsEnabled = dgMain?.SelectedItems.Count > 0 || dgDetail?.SelectedItems.Count > 0;
            btnCheckError.IsEnabled = dgMain?.SelectedItems.Count > 0 || dgDetail?.SelectedItems.Count > 0;
            btnDocuments.IsEnabled = dgMain?.SelectedItems.Count > 0 || dgDetail?.SelectedItems.Count > 0;
            btnPreview.IsEnabled = dgMain?.SelectedItems.Count > 0 || dgDetail?.SelectedItems.Count > 0;

            // Rows are colored by execution only with this permission; otherwise the view keeps
            // its default row style.
            if (PermissionSet.LocalPermissions["Dogovor", "AllowViewColoredExecution"])
                dgDogovorQualifiersView.RowStyle = Resources["RowStyleExecution"] as Style;
        }

        protected override void SaveParams(string fileName)
        {
            // After the base class saves the layout, the current mode is written into the GUI
            // config element DogovorList/View. This happens when the element exists and
            // DogovorsAsDogovorQualifiers is on. AdditionalData_DataChanged reads the value back
            // on the next load.
            base.SaveParams(fileName);
            if (OperatorConfig.Instance.GUIConfig != null && OperatorConfig.Instance.GUIConfig.Root != null)
            {
                var dogovorListView = OperatorConfig.Instance.GUIConfig.Root.XPathSelectElement("./DogovorList/View");
                if (dogovorListView != null && Parameters.Instance["DogovorsAsDogovorQualifiers"])
                    dogovorListView.Value = _type;
            }
        }

        protected override void SetFilterItemDataFromCellValue(FilterData filterData)
        {
            // Maps the focused display column to the id column that the filter expects. For
            // example, clicking a Recipient_Name cell puts the row's Recipient value into
            // ComboBoxValues. The match is on the lower-cased field name, and unlisted columns
            // leave filterData untouched.
            if (String.IsNullOrEmpty(dgMain.CurrentColumn.FieldName)) return;
            switch (dgMain.CurrentColumn.FieldName.ToLower())
            {
                case ("recipient_name"):
                    filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Recipient").ToString();
                    break;
                case ("competition_type_text"):
                    filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Competition_Type_sub").ToString();
                    break;
                case ("candidate_name"):
                    filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Candidate_Id").ToString();
                    break;
                case ("cust_name"):
                    filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Cust_Id").ToString();
                    break;
                case ("group_name"):
                    filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Competition_Group_Id").ToString();
                    break;
                case ("status_text"):
                    filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Status").ToString();
                    break;
                case ("municipal_type_mext"):
                    filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Municipal_Type").ToString();
                    break;
                case ("performername"):
                    filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Performer_Id").ToString();
                    break;
                case ("codeokpd"):
                    filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("NodeOKPD").ToString();
                    break;
                case ("qualifiercodestring"):
                    // Spaces are removed, so a code shown as "01 02" is filtered as "0102".
                    filterData.TextValue = dgMain.GetFocusedRowCellValue("qualifierCodeString").ToString().Replace(" ", String.Empty);
                    break;
                case ("tradeplatform_text"):
                    // This column fills TextValue rather than ComboBoxValues with the id.
                    filterData.TextValue = dgMain.GetFocusedRowCellValue("TradePlatforms_Id").ToString();
                    break;
                case ("projectname"):
                    filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("NationalProject_Id").ToString();
                    break;
                case ("dogovor_type_text"):
                    filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Dogovor_Type").ToString();
                    break;
            }
        }

        protected override int SetFilterDecimalPeriodBegFromCelllValue()
        {
            try
            {
                int temp;
                // qualifierYear holds a comma-separated list of years, such as "2022, 2024, 2023".
                // The period start is the smallest of them, 2022, while
                // SetFilterDecimalPeriodEndFromCelllValue takes the largest, 2024. A non-numeric
                // part throws in Convert.ToInt32, and the catch turns that into 0.
                if (dgMain.CurrentColumn.FieldName.ToLower().Equals("qualifieryear"))
                {
                    string cellValue = dgMain.GetFocusedRowCellValue(dgMain.CurrentColumn.FieldName) as string;
                    if (!string.IsNullOrEmpty(cellValue))
                        return cellValue.Split(',').Select(p => Convert.ToInt32(p.Trim())).Min();
                }
                else
                {
                    // The detail branch takes the value only when int.TryParse succeeds; any
                    // exception is swallowed and 0 is returned.
                    if (IsDetail && SelectedDetailRow is DataRowView && dgDetail != null && !(SelectedDetailRow as DataRowView).Row.IsNull(dgDetail.CurrentColumn.FieldName) && int.TryParse((SelectedDetailRow as DataRowView)[dgDetail.CurrentColumn.FieldName].ToString(), out temp))
                    {
                        return Convert.ToInt32((SelectedDetailRow as DataRowView)[dgDetail.CurrentColumn.FieldName]);
                    }
                    else if (IsMain)
                        return Convert.ToInt32(dgMain.GetFocusedRowCellValue(dgMain.CurrentColumn.FieldName));
                }
            }
            catch
            { }
            // Also reached when the qualifierYear cell is empty or neither grid branch applies.
            return 0;
        }

        protected override int SetFilterDecimalPeriodEndFromCelllValue()
        {
            try
            {
                // Mirrors SetFilterDecimalPeriodBegFromCelllValue but returns the largest year.
                // Other columns give the same detail or master cell value, and empty cells or any
                // exception give 0.
                if (dgMain.CurrentColumn.FieldName.ToLower().Equals("qualifieryear"))
                {
                    string cellValue = dgMain.GetFocusedRowCellValue(dgMain.CurrentColumn.FieldName) as string;
                    if (!string.IsNullOrEmpty(cellValue))
                        return cellValue.Split(',').Select(p => Convert.ToInt32(p.Trim())).Max();
                }
                else
                {
                    int temp;
                    if (IsDetail && SelectedDetailRow is DataRowView && dgDetail != null && !(SelectedDetailRow as DataRowView).Row.IsNull(dgDetail.CurrentColumn.FieldName) && int.TryParse((SelectedDetailRow as DataRowView)[dgDetail.CurrentColumn.FieldName].ToString(), out temp))
                    {
                        return Convert.ToInt32((SelectedDetailRow as DataRowView)[dgDetail.CurrentColumn.FieldName]);
                    }
                    else if (IsMain)
                        return Convert.ToInt32(dgMain.GetFocusedRowCellValue(dgMain.CurrentColumn.FieldName));
                }
            }
            catch
            { }
            return 0;
        }

        #endregion

        //Просмотр договоров из плана
        private void PlanLinkCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only clicks on a Label raise the event, and the row is the master grid's
            // SelectedItem. In Qualifiers mode the filter targets the plan by PlanRootId under the
            // field name PlanLinkSingleSupplier. In Dogovors mode it targets the contract by
            // Dogovor_Id.
            if (sender is Label)
            {
                DataRowView selectedItem = dgMain.SelectedItem as DataRowView;
                if (selectedItem != null)
                {
                    //Запрос по id договора ( PlanLink("Qualifiers")   and PlanLink("Dogovors") )
                    FilterData filterData 
                        =  _isQualifiers ? new FilterData { TextValue = selectedItem["PlanRootId"].ToString(), FieldName = "PlanLinkSingleSupplier" }
                                         : new FilterData { TextValue = selectedItem["Dogovor_Id"].ToString(), FieldName = "Dogovor_Id" };

                    OnPlanLinkPlanCellClick(this, new CellClickEventArgs { Source = this, FilterData = filterData });
                }
            }
        }

        //Просмотр договоров по QualifierCode из плана
        private void PlanNumerCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A selected contract row is preferred; otherwise a plan row from the detail grid is
            // used. Either way the filter is built from the row's PlanRootId.
            DataRowView selectedItem = GetSelectedDogovorRow() ?? GetSelectedPlanRow();
            if (selectedItem != null)
            {
                FilterData filterData = new FilterData { TextValue = selectedItem["PlanRootId"].ToString(), FieldName = "PlanRootId" };
                QualifierCodePlanDogovorCellClick.Invoke(this, new CellClickEventArgs { Source = this, FilterData = filterData });
            }
        }

        //Просмотр заявок из договоров реестра по конкурсу
        public event EventHandler<TicketEntityEventArgs> DogovorTicketClick;

        protected virtual void OnDogovorTicketClick(object sender, TicketEntityEventArgs e)
        {
            // The handler is copied first so a concurrent unsubscribe cannot null it between the
            // check and the call.
            var handler = DogovorTicketClick;
            handler?.Invoke(sender, e);
        }

        private void DgDogovorQualifiers_OnSelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            // Recomputes button visibility and enabled states for the new selection.
            ManySelectedCase();
        }

        protected override void AdditionalData_DataChanged(object sender, EventArgs e)
        {
            // The mode defaults to Dogovors. It is replaced by the text of DogovorList/View only
            // when that element exists and both the DogovorsAsDogovorQualifiers parameter and the
            // AllowUseDogovorQualifiers permission allow it.
            _type = "Dogovors";
            if (OperatorConfig.Instance.GUIConfig != null && OperatorConfig.Instance.GUIConfig.Root != null)
            {
                var dogovorListView = OperatorConfig.Instance.GUIConfig.Root.XPathSelectElement("./DogovorList/View");
                if (dogovorListView != null && Parameters.Instance["DogovorsAsDogovorQualifiers"] && 
                    PermissionSet.LocalPermissions["Dogovor", "AllowUseDogovorQualifiers"])
                    _type = (string)dogovorListView;
            }
            // The order matters here. The mode must be set before SetRegistryParameters picks the
            // file names, and the current layout is saved as the base file before the user's
            // layout is loaded. IsConstructed is set last.
            SetRegistryParameters();
            SaveParams(BASE_FILE_NAME);
            LoadGridParams(PARAMETRS_FILE_NAME);
            IsConstructed = true;
        }

        /// <summary>
        /// Клик по ссылке найденной в текущей ячейке
        /// </summary>
        private void ReestrNumberETPCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only an enabled label reacts, and ReestrNumberETPCell_Loaded disables labels for
            // rows without EtpUrl. The URL is trimmed and opened with Process.Start only if it
            // parses as an absolute http or https address; any other value is ignored without a
            // message.
            if ((sender as Label)?.IsEnabled ?? false)
            {
                DataRowView selectedDogoovr = GetSelectedDogovorRow();
                if (selectedDogoovr != null)
                {
                    string etpUrl = selectedDogoovr["EtpUrl"] as string;
                    Uri etpUri;
                    if (!string.IsNullOrWhiteSpace(etpUrl)
                        && Uri.TryCreate(etpUrl.Trim(), UriKind.Absolute, out etpUri)
                        && (etpUri.Scheme == Uri.UriSchemeHttp || etpUri.Scheme == Uri.UriSchemeHttps))
                    {
                        Process.Start(etpUri.AbsoluteUri);
                    }
                }
            }
        }

        /// <summary>
        /// Отключение ссылки в грида всех реестров. Происходит после загрузки данных в ячейку.
        /// Если в ячейке TextBlock значение содержится Url - Кликабелен,
        /// иначе - не кликабелен (стили меняются).
        /// </summary>
        private void ReestrNumberETPCell_Loaded(object sender, RoutedEventArgs e)
        {
            // Rows whose table has no EtpUrl column, or whose value is blank, get a disabled plain
            // black label with no link cursor. Rows with a value keep the link styling from the
            // template.
            var label = sender as Label;
            var editGridCellData = label?.DataContext as EditGridCellData;
            var dataRowView = editGridCellData?.RowData.Row as DataRowView;
            if (dataRowView != null)
            {
                string ETPUrl = dataRowView.Row.Table.Columns.Contains("EtpUrl") ? dataRowView["EtpUrl"] as string : String.Empty;
                if (!String.IsNullOrWhiteSpace(ETPUrl)) return;

                label.IsEnabled = false;
                label.FontStyle = FontStyles.Normal;
                label.FontWeight = FontWeights.Normal;
                label.Foreground = Brushes.Black;
                label.Cursor = null;
            }
        }

        private string DogovorName(DataRowView dataRowView)
        {
            // Returns Numer when the column exists and holds a non-empty string; otherwise returns
            // Dogovor_Id as text. For example, an empty Numer with Dogovor_Id 57 gives "57".
            var number = dataRowView.Row.Table.Columns.Contains("Numer") ? dataRowView["Numer"] as string : String.Empty;
            return String.IsNullOrEmpty(number) ? $"{Convert.ToInt32(dataRowView["Dogovor_Id"])}" : number;
        }

        private void btnCreateDogovor_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            // The permission is checked again here, not only through the button's visibility.
            if (!PermissionSet.LocalPermissions["Dogovor", "CreateDogovorFromPlan"])
            {
                DXMessageBox.Show(this, $"Невозможно {CreateDogovorContent}, недостаточно прав", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                IsMainDataLoading = false;
                return;
            }

            IsMainDataLoading = true;
            // With DirectLinkBetweenDogovorAndPlan, a contract is always made from a plan row. In
            // Dogovors mode the user picks a customer and a plan row through CreateDogovor; in
            // Qualifiers mode the selected detail plan row's PlanRootId is used.
            if (Parameters.Instance["DirectLinkBetweenDogovorAndPlan"])
            {
                if (!_isQualifiers)
                {
                    var dogovorId = CreateDogovor();
                    if (dogovorId != null)
                        OpenDogovor(dogovorId);
                }
                else if (IsPlanRowSelected())
                {
                    var dataRowView = GetSelectedPlanRow();
                    // Null when the row is missing, lacks PlanRootId, or holds DBNull there.
                    int? planRootId = dataRowView != null && dataRowView.Row.Table.Columns.Contains("PlanRootId") && !dataRowView.Row.IsNull("PlanRootId") ? Convert.ToInt32(dataRowView["PlanRootId"]) : (int?) null;
                    if (planRootId != null)
                    {
                        var dogovorId = CreateDogovorFromPlan(planRootId.Value);
                        OpenDogovor(dogovorId);
                    }
                    else
                        DXMessageBox.Show(this, $"Невозможно {CreateDogovorContent}, не выбрана ни одна строка плана", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                    DXMessageBox.Show(this, $"Невозможно {CreateDogovorContent}, не выбрана ни одна строка плана", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                // Without the direct plan link, the contract is built from the qualifier row's
                // data, except that Dogovors mode on SystemUUID.IsKemerovo is refused outright.
                if (!_isQualifiers && SystemUUID.IsKemerovo)
                {
                    DXMessageBox.Show(this, "Невозможно создать договор, не возможно определить основание заключения договора", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    // In Dogovors mode null is passed, so GetQualifierData finds no row data and
                    // asks for a customer.
                    var dogovor = CreateDogovorFromQualifier(_isQualifiers ? GetLastSelectedItem() : null);
                    OpenDogovor(dogovor);
                }
            }
            // Reset on every path that passes the permission check; the early permission failure
            // resets it itself.
            IsMainDataLoading = false;
        }

        private void OpenDogovor(int? dogovorId)
        {
            // Loads the contract by id and opens it; a null id does nothing.
            if (dogovorId != null)
            {
                var newDogovor = ServerProxyCommon.Instance.GetDogovor(Convert.ToInt32(dogovorId));
                OpenDogovor(newDogovor);
            }
        }

        private void OpenDogovor(Dogovor dogovor)
        {
            if (dogovor != null)
            {
                // Contracts with a positive TypeId open in Wnd_DogovorEdit and others in
                // DogovorEditForm. In both cases the grid is refreshed after the dialog closes,
                // whatever the dialog result.
                if (dogovor.TypeId != null && dogovor.TypeId > 0)
                {
                    new Wnd_DogovorEdit { Dogovor = dogovor, AllowEdit = true }.ShowDialog();
                }
                else
                {
                    using (var dogovorEditForm = new DogovorEditForm(false, DogovorEditForm.EditingType.Normal))
                    {
                        dogovorEditForm.Dogovor = dogovor;
                        dogovorEditForm.ShowDialog();
                    }
                }
                RefreshData();
            }
        }

        private void OpenDogovor(DogovorData data)
        {
            // Same as the Dogovor overload, but also hands the prepared DogovorQualifiers to the
            // form; a null data object or Dogovor does nothing.
            if (data?.Dogovor != null)
            {
                if (data.Dogovor.TypeId != null && data.Dogovor.TypeId > 0)
                {
                    new Wnd_DogovorEdit { Dogovor = data.Dogovor, AllowEdit = true }.ShowDialog();
                }
                else
                {
                    using (var dogovorEditForm = new DogovorEditForm(false, DogovorEditForm.EditingType.Normal))
                    {
                        dogovorEditForm.Dogovor = data.Dogovor;
                        dogovorEditForm.DogovorQualifiers = data.DogovorQualifiers;
                        dogovorEditForm.ShowDialog();
                    }
                }
                RefreshData();
            }
        }

        private bool IsPlanRowSelected()
        {
            // True only in Qualifiers mode, with focus on the detail grid and a row whose IsPlan
            // column exists, is not null and converts to true.
            var dataRowView = SelectedDetailRow as DataRowView;
            return dataRowView != null
                && _isQualifiers
                && IsDetail
                && dataRowView.Row.Table.Columns.Contains("IsPlan")
                && !dataRowView.Row.IsNull("IsPlan")
                && Convert.ToBoolean(dataRowView["IsPlan"]);
        }

        private bool IsDogovorRowSelected()
        {
            // In Dogovors mode any selected detail row counts. In Qualifiers mode the detail grid
            // must have focus, and the row counts unless IsPlan is present, non-null and true.
            var dataRowView = SelectedDetailRow as DataRowView;
            return dataRowView != null
                && (!_isQualifiers
                     || IsDetail
                     && (!dataRowView.Row.Table.Columns.Contains("IsPlan")
                     || dataRowView.Row.IsNull("IsPlan")
                     || !dataRowView.Row.IsNull("IsPlan")
                     && !Convert.ToBoolean(dataRowView["IsPlan"])));
        }

        private int? CreateDogovorFromPlan(int planRootId)
        {
            // Nothing is created unless the user confirms and CheckPlanPosBeforeDogovorCreation
            // allows continuing. A null id from the server is reported and returned unchanged.
            int? dogovorId = null;
            if (DXMessageBox.Show(this, $"Вы действительно хотите {CreateDogovorContent} из выбранной строки плана?", "Создание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                if (CheckPlanPosBeforeDogovorCreation(planRootId.ToString()))
                {
                    dogovorId = ServerProxyCommon.Instance.CreateDogovorFromPlan(planRootId);
                    if (dogovorId == null)
                        DXMessageBox.Show(this, "Не удалось создать!", "Ошибка", MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }
            return dogovorId;
        }

        private DogovorData CreateDogovorFromQualifier(DataRowView dataRowView)
        {
            // Returns null without asking anything further when no customer can be determined.
            // Otherwise it returns what the server produced after confirmation, which may be null
            // or lack a Dogovor.
            DogovorData dogovorData = null;

            int? recipient, minYear, maxYear, competitionTypeSub;
            string qualifierCode;
            GetQualifierData(dataRowView, out recipient, out qualifierCode, out competitionTypeSub, out minYear, out maxYear);

            if (!recipient.HasValue)
            {
                DXMessageBox.Show(this, $"Невозможно {CreateDogovorContent}, не выбран заказчик", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }

            if (DXMessageBox.Show(this, $"Вы действительно хотите {CreateDogovorContent}?", "Создание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // Null year bounds, code or competition subtype are passed on as they are.
                dogovorData = ServerProxyCommon.Instance.CreateDogovorFromQualifier(recipient.Value, qualifierCode, competitionTypeSub, minYear, maxYear);
                if (dogovorData?.Dogovor == null)
                    DXMessageBox.Show(this, $"Не удалось {CreateDogovorContent}!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return dogovorData;
        }

        private int? CreateDogovor()
        {
            // Asks for the customer first, then shows a plan-position picker for the current
            // calendar year. The chosen PlanPosId goes to CreateDogovorFromPlan. Closing the
            // picker without a true result returns null with no message.
            int? dogovorId = null;
            int? customerId = SelectCustomer();
            if (customerId != null)
            {
                var wnd = new Wnd_PlanForDogovorCreation(DateTime.Now.Year, null, customerId);
                wnd.ShowDialog();
                if (wnd.DialogResult == true)
                {
                    if (wnd.PlanPosId != null)
                        dogovorId = CreateDogovorFromPlan((int)wnd.PlanPosId);
                    else
                        DXMessageBox.Show(this, $"Невозможно {CreateDogovorContent}, не выбрана ни одна строка плана", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
                DXMessageBox.Show(this, $"Невозможно {CreateDogovorContent}, не выбран заказчик", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            return dogovorId;
        }

        private void GetQualifierData(DataRowView dataRowView, out int? recipient, out string qualifierCode, out int? competitionTypeSub, out int? minYear, out int? maxYear)
        {
            // Recipient falls back to Cust_Id and then to SelectCustomer. The year bounds,
            // Competition_Type_sub and qualifierCode stay null when the row is null, the column is
            // absent or the value is DBNull.
            recipient = !IsNull(dataRowView, "Recipient")
                       ? Convert.ToInt32(dataRowView["Recipient"])
                       : (!IsNull(dataRowView, "Cust_Id") ? Convert.ToInt32(dataRowView["Cust_Id"]) : (int?)null);
            if (recipient == null)
                recipient = SelectCustomer();

            minYear = !IsNull(dataRowView, "minYear") ? Convert.ToInt32((dataRowView as DataRowView)?["minYear"] ?? 0) : (int?)null;
            maxYear = !IsNull(dataRowView, "maxYear") ? Convert.ToInt32((dataRowView as DataRowView)?["maxYear"] ?? 0) : (int?)null; ;

            competitionTypeSub = !IsNull(dataRowView, "Competition_Type_sub") ? Convert.ToInt32((dataRowView as DataRowView)?["Competition_Type_sub"] ?? 0) : (int?) null;

            qualifierCode = IsNull(dataRowView, "qualifierCode") ? null : (dataRowView as DataRowView)?["qualifierCode"] as string;
        }

        private int? SelectCustomer()
        {
            int? customerId = null;
            // Operators associated with a customer get GlobalClientInfo.CustomerId with no dialog.
            // Everyone else chooses in Wnd_CustomerDir, where AllowAdd evaluates to true because
            // this branch runs only without that permission.
            if (!PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"])
            {
                try
                {
                    // Uses -1 as the agency id when no authorised agency is selected.
                    var agencyId = GlobalOperatorInfo.SelectedAuthorizedAgency?.Id ?? -1;
                    var dialog = new Wnd_CustomerDir
                    {
                        Title = "Выбор заказчика:",
                        AllowSelect = true,
                        AllowEdit = false,
                        AllowAdd = !PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"],
                        WithSubDepartments = false,
                        AuthorizedAgencyId = agencyId,
                        Mode = CustomerDirWindowMode.Customers,
                        SelectedItemsIDs = string.Empty
                    };

                    // The selected id string is converted to int. Any exception in this block
                    // shows a message and leaves the result null.
                    if (dialog.ShowDialog() == true && dialog.SelectedCustomer != null)
                        customerId = Convert.ToInt32(dialog.SelectedItemsIDs);
                }
                catch
                {
                    DXMessageBox.Show(this, "Ошибка при выборе заказчика", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                customerId = GlobalClientInfo.CustomerId;
            }
            return customerId;
        }

        private static bool IsNull(DataRowView dataRowView, string field)
        {
            // True when there is no row, the table has no such column, or the value is DBNull;
            // GetQualifierData uses it for every optional field.
            return dataRowView == null || !dataRowView.Row.Table.Columns.Contains(field) || dataRowView.Row.IsNull(field);
        }

        private void btnCopyDogovor_Click(object sender, RoutedEventArgs e)
        {
            // After confirmation the selected contract is copied on the server and the copy is
            // opened. Nothing happens when no contract row is selected.
            IsMainDataLoading = true;
            var dataRowView = GetSelectedDogovorRow();
            if (dataRowView != null)
                if (DXMessageBox.Show(this, "Вы действительно хотите создать копию?", "Создание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    int? dogovorId = ServerProxyCommon.Instance.CopyDogovor(Convert.ToInt32(dataRowView["Dogovor_Id"]));
                    if (dogovorId == null)
                        DXMessageBox.Show(this, "Не удалось создать копию!", "Ошибка", MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    else
                        OpenDogovor(dogovorId);
                }
            IsMainDataLoading = false;
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // A contract row is tried first, then a plan row, and each path returns once handled.
            // The contract path requires a Status column, because the read-only flag comes from a
            // DogovorEdit permission named after the upper-cased status plus "-Edit".
            DataRowView dataRowView = GetSelectedDogovorRow();
            if (dataRowView != null && dataRowView.Row.Table.Columns.Contains("Status"))
            {
                if (PermissionSet.LocalPermissions["Dogovor", "EditDogovor"])
                {
                    var isReadOnly = !PermissionSet.LocalPermissions["DogovorEdit", dataRowView["Status"].ToString().ToUpper() + "-Edit"];
                    // The loading flag is raised only for the server fetch, not while the dialog
                    // is open.
                    IsMainDataLoading = true;
                    Dogovor dogovor = ServerProxyCommon.Instance.GetDogovor(Convert.ToInt32(dataRowView["Dogovor_Id"]));
                    IsMainDataLoading = false;
                    if (dogovor != null)
                    {
                        if (dogovor.TypeId != null && dogovor.TypeId > 0)
                        {
                            new Wnd_DogovorEdit { Dogovor = dogovor, AllowEdit = !isReadOnly }.ShowDialog();
                        }
                        else
                        {
                            // Read-only comes from the status permission, while the editing type
                            // depends on the contract's own AllowEdit. Only an OK result refreshes
                            // the grid.
                            using (var dogovorEditForm = new DogovorEditForm(isReadOnly, (dogovor.AllowEdit)
                                                                                             ? DogovorEditForm.EditingType.Normal
                                                                                             : DogovorEditForm.EditingType.NoModified))
                            {
                                dogovorEditForm.Dogovor = dogovor;
                                var result = dogovorEditForm.ShowDialog();
                                if (result == DialogResult.OK)
                                    RefreshData();
                            }
                        }
                    }
                }
                else
                    DXMessageBox.Show("Не удалось открыть договор. Недостаточно прав.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            dataRowView = GetSelectedPlanRow();
            if (dataRowView != null)
            {
                if (PermissionSet.LocalPermissions["Planning", "Edit"])
                {
                    // The grid is refreshed when the plan window reports success or any change,
                    // even if it was closed without confirming.
                    var wnd = UC_Plan.GetPlanPosEdit(Convert.ToInt32(dataRowView["PlanPosId"]), false);
                    wnd.ShowDialog();
                    if (wnd.DialogResult == true || wnd.IsChanged)
                        RefreshData();
                }
                else
                    DXMessageBox.Show("Не удалось открыть строку плана. Недостаточно прав.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Reached only when neither a contract row nor a plan row is selected; the message
            // depends on which grid has focus and on the mode.
            if (!IsDetail)
                DXMessageBox.Show("Не выбран ни один договор или строка плана.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            else if (_isQualifiers)
                DXMessageBox.Show("Не удалось открыть договор или строку плана.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            else
                DXMessageBox.Show("Не удалось открыть договор.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void btnHistory_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            // A contract row takes priority. Its Status, when present, must grant a
            // DogovorViewHistory permission named after the status plus "-ViewHistory". Without a
            // contract row, a plan row's history is loaded for "Plan_Pos", keyed by PlanRootId.
            DataRowView dataRowView = GetSelectedDogovorRow();
            if (dataRowView != null)
            {
                if (!dataRowView.Row.IsNull("Dogovor_Id"))
                {
                    if (dataRowView.Row.Table.Columns.Contains("Status") && !dataRowView.Row.IsNull("Status") 
                        && !PermissionSet.LocalPermissions["DogovorViewHistory", dataRowView["Status"].ToString() + "-ViewHistory"])
                    {
                        DXMessageBox.Show("Не достаточно прав для просмотра истории.","Ошибка",MessageBoxButton.OK,MessageBoxImage.Error);
                        return;
                    }

                    var history = ServerProxyCommon.Instance.GetWebDocJournalRootData("Dogovor", Convert.ToInt32(dataRowView["Dogovor_Id"]));
                    string numer = dataRowView.Row.IsNull("Numer") ? string.Empty : dataRowView["Numer"].ToString();
                    // No window opens when the server returns null history.
                    if (history != null)
                    {
                        new Wnd_History(history)
                            {
                                Title = "История договора " + numer,
                                ShowData = true,
                                OwnerAny = this
                            }.ShowDialog();
                    }
                }
            }
            else
            {
                dataRowView = GetSelectedPlanRow();
                if (dataRowView != null)
                {
                    var history = ServerProxyCommon.Instance.GetWebDocJournalRootData("Plan_Pos", Convert.ToInt32(dataRowView["PlanRootId"]));
                    string numer = dataRowView.Row.IsNull("planString") ? string.Empty : dataRowView["planString"].ToString();
                    if (history != null)
                    {
                        new Wnd_History(history)
                            {
                                Title = "История строки плана-графика " + numer,
                                ShowData = true,
                                OwnerAny = this
                            }.ShowDialog();
                    }
                }
            }
        }

        private void btnDocuments_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            DataRowView dataRowView = GetSelectedDogovorRow();
            if (dataRowView != null)
            {

                int? candidateId = null;
                // Candidate_Id is optional and is passed as null when the column is absent or
                // empty.
                if (dataRowView.Row.Table.Columns.Contains("Candidate_Id") && !dataRowView.Row.IsNull("Candidate_Id"))
                    candidateId = Convert.ToInt32(dataRowView["Candidate_Id"]);
                var wnd = new Wnd_DogovorDocuments(Convert.ToInt32(dataRowView["Dogovor_Id"]), candidateId);
                wnd.ShowDialog();
            }
        }

        private bool ConfirmContinuationWithWarnings(ErrorMessage[] messages)
        {
            // A null list means the check itself failed; it is reported as an error and gives
            // false. Otherwise GeneralMethods.ShowCheckResultsAndAsk shows the messages and
            // returns the user's choice to go on.
            if (messages == null)
            {
                DXMessageBox.Show(this, "Не удалось изменить статус строки.", "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            const string msg1 = "Смена статуса невозможна для некоторых строк, так как имеются ошибки.";
            const string msg2 = "Некоторые данные внесены некорректно, продолжить?";
            return GeneralMethods.ShowCheckResultsAndAsk(this, messages, msg1, msg2, string.Empty, false);
        }

        private bool ChangedStatus(DataRowView[] dogovors)
        {
            // Runs on the background worker, so every dialog is marshalled to the UI thread with
            // Dispatcher.Invoke. Transition permissions are DogovorOn keys of the form
            // "<current>-<target>".
            if (dogovors == null || !dogovors.Any())
            {
                DXMessageBox.Show("Необходимо выбрать строки, редактируемый набор пуст.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }

            Func<string, string, bool> hasPermission = (status, changeStatus) => PermissionSet.LocalPermissions["DogovorOn", status + "-" + changeStatus];

            string newStatus = String.Empty;
            string comment = null;
            Dispatcher.Invoke(() =>
                              {
                                  // The offered targets come from the first row only: every status
                                  // except its current one that its status may move to. Closing
                                  // the dialog without a true result leaves newStatus empty, and
                                  // the method then returns false.
                                  Wnd_ChangeStatusCommon wnd = new Wnd_ChangeStatusCommon(StatusesList.Where(w => !w.Value.Equals(dogovors.FirstOrDefault()["Status"].ToString())
                                                                                                          && hasPermission(dogovors.FirstOrDefault()["Status"].ToString(), w.Value))
                                                                                                     .ToDictionary(x => x.Value, y => y.Name))
                                                  {
                                      WindowStartupLocation = WindowStartupLocation.CenterScreen
                                  };
                                  if (wnd.ShowDialog() == true)
                                  {
                                      newStatus = wnd.SelectedStatusId;
                                      if (string.IsNullOrWhiteSpace(newStatus))
                                      {
                                          DXMessageBox.Show("Не удалось получить новый статус.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                                          return;
                                      }
                                  }
                                  // On SystemUUID.IsKemerovo a RETURN target asks for one shared
                                  // reason, which is sent as the comment of every change. With
                                  // several rows the user must first agree to a single reason for
                                  // all of them.
                                  if (SystemUUID.IsKemerovo && newStatus == "RETURN")
                                  {
                                      if (dogovors.Count() > 1 && DXMessageBox.Show("Для всех договоровввести одну причину возврата?", "Внимание!", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                                      {
                                          DXMessageBox.Show("Процедура смены статуса договоров остановлена! Для ввода различных причин возврата смените статус у каждого договора отдельно!", "Внимание!", MessageBoxButton.OK, MessageBoxImage.Error);
                                          return;
                                      }
                                      Wnd_InputComment wndInputComment = new Wnd_InputComment("Причина возврата договора");
                                      if (wndInputComment.ShowDialog() == true)
                                      {
                                          comment = wndInputComment.Comment;
                                      }
                                      else
                                      {
                                          DXMessageBox.Show("Процедура смены статуса договоров остановлена!", "Внимание!", MessageBoxButton.OK, MessageBoxImage.Error);
                                          return;
                                      }
                                  }
                              });

            if (!string.IsNullOrWhiteSpace(newStatus))
            {
                // новый стаус может быть указан только для статусов, перехожих в него
                dogovors = dogovors.Where(w => w["Status"].ToString() != newStatus).ToArray();

                // Rows whose current status cannot move to the target get a ready-made permission
                // error, which keeps them out of the server check below.
                var exclude = dogovors.Where(w => !hasPermission(w["Status"].ToString(), newStatus));

                var selected = dogovors.Select(s =>
                                               {
                                                   int id = Convert.ToInt32(s["Dogovor_Id"]);
                                                   var errorList = exclude.Contains(s)
                                                                   ? new List<ErrorMessage>
                                                                     {
                                                                         new ErrorMessage($"[Договор - {s["Dogovor_Id"]}] Не достаточно прав.", MessageType.Error)
                                                                     }
                                                                   : new List<ErrorMessage>();
                                                   return new
                                                          {
                                                              Id = id,
                                                              ErrorList = errorList
                                                          };
                                               }).ToList();
 
                // Only rows without the permission error are checked by CheckDogovor on the
                // server, and its messages are appended to that row's list.
                foreach (var selection in selected.Where(w => !w.ErrorList.Any()))
                    selection.ErrorList.AddRange(ServerProxyCommon.Instance.CheckDogovor(selection.Id, newStatus, true));

                bool success = false;
                Dispatcher.Invoke(() =>
                                  {
                                      // All messages of all rows are shown together, and the
                                      // single answer applies to the whole batch.
                                      success = ConfirmContinuationWithWarnings(selected.SelectMany(s => s.ErrorList).ToArray());
                                  });
                // A row is changed only if it has no Error message and, when the user declined, no
                // Warning either. Example: with row A lacking permission, row B with one warning
                // and row C clean, A is always skipped. B and C are changed if the user agrees,
                // and only C otherwise.
                var changeStatusIds = selected.Where(w => !w.ErrorList.Any(a => a.Type == MessageType.Error || (!success && a.Type == MessageType.Warning)));

                foreach (var selection in changeStatusIds)
                {
                    ServerProxyCommon.Instance.ChangeDogovorStatus(selection.Id, newStatus, comment);
                }

                // True when at least one row was sent for change, which tells ChangedStatusAsync
                // to refresh.
                return changeStatusIds.Any();
            }
            return false;
        }

        private void ChangedStatusAsync(DataRowView[] dogovors)
        {
            // Sets the loading flag and runs ChangedStatus on the worker. The completion callback
            // clears the flag and refreshes only when the work ended without error and returned
            // true.
            IsMainDataLoading = true;

            try
            {
                _myBackgroundWorker.UseBackgroundWorker(
                    (o, args) => { args.Result = ChangedStatus(dogovors); },
                    (o, args) =>
                    {
                        IsMainDataLoading = false;
                        if (args.Error == null && (bool)args.Result)
                            RefreshData();
                    }
                

                );
            }
            catch (Exception)
            {
                // A failure while starting the worker clears the flag before rethrowing, so the
                // control does not stay in the loading state.
                IsMainDataLoading = false;
                throw;
            }
        }

        private void btnChangeStatus_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            // Several rows can only come from the master grid in Dogovors mode; in Qualifiers mode
            // the list holds the single detail row.
            var dataRowView = GetSelectedDogovorList();
            if (dataRowView != null && dataRowView.Any())
            {
                ChangedStatusAsync(dataRowView.ToArray());
            }
            else DXMessageBox.Show("Не выбран ни один договор.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private IEnumerable<MyItems> StatusesList
        {
            get
            {
                // Filled on first access from the AllStatus table of AdditionalData, skipping
                // deleted rows; each item pairs Status_Text with Status. While the list stays
                // empty, it is rebuilt on each access.
                if (_statusesList.Count == 0)
                {
                    var dataset = AdditionalData.Data as DataSet;
                    if (dataset?.Tables["AllStatus"].Rows != null)
                    {
                        var results = dataset.Tables["AllStatus"].Rows.Cast<DataRow>()
                                             .Where(dr => !(dr.RowState == DataRowState.Deleted));
                        _statusesList = results.Cast<DataRow>()
                                               .Select(dataRow => new MyItems(dataRow["Status_Text"].ToString()
                                                                            , dataRow["Status"].ToString()))
                                               .ToList();
                    }
                }
                return _statusesList;
            }
        }

        private void btnDeleteDogovor_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            DataRowView dataRowView = GetSelectedDogovorRow();
            if (dataRowView != null)
            {
                string numer = dataRowView.Row.IsNull("Numer") ? string.Empty : dataRowView["Numer"].ToString();
                // Deletion is a status change to DELETED, allowed by a DogovorOn permission named
                // after the upper-cased status plus "-DELETED".
                if (PermissionSet.LocalPermissions["DogovorOn", dataRowView["Status"].ToString().ToUpper() + "-DELETED"])
                {
                    if (DXMessageBox.Show(this, "Вы действительно хотите удалить договор " + (string.IsNullOrEmpty(numer) ? string.Empty : "№" + numer) + "?",
                        "Удаление договора", MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        ServerProxyCommon.Instance.ChangeDogovorStatus(Convert.ToInt32(dataRowView["Dogovor_Id"]), "DELETED", null);
                        RefreshData();
                    }
                }
                else
                {
                    DXMessageBox.Show(this, $"Нельзя удалить договор в статусе \"'{dataRowView["Status_Text"]}'\".",
                        "Ошибка", MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                }
            }
            else
            {
                DXMessageBox.Show("Не выбран ни один договор.", "Ошибка", MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        private void btnCheckError_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            var dataRowView = GetSelectedDogovorList();
            if (dataRowView?.Count > 0)
            {
                // A single row is checked without asking, while larger batches need confirmation.
                // Names are keyed by Dogovor_Id, so a repeated id keeps one entry and is checked
                // once.
                if (dataRowView.Count <= 1 || DXMessageBox.Show($"Вы уверены что хотите проверить {dataRowView.Count} договоров? Это может занять некоторое время.", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    IsMainDataLoading = false;
                    Dictionary<int, string> names = new Dictionary<int, string>();
                    foreach (var row in dataRowView)
                    {
                        names[Convert.ToInt32(row["Dogovor_Id"])] = DogovorName(row); 
                    }
                    _myBackgroundWorker.UseBackgroundWorker((o, args) => {
                        try
                        {
                            // Any exception in the batch becomes a single Error message, so the
                            // result window still opens.
                            args.Result = CheckDogovors(names, string.Empty, false);
                        }
                        catch (Exception ex)
                        {
                            args.Result = new List<ErrorMessage> { new ErrorMessage(ex.Message, MessageType.Error) };
                        }
                    }, (o, args) => {
                        // Runs on completion, and shows "Договор заполнен без ошибок" when the
                        // list has no messages.
                        GeneralMethods.ShowCheckResults(this, args.Result as List<ErrorMessage>, "Договор заполнен без ошибок", "Отчёт");
                        IsMainDataLoading = false;
                    });
                }
            }
        }

        public static List<ErrorMessage> CheckDogovors(Dictionary<int,string> dogovors, string newStatus, bool changeStatus = true)
        {
            // Checks each contract on the server in turn. With one contract the messages are kept
            // as they are; with several, each text is prefixed with the contract name, giving for
            // example "Строка №57: " followed by the message. Comment and type are carried over.
            var errors = new List<ErrorMessage>();

            foreach (var dogovor in dogovors)
            {
                List<ErrorMessage> checkResult = ServerProxyCommon.Instance.CheckDogovor(dogovor.Key, newStatus, changeStatus);
                errors.AddRange(dogovors.Count <= 1 ? checkResult : checkResult.Select(message => new ErrorMessage("Строка №" + dogovor.Value + ": " + message.Text,
                                                                                                                   message.Comment, message.Type)));
            }

            return errors;
        }

        private void btnPreview_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            DataRowView dataRowView = GetSelectedDogovorRow();
            if (dataRowView != null)
            {
                // The preview needs the DogovorPreview report mapping; a null report covers both a
                // missing report and missing rights.
                Velvotra.Common.Report report = ClientReport.List.GetReportByMappingCatalog("DogovorPreview");
                if (report != null)
                {
                    // The report's Dogovor_id parameter receives the selected contract id.
                    report.Parameters["Dogovor_id"].Value = Convert.ToInt32(dataRowView["Dogovor_Id"]);
                    using (var reportViewer = new UniversalReportForm(report))
                    {
                        reportViewer.ShowDialog();
                    }
                }
                else
                {
                    DXMessageBox.Show("Отчет не найден или у вас недостаточно прав для его выполнения.", "Предпросмотр договора", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
            else
            {
                DXMessageBox.Show("Не выбран ни один договор.", "Ошибка", MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        public void ToDogovors()
        {
            // Switches to Dogovors mode without loading a saved layout. The current columns are
            // resynchronised, permissions and filter templates reapplied, the filter panel emptied
            // and per-column templates set again. Selection flags are reset first so no detail row
            // from the old mode remains.
            IsMain = true;
            IsDetail = false;
            SelectedDetailRow = null;
            ClearGrids();
            _type = "Dogovors";
            SetRegistryParameters();
            SynchronizeColumnData();
            ApplyColumnsPremissionsScheme();
            ApplyAutoFilterTemplates();
            stackPanelDropTarget.ClearPanel();
            LoadGridParamsAdditionalActions();
        }

        private void ChangeRegistry(string type)
        {
            // Resets the selection, clears both grids, switches the mode and loads the layout file
            // for it. SetRegistryParameters must run before LoadGridParams so that the right file
            // name is used.
            IsMain = true;
            IsDetail = false;
            SelectedDetailRow = null;
            ClearGrids();
            _type = type;
            SetRegistryParameters();
            LoadGridParams(PARAMETRS_FILE_NAME);
        }

        private void btnChangeRegistry_Click(object sender, RoutedEventArgs e)
        {
            // Toggles between the two modes.
            ChangeRegistry(_type.Equals("Qualifiers") ? "Dogovors" : "Qualifiers");
        }

        private void SetRegistryParameters()
        {
            // Swaps everything that depends on the mode: the detail grid, the server method and
            // column set names, the layout file names and the default filter column.
            if (_type.Equals("Qualifiers"))
            {
                _dgDetailGridControl = dgDogovors;
                _internalDataProviderMethodName = "GetDogovorQualifiersData";
                _synchronizeColumnsParametrName = "ClientOperator_DogovorQualifiers";
                PARAMETRS_FILE_NAME = _parametrsFileNameQualifiers;
                BASE_FILE_NAME = _baseFileNameQualifiers;
                DEFAULT_FILTER_COLUMN_NAME = "qualifierYear";
            }
            else
            {
                _dgDetailGridControl = null;
                _internalDataProviderMethodName = "GetDogovorsWPF";
                _synchronizeColumnsParametrName = "ClientOperator_Dogovors_WPF";
                PARAMETRS_FILE_NAME = _parametrsFileNameDogovors;
                BASE_FILE_NAME = _baseFileNameDogovors;
                DEFAULT_FILTER_COLUMN_NAME = "Date";
            }
            // Summaries are rebuilt and the data provider is pointed at the new method. Bindings
            // on ShowDetailButtons and ChangeRegistryButtonName are then notified so the toolbar
            // updates.
            FormTotalSummary();
            InternalDataProvider.MethodName = InternalDataProviderMethodName;
            OnPropertyChanged("ShowDetailButtons");
            OnPropertyChanged("ChangeRegistryButtonName");
        }

        public bool CheckPlanPosBeforeDogovorCreation(String planPosIds)
        {
            // The server check for the given plan positions is shown to the user. The result says
            // whether to continue with creation.
            return GeneralMethods.ShowCheckResultsAndAsk(this, ServerProxyCommon.Instance.CheckPlanPosBeforeDogovorCreation(planPosIds),
                            planPosIds, "Невозможно создать договор.", "Некоторые данные внесены некорректно, продолжить?", false);
        }

        /// <summary>
        /// Устанавливает параметры кнопок. Вызывается при изменении режима выбора строк.
        /// </summary>
        private void ManySelectedCase()
        {
            // ApplyColumnsPremissionsScheme reads the selection counts, so calling it here keeps
            // button states in step with the grid.
            ApplyColumnsPremissionsScheme();
        }

        /// <summary>
        /// Выбранная строка из грида договоров
        /// </summary>
        /// <returns>Если строка договорная вернет DataRowView иначе null</returns>
        public DataRowView GetSelectedDogovorRow()
        {
            // In Qualifiers mode contracts live in the detail grid, so SelectedDetailRow is used;
            // in Dogovors mode the last selected master row is used. A row without a non-null
            // Dogovor_Id, such as a plan row, yields null.
            DataRowView dataRowView = (_isQualifiers) ? SelectedDetailRow as DataRowView : GetLastSelectedItem();
            return dataRowView != null && dataRowView.Row.Table.Columns.Contains("Dogovor_Id") && !dataRowView.Row.IsNull("Dogovor_Id") ? dataRowView : null;
        }

        /// <summary>
        /// Список выбранных строк из грида договоров
        /// </summary>
        /// <returns>Если строка договорная вернет DataRowView иначе null</returns>
        private List<DataRowView> GetSelectedDogovorList()
        {
            // In Dogovors mode the list holds every selected master row, provided the last
            // selected row is a contract; otherwise the result is null.
            var dataRowView = _isQualifiers ? SelectedDetailRow as DataRowView : GetLastSelectedItem();
            return (dataRowView != null && dataRowView.Row.Table.Columns.Contains("Dogovor_Id") && !dataRowView.Row.IsNull("Dogovor_Id"))
                ? _isQualifiers ? new List<DataRowView>{dataRowView} : dgMain.SelectedItems?.Cast<DataRowView>().ToList() 
                : null;
        }

        /// <summary>
        /// Выбранная строка из грида, хранящего план-график
        /// </summary>
        /// <returns>Если строка из плана-графика вернет DataRowView иначе null</returns>
        private DataRowView GetSelectedPlanRow()
        {
            // Only a detail row in Qualifiers mode with a non-null PlanPosId counts as a plan row.
            DataRowView dataRowView = null;
            if (_isQualifiers && IsDetail)
                dataRowView = SelectedDetailRow as DataRowView;
            if (dataRowView != null && (!dataRowView.Row.Table.Columns.Contains("PlanPosId") || dataRowView.Row.IsNull("PlanPosId")))
                dataRowView = null;
            return dataRowView;
        }

        /// <summary>
        /// Выбранная строка из грида групп
        /// </summary>
        /// <returns>Если строка групповая вернет DataRowView иначе null</returns>
        private DataRowView GetSelectedQualifierRow()
        {
            // A qualifier group row exists only in Qualifiers mode with the master grid focused.
            return _isQualifiers && IsMain ? GetLastSelectedItem() : null;
        }

        private void DgDogovors_OnSelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            // A detail selection moves focus to the detail grid and records the row that the
            // GetSelected… helpers read.
            IsDetail = true;
            IsMain = false;
            SelectedDetailRow = e.NewItem;
        }

        private void dgDogovorQualifiers_OnSelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            // Selecting in the master grid makes it the target of row actions again;
            // SelectedDetailRow keeps its last value.
            IsDetail = false;
            IsMain = true;
        }

        private void DgDogovorQualifiers_OnMasterRowExpanded(object sender, RowEventArgs e)
        {
            // Expanding or collapsing a master row also moves the IsMain and IsDetail flags.
            IsDetail = true;
            IsMain = false;
        }

        private void DgDogovorQualifiers_OnMasterRowCollapsed(object sender, RowEventArgs e)
        {
            IsDetail = false;
            IsMain = true;
        }

        private void DgDogovors_OnCustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            // Keeps plan rows and contract rows of the detail grid apart. Rows are compared first
            // by IsPlan, with null counting as 0, and only equal IsPlan values fall through to
            // comparing cell values, with DBNull treated as null. In ascending order a plan row
            // (1) against a contract row (0) yields 0 - 1 = -1; in descending order the sign
            // flips.
            int rowHandle1Value = 0;
            int rowHandle2Value = 0;

            if (e.Source != null)
            {
                DataRowView rowData;
                rowData = e.Source.GetRow(e.ListSourceRowIndex1) as DataRowView;
                if (rowData != null)
                    rowHandle1Value = rowData.Row.IsNull("IsPlan") ? 0 : Convert.ToInt32(rowData["IsPlan"]);
                rowData = e.Source.GetRow(e.ListSourceRowIndex2) as DataRowView;
                if (rowData != null)
                    rowHandle2Value = rowData.Row.IsNull("IsPlan") ? 0 : Convert.ToInt32(rowData["IsPlan"]);
            }

            if (rowHandle2Value != rowHandle1Value)
                e.Result = e.SortOrder == ColumnSortOrder.Ascending ? rowHandle2Value - rowHandle1Value : rowHandle1Value - rowHandle2Value;
            else
                e.Result = Comparer.Default.Compare(e.Value1 == DBNull.Value ? null : e.Value1, e.Value2 == DBNull.Value ? null : e.Value2);

            // Marks the comparison as done here so the grid does not apply its own.
            e.Handled = true;
        }

        private void SaveExpandedRowId()
        {
            // Walks the visible rows and records the trimmed UniqueColumn value of each expanded
            // master row; blank ids are skipped.
            if (dgMain != null && !String.IsNullOrEmpty(UniqueColumnName))
            {
                for (int rowHandle = 0; rowHandle < dgMain.VisibleRowCount; rowHandle++)
                {
                    if (dgMain.IsMasterRowExpanded(rowHandle,null) && dgMain.IsValidRowHandle(rowHandle))
                    {
                        string rowId = dgMain.GetCellValue(rowHandle, UniqueColumnName) as string;
                        if (!string.IsNullOrWhiteSpace(rowId))
                        {
                            _expandedRowIds.AddLast(rowId.Trim());
                        }
                    }
                }
            }
        }

        private void ExpandeRow()
        {
            // Expands each visible row whose id was recorded, provided the table has
            // planDogovorCount and that count is null or above zero. Rows known to have no detail
            // stay collapsed.
            if (dgMain != null && !String.IsNullOrEmpty(UniqueColumnName))
            {
                var expandedRowIds = new List<string>();
                for (int rowHandle = 0; rowHandle < dgMain.VisibleRowCount; rowHandle++)
                {
                    if (dgMain.IsValidRowHandle(rowHandle))
                    {
                        var dataRowView = dgMain.GetRow(rowHandle) as DataRowView;
                        if (dataRowView != null)
                        {
                            string rowId = dataRowView[UniqueColumnName] as string;
                            if (_expandedRowIds.Contains(rowId) && dataRowView.Row.Table.Columns.Contains("planDogovorCount"))
                            {
                                if (dataRowView.Row.IsNull("planDogovorCount") || (Convert.ToInt32(dataRowView["planDogovorCount"]) > 0))
                                {
                                    dgMain.SetMasterRowExpanded(rowHandle,true,null);
                                    expandedRowIds.Add(rowId);
                                }
                            }
                        }
                    }
                }
            }
        }

        public override void RefreshData()
        {
            // Expanded rows must be recorded before the base reload replaces the data source.
            SaveExpandedRowId();
            base.RefreshData();
        }

        protected override void dgMain_ItemsSourceChanged(object sender, ItemsSourceChangedEventArgs e)
        {
            // Expansion is restored after the base handling and only in Qualifiers mode. The saved
            // ids are then cleared so they apply to a single reload.
            base.dgMain_ItemsSourceChanged(sender,e);
            if (_isQualifiers)
            {
                ExpandeRow();
                _expandedRowIds.Clear();
            }
        }

        private void btnImport1c_Click(object sender, RoutedEventArgs e)
        {
            // The chosen file goes to the worker as its argument. The loading flag and the
            // disabled button prevent a second import until GetDataFromXmlCompleted runs.
            CommonOpenFileDialog dlg = new CommonOpenFileDialog();
            dlg.Filter = "xml files (*.xml)|*.xml";
            dlg.RestoreDirectory = true;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                IsDataLoading = true;
                btnImport1c.IsEnabled = false;
                _myBackgroundWorker.UseBackgroundWorker(GetDataFromXml, GetDataFromXmlCompleted, new object[] { dlg.FileName });
            }
        }

        private void GetDataFromXml(object sender, DoWorkEventArgs args)
        {
            // Runs on the worker; the text returned by the import becomes the worker result.
            object[] arguments = args.Argument as object[];
            if (arguments != null)
            {
                string filename = arguments[0].ToString();
                Velvotra.Client.Operator.Integration1с.Integration1c integration = new Velvotra.Client.Operator.Integration1с.Integration1c();
                args.Result = integration.import1c(this, filename);
            }
        }

        private void GetDataFromXmlCompleted(object sender, RunWorkerCompletedEventArgs args)
        {
            // Success is reported only when no error occurred and the result text is not blank. On
            // failure, the error message, if any, is appended.
            IsDataLoading = false;
            btnImport1c.IsEnabled = true;
            if (args.Error == null && !String.IsNullOrWhiteSpace(args.Result?.ToString()))
            {
                DXMessageBox.Show("Данные 1с успешно загружены!\r\n" + args.Result, "Загрузка данных 1с", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else
            {
                DXMessageBox.Show("Данные 1с не были загружены! " + (!String.IsNullOrWhiteSpace(args.Error?.Message) ? args.Error.Message : String.Empty), "Загрузка данных 1с", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        private void btnExport1c_Click(object sender, RoutedEventArgs e)
        {
            // Opens the export window modally, passing this control as its argument.
            ExportContracts wnd = new ExportContracts(this);
            wnd.ShowDialog();
        }

        #region Подписи договоров

        private void btnSign_Click(object sender, RoutedEventArgs e)
        {
            // Signing needs a DogovorSign permission named after the status plus "-Sign". It then
            // goes through a server pre-check, a CryptoPro container choice, a server check of the
            // certificate's validity period, rendering the DogovorSign report as MHTML, a detached
            // signature over that body, and an upload of certificate, body and signature.
            DataRowView row = GetSelectedDogovorRow();
            if (row != null)
            {
                if (PermissionSet.LocalPermissions["DogovorSign", row["Status"].ToString() + "-Sign"])
                {
                    int dogovorId = Convert.ToInt32(row["Dogovor_Id"]);
                    var messages = ServerProxyCommon.Instance.CheckDogovorBeforeSign(dogovorId);
                    // A null pre-check result counts as an error. Warnings alone are shown but
                    // still allow signing.
                    var hasErrors = messages == null;
                    if (messages != null)
                    {
                        if (messages.Count > 0)
                        {
                            //Отобразить ошибки и предупреждения
                            GeneralMethods.ShowCheckResults(messages);
                            //Если есть ошибки отменить подпись
                            if (messages.Any(x => x.Type == MessageType.Error))
                                hasErrors = true;
                        }
                    }
                    if (!hasErrors)
                    {
                        // Nothing further happens when no container is returned.
                        string container = CryptoProProvider.ShowSelectContainerDialog();
                        if (container != null)
                        {
                            X509Certificate2 cert = CryptoProProvider.GetCertificateFromContainer(container, false);
                            if (ServerProxyCommon.Instance.SatisfyCertificateTimeAction(cert.NotBefore, cert.NotAfter))
                            {
                                Report report = ClientReport.List.GetReportByMappingCatalog("DogovorSign");
                                if (report != null)
                                {
                                    //Установка параметра
                                    ClientReport reportOps = new ClientReport(report);
                                    // The report's first parameter receives the contract id.
                                    reportOps.Parameters[0].Value = dogovorId;

                                    ReportRenderResult data = reportOps.Render("MHTML");

                                    // The signature is detached, so the rendered body is sent to
                                    // the server alongside it.
                                    byte[] signData = CryptoProProvider.CreateDetachedMessageSignature(data.ReportBody, cert);

                                    // A blank string from the server means success; any other text
                                    // is shown as the error.
                                    string addSignResult = ServerProxyCommon.Instance.AddDogovorSign(dogovorId, cert.RawData, data.ReportBody, signData);
                                    if (!string.IsNullOrWhiteSpace(addSignResult))
                                        DXMessageBox.Show(string.Format("Ошибка при подписании договора. {0}", addSignResult), "Подпись договора", MessageBoxButton.OK, MessageBoxImage.Error);
                                    else
                                    {
                                        DXMessageBox.Show("Договор успешно подписан.", "Подпись договора", MessageBoxButton.OK, MessageBoxImage.Information);
                                    }
                                }
                                else
                                    DXMessageBox.Show(string.Format(@"Подпись договора завершилось неудачей. Отчет не найден или у вас недостаточно прав для его выполнения."), "Подпись договора", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            else
                            {
                                DXMessageBox.Show(string.Format("Подпись договора завершилось неудачей. Время действия сертификата уже кончилось, или ещё не наступило."), "Подпись договора", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                    }
                }
                else
                    DXMessageBox.Show("Недостаточно прав для подписи договора в статусе " + row["Status_Text"].ToString(), "Подпись договора", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnCertificate_Click(object sender, RoutedEventArgs e)
        {
            DataRowView row = GetSelectedDogovorRow();
            if (row != null)
            {
                // Numer is passed as the title number, or an empty string when the table lacks the
                // column.
                var number = row.Row.Table.Columns.Contains("Numer") ? row["Numer"] as string : String.Empty;
                Wnd_SignsListManager wnd = new Wnd_SignsListManager(Convert.ToInt32(row["Dogovor_Id"]), number, SignsListMode.Dogovors);
                wnd.ShowDialog();
            }
        }

        private void btnDetachSignature_Click(object sender, RoutedEventArgs e)
        {
            DataRowView row = GetSelectedDogovorRow();
            if (row != null)
            {
                // The status permission is checked after the user confirms. A false result from
                // the server is reported as the user's signature being absent.
                if (DXMessageBox.Show(this, "Вы действительно хотите снять свою подпись с договора?", "Снятие подписи с договора", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    if (PermissionSet.LocalPermissions["DogovorDetachSign", row["Status"].ToString() + "-DetachSign"])
                    {
                        if (ServerProxyCommon.Instance.DetachDogovorSign(Convert.ToInt32(row["Dogovor_Id"])))
                        {
                            DXMessageBox.Show(this, "Подпись успешно снята.", "Снятие подписи с договора", MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                            RefreshData();
                        }
                        else
                            DXMessageBox.Show("На договоре отсутствует ваша подпись.", "Снятие подписи с договора", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else
                        DXMessageBox.Show("Недостаточно прав для снятия подписи с договора в статусе " + row["Status_Text"].ToString(), "Снятие подписи с договора", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void btnDetachAllSignature_Click(object sender, RoutedEventArgs e)
        {
            // Unlike detaching one's own signature, no status permission is checked here, and a
            // false server result shows no message.
            DataRowView row = GetSelectedDogovorRow();
            if (row != null)
            {
                if (DXMessageBox.Show(this, "Вы действительно хотите снять все подписи с договора?", "Снятие подписи с договора", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    if (ServerProxyCommon.Instance.DetachALLDogovorSigns(Convert.ToInt32(row["Dogovor_Id"])))
                    {
                        DXMessageBox.Show(this, "Подписи успешно сняты.", "Снятие подписи с договора", MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                        RefreshData();
                    }
                }
            }
        }

        #endregion

        public bool AllowCreateTicket
        {
            get
            {
                // Drives both ticket buttons through ApplyColumnsPremissionsScheme.
                return Parameters.Instance["UseHelpDesk"];
            }
        }

        private void btnCreateTicket_Click(object sender, RoutedEventArgs e)
        {
            // Each selected contract becomes a TicketEntity with its Dogovor_Id and its
            // DogovorName label. Subscribers of DogovorTicketClick receive the whole list.
            var dataRowView = GetSelectedDogovorList();
            if (dataRowView?.Any() == true)
            {
                var ids = dataRowView.Select(x => new TicketEntity(Convert.ToInt32(x["Dogovor_Id"]), 4, DogovorName(x)))
                                     .ToList();
                OnDogovorTicketClick(this, new TicketEntityEventArgs(ids));
            }
            else
                DXMessageBox.Show("Не выбран ни один договор.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        public event EventHandler CompetitionLinkCellClick;
        protected virtual void OnCompetitionLinkCellClick(object sender, CellClickEventArgs e)
        {
            EventHandler handler = CompetitionLinkCellClick;
            if (handler != null) handler(sender, e);
        }
        private void CompetitionCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Uses the master grid's SelectedItem and passes its CompetitionLink value as a
            // CompCode filter.
            DataRowView selectedItem = dgMain.SelectedItem as DataRowView;
            if (selectedItem != null)
            {
                OnCompetitionLinkCellClick(this, new CellClickEventArgs
                {
                    Source = this,
                    FilterData = new FilterData { FieldName = "CompCode", TextValue = selectedItem["CompetitionLink"].ToString() }
                });
            }
        }

        public event EventHandler OrderLinkCellClick;
        protected virtual void OnOrderLinkCellClick(object sender, CellClickEventArgs e)
        {
            EventHandler handler = OrderLinkCellClick;
            if (handler != null) handler(sender, e);
        }
        private void OrderCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Uses the master grid's SelectedItem and passes its Order_Id as the filter value.
            DataRowView selectedItem = dgMain.SelectedItem as DataRowView;
            if (selectedItem != null)
            {
                OnOrderLinkCellClick(this, new CellClickEventArgs
                {
                    Source = this,
                    FilterData = new FilterData { FieldName = "Order_Id", TextValue = selectedItem["Order_Id"].ToString() }
                });
            }
        }
    }
}
