/*
 * Shows a DevExpress grid of plan-row templates in one of two modes: cooperative competition or
 * standard, chosen by the constructor flag. The flag fixes the server method names, the permission
 * object name, the settings keys and the module name that every later step uses. The base
 * CustomUserControl loads the grid through the overridden properties, and a separate asynchronous
 * ObjectDataProvider supplies extra data such as the owners table. Toolbar and menu handlers act
 * on the selected rows, keyed by the "CoopCompTemplate_Id" column. They add, edit, copy, delete,
 * change status, show history and preview, and create plan, purchase-plan, preliminary-order or
 * order records from a template, with server checks the user may confirm past warnings. Link cells
 * raise public events that carry a filter on the template id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Data;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Grid;
using Velvotra.Client.Operator.WPF.CustomerNotifications;
using Velvotra.Client.Operator.WPF.Orders;
using Velvotra.Client.Operator.WPF.Planning;
using Velvotra.Client.Operator.WPF.PurchasePlan;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.PreliminaryOrders;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Config;
using Velvotra.DataSets;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Messages.Entities.PreliminaryOrders;
using Velvotra.Security;

namespace Velvotra.Client.Operator.WPF.CoopCompTemplate
{
    /// <summary>
    /// Логика взаимодействия для UC_CoopCompTemplates.xaml
    /// </summary>
    public partial class UC_CoopCompTemplates : CustomUserControl, ITools
    {
        #region Gridparams

        /// <summary>
        /// These overrides hand the XAML-named controls to the base class, which drives loading,
        /// layout, filtering and paging through them; they return null until InitializeComponent
        /// has run.
        /// </summary>
        public override GridControl dgMain { get { return dgCoopCompTemplates; } }
        public override StackPanelDropTarget stackPanelDropTarget { get { return (StackPanelDropTarget)spdtFilterPanel; } }
        public override DevExpress.Xpf.Docking.DockLayoutManager dockLM { get { return dockLayoutManager; } }
        public override DevExpress.Xpf.Bars.BarManager bm { get { return barManager; } }
        public override UC_PageCounter pageCounter { get { return PageCounter; } }
        public override DevExpress.Xpf.Docking.LayoutPanel FiltersPanel { get { return lpFilters; } }
        public override DevExpress.Xpf.Docking.LayoutPanel ControlInspectorPanel { get { return lpControlInspector; } }
        public override DevExpress.Xpf.Bars.Bar ToolbarPanel { get { return tbToolbar; } }
        /// <summary>
        /// Returns the mode-specific server method name set by SetCooperativeCompetitonType in the
        /// constructor body; before that call it is null.
        /// </summary>
        protected override string InternalDataProviderMethodName { get { return _internalDataProviderMethodName; } }
        /// <summary>
        /// Returns the mode-specific key for column synchronisation, either
        /// "ClientOperator_CoopCompTemplates" or "ClientOperator_StandardTemplates", depending on
        /// the constructor flag.
        /// </summary>
        protected override string synchronizeColumnsParametrName { get { return _synchronizeColumnsParametrName; } }
        /// <summary>
        /// The key column that the base class uses to tell rows apart; every handler here reads the
        /// same column to get the template id.
        /// </summary>
        protected override string UniqueColumnName { get { return "CoopCompTemplate_Id"; } }
        #endregion
        public override AsyncObjectDataProvider InternalDataProvider
        {
            // The "as" cast yields null if the "GridData" resource is missing or of another type,
            // so this is only usable after InitializeComponent has loaded the resources.
            get { return Resources["GridData"] as AsyncObjectDataProvider; }
        }
        /// <summary>
        /// Set by SetCooperativeCompetitonType and used as the MethodName of AdditionalData; the
        /// public auto-property below neither reads nor writes this field.
        /// </summary>
        private string _additionalDataProviderMethodName;

        public string AdditionalDataProviderMethodName { get; set; }

        private string _internalDataProviderMethodName;
        private string _synchronizeColumnsParametrName;
        /// <summary>
        /// Name of the status-code column; DeleteTemplate and ChangeStatus build permission keys
        /// from it, and the filter mapping reads it.
        /// </summary>
        private readonly string _statusFieldName;
        /// <summary>
        /// Name of the column with the status display text, used only in the delete error message.
        /// </summary>
        private readonly string _statusTextFieldName;
        /// <summary>
        /// Read from Parameters on every access, so a changed setting takes effect the next time
        /// TemplateName runs.
        /// </summary>
        private static bool _useReestrNumber
        {
            get { return Parameters.Instance["UseReestrNumberInTemplate"]; }
        }

        private string _templateTypeName;
        private string _defaultFilterColumn;
        private string _moduleName;

        /// <summary>
        /// Becomes the DataContext in the constructor; PrepareAndGetUsersList casts DataContext
        /// back to ObjectDataProvider and reads its Data as a DataSet.
        /// </summary>
        public ObjectDataProvider AdditionalData { get; set; }
        /// <summary>
        /// Used only in ShowOrder, as the factory for a new order row.
        /// </summary>
        private readonly OrderDS _orderDS = new OrderDS();
        private bool _accessOwnerChange;
        private bool _isCooperativeCompetiton;
        /// <summary>
        /// Shared by ChangeStatus and btnCreateOrder_Click; each passes a work delegate and a
        /// completion delegate to it.
        /// </summary>
        protected MyBackgroundWorker _bwCheck = new MyBackgroundWorker();

        /// <summary>
        /// Each read rebuilds the table through PrepareAndGetUsersList, which also replaces the
        /// "User" table in the additional data set.
        /// </summary>
        public DataTable OwnersTable
        {
            get { return PrepareAndGetUsersList(); }
        }

        /// <summary>
        /// The order matters here. The mode fields must be set before the default filter column key
        /// and the additional data method name are read. DataContext is assigned before
        /// InitializeComponent so XAML bindings see AdditionalData. The grid handlers are added
        /// after InitializeComponent because dgMain is null until then.
        /// </summary>
        public UC_CoopCompTemplates(bool isCooperativeCompetiton)
            : base(isCooperativeCompetiton ? "CoopCompTemplates" : "StandardTemplates")
        {
            _isCooperativeCompetiton = isCooperativeCompetiton;
            _statusFieldName = "CoopCompTemplate_Status";
            _statusTextFieldName = "CoopCompTemplate_Status_Text";
            SetCooperativeCompetitonType();

            // _defaultFilterColumn holds a settings key, not a column name; the column name is the
            // value stored under that key.
            DEFAULT_FILTER_COLUMN_NAME = Parameters.Instance.GetValue(_defaultFilterColumn);

            // Asynchronous, so Data stays empty until SqlDataProvider finishes the call named by
            // the mode, and DataChanged signals the result.
            AdditionalData = new ObjectDataProvider
            {
                MethodName = _additionalDataProviderMethodName,
                IsAsynchronous = true,
                ObjectType = typeof(SqlDataProvider)
            };
            AdditionalData.DataChanged += AdditionalData_DataChanged;

            DataContext = AdditionalData;

            InitializeComponent();
            // Raised after InitializeComponent so bindings created by XAML re-read
            // FilterDictionary.
            OnPropertyChanged("FilterDictionary");

            // These two handlers take part when DevExpress serialises and restores the grid
            // layout, deciding which collection items are saved and creating items on load.
            dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.ShouldSerializeCollectionItemEvent, new DevExpress.Xpf.Core.Serialization.XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.CreateCollectionItemEvent, new DevExpress.Xpf.Core.Serialization.XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));

            // When a value in the filter drop panel changes, the grid's auto-filter row is
            // refreshed to match it.
            stackPanelDropTarget.ValueUpdated += delegate { RefreshAutoFilterRowValues(); };

            // Attaches help topic keys to the filter panel, the configuration panel, the work area
            // and the grid.
            VelvotraHelpProvider.AddHelpProvider(lpFilters, "DevExPanelFilter");
            VelvotraHelpProvider.AddHelpProvider(lpControlInspector, "DevExPanelConfig");
            VelvotraHelpProvider.AddHelpProvider(dpWorkArea, "ReestrCommon");
            VelvotraHelpProvider.AddHelpProvider(dgCoopCompTemplates, "ReestrSearch");
        }

        /// <summary>
        /// Both branches assign the same six fields, so every later step sees a complete
        /// mode-specific set of names whichever flag was passed.
        /// </summary>
        private void SetCooperativeCompetitonType()
        {
            if (_isCooperativeCompetiton)
            {
                _internalDataProviderMethodName = "GetCoopCompTemplates";
                _synchronizeColumnsParametrName = "ClientOperator_CoopCompTemplates";
                _templateTypeName = "CoopCompTemplate";
                _defaultFilterColumn = "DefaultFilterColumnCoopCompTemplates";
                _moduleName = "CoopCompTemplates";
                _additionalDataProviderMethodName = "GetCoopCompTemplatesAdditionalData";
            }
            else
            {
                _internalDataProviderMethodName = "GetStandardTemplates";
                _synchronizeColumnsParametrName = "ClientOperator_StandardTemplates";
                _templateTypeName = "StandardTemplate";
                _defaultFilterColumn = "DefaultFilterColumnStandardTemplates";
                _moduleName = "StandardTemplates";
                _additionalDataProviderMethodName = "GetStandardTemplatesAdditionalData";
            }
        }

        /// <summary>
        /// The five cell-click events below follow one pattern: each On method returns true so it
        /// fits the Func&lt;object, CellClickEventArgs, bool&gt; that AddMainFilter expects. It
        /// raises its event only when a handler is attached.
        /// </summary>
        public event EventHandler CoopCompTemplatePlanCellClick;

        protected virtual bool OnCoopCompTemplatePlanCellClick(object sender, CellClickEventArgs e)
        {
            if (CoopCompTemplatePlanCellClick != null)
            {
                CoopCompTemplatePlanCellClick(sender, e);
            }
            return true;
        }

        public event EventHandler CoopCompTemplateOrderCellClick;

        protected virtual bool OnCoopCompTemplateOrderCellClick(object sender, CellClickEventArgs e)
        {
            if (CoopCompTemplateOrderCellClick != null)
            {
                CoopCompTemplateOrderCellClick(sender, e);
            }
            return true;
        }

        public event EventHandler CoopCompTemplatePreliminaryOrderCellClick;

        protected virtual bool OnCoopCompTemplatePreliminaryOrderCellClick(object sender, CellClickEventArgs e)
        {
            if (CoopCompTemplatePreliminaryOrderCellClick != null)
            {
                CoopCompTemplatePreliminaryOrderCellClick(sender, e);
            }
            return true;
        }

        public event EventHandler CoopCompTemplatePurchasePlanCellClick;

        protected virtual bool OnCoopCompTemplatePurchasePlanCellClick(object sender, CellClickEventArgs e)
        {
            if (CoopCompTemplatePurchasePlanCellClick != null)
            {
                CoopCompTemplatePurchasePlanCellClick(sender, e);
            }
            return true;
        }

        public event EventHandler CoopCompTemplateCustomerNotificationCellClick;

        protected virtual bool OnCoopCompTemplateCustomerNotificationCellClick(object sender, CellClickEventArgs e)
        {
            if (CoopCompTemplateCustomerNotificationCellClick != null)
            {
                CoopCompTemplateCustomerNotificationCellClick(sender, e);
            }
            return true;
        }

        private void dgMain_CustomSummary(object sender, CustomSummaryEventArgs e)
        {
        }
        #region TemplateList
        /// <summary>
        /// Cache for StatusesList, filled on first read and never cleared here.
        /// </summary>
        private List<ObjectStatus> _statusesList = new List<ObjectStatus>();

        public List<ObjectStatus> StatusesList
        {
            get
            {
                // The cache is keyed on an empty list. If the server returns nothing, or only
                // "deleted", the list stays empty and the server is queried again on the next
                // read.
                if (_statusesList.Count==0)
                {
                    List<ObjectStatus> statusesObjects = new List<ObjectStatus>();
                    if (_isCooperativeCompetiton)
                    {
                        // The agency id is passed as null when no authorised agency is selected.
                        statusesObjects = ServerProxyCommon.Instance.GetCoopCompTemplateStatuses(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
                    }
                    else
                    {
                        statusesObjects = ServerProxyCommon.Instance.GetStandardTemplateStatuses(GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
                    }
                    // "deleted" is removed case-insensitively, so the change-status dialog never
                    // offers it; deletion goes through DeleteTemplate instead.
                    _statusesList.AddRange(statusesObjects.Where(x => !string.Equals(x.Status, "deleted", StringComparison.CurrentCultureIgnoreCase)));
                }
                return _statusesList;
            }
        }

        /// <summary>
        /// Runs after the saved grid parameters are loaded. It puts back the saved filter items for
        /// columns that still exist, then swaps in clickable link templates for the link columns
        /// the user has permission to open.
        /// </summary>
        protected override void LoadGridParamsAdditionalActions()
        {
            if (FiltersItems != null)
            {
                foreach (string filterItem in FiltersItems)
                {
                    if (dgMain.Columns[filterItem] != null)
                    {
                        stackPanelDropTarget.AddFilterItem(dgMain.Columns[filterItem]);
                    }
                }
            }

            // Either planning permission is enough to make the plan link clickable.
            if (PermissionSet.LocalPermissions["Planning", "UsePlanningDirectory"] ||
                PermissionSet.LocalPermissions["Planning", "UsePlan"])
            {
                if (dgMain.Columns["PlanPosLink"] != null)
                {
                    dgMain.Columns["PlanPosLink"].CellTemplate = dgMain.Resources["PlanCellTemplate"] as DataTemplate;
                }
            }

            if (PermissionSet.LocalPermissions["PurchasePlan", "UsePurchasePlan"])
            {
                if (dgMain.Columns["PurchasePlanLink"] != null)
                {
                    dgMain.Columns["PurchasePlanLink"].CellTemplate = dgMain.Resources["PurchasePlanCellTemplate"] as DataTemplate;
                }
            }

            if (PermissionSet.LocalPermissions["Order", "UseOrdersDirectoryWPF"])
            {
                if (dgMain.Columns["OrderLink"] != null)
                {
                    dgMain.Columns["OrderLink"].CellTemplate = dgMain.Resources["OrderCellTemplate"] as DataTemplate;
                }
            }

            if (PermissionSet.LocalPermissions["CustomerNotifications", "UseCustomerNotifications"])
            {
                if (dgMain.Columns["CustomerNotificationLink"] != null)
                {
                    dgMain.Columns["CustomerNotificationLink"].CellTemplate = dgMain.Resources["CustomerNotificationCellTemplate"] as DataTemplate;
                }
            }

            if (PermissionSet.LocalPermissions["PreliminaryOrder", "UsePreliminaryOrder"])
            {
                if (dgMain.Columns["PreliminaryOrderLink"] != null)
                {
                    dgMain.Columns["PreliminaryOrderLink"].CellTemplate = dgMain.Resources["PreliminaryOrderCellTemplate"] as DataTemplate;
                }
            }
        }

        /// <summary>
        /// Column metadata must be present before the base templates are applied; the Tag values
        /// then choose the filter editor kind per column, for example an auto-complete box for
        /// customer names and a checkbox list for ids.
        /// </summary>
        protected override void ApplyAutoFilterTemplates()
        {
            if (ColumnsDataDB != null && ColumnsDataDB.Length > 0)
            {
                base.ApplyAutoFilterTemplates();
            }

            // Each Tag is set only when its column exists in the current layout, so hidden or
            // missing columns are skipped.
            if (ColumnsDataDB != null && ColumnsDataDB.Length > 0)
            {
                base.ApplyAutoFilterTemplates();

                if (dgMain.Columns["Cust_Name"] != null)
                {
                    dgMain.Columns["Cust_Name"].Tag = FilterControlType.AutoCompleteTextBox;
                }

                if (dgMain.Columns["okvedCode"] != null)
                {
                    dgMain.Columns["okvedCode"].Tag = FilterControlType.AutoCompleteTextBox;
                }

                if (dgMain.Columns["okpdCode"] != null)
                {
                    dgMain.Columns["okpdCode"].Tag = FilterControlType.AutoCompleteTextBox;
                }
                if (dgMain.Columns["CoopCompTemplate_Id"] != null)
                {
                    dgMain.Columns["CoopCompTemplate_Id"].Tag = FilterControlType.CheckBoxList;
                }
                if (dgMain.Columns["CompetitionGroupName"] != null)
                {
                    dgMain.Columns["CompetitionGroupName"].Tag = FilterControlType.AutoCompleteTextBox;
                }
            }

            // The MNN text style is applied only when the "ManualMnnTextColor" setting has a
            // non-empty value.
            if (!String.IsNullOrEmpty(Parameters.Instance.GetValue("ManualMnnTextColor")))
            {
                if (dgMain.Columns["MnnAllText"] != null)
                {
                    dgMain.Columns["MnnAllText"].CellStyle = Resources["mnnTextStyle"] as Style;
                }
            }

            // Row multi-select is what lets DeleteTemplate and ChangeStatus act on several
            // templates at once.
            dgMain.SelectionMode = MultiSelectMode.Row;
        }

        /// <summary>
        /// Button visibility comes from permissions on the mode's object name, "CoopCompTemplate"
        /// or "StandardTemplate". Preliminary orders are hidden in cooperative mode. Creating from
        /// preliminary needs is checked against "CoopCompTemplate" in both modes.
        /// </summary>
        protected override void ApplyColumnsPremissionsScheme()
        {
            btnAddTemplate.SetVisible(PermissionSet.LocalPermissions[_templateTypeName, "Add"]);
            btnCopyTemplate.SetVisible(PermissionSet.LocalPermissions[_templateTypeName, "Add"]);
            btnEditTemplate.SetVisible(PermissionSet.LocalPermissions[_templateTypeName, "Edit"]);
            btnChangeStatus.SetVisible(PermissionSet.LocalPermissions[_templateTypeName, "ChangeStatus"]);
            btnDeleteTemplate.SetVisible(PermissionSet.LocalPermissions[_templateTypeName, "Delete"]);
            btnHistory.SetVisible(PermissionSet.LocalPermissions[_templateTypeName, "ViewHistory"]);
            btnCreatePlanPos.SetVisible(PermissionSet.LocalPermissions[_templateTypeName, "CreatePlanPos"]);
            btnCreateOrder.SetVisible(PermissionSet.LocalPermissions[_templateTypeName, "CreateOrder"]);
            btnCreatePurchasePlanPos.SetVisible(PermissionSet.LocalPermissions[_templateTypeName, "CreatePurchasePlanPos"]);
            btnCreatePreliminaryOrder.SetVisible(PermissionSet.LocalPermissions[_templateTypeName, "CreatePreliminaryOrder"] && !_isCooperativeCompetiton);
            btnReadOnlyFields.SetVisible(AllowEditReadOnlyFields);
            btnCreateFromPrelim.SetVisible(PermissionSet.LocalPermissions["CoopCompTemplate", "AllowCreateFromPrelimNeeds"]);
        }

        /// <summary>
        /// When a filter is taken from the focused cell, display columns are mapped to their id
        /// columns so the filter compares ids, not text. For example, a focused "Cust_Name" cell
        /// puts that row's "Cust_Id" into ComboBoxValues. The field name is lower-cased first, so
        /// matching ignores case, and columns not listed leave filterData unchanged.
        /// </summary>
        protected override void SetFilterItemDataFromCellValue(FilterData filterData)
        {
            if (!String.IsNullOrEmpty(dgMain.CurrentColumn.FieldName))
            {
                string cellField = dgMain.CurrentColumn.FieldName.ToLower();
                switch (cellField)
                {
                    case "cust_name":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Cust_Id").ToString();
                        break;
                    case "ownername":
                        // For the owner column the value is the name itself, not an id.
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("OwnerName").ToString();
                        break;
                    case "competition_type_text":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Competition_Type").ToString();
                        break;
                    case "deliveryworks_text":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("DeliveryWorks_Id").ToString();
                        break;
                    case "coopcomptemplate_status_text":
                        // The status filter uses the status code column, not its display text.
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue(_statusFieldName).ToString();
                        break;
                    case "okvedcode":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("okvedNode").ToString();
                        break;
                    case "okpdcode":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("okpdNode").ToString();
                        break;
                    case "preferencetext":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("PreferenceIds").ToString();
                        break;
                    case "planperiods_name":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("PlanPeriods_Id").ToString();
                        break;
                    case "cooperativecompetitontext":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("IsCooperativeCompetiton").ToString();
                        break;
                    case "competitiongroupname":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Competition_Group_Id").ToString();
                        break;
                }
            }
        }

        /// <summary>
        /// The five link-cell handlers differ only in which event they raise through AddMainFilter.
        /// </summary>
        private void PlanCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AddMainFilter(sender, OnCoopCompTemplatePlanCellClick);
        }

        private void OrderCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AddMainFilter(sender, OnCoopCompTemplateOrderCellClick);
        }

        private void PreliminaryOrderCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AddMainFilter(sender, OnCoopCompTemplatePreliminaryOrderCellClick);
        }

        private void PurchasePlanCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AddMainFilter(sender, OnCoopCompTemplatePurchasePlanCellClick);
        }

        private void CustomerNotificationCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AddMainFilter(sender, OnCoopCompTemplateCustomerNotificationCellClick);
        }

        /// <summary>
        /// Acts only when the click came from a Label and the grid has a selected DataRowView. It
        /// uses the selected row, not the clicked cell's row. It builds a filter on the field
        /// "coopcomptemplateid" with that row's template id and passes this control, not the label,
        /// as sender and Source.
        /// </summary>
        private void AddMainFilter(object sender, Func<object, CellClickEventArgs, bool> onCellClick)
        {
            var label = sender as Label;
            if (label != null)
            {
                var dataRowView = dgMain.SelectedItem as DataRowView;
                if (dataRowView != null)
                {
                    var filterData = new FilterData
                    {
                        TextValue = dataRowView["CoopCompTemplate_id"].ToString(),
                        FieldName = "coopcomptemplateid"
                    };

                    onCellClick(this, new CellClickEventArgs
                    {
                        Source = this,
                        FilterData = filterData
                    });
                }
            }
        }

        #endregion

        /// <summary>
        /// Gives the label used to prefix check messages in CheckTemplates. With the registry
        /// setting on, a row with id 42 and an empty or missing "ReestrNumber" gives the "number
        /// not assigned (42)" text, while a filled number is returned as is. With the setting off
        /// the result is just "42".
        /// </summary>
        private string TemplateName(DataRowView dataRowView)
        {
            if (_useReestrNumber)
            {
                // The "as string" cast yields null for a non-string value, which falls through to
                // the fallback text the same way an empty number does.
                var reestrNumber = dataRowView.Row.Table.Columns.Contains("ReestrNumber") && !dataRowView.Row.IsNull("ReestrNumber") ? dataRowView["ReestrNumber"] as string : String.Empty;
                return !String.IsNullOrEmpty(reestrNumber)
                           ? reestrNumber
                           : String.Format("Номер не присвоен ({0})", Convert.ToInt32(dataRowView["CoopCompTemplate_Id"]));
            }
            return String.Format("{0}", Convert.ToInt32(dataRowView["CoopCompTemplate_Id"]));
        }

        #region Соввместные торги (inicio)

        /// <summary>
        /// Opens a blank editor for the current mode and reloads the grid only when the dialog
        /// reports that data changed.
        /// </summary>
        private void btnAddTemplat_Click(object sender, RoutedEventArgs e)
        {
            var editDialog = new Wnd_CoopCompTemplateEdit(_isCooperativeCompetiton) { OwnerAny = this };
            editDialog.ShowDialog();
            if (editDialog.UpdateAfterClose) RefreshData();
        }

        private void miEditTemplateCellValue_Click(object sender, RoutedEventArgs e)
        {
            EditTemplate();
        }

        private void btnEditTemplate_Click(object sender, RoutedEventArgs e)
        {
            EditTemplate();
        }

        /// <summary>
        /// GetLastSelectedItem comes from the base class; any exception from the editor is
        /// swallowed, and the grid is reloaded only when the dialog reports a change.
        /// </summary>
        private void EditTemplate()
        {
            var lastSelectedItem = GetLastSelectedItem();
            if (lastSelectedItem != null)
            {
                try
                {
                    var editDialog = new Wnd_CoopCompTemplateEdit(Convert.ToInt32(lastSelectedItem["CoopCompTemplate_Id"])) { OwnerAny = this };
                    editDialog.ShowDialog();
                    if (editDialog.UpdateAfterClose) RefreshData();
                }
                catch { }
            }
        }

        private void btnDeleteTemplate_Click(object sender, RoutedEventArgs e)
        {
            DeleteTemplate();
        }

        /// <summary>
        /// Every selected row must allow a move from its current status to DELETED, checked under
        /// the "&lt;type&gt;On" permission object. A single row without that right blocks the whole
        /// batch and is named in the error. After the user confirms with the row count, all ids go
        /// to the server in one call, and the grid reloads only on a true result.
        /// </summary>
        private void DeleteTemplate()
        {
            if (dgMain.SelectedItems != null && dgMain.SelectedItems.Count > 0)
            {
                IsMainDataLoading = true;
                var items = dgMain.SelectedItems.Cast<DataRowView>().ToList();
                // The key is the upper-cased status plus "-DELETED"; a row in status "draft" is
                // checked against "DRAFT-DELETED".
                DataRowView notDeleted = items.FirstOrDefault(t => !PermissionSet.LocalPermissions[_templateTypeName + "On", t[_statusFieldName].ToString().ToUpper() + "-DELETED"]);
                if (notDeleted == null)
                {
                    if (DXMessageBox.Show(this, string.Format("Вы действительно хотите удалить {0} шаблонов строк плана?", items.Count), "Удаление", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                    {
                        var result = ServerProxyCommon.Instance.DeleteCoopCompTemplates(items.Select(t => Convert.ToInt32(t["CoopCompTemplate_Id"])).ToArray());
                        if (result == true) { RefreshData(); }
                    }
                }
                else
                {
                    DXMessageBox.Show(this, String.Format("Нельзя удалить строку в статусе '{0}'.", notDeleted[_statusTextFieldName]), "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                IsMainDataLoading = false;
            }
        }

        private void miHistoryCellValue_Click(object sender, RoutedEventArgs e)
        {
            History();
        }

        private void btnHistory_Click(object sender, RoutedEventArgs e)
        {
            History();
        }

        /// <summary>
        /// Loads the journal for the "CoopCompTemplate" object type by the last selected id; the
        /// window opens only when the server returns a non-null history.
        /// </summary>
        private void History()
        {
            var lastSelectedItem = GetLastSelectedItem();
            if (lastSelectedItem != null)
            {
                WebJournalHistory history = ServerProxyCommon.Instance.GetWebDocJournalRootData("CoopCompTemplate", Convert.ToInt32(lastSelectedItem["CoopCompTemplate_Id"]));
                if (history != null)
                {
                    Wnd_History wnd = new Wnd_History(history)
                    {
                        Title = String.Format("История шаблона строки плана № {0}", lastSelectedItem["CoopCompTemplate_Id"]),
                        ShowData = true,
                        OwnerAny = this
                    };
                    wnd.ShowDialog();
                }
            }
        }

        private void btnCreatePlanPos_Click(object sender, RoutedEventArgs e)
        {
            // The permission is checked again here, not only through the button's visibility.
            if (PermissionSet.LocalPermissions[_templateTypeName, "CreatePlanPos"])
            {
                var lastSelectedItem = GetLastSelectedItem();
                if (lastSelectedItem != null)
                {
                    IsMainDataLoading = true;
                    CreatePlanPos(Convert.ToInt32(lastSelectedItem["CoopCompTemplate_Id"]));
                    IsMainDataLoading = false;
                }
            }
            else
            {
                DXMessageBox.Show(this, "Недостаточно прав для создания строки плана-графика из шаблона.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Public, so other code can start plan-row creation from a template id. The server check
        /// runs first and the user may go on past warnings. The position choice is then encoded as
        /// a string, and null means the user cancelled.
        /// </summary>
        public void CreatePlanPos(int templateId)
        {
            if (GeneralMethods.ShowCheckResultsAndAsk(
                    this,
                    ServerProxyCommon.Instance.CheckCoopCompTemplateBeforePlanPosCreation(templateId, null),
                    "Создание строки плана-графика невозможно, так как данные по шаблону заполнены с ошибками.",
                    "Некоторые данные внесены некорректно, продолжить?"))
            {
                string selectedPosIds = null;
                // With customers in template positions, or without planning positions, no choice
                // is asked and an empty string is sent.
                if (GeneralMethods.UseCustomerInTemplatePositions || !GeneralMethods.UsePlannigPositions)
                {
                    selectedPosIds = String.Empty;
                }
                else
                {
                    var wnd = new Wnd_CoopCompTemplatePositionsList(templateId);
                    wnd.ShowDialog();
                    if (wnd.DialogResult == true)
                    {
                        // "-1" means without a position or nothing selected, an empty string means
                        // all common positions, and otherwise ids are space-joined, so ids 5 and 9
                        // give "5 9".
                        selectedPosIds = wnd.WithoutPosition || wnd.SelectedItems == null 
                            ? "-1"
                            : wnd.IsSelectedAllCommon
                                ? String.Empty
                                : string.Join(" ", wnd.SelectedItems.Select(p => p.Id));
                    }
                }

                // Null here only means the position dialog was closed without confirming, so
                // nothing is created.
                if (selectedPosIds != null) 
                {
                    var newPosData = ServerProxyCommon.Instance.CreatePlanPosFromTemplate(templateId, selectedPosIds, GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
                    if (newPosData != null)
                    {
                        // The new row opens in the plan-row editor, and the grid is reloaded after
                        // that editor closes.
                        new Planning.wnd_PlanPosEdit(newPosData, false) { OwnerAny = this }.ShowDialog();
                        RefreshData();
                    }
                    else
                        DXMessageBox.Show(this, "Строка плана не создана!", "Создание заявки", MessageBoxButton.OK,
                            MessageBoxImage.Error);
                }
            }
        }

        #region ChangeStatus

        private void btnChangeStatus_Click(object sender, RoutedEventArgs e)
        {
            ChangeStatus();
        }

        /// <summary>
        /// The first selected row's status is the source status. Allowed targets are the cached
        /// statuses for which the "&lt;type&gt;On" permission holds the key "SOURCE-TARGET", mapped
        /// code to text. ToDictionary throws if two statuses share a code. A multi-row change needs
        /// every row in the same status.
        /// </summary>
        private void ChangeStatus()
        {
            string curStatus;
            var items = dgMain.SelectedItems?.Cast<DataRowView>().ToList();
            if (items?.Count > 0)
            {
                // With more than one row the user must confirm the batch first; answering No ends
                // the method before any check.
                if (items.Count > 1 && DXMessageBox.Show(
                    string.Format("Вы уверены что хотите изменить статус у {0} шаблонов одновременно?", items.Count),
                    "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }

                curStatus = items[0][_statusFieldName].ToString().ToUpper();

                var existsStatuses =
                    StatusesList.Where(odj => PermissionSet.LocalPermissions[_templateTypeName + "On", curStatus + "-" + odj.Status])
                                .ToDictionary(
                                odj => odj.Status, odj => odj.Text);

                string errorMessage = string.Empty;

                // A missing transition right is reported ahead of mixed statuses, so only one
                // error message is ever shown.
                if (!existsStatuses.Any())
                {
                    errorMessage = "У вас недостаточно прав на смену статуса.";
                }
                else if (items.Count > 1 && items.Any(t => string.CompareOrdinal(t[_statusFieldName].ToString().ToUpper(), curStatus.ToUpper()) != 0))
                {
                    errorMessage = String.Format("Невозможно сменить статусы у {0} шаблонов, так как они имеют различные значения",
                                                 items.Count);
                }

                if (string.IsNullOrEmpty(errorMessage))
                {
                    var statusDialog = new Velvotra.Common.WPF.Wnd_ChangeStatusCommon(existsStatuses)
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterScreen,
                        Title = "Смена статуса шаблона строки плана-график",
                    };

                    // On cancel the lookup runs with an empty code. The null-or-empty check below
                    // then stops the change unless some status has an empty code.
                    var isNewStatusSelected = statusDialog.ShowDialog() == true;
                    ObjectStatus newStatus = StatusesList.FirstOrDefault(
                        p =>
                        p.Status.Equals(
                        (isNewStatusSelected ? statusDialog.SelectedStatusId : string.Empty), StringComparison.CurrentCultureIgnoreCase));

                    if (!string.IsNullOrEmpty(newStatus?.Status))
                    {
                        IsMainDataLoading = true;

                        // Maps each template id to its display name; the ids become the server
                        // call's argument and the names prefix check messages.
                        Dictionary<int, string> names = new Dictionary<int, string>();

                        foreach (var item in items)
                        {
                            names[Convert.ToInt32(item["CoopCompTemplate_Id"])] = TemplateName(item);
                        }

                        // Определяем необходимость ввода комментария для смены статуса шаблона ТЗ
                        string comment = null;
                        // Some target statuses require a reason. Cancelling the comment window
                        // clears the loading flag and aborts before any server call.
                        if (newStatus.CommentToChangeStatus)
                        {
                            var changeStatusWnd = new Velvotra.Common.WPF.CommonForms.Wnd_InputComment("Причина возврата на доработку");

                            if (changeStatusWnd.ShowDialog() == true)
                            {
                                comment = changeStatusWnd.Comment;
                            }
                            else
                            {
                                IsMainDataLoading = false;
                                DXMessageBox.Show("Процедура смены статусов шаблонов остановлена!", "Внимание!",
                                    MessageBoxButton.OK, MessageBoxImage.Error);

                                return;
                            }
                        }

                        // The first delegate runs the per-template checks and stores the messages
                        // in args.Result. The second shows them, sends the change if the user
                        // agrees, and clears the loading flag. That flag is not cleared when
                        // UseBackgroundWorker returns.
                        _bwCheck.UseBackgroundWorker(
                            (o, args) =>
                            {
                                args.Result = CheckTemplates(names, newStatus.Status, true);
                            },
                            (o, args) =>
                            {
                                if (GeneralMethods.ShowCheckResultsAndAsk(
                                        this,
                                        args.Result as List<ErrorMessage>,
                                        "Смена статуса невозможна, так как один или несколько шаблонов заполнены с ошибками.",
                                        "Некоторые данные внесены некорректно, продолжить?"))
                                {
                                    bool result =
                                        ServerProxyCommon.Instance.ChangeCoopCompTemplateStatus(
                                        names.Keys.ToArray(), newStatus.Status, comment);

                                    if (result == true)
                                    {
                                        RefreshData();
                                    }
                                    else
                                    {
                                        DXMessageBox.Show(this, "Не удалось сменить статус.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                                    }
                                }
                                IsMainDataLoading = false;
                            });
                    }
                }
                else
                {
                    DXMessageBox.Show(this, errorMessage, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }

            }
        }

        /// <summary>
        /// Makes one server check per template and collects all the messages. With more than one
        /// template each text is prefixed with that template's name, so "X" for template 42 becomes
        /// "Template №42: X". A single template's messages pass through unchanged.
        /// </summary>
        private List<ErrorMessage> CheckTemplates(Dictionary<int, string> templates, string newStatus, bool changeStatus = true)
        {
            List<ErrorMessage> messages = new List<ErrorMessage>();
            foreach (var template in templates)
            {
                var result = ServerProxyCommon.Instance.CheckCoopCompTemplate(template.Key, newStatus, changeStatus);
                messages.AddRange(templates.Count > 1 ? result.Select(message => new ErrorMessage("Шаблон №" + template.Value + ": " + message.Text, message.Comment, message.Type)) : result);
            }
            return messages;
        }

        #endregion

        /// <summary>
        /// The server copies the template only after the user confirms. The loading flag is cleared
        /// before the editor opens. The grid reloads after the copy's editor closes whether or not
        /// anything changed in it.
        /// </summary>
        private void btnCopyTemplate_Click(object sender, RoutedEventArgs e)
        {
            var lastSelectedItem = GetLastSelectedItem();
            if (lastSelectedItem != null)
            {
                IsMainDataLoading = true;
                var templateId = Convert.ToInt32(lastSelectedItem["CoopCompTemplate_Id"]);
                int? copiedTemplateId = null;

                if (
                    DXMessageBox.Show(
                        this,
                        "Скопировать шаблон строки плана-график для совместных торгов?",
                        "Внимание",
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    copiedTemplateId = ServerProxyCommon.Instance.CopyCoopCompTemplate(templateId);
                }

                IsMainDataLoading = false;
                if (copiedTemplateId != null)
                {
                    var dlg = new Wnd_CoopCompTemplateEdit(copiedTemplateId.Value) { OwnerAny = this };
                    dlg.ShowDialog();
                    RefreshData();
                }
            }
        }
        #endregion Соввместные торги (fin)

        /// <summary>
        /// The button is disabled while the purchase-plan position is created. Exceptions are
        /// swallowed, and the finally block restores both the button and the loading flag on every
        /// path.
        /// </summary>
        private void btnCreatePurchasePlanPos_Click(object sender, RoutedEventArgs e)
        {
            if (PermissionSet.LocalPermissions[_templateTypeName, "CreatePurchasePlanPos"])
            {
                try
                {
                    IsMainDataLoading = true;
                    var template = GetLastSelectedItem();
                    if (template != null)
                    {
                        btnCreatePurchasePlanPos.IsEnabled = false;
                        CreatePurchasePlanPos(template);
                        btnCreatePurchasePlanPos.IsEnabled = true;
                    }
                    else
                    {
                        DXMessageBox.Show(this, "Не выбран ни один шаблон", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                catch
                {
                }
                finally
                {
                    IsMainDataLoading = false;
                    btnCreatePurchasePlanPos.IsEnabled = true;
                }
            }
            else
            {
                DXMessageBox.Show(this, "Недостаточно прав", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Encodes the notification choice as a string, and null means stop. A missing or empty
        /// count, or zero, gives an empty string. A count of 1 gives "-1". Above 1 a picker opens:
        /// select-all gives "-1", chosen ids are space-joined, and cancel or an empty choice gives
        /// null. The error in the final else is shown when the check dialog returns false.
        /// </summary>
        private void CreatePurchasePlanPos(DataRowView template)
        {
            int templateId = template.Row.Field<int>("CoopCompTemplate_Id");
            string notificationsString = null;

            int? notificationCount = template.Row.Table.Columns.Contains("CustomerNotificationCount")
                                        && !template.Row.IsNull("CustomerNotificationCount")
                                         ? Convert.ToInt32(template["CustomerNotificationCount"])
                                         : (int?)null;
            // A null count compares false both here and in the equality test below, so it falls
            // into the empty-string branch.
            if (notificationCount > 1)
            {
                var wnd = new Wnd_CustomerNotificationList(templateId);
                wnd.ShowDialog();
                if (wnd.DialogResult == true)
                {
                    if (wnd.IsSelectAll == true)
                    {
                        notificationsString = "-1";
                    }
                    else if (wnd.SelectedItems != null && wnd.SelectedItems.Any())
                    {
                        notificationsString = string.Join(" ", wnd.SelectedItemsIDs);
                    }
                }
            }
            else if (notificationCount == 1)
            {
                notificationsString = "-1";
            }
            else
            {
                notificationsString = string.Empty;
            }

            if (notificationsString != null)
            {
                if (GeneralMethods.ShowCheckResultsAndAsk(this, ServerProxyCommon.Instance.CheckCoopCompTemplateBeforePurchasePlanPosCreation(templateId, notificationsString), "Создание строки плана закупок невозможно, так как данные по шаблону заполнены с ошибками.", "Некоторые данные внесены некорректно, продолжить?"))
                {
                    // The new position opens in its editor, and the grid is reloaded after that
                    // editor closes.
                    var newPosData = ServerProxyCommon.Instance.CreatePurchasePlanPosFromTemplate(templateId, notificationsString);
                    if (newPosData != null)
                    {
                        new Wnd_PurchasePositionEdit(newPosData)
                        {
                            OwnerAny = this
                        }.ShowDialog();
                        RefreshData();
                    }
                    else
                    {
                        DXMessageBox.Show(this, "Строка плана закупок не создана!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    DXMessageBox.Show(this, "Не удалось выбрать уведомления заказчиков. Строка плана закупок не создана!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Opens the read-only fields window for the last selected template; exceptions from it are
        /// swallowed.
        /// </summary>
        private void btnReadOnlyFields_Click(object sender, RoutedEventArgs e)
        {
            var lastSelectedItem = GetLastSelectedItem();
            if (lastSelectedItem != null)
            {
                try
                {
                    var dlg = new Wnd_CoopCompTemplateReadOnlyFields(Convert.ToInt32(lastSelectedItem["CoopCompTemplate_Id"]));
                    dlg.ShowDialog();
                }
                catch { }
            }
        }

        /// <summary>
        /// Either editing or only viewing the read-only fields is enough to show the button.
        /// </summary>
        public bool AllowEditReadOnlyFields
        {
            get { return PermissionSet.LocalPermissions[_templateTypeName, "AllowEditPlanReadOnlyFields"] || PermissionSet.LocalPermissions[_templateTypeName, "ViewPlanReadOnlyFields"]; }
        }

        /// <summary>
        /// Same guard pattern as the purchase-plan handler: a permission check, a disabled button,
        /// swallowed exceptions, and state restored in finally.
        /// </summary>
        private void btnCreatePreliminaryOrder_Click(object sender, RoutedEventArgs e)
        {
            if (PermissionSet.LocalPermissions[_templateTypeName, "CreatePreliminaryOrder"])
            {
                try
                {
                    IsMainDataLoading = true;
                    var template = GetLastSelectedItem();
                    if (template != null)
                    {
                        btnCreatePreliminaryOrder.IsEnabled = false;
                        CreatePreliminaryOrder(template);
                        btnCreatePreliminaryOrder.IsEnabled = true;
                    }
                    else
                    {
                        DXMessageBox.Show(this, "Не выбран ни один шаблон", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                catch
                {
                }
                finally
                {
                    IsMainDataLoading = false;
                    btnCreatePreliminaryOrder.IsEnabled = true;
                }
            }
            else
            {
                DXMessageBox.Show(this, "Недостаточно прав", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// The server check comes first; on agreement the server creates the preliminary order,
        /// which opens in its editor before the grid reloads.
        /// </summary>
        private void CreatePreliminaryOrder(DataRowView template)
        {
            int templateId = template.Row.Field<int>("CoopCompTemplate_Id");
            if (GeneralMethods.ShowCheckResultsAndAsk(this, ServerProxyCommon.Instance.CheckTemplateBeforePreliminaryOrderCreation(templateId), "Создание предварительной заявки невозможно, так как данные по шаблону заполнены с ошибками.", "Некоторые данные внесены некорректно, продолжить?"))
            {
                var newPreliminaryOrderData = ServerProxyCommon.Instance.CreatePreliminaryOrderFromTemplate(templateId);
                if (newPreliminaryOrderData != null)
                {
                    var wnd = new Wnd_PreliminaryOrderEdit(newPreliminaryOrderData);
                    wnd.ShowDialog();
                    RefreshData();
                }
                else
                {
                    DXMessageBox.Show(this, "Предварительная заявка  не создана!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Opens the create-from-preliminary-needs window; the grid is not reloaded afterwards.
        /// </summary>
        private void btnCreateFromPrelim_Click(object sender, RoutedEventArgs e)
        {
            var wnd = new Wnd_CreateCoopCompTemplateFromPrelim();
            wnd.ShowDialog();
        }

        /// <summary>
        /// Looks up the report mapped to "CoopCompTemplate" and sets its first parameter to the
        /// template id. The using block disposes the form after it closes. All exceptions are
        /// swallowed.
        /// </summary>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            var lastSelectedItem = GetLastSelectedItem();
            if (lastSelectedItem != null)
            {
                int templateId = Convert.ToInt32(lastSelectedItem["CoopCompTemplate_Id"]);
                try
                {
                    var report = Velvotra.Common.ClientReport.List.GetReportByMappingCatalog("CoopCompTemplate");
                    if (report != null)
                    {
                        report.Parameters[0].Value = templateId;

                        using (var _reportForm = new UniversalReportForm(report))
                        {
                            _reportForm.ShowDialog();
                        }
                    }
                    else
                    {
                        DXMessageBox.Show(
                            "Отчет не найден или у вас недостаточно прав для его выполнения.",
                            "Шаблон для совместных закупок",
                            MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// A server failure becomes one "server error" message, so the user still sees a result
        /// dialog; the return value is the user's decision from that dialog.
        /// </summary>
        private bool CheckCoopCompTemplateBeforeOrderCreation(int id)
        {
            var messages = new List<ErrorMessage>();

            try
            {
                messages.AddRange(ServerProxyCommon.Instance.CheckCoopCompTemplateBeforeOrderCreation(id, null));
            }
            catch
            {
                messages.Add(new ErrorMessage("Ошибка сервера", MessageType.Error));
            }

            return GeneralMethods.ShowCheckResultsAndAsk(this, messages, "Невозможно создать заявку.", "Некоторые данные внесены некорректно, продолжить?");
        }

        /// <summary>
        /// The customer picker appears only when the operator has no bound customer (CustomerId
        /// below zero) or lacks AssociateWithCustomer; otherwise null is returned. Cancel or an
        /// error also gives null. SelectedItemsIDs is parsed as a single id.
        /// </summary>
        private int? SelectCustomer()
        {
            int? custId = null;
            if (GlobalClientInfo.CustomerId < 0 || !PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"])
            {
                try
                {
                    var authorizedAgencyId = GlobalOperatorInfo.SelectedAuthorizedAgency?.Id ?? -1;
                    var selectCustomer = new Wnd_CustomerDir
                    {
                        Title = "Выбор заказчика:",
                        AllowSelect = true,
                        AllowEdit = false,
                        AllowAdd = !PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"],
                        WithSubDepartments = false,
                        AuthorizedAgencyId = authorizedAgencyId,
                        Mode = CustomerDirWindowMode.OnlyCustomers,
                        SelectedItemsIDs = string.Empty,
                    };
                    if (selectCustomer.ShowDialog() == true && selectCustomer.SelectedCustomer != null)
                    {
                        custId = Convert.ToInt32(selectCustomer.SelectedItemsIDs);
                    }
                }
                catch
                {
                    DXMessageBox.Show(this, "Ошибка при выборе заказчика", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            return custId;
        }

        /// <summary>
        /// After confirmation the customer, possibly null, is picked on the UI thread. The check
        /// and creation then run in the background worker, and the completion delegate opens the
        /// new order and reloads the grid.
        /// </summary>
        private void btnCreateOrder_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            var template = GetLastSelectedItem();
            if (template != null && DXMessageBox.Show("Вы уверены что хотите создать заявку?", "Предупреждение", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                int templateId = Convert.ToInt32(template["CoopCompTemplate_Id"]);
                var customerId = SelectCustomer();

                _bwCheck.UseBackgroundWorker(
                    (o, args) =>
                    {
                        IsMainDataLoading = true;
                        // The check shows message boxes, so it is marshalled to the UI thread and
                        // its answer decides whether the server creates the order.
                        if (Dispatcher.Invoke(() => CheckCoopCompTemplateBeforeOrderCreation(templateId)))
                        {
                            args.Result = ServerProxyCommon.Instance.CreateOrderFromCoopCompTemplate(templateId, customerId);
                        }
                    },
                    (o, args) =>
                    {
                        // args.Result stays null when the check was declined, so that case also
                        // ends in the "order not created" message.
                        var orderId = args.Result as int?;
                        if (orderId != null)
                        {
                            var orderCustomerId = ServerProxyCommon.Instance.GetOrderCustomer(orderId.Value);
                            ShowOrder(orderId.Value, orderCustomerId);
                            RefreshData();
                        }
                        else DXMessageBox.Show(this, "Заявка не создана!", "Создание заявки", MessageBoxButton.OK, MessageBoxImage.Error);
                        IsMainDataLoading = false;
                    });
            }
        }

        /// <summary>
        /// A fresh OrderDS gets the customer's details and its expressions updated. NewOrderRow
        /// creates a detached row from _orderDS carrying the customer and order ids, which the edit
        /// window receives together with the fresh data set.
        /// </summary>
        private void ShowOrder(int orderId, int custId)
        {
            var orderDs = new OrderDS();
            orderDs.Merge(ServerProxyCommon.Instance.GetCustomerDetails(custId));
            Velvotra.Common.Utils.UpdateExpressions(orderDs);
            var newOrder = _orderDS.Order.NewOrderRow();
            newOrder.Cust_Id = custId;
            newOrder.Order_Id = orderId;

            new Orders.Wnd_OrderEdit(orderDs, newOrder)
            {
                OperatorId = OperatorConfig.Instance.Common.Transport.UserId,
                CustomerId = newOrder.Cust_Id,
                AccessOwnerChange = _accessOwnerChange
            }.ShowDialog();
        }

        /// <summary>
        /// Builds a string-typed owner table from the "UsersEtalon" table of the additional data.
        /// It keeps only users of the selected agency's organisation, or all users when no agency
        /// is selected. The result replaces any earlier "User" table in that data set, and a null
        /// option is inserted for the checkbox-list filter.
        /// </summary>
        private DataTable PrepareAndGetUsersList()
        {
            var dataSource = (DataSet)((ObjectDataProvider)DataContext).Data;
            DataTable etalon = dataSource.Tables["UsersEtalon"];
            DataTable ownerTable = new DataTable("User");

            ownerTable.Columns.Add("User_Id", typeof(string));
            ownerTable.Columns.Add("User_Name", typeof(string));
            ownerTable.Columns.Add("Full_Name", typeof(string));

            if (GlobalOperatorInfo.SelectedAuthorizedAgency != null && etalon != null)
            {
                foreach (var row in etalon.AsEnumerable().Where(row => row.Field<int?>("User_Org_Id") == GlobalOperatorInfo.SelectedAuthorizedAgency.Id))
                {
                    ownerTable.LoadDataRow(new object[] { row.Field<string>("User_Id"), row.Field<string>("User_Name"), row.Field<string>("Full_Name") }, false);
                }
            }
            else if (etalon != null)
            {
                foreach (var row in etalon.AsEnumerable())
                {
                    ownerTable.LoadDataRow(new object[] { row.Field<string>("User_Id"), row.Field<string>("User_Name"), row.Field<string>("Full_Name") }, false);
                }
            }

            // Removing the old table first keeps the Add below from failing on a duplicate table
            // name, since OwnersTable rebuilds it on every read.
            if (dataSource.Tables.Contains("User"))
            {
                dataSource.Tables.Remove("User");
            }

            dataSource.Tables.Add(ownerTable);

            CustomFilterControl.InsertNullAvailableCheckBoxListItem(ownerTable, "User_Id", "Full_Name");
            return ownerTable;
        }

        /// <summary>
        /// An event-handler-shaped overload that forwards to the parameterless
        /// RefreshAutoFilterRowValues.
        /// </summary>
        private void RefreshAutoFilterRowValues(object s, EventArgs e)
        {
            RefreshAutoFilterRowValues();
        }
    }
}
