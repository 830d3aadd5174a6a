/*
 * Shows a grid of limits loaded through the "GetLimitsInfo" data provider and filtered either by a
 * date and year pair (when BasedOnDate is set) or by the TS column. The constructor fetches the
 * available limit dates from the server, then builds the default year and date filters; the filter
 * handlers rebuild them after a clear. Toolbar handlers act on the selected row or rows. They
 * check local permissions, often keyed by the row's Status, then open edit, status, history,
 * document and plan-position windows, and call RefreshData after a confirmed change. Excel import
 * runs on a MyBackgroundWorker: GetDataFromExcel parses the first worksheet into LimitFromExcel
 * entries and saves them to the server in batches, and GetDataFromExcelCompleted reports the
 * outcome on the UI side.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Spreadsheet;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.XtraSpreadsheet;
using Microsoft.Win32;
using Velvotra.Client.Operator.WPF.PurchasePlan;
using Velvotra.Client.Operator.WPF.Planning;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Messages.Entities.Plan.TenderPlan2020;
using Velvotra.Messages.Entities.PurchasePlan;
using Velvotra.Security;
using System.Windows.Input;
using Velvotra.Common.WPF.Limits;
namespace Velvotra.Client.Operator.WPF.Limits
{
    public partial class UC_Limits : ITools
    {
        /// <summary>
        /// Passed to Wnd_LimitEdit through OpenType: btnEdit_Click opens the window with ForEdit,
        /// btnMakeChanges_Click with ForMakeChanges.
        /// </summary>
        public enum OpenLimitEditType
        {
            ForEdit,
            ForMakeChanges
        }
        /// <summary>
        /// Created once in the constructor and used by btnLoad_Click to run the Excel import off
        /// the UI thread.
        /// </summary>
        private MyBackgroundWorker _myBackgroundWorker;

        /// <summary>
        /// Hands the XAML grid dgLimit to the base class as its main grid, so base filtering,
        /// paging and layout code work on it.
        /// </summary>
        public override GridControl dgMain
        {
            get { return dgLimit; }
        }

        public override StackPanelDropTarget stackPanelDropTarget
        {
            get { return this.spdtFilterPanel; }
        }

        /// <summary>
        /// Result of GetLimitsInfoWPF, fetched once in the constructor. Its "Dates" table supplies
        /// the default value of the date filter (first row) and the item list of the date filter
        /// control, so the code expects that table to exist.
        /// </summary>
        public DataSet LimitDates;

        public MainForm MainForm { get; set; }

        /// <summary>
        /// Builds a new list on every get from the "Qualifiers" table of AdditionalData; returns an
        /// empty list when that data is not a DataSet or has no such table.
        /// </summary>
        public List<Velvotra.Common.Qualifier> Qualifiers
        {
            get
            {
                List<Velvotra.Common.Qualifier> qualifiers = new List<Velvotra.Common.Qualifier>();
                DataSet additionalDataSet = this.AdditionalData.Data as DataSet;
                if (additionalDataSet != null && additionalDataSet.Tables.Contains("Qualifiers"))
                {
                    foreach (DataRow qualifierRow in additionalDataSet.Tables["Qualifiers"].Rows)
                    {
                        qualifiers.Add(new Velvotra.Common.Qualifier(qualifierRow));
                    }
                }
                return qualifiers;
            }
        }

        #region Конструкторы и related

        /// <summary>
        /// Set once in the constructor from SystemUUID.IsValdarixRepublic; when true the grid is
        /// filtered by date and year, otherwise by TS with no frozen filters in the panel.
        /// </summary>
        public bool BasedOnDate;

        /// <summary>
        /// Базовый конструктор, с типом "Limits"
        /// </summary>
        public UC_Limits()
            : base("Limits")
        {
            _myBackgroundWorker = new MyBackgroundWorker();

            this.BasedOnDate = SystemUUID.IsValdarixRepublic;

            // The default filter column follows the mode: "date" in date-based mode, "TS"
            // otherwise.
            this.DEFAULT_FILTER_COLUMN_NAME = this.BasedOnDate ? "date" : "TS";

            this.InitializeComponent();

            // Outside date mode no filter stays frozen in the panel, and any current filter is
            // dropped.
            if (!this.BasedOnDate)
            {
                this.spdtFilterPanel.FrozenFiltersCount = 0;
                this.ClearFilter();
            }
            // Must run before CreateDateFilter below, which reads the "Dates" table of this
            // result.
            LimitDates = ServerProxyCommon.Instance.GetLimitsInfoWPF();
            // Routes the grid's layout serialization events for collection items to the two
            // delegates, so saving and restoring the grid layout goes through them.
            dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.ShouldSerializeCollectionItemEvent, new DevExpress.Xpf.Core.Serialization.XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.CreateCollectionItemEvent, new DevExpress.Xpf.Core.Serialization.XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));

            // The year filter is created first. The first child of the filter panel, if it is a
            // CustomFilterControl, is captured so that, after CreateDateFilter replaces the "date"
            // entry with a new FilterData, the control can be pointed at the new object and show
            // the default date.
            this.CreateYearFilter();
            CustomFilterControl filterDateControl = null;
            if (this.stackPanelDropTarget.Children.Count > 0)
            {
                filterDateControl = this.stackPanelDropTarget.Children[0] as CustomFilterControl;
            }
            CreateDateFilter();
            // BasedOnDate is tested before the dictionary lookup, so outside date mode the "date"
            // entry is never read here.
            if (filterDateControl != null && BasedOnDate && this.FilterDictionary["date"] != null)
            {
                filterDateControl.FilterDataItem = this.FilterDictionary["date"];
            }

        }


        #endregion Конструкторы и related

        #region Переопределяемые  свойства и методы
        public override DevExpress.Xpf.Docking.DockLayoutManager dockLM
        {
            get { return this.dockLayoutManager; }
        }
        public override DevExpress.Xpf.Bars.BarManager bm
        {
            get { return this.barManager; }
        }

        public override UC_PageCounter pageCounter
        {
            get { return this.PageCounter; }
        }

        public override DevExpress.Xpf.Docking.LayoutPanel FiltersPanel
        {
            get { return this.lpFilters; }
        }
        public override DevExpress.Xpf.Docking.LayoutPanel ControlInspectorPanel
        {
            get { return this.lpControlInspector; }
        }
        public override DevExpress.Xpf.Bars.Bar ToolbarPanel
        {
            get { return this.tbToolbar; }
        }



        /// <summary>
        /// Name of the server method the base class calls to load the grid data.
        /// </summary>
        protected override string InternalDataProviderMethodName
        {
            get
            {
                return "GetLimitsInfo";
            }
        }

        /// <summary>
        /// Key under which the grid's column settings are saved and synchronized.
        /// </summary>
        protected override string synchronizeColumnsParametrName
        {
            get { return "ClientOperator_Limits_WPF"; }
        }

        /// <summary>
        /// Column the base class uses to tell rows apart.
        /// </summary>
        protected override string UniqueColumnName
        {
            get { return "QualifierCode"; }
        }
        /// <summary>
        /// Provider declared in XAML as the "GridData" resource; the as-cast yields null if that
        /// resource has another type.
        /// </summary>
        public override AsyncObjectDataProvider InternalDataProvider
        {
            get { return this.Resources["GridData"] as AsyncObjectDataProvider; }
        }

        /// <summary>
        /// Each button is visible only when the "Limits" section of the local permissions grants
        /// the matching right. Status change, history and make-changes buttons are not handled
        /// here; make-changes and delete check per-row rights when clicked.
        /// </summary>
        protected override void ApplyColumnsPremissionsScheme()
        {
            btnAdd.SetVisible(PermissionSet.LocalPermissions["Limits", "AddLimits"]);
            btnEdit.SetVisible(PermissionSet.LocalPermissions["Limits", "EditLimits"]);
            btnDelete.SetVisible(PermissionSet.LocalPermissions["Limits", "DeleteLimits"]);
            btnCreatePurchasePlanPos.SetVisible(PermissionSet.LocalPermissions["Limits", "CreatePurchasePlanPos"]);
            btnCreatePlanPos.SetVisible(PermissionSet.LocalPermissions["Limits", "CreatePlanPos"]);
            btnDocuments.SetVisible(PermissionSet.LocalPermissions["Limits", "ViewDocuments"]);
            btnLoad.SetVisible(PermissionSet.LocalPermissions["Limits", "LoadLimits"]);
        }
        #endregion Переопределяемые  свойства и методы

        #region Фильтрация
        /// <summary>
        /// Создание фильтра на основе даты
        /// </summary>
        public void CreateDateFilter()
        {
            // Replaces the "date" entry with a fresh FilterData. Text and combo value come from
            // the first row of "Dates", so the server's row order decides the default. When the
            // table is empty, today's date formatted by ToShortDateString in the current culture
            // is used. Outside date mode nothing happens and any existing entry is kept.
            if (this.BasedOnDate)
            {
                this.FilterDictionary["date"] = new FilterData();
                if (LimitDates.Tables["Dates"].Rows.Count > 0)
                {
                    this.FilterDictionary["date"].TextValue = LimitDates.Tables["Dates"].Rows[0]["date"].ToString();
                    this.FilterDictionary["date"].ComboBoxValues = LimitDates.Tables["Dates"].Rows[0]["date"].ToString();
                }
                else
                {
                    this.FilterDictionary["date"].TextValue = DateTime.Now.Date.ToShortDateString();
                    this.FilterDictionary["date"].ComboBoxValues = DateTime.Now.Date.ToShortDateString();
                }
                this.FilterDictionary["date"].FieldName = "date";
            }
        }
        
        /// <summary>
        /// Создание фильтра на основе года
        /// </summary>
        public void CreateYearFilter()
        {
            // Outside date mode nothing happens; otherwise the "Year" entry is replaced by a
            // filter holding the current calendar year as a four-digit string.
            if (this.BasedOnDate)
            {
                this.FilterDictionary["Year"] = new FilterData();
                this.FilterDictionary["Year"].TextValue = DateTime.Now.Year.ToString();
                this.FilterDictionary["Year"].FieldName = "Year";
            }
        }

        /// <summary>
        /// Adds a filter item to the panel for each saved name that still matches a grid column;
        /// names of removed columns are skipped.
        /// </summary>
        protected override void LoadGridParamsAdditionalActions()
        {
            if (this.FiltersItems != null)
            {
                foreach (string item in this.FiltersItems)
                {
                    if (this.dgMain.Columns[item] != null)
                    {
                        this.stackPanelDropTarget.AddFilterItem(this.dgMain.Columns[item]);
                    }
                }
            }
            // In date mode "date" must be among the filter field names; the Contains check keeps
            // it from being added twice across reloads.
            if (this.BasedOnDate)
            {
                if (!this.stackPanelDropTarget.FilterFieldNames.Contains("date"))
                {
                    this.stackPanelDropTarget.FilterFieldNames.Add("date");
                }
            }

            // Each sum column gets its cell template from the grid's resources, only if the column
            // exists; a missing or mistyped resource leaves CellTemplate null through the as-cast.
            if (this.dgMain.Columns["Sum_Contract"] != null)
            {
                this.dgMain.Columns["Sum_Contract"].CellTemplate = this.dgMain.Resources["ContractsCellTemplate"] as DataTemplate;
            }
            if (this.dgMain.Columns["Sum_Dogovor"] != null)
            {
                this.dgMain.Columns["Sum_Dogovor"].CellTemplate = this.dgMain.Resources["DogovorsCellTemplate"] as DataTemplate;
            }
            if (this.dgMain.Columns["Sum_Competition"] != null)
            {
                this.dgMain.Columns["Sum_Competition"].CellTemplate = this.dgMain.Resources["CompetitionsCellTemplate"] as DataTemplate;
            }
        }
        
        /// <summary>
        /// Задает значения точного фильтра на основе выделенной ячейки
        /// </summary>
        /// <param name="filterData"></param>
        protected override void SetFilterItemDataFromCellValue(FilterData filterData)
        {
            // Display columns are filtered by the id column behind them, matched
            // case-insensitively through ToLower. For example, a focused cell in "Cust_Name" sets
            // ComboBoxValues to that row's Cust_Id as a string. Columns not listed leave
            // filterData as it is.
            string lowerFieldName = this.dgMain.CurrentColumn.FieldName.ToLower();
            switch (lowerFieldName)
            {
                case "cust_name":
                    filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("Cust_Id").ToString();
                    break;
                case "customers":
                    filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("CustomersID").ToString();
                    break;
                case "user_name":
                    filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("User_Id").ToString();
                    break;
                case "competition_type_text":
                    filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("Type").ToString();
                    break;
                case "comp_status_text":
                    filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("Comp_Status").ToString();
                    break;
                case "statustext":
                    filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("Status").ToString();
                    break;
                case "budgetname":
                    filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("BudgetCode").ToString();
                    break;
                default:
                    break;
            }
        }

        public event EventHandler LimitsDetailsContractsCellClick;

        /// <summary>
        /// Raises LimitsDetailsContractsCellClick for subscribers, if any, passing the
        /// CellClickEventArgs as plain EventArgs.
        /// </summary>
        protected virtual void OnLimitsDetailsContractsCellClick(object sender, CellClickEventArgs e)
        {
            if (LimitsDetailsContractsCellClick != null)
                LimitsDetailsContractsCellClick(sender, e);
        }
        
        /// <summary>
        /// Acts only when the sender is a Label. The row comes from the grid's selected item, not
        /// from the clicked element. Its "date" is passed as both range start and end, together
        /// with its Year and QualifierCode, to LimitsContractsDetails. The agency is -1 when no
        /// authorized agency is selected. The result is shown modally in AcceptedLimitsList in
        /// Contracts mode.
        /// </summary>
        private void Contracts_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Label)
            {
                DataRowView row = this.dgMain.SelectedItem as DataRowView;
                if (row != null)
                {
                    DataSet data = ServerProxyCommon.Instance.LimitsContractsDetails(Convert.ToDateTime(row.Row["date"]), Convert.ToDateTime(row.Row["date"]), Convert.ToInt32(row.Row["Year"]), row.Row["QualifierCode"].ToString());
                  Velvotra.Common.AuthorizedAgency authAgency = GlobalOperatorInfo.SelectedAuthorizedAgency;
                    int agency = authAgency == null ? -1 : authAgency.Id;
                  Velvotra.Common.WPF.Limits.AcceptedLimitsList accepptedLimitsList = new Velvotra.Common.WPF.Limits.AcceptedLimitsList(data, AcceptedLimitsList.SelectedType.Contracts, row.Row["QualifierCode"].ToString()) { Agency = agency };
                    accepptedLimitsList.ShowDialog();
                }
            }
        }

        public event EventHandler LimitsDetailsDogovorsCellClick;

        /// <summary>
        /// Raises LimitsDetailsDogovorsCellClick for subscribers, if any.
        /// </summary>
        protected virtual void OnLimitsDetailsDogovorsCellClick(object sender, CellClickEventArgs e)
        {
            if (LimitsDetailsDogovorsCellClick != null)
                LimitsDetailsDogovorsCellClick(sender, e);
        }
        
        /// <summary>
        /// Same flow as Contracts_OnMouseLeftButtonUp, but it queries LimitsDogovorsDetails and
        /// opens AcceptedLimitsList in Dogovors mode.
        /// </summary>
        private void Dogovors_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Label)
            {
                DataRowView row = this.dgMain.SelectedItem as DataRowView;
                if (row != null)
                {
                    DataSet data = ServerProxyCommon.Instance.LimitsDogovorsDetails(Convert.ToDateTime(row.Row["date"]), Convert.ToDateTime(row.Row["date"]), Convert.ToInt32(row.Row["Year"]), row.Row["QualifierCode"].ToString());
                  Velvotra.Common.AuthorizedAgency authAgency = GlobalOperatorInfo.SelectedAuthorizedAgency;
                    int agency = authAgency == null ? -1 : authAgency.Id;
                  Velvotra.Common.WPF.Limits.AcceptedLimitsList accepptedLimitsList = new Velvotra.Common.WPF.Limits.AcceptedLimitsList(data, AcceptedLimitsList.SelectedType.Dogovors, row.Row["QualifierCode"].ToString()) { Agency = agency};
                    accepptedLimitsList.ShowDialog();
                }
            }
        }
        
        public event EventHandler LimitsDetailsCompetitionsCellClick;

        /// <summary>
        /// Raises LimitsDetailsCompetitionsCellClick for subscribers, if any.
        /// </summary>
        protected virtual void OnLimitsDetailsCompetitionsCellClick(object sender, CellClickEventArgs e)
        {
            if (LimitsDetailsCompetitionsCellClick != null)
                LimitsDetailsCompetitionsCellClick(sender, e);
        }
        
        /// <summary>
        /// Same flow as Contracts_OnMouseLeftButtonUp, but it queries LimitsCompetitionsDetails and
        /// opens AcceptedLimitsList in Competitions mode.
        /// </summary>
        private void Competitions_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Label)
            {
                DataRowView row = this.dgMain.SelectedItem as DataRowView;
                if (row != null)
                {
                    DataSet data = ServerProxyCommon.Instance.LimitsCompetitionsDetails(Convert.ToDateTime(row.Row["date"]), Convert.ToDateTime(row.Row["date"]), Convert.ToInt32(row.Row["Year"]), row.Row["QualifierCode"].ToString());
                  Velvotra.Common.AuthorizedAgency authAgency = GlobalOperatorInfo.SelectedAuthorizedAgency;
                    int agency = authAgency == null ? -1 : authAgency.Id;
                  Velvotra.Common.WPF.Limits.AcceptedLimitsList accepptedLimitsList = new Velvotra.Common.WPF.Limits.AcceptedLimitsList(data, AcceptedLimitsList.SelectedType.Competitions, row.Row["QualifierCode"].ToString()) { Agency = agency };
                    accepptedLimitsList.ShowDialog();
                }
            }
        }

        #endregion Фильтрация

        #region Обработчики событий

        /// <summary>
        /// When a CustomFilterControl loads, its choices are bound to the "Dates" table and its
        /// management images are hidden; other senders are ignored.
        /// </summary>
        private void FrameworkElement_OnLoaded(object sender, RoutedEventArgs e)
        {
            CustomFilterControl filterControl = sender as CustomFilterControl;
            if (filterControl != null)
            {
                filterControl.ItemsSource = LimitDates.Tables["Dates"];
                filterControl.ManageImagesVisible = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Clears the filter, then handles the date control in the first slot of the panel. If the
        /// "date" entry is null, the default date and year filters are rebuilt. Otherwise the text
        /// the control holds is copied into the date filter, so a date the user picked survives the
        /// clear. The auto-filter row is refreshed in every case.
        /// </summary>
        private void ButtonInfo_OnClick(object sender, RoutedEventArgs e)
        {
            this.ClearFilter();
            if (this.stackPanelDropTarget.Children.Count > 0)
            {
                CustomFilterControl FilterDateControl = this.stackPanelDropTarget.Children[0] as CustomFilterControl;
                if (FilterDateControl != null)
                {
                    if (this.FilterDictionary["date"] == null)
                    {
                        this.CreateDateFilter();
                        this.CreateYearFilter();
                    }
                    else
                    {
                        this.FilterDictionary["date"].TextValue = FilterDateControl.FilterDataItem.TextValue;
                    }
                }
            }
            RefreshAutoFilterRowValues();
        }

        /// <summary>
        /// Clears the filter and stops if the panel has no children. Otherwise it rebuilds the
        /// default date filter and points the first panel control at the new FilterData, so the
        /// control shows the default date instead of the old object.
        /// </summary>
        private void BbiClearFilterDictionary_OnItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            this.ClearFilter();
            if (this.stackPanelDropTarget.Children.Count == 0)
            {
                return;
            }
            CustomFilterControl FilterDateControl = this.stackPanelDropTarget.Children[0] as CustomFilterControl;
            this.CreateDateFilter();
            if (FilterDateControl != null && this.FilterDictionary["date"] != null)
            {
                FilterDateControl.FilterDataItem = this.FilterDictionary["date"];
            }
        }
        /// <summary>
        /// The base handler runs first; IsConstructed is reset only after it has processed the new
        /// additional data.
        /// </summary>
        private void AdditionalData_OnDataChanged(object sender, EventArgs e)
        {
            AdditionalData_DataChanged(sender, e);
            this.IsConstructed = false;
        }

        /// <summary>
        /// Opens an empty limit editor with editing allowed; the grid reloads only when the dialog
        /// returns true, and a false or null result leaves it as it is.
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            Wnd_LimitEdit wnd_LimitEdit = new Wnd_LimitEdit { AllowEdit = true };
            bool? dialogResult = wnd_LimitEdit.ShowDialog();
            if (dialogResult != null && (bool)dialogResult == true)
            {
                RefreshData();
            }
        }

        /// <summary>
        /// Does nothing without a selected row. The edit right is looked up as the row's Status
        /// plus "-Edit" (Status "A" gives "A-Edit"); without it the window still opens, with
        /// AllowEdit false. The grid is not reloaded afterwards.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            DataRowView limit = this.dgMain.SelectedItem as DataRowView;
            if (limit == null)
                return;
            Wnd_LimitEdit wnd_LimitEdit = new Wnd_LimitEdit(limit.Row.Field<int>("GRBSLiabilities_Id")) { Title = "Редактирование лимита", AllowEdit = PermissionSet.LocalPermissions["Limits", limit.Row.Field<string>("Status") + "-Edit"], OpenType = OpenLimitEditType.ForEdit};
            wnd_LimitEdit.ShowDialog();
        }

        /// <summary>
        /// The delete right lives in the "LimitOn" section under "&lt;Status&gt;-DELETED". When it
        /// is granted, the limit is deleted by GRBSLiabilities_Id at once and the grid reloads.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            DataRowView limit = this.dgMain.SelectedItem as DataRowView;
            if (limit == null)
                return;
            if (!PermissionSet.LocalPermissions["LimitOn", limit.Row.Field<string>("Status") + "-DELETED"])
            {
                DXMessageBox.Show("Недостаточно прав, для удаления в этом статусе", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            ServerProxyCommon.Instance.DeleteLimit(limit.Row.Field<int>("GRBSLiabilities_Id"));
            RefreshData();
        }

        /// <summary>
        /// Every selected row must have the same StatusName. Comparing each row with the next is
        /// enough because equality carries through: for A, A, B the check stops at the second pair.
        /// A multi-row change also needs a Yes to the confirmation dialog.
        /// </summary>
        private void btnChangeStatus_Click(object sender, RoutedEventArgs e)
        {
            List<DataRowView> limits = this.dgMain.SelectedItems.Cast<DataRowView>().ToList();
            if (limits.Count == 0)
                return;
            if (limits.Count > 1)
            {
                for (int i = 0; i < limits.Count() - 1; i++)
                {
                    if (string.CompareOrdinal(limits[i]["StatusName"].ToString(), limits[i + 1]["StatusName"].ToString()) != 0)
                    {
                        DXMessageBox.Show(string.Format("Невозможно сменить статусы у {0} лимитов, так как они имеют различные значения", limits.Count),
                            "Предупреждение", MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }
                }
                if (DXMessageBox.Show(string.Format("Вы уверены что хотите изменить статус у {0} лимитов одновременно?", limits.Count),
                "Предупреждение", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }
            }
            // Status choices come from the "LimitStatus" table of AdditionalData; without that
            // table the handler stops silently.
            DataSet LimitDDLDataSet = this.AdditionalData.Data as DataSet;
            if (LimitDDLDataSet == null || !LimitDDLDataSet.Tables.Contains("LimitStatus"))
                return;
            // Offers each LimitStatus row whose StatusName is not the text 'NULL' and for which
            // "LimitOn" grants "<Status of the first selected row>-<StatusName>". It maps
            // StatusName to StatusText; duplicate StatusName values would make ToDictionary throw.
            Wnd_ChangeStatusCommon changeStatus = new Wnd_ChangeStatusCommon(LimitDDLDataSet.Tables["LimitStatus"].Select("StatusName <> 'NULL'").Where(status => PermissionSet.LocalPermissions["LimitOn", string.Format("{0}-{1}", limits[0]["Status"], status["StatusName"])]).ToDictionary(status => status.Field<string>("StatusName"), status => status.Field<string>("StatusText")))
            { WindowStartupLocation = WindowStartupLocation.CenterScreen };
            bool? dialogResult = changeStatus.ShowDialog();
            if (dialogResult != null && (bool)dialogResult == true)
            {
                string status = changeStatus.SelectedStatusId;
                List<int> limitsId = limits.Select(limit => limit.Row.Field<int>("GRBSLiabilities_Id")).ToList();
                string note = string.Empty;
                // If the chosen status has NoteRequired set, a comment is asked for, and a false
                // result from that window cancels the whole change.
                if ((bool)LimitDDLDataSet.Tables["LimitStatus"].Select("StatusName = '" + status + "'").First()["NoteRequired"])
                {
                    Wnd_TextEdit noteWindow = new Wnd_TextEdit { Title = "Комментарий", WindowStartupLocation = WindowStartupLocation.CenterOwner };
                    noteWindow.ShowDialog();
                    if (noteWindow.DialogResult == false)
                    {
                        return;
                    }
                    note = noteWindow.SavedTextValue;
                }
                // One server call changes every selected limit to the same status with the same
                // note, then the grid reloads.
                ServerProxyCommon.Instance.ChangeLimitStatus(limitsId, status, note);
                RefreshData();
            }
        }

        /// <summary>
        /// The history is looked up by the row's "Parent" value, not by GRBSLiabilities_Id; the
        /// window opens only when the server returns a journal.
        /// </summary>
        private void btnHistory_Click(object sender, RoutedEventArgs e)
        {
            DataRowView limit = this.dgMain.SelectedItem as DataRowView;
            if (limit == null)
                return;
            WebJournalHistory webJournalHistory = ServerProxyCommon.Instance.GetWebDocJournalRootData("Limit", limit.Row.Field<int>("Parent"));
            if (webJournalHistory != null)
            {
                new Wnd_History(webJournalHistory) { Title = "История лимита", ShowData = true }.ShowDialog();
            }
        }

        /// <summary>
        /// Needs the right "&lt;Status&gt;-MakeChanges" in the "Limits" section. The server's
        /// pre-check results are shown by ShowCheckResultsAndAsk, and the editor opens only when
        /// that returns true. The grid reloads only when the editor returns true.
        /// </summary>
        private void btnMakeChanges_Click(object sender, RoutedEventArgs e)
        {
            DataRowView limit = this.dgMain.SelectedItem as DataRowView;
            if (limit == null)
                return;
            if (!PermissionSet.LocalPermissions["Limits", limit.Row.Field<string>("Status") + "-MakeChanges"])
            {
                DXMessageBox.Show("Недостаточно прав", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            int limitId = limit.Row.Field<int>("GRBSLiabilities_Id");

            if (GeneralMethods.ShowCheckResultsAndAsk(this,
                    ServerProxyCommon.Instance.CheckLimitBeforeMakeChange(limitId),
                    "Внесение изменений невозможно",
                    "Некоторые данные внесены некорректно, продолжить?"))
            {

              
            Wnd_LimitEdit wnd_LimitEdit = new Wnd_LimitEdit(limitId) { Title = "Внесение изменений", OpenType = OpenLimitEditType.ForMakeChanges, AllowEdit = true };
            bool? dialogResult = wnd_LimitEdit.ShowDialog();
            if (dialogResult != null && (bool)dialogResult == true)
            {
                RefreshData();
            }
        }
        }

        /// <summary>
        /// Does nothing until column metadata has been loaded. After the base templates are
        /// applied, the "Cust_Name" column is tagged with the KBK filter type; being set after the
        /// base call, this is its final value.
        /// </summary>
        protected override void ApplyAutoFilterTemplates()
        {
          if (ColumnsDataDB == null || ColumnsDataDB.Length == 0)
            return;
          
          base.ApplyAutoFilterTemplates();
          
          if (dgMain.Columns["Cust_Name"] != null)
            {
                dgMain.Columns["Cust_Name"].Tag = FilterControlType.KBK;
            }

        }
        /// <summary>
        /// The right is checked again at click time, not only through button visibility. The
        /// loading flag is raised while the position is created. The finally block resets the flag
        /// and re-enables the button even when CreatePurchasePlanPos throws, and the catch then
        /// ends the handler.
        /// </summary>
        private void btnCreatePurchasePlanPos_Click(object sender, RoutedEventArgs e)
        {
            if (PermissionSet.LocalPermissions["Limits", "CreatePurchasePlanPos"])
            {
                try
                {
                    this.IsMainDataLoading = true;
                    DataRowView limit = GetLastSelectedItem();
                    if (limit != null)
                    {
                        btnCreatePurchasePlanPos.IsEnabled = false;
                        CreatePurchasePlanPos(limit);
                        btnCreatePurchasePlanPos.IsEnabled = true;
                    }
                    else
                    {
                        DXMessageBox.Show(this, "Не выбран ни один лимит", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                catch { return; }
                finally
                {
                    this.IsMainDataLoading = false;
                    btnCreatePurchasePlanPos.IsEnabled = true;
                }
            }
            else
            {
                DXMessageBox.Show(this, "Недостаточно прав", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// After a Yes confirmation and the server pre-check, the server builds purchase-plan
        /// position data from the limit and it opens in the position editor. The grid reloads once
        /// the editor closes, whatever its result; a null result from the server is reported as an
        /// error instead.
        /// </summary>
        private void CreatePurchasePlanPos(DataRowView limit)
        {
            if (DXMessageBox.Show("Вы уверены что хотите создать строку плана закупок?", "Предупреждение", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                int limitId = limit.Row.Field<int>("GRBSLiabilities_Id");
                if (GeneralMethods.ShowCheckResultsAndAsk(this,
                        ServerProxyCommon.Instance.CheckLimitBeforePurchasePlanPosCreation(limitId),
                        "Создание строки плана закупок невозможно, так как данные по лимиту заполнены с ошибками.", "Некоторые данные внесены некорректно, продолжить?"))
                {
                    PurchasePositionData create = ServerProxyCommon.Instance.CreatePurchasePlanPosPosFromLimit(limitId);
                    if (create != null)
                    {
                        Wnd_PurchasePositionEdit ppEdit = new Wnd_PurchasePositionEdit(create) { OwnerAny = this };
                        ppEdit.OwnerAny = this;
                        ppEdit.ShowDialog();
                        RefreshData();
                    }
                    else
                    {
                        DXMessageBox.Show(this, "Строка плана закупок не создана!", "Создание заявки", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
        }
        /// <summary>
        /// Same guard and loading-flag flow as btnCreatePurchasePlanPos_Click, gated by the
        /// "CreatePlanPos" right and calling CreatePlanPos.
        /// </summary>
        private void btnCreatePlanPos_Click(object sender, RoutedEventArgs e)
        {
            if (PermissionSet.LocalPermissions["Limits", "CreatePlanPos"])
            {
                try
                {
                    this.IsMainDataLoading = true;
                    DataRowView limit = GetLastSelectedItem();
                    if (limit != null)
                    {
                        btnCreatePurchasePlanPos.IsEnabled = false;
                        CreatePlanPos(limit);
                        btnCreatePurchasePlanPos.IsEnabled = true;
                    }
                    else
                    {
                        DXMessageBox.Show(this, "Не выбран ни один лимит", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                catch { return; }
                finally
                {
                    this.IsMainDataLoading = false;
                    btnCreatePurchasePlanPos.IsEnabled = true;
                }
            }
            else
            {
                DXMessageBox.Show(this, "Недостаточно прав", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Same flow as CreatePurchasePlanPos, but with the plan-graph pre-check and
        /// CreatePlanPosFromLimit. The PlanPos2020Data result opens in wnd_PlanPosEdit, and the
        /// grid reloads after it closes.
        /// </summary>
        private void CreatePlanPos(DataRowView limit)
        {
            if (DXMessageBox.Show("Вы уверены что хотите создать строку плана-графика?", "Предупреждение", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                int limitId = limit.Row.Field<int>("GRBSLiabilities_Id");

                if (GeneralMethods.ShowCheckResultsAndAsk(this,
                        ServerProxyCommon.Instance.CheckLimitBeforePlanPosCreation(limitId),
                        "Создание строки плана-графика невозможно, так как данные по лимиту заполнены с ошибками.", "Некоторые данные внесены некорректно, продолжить?"))
                {
                    PlanPos2020Data create = ServerProxyCommon.Instance.CreatePlanPosFromLimit(limitId);
                    if (create != null)
                    {
                        wnd_PlanPosEdit ppEdit = new wnd_PlanPosEdit(create, false) { OwnerAny = this };
                        ppEdit.OwnerAny = this;
                        ppEdit.ShowDialog();
                        RefreshData();
                    }
                    else
                    {
                        DXMessageBox.Show(this, "Строка плана закупок не создана!", "Создание заявки", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the documents window for the customer id in the row's Cust_Id column; nothing
        /// happens without a selected row.
        /// </summary>
        private void btnDocuments_Click(object sender, RoutedEventArgs e)
        {
            DataRowView limit = GetLastSelectedItem();
            if (limit != null)
            {
                Wnd_LimitsDocuments wnd_LimitsDocuments = new Wnd_LimitsDocuments(Convert.ToInt32(limit["Cust_Id"]));
                wnd_LimitsDocuments.ShowDialog();
            }
        }

        /// <summary>
        /// The first dialog states the required column order; any answer but Yes stops. In the
        /// second dialog Yes keeps zero sums, No drops them (noZeroKBK becomes true) and Cancel
        /// stops.
        /// </summary>
        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            if (DXMessageBox.Show(
                "Удостоверьтесь, что в импортуруемом EXCEL файле имеются\r\nвсе перечисленные колонки и они находятся на первом листе в таком порядке:\r\n1. ИНН Заказчика\r\n2. КПП Заказчика\r\n3. АДМ\r\n4. КФО\r\n5. КБК\r\n6. Сумма1\r\n7. Сумма2\r\n8. Сумма3\r\n9. Планируемый период\r\nПродолжить?",
                "Внимание", MessageBoxButton.YesNoCancel, MessageBoxImage.Information) != MessageBoxResult.Yes)
                return;

            System.Windows.Forms.OpenFileDialog openFileDialog =
                new System.Windows.Forms.OpenFileDialog { Filter = "Файл Excel|*.XLSX;*.XLS" };

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                MessageBoxResult question = DXMessageBox.Show(
                    "При загрузке лимитов нулевые суммы КБК по году могут быть загружены в реестр или пропущены.\r\nЗагрузить нулевые суммы в реестр?\r\nДа - будут приняты нулевые суммы\r\nНет - нулевые суммы будут проигнорированы\r\nОтмена - Отменить операцию",
                    "нули", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

                if (question == MessageBoxResult.Cancel)
                    return;

                bool noZeroKBK = question == MessageBoxResult.No;

                // The loading flag set here is cleared by GetDataFromExcelCompleted. The file path
                // and flag travel to the worker as an object array in that fixed order.
                this.IsMainDataLoading = true;

                _myBackgroundWorker.UseBackgroundWorker(this.GetDataFromExcel,//works in background
                                                   this.GetDataFromExcelCompleted,//works when background task is completed
                                                   new object[] { openFileDialog.FileName, noZeroKBK });
            }
        }

        /// <summary>
        /// Runs on the worker thread. It reads its arguments by position, path then flag, and
        /// stores the list of server error messages as the result. If the argument is not an object
        /// array, an empty list is returned.
        /// </summary>
        private void GetDataFromExcel(object sender, DoWorkEventArgs args)
        {
            object[] param = args.Argument as object[];
            List<ErrorMessage> errors = new List<ErrorMessage>();
            if (param != null)
            {
                string filePath = param[0].ToString();
                bool noZeroKBK = (bool)param[1];
                SpreadsheetControl spreadsheetControl = new SpreadsheetControl { AllowDrop = false };

                // Parsing goes ahead when loading succeeds or the document already has worksheets;
                // otherwise a WarningException reaches the completed handler as args.Error.
                if (spreadsheetControl.LoadDocument(filePath) || spreadsheetControl.Document?.Worksheets?.Count > 0)
                {
                    Worksheet worksheet = spreadsheetControl.Document.Worksheets[0];

                    List<LimitFromExcel> LimitList = new List<LimitFromExcel>();
                    try
                    {
                        // Scans column A from row 0 for a cell containing "ИНН", up to row
                        // min(RowCount - 1, 10). With 50 used rows and the header in row 2, the
                        // loop stops at 2 and data starts at row 3. Reaching the limit row counts
                        // as not found, even if that row holds the header.
                        Range range = worksheet.GetUsedRange();
                        int headerRowNum = 0;
                        while (!worksheet.Cells[headerRowNum, 0].DisplayText.Replace("\r\n", " ").Trim().Contains("ИНН") && headerRowNum < (range.RowCount - 1 <= 10 ? range.RowCount - 1 : 10))
                        {
                            headerRowNum++;
                        }
                        if (headerRowNum == (range.RowCount - 1 <= 10 ? range.RowCount - 1 : 10))
                        {
                            throw new UserErrorException("Не найдена таблица или нарушен порядок столбцов");
                        }
                        headerRowNum++;

                        // Columns are read in order through i: 0 INN, 1 KPP, 2 ADM, 3 KFO, 4 KBK.
                        // Line breaks and spaces are stripped. A cell that fails to read gives an
                        // empty string, or "00" for KFO.
                        for (int rowNum = headerRowNum; rowNum <= range.RowCount - 1; rowNum++)
                        {
                            int i = 0;
                            LimitFromExcel limit = new LimitFromExcel();
                            try //ИНН
                            {
                                limit.INN = worksheet.Cells[rowNum, i++].DisplayText.Replace("\r\n", " ").Replace(" ", "").Trim();
                            }
                            catch
                            {
                                limit.INN = String.Empty;
                            }
                            try //КПП
                            {
                                limit.KPP = worksheet.Cells[rowNum, i++].DisplayText.Replace("\r\n", " ").Replace(" ", "").Trim();
                            }
                            catch
                            {
                                limit.KPP = String.Empty;
                            }
                            try //АДМ
                            {
                                limit.ADM = worksheet.Cells[rowNum, i++].DisplayText.Replace("\r\n", " ").Replace(" ", "").Trim();
                            }
                            catch
                            {
                                limit.ADM = String.Empty;
                            }
                            try //КФО
                            {
                                limit.KFO = worksheet.Cells[rowNum, i++].DisplayText.Replace("\r\n", " ").Replace(" ", "").Trim();
                            }
                            catch
                            {
                                limit.KFO = "00";
                            }
                            try //КБК
                            {
                                limit.KBK = worksheet.Cells[rowNum, i++].DisplayText.Replace("\r\n", " ").Replace(" ", "").Trim();
                            }
                            catch
                            {
                                limit.KBK = String.Empty;
                            }
                            try //ПериодРеализации
                            {
                                // The period is read from column i + 3, which is 8, without
                                // advancing i, so the sums still start at column 5. A
                                // nine-character value shaped like YYYY-YYYY gives the start from
                                // characters 0 to 3 and the end from 5 to 8. Any other length, or
                                // non-numeric parts, gives the current year to the current year
                                // plus 2.
                                string period = worksheet.Cells[rowNum, i + 3].DisplayText.Replace("\r\n", " ").Replace(" ", "").Trim();
                                if (!String.IsNullOrWhiteSpace(period) && period.Length == 9)
                                {
                                    limit.PeriodStartYear = Convert.ToInt32(period.Substring(0, 4));
                                    limit.PeriodEndYear = Convert.ToInt32(period.Substring(5, 4));
                                }
                                else
                                {
                                    limit.PeriodStartYear = DateTime.Now.Year;
                                    limit.PeriodEndYear = DateTime.Now.Year + 2;
                                }
                            }
                            catch
                            {
                                limit.PeriodStartYear = DateTime.Now.Year;
                                limit.PeriodEndYear = DateTime.Now.Year + 2;
                            }

                            // Columns 5, 6 and 7 become three entries, each a copy of the row's
                            // base entry with Year set to the start year plus 0, 1 or 2. Sum is
                            // set only when the text parses as a decimal in the current culture.
                            for (int yearGap = 0; yearGap < 3; yearGap++)
                            {
                                LimitFromExcel workLimit = limit.GetCopy();
                                try //Сумма (начиная с первого года)
                                {
                                    string inputData = worksheet.Cells[rowNum, i++].DisplayText.Replace("\r\n", " ").Replace(" ", "").Trim();
                                    decimal sum;
                                    if (decimal.TryParse(inputData, out sum))
                                    {
                                        workLimit.Sum = sum;
                                    }
                                }
                                catch
                                {
                                    workLimit.Sum = 0.0m;
                                }
                                workLimit.Year = limit.PeriodStartYear + yearGap;
                                // With noZeroKBK set, entries with Sum of zero or below are
                                // dropped. For sums "100", "0" and "50", only the first and third
                                // years are kept.
                                if (workLimit.Sum > 0 || !noZeroKBK)
                                    LimitList.Add(workLimit);
                            }
                            // Entries are sent to the server in batches. The check runs after each
                            // row, which adds up to three entries, so a batch can hold up to 502
                            // (499 + 3).
                            if (LimitList.Count >= 500)
                            {
                                errors.AddRange(ServerProxyCommon.Instance.SaveLimitsFromExcel(LimitList.ToArray()));
                                LimitList.Clear();
                            }
                        }
                    }
                    catch (Exception ext)
                    {
                        throw ext;
                    }
                    finally
                    {
                        // Whatever is left in the list is sent even when parsing stopped with an
                        // exception, so rows read before a failing row still reach the server. If
                        // nothing is left, an empty array is sent.
                        errors.AddRange(ServerProxyCommon.Instance.SaveLimitsFromExcel(LimitList.ToArray()));
                    }
                }
                else
                {
                    throw new WarningException("Неверный формат файла Excel");
                }
            }

            // The result is set only when no exception escaped; otherwise the completed handler
            // sees args.Error instead.
            args.Result = errors;
        }

        /// <summary>
        /// Clears the loading flag first. On success the server errors are shown through
        /// ShowCheckResultsAndAsk, and then the success message follows. When the worker threw, the
        /// exception message is shown instead.
        /// </summary>
        private void GetDataFromExcelCompleted(object sender, RunWorkerCompletedEventArgs args)
        {
            this.IsMainDataLoading = false;
            if (args.Error == null && args.Result != null)
            {
                List<ErrorMessage> errors = args.Result as List<ErrorMessage>;
                GeneralMethods.ShowCheckResultsAndAsk(this, errors, "Не все лимиты были загружены!");
            }
            if (!String.IsNullOrWhiteSpace(args.Error?.Message))
            {
                DXMessageBox.Show("Данные из файла не были загружены! " + args.Error.Message, "Загрузка Excel файла", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                DXMessageBox.Show("Данные из файла успешно загружены!", "Загрузка Excel файла", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
    }
    #endregion Обработчики событий
}
