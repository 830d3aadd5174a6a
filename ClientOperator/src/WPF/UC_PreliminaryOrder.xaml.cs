/*
 * Code-behind for a grid register of preliminary orders, built on a base user control that loads
 * rows through the provider method named below and maps the named XAML elements through the
 * overridden properties. It turns local permissions into visible buttons and clickable link cells,
 * and it maps display columns to their id columns for filtering. It runs the register actions:
 * add, edit, copy, history, status change, delete, check, documents, registration, binding, and
 * creating a plan position, an order or a competition. Server checks for the longer actions run on
 * a shared background worker while IsMainDataLoading is held true, and the completion callback
 * clears it. Link-cell clicks and ticket requests are passed to the host as events. The control
 * shares two pieces of state: a cached status list and a "Users" table that it rebuilds inside the
 * grid's data set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

using Velvotra.Common.WPF;
using Velvotra.Common.WPF.AttachedDocuments.Factory;
using Velvotra.Common.WPF.AttachedDocuments.Partition;
using Velvotra.Common.WPF.AttachedDocuments.ViewModel;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.PreliminaryOrders;
using Velvotra.Common.WPF.PreliminaryOrders.ViewModel;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Client.Operator.WPF.Planning;
using Velvotra.Client.Operator.WPF.Orders;
using Velvotra.Client.Operator.WPF.PurchasePlan;
using DevExpress.Xpf.Editors;
using Velvotra.Common;
using Velvotra.Config;
using Velvotra.DataSets;
using Velvotra.Messages;
using Velvotra.Messages.Enums;
using Velvotra.Messages.Entities.Plan.TenderPlan2020;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Interfaces;
using DevExpress.Xpf.Grid;
using System.Data;
using DevExpress.Xpf.Bars;
using Velvotra.Security;


namespace Velvotra.Client.Operator.WPF
{
    using Common = Velvotra.Common;  // Common.WPF / Common.Utils below, not the namespace Velvotra.Client.Common
    /// <summary>
    /// Логика взаимодействия для UC_PreliminaryOrder.xaml
    /// </summary>
    public partial class UC_PreliminaryOrder : CustomUserControl, ITools
    {
        /// <summary>
        /// Cache of status id/text pairs filled on first read of StatusesList; it stays empty until
        /// the status table is present in AdditionalData.
        /// </summary>
        List<MyItems> _statusesList = new List<MyItems>();

        /// <summary>
        /// One worker shared by status change, delete, check and the create actions; each of them
        /// sets IsMainDataLoading before starting it and clears it in the completion callback.
        /// </summary>
        protected MyBackgroundWorker _backroundWorker = new MyBackgroundWorker(); 


        #region константы

        /// <summary>
        /// Column names used throughout: the order id is the grid's unique key and the value placed
        /// in filters and server calls, and the status column holds the status id that permission
        /// keys are built from.
        /// </summary>
        private const string _orderIdName = "PreliminaryOrder_Id",
                             _orderStatusName = "PreliminaryOrder_Status";

        #endregion

        #region свойства ITools
        /// <summary>
        /// The ITools overrides hand the base control its grid, filter drop panel, dock manager,
        /// bar manager, page counter, panels and toolbar by returning the named elements from the
        /// XAML.
        /// </summary>
        public override DevExpress.Xpf.Grid.GridControl dgMain
        {
            get { return dgPreliminaryOrder; }
        }

        public override StackPanelDropTarget stackPanelDropTarget
        {
            get { return spdtFilterPanel; }
        }

        public override DevExpress.Xpf.Docking.DockLayoutManager dockLM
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

        
        public override DevExpress.Xpf.Docking.LayoutPanel FiltersPanel
        {
            get
            {
                return lpFilters;
            }
        }

        public override DevExpress.Xpf.Docking.LayoutPanel ControlInspectorPanel
        {
            get
            {
                return lpControlInspector;
            }
        }

        public override Bar ToolbarPanel
        {
            get
            {
                return tbToolbar;
            }
        }

        /// <summary>
        /// Name of the server data method that the base control's provider calls to load the grid
        /// rows.
        /// </summary>
        protected override string InternalDataProviderMethodName
        {
            get { return "GetPreliminaryOrders"; }
        }

        /// <summary>
        /// Key under which the column layout of this register is saved and synchronized, kept apart
        /// from other registers.
        /// </summary>
        protected override string synchronizeColumnsParametrName
        {
            get { return "ClientOperator_PreliminaryOrder"; }
        }

        /// <summary>
        /// The order id column identifies a row; the documents action also reads the owner id
        /// through this name.
        /// </summary>
        protected override string UniqueColumnName
        {
            get { return _orderIdName; }
        }

        /// <summary>
        /// Возвращает DataProvider для данных
        /// </summary>
        public override AsyncObjectDataProvider InternalDataProvider
        {
            // Reads the "GridData" resource from the control's resources; the as-cast gives null
            // if that resource is missing or of another type.
            get
            {
                return this.Resources["GridData"] as AsyncObjectDataProvider;
            }
        }
        #endregion

        #region Источник для отпределеных типов
        public event EventHandler PurchasePlanCellClick;
        /// <summary>
        /// Each raiser returns true only so that it fits the Func&lt;object, CellClickEventArgs,
        /// bool&gt; parameter of AddMainFilter; the return value is not read there.
        /// </summary>
        protected virtual bool OnPurchasePlanCellClick(object sender, CellClickEventArgs e)
        {
            var onPurchasePlanCellClick = PurchasePlanCellClick;
            onPurchasePlanCellClick?.Invoke(sender, e);

            return true;
        }


        public event EventHandler PlanPosCellClick;
        protected virtual bool OnPlanPosCellClick(object sender, CellClickEventArgs e)
        {
            var onPlanPosCellClick = PlanPosCellClick;
            onPlanPosCellClick?.Invoke(sender, e);

            return true;
        }


        public event EventHandler OrderCellClick;
        protected virtual bool OnOrderCellClick(object sender, CellClickEventArgs e)
        {
            var onOrderCellClick = OrderCellClick;
            onOrderCellClick?.Invoke(sender, e);

            return true;
        }


        public event EventHandler CompetitionCellClick;
        protected virtual bool OnCompetitionCellClick(object sender, CellClickEventArgs e)
        {
            var onCompetitionCellClick = CompetitionCellClick;
            onCompetitionCellClick?.Invoke(sender, e);

            return true;
        }


        public event EventHandler CoopCompTemplateCellClick;
        protected virtual bool OnCoopCompTemplateCellClick(object sender, CellClickEventArgs e)
        {
            // The coop-competition raiser invokes the event directly, with no local copy, unlike
            // the other raisers.
            CoopCompTemplateCellClick?.Invoke(sender, e);

            return true;
        }
        #endregion

        /// <summary>
        /// The link-cell handlers below are wired to the cell templates that
        /// LoadGridParamsAdditionalActions assigns only when permission allows, so without
        /// permission these clicks never happen.
        /// </summary>
        private void PurchasePlanCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AddMainFilter(sender, OnPurchasePlanCellClick);
        }

        private void PlanPosCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AddMainFilter(sender, OnPlanPosCellClick);
        }

        private void OrderCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AddMainFilter(sender, OnOrderCellClick);
        }

        private void CoopCompTemplateCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The handler only acts when the click comes from a Label, the element inside the link
            // cell template, and it reads the grid's selected row rather than the clicked cell.
            if (sender is System.Windows.Controls.Label)
            {
                DataRowView dataRowView = dgMain.SelectedItem as DataRowView;

                if (dataRowView != null)
                {
                    // TextValueEx is "0" only when the IsCooperativeCompetiton column exists and
                    // its value is not true (false or null); a missing column or a true value
                    // gives "1".
                    var filterData = new FilterData
                    {
                        TextValue = dataRowView[_orderIdName].ToString(),
                        FieldName = _orderIdName,
                        TextValueEx = dataRowView.Row.Table.Columns.Contains("IsCooperativeCompetiton") && (dataRowView["IsCooperativeCompetiton"] as bool?) != true
                            ? "0"
                            : "1"
                    };

                    OnCoopCompTemplateCellClick(this, new CellClickEventArgs
                    {
                        Source = this,
                        FilterData = filterData
                    });
                }
            }
        }

        private void CompetitionCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            AddMainFilter(sender, OnCompetitionCellClick);
        }

        /// <summary>
        /// Shared path for the plan, purchase plan, order and competition links: it builds an id
        /// filter from the selected row and passes it to the given raiser, with this control as
        /// Source.
        /// </summary>
        private void AddMainFilter(object sender, Func<object, CellClickEventArgs, bool> onCellClick)
        {
            if (sender is System.Windows.Controls.Label)
            {
                DataRowView dataRowView = dgMain.SelectedItem as DataRowView;
                if (dataRowView != null)
                {
                    var filterData = new FilterData
                    {
                        TextValue = dataRowView[_orderIdName].ToString(),
                        FieldName = _orderIdName
                    };

                    // With order id 42 selected, the event carries FieldName "PreliminaryOrder_Id"
                    // and TextValue "42", which lets the host open a filtered register.
                    onCellClick(this, new CellClickEventArgs
                    {
                        Source = this,
                        FilterData = filterData
                    });
                }
            }
        }


        /// <summary>
        /// Status list used by status change; it is built once and then returned from the cache, so
        /// later changes to the status table are not picked up while the cache holds items.
        /// </summary>
        public IEnumerable<MyItems> StatusesList
        {
            get
            {
                if (_statusesList.Count == 0)
                {
                    var dataSet = (AdditionalData.Data as DataSet);
                    // The null-conditional chain covers a missing data set, a missing status table
                    // and missing rows; in any of these cases the list stays empty and is rebuilt
                    // on the next read.
                    if (dataSet?.Tables[_orderStatusName]?.Rows != null)
                    {
                        var rows = dataSet
                            .Tables[_orderStatusName]
                            .Rows
                            .Cast<DataRow>()
                            .Where(dr => dr.RowState != DataRowState.Deleted);
                        // Rows marked Deleted are skipped, because reading fields of a deleted
                        // DataRow throws; each remaining row becomes a pair of status id and
                        // display text.
                        _statusesList = rows
                            .Cast<DataRow>()
                            .Select(dataRow => new MyItems(dataRow[_orderStatusName].ToString(), dataRow["PreliminaryOrder_Status_Text"].ToString()))
                            .ToList();
                    }
                }

                return _statusesList;
            }
        }

        public UC_PreliminaryOrder()
            : base("PreliminaryOrder")
        {
            // The default filter column comes from the application parameters and is set before
            // InitializeComponent, so it is already in place while the XAML is being built.
            this.DEFAULT_FILTER_COLUMN_NAME = Parameters.Instance.GetValue("DefaultFilterColumnPreliminaryOrder");
            InitializeComponent();
            OnPropertyChanged("FilterDictionary");
            // These handlers plug custom collection-item serialization into the DevExpress layout
            // save and restore of the grid.
            dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.ShouldSerializeCollectionItemEvent,
                              new DevExpress.Xpf.Core.Serialization.XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.CreateCollectionItemEvent,
                              new DevExpress.Xpf.Core.Serialization.XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));
            // When a value in the filter panel changes, the grid's auto-filter row is refreshed so
            // that both show the same filter.
            stackPanelDropTarget.ValueUpdated += (s, e) => { RefreshAutoFilterRowValues(); };

            // Each region gets its own help topic key for context help.
            VelvotraHelpProvider.AddHelpProvider(lpFilters, "DevExPanelFilter");
            VelvotraHelpProvider.AddHelpProvider(lpControlInspector, "DevExPanelConfig");
            VelvotraHelpProvider.AddHelpProvider(dpWorkArea, "ReestrCommon");
            VelvotraHelpProvider.AddHelpProvider(dgPreliminaryOrder, "ReestrSearch");

        }

        /// <summary>
        /// Custom summary handler: a total computed for a GridSummaryItem is replaced by the row
        /// count as a string.
        /// </summary>
        void dgMain_CustomSummary(object sender, DevExpress.Data.CustomSummaryEventArgs e)
        {
            if (e.Item is GridSummaryItem)
            {
                e.TotalValue = string.Format("{0}", GridDataRowCount());
            }
        }

        #region Инициализация греда
        /// <summary>
        /// Runs after grid parameters load: it restores filter panel items for saved column names
        /// that still exist, then gives link columns their clickable templates.
        /// </summary>
        protected override void LoadGridParamsAdditionalActions()
        {
            if (FiltersItems != null)
            {
                // Saved names of columns that no longer exist are skipped, so an old layout does
                // not break the filter panel.
                foreach (var item in FiltersItems)
                {
                    if (dgMain.Columns[item] != null)
                        stackPanelDropTarget.AddFilterItem(dgMain.Columns[item]);
                }
            }

            // Each link column gets its clickable template only when the user holds the matching
            // permission and the column exists; otherwise the column keeps its normal cell
            // display.
            if (Velvotra.Security.PermissionSet.LocalPermissions["PurchasePlan", "UsePurchasePlan"])
                if (dgMain.Columns["PurchasePlanLink"] != null)
                    dgMain.Columns["PurchasePlanLink"].CellTemplate = dgMain.Resources["PurchasePlanCellTemplate"] as DataTemplate;

            if (Velvotra.Security.PermissionSet.LocalPermissions["Planning", "UsePlan"])
                if (dgMain.Columns["PlanPosLink"] != null)
                    dgMain.Columns["PlanPosLink"].CellTemplate = dgMain.Resources["PlanPosCellTemplate"] as DataTemplate;

            if (Velvotra.Security.PermissionSet.LocalPermissions["Order", "UseOrdersDirectoryWPF"])
                if (dgMain.Columns["OrderLink"] != null)
                    dgMain.Columns["OrderLink"].CellTemplate = dgMain.Resources["OrderCellTemplate"] as DataTemplate;

            if (Velvotra.Security.PermissionSet.LocalPermissions["StandardTemplate", "UseStandardTemplate"])
                if (dgMain.Columns["CoopCompTemplateLink"] != null)
                    dgMain.Columns["CoopCompTemplateLink"].CellTemplate =
                        dgMain.Resources["CoopCompTemplateCellTemplate"] as DataTemplate;

            // The competition link is enabled by either of two permissions, one for each kind of
            // competition register.
            if (PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"] ||
                PermissionSet.LocalPermissions["ZMOCompetition", "UseCompetitionsDirectoryWPF"])
                if (dgMain.Columns["CompetitionLink"] != null)
                    dgMain.Columns["CompetitionLink"].CellTemplate = dgMain.Resources["CompetitionCellTemplate"] as DataTemplate;
        }

        /// <summary>
        /// Filter editor types are set only when column metadata has loaded; the customer and
        /// project columns use a button editor, and the id column accepts numbers and lists.
        /// </summary>
        protected override void ApplyAutoFilterTemplates()
        {
            // With no column metadata, the base templates and tags are skipped, but multi-row
            // selection below is still switched on.
            if (ColumnsDataDB != null && ColumnsDataDB.Length != 0)
            {
                base.ApplyAutoFilterTemplates();
                if (dgMain.Columns["Cust_Name"] != null)
                    dgMain.Columns["Cust_Name"].Tag = FilterControlType.ButtonEdit;
                if (dgMain.Columns["ProjectName"] != null)
                    dgMain.Columns["ProjectName"].Tag = FilterControlType.ButtonEdit;
                if (dgMain.Columns[_orderIdName] != null)
                    dgMain.Columns[_orderIdName].Tag = FilterControlType.NumberAndList;
            }

            //разрешаем выбор нескольких строк
            dgMain.SelectionMode = MultiSelectMode.Row;
        }

        /// <summary>
        /// Called on load and again after every selection change through ManySelectedCase, so
        /// visibility follows permissions even after IsEnabled changes.
        /// </summary>
        protected override void ApplyColumnsPremissionsScheme()
        {
            btnAdd.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["PreliminaryOrder", "Add"]);
            // Copy is shown under the "Add" permission because it creates a new order on the
            // server.
            btnCopy.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["PreliminaryOrder", "Add"]);
            btnEdit.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["PreliminaryOrder", "Edit"]);
            btnHistory.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["PreliminaryOrder", "ViewHistory"]);
            btnChangeStatus.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["PreliminaryOrder", "ChangeStatus"]);
            btnCreatePlanPos.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["PreliminaryOrder", "CreatePlanPos"]);
            btnCreateOrder.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["PreliminaryOrder", "CreateOrder"]);
            btnCreateCompetition.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["PreliminaryOrder", "CreateCompetition"]);
            btnDelete.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["PreliminaryOrder", "Delete"]);
            btnRegistaration.SetVisible(Velvotra.Security.PermissionSet.LocalPermissions["PreliminaryOrder", "ChangeOwner"]);
            // Both ticket controls, the menu item and the button, depend on the help-desk
            // parameter rather than on a permission.
            miCreateTicket.SetVisible(AllowCreateTicket);
            btnCreateTicket.SetVisible(AllowCreateTicket);
        }

        /// <summary>
        /// Rebuilds the "Users" table from "UsersEtalon", keeping only users of the selected
        /// authorized agency, and puts it into the grid's data set in place of any older table with
        /// that name.
        /// </summary>
        DataTable PrepareAndGetUsersList()
        {
            // DataContext must be an ObjectDataProvider whose Data is a DataSet; otherwise the
            // casts or the member access throw.
            var fullDataset = (DataSet)(DataContext as ObjectDataProvider).Data;
            var fullList = fullDataset.Tables["UsersEtalon"];

            var filteredList = new DataTable("Users");

            filteredList.Columns.Add("User_Id", typeof(String));
            filteredList.Columns.Add("User_Name", typeof(String));
            filteredList.Columns.Add("Full_Name", typeof(String));

            // With no selected agency or no source table, the result has the three columns but no
            // user rows, apart from anything InsertNullAvailableCheckBoxListItem adds.
            if (Velvotra.Common.GlobalOperatorInfo.SelectedAuthorizedAgency != null && fullList != null)
            {
                // Rows whose User_Org_Id is null never match, because a null int? is not equal to
                // an agency id.
                var usersForFilter = from row in fullList.AsEnumerable()
                    where row.Field<Int32?>("User_Org_Id") == Velvotra.Common.GlobalOperatorInfo.SelectedAuthorizedAgency.Id
                    select row;
                // LoadDataRow with false does not accept changes, so loaded rows keep the Added
                // state; the values must follow the column order User_Id, User_Name, Full_Name.
                foreach (var user in usersForFilter)
                    filteredList.LoadDataRow(new object[]
                {
                    user.Field<String>("User_Id"),
                    user.Field<String>("User_Name"),
                    user.Field<String>("Full_Name")
                }, false);
            }

            // The old table has to be removed first, because adding a second table with the same
            // name to a DataSet throws.
            if (fullDataset.Tables.Contains("Users"))
            {
                fullDataset.Tables.Remove("Users");
            }

            // The filtered table is attached to the shared data set, where bindings that look up
            // "Users" by name can find it.
            fullDataset.Tables.Add(filteredList);
            // Adds the item for empty values to the list, keyed by User_Id and shown through
            // Full_Name.
            CustomFilterControl.InsertNullAvailableCheckBoxListItem(filteredList, "User_Id", "Full_Name");
            return filteredList;
        }

        #endregion
       
        /// <summary>
        /// Each read rebuilds the table, so a binding always gets the list for the current agency,
        /// at the cost of replacing the table in the data set.
        /// </summary>
        public DataTable UsersTable
        {
             get { return PrepareAndGetUsersList(); }
        }
        /// <summary>
        /// The getter always returns the global agency selection; an assignment is used as a signal
        /// to rebuild the users list and reload the filter panel data.
        /// </summary>
        public AuthorizedAgency AgencyId
        {
            get { return GlobalOperatorInfo.SelectedAuthorizedAgency; }
            // The property change for UsersTable is raised first, then the table is rebuilt
            // explicitly and the filter panel is refreshed.
            set
            {
                OnPropertyChanged("UsersTable");
                PrepareAndGetUsersList();
                this.stackPanelDropTarget.UpdateFilterPanelData();
            }
        }

        /// <summary>
        /// When a cell value becomes a filter, display columns are mapped to their id columns, so
        /// the filter matches on ids; other columns leave filterData as the base set it.
        /// </summary>
        protected override void SetFilterItemDataFromCellValue(FilterData filterData)
        {
            if (string.IsNullOrWhiteSpace(dgMain.CurrentColumn.FieldName))
                return;

            // Field names are compared in lower case, so the case of the column name does not
            // matter; for example a Cust_Name cell puts the row's Cust_Id into ComboBoxValues.
            switch (dgMain.CurrentColumn.FieldName.ToLower())
            {
                case "competitiontypetext":
                    filterData.ComboBoxValues = (dgMain.GetFocusedRowCellValue("Competition_Type")).ToString();
                    break;
                case "user_name":
                    filterData.ComboBoxValues = (dgMain.GetFocusedRowCellValue("Owner")).ToString();
                    break;
                case "preliminaryorder_status_text":
                    filterData.ComboBoxValues = (dgMain.GetFocusedRowCellValue(_orderStatusName)).ToString();
                    break;
                case "cust_name":
                    filterData.ComboBoxValues = (dgMain.GetFocusedRowCellValue("Cust_Id")).ToString();
                    break;
                case "projectname":
                    filterData.ComboBoxValues = (dgMain.GetFocusedRowCellValue("NationalProject_Id")).ToString();
                    break;
                case "hasnumericamount":
                    // A boolean cell becomes "1" or "0"; Convert.ToBoolean treats a null value as
                    // false, which gives "0".
                    filterData.ComboBoxValues = Convert.ToBoolean(dgMain.GetFocusedRowCellValue("HasNumericAmount")) ? "1" : "0";
                    break;
            }
        }

        /// <summary>
        /// The users table is rebuilt before the base handler runs, so everything that follows
        /// already sees the new "Users" table.
        /// </summary>
        protected override void AdditionalData_DataChanged(object sender, EventArgs e)
        {
            PrepareAndGetUsersList();
            base.AdditionalData_DataChanged(sender, e);
        }

        #region MainMenu
        #region Параметры
        #region btnAdd_Click()
        /// <summary>
        /// Обработка нажатия кнопки "Добавить"
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // A window created without an id opens a new order; the grid reloads only when the
            // window reports a change.
            Wnd_PreliminaryOrderEdit wnd = new Wnd_PreliminaryOrderEdit();
            wnd.ShowDialog();
            if (wnd.UpdateAfterClose)
                this.RefreshData();
        }
        #endregion
        #region btnEdit_Click()
        /// <summary>
        /// Обработка нажатия кнопки "Редактировать"
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Edit, history, documents, copy and the create actions work on the last selected row
            // only.
            DataRowView row = GetLastSelectedItem();
            if (row != null)
            {
                Wnd_PreliminaryOrderEdit wnd = new Wnd_PreliminaryOrderEdit(Convert.ToInt32(row[_orderIdName]));
                wnd.ShowDialog();
                if (wnd.UpdateAfterClose)
                    this.RefreshData();
            }
        }

        #endregion
        #region btnHistory_Click()
        /// <summary>
        /// Обработка нажатия кнопки "История"
        /// </summary>
        private void btnHistory_Click(object sender, RoutedEventArgs e)
        {
            DataRowView row = GetLastSelectedItem();
            if (row != null)
            {
                // A null journal result means no history is shown; the title uses the order id as
                // the number through OrderName.
                WebJournalHistory historyList = Velvotra.Common.ServerProxyCommon.Instance.GetWebDocJournalRootData("PreliminaryOrder", Convert.ToInt32(row[_orderIdName]));
                if (historyList != null)
                {
                    Wnd_History wnd = new Wnd_History(historyList)
                    {
                        Title = "История " + PreliminaryOrderVM.GenitiveName + " №" + OrderName(row),
                        ShowData = true,
                        OwnerAny = this
                    };
                    wnd.ShowDialog();
                }
            }
        }
        #endregion
        #region btnChangeStatus_Click()
        /// <summary>
        /// Обработка нажатия кнопки "Сменить статус"
        /// </summary>
        private void btnChangeStatus_Click(object sender, RoutedEventArgs e)
        {
            // Status change works on all selected rows; the grid's selected items are expected to
            // be DataRowView, otherwise the cast throws.
            var row = dgMain.SelectedItems?.Cast<DataRowView>().ToList();
            if (row?.Count > 0)
            {
                var curStatus = row[0][_orderStatusName].ToString().ToUpper();
                // Targets are the statuses allowed by the "PreliminaryOrderOn" permission keyed
                // "<current>-<target>"; with current status "A" and a status named "B", the key
                // checked is "A-B". The current status is upper-cased first.
                var dataForStatusChange = StatusesList.Where(odj => Security.PermissionSet.LocalPermissions["PreliminaryOrderOn", curStatus + "-" + odj.Name]).ToDictionary(odj => odj.Name, odj => odj.Value);
                // With several rows, every row must have the same status as the first one
                // (compared ordinally after upper-casing), and then the user confirms the bulk
                // change.
                if (row.Count > 1)
                {
                    if (row.Any(t => string.CompareOrdinal(t[_orderStatusName].ToString().ToUpper(), curStatus) != 0))
                    {
                        DXMessageBox.Show(string.Format("Невозможно сменить статусы у {0} {1}, так как они имеют различные значения", row.Count, PreliminaryOrderVM.GenitiveNames),
                                          "Предупреждение",
                                          MessageBoxButton.OK,
                                          MessageBoxImage.Warning);
                        return;
                    }

                    if (DXMessageBox.Show(string.Format("Вы уверены что хотите изменить статус у {0} {1}?", row.Count, PreliminaryOrderVM.GenitiveNames),
                                                    "Внимание",
                                                    MessageBoxButton.YesNo,
                                                    MessageBoxImage.Question)
                                                == MessageBoxResult.No)
                        return;

                }

                // The permission check runs after the multi-row prompts, so a user without rights
                // may confirm first and then see the error.
                if (!dataForStatusChange.Any())
                {
                    DXMessageBox.Show(this, "У вас недостаточно прав на смену статуса.",
                                      "Недостаточно прав",
                                      MessageBoxButton.OK,
                                      MessageBoxImage.Error);
                    return;
                }

                var wnd = new Wnd_ChangeStatusCommon(dataForStatusChange) { WindowStartupLocation = WindowStartupLocation.CenterScreen, Title = "Смена статуса " + PreliminaryOrderVM.GenitiveName };
                // A cancelled dialog gives an empty key, which matches no status, so nothing is
                // changed.
                var statusKey = wnd.ShowDialog() == true ? wnd.SelectedStatusId : string.Empty;

                // The chosen key is matched to a status name ignoring case under the current
                // culture.
                var newStatus = StatusesList.FirstOrDefault(p => p.Name.Equals(statusKey, StringComparison.CurrentCultureIgnoreCase));
                if (!string.IsNullOrEmpty(newStatus?.Name))
                {
                    IsMainDataLoading = true;

                    // Ids map to display names; a repeated id overwrites its entry, so each order
                    // is checked and changed once.
                    var names = new Dictionary<int, string>();
                    foreach (var dataRowView in row)
                        names[Convert.ToInt32(dataRowView[_orderIdName])] = OrderName(dataRowView);

                    // The server check for each order runs in the background; any exception
                    // becomes a single critical "server error" message that blocks the change.
                    _backroundWorker.UseBackgroundWorker((o, args) =>
                    {
                        try
                        {
                            args.Result = CheckPreliminaryOrder(
                                names,
                                newStatus.Name);

                        }
                        catch
                        {
                            args.Result = new List<ErrorMessage> { new ErrorMessage("Ошибка сервера", MessageType.Critical) };
                        }
                    }, (o, args) =>
                    {
                        var errorMessages = args.Result as List<ErrorMessage>;
                        // The change goes ahead only if the check result allows it and the user
                        // agrees to continue when there are warnings; the status change itself is
                        // one server call for all ids.
                        if (GeneralMethods.ShowCheckResultsAndAsk(
                            this,
                            errorMessages,
                            "Смена статуса невозможна, так как имеются ошибки.",
                            "Некоторые данные внесены некорректно, продолжить?"))
                        {
                            // Each id is sent with an empty string value; only a true result
                            // reloads the grid, while false or null shows the failure message.
                            var changeResult = Velvotra.Common.ServerProxyCommon.Instance.ChangePreliminaryOrderStatus(
                                names.ToDictionary(name => name.Key, name => string.Empty),
                                newStatus.Name);
                            if (changeResult == true)
                                this.RefreshData();
                            else
                            {
                                DXMessageBox.Show(this, "Не удалось сменить статус.",
                                                  "Ошибка",
                                                  MessageBoxButton.OK,
                                                  MessageBoxImage.Error);
                            }
                        }
                        // Cleared whether or not the change ran, which ends the loading state
                        // started before the worker.
                        IsMainDataLoading = false;
                    });
                }
            }
        }
        #endregion
        #region btnDelete_Click()
        /// <summary>
        /// Обработка нажатия кнопки "Удалить"
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            List<DataRowView> rows = dgMain?.SelectedItems?.Cast<DataRowView>().ToList();
            if (rows?.Count > 0)
            {
                // Deleting is the status change to "DELETED", so it needs the "<status>-DELETED"
                // permission for every selected row; the first row without it is named by its
                // status text.
                var notAccess = rows.FirstOrDefault(t => !Security.PermissionSet.LocalPermissions["PreliminaryOrderOn", t[_orderStatusName].ToString().ToUpper() + "-DELETED"]);
                if (notAccess != null)
                {
                    DXMessageBox.Show(this,
                                      $"Недостаточно прав для удаления в статусе '{notAccess["PreliminaryOrder_Status_Text"]}'.",
                                      "Ошибка",
                                      MessageBoxButton.OK,
                                      MessageBoxImage.Error);
                    return;
                }

                // The confirmation defaults to No, and only an explicit Yes continues.
                if (
                    DXMessageBox.Show(this,
                                      $"Вы действительно хотите удалить {rows.Count} {PreliminaryOrderVM.GenitiveNames}?",
                                      "Внимание",
                                      MessageBoxButton.YesNo,
                                      MessageBoxImage.Question,
                                      MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    IsMainDataLoading = true;

                    var names = new Dictionary<int, string>();
                    foreach (var dataRowView in rows)
                        names[Convert.ToInt32(dataRowView[_orderIdName])] = OrderName(dataRowView);

                    // Same flow as status change: a background check with "DELETED" as the target,
                    // then the user decides on errors, then one status-change call for all ids.
                    _backroundWorker.UseBackgroundWorker((o, args) =>
                    {
                        try
                        {
                            args.Result = CheckPreliminaryOrder(names, "DELETED");
                        }
                        catch
                        {
                            args.Result = new List<ErrorMessage> { new ErrorMessage("Ошибка сервера", MessageType.Critical) };
                        }
                    }, (o, args) =>
                    {
                        // The default messages of ShowCheckResultsAndAsk are used here, unlike the
                        // status change, which passes its own texts.
                        if (GeneralMethods.ShowCheckResultsAndAsk(
                            this, args.Result as List<ErrorMessage>))
                        {
                            var changeResult = Velvotra.Common.ServerProxyCommon.Instance.ChangePreliminaryOrderStatus(
                                names.ToDictionary(name => name.Key, name => string.Empty), 
                                "DELETED");
                            if (changeResult == true)
                                this.RefreshData();
                            else
                            {
                                DXMessageBox.Show(this, "Операция удаления не завершена.",
                                                  "Ошибка",
                                                  MessageBoxButton.OK,
                                                  MessageBoxImage.Error);
                            }
                        }
                        IsMainDataLoading = false;

                    });
                }
            }
        }

        #endregion
        #region btnDocuments_Click()
        /// <summary>
        /// Обработка нажатия кнопки "Документы"
        /// </summary>
        private void btnDocuments_Click(object sender, RoutedEventArgs e)
        {
            DataRowView row = GetLastSelectedItem();
            if (row != null)
            {
                // The documents entity takes its part size and retry limits from parameters;
                // int.Parse throws if a value is missing or not a number. The send and receive
                // limits share one parameter.
                Common.WPF.AttachedDocuments.DataModel.AttachedDocumentsEntity entity = new Common.WPF.AttachedDocuments.DataModel.AttachedDocumentsEntity()
                {
                    OwnerRow_Id = Convert.ToInt32(row[UniqueColumnName]),
                    BelongsTo = "PreliminaryOrder",
                    PartSize = int.Parse(Parameters.Instance.GetValue("FilePartLength")),
                    MaxAttemptsSend = int.Parse(Parameters.Instance.GetValue("FilePartSendingAttempts")),
                    MaxAttemptsReceive = int.Parse(Parameters.Instance.GetValue("FilePartSendingAttempts"))
                };
                AttachedDocumentsFactoryEntity.MakeControl(entity, ContractSingleton.PreliminaryOrder);
                // Reading is always granted; append, modify and delete are each combined in
                // through ReturnOrDefault with their own document permission.
                AccessToMethod methods = AccessToMethod.GetIt
                                       | AccessToMethodHelper.ReturnOrDefault(AccessToMethod.Append, () => Velvotra.Security.PermissionSet.LocalPermissions["PreliminaryOrderDocument", "Append"])
                                       | AccessToMethodHelper.ReturnOrDefault(AccessToMethod.Modify, () => Velvotra.Security.PermissionSet.LocalPermissions["PreliminaryOrderDocument", "Modify"])
                                       | AccessToMethodHelper.ReturnOrDefault(AccessToMethod.Delete, () => Velvotra.Security.PermissionSet.LocalPermissions["PreliminaryOrderDocument", "Delete"]);

                AttachedDocumentsFactoryWnd.ShowDesigner(entity, ContractSingleton.PreliminaryOrder, methods);
            }
        }
        #endregion
        #region btnCreatePlanPos_OnClick
        /// <summary>
        /// Creates a plan position from the selected order after a server check; the button stays
        /// disabled until the callback runs, so a second request cannot start meanwhile.
        /// </summary>
        private void btnCreatePlanPos_OnClick(object sender, RoutedEventArgs e)
        {
            var selectedRow = GetLastSelectedItem();
            if (selectedRow == null)
                return;

            var orderId = Convert.ToInt32(selectedRow[_orderIdName]);

            // The id is read before the worker starts, so the background code never touches the
            // row.
            btnCreatePlanPos.IsEnabled = false;
            IsMainDataLoading = true;

            // The check and its dialog run through Dispatcher.Invoke because WPF windows must be
            // shown on the UI thread; since the check call sits inside that lambda, it also runs
            // on the UI thread.
            _backroundWorker.UseBackgroundWorker((o, args) =>
            {
                // Проверка перед созданием строки ПЗ
                if (
                    Dispatcher.Invoke(() => GeneralMethods.ShowCheckResultsAndAsk(this,
                                                                                 CheckPreliminaryOrderBeforePlanPosCreation(orderId),
                                                                                 "Создание строки плана-графика невозможно, так как данные внесены с ошибками.",
                                                                                 "Некоторые данные внесены некорректно, продолжить?")))
                    args.Result = Velvotra.Common.ServerProxyCommon.Instance.CreatePlanPosFromPreliminaryOrder(orderId);
            }, (o, args) =>
            {
                // Only a PlanPos2020Data result opens the editor and reloads the grid; any other
                // result shows the "not created" message.
                var pos = args.Result as PlanPos2020Data;
                if (pos != null)
                {
                    new wnd_PlanPosEdit(pos, false) { OwnerAny = this }.ShowDialog();
                    RefreshData();
                }
                else
                    DXMessageBox.Show(this, "Строка плана не создана!", "Создание заявки",
                                         MessageBoxButton.OK, MessageBoxImage.Error);

                IsMainDataLoading = false;
                btnCreatePlanPos.IsEnabled = true;
            });
        }

        /// <summary>
        /// Collects the server's messages for plan position creation; an exception is turned into
        /// one critical message, which keeps the caller from continuing.
        /// </summary>
        List<ErrorMessage> CheckPreliminaryOrderBeforePlanPosCreation(int orderId)
        {
            var errorMessages = new List<ErrorMessage>();

            try
            {
                errorMessages.AddRange(Velvotra.Common.ServerProxyCommon.Instance.CheckPreliminaryOrderBeforePlanPosCreation(orderId));
            }
            catch
            {
                // Messages already added stay in the list, and the critical one is appended after
                // them.
                errorMessages.Add(new ErrorMessage("Ошибка сервера", MessageType.Critical));
            }

            return errorMessages;
        }
        #endregion

        #region btnCreateOrder_OnClick
        /// <summary>
        /// Creates an order from the selected preliminary order after confirmation and a server
        /// check, then opens the new order for editing.
        /// </summary>
        private void btnCreateOrder_OnClick(object sender, RoutedEventArgs e)
        {
            var selectedRow = GetLastSelectedItem();
            if (selectedRow != null)
            {
                if (DXMessageBox.Show("Вы уверены, что хотите создать заявку из "+ PreliminaryOrderVM.GenitiveName + ""+
                    " №" + OrderName(selectedRow) + "?",
                                                        "Внимание",
                                                        MessageBoxButton.YesNo,
                                                        MessageBoxImage.Question)
                                                    == MessageBoxResult.No)
                    return;

                IsMainDataLoading = true;

                _backroundWorker.UseBackgroundWorker((o, args) =>
                {
                    var orderId = Convert.ToInt32(selectedRow[_orderIdName]);
                    // In the result, -1 means the user stopped after the check, null means
                    // creation threw, and a positive value is the new order id.
                    if (
                        Dispatcher.Invoke(
                            () => GeneralMethods.ShowCheckResultsAndAsk(this,
                                                                        CheckPreliminaryOrderBeforeOrderCreation(
                                                                            orderId),
                                                                        "Создание заявки невозможно, так как данные заполнены с ошибками.",
                                                                        "Некоторые данные внесены некорректно, продолжить?")))
                    {
                        try
                        {
                            args.Result =
                                Velvotra.Common.ServerProxyCommon.Instance.CreateOrderFromPreliminaryOrder(
                                    orderId);
                        }
                        catch
                        {
                            args.Result = null;
                        }
                    }
                    else
                        args.Result = -1;

                }, (o, args) =>
                {
                    // A -1 from declining the check shows nothing; only null reports a failure.
                    var id = args.Result as int?;
                    if (id != null && id > 0)
                    {
                        // The customer id of the source row and that customer's details are loaded
                        // into a fresh OrderDS, so the order editor opens with customer data.
                        var CustID = Convert.ToInt32(selectedRow["Cust_Id"]);
                        var ds = new OrderDS();
                        ds.Merge(Velvotra.Common.ServerProxyCommon.Instance.GetCustomerDetails(CustID));
                        Common.Utils.UpdateExpressions(ds);
                        // The new row carries only the customer and the new order id; the editor
                        // gets it together with the data set.
                        OrderDS.OrderRow row = new OrderDS().Order.NewOrderRow();
                        row.Cust_Id = CustID;
                        row.Order_Id = id.Value;
                        var ord = new
                            Wnd_OrderEdit(ds, row)
                        {
                            OperatorId = OperatorConfig.Instance.Common.Transport.UserId,
                            CustomerId = row.Cust_Id,
                            AccessOwnerChange = false
                        };
                        ord.ShowDialog();
                        RefreshData();
                    }
                    else
                    {
                        // A zero or negative id other than -1 falls through here with no message.
                        if (id == null)
                            DXMessageBox.Show(this, "Заявка не создана!", "Создание заявки",
                                              MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    IsMainDataLoading = false;
                });
            }
        }

        List<ErrorMessage> CheckPreliminaryOrderBeforeOrderCreation(int orderId)
        {
            var errorMessages = new List<ErrorMessage>();
            try
            {
                errorMessages.AddRange(Velvotra.Common.ServerProxyCommon.Instance.CheckPreliminaryOrderBeforeOrderCreation(
                    orderId));
            }
            catch
            {
                errorMessages.Add(new ErrorMessage("Ошибка сервера", MessageType.Critical));
            }
            return errorMessages;
        }
        #endregion
        #region btnCheck_OnClick
        /// <summary>
        /// On each selection change the button states are reset first, then the edit button shows
        /// the unfixed remarks count of the current row in bold.
        /// </summary>
        private void dgPreliminaryOrder_OnSelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            ManySelectedCase();
            DataRowView curRow = dgMain.SelectedItem as DataRowView;
            if (curRow != null)
            {
                // A missing UnfixedRemarks column or a DBNull value counts as 0; for example 3
                // remarks give the caption with "(3)" in bold.
                int unfixedRemarks = !curRow.Row.Table.Columns.Contains("UnfixedRemarks") || curRow.Row.IsNull("UnfixedRemarks")
                               ? 0
                               : Convert.ToInt32(curRow["UnfixedRemarks"]);
                if (unfixedRemarks > 0)
                {
                    btnEdit.Content = $"Редактировать ({unfixedRemarks})";
                    btnEdit.FontWeight = FontWeights.Bold;
                }
                else
                {
                    btnEdit.Content = "Редактировать";
                    btnEdit.FontWeight = FontWeights.Normal;
                }
            }
        }

        /// <summary>
        /// Edit, history, documents and status change are disabled when several rows are selected,
        /// then visibility is reapplied from permissions.
        /// </summary>
        private void ManySelectedCase()
        {
            // The chained assignment gives all four buttons the same value: enabled only when not
            // many rows are selected.
            btnHistory.IsEnabled = btnEdit.IsEnabled = btnDocuments.IsEnabled = btnChangeStatus.IsEnabled = !this.IsManySelected;
            ApplyColumnsPremissionsScheme();
        }

        /// <summary>
        /// Обработка нажатия кнопки "Копировать"
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copy runs on the UI thread with no worker; the loading flag is set before the
            // confirmation and cleared after the server call.
            DataRowView row = GetLastSelectedItem();
            if (row != null)
            {
                IsMainDataLoading = true;
                var id = Convert.ToInt32(row[_orderIdName]);
                int? newId = null;
                // newId stays null when the user declines or the server returns none, and then no
                // editor opens.
                if (DXMessageBox.Show(this, "Скопировать "+ PreliminaryOrderVM.AccusativeName+"?", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) ==
                    MessageBoxResult.Yes)
                    newId = Velvotra.Common.ServerProxyCommon.Instance.CopyPreliminaryOrder(id, false);
                IsMainDataLoading = false;
                if (newId != null)
                {
                    // The copy is opened for editing and the grid is reloaded after the editor
                    // closes.
                    new Wnd_PreliminaryOrderEdit(newId ?? -1) { OwnerAny = this }.ShowDialog();
                    RefreshData();
                }
            }
        }

        /// <summary>
        /// Обработка нажатия кнопки "Проверить"
        /// </summary>
        private void btnCheck_Click(object sender, RoutedEventArgs e)
        {
            // Checks all selected orders without changing their status; more than one row needs
            // confirmation because each order is one server call.
            var rows = dgMain?.SelectedItems?.Cast<DataRowView>().ToList();
            if (rows?.Count > 0)
            {
                // A single row skips the prompt through the short-circuit: the dialog is shown
                // only when Count is above 1.
                if (rows.Count <= 1 ||
                    DXMessageBox.Show(string.Format("Вы уверены что хотите проверить несколько ({0}) {1}? Это может занять некоторое время.",
                                     rows.Count, PreliminaryOrderVM.GenitiveNames),
                               "Внимание",
                               MessageBoxButton.YesNo,
                               MessageBoxImage.Question) ==
                    MessageBoxResult.Yes)
                {
                    IsMainDataLoading = true;
                    var names = new Dictionary<int, string>();
                    foreach (DataRowView dataRowView in rows)
                        names[Convert.ToInt32(dataRowView[_orderIdName])] = OrderName(dataRowView);

                    _backroundWorker.UseBackgroundWorker((o, args) =>
                    {
                        try
                        {
                            // An empty status with changeStatus false asks the server for a check
                            // only.
                            args.Result = CheckPreliminaryOrder(names, string.Empty, false);
                        }
                        catch
                        {
                            args.Result = new List<ErrorMessage> { new ErrorMessage("Ошибка сервера", MessageType.Critical) };
                        }
                    }, (o, args) =>
                    {
                        // The results are shown as a report; with no messages, the "filled without
                        // errors" text is shown.
                        GeneralMethods.ShowCheckResults(this, args.Result as List<ErrorMessage>,
                                                        PreliminaryOrderVM.NominativeName + " заполнена без ошибок",
                                                        "Отчёт для "+PreliminaryOrderVM.GenitiveName);
                        IsMainDataLoading = false;
                    });
                }
            }
        }
        #endregion
        #region btnCreateCompetition_OnClick
        /// <summary>
        /// Creates a competition from the selected order after confirmation and a server check,
        /// with the same result codes as order creation: -1 declined, null failed, positive id
        /// created.
        /// </summary>
        private void btnCreateCompetition_OnClick(object sender, RoutedEventArgs e)
        {
            var selectedRow = GetLastSelectedItem();
            if (selectedRow != null)
            {
                if (DXMessageBox.Show("Вы уверены, что хотите создать извещение?", "Внимание", MessageBoxButton.YesNo,
                                      MessageBoxImage.Question) ==
                    MessageBoxResult.No)
                    return;

                IsMainDataLoading = true;

                _backroundWorker.UseBackgroundWorker((o, args) =>
                {
                    var orderId = Convert.ToInt32(selectedRow[_orderIdName]);
                    if (
                        Dispatcher.Invoke(() => GeneralMethods.ShowCheckResultsAndAsk(this,
                                                                                      CheckPreliminaryOrderBeforeCompetitionCreation
                                                                                          (orderId),
                                                                                      "Создание извещения невозможно, так как данные заполнены с ошибками.",
                                                                                      "Некоторые данные внесены некорректно, продолжить?")))
                    {
                        try
                        {
                            args.Result =
                                Velvotra.Common.ServerProxyCommon.Instance.CreateCompetitionFromPreliminaryOrder(orderId);
                        }
                        catch
                        {
                            args.Result = null;
                        }
                    }
                    else
                        args.Result = -1;
                }, (o, args) =>
                {
                    // The loading flag is cleared at the start of the callback, before any dialog,
                    // so the grid is usable while the prompt is open.
                    IsMainDataLoading = false;
                    var id = args.Result as int?;
                    if (id != null && id > 0)
                    {
                        if (PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"] ||
                            PermissionSet.LocalPermissions["ZMOCompetition", "UseCompetitionsDirectoryWPF"])
                        {
                            // The target register is chosen by comparing the row's
                            // Competition_Type text with the two ZMO enum values as integers; if
                            // the user agrees, the competition-link event is raised with a Comp_Id
                            // filter for the new id.
                            if (DXMessageBox.Show(this, "Торги успешно созданы, перейти в " + (selectedRow["Competition_Type"].ToString() == Convert.ToString((int)Velvotra.Common.Constants.CompetitionType.ZMO44) || selectedRow["Competition_Type"].ToString() == Convert.ToString((int)Velvotra.Common.Constants.CompetitionType.ZMO223) ? "реестр ЗМО" : "реестр торгов") + "?", "Предупреждение",
                                                  MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) ==
                            MessageBoxResult.Yes)
                                OnCompetitionCellClick(this, new CellClickEventArgs
                                {
                                    Source = this,
                                    FilterData = new FilterData
                                    {
                                        TextValue = id.ToString(),
                                        FieldName = "Comp_Id"
                                    }
                                });
                        }
                        else
                        {
                            // Without access to either competition register, the user is told of
                            // success and the grid reloads.
                            DXMessageBox.Show(this, "Торги успешно созданы.", "Предупреждение",
                                              MessageBoxButton.OK, MessageBoxImage.Information);
                            RefreshData();
                        }
                    }
                    else
                    {
                        // As with orders, only null gets an error message; -1 from a declined
                        // check is silent.
                        if (id == null)
                            DXMessageBox.Show(this, "Извещение не создано!", "Ошибка",
                                              MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                });
            }
        }

        /// <summary>
        /// Checks each order with one server call and merges the messages; with more than one
        /// order, each message is prefixed so the user can tell which order it belongs to.
        /// </summary>
        public static List<ErrorMessage> CheckPreliminaryOrder(Dictionary<int, string> poses, string newStatus, bool changeStatus = true)
        {
            var errorMessages = new List<ErrorMessage>();

            // There is no try here: a server exception ends the loop, and the callers replace
            // everything gathered so far with a single server error.
            foreach (var pos in poses)
            {
                var errors = Velvotra.Common.ServerProxyCommon.Instance.CheckPreliminaryOrder(pos.Key, newStatus, changeStatus);
                // For ids 12 and 15, a message "X" for 15 becomes the nominative name, then "№15:
                // X"; the comment and type are kept, and a single order's messages pass unchanged.
                errorMessages.AddRange(poses.Count <= 1
                                           ? errors
                                           : errors.Select(
                                               message =>
                                               new ErrorMessage(PreliminaryOrderVM.NominativeName +" №" + pos.Value + ": " + message.Text, message.Comment, message.Type)));
            }

            return errorMessages;
        }

        /// <summary>
        /// Same pattern as the other pre-creation checks: server messages, or one critical message
        /// if the call throws.
        /// </summary>
        List<ErrorMessage> CheckPreliminaryOrderBeforeCompetitionCreation(int orderId)
        {
            var errorMessages = new List<ErrorMessage>();
            try
            {
                errorMessages.AddRange(Velvotra.Common.ServerProxyCommon.Instance.CheckPreliminaryOrderBeforeCompetitionCreation(
                    orderId));
            }
            catch
            {
                errorMessages.Add(new ErrorMessage("Ошибка сервера", MessageType.Critical));
            }
            return errorMessages;
        }
        #endregion
        #region Вспомогательные методы

        /// <summary>
        /// An order's display number is its id as text, used in titles, prompts and message
        /// prefixes.
        /// </summary>
        string OrderName(DataRowView dataRowView)
        {
            return $"{dataRowView[_orderIdName]}";
        }
        #endregion
        #endregion
        #region Регистрация

        /// <summary>
        /// Обработка регистрации выбраных строк
        /// </summary>
        private void btnRegistaration_Click(object sender, RoutedEventArgs e)
        {
            // Registration works on all selected rows; the ids are parsed from their text with
            // Int32.Parse, which throws on a value that is not an integer.
            if (dgMain.SelectedItems.Count > 0)
            {
                Wnd_PreliminaryOrderRegistrationEdit wnd = new Wnd_PreliminaryOrderRegistrationEdit(dgMain.SelectedItems.Cast<DataRowView>().Select(row => Int32.Parse(row[_orderIdName].ToString())).ToArray()) { OwnerAny = this };
                if (wnd.ShowDialog() == true)
                    RefreshData();
            }
        }

        /// <summary>
        /// Binding needs its own permission, checked on click; without it only an error message is
        /// shown.
        /// </summary>
        private void btnBindPlanAndPurchase_Click(object sender, RoutedEventArgs e)
        {
            if (PermissionSet.LocalPermissions["PreliminaryOrder", "BindPreliminaryOrderAndPlanPos"])
            {
                var selectedRow = GetLastSelectedItem();
                if (selectedRow != null)
                {
                    // Any exception from creating or showing the binding window is caught with no
                    // message and no reload; the grid reloads only when the dialog returns true.
                    try
                    {
                        Wnd_BindPlanAndPurchase wnd = new Wnd_BindPlanAndPurchase(Convert.ToInt32(selectedRow[_orderIdName]), Velvotra.Common.Constants.EntityType.PreliminaryOrder) { OwnerAny = this, SingleRow = true };
                        wnd.ShowDialog();

                        if (wnd.DialogResult == true)
                            this.RefreshData();
                    }
                    catch
                    {
                    }
                }
            }
            else
                DXMessageBox.Show(this, "Недостаточно прав", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        #endregion
        #region 14.         Справочник предварительных заявок. Создание заявки на разработку из предварительной заявки
        /// <summary>
        /// Ticket creation is on when the "UseHelpDesk" parameter is set; the value comes from the
        /// parameters indexer.
        /// </summary>
        public bool AllowCreateTicket
        {
            get { return Parameters.Instance["UseHelpDesk"]; }
        }

        /// <summary>
        /// Builds one ticket entity per selected row from its id, the inherited-preliminary-order
        /// ticket type and the id text, and hands the list to the host through the event.
        /// </summary>
        private void btnCreateTicket_Click(object sender, RoutedEventArgs e)
        {
            if (dgMain.SelectedItems.Count > 0)
            {
                // The id serves both as the entity id and as its display text.
                var orderIDs =
                    dgMain
                        .SelectedItems
                        .Cast<DataRowView>()
                        .ToList()
                        .Select(x => new TicketEntity(Convert.ToInt32(x[_orderIdName]), (int)TicketTypes.TicketInheritedPreliminaryOrder, x[_orderIdName].ToString()))
                        .ToList();

                OnPreliminaryOrderTicketClick(this, new TicketEntityEventArgs(orderIDs));
            }
            else
            {
                DXMessageBox.Show("Не выбрана предварительная заявка.");
            }
        }

        /// <summary>
        /// Subscribers receive the ticket entities; with no subscriber the click has no effect
        /// beyond building the list.
        /// </summary>
        public event EventHandler<TicketEntityEventArgs> PreliminaryOrderTicketClick;
        protected virtual void OnPreliminaryOrderTicketClick(object sender, TicketEntityEventArgs e)
        {
            PreliminaryOrderTicketClick?.Invoke(sender, e);
        }
        #endregion
        #endregion
    }
}
