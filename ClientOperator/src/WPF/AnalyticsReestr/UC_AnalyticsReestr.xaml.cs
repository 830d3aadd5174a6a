/*
 * Shows an analytics register grid, keyed by customer, inside a docked workspace supplied by the
 * CustomUserControl base. The overrides give that base its concrete panels, toolbar and page
 * counter, the data provider method name, the column-sync parameter key and the unique Cust_Id
 * column. Once the grid parameters are loaded, permission checks choose which sum columns get
 * clickable cell templates. Clicking such a cell packs the focused row's budget, qualifier,
 * customer and year fields into a pipe-separated FilterData string and raises a matching public
 * event for a subscriber to act on. A reload button asks the server proxy to rebuild the analytics
 * data.
 */
using DevExpress.Xpf.Grid;
using Velvotra.Client.Operator;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Tools;
using Velvotra.Config;
using Velvotra.Messages;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Security;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Velvotra.Client.Operator.WPF.AnalyticsReestr
{
    using Common = Velvotra.Common;  // Common.WPF / Common.Parameters below, not the namespace Velvotra.Client.Common
    /// <summary>
    /// Interaction logic for UC_AnalyticsReestr.xaml
    /// </summary>
    public partial class UC_AnalyticsReestr : Common.WPF.Tools.InternalControls.CustomUserControl, Messages.Entities.Interfaces.ITools
    {
        /// <summary>
        /// Passes "AnalyticsReestr" to the base as this control's identifier, then wires grid
        /// layout serialization, filter-panel refresh and help topics.
        /// </summary>
        public UC_AnalyticsReestr()
            : base("AnalyticsReestr")
        {
            // Read from the parameters store before InitializeComponent so the default filter
            // column is known when the XAML-built controls are created.
            DEFAULT_FILTER_COLUMN_NAME = Common.Parameters.Instance.GetValue("DefaultFilterColumnAnalyticsReestr");

            InitializeComponent();
            // Raised right after the visual tree exists so bindings on FilterDictionary re-read it
            // now that the control is initialised.
            OnPropertyChanged("FilterDictionary");

            // Lets the DevExpress layout serializer ask this control whether each collection item
            // of the grid should be saved when the layout is stored.
            dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.ShouldSerializeCollectionItemEvent,
                new DevExpress.Xpf.Core.Serialization.XtraShouldSerializeCollectionItemEventHandler(this.ShouldSerializeCollectionItemDelegate));
            // Lets the serializer ask this control to create collection items of the grid when a
            // saved layout is restored.
            dgMain.AddHandler(DevExpress.Xpf.Core.Serialization.DXSerializer.CreateCollectionItemEvent,
                new DevExpress.Xpf.Core.Serialization.XtraCreateCollectionItemEventHandler(this.CreatecollectionItemDelegate));

            // Each change of a value in the filter drop panel re-syncs the grid's auto-filter row
            // with the panel.
            stackPanelDropTarget.ValueUpdated += (s, e) =>
            {
                RefreshAutoFilterRowValues();
            };

            // Each element gets its own help topic key, so help shown for the filters, config
            // inspector, work area and grid can differ.
            VelvotraHelpProvider.AddHelpProvider(lpFilters, "DevExPanelFilter");
            VelvotraHelpProvider.AddHelpProvider(lpControlInspector, "DevExPanelConfig");
            VelvotraHelpProvider.AddHelpProvider(dpWorkArea, "ReestrCommon");
            VelvotraHelpProvider.AddHelpProvider(dgAnalytics, "ReestrSearch");
        }

        #region UI - elements

        /// <summary>
        /// The base works only through these overrides, so each one must return the element of the
        /// same role from the XAML; dgMain is the dgAnalytics grid.
        /// </summary>
        public override GridControl dgMain
        {
            get { return dgAnalytics; }
        }

        public override DevExpress.Xpf.Bars.BarManager bm
        {
            get { return barManager; }
        }

        public override DevExpress.Xpf.Docking.DockLayoutManager dockLM
        {
            get { return dockLayoutManager; }
        }

        public override DevExpress.Xpf.Docking.LayoutPanel FiltersPanel
        {
            get { return lpFilters; }
        }

        public override Velvotra.Common.WPF.Tools.InternalControls.StackPanelDropTarget stackPanelDropTarget
        {
            get { return spdtFilterPanel; }
        }

        public override DevExpress.Xpf.Docking.LayoutPanel ControlInspectorPanel
        {
            get { return lpControlInspector; }
        }

        public override DevExpress.Xpf.Bars.Bar ToolbarPanel
        {
            get { return tbToolbar; }
        }

        public override Common.WPF.Tools.InternalControls.UC_PageCounter pageCounter
        {
            get { return PageCounter; }
        }
        #endregion

        /// <summary>
        /// Name of the server method the async provider calls to fetch the register rows.
        /// </summary>
        protected override string InternalDataProviderMethodName
        {
            get { return "GetAnalyticsReestrData"; }
        }

        /// <summary>
        /// Key under which this register's column set is synchronised, kept apart from the keys of
        /// other registers.
        /// </summary>
        protected override string synchronizeColumnsParametrName
        {
            get { return "ClientOperator_AnalyticsReestr"; }
        }

        /// <summary>
        /// Cust_Id is the column that identifies a row; the cell-click handlers and the
        /// customer-name filter also read it.
        /// </summary>
        protected override string UniqueColumnName
        {
            get { return "Cust_Id"; }
        }

        /// <summary>
        /// Returns null if the "GridData" resource is missing or is not an AsyncObjectDataProvider.
        /// </summary>
        public override AsyncObjectDataProvider InternalDataProvider
        {
            get
            {
                return this.Resources["GridData"] as AsyncObjectDataProvider;
            }
        }

        /// <summary>
        /// Collapsed unless the user holds the Analytics/ReloadAnalytics permission, so the reload
        /// action can be hidden per user.
        /// </summary>
        public Visibility CanReload
        {
            get
            {
                if (PermissionSet.LocalPermissions["Analytics", "ReloadAnalytics"] == false)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        private void dgMain_CustomSummary(object sender, DevExpress.Data.CustomSummaryEventArgs e)
        {
        }

        /// <summary>
        /// Runs after the grid parameters load: first rebuilds the filter panel from the saved
        /// FiltersItems names, then swaps in clickable cell templates for the sum columns the user
        /// may drill into.
        /// </summary>
        protected override void LoadGridParamsAdditionalActions()
        {
            if (FiltersItems != null)
            {
                // Saved names whose column no longer exists in the grid are skipped rather than
                // added as filter items.
                foreach (string itemName in FiltersItems)
                {
                    if (dgMain.Columns[itemName] != null)
                        this.stackPanelDropTarget.AddFilterItem(dgMain.Columns[itemName]);
                }
            }

            // Each template is applied only when both the permission holds and the column exists;
            // otherwise the column keeps its default, non-clickable cell.
            if (PermissionSet.LocalPermissions["Order", "UseOrdersDirectoryWPF"])
                if (dgMain.Columns["OrderSum"] != null)
                    dgMain.Columns["OrderSum"].CellTemplate = dgAnalytics.Resources["OrderSummCellTemplate"] as DataTemplate;

            if (PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"])
                if (dgMain.Columns["CompetitionSum"] != null)
                    dgMain.Columns["CompetitionSum"].CellTemplate = dgAnalytics.Resources["CompSummCellTemplate"] as DataTemplate;

            // Either of the two Dogovor permissions is enough to make DogovorSum clickable.
            if ((PermissionSet.LocalPermissions["Dogovor", "UseDogovorRegister"] || PermissionSet.LocalPermissions["Dogovor", "UseDogovorQualifiers"]))
                if (dgMain.Columns["DogovorSum"] != null)
                    dgMain.Columns["DogovorSum"].CellTemplate = dgAnalytics.Resources["DogovorSummCellTemplate"] as DataTemplate;

            // dgMain returns dgAnalytics, so templates read from dgMain.Resources here come from
            // the same grid resources as those above.
            if ((PermissionSet.LocalPermissions["Planning", "UsePlanningDirectory"]) || (PermissionSet.LocalPermissions["Planning", "UsePlan"]))
                if (dgMain.Columns["PlanSum"] != null)
                    dgMain.Columns["PlanSum"].CellTemplate = dgMain.Resources["PlanSummCellTemplate"] as DataTemplate;

            // One permission controls both purchase plan columns; each column is still checked on
            // its own.
            if ((PermissionSet.LocalPermissions["PurchasePlan", "UsePurchasePlan"]))
            {
                if (dgMain.Columns["PurchasePlanSum"] != null)
                    dgMain.Columns["PurchasePlanSum"].CellTemplate = dgMain.Resources["PurchasePlanSummCellTemplate"] as DataTemplate;

                if (dgMain.Columns["PurchasePlanFullSum"] != null)
                    dgMain.Columns["PurchasePlanFullSum"].CellTemplate = dgMain.Resources["PurchasePlanFullSummCellTemplate"] as DataTemplate;
            }

            if (PermissionSet.LocalPermissions["Contracts", "UseContractsRegisterWPF"])
                if (dgMain.Columns["ContractSum"] != null)
                    dgMain.Columns["ContractSum"].CellTemplate = dgMain.Resources["ContractSummCellTemplate"] as DataTemplate;

            if (PermissionSet.LocalPermissions["Limits", "ViewLimitsWPF"])
                if (dgMain.Columns["TakenSum"] != null)
                    dgMain.Columns["TakenSum"].CellTemplate = dgMain.Resources["LimitSummCellTemplate"] as DataTemplate;
        }

        /// <summary>
        /// Sets up the auto-filter templates only once column metadata from the database is
        /// present, and in every case switches the grid to whole-row multi-selection.
        /// </summary>
        protected override void ApplyAutoFilterTemplates()
        {
            if ((this.ColumnsDataDB != null) && (this.ColumnsDataDB.Length > 0))
            {
                base.ApplyAutoFilterTemplates();
            }

            if ((this.ColumnsDataDB != null) && (this.ColumnsDataDB.Length > 0))
            {
                base.ApplyAutoFilterTemplates();
                if (dgMain.Columns["Cust_Name"] != null)
                {
                    // Tagging Cust_Name as a Value filter goes with
                    // SetFilterItemDataFromCellValue, which filters this column by customer id,
                    // not by the displayed name.
                    dgMain.Columns["Cust_Name"].Tag = FilterControlType.Value;
                }
            }

            dgMain.SelectionMode = MultiSelectMode.Row;
        }

        protected override void ApplyColumnsPremissionsScheme()
        {
            // к этому разделу это не относится
        }

        /// <summary>
        /// When a filter item is made from the focused cell and that cell's column is Cust_Name
        /// (compared case-insensitively), the combo value is set to the row's Cust_Id, so the
        /// filter matches by id; other columns leave filterData unchanged.
        /// </summary>
        protected override void SetFilterItemDataFromCellValue(FilterData filterData)
        {
            if (String.IsNullOrEmpty(dgMain.CurrentColumn.FieldName) == false &&
                dgMain.CurrentColumn.FieldName.ToLower() == "cust_name")
            {
                filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Cust_Id").ToString();
            }
        }

        /// <summary>
        /// Builds a Dogovor drill-down filter from the focused row; nothing happens when the
        /// current item is not a DataRowView.
        /// </summary>
        private void DogovorSummCellClick_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DataRowView row = this.dgMain.CurrentItem as DataRowView;
            if (row != null)
            {
                FilterData fdFilterData;
                FilterData fdTempFilterData = new FilterData(null);
                // Six row fields joined by "|" plus a trailing 0. A missing TypeBudget_Id becomes
                // "-1"; other DBNull fields format as empty text. For example, a row with null
                // TypeBudget_Id, QualifierCode "Q" and Cust_Id 7 gives text starting "-1|Q|7|".
                fdTempFilterData.TextValue =
                    string.Format("{0}|{1}|{2}|{3}|{4}|{5}|0",
                    row["TypeBudget_Id"] == DBNull.Value ? "-1" : row["TypeBudget_Id"],
                    row["QualifierCode"],
                    row["Cust_Id"],
                    row["Year"],
                    row["StartYear"],
                    row["EndYear"]);
                // The receiver reads the text by this field name, so the name and the field order
                // above must match what it expects.
                fdTempFilterData.FieldName = "AnalyticsToDogovorFilter";
                fdFilterData = fdTempFilterData;

                OnDogovorSummCellClick(this, new CellClickEventArgs()
                {
                    Source = this,
                    FilterData = fdFilterData
                });
            }
        }

        /// <summary>
        /// Declared as EventHandler, but it is raised with CellClickEventArgs, so handlers must
        /// cast the args to read FilterData. The same holds for each other cell-click event below.
        /// </summary>
        public event EventHandler DogovorSummCellClick;

        protected virtual void OnDogovorSummCellClick(object sender, CellClickEventArgs e)
        {
            if (DogovorSummCellClick != null)
                DogovorSummCellClick(sender, e);
        }

        private void PlanSummCellClick_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DataRowView row = this.dgMain.CurrentItem as DataRowView;
            if (row != null)
            {
                FilterData fdFilterData;
                FilterData fdTempFilterData = new FilterData(null);
                // Same layout as the Dogovor key but without a trailing flag: six fields only.
                fdTempFilterData.TextValue =
                    string.Format("{0}|{1}|{2}|{3}|{4}|{5}",
                    row["TypeBudget_Id"] == DBNull.Value ? "-1" : row["TypeBudget_Id"],
                    row["QualifierCode"],
                    row["Cust_Id"],
                    row["Year"],
                    row["StartYear"],
                    row["EndYear"]);
                fdTempFilterData.FieldName = "AnalyticsToPlanFilter";
                fdFilterData = fdTempFilterData;

                OnPlanSummCellClick(this, new CellClickEventArgs()
                {
                    Source = this,
                    FilterData = fdFilterData
                });
            }
        }

        public event EventHandler PlanSummCellClick;

        protected virtual void OnPlanSummCellClick(object sender, CellClickEventArgs e)
        {
            if (PlanSummCellClick != null)
                PlanSummCellClick(sender, e);
        }

        public event EventHandler ContractSummCellClick;

        protected virtual void OnContractSummCellClick(object sender, CellClickEventArgs e)
        {
            if (ContractSummCellClick != null)
                ContractSummCellClick(sender, e);
        }

        /// <summary>
        /// Builds the contract-sum filter with trailing flag 0; the payment-sum handler below uses
        /// the same field name with flag 2, so the trailing value is what tells the two apart.
        /// </summary>
        private void ContractSummCellClick_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DataRowView row = this.dgMain.CurrentItem as DataRowView;
            if (row != null)
            {
                FilterData fdFilterData;
                FilterData fdTempFilterData = new FilterData(null);
                fdTempFilterData.TextValue =
                    string.Format("{0}|{1}|{2}|{3}|{4}|{5}|0",
                    row["TypeBudget_Id"] == DBNull.Value ? "-1" : row["TypeBudget_Id"],
                    row["QualifierCode"],
                    row["Cust_Id"],
                    row["Year"],
                    row["StartYear"],
                    row["EndYear"]);
                fdTempFilterData.FieldName = "AnalyticsToContractSumFilter";
                fdFilterData = fdTempFilterData;

                OnContractSummCellClick(this, new CellClickEventArgs()
                {
                    Source = this,
                    FilterData = fdFilterData
                });
            }
        }

        public event EventHandler ContractPaymentSumCellClick;

        protected virtual void OnContractPaymentSumCellClick(object sender, CellClickEventArgs e)
        {
            if (ContractPaymentSumCellClick != null)
                ContractPaymentSumCellClick(sender, e);
        }

        private void ContractPaymentSumCellClick_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DataRowView row = this.dgMain.CurrentItem as DataRowView;
            if (row != null)
            {
                FilterData fdFilterData;
                FilterData fdTempFilterData = new FilterData(null);
                // Flag 2 in the seventh position is what separates the payment-sum request from
                // the contract-sum request (flag 0), which shares the field name
                // AnalyticsToContractSumFilter.
                fdTempFilterData.TextValue =
                    string.Format("{0}|{1}|{2}|{3}|{4}|{5}|2",
                    row["TypeBudget_Id"] == DBNull.Value ? "-1" : row["TypeBudget_Id"],
                    row["QualifierCode"],
                    row["Cust_Id"],
                    row["Year"],
                    row["StartYear"],
                    row["EndYear"]);
                fdTempFilterData.FieldName = "AnalyticsToContractSumFilter";
                fdFilterData = fdTempFilterData;

                OnContractPaymentSumCellClick(this, new CellClickEventArgs()
                {
                    Source = this,
                    FilterData = fdFilterData
                });
            }
        }

        private void CompSummCellClick_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DataRowView row = this.dgMain.CurrentItem as DataRowView;
            if (row != null)
            {
                FilterData fdFilterData;
                FilterData fdTempFilterData = new FilterData(null);
                // Six fields with no trailing flag, under the competition filter name.
                fdTempFilterData.TextValue =
                    string.Format("{0}|{1}|{2}|{3}|{4}|{5}",
                    row["TypeBudget_Id"] == DBNull.Value ? "-1" : row["TypeBudget_Id"],
                    row["QualifierCode"],
                    row["Cust_Id"],
                    row["Year"],
                    row["StartYear"],
                    row["EndYear"]);
                fdTempFilterData.FieldName = "AnalyticsToCompFilter";
                fdFilterData = fdTempFilterData;

                OnCompSummCellClick(this, new CellClickEventArgs()
                {
                    Source = this,
                    FilterData = fdFilterData
                });
            }
        }

        public event EventHandler CompSummCellClick;

        protected virtual void OnCompSummCellClick(object sender, CellClickEventArgs e)
        {
            if (CompSummCellClick != null)
                CompSummCellClick(sender, e);
        }

        private void OrderSummCellClick_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DataRowView row = this.dgMain.CurrentItem as DataRowView;
            if (row != null)
            {
                FilterData fdFilterData;
                FilterData fdTempFilterData = new FilterData(null);
                // Six fields with no trailing flag, under the order filter name.
                fdTempFilterData.TextValue =
                    string.Format("{0}|{1}|{2}|{3}|{4}|{5}",
                    row["TypeBudget_Id"] == DBNull.Value ? "-1" : row["TypeBudget_Id"],
                    row["QualifierCode"],
                    row["Cust_Id"],
                    row["Year"],
                    row["StartYear"],
                    row["EndYear"]
                    );
                fdTempFilterData.FieldName = "AnalyticsToOrderFilter";
                fdFilterData = fdTempFilterData;

                OnOrderSummCellClick(this, new CellClickEventArgs()
                {
                    Source = this,
                    FilterData = fdFilterData
                });
            }
        }

        public event EventHandler OrderSummCellClick;

        protected virtual void OnOrderSummCellClick(object sender, CellClickEventArgs e)
        {
            if (OrderSummCellClick != null)
                OrderSummCellClick(sender, e);
        }

        private void PurchasePlanSummCellClick_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DataRowView row = this.dgMain.CurrentItem as DataRowView;
            if (row != null)
            {
                FilterData fdFilterData;
                FilterData fdTempFilterData = new FilterData(null);
                // Trailing flag 0 marks the plain purchase plan sum; the full-sum handler sends
                // the same field name with flag 1.
                fdTempFilterData.TextValue =
                    string.Format("{0}|{1}|{2}|{3}|{4}|{5}|0",
                    row["TypeBudget_Id"] == DBNull.Value ? "-1" : row["TypeBudget_Id"],
                    row["QualifierCode"],
                    row["Cust_Id"],
                    row["Year"],
                    row["StartYear"],
                    row["EndYear"]
                    );
                fdTempFilterData.FieldName = "AnalyticsToPurchasePlanFilter";
                fdFilterData = fdTempFilterData;

                OnPurchasePlanSummCellClick(this, new CellClickEventArgs()
                {
                    Source = this,
                    FilterData = fdFilterData
                });
            }
        }

        public event EventHandler PurchasePlanSummCellClick;

        protected virtual void OnPurchasePlanSummCellClick(object sender, CellClickEventArgs e)
        {
            if (PurchasePlanSummCellClick != null)
                PurchasePlanSummCellClick(sender, e);
        }

        /// <summary>
        /// Asks the server proxy to rebuild the analytics data; this handler does not reload the
        /// grid itself.
        /// </summary>
        private void btnReload_Click(object sender, RoutedEventArgs e)
        {
            ServerProxyCommon.Instance.ReloadAnalytics();
        }

        public event EventHandler PurchasePlanFullSummCellClick;

        protected virtual void OnPurchasePlanFullSummCellClick(object sender, CellClickEventArgs e)
        {
            if (PurchasePlanFullSummCellClick != null)
                PurchasePlanFullSummCellClick(sender, e);
        }

        private void PurchasePlanFullSummCellClick_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DataRowView row = this.dgMain.CurrentItem as DataRowView;
            if (row != null)
            {
                FilterData fdFilterData;
                FilterData fdTempFilterData = new FilterData(null);
                // Flag 1 here, against 0 in the purchase plan sum handler, lets the receiver tell
                // the full sum from the plain sum under the shared field name
                // AnalyticsToPurchasePlanFilter.
                fdTempFilterData.TextValue =
                    string.Format("{0}|{1}|{2}|{3}|{4}|{5}|1",
                    row["TypeBudget_Id"] == DBNull.Value ? "-1" : row["TypeBudget_Id"],
                    row["QualifierCode"],
                    row["Cust_Id"],
                    row["Year"],
                    row["StartYear"],
                    row["EndYear"]
                    );
                fdTempFilterData.FieldName = "AnalyticsToPurchasePlanFilter";
                fdFilterData = fdTempFilterData;

                OnPurchasePlanFullSummCellClick(this, new CellClickEventArgs()
                {
                    Source = this,
                    FilterData = fdFilterData
                });
            }
        }

        
        /// <summary>
        /// Raised by LimitSummCellClick_OnMouseLeftButtonUp through OnLimitSummCellClickCellClick
        /// with CellClickEventArgs.
        /// </summary>
        public event EventHandler LimitSummCellClick;

        protected virtual void OnLimitSummCellClickCellClick(object sender, CellClickEventArgs e)
        {
            if (LimitSummCellClick != null)
                LimitSummCellClick(sender, e);
        }

        private void LimitSummCellClick_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DataRowView row = this.dgMain.CurrentItem as DataRowView;
            if (row != null)
            {
                FilterData fdFilterData;
                FilterData fdTempFilterData = new FilterData(null);
                // Six fields with no trailing flag, under the limits filter name; it is used for
                // the TakenSum column, which gets its template only with the Limits/ViewLimitsWPF
                // permission.
                fdTempFilterData.TextValue =
                    string.Format("{0}|{1}|{2}|{3}|{4}|{5}",
                    row["TypeBudget_Id"] == DBNull.Value ? "-1" : row["TypeBudget_Id"],
                    row["QualifierCode"],
                    row["Cust_Id"],
                    row["Year"],
                    row["StartYear"],
                    row["EndYear"]);
                fdTempFilterData.FieldName = "AnalyticsToLimitsSumFilter";
                fdFilterData = fdTempFilterData;

                OnLimitSummCellClickCellClick(this, new CellClickEventArgs()
                {
                    Source = this,
                    FilterData = fdFilterData
                });
            }
        }
    }
}
