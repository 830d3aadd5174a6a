/*
 * Code-behind for an orders registry grid that plugs into the shared CustomUserControl base by
 * mapping its abstract members to named markup elements and naming the server data method, the
 * settings key and the key column. Accessors read Order_Id, Competition_Type and ReestrNumber from
 * the grid's current DataRowView. Permission and status properties read lookup tables from the
 * AdditionalData resource, and visibility properties depend on region flags, parameters and local
 * permissions. The constructor picks the default filter column before InitializeComponent, then
 * wires serialization, filter and key handlers and loads the category legend from the server.
 * Column sorting both orders rows locally and sends a sorting string to FilterDictionary, and
 * LoadGridParamsAdditionalActions swaps cell templates by permission.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Data;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Microsoft.Win32;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Tools.InternalControls;
using DevExpress.Xpf.Core.Serialization;
using Velvotra.Messages;
using static Velvotra.Common.Constants;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Interfaces;
using OrderCategory = Velvotra.Entities.OrderCategory;
using Velvotra.Security;
using Velvotra.Common.WPF.Tools;
using System.Linq.Expressions;
using System.Diagnostics.Contracts;
using Velvotra.Config;
using Velvotra.Messages.Tools;
using System.ComponentModel.Design;

namespace Velvotra.Client.Operator.WPF.Orders
{
    /// <summary>
    /// Interaction logic for UCOrders.xaml
    /// </summary>
    public partial class UCOrders : Velvotra.Common.WPF.Tools.InternalControls.CustomUserControl, ITools
    {
        /// <summary>
        /// Each of these overrides hands the base class an element declared in the markup, so
        /// renaming an element there means changing its getter here too.
        /// </summary>
        public override DevExpress.Xpf.Grid.GridControl dgMain
        {
            get { return dgOrders; }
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

        public override Velvotra.Common.WPF.Tools.InternalControls.UC_PageCounter pageCounter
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

        /// <summary>
        /// Constants the base class asks for; Order_Id, the unique column, is also read directly by
        /// dgMain_CurrentItem_Row_Order_Id below.
        /// </summary>
        protected override string InternalDataProviderMethodName { get { return "GetOrdersData"; } }

        protected override string synchronizeColumnsParametrName { get { return "ClientOperator_Orders_WPF"; } }

        protected override string UniqueColumnName { get { return "Order_Id"; } }

        public override AsyncObjectDataProvider InternalDataProvider
        {
            // Looked up in the control's own resources on every access rather than cached in a
            // field.
            get { return (AsyncObjectDataProvider)Resources["GridData"]; }
        }

        /// <summary>
        /// Справочники фильтров реестра (ресурс AdditionalData разметки).
        /// </summary>
        private System.Windows.Data.ObjectDataProvider AdditionalData
        {
            get { return (System.Windows.Data.ObjectDataProvider)Resources["AdditionalData"]; }
        }

        /// <summary>
        /// Yields null when nothing is current or the current item is not a DataRowView; otherwise
        /// converts the row's Order_Id value to int.
        /// </summary>
        public int? dgMain_CurrentItem_Row_Order_Id
        {
            get
            {
                if (dgMain.CurrentItem is DataRowView)
                    return Convert.ToInt32((dgMain.CurrentItem as DataRowView).Row["Order_Id"]);

                return null;
            }
        }

        /// <summary>
        /// The column text is handed to TryEnum for parsing; null is returned directly when the
        /// current item is not a DataRowView.
        /// </summary>
        public Velvotra.Common.Constants.CompetitionType? dgMain_CurrentItem_Row_Competition_Type
        {
            get
            {
                if (dgMain.CurrentItem is DataRowView dataRow)
                {
                    var competionTypeStr = dataRow.Row["Competition_Type"].ToString();
                    return competionTypeStr.TryEnum<Velvotra.Common.Constants.CompetitionType>();
                }

                return null;
            }
        }

        /// <summary>
        /// Returns an empty string, never null, both when there is no current DataRowView and when
        /// ReestrNumber is DBNull.
        /// </summary>
        public string dgMain_CurrentItem_Row_ReestrNumber
        {
            get
            {
                if (dgMain.CurrentItem is DataRowView && !(dgMain.CurrentItem as DataRowView).Row.IsNull("ReestrNumber"))
                    return (dgMain.CurrentItem as DataRowView).Row["ReestrNumber"].ToString();

                return String.Empty;
            }
        }

        /// <summary>
        /// Prefers the registry number and falls back to the id: ReestrNumber "  " with Order_Id 15
        /// gives "15", and with no current row both are missing, so the result is null.
        /// </summary>
        public string dgMain_CurrentItem_Row_OrderIdOrReestrNumber
        {
            get
            {
                return !String.IsNullOrWhiteSpace(dgMain_CurrentItem_Row_ReestrNumber) ? dgMain_CurrentItem_Row_ReestrNumber : dgMain_CurrentItem_Row_Order_Id?.ToString();
            }
        }

        private Wnd_OrderEdit _wndOrderEdit;

        private MyBackgroundWorker _myBackgroundWorker = new MyBackgroundWorker();

        /// <summary>
        /// Filled by LegendInit and bound as the legend list's ItemsSource; a plain List raises no
        /// change notifications, so items added after binding are not shown automatically.
        /// </summary>
        public List<OrderCategory> OrderCategories = new List<OrderCategory>();

        private bool? _isReview;

        /// <summary>
        /// Registered as a dependency property so markup can bind to the loading state; the default
        /// is false.
        /// </summary>
        public static readonly DependencyProperty IsDataLoadingProperty =
            DependencyProperty.Register("IsDataLoading", typeof(bool), typeof(UCOrders), new UIPropertyMetadata(false));

        public bool IsDataLoading
        {
            get { return (bool)GetValue(IsDataLoadingProperty); }
            set { SetValue(IsDataLoadingProperty, value); }
        }

        /// <summary>
        /// Only the first row of CheckUserInPerformersByOrdersGroup counts: HavePermissions 1 gives
        /// true, while 0, DBNull, an empty table, a missing table or non-DataSet data all give
        /// false.
        /// </summary>
        public bool HavePermissionToSetOwner
        {
            get
            {
                System.Data.DataSet data = this.AdditionalData.Data as System.Data.DataSet;
                if (data != null && data.Tables.Contains("CheckUserInPerformersByOrdersGroup"))
                {
                    DataTable permissionTable =
                        data.Tables["CheckUserInPerformersByOrdersGroup"];
                    return permissionTable.Rows.Count > 0 &&
                            !permissionTable.Rows[0].IsNull("HavePermissions") &&
                            Convert.ToInt32(permissionTable.Rows[0]["HavePermissions"]) != 0;
                    
                }
                return false;
            }
        }


        /// <summary>
        /// DataTableCollection returns null for an unknown name, so this is null both without a
        /// DataSet and when the DataSet lacks AllowedOrder_Status.
        /// </summary>
        public DataTable OrderStatuses
        {
            
            get
            {
                if(AdditionalData != null && AdditionalData.Data is DataSet)
                {
                    return  (AdditionalData.Data as System.Data.DataSet).Tables["AllowedOrder_Status"];                    
                }
                else
                {
                    return null;
                }


            }
        }

        public bool IsBuryat
        {
            get
            {
                return SystemUUID.IsBuriatRepublic;
            }
        }

        /// <summary>
        /// Shown only for the Altai Krai system; every other installation collapses the element.
        /// </summary>
        public Visibility RecallForRevisionAcVisibility
        {
            get
            {
                if (SystemUUID.IsAltaiKrai)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Visible only when the UseLinkedOrders parameter is set.
        /// </summary>
        public Visibility CreateLinkedOrdersVisibility
        {
            get
            {
                if (Parameters.Instance["UseLinkedOrders"])
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Depends only on the local Order/UseCommissionInOrder permission.
        /// </summary>
        public Visibility UseCommissionInOrderVisibility
        {
            get
            {
                if (PermissionSet.LocalPermissions["Order", "UseCommissionInOrder"])
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
        }

        public bool AllowSendToMIK
        {
            get
            {
                return PermissionSet.LocalPermissions["Order", "AllowSendToMIK"];
            }
        }


        /// <summary>
        /// Write-only trigger: the assigned value is never stored. Setting it raises change
        /// notifications for both user tables, rebuilds both lists, and then reloads the filter
        /// panel data.
        /// </summary>
        public AuthorizedAgency AgencyId
        {
            set
            {
                OnPropertyChanged("UsersTable");
                OnPropertyChanged("UsersTableOtdelForm");
                PrepareAndGetUsersList();
                PrepareAndGetUserOtdelFormList();
                stackPanelDropTarget.UpdateFilterPanelData();
            }
        }

        /// <summary>
        /// Each read calls PrepareAndGetUsersList again, so every binding read recomputes the table
        /// instead of reading a cached one.
        /// </summary>
        public DataTable UsersTable
        {
            get
            {
                return PrepareAndGetUsersList();
            }
        }

        public DataTable UsersTableOtdelForm
        {
            get
            {
                return PrepareAndGetUserOtdelFormList();
            }
        }

        

       /// <summary>
       /// The setter raises IsReview change notification on every assignment, even when the value
       /// is unchanged.
       /// </summary>
       protected bool? IsReview
       {
            get
            {
                return _isReview;
            }
            set
            {
                _isReview = value;
                OnPropertyChanged("IsReview");
            }
       }

       /// <summary>
       /// The three checks short-circuit in order, so GetValue runs only when the parameter exists.
       /// A limit of "0" gives false, and a limit of "20" gives true only with the
       /// AllowUseIgnoringCountOfOrdersToSent permission.
       /// </summary>
       public bool UseIgnoringCountOfOrdersToSent
       {
            get
            {
                return Parameters.Instance.Contains("LimitCountOfOrdersToSentPerDay") && 
                    Convert.ToInt32(Parameters.Instance.GetValue("LimitCountOfOrdersToSentPerDay")) > 0 &&
                    PermissionSet.LocalPermissions["Order", "AllowUseIgnoringCountOfOrdersToSent"];
            }
        }

        // события
        public event EventHandler OrderCompetitionCellClick;
        /// <summary>
        /// These events are declared as plain EventHandler but receive CellClickEventArgs, so
        /// subscribers must cast the args to read cell details; with no subscriber the raise does
        /// nothing.
        /// </summary>
        protected virtual void OnOrderCompetitionCellClick(object sender, Velvotra.Common.WPF.Tools.CellClickEventArgs e)
        {
            if (OrderCompetitionCellClick != null)
                OrderCompetitionCellClick(sender, e);
        }

        public event EventHandler OrderZMOCellClick;
        protected virtual void OnOrderZMOCellClick(object sender, Velvotra.Common.WPF.Tools.CellClickEventArgs e)
        {
            if (OrderZMOCellClick != null)
                OrderZMOCellClick(sender, e);
        }

        public event EventHandler OrderPlanCellClick;
        protected virtual void OnOrderPlanCellClick(object sender, Velvotra.Common.WPF.Tools.CellClickEventArgs e)
        {
            if (OrderPlanCellClick != null)
                OrderPlanCellClick(sender, e);
        }


        public event EventHandler OrderCoopCompTemplateCellClick;
        protected virtual void OnOrderCoopCompTemplateCellClick(object sender, Velvotra.Common.WPF.Tools.CellClickEventArgs e)
        {
            if (OrderCoopCompTemplateCellClick != null)
                OrderCoopCompTemplateCellClick(sender, e);
        }

        public event EventHandler OrderPurchasePlanCellClick;
        protected virtual void OnOrderPurchasePlanCellClick(object sender, Velvotra.Common.WPF.Tools.CellClickEventArgs e)
        {
            OrderPurchasePlanCellClick?.Invoke(sender, e);
        }

        public event EventHandler OrderPreliminaryOrderCellClick;
        protected virtual void OnOrderPreliminaryOrderCellClick(object sender, Velvotra.Common.WPF.Tools.CellClickEventArgs e)
        {
            OrderPreliminaryOrderCellClick?.Invoke(sender, e);
        }

        public event EventHandler OrderDogovorCellClick;
        protected virtual void OnOrderDogovorCellClick(object sender, Velvotra.Common.WPF.Tools.CellClickEventArgs e)
        {
            OrderDogovorCellClick?.Invoke(sender, e);
        }

        /// <summary>
        /// Only the ticket event carries a typed argument, so its handlers need no cast.
        /// </summary>
        public event EventHandler<TicketEntityEventArgs> OrderTicketClick;
        protected virtual void OnOrderTicketClick(object sender, TicketEntityEventArgs e)
        {
            OrderTicketClick?.Invoke(sender, e);
        }

        private Velvotra.Common.WPF.Tools.InternalControls.Wnd_WaitIndicator _wndWaitIndicator;
        /// <summary>
        /// The constructor passes "Orders" to the base, then sets up the default filter column, the
        /// grid hooks, the help topics, the shortcuts and the legend.
        /// </summary>
        public UCOrders()
            : base("Orders")
        {
            _wndWaitIndicator = new Velvotra.Common.WPF.Tools.InternalControls.Wnd_WaitIndicator();

            // Users allowed to associate with a customer filter on Order_Date; otherwise the
            // DefaultFilterColumnOrdersList parameter is used, and Order_Date_Close when that
            // parameter is empty. This is set before InitializeComponent.
            if (PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"])
                DEFAULT_FILTER_COLUMN_NAME = "Order_Date";
            else if (string.IsNullOrEmpty(Parameters.Instance.GetValue("DefaultFilterColumnOrdersList")))
                DEFAULT_FILTER_COLUMN_NAME = "Order_Date_Close";
            else
                DEFAULT_FILTER_COLUMN_NAME = Parameters.Instance.GetValue("DefaultFilterColumnOrdersList");

            // Handlers are attached only after this call, because dgMain and stackPanelDropTarget
            // return markup fields that InitializeComponent assigns.
            InitializeComponent();
            OnPropertyChanged("FilterDictionary");
            // Routes DevExpress layout serialization events for collection items to the two
            // delegates, so saving and restoring the grid layout goes through them.
            dgMain.AddHandler(DXSerializer.ShouldSerializeCollectionItemEvent, new XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            dgMain.AddHandler(DXSerializer.CreateCollectionItemEvent, new XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));
            // Any value change in the filter panel re-syncs the grid's auto-filter row with the
            // panel.
            stackPanelDropTarget.ValueUpdated += new EventHandler(
                delegate(object s, EventArgs e)
                {
                    RefreshAutoFilterRowValues();
                });
            VelvotraHelpProvider.AddHelpProvider(lpFilters, "DevExPanelFilter");
            VelvotraHelpProvider.AddHelpProvider(lpControlInspector, "DevExPanelConfig");
            VelvotraHelpProvider.AddHelpProvider(dpWorkArea, "ReestrCommon");
            VelvotraHelpProvider.AddHelpProvider(dgOrders, "ReestrSearch");
            // PreviewKeyUp tunnels, so the shortcuts fire on key release wherever focus is inside
            // the control. F3 calls the registration handler with null arguments and F4 opens
            // Edit; the two keys are checked independently.
            PreviewKeyUp += new KeyEventHandler(delegate(object sender, KeyEventArgs args)
                                                    {
                                                        if (args.Key == Key.F3) 
                                                            btnRegistaration_Click(null, null);
                                                        if (args.Key == Key.F4) 
                                                            Edit();
                                                    });

            LegendInit();
            
        }

        /// <summary>
        /// Главное окно, в котором загружается контрол 
        /// </summary>
        public MainForm Mainform { get; set; }

        /// <summary>
        /// Makes a synchronous server call during construction. Column 0 of the first table is read
        /// as the category name and column 1 as its colour.
        /// </summary>
        private void LegendInit()
        {

            var categories = ServerProxyCommon.Instance.GetOrderCategoriesWithColors();
            OrderCategoriesList.HeadersVisibility = DataGridHeadersVisibility.None;
            
            foreach(DataRow row in categories.Tables[0].Rows)
            {
                var cat = new OrderCategory();
                cat.CategoryName = row.ItemArray[0].ToString();
                cat.CategoryColor = row.ItemArray[1].ToString();
                OrderCategories.Add(cat);
            }
            OrderCategoriesList.ItemsSource = OrderCategories;
            // NaN height makes the legend grid size to its content.
            LegendGrid.Height = Double.NaN;
        }

        /// <summary>
        /// Supplies the footer texts: the row count from GridDataRowCount, the OrdersTotalSumMP
        /// value taken only from the first row of the source table and formatted as currency, and
        /// "0р." for any other field or an empty source.
        /// </summary>
        private void dgMain_CustomSummary(object sender, CustomSummaryEventArgs e)
        {
            var item = e.Item as GridSummaryItem;
            if (item == null) return;

            if (item.FieldName == "GridDataRowCount")
            {
                e.TotalValue = string.Format("{0}", GridDataRowCount());
                return;
            }

            // The null-conditional makes the comparison false when the source is not a DataTable,
            // so that case also falls through to "0р.".
            if (item.FieldName == "OrdersTotalSumMP" && (dgMain.ItemsSource as DataTable)?.Rows.Count > 0)
            {
                e.TotalValue = string.Format("{0:C}",
                         ((DataTable)dgMain.ItemsSource).Rows[0]["OrdersTotalSumMP"]);
                return;
            }

            e.TotalValue = "0р.";
        }

        /// <summary>
        /// The filter is cleared first, so the date range on the default column becomes the only
        /// filter. The auto-filter row is then re-synced and the data reloaded from the server.
        /// </summary>
        public void RefreshOrdersDataset(DateTime startDate, DateTime endDate)
        {
            ClearFilter();
            FilterDictionary[DEFAULT_FILTER_COLUMN_NAME] = new FilterData(DEFAULT_FILTER_COLUMN_NAME, startDate, endDate);
            RefreshAutoFilterRowValues();
            RefreshData();
        }

        /// <summary>
        /// Without ColumnsDataDB no handling happens and the grid sorts by itself. Otherwise the
        /// column's SortingColumn entry decides both the local comparison and the expression sent
        /// to the server.
        /// </summary>
        protected override void dgMain_OnCustomColumnSort(object sender, CustomColumnSortEventArgs e)
        {
            if (ColumnsDataDB == null)
                return;

            string sortingExpression = Array.Find(ColumnsDataDB,
                                                  delegate(CustomUserControl.ColumnDataStruct item)
                                                  {
                                                      return item.FieldName.Equals(e.Column.FieldName);
                                                  }).SortingColumn;
            
            // For OOSDates the event is marked handled without a comparison result, so the row
            // order comes from the server sort requested below.
            if (sortingExpression != "OOSDates")
            {
                // With no SortingColumn, the displayed values are compared and the field name
                // becomes the server expression. DBNull becomes null, which Comparer.Default puts
                // before any value, so blanks come first when ascending.
                if (String.IsNullOrEmpty(sortingExpression))
                {
                    sortingExpression = e.Column.FieldName;
                    e.Result = Comparer.Default.Compare(e.Value1 == DBNull.Value ? null : e.Value1, e.Value2 == DBNull.Value ? null : e.Value2);
                    e.Handled = true;
                }
                else
                {
                    // With a SortingColumn, the rows are compared by that source column's values
                    // rather than by the displayed cell.
                    object value1 = GetSourceCellValue(e.ListSourceRowIndex1, sortingExpression);
                    object value2 = GetSourceCellValue(e.ListSourceRowIndex2, sortingExpression);
                    
                    // Для корректной сортировки значения дат, если они хранятся внекоторых столбцах как DBNull сравнением как в OOSDates
                    value1 = value1 == DBNull.Value ? null : value1;
                    value2 = value2 == DBNull.Value ? null : value2;
                    e.Result = Comparer.Default.Compare(value1, value2);

                    e.Handled = true;
                }
            }
            else
            {
                e.Handled = true;
            }

            // Grouped columns are sorted only locally. For others the expression is stored with
            // ASC or DESC, and the data is reloaded only when SetSortingString returns true.
            if (!e.Column.IsGrouped)
            {
                if (FilterDictionary.SetSortingString(sortingExpression, e.SortOrder == ColumnSortOrder.Ascending ? "ASC" : "DESC"))
                    RefreshData();
            }
        }


        /// <summary>
        /// Adds a filter panel item for each stored filter name that still matches a grid column,
        /// skipping names without one.
        /// </summary>
        protected override void LoadGridParamsAdditionalActions()
        {
            if (FiltersItems != null)
                foreach (string s in FiltersItems)
                    if (dgMain.Columns[s] != null)
                        stackPanelDropTarget.AddFilterItem(dgMain.Columns[s]);

            // Each template swap needs both the column to exist and, for most link columns, a
            // local permission. Without it the column keeps its default template.
            if (PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"])
            {
                if (dgMain.Columns["CompetitionLink"] != null)
                    dgMain.Columns["CompetitionLink"].CellTemplate = (DataTemplate)dgMain.Resources["CompetitionCellTemplate"];
            }

            if (PermissionSet.LocalPermissions["Planning", "UsePlanningDirectory"] || PermissionSet.LocalPermissions["Planning", "UsePlan"])
            {
                if (dgMain.Columns["PlanLink"] != null)
                    dgMain.Columns["PlanLink"].CellTemplate = (DataTemplate)dgMain.Resources["PlanCellTemplate"];
            }

            if (PermissionSet.LocalPermissions["PurchasePlan", "UsePurchasePlan"])
            {
                if (dgMain.Columns["PurchasePlanPosLink"] != null)
                    dgMain.Columns["PurchasePlanPosLink"].CellTemplate = (DataTemplate)dgMain.Resources["PurchasePlanCellTemplate"];
            }

            if (PermissionSet.LocalPermissions["CoopCompTemplate", "UseCoopCompTemplate"])
            {
                if (dgMain.Columns["CoopCompTemplate_ReestrNumber"] != null)
                    dgMain.Columns["CoopCompTemplate_ReestrNumber"].CellTemplate = (DataTemplate)dgMain.Resources["CoopCompTemplateCellTemplate"];
            }

            // Order_Id, ReestrNumberOOS, OrderDepartment and PreviousOrderLink receive their
            // templates with no permission check.
            if (dgMain.Columns["Order_Id"] != null)
            {
                dgMain.Columns["Order_Id"].CellTemplate = (DataTemplate)dgMain.Resources["OrderIdCellTemplate"];
            }

            if (dgMain.Columns["ReestrNumberOOS"] != null)
            {
                dgMain.Columns["ReestrNumberOOS"].CellTemplate = (DataTemplate)dgMain.Resources["ReestrNumberOOSCellTemplate"];
            }

            if (dgMain.Columns["OrderDepartment"] != null)
            {
                dgMain.Columns["OrderDepartment"].CellTemplate = (DataTemplate)dgMain.Resources["DepartmentsCellTemplate"];
            }

            if (PermissionSet.LocalPermissions["PreliminaryOrder", "UsePreliminaryOrder"])
            {
                if (dgMain.Columns["PreliminaryOrderLink"] != null)
                    dgMain.Columns["PreliminaryOrderLink"].CellTemplate = (DataTemplate)dgMain.Resources["PreliminaryOrderCellTemplate"];
            }

            if (dgMain.Columns["PreviousOrderLink"] != null)
            {
                dgMain.Columns["PreviousOrderLink"].CellTemplate = (DataTemplate)dgMain.Resources["PreviousOrderCellTemplate"];
            }

            // The DaysToPublic template is used only on the Altai Krai system.
            if (dgMain.Columns["DaysToPublic"] != null && SystemUUID.IsAltaiKrai)
            {
                dgMain.Columns["DaysToPublic"].CellTemplate = (DataTemplate)dgMain.Resources["DaysToPublicCellTemplate"];
            }

            if (PermissionSet.LocalPermissions["Dogovor", "UseDogovorQualifiers"])
            {
                if (dgMain.Columns["DogovorLink"] != null)
                {
                    dgMain.Columns["DogovorLink"].CellTemplate = (DataTemplate)dgMain.Resources["DogovorCellTemplate"];
                }
            }
            // Runs after the template setup, on every call of this method.
            CheckRightsForCreatCompetition();
        }
    }
}
