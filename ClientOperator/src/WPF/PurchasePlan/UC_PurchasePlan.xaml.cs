/*
 * Drives the purchase-plan positions grid. A group of overrides hands the base filter control its
 * grid, panels, toolbar, data method name and key column, and the handlers act on the selected
 * rows. Most actions follow one path: read ids and display numbers from the selected DataRowViews,
 * run server checks (often on _backgroundWorker, whose first delegate fills args.Result for the
 * second), ask the user, call the server, then call RefreshData. IsMainDataLoading is set while
 * that work runs and cleared when it ends. Status lists and change reasons are cached in
 * _statusesList and _editRezume. Signing and plan confirmation render a report per position, sign
 * its bytes with a detached signature and upload both through the static SignPos and ConfirmPlan.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Core.Serialization;
using DevExpress.Xpf.Grid;
using Velvotra.Client.Common.WPF;
using Velvotra.Client.Operator.WPF.Planning;
using Velvotra.Common;
using Velvotra.Config;
using Velvotra.Common.Order;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.CommonForms;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Cryptography.Exceptions;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Messages.Entities.Plan;
using Velvotra.Messages.Entities.PurchasePlan;
using Velvotra.Security;

#endregion

namespace Velvotra.Client.Operator.WPF.PurchasePlan
{
    public partial class UC_PurchasePlan : ITools
    {
        #region Override VelvotraGeneralFilterControl

        /// <summary>
        /// Each override hands the base control one element declared in this control's XAML: the
        /// grid, the drop-target filter panel, the docking and bar managers, the page counter, two
        /// panels and the toolbar. This class itself then reaches the grid and filter panel through
        /// the names dgMain and stackPanelDropTarget.
        /// </summary>
        public override DevExpress.Xpf.Grid.GridControl dgMain => dgPurchasePlan;

        public override StackPanelDropTarget stackPanelDropTarget => spdtFilterPanel;

        public override DevExpress.Xpf.Docking.DockLayoutManager dockLM => dockLayoutManager;

        public override DevExpress.Xpf.Bars.BarManager bm => barManager;

        public override UC_PageCounter pageCounter => PageCounter;

        public override DevExpress.Xpf.Docking.LayoutPanel FiltersPanel => lpFilters;

        public override DevExpress.Xpf.Docking.LayoutPanel ControlInspectorPanel => lpControlInspector;

        public override DevExpress.Xpf.Bars.Bar ToolbarPanel => tbToolbar;

        /// <summary>
        /// The data method name is a plain string handed to the base through this override, so it
        /// must match the server method name exactly; the compiler cannot check it.
        /// </summary>
        protected override string InternalDataProviderMethodName => "GetPurchasePlanList";

        protected override string synchronizeColumnsParametrName => "ClientOperator_PurchasePlan";

        /// <summary>
        /// Root_Id is the key column. dgMain_CustomSummary uses it to pick the row-count summary,
        /// and History reads the journal key from it. It names the same column as
        /// _positionRootIdName.
        /// </summary>
        protected override string UniqueColumnName => "Root_Id";

        /// <summary>
        /// The provider is looked up by the "GridData" resource key on every read. Because of the
        /// as-cast, a missing resource, or one of another type, gives null rather than an
        /// exception.
        /// </summary>
        public override AsyncObjectDataProvider InternalDataProvider =>
            Resources["GridData"] as AsyncObjectDataProvider;

        /// <summary>
        /// Raised when a plan link cell is clicked. The handlers below fill CellClickEventArgs with
        /// a FilterData for the linked screen. What opens is left to subscribers, and with none the
        /// click does nothing.
        /// </summary>
        public event EventHandler PurchasePlanPlanCellClick;

        /// <summary>
        /// Protected virtual so a derived control can intercept or replace the raise. In this class
        /// the sender passed in is the control itself.
        /// </summary>
        protected virtual void OnPurchasePlanPlanCellClick(object sender, CellClickEventArgs e)
        {
            PurchasePlanPlanCellClick?.Invoke(sender, e);
        }

        /// <summary>
        /// Raised from the QualifierCodes cell. Depending on the deployment flag, the args carry
        /// either a single FilterData or a ListFilterData with several filters, so subscribers must
        /// check both properties.
        /// </summary>
        public event EventHandler PurchasePlanLimitsCellClick;

        protected virtual void OnPurchasePlanLimitsCellClick(object sender, CellClickEventArgs e)
        {
            PurchasePlanLimitsCellClick?.Invoke(sender, e);
        }

        /// <summary>
        /// Raised from the cooperative-competition template link cell. Its FilterData carries the
        /// root id and, in TextValueEx, a "0" or "1" flag set by
        /// CoopCompTemplateCell_MouseLeftButtonUp.
        /// </summary>
        public event EventHandler PurchasePlanCoopCompTemplateCellClick;

        protected virtual void OnPurchasePlanCoopCompTemplateCellClick(object sender, CellClickEventArgs e)
        {
            PurchasePlanCoopCompTemplateCellClick?.Invoke(sender, e);
        }

        /// <summary>
        /// Read from Parameters on every access, not cached.
        /// </summary>
        private static bool _useReestrNumber => Parameters.Instance["UseReestrNumberInPurchasePlanPos"];

        /// <summary>
        /// Uses the configured caption when the setting exists, otherwise the default, and always
        /// appends a colon.
        /// </summary>
        public string ConfirmPlanButtonDisplayName => (Settings.Find("ConfirmPlanButton_DisplayName")?["ParametrValue"].ToString() ??
                                                  "Утвердить весь план закупок") + ":";

        #endregion

        #region Properties

        /// <summary>
        /// Список возможных статусов для строк плана закупок
        /// </summary>
        public IEnumerable<MyItems> StatusesList
        {
            get
            {
                // Built lazily the first time it is read and cached after that. If the extra data
                // is not loaded yet, the empty list is returned and the next read tries again.
                if (_statusesList.Count == 0)
                {
                    // A missing PurchasePlanPos_Status table yields null Rows through the ?.
                    // operator, so it is handled like data that has not arrived yet.
                    if (!(AdditionalData.Data is DataSet data) ||
                        data.Tables["PurchasePlanPos_Status"]?.Rows == null)
                    {
                        return _statusesList;
                    }

                    // The CommentToChangeStatus column is optional. When it is absent, no status
                    // requires a comment (BoolValue stays false).
                    var editValueRequired = data.Tables["PurchasePlanPos_Status"]
                        .Columns.Contains("CommentToChangeStatus");
                    // Names are upper-cased so they match the "FROM-TO" permission keys and
                    // comparisons elsewhere. The DELETED status is hidden because deletion has its
                    // own button.
                    _statusesList = data.Tables["PurchasePlanPos_Status"].Rows.Cast<DataRow>()
                        .Where(dr => dr.RowState != DataRowState.Deleted && !dr["PurchasePlanPos_Status"].ToString().ToUpper().Equals("DELETED"))
                        .Select(dataRow => new MyItems(dataRow["PurchasePlanPos_Status"].ToString().ToUpper(), dataRow["PurchasePlanPos_Status_Text"].ToString())
                            { BoolValue = editValueRequired && !dataRow.IsNull("CommentToChangeStatus") && Convert.ToBoolean(dataRow["CommentToChangeStatus"]) }).ToList();
                }

                // Once the list holds at least one status, it is returned as it is, so later
                // changes to AdditionalData are not picked up by this property.
                return _statusesList;
            }
        }

        /// <summary>
        /// Возможность для отмены/отказа от отмены закупки
        /// </summary>
        public bool CancelPosIsEnabled
        {
            get
            {
                // Enabled only for a single selected row that is not a special purchase and is in
                // SETTOOOS or PUBLIC status.
                if (dgPurchasePlan?.SelectedItems?.Count != 1)
                {
                    // With no row or several rows selected, or before the grid exists, the ?.
                    // chain gives a count other than 1 and the action is disabled.
                    return false;
                }
                var item = GetLastSelectedItem();
                // Special purchases cannot be cancelled or reverted from here, whatever their
                // status.
                if (item == null || IsSpecialPurchase(item))
                {
                    return false;
                }
                var statusName = item["PurchasePlanPos_Status"].ToString();
                // The comparison uses the current culture and ignores case, so "public" and
                // "Public" also enable the button.
                return statusName.Equals("SETTOOOS", StringComparison.CurrentCultureIgnoreCase) || statusName.Equals("PUBLIC", StringComparison.CurrentCultureIgnoreCase);
            }
        }

        /// <summary>
        /// The caption follows the status: SETTOOOS can only be reverted, PUBLIC can only be
        /// cancelled, and everything else shows the combined caption.
        /// </summary>
        public string CancelPosText
        {
            get
            {
                // Without exactly one selected row there is no status to choose from, so the
                // neutral combined caption is shown.
                if (dgPurchasePlan?.SelectedItems?.Count != 1)
                {
                    return "Отменить/Отказаться от отмены";
                }

                var item = GetLastSelectedItem();
                if (item == null)
                {
                    return "Отменить/Отказаться от отмены";
                }
                // The status is upper-cased once so the two comparisons below can be exact. For
                // example, a status stored as "settooos" becomes "SETTOOOS" and shows the revert
                // caption.
                var statusName = item["PurchasePlanPos_Status"].ToString().ToUpper();
                if (statusName.Equals("SETTOOOS"))
                {
                    return "Отказаться от отмены";
                }
                if (!statusName.Equals("PUBLIC"))
                {
                    return "Отменить/Отказаться от отмены";
                }
                return "Отменить";
            }
        }

        /// <summary>
        /// True only for exactly one selected row in SetToReview status, compared without regard to
        /// case. Like the cancel properties, it is re-evaluated when
        /// DgPurchasePlan_OnCurrentItemChanged raises a notification for it.
        /// </summary>
        public bool ReviewIsEnabled
        {
            get
            {
                if (dgPurchasePlan?.SelectedItems?.Count != 1)
                {
                    return false;
                }
                var item = GetLastSelectedItem();
                if (item == null)
                {
                    return false;
                }
                var statusName = item["PurchasePlanPos_Status"].ToString();
                return statusName.Equals("SetToReview", StringComparison.CurrentCultureIgnoreCase);
            }
        }

        #endregion

        #region Local variables

        /// <summary>
        /// Cache behind StatusesList. In each item, Name is the upper-cased status code, Value is
        /// the display text, and BoolValue says whether moving to that status needs a comment. Only
        /// the constructor and the getter assign it.
        /// </summary>
        private List<MyItems> _statusesList;

        /// <summary>
        /// Shared worker for the asynchronous actions here. Its first delegate runs the server work
        /// and stores args.Result. The second reads that result and does the UI part. Other data
        /// reaches both delegates through captured locals.
        /// </summary>
        protected MyBackgroundWorker _backgroundWorker;

        /// <summary>
        /// Cache of allowed change reasons. SelectEditRezume fills it through Merge and filters it
        /// by LegalAct_Id. It lives as long as the control.
        /// </summary>
        private readonly DataTable _editRezume;

        /// <summary>
        /// Column names used to read ids from selected rows: the plan id, the position id and the
        /// root id. Status changes, cancellation and copying take the position id, while links,
        /// history and plan-position creation use the root id.
        /// </summary>
        private readonly string _planIdName;

        private readonly string _positionIdName;

        private readonly string _positionRootIdName;

        protected MyBackgroundWorker _bw;

        /// <summary>
        /// Report mapping key shared by SignPos and ConfirmPlan. The report found under it is the
        /// document that gets signed for each position. It is static because both methods are
        /// static.
        /// </summary>
        private static string _signedReportForPurchasePlanPos = "PurchasePlanPosSign";

        #endregion

        #region Ctor

        public UC_PurchasePlan()
            : base("PurchasePlan")
        {
            // The caches are created before InitializeComponent, so getters reached while the XAML
            // loads, such as StatusesList, find non-null objects.
            _statusesList = new List<MyItems>();

            _backgroundWorker = new MyBackgroundWorker();
            _editRezume = new DataTable();

            _planIdName = "PurchasePlan_Id";
            _positionIdName = "PurchasePlanPos_Id";
            _positionRootIdName = "Root_Id";

            _bw = new MyBackgroundWorker();

            // Must be set before InitializeComponent, because the base filter logic reads the
            // default filter column.
            DEFAULT_FILTER_COLUMN_NAME = Parameters.Instance.GetValue("DefaultFilterColumnPurchasePlan");

            InitializeComponent();

            // без этого ни чего не будет работать WTF!
            OnPropertyChanged("FilterDictionary");

            // These handlers must be attached to the grid before any layout is saved or loaded, so
            // that collection items are serialized and recreated through the custom delegates.
            dgMain.AddHandler(DXSerializer.ShouldSerializeCollectionItemEvent,
                new XtraShouldSerializeCollectionItemEventHandler(ShouldSerializeCollectionItemDelegate));
            dgMain.AddHandler(DXSerializer.CreateCollectionItemEvent,
                new XtraCreateCollectionItemEventHandler(CreatecollectionItemDelegate));
            // Any change of a filter value in the drop-target panel re-reads the auto-filter row
            // values, which keeps the grid's filter row in step with the panel.
            stackPanelDropTarget.ValueUpdated += (s, e) => { RefreshAutoFilterRowValues(); };

            // Help topics are attached to each area: the filter panel, the configuration panel,
            // the work area and the grid itself.
            VelvotraHelpProvider.AddHelpProvider(lpFilters, "DevExPanelFilter");
            VelvotraHelpProvider.AddHelpProvider(lpControlInspector, "DevExPanelConfig");
            VelvotraHelpProvider.AddHelpProvider(dpWorkArea, "ReestrCommon");
            VelvotraHelpProvider.AddHelpProvider(dgPurchasePlan, "ReestrSearch");
        }

        #endregion

        #region Events
        
        private void dgMain_CustomSummary(object sender, DevExpress.Data.CustomSummaryEventArgs e)
        {
            // A summary item that is not a GridSummaryItem gives null here and falls through to
            // the total-sum branch.
            var item = e.Item as GridSummaryItem;
            if (item?.FieldName == UniqueColumnName)
            {
                // The Root_Id column summary shows the row count; every other summary shows the
                // plan total taken from the first data row.
                e.TotalValue = string.Format("{0}", GridDataRowCount());
                return;
            }
            // Only a DataTable source is handled. Any other ItemsSource, or an empty table, shows
            // the fixed zero text.
            if (dgMain.ItemsSource is DataTable data && data.Rows.Count > 0)
            {
                // The total is read from the first row, so every row is expected to carry the same
                // PurchasePlanTotalSum.
                e.TotalValue = string.Format("{0:C}", (data).Rows[0]["PurchasePlanTotalSum"]);
            }
            else
            {
                // The fallback is a fixed string, so it does not follow the culture currency
                // format that {0:C} uses above.
                e.TotalValue = " 0р.";
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Restores the saved filter items, then swaps in link cell templates for the columns whose
        /// action the user may use. Without the right, the column keeps its ordinary template and
        /// shows no link.
        /// </summary>
        protected override void LoadGridParamsAdditionalActions()
        {
            if (FiltersItems != null)
            {
                foreach (var columnName in FiltersItems)
                {
                    // Saved filter names whose column no longer exists in the grid are skipped.
                    if (dgMain.Columns[columnName] != null)
                    {
                        stackPanelDropTarget.AddFilterItem(dgMain.Columns[columnName]);
                    }
                }
            }

            if (PermissionSet.LocalPermissions["Planning", "UsePlan"])
            {
                if (dgMain.Columns["PlanPosLink"] != null)
                {
                    // The template is taken from dgMain.Resources by key. The as-cast gives null
                    // if the key is missing, and that null replaces whatever template the column
                    // had.
                    dgMain.Columns["PlanPosLink"].CellTemplate = dgMain.Resources["PlanCellTemplate"] as DataTemplate;
                }
            }

            if (PermissionSet.LocalPermissions["Limits", "ViewLimitsWPF"])
            {
                if (dgMain.Columns["QualifierCodes"] != null)
                {
                    dgMain.Columns["QualifierCodes"].CellTemplate = dgMain.Resources["LimitsCellTemplate"] as DataTemplate;
                }
            }

            if (PermissionSet.LocalPermissions["CoopCompTemplate", "UseCoopCompTemplate"])
            {
                if (dgMain.Columns["CoopCompTemplateLink"] != null)
                {
                    dgMain.Columns["CoopCompTemplateLink"].CellTemplate = dgMain.Resources["CoopCompTemplateCellTemplate"] as DataTemplate;
                }
            }
        }

        protected override void ApplyAutoFilterTemplates()
        {
            // Column metadata in ColumnsDataDB must be present before the base templates and the
            // Tag markers below are applied. With none loaded, only the selection mode is set.
            if (ColumnsDataDB != null && ColumnsDataDB.Length > 0)
                base.ApplyAutoFilterTemplates();

            if (ColumnsDataDB != null && ColumnsDataDB.Length > 0)
            {
                base.ApplyAutoFilterTemplates();

                // The Tag selects the kind of filter control a column uses. Customer and
                // classifier columns get the CustomersDataCeil kind, and the three number columns
                // get the EisReestrNumber kind. Columns absent from the grid are skipped.
                if (dgMain.Columns["Cust_Name"] != null)
                    dgMain.Columns["Cust_Name"].Tag = FilterControlType.CustomersDataCeil;

                if (dgMain.Columns["okvedCode"] != null)
                    dgMain.Columns["okvedCode"].Tag = FilterControlType.CustomersDataCeil;

                if (dgMain.Columns["okpdCode"] != null)
                    dgMain.Columns["okpdCode"].Tag = FilterControlType.CustomersDataCeil;

                if (dgMain.Columns["EisReestrNumber"] != null)
                    dgMain.Columns["EisReestrNumber"].Tag = FilterControlType.EisReestrNumber;

                if (dgMain.Columns["IdentificationCode"] != null)
                    dgMain.Columns["IdentificationCode"].Tag = FilterControlType.EisReestrNumber;

                if (dgMain.Columns["ReestrNumber"] != null)
                    dgMain.Columns["ReestrNumber"].Tag = FilterControlType.EisReestrNumber;
            }

            // Row multi-select is required: the bulk actions read SelectedItems.
            dgMain.SelectionMode = MultiSelectMode.Row;
        }
        protected override void ApplyColumnsPremissionsScheme()
        {
            // Each button's visibility follows one right from PermissionSet.LocalPermissions. Only
            // visibility is set here. btnCreatePlanPos, btnSign, the delete-sign buttons and
            // btnBindPlanAndPurchase check their right again when clicked.
            btnAddPos.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "Add"]);
            btnCopyPos.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "Add"]);
            btnEditPos.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "Edit"]);
            btnChangeStatus.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "ChangeStatus"]);
            btnReview.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "ViewReviewButton"]);
            btnDeletePos.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "Delete"]);
            btnHistory.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "ViewHistory"]);

            // Signing and removing signatures share the SignPurchasePlanPos right. Removing all
            // signatures has its own right, matching the checks in DeleteSigns.
            btnSign.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "SignPurchasePlanPos"]);
            btnDeleteSign.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "SignPurchasePlanPos"]);
            btnDeleteAllSign.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "DeleteAllSignPurchasePlanPos"]);
            btnConfirmPlan.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "ViewConfirmButton"]);
            // The button is visible with either the plain right or the for-all right.
            // btnSentToOOS_Click reads the two rights separately.
            btnSentToOOS.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "SetReadyToOOS"] || PermissionSet.LocalPermissions["PurchasePlan", "SetReadyToOOSForAll"]);
            btnViewNotes.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "ViewRemarks"]);
            btnAddNote.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "AddRemark"]);

            btnChangePos.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "ChangePurchasePlanPos"]);
            // The change and cancel buttons share ChangePurchasePlanPos. The cancel button's
            // enabled state and caption come from CancelPosIsEnabled and CancelPosText, which
            // DgPurchasePlan_OnCurrentItemChanged notifies while the button is visible.
            btnCancel.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "ChangePurchasePlanPos"]);
            btnChangeHistory.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "ViewChangeHistory"]);
            
            btnPreview.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "ViewReportButton"]);
            // The print-form button needs the report right and the OosRobotPrintFormsIsEnabled
            // parameter together.
            btnOosPrintForm.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "ViewReportButton"] && Parameters.Instance["OosRobotPrintFormsIsEnabled"]);

            btnCreatePlanPos.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "CreatePlanPos"]);
            btnBindPlanAndPurchase.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "BindPlanAndPurchase"]);
            btnRejectionHistory.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "RejectionHistory"]);
            btnFinanceControlRejected.SetVisible(PermissionSet.LocalPermissions["PurchasePlan", "SetAsRejectedByFinanceControl"]);
        }

        /// <summary>
        /// Filtering from a cell uses the id column behind the displayed text. The purchase plan
        /// name maps to "StartYear EndYear", for example "2024 2026".
        /// </summary>
        protected override void SetFilterItemDataFromCellValue(FilterData filterData)
        {
            // Applies only when the focused column has a non-empty field name. Display columns are
            // mapped to the id column behind them, compared in lower case; any other column leaves
            // filterData untouched.
            if (!string.IsNullOrEmpty(dgMain.CurrentColumn.FieldName))
            {
                switch (dgMain.CurrentColumn.FieldName.ToLower())
                {
                    case "purchaseplanpos_status_text":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("PurchasePlanPos_Status").ToString();
                        break;
                    case "cust_name":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("Cust_Id").ToString();
                        break;
                    case "okvedcode":
                        // The classifier code columns filter by the focused row's node column, not
                        // by the code text shown in the cell.
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("okvedNode").ToString();
                        break;
                    case "okpdcode":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("okpdNode").ToString();
                        break;
                    case "startyearname":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("StartYear").ToString();
                        break;
                    case "purchaseobjectname":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("PurchaseObject_Id").ToString();
                        break;
                    case "typebudget":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("TypeBudget_Id").ToString();
                        break;
                    case "programnamelist":
                        filterData.ComboBoxValues = dgMain.GetFocusedRowCellValue("ProgramIdList").ToString();
                        break;
                    case "purchaseplanname":
                        filterData.ComboBoxValues = $"{dgMain.GetFocusedRowCellValue("StartYear")} {dgMain.GetFocusedRowCellValue("EndYear")}";
                        break;
                }
            }
        }

        #endregion

        #region Handlers

        private void PlanCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The handler belongs to a Label in the cell template, and any other sender is
            // ignored.
            if (!(sender is Label))
            {
                return;
            }

            // The row comes from dgMain.SelectedItem, so the click acts on the selected row. With
            // no selection, or an item that is not a DataRowView, nothing is raised.
            if (!(dgMain.SelectedItem is DataRowView item))
            {
                return;
            }

            // The root id is read as text, so the linked screen receives it as a string filter
            // value.
            var positionId = item[_positionRootIdName].ToString();
            // Passes the position's root id to listeners, who open the linked schedule filtered by
            // purchaseroot_id.
            var filterData = new FilterData(null, null, null)
            {
                TextValue = positionId
                , FieldName = "purchaseroot_id"
            };

            OnPurchasePlanPlanCellClick(this, new CellClickEventArgs { Source = this, FilterData = filterData });
        }

        private void CoopCompTemplateCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Label))
            {
                return;
            }

            if (!(dgMain.SelectedItem is DataRowView item))
            {
                return;
            }

            var positionId = item[_positionRootIdName].ToString();
            // TextValueEx traces as follows: a missing column gives "1"; a present column holding
            // true gives "1"; a present column holding false or DBNull gives "0", because only a
            // boxed true passes the "is true" test.
            var filterData = new FilterData(null, null, null)
            {
                TextValue = positionId
                , FieldName = "purchaseroot_id"
                , TextValueEx = item.Row.Table.Columns.Contains("IsCooperativeCompetiton") && !(item["IsCooperativeCompetiton"] is true) ? "0" : "1"
            };

            OnPurchasePlanCoopCompTemplateCellClick(this, new CellClickEventArgs { Source = this, FilterData = filterData });
        }

        private void LimitsCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is Label))
            {
                return;
            }

            if (!(dgMain.SelectedItem is DataRowView item))
            {
                return;
            }

            // QualifierCodes is passed as text to the target's QualifierCode filter in every
            // branch. Only one branch runs, and each ends with its own raise.
            var positionId = item["QualifierCodes"].ToString();
            // In this deployment the limits screen gets three filters: the qualifier as a
            // drop-down, CompYear as the year, and the customer id as text.
            if (SystemUUID.IsValdarixRepublic)
            {
                var filterData = new List<FilterData>() {
                    new FilterData(null, null, null)
                    {
                        TextValue = positionId
                        , FieldName = "QualifierCode"
                        , FilterControlType = FilterControlType.DropDownList
                    },
                    new FilterData(null, null, null)
                    {
                        TextValue = item["CompYear"].ToString()
                        , FieldName = "Year"
                    },
                    new FilterData(null, null, null)
                    {
                        TextValue = item["Cust_Id"].ToString()
                        , FieldName = "Customer"
                    }
                };

                OnPurchasePlanLimitsCellClick(this, new CellClickEventArgs { Source = this, ListFilterData = filterData });
                return;
            }

            // Here the year is a range from StartYear to two years later; for example, StartYear
            // 2030 gives 2030 to 2032. The customer goes into ComboBoxValues under cust_id.
            if (SystemUUID.IsValvatra)
            {
                var filterData = new List<FilterData>() {
                    new FilterData(null, null, null)
                    {
                        TextValue = positionId
                        , FieldName = "QualifierCode"
                        , FilterControlType = FilterControlType.DropDownList
                    },
                    new FilterData(null, null, null)
                    {
                        DecimalPeriodEnd = Convert.ToInt32(item["StartYear"]) + 2,
                        DecimalPeriodBeg = Convert.ToInt32(item["StartYear"]),
                        FieldName = "Year"
                    },
                    new FilterData(null, null, null)
                    {
                        ComboBoxValues = item["Cust_Id"].ToString(),
                        FieldName = "cust_id"
                    },
                };

                OnPurchasePlanLimitsCellClick(this, new CellClickEventArgs { Source = this, ListFilterData = filterData });
                return;
            }

            {
                // Any other deployment filters by qualifier code only, and uses the single
                // FilterData property instead of the list.
                var filterData = new FilterData(null, null, null)
                {
                    TextValue = positionId
                    , FieldName = "QualifierCode"
                    , FilterControlType = FilterControlType.DropDownList
                };

                OnPurchasePlanLimitsCellClick(this, new CellClickEventArgs { Source = this, FilterData = filterData });
            }
        }

        /// <summary>
        /// Gives the number shown in messages. Traced: numbering on and ReestrNumber "A-7" gives
        /// "A-7"; numbering on and DBNull gives "", because the as-cast yields null; numbering off
        /// and Root_Id 42 gives "42". The parameter is read on each call, up to twice.
        /// </summary>
        private static string PurchasePositionName(DataRowView dataRowView)
        {
            // With registry numbering on, a row without a number gets an empty name. With it off,
            // the Root_Id value is used instead.
            string reestrNumber = dataRowView["ReestrNumber"] as string;
            if (_useReestrNumber && !string.IsNullOrEmpty(reestrNumber))
            {
                return reestrNumber ?? "";
            }

            if (!_useReestrNumber)
            {
                return $"{Convert.ToInt32(dataRowView["Root_Id"])}";
            }

            return string.Empty;
        }

        /// <summary>
        /// CancelPosIsEnabled uses this to keep special purchases out of cancellation.
        /// </summary>
        private static bool IsSpecialPurchase(DataRowView dataRowView)
        {
            // The column is optional, and a missing column counts as "not special".
            if (dataRowView?.Row?.Table?.Columns.Contains("IsSpecialPurchase") == true)
            {
                return Convert.ToBoolean(dataRowView["IsSpecialPurchase"]);
            }

            return false;
        }

        #endregion

        #region Button handlers

        /// <summary>
        /// Opens the plan editor for the last selected row's plan. The as-cast gives null when the
        /// id is not a boxed int. Exceptions from the window are swallowed, and the grid is
        /// refreshed only when the editor reports UpdateAfterClose.
        /// </summary>
        private void btnPurchasePlan_Click(object sender, RoutedEventArgs e)
        {
            var item = GetLastSelectedItem();
            if (item == null)
            {
                return;
            }
            var planId = item[_planIdName] as int?;
            try
            {
                var editer = new Wnd_PurchasePlanEdit(planId) { OwnerAny = this };
                editer.ShowDialog();
                if (editer.UpdateAfterClose)
                    RefreshData();
            }
            catch {}
        }

        private void btnAddPos_Click(object sender, RoutedEventArgs e)
        {
            // A null id opens the editor for a new position, and the grid is refreshed however the
            // editor closes.
            var editer = new Wnd_PurchasePositionEdit(null, false);
            editer.OwnerAny = this;
            editer.OwnerAny = this;
            editer.ShowDialog();
            RefreshData();
        }

        private void miEditPosCellValue_Click(object sender, RoutedEventArgs e)
        {
            EditPos();
        }

        private void btnEditPos_Click(object sender, RoutedEventArgs e)
        {
            EditPos();
        }

        /// <summary>
        /// Shared by the toolbar button and the cell context menu. Convert.ToInt32 on the id runs
        /// inside the try, so a bad value is swallowed along with any editor failure and nothing is
        /// refreshed.
        /// </summary>
        private void EditPos()
        {
            var item = GetLastSelectedItem();
            if (item == null)
            {
                return;
            }
            try
            {
                var editer = new Wnd_PurchasePositionEdit(Convert.ToInt32(item[_positionIdName]), false) { OwnerAny = this };
                editer.ShowDialog();
                if (editer.UpdateAfterClose)
                    RefreshData();
            }
            catch { }
        }

        /// <summary>
        /// Cancel or revert runs in two steps. The server first checks the position on the worker.
        /// Then, on completion, the user confirms, a PUBLIC row gets a reason, and
        /// CancelOrRevertPurchasePlanPos runs synchronously.
        /// </summary>
        private void btnCancelPos_Click(object sender, RoutedEventArgs e)
        {
            var pos = GetLastSelectedItem();
            if (pos == null)
            {
                return;
            }

            // The id is read on the UI thread before the worker starts, so the worker delegate
            // only captures an int.
            var posId = Convert.ToInt32(pos[_positionIdName]);

            IsMainDataLoading = true;
            _backgroundWorker.UseBackgroundWorker(
                (o, args) =>
                {
                    try
                    {
                        // A thrown exception leaves args.Result null, and the completion step
                        // reports that with the generic failure text.
                        args.Result = ServerProxyCommon.Instance.CheckPurchasePlanPosBeforeCancel(posId);
                    }
                    catch
                    {
                    }
                },
                (o, args) =>
                {
                    ErrorMessage msg = args.Result as ErrorMessage;
                    // A null result from a failed check and a message with empty text both end up
                    // in the same generic error.
                    if (string.IsNullOrEmpty(msg?.Text))
                    {
                        DXMessageBox.Show(this, "Не удалось отменить строку плана закупок.", "Ошибка",
                            MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else if (msg.Type == MessageType.Success)
                    {
                        // A Success message is a question for the user: its text is shown with Yes
                        // and No, and only Yes goes on. Any other message type is shown as an
                        // error below.
                        if (DXMessageBox.Show(this, msg.Text, "Отмена строки плана закупок", MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                            MessageBoxResult.Yes)
                        {
                            // Only PUBLIC rows need a reason for cancellation. Its legal act comes
                            // from the row or, if that is missing or null, from the
                            // DefaultPurchasePlanLegalAct parameter.
                            string status = pos["PurchasePlanPos_Status"].ToString();
                            int? rezumeId = null;
                            if (string.Equals(status, "PUBLIC", StringComparison.InvariantCultureIgnoreCase))
                            {
                                int legalActId = pos.Row.Table.Columns.Contains("LegalAct_Id") && !pos.Row.IsNull("LegalAct_Id") ?
                                    Convert.ToInt32(pos["LegalAct_Id"]) : Convert.ToInt32(Parameters.Instance.GetValue("DefaultPurchasePlanLegalAct"));
                                rezumeId = SelectEditRezume(legalActId);
                                // A missing or non-positive id means no reason was chosen, so
                                // nothing is cancelled and the loading flag is cleared here
                                // because of the early return.
                                if (rezumeId == null || rezumeId <= 0)
                                {
                                    DXMessageBox.Show(this, "Не выбрано обоснование отмены строки плана закупок", "Ошибка",
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                                    IsMainDataLoading = false;
                                    return;
                                }
                            }
                            // The call returns a flag: true refreshes the grid and false shows a
                            // failure. For rows that are not PUBLIC, rezumeId stays null.
                            if (ServerProxyCommon.Instance.CancelOrRevertPurchasePlanPos(posId, rezumeId))
                            {
                                RefreshData();
                            }
                            else
                            {
                                DXMessageBox.Show(this, "Не удалось отменить строку плана закупок", "Ошибка",
                                    MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                    }
                    else
                    {
                        DXMessageBox.Show(this, msg.Text, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    }

                    IsMainDataLoading = false;
                });
        }

        /// <summary>
        /// Returns the chosen reason id for a legal act, or null. Example: if the cache holds
        /// reasons 7 and 9 for act 3, a dictionary window lists both; if it holds only 7, then 7 is
        /// returned without asking.
        /// </summary>
        private int? SelectEditRezume(int legalActId)
        {
            // Reasons are cached per legal act. The server list is merged in again whenever the
            // cache holds nothing for this act.
            if (_editRezume.Rows.Count <= 0 || _editRezume.Select($" LegalAct_Id = {legalActId} ").Length == 0)
            {
                // GetAllowedPurchasePlanPosEditRezume is called with null and its whole result is
                // merged. When the server has no reasons for this act, the call repeats on every
                // later call for that act.
                _editRezume.Merge(ServerProxyCommon.Instance.GetAllowedPurchasePlanPosEditRezume(null));
            }
            DataRow[] rezumeArr = _editRezume.Select($" LegalAct_Id = {legalActId} ");
            int? selectedRezumeId = null;
            // With exactly one reason it is picked automatically. With none, null is returned and
            // the caller treats that as "not chosen".
            if (rezumeArr.Length == 1)
            {
                selectedRezumeId = Convert.ToInt32(rezumeArr[0]["Id"]);
            }
            else if (rezumeArr.Length > 0)
            {
                var editWindow = new Wnd_Dictionary
                {
                    KeyText = "Key",
                    KeyTitle = "№",
                    ShowKey = false,
                    ValueText = "Value",
                    ValueTitle = "Обоснование внесения изменений",
                    Title = "Обоснования внесения изменений",
                    ToSelection = true,
                    ItemsSourceCollections = rezumeArr.ToDictionary(rezume => Convert.ToInt32(rezume["Id"]), rezume => rezume["Text"].ToString())
                };
                editWindow.ShowDialog();
                if (editWindow.DialogResult == true && editWindow.SelectedItem != null)
                {
                    // The window's keys are the reason ids put into ItemsSourceCollections, so the
                    // selected Key is the id. Closing without a selection leaves null.
                    selectedRezumeId = editWindow.SelectedItem.Key;
                }
            }

            return selectedRezumeId;
        }

        private void miDeletePosCellValue_Click(object sender, RoutedEventArgs e)
        {
            DeletePos();
        }

        private void btnDeletePos_Click(object sender, RoutedEventArgs e)
        {
            DeletePos();
        }

        private void DeletePos()
        {
            // Works on every selected row, not just the last one.
            var selectedItems = dgPurchasePlan.SelectedItems?.Cast<DataRowView>().ToList();
            if (selectedItems?.Count > 0)
            {
                // A row can be deleted only if the user holds the transition right "<current
                // status>-DELETED". The first row without that right stops the whole batch.
                var tempItem = selectedItems.FirstOrDefault(t => !PermissionSet.LocalPermissions["PurchasePlanPosOn", t["PurchasePlanPos_Status"].ToString().ToUpper() + "-" + "DELETED"]);
                // The message names the status text of the first row that lacks the right.
                if (tempItem != null)
                {
                    DXMessageBox.Show(this, $"Нельзя удалить строку в статусе '{tempItem["PurchasePlanPos_Status_Text"]}'.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // No is the default answer. In the IsValdarixRepublic deployment, the question
                // adds a warning that attached plan-schedule rows are deleted too.
                if (DXMessageBox.Show(this, $"Вы действительно хотите удалить {selectedItems.Count} строк плана закупок? {(SystemUUID.IsValdarixRepublic ? " Внимание! Прикреплённые строки плана-графика также будут удалены." : string.Empty)}", "Удаление", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) ==
                    MessageBoxResult.Yes)
                {
                    IsMainDataLoading = true;
                    Dictionary<int, string> names = new Dictionary<int, string>();
                    foreach (var item in selectedItems)
                    {
                        // The dictionary is keyed by position id, so a duplicated selection
                        // collapses into one entry. The value is the display number used in
                        // messages.
                        names[Convert.ToInt32(item[_positionIdName])] = PurchasePositionName(item);
                    }

                    _backgroundWorker.UseBackgroundWorker(
                        (o, args) =>
                        {
                            try
                            {
                                // Only the per-position server check runs here, because
                                // CheckPositions skips the batch check for DELETED. The third
                                // argument is true.
                                args.Result = CheckPositions(names, "DELETED", true);
                            }
                            catch (Exception ex)
                            {
                                args.Result = new List<ErrorMessage> { new ErrorMessage(ex.Message, MessageType.Error) };
                            }
                        },
                        (o, args) =>
                        {
                            // A failed check arrives as an error result, so deletion does not go on.
                            if (GeneralMethods.ShowCheckResultsAndAsk(this, args.Result as List<ErrorMessage>, "", "", "", false))
                            {
                                // Deletion is a status change to "DELETED" with an empty comment
                                // for each position.
                                if (ServerProxyCommon.Instance.ChangePurchasePositionStatus(names.ToDictionary(name => name.Key, name => string.Empty), "DELETED"))
                                {
                                    RefreshData();
                                }
                                else
                                {
                                    DXMessageBox.Show(this, "Не удалось удалить строки плана закупок.", "Ошибка",
                                        MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                            }
                           
                            // Cleared in every completion path, including when the user declines
                            // after the check.
                            IsMainDataLoading = false;
                        });
                }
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
        /// Shows the document journal of the last selected row, keyed by the "PurchasePlanPos"
        /// entity name and the Root_Id column. A null journal means no window opens. The title uses
        /// the same number as other messages.
        /// </summary>
        private void History()
        {
            var item = GetLastSelectedItem();

            if (item != null)
            {
                var journal = ServerProxyCommon.Instance.GetWebDocJournalRootData("PurchasePlanPos",
                    Convert.ToInt32(item[UniqueColumnName]));
                string number = PurchasePositionName(item);

                if (journal != null)
                {
                    var wndHistory = new Wnd_History(journal) { Title = "История строки плана закупок №" + number, ShowData = true, OwnerAny = this };
                    wndHistory.ShowDialog();
                }
            }
        }

        private void miChangeStatusCellValue_Click(object sender, RoutedEventArgs e)
        {
            ChangeStatus();
        }

        private void btnChangeStatus_Click(object sender, RoutedEventArgs e)
        {
            ChangeStatus();
        }

        /// <summary>
        /// Changes the status of all selected rows to one target. The order is: collect the rows,
        /// work out the allowed targets from the first row, require equal statuses and a
        /// confirmation for several rows, reject the action if no target is allowed, let the user
        /// pick the target, then check on the worker and apply on completion.
        /// </summary>
        private void ChangeStatus()
        {
            var items = dgPurchasePlan.SelectedItems?.Cast<DataRowView>()
                .ToList();

            if (items?.Count > 0)
            {
                // The allowed target statuses are computed from the first row's status. For a
                // multi-row change, the check below then requires every row to share that status.
                string curStatus = items[0]["PurchasePlanPos_Status"].ToString().ToUpper();

                // A target status is offered only if the permission "<current>-<target>" exists,
                // so an empty result means the user has no allowed transition.
                Dictionary<string, string> tempDictionary = StatusesList.Where(odj => PermissionSet.LocalPermissions["PurchasePlanPosOn", curStatus + "-" + odj.Name]).ToDictionary(odj => odj.Name, odj => odj.Value);

                // Example: rows in NEW and NEW pass, but rows in NEW and PUBLIC stop with a
                // warning even if both transitions are allowed. The comparison is ordinal on the
                // upper-cased codes.
                if (items.Count > 1)
                {
                    if (items.Any(t => string.CompareOrdinal(t["PurchasePlanPos_Status"].ToString().ToUpper(), curStatus) !=
                                       0))
                    {
                        DXMessageBox.Show($"Невозможно сменить статусы у {items.Count} строк, так как они имеют различные значения", "Предупреждение",
                            MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

                    if (DXMessageBox.Show($"Вы уверены что хотите изменить статус у {items.Count} строк одновременно?", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        return;
                    }
                }

                // This is checked after the multi-row questions, so a user without rights may
                // confirm first and only then see the rights error.
                if (!tempDictionary.Any())
                {
                    DXMessageBox.Show(this, "У вас недостаточно прав на смену статуса.", "Недостаточно прав", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // The dialog lists only the allowed targets, keyed by status code.
                var wnd = new Wnd_ChangeStatusCommon(tempDictionary) { WindowStartupLocation = WindowStartupLocation.CenterScreen, Title = "Смена статуса строки плана закупок" };

                string statusKey = wnd.ShowDialog() == true ? wnd.SelectedStatusId : string.Empty;
                // A cancelled dialog gives an empty key, no status matches it, and the method ends
                // without any server call.
                MyItems newStatus = StatusesList.FirstOrDefault(p => p.Name.Equals(statusKey, StringComparison.CurrentCultureIgnoreCase));

                if (!string.IsNullOrEmpty(newStatus?.Name))
                {
                    // The SENTTOOOS-to-NEW transition needs an extra confirmation in this
                    // deployment; any answer other than yes aborts before the loading flag is set.
                    if (SystemUUID.IsRalrolioRepublic && newStatus.Name.ToUpper().Equals("NEW") &&
                        curStatus.Equals("SENTTOOOS"))
                    {
                        if (DXMessageBox.Show(
                                "Вы действительно хотите сменит статус на новый ? " + Environment.NewLine +
                                "Нажмите «да» если удалили проект изменений в реестре планов закупок на zakupki.gov.ru," + Environment.NewLine +
                                "и «нет» если проект изменений уже опубликован/отправлен на контроль", "Внимание",
                                MessageBoxButton.YesNo, MessageBoxImage.Question) !=
                            MessageBoxResult.Yes)
                            return;
                    }

                    // The loading flag is set only after every dialog that can abort has passed,
                    // so no early return here leaves it on.
                    IsMainDataLoading = true;
                    Dictionary<int, string> names = new Dictionary<int, string>();
                    foreach (var item in items)
                    {
                        // The map from id to number is built on the UI thread and captured by both
                        // delegates. CheckPositions and the comment dialogs both read it.
                        names[Convert.ToInt32(item[_positionIdName])] = PurchasePositionName(item);
                    }
                    _backgroundWorker.UseBackgroundWorker(
                        (o, args) =>
                        {
                            try
                            {
                                // newStatus.Name is the upper-cased code. It goes to both the
                                // per-position check and the batch check, with changeStatus left
                                // at its default of true.
                                args.Result = CheckPositions(names, newStatus.Name);
                            }
                            catch (Exception ex)
                            {
                                args.Result = new List<ErrorMessage> { new ErrorMessage(ex.Message, MessageType.Error) };
                            }
                        },
                        (o, args) =>
                        {
                            if (GeneralMethods.ShowCheckResultsAndAsk(this, args.Result as List<ErrorMessage>, "Смена статуса невозможна, так как строки плана закупок заполнены с ошибками.", "Некоторые данные внесены некорректно, продолжить?", "", false))
                            {
                                // For statuses that need a comment, this may show one dialog per
                                // position. A position whose dialog is cancelled is left out of
                                // the result.
                                Dictionary<int, string> poses = GetPosesWithComments(newStatus, names);

                                //отклонение закупок
                                if (newStatus.BoolValue == true)
                                {
                                    // Any position with an empty reason blocks the whole change.
                                    if (poses.Any(p => string.IsNullOrEmpty(p.Value)))
                                    {
                                        // Nothing is sent when any reason is blank. That includes
                                        // a reason made only of spaces, because comments are
                                        // trimmed first.
                                        DXMessageBox.Show(this, "Не заполнена причина отклонения!", "Отклонение строки плана закупок", MessageBoxButton.OK, MessageBoxImage.Error);
                                    }
                                    else if (ServerProxyCommon.Instance.ChangePurchasePositionStatus(poses, newStatus.Name))
                                    {
                                        RefreshData();
                                    }
                                    else
                                    {
                                        DXMessageBox.Show(this, "Не удалось сменить статус.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                                    }
                                }
                                else
                                {
                                    // When no comment is required, every position carries an empty
                                    // string, so the dictionary holds all the selected ids.
                                    if (ServerProxyCommon.Instance.ChangePurchasePositionStatus(poses, newStatus.Name))
                                    {
                                        RefreshData();
                                    }
                                    else
                                    {
                                        DXMessageBox.Show(this, "Не удалось сменить статус.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                                    }
                                }
                            }

                            IsMainDataLoading = false;
                        });
                }
            }
        }

        /// <summary>
        /// Returns a map from position id to comment. Statuses that need no comment get an empty
        /// string for every position.
        /// </summary>
        private Dictionary<int, string> GetPosesWithComments(MyItems newStatus, Dictionary<int, string> poses)
        {
            // The result holds only positions that got an answer. In shared-reason mode a
            // cancelled dialog leaves it empty; in per-position mode each cancelled dialog drops
            // that one position.
            Dictionary<int, string> dict = new Dictionary<int, string>();

            // A single shared reason is offered only when a comment is required and there is more
            // than one position. With one position, or if the user answers no, each position gets
            // its own dialog.
            if ((newStatus.BoolValue == true) && (poses.Count > 1) && DXMessageBox.Show(this, "Внести одну причину отклонения для всех строк?", "Отклонение строки плана закупок", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                // The joined text shows every position number to the user, for example "12; 15;
                // 20".
                var frm = new RejectOrderForm(string.Empty, string.Join("; ", poses.Values), true);
                if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    foreach (var pos in poses)
                    {
                        // Every position gets the same trimmed comment. A null comment stays null
                        // through ?., and the caller treats that as missing.
                        dict.Add(pos.Key, frm.Comment?.Trim());
                    }
                }
            }
            else if(newStatus.BoolValue == true)
            {
                foreach (var pos in poses)
                {
                    // Each dialog receives that position's display number as its second argument.
                    var frm = new RejectOrderForm(string.Empty, pos.Value, true);
                    if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        dict.Add(pos.Key, frm.Comment?.Trim());
                    }
                }
            }
            else
            {
                foreach (var pos in poses)
                {
                    // No dialog is shown here. The empty strings keep the result the same shape
                    // for every kind of status.
                    dict.Add(pos.Key, string.Empty);
                }
            }

            return dict;
        }

        /// <summary>
        /// Runs the server's per-position check for each entry. With more than one position, each
        /// message is prefixed with "Строка №&lt;number&gt;: " so the user can tell which row it
        /// belongs to.
        /// </summary>
        public static List<ErrorMessage> CheckPositions(Dictionary<int, string> poses, string newStatus, bool changeStatus = true)
        {
            // Messages are collected in dictionary order: the per-position results first, then the
            // batch results at the end.
            List<ErrorMessage> messages = new List<ErrorMessage>();
            foreach (var pos in poses)
            {
                var tempCheckResults = ServerProxyCommon.Instance.CheckPurchasePosition(pos.Key, newStatus, changeStatus);
                // Example: with positions {5: "12", 8: "15"}, a message "X" for id 5 becomes
                // "Строка №12: X". A single-position check returns the server messages unchanged.
                // Comment and Type are copied into the new message.
                messages.AddRange(poses.Count > 1
                    ? tempCheckResults.Select(message => new ErrorMessage("Строка №" + pos.Value + ": " + message.Text, message.Comment, message.Type)).ToList()
                    : tempCheckResults);
            }

            // Deletion skips the batch-level check; every other target status, including an empty
            // one, also runs CheckPurchasePositions on all the ids together.
            if (!newStatus.Equals("DELETED", StringComparison.InvariantCultureIgnoreCase))
            {
                // The batch check receives every id in one array, with the same status and flag.
                messages.AddRange(ServerProxyCommon.Instance.CheckPurchasePositions(poses.Keys.ToArray(), newStatus, changeStatus));
            }
            return messages;
        }

        /// <summary>
        /// Changes to a position are made on a server-side copy. The server checks first, the user
        /// confirms, CopyPurchasePlanPos(posId, true) creates the copy, and the copy is edited. It
        /// all runs on the UI thread with the loading flag set.
        /// </summary>
        private void btnChangePos_Click(object sender, RoutedEventArgs e)
        {
            DataRowView pos = GetLastSelectedItem();
            if (pos == null)
            {
                return;
            }

            IsMainDataLoading = true;
            try
            {
                var posId = Convert.ToInt32(pos[_positionIdName]);
                var msg = ServerProxyCommon.Instance.CheckPurchasePlanPosBeforeChange(posId);
                // A null check result is reported as a generic failure.
                if (msg != null)
                {
                    if (msg.Type == MessageType.Success)
                    {
                        // Goes on with any answer other than No. An empty message text is replaced
                        // by a default question.
                        if (DXMessageBox.Show(this, String.IsNullOrEmpty(msg.Text) ? "Вы действительно хотите внести изменения в строку плана закупок?" : msg.Text,
                                "Внесение изменений", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.No)
                        {
                            // A change is made on a copy of the position, and the grid is
                            // refreshed only if the editor confirms.
                            int? copiedPosId = ServerProxyCommon.Instance.CopyPurchasePlanPos(posId, true);
                            // The copy counts as created only when the id is positive; null or
                            // zero shows a failure.
                            if (copiedPosId != null && copiedPosId > 0)
                            {
                                var dialog = new Wnd_PurchasePositionEdit((int)copiedPosId, false) { OwnerAny = this };
                                dialog.ShowDialog();
                                if (dialog.DialogResult == true)
                                {
                                    RefreshData();
                                }
                            }
                            else
                            {
                                DXMessageBox.Show(this, "Не удалось внести изменения.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                    }
                    else
                    {
                        // Any type other than Success shows the server text, or a default text
                        // when it is empty.
                        DXMessageBox.Show(this, String.IsNullOrEmpty(msg.Text) ? "Не удалось внести изменения." : msg.Text, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    DXMessageBox.Show(this, "Ошибка внесения изменений.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch
            { }
            // Also reached after the empty catch, so an exception anywhere above still clears the
            // flag.
            IsMainDataLoading = false;
        }

        //история изменений
        private void btnChangeHistory_Click(object sender, RoutedEventArgs e)
        {
            // Opens the change history of the position root. The grid is refreshed only when the
            // window reports IsChanged.
            var item = GetLastSelectedItem();
            if (item != null)
            {
                var posRootId = Convert.ToInt32(item["Root_Id"]);
                var form = new Wnd_PurcasePosChangeHistory(posRootId);
                form.ShowDialog();
                if (form.IsChanged)
                {
                    RefreshData();
                }
            }
        }

        private void btnOosPrintForm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception, including a bad Root_Id conversion, is shown as a message rather
                // than swallowed.
                var dataRow = GetLastSelectedItem();
                if (dataRow != null)
                {
                    // The viewer is keyed by the root id under the "PP_Root_Id" name.
                    Wnd_OosRobotPrintFormViewer.ShowWindow(this, "PP_Root_Id", Convert.ToInt32(dataRow["Root_Id"]));
                }
            }
            catch(Exception ex)
            {
                DXMessageBox.Show(this, ex.Message);
            }
        }

        private void btnCreatePlanPos_Click(object sender, RoutedEventArgs e)
        {
            // The right is checked again here, not only through the button's visibility.
            if (!PermissionSet.LocalPermissions["PurchasePlan", "CreatePlanPos"])
            {
                DXMessageBox.Show(this, "Недостаточно прав", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            try
            {
                IsMainDataLoading = true;
                List<DataRowView> selectedItems = dgPurchasePlan.SelectedItems.Cast<DataRowView>().ToList();
                if (selectedItems.Count > 0)
                {
                    // Only the first selected row is used, even when several rows are selected.
                    DataRowView dataRow = selectedItems[0];
                    // The button is disabled while the synchronous creation runs, and the finally
                    // block re-enables it even if an exception is swallowed.
                    btnCreatePlanPos.IsEnabled = false;
                    CreatePlanPos(dataRow);
                    // Re-enabled after a normal return; the finally block covers the exception
                    // path as well.
                    btnCreatePlanPos.IsEnabled = true;
                }
                else
                {
                    DXMessageBox.Show(this, "Не выбрана ни одна строка плана закупок.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            catch
            { }
            finally
            {
                IsMainDataLoading = false;
                btnCreatePlanPos.IsEnabled = true;
            }
        }

        /// <summary>
        /// Null when the row has no CoopCompTemplate_Id column or the value is DBNull; otherwise it
        /// is the template id already linked to the row.
        /// </summary>
        private static int? GetTemplateId(DataRowView posRow)
        {
            return posRow.DataView.Table.Columns.Contains("CoopCompTemplate_Id") && !posRow.Row.IsNull("CoopCompTemplate_Id") ? Convert.ToInt32(posRow["CoopCompTemplate_Id"]) : (int?)null;
        }

        /// <summary>
        /// False when the column is missing or null, so rows from sources without this column count
        /// as not cooperative.
        /// </summary>
        private static bool IsCooperativeCompetiton(DataRowView posRow)
        {
            return posRow.DataView.Table.Columns.Contains("IsCooperativeCompetiton") && !posRow.Row.IsNull("IsCooperativeCompetiton") && Convert.ToBoolean(posRow["IsCooperativeCompetiton"]);
        }

        /// <summary>
        /// Creates a plan-schedule row from one purchase-plan position. It chooses a customer, runs
        /// the server checks, decides whether to use a template and which positions to take, calls
        /// CreatePlanPosFromPurchasePlanPos, then opens the new row's editor. Each failed step ends
        /// with a message and no creation on the server.
        /// </summary>
        private void CreatePlanPos(DataRowView posRow)
        {
            var posRootId = Convert.ToInt32(posRow[_positionRootIdName]);
            // Zero means the customer dialog was cancelled.
            int customerId = SelectCustomer(posRow);
            if (customerId <= 0)
            {
                DXMessageBox.Show(this, "Невозможно создать строку плана-графика. Не выбран заказчик.",
                    "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // The check result goes to ShowCheckResultsAndAsk, and the method continues only when
            // that returns true.
            List<ErrorMessage> checkResult = ServerProxyCommon.Instance.CheckPurchasePlanPosBeforePlanPosCreation(posRootId, customerId);
            if (GeneralMethods.ShowCheckResultsAndAsk(this, checkResult,
                    "Создание строки плана-графика невозможно, так как строки плана закупок заполнены с ошибками.",
                    "Некоторые данные внесены некорректно, продолжить?", "", false))
            {
                int? templateId = GetTemplateId(posRow);
                // An existing template counts as "use template" without asking. The question is
                // shown only for cooperative competitions, and only when the user may also go
                // without a template.
                MessageBoxResult messageBoxResult = templateId != null ? MessageBoxResult.Yes : MessageBoxResult.No;
                string coopCompPosIds = null;

                // Traced for a cooperative competition: with a template or the
                // UseCoopCompTemplateInPurchasePlan parameter, a user with
                // AllowCooperativeWithoutTemplate is asked Yes, No or Cancel (default Cancel), and
                // any other user gets Yes. Without either, the result stays as set above.
                if (IsCooperativeCompetiton(posRow))
                {
                    if (templateId != null || Parameters.Instance["UseCoopCompTemplateInPurchasePlan"])
                    {
                        messageBoxResult = PermissionSet.LocalPermissions["PurchasePlan", "AllowCooperativeWithoutTemplate"]?DXMessageBox.Show(this, "Использовать шаблон строки плана-графика для совместных торгов?",
                            "Внимание", MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Cancel): MessageBoxResult.Yes;
                    }

                }

                // Cancel stops before anything is chosen or created.
                if (messageBoxResult == MessageBoxResult.Cancel)
                {
                    return;
                }

                // When customers are used in template positions, or no template is wanted, the
                // template steps are skipped entirely and an empty selection is sent.
                if (!GeneralMethods.UseCustomerInTemplatePositions && messageBoxResult != MessageBoxResult.No)
                {
                    if (messageBoxResult == MessageBoxResult.Yes)
                    {
                        // With no template on the row, a list window for this customer and root id
                        // lets the user pick one. Only the first selected template is used.
                        if (templateId == null)
                        {
                            var templateForm = new CoopCompTemplate.Wnd_CoopCompTemplateList(CoopCompTemplate.Wnd_CoopCompTemplateList.SearchType.PurchasePlan, customerId, IsCooperativeCompetiton(posRow), posRootId);
                            templateForm.ShowDialog();
                            // The template is taken only when the window returns true and
                            // something is selected. Otherwise templateId stays null, and the
                            // error below stops creation.
                            if (templateForm.DialogResult == true && templateForm.SelectedItems.Any())
                            {
                                templateId = templateForm.SelectedItems[0].Id;
                            }
                        }
                        if (templateId != null)
                        {
                            var positionId = Convert.ToInt32(posRow[_positionIdName]);
                            // The full position data supplies the OKPD and OKVED codes that
                            // prefilter the template positions. A null result leaves both filters
                            // null.
                            var purchasePlanPosFull = ServerProxyCommon.Instance.GetPurchasePositionData(positionId,
                                true);

                            // templateId is known to be non-null in this branch; the ?? 0 only
                            // satisfies the int parameter.
                            var posForm = new CoopCompTemplate.Wnd_CoopCompTemplatePositionsList(
                                (templateId ?? 0), null)
                            {

                                 FilterOKPD= purchasePlanPosFull?.CatalogOkpd?.Select(s=>  s.Code).ToList(),
                                 FilterOKBED= purchasePlanPosFull?.CatalogOkved?.Select(s=>  s.Code).ToList()

                            };
                            posForm.ShowDialog();
                            if (posForm.DialogResult == true)
                            {
                                // Three outcomes set coopCompPosIds: the marker string "-1" for no
                                // positions, an empty string for all common positions, or
                                // space-separated ids. If the window is cancelled, the value stays
                                // null.
                                if (posForm.WithoutPosition)
                                {
                                    // This marker value means "no positions"; a null value means
                                    // nothing was selected and aborts creation below.
                                    coopCompPosIds = DXMessageBox.Show(this, $"Вы уверенны что хотите создать строку плана-графика не содержащую позиций?",
                                                     "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                                                 MessageBoxResult.Yes
                                    ? "-" + 1
                                    : null;
                                }
                                else if (posForm.IsSelectedAllCommon)
                                {
                                    // An empty string means all common positions were selected,
                                    // while null is kept for "nothing selected".
                                    coopCompPosIds = string.Empty;
                                }
                                else if (posForm.SelectedItems?.Any() == true)
                                {
                                    // Ids are separated by spaces, for example "3 7 12".
                                    coopCompPosIds = string.Join(" ", posForm.SelectedItems.Select(p => p.Id));
                                }
                            }
                        }
                        else
                        {
                            DXMessageBox.Show(this, "Не удалось выбрать шаблон. Строка плана не создана!",
                                    "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }

                        // Null at this point means the window was cancelled, the without-positions
                        // question was declined, or nothing was selected, and creation stops.
                        if (coopCompPosIds == null)
                        {
                            DXMessageBox.Show(this,
                                "Не удалось выбрать позиции шаблона. Строка плана не создана!",
                                "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                    }
                   
                }
                else
                {
                    coopCompPosIds = string.Empty;
                }

                // templateId is whatever was decided above, so it may be the row's own template
                // even when the template steps were skipped. The authorized agency id is null when
                // none is selected.
                SimplePlanPosFullPackage createdPlanPos =
                    ServerProxyCommon.Instance.CreatePlanPosFromPurchasePlanPos(posRootId,
                        Velvotra.Common.GlobalOperatorInfo.SelectedAuthorizedAgency?.Id, templateId, coopCompPosIds);
                if (createdPlanPos != null)
                {
                    // The editor comes from UC_Plan.GetPlanPosEdit for the created package, and
                    // the grid is refreshed however it closes.
                    var dialog = UC_Plan.GetPlanPosEdit(createdPlanPos);
                    dialog.OwnerAny = this;
                    dialog.ShowDialog();
                    RefreshData();
                }
                else
                {
                    DXMessageBox.Show(this, "Строка плана не создана!",
                        "Создание заявки", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Example: the row's customer is 10 and the operator, who has AssociateWithCustomer,
        /// belongs to 20, so the dialog offers both. If the operator belongs to 10, the single
        /// entry is returned without asking. Without the right, the row's customer is used.
        /// </summary>
        private static int SelectCustomer(DataRowView posRow)
        {
            Dictionary<int, string> customers = new Dictionary<int, string>()
            {
                { Convert.ToInt32(posRow["Cust_Id"]), posRow["Cust_Name"].ToString() }
            };

            // An operator linked to a customer can also choose their own customer, so with two
            // distinct customers a choice dialog is shown.
            if (PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"] && !customers.ContainsKey(GlobalClientInfo.CustomerId))
            {
                customers.Add(GlobalClientInfo.CustomerId, GlobalClientInfo.CustName);
            }

            int selectedCustomer;
            if (customers.Count > 1)
            {
                // A Windows Forms dialog, disposed by the using block after the id is read.
                using (var frmChooseCustomer = new ChooseCustomerFinansForm(customers) { SelectionName = "Выберите заказчика" })
                {
                    // Cancelling gives 0, which the caller rejects as "no customer".
                    selectedCustomer = frmChooseCustomer.ShowDialog() == System.Windows.Forms.DialogResult.OK
                            ? frmChooseCustomer.CustomerId
                            : 0;
                }
            }
            else
            {
                selectedCustomer = customers.First().Key;
            }

            return selectedCustomer;
        }

        private void miCopyPosCellValue_Click(object sender, RoutedEventArgs e)
        {
            CopyPos();
        }

        private void btnCopyPos_Click(object sender, RoutedEventArgs e)
        {
            CopyPos();
        }

        /// <summary>
        /// Copies the last selected position after a confirmation whose default is No, then opens
        /// the copy. CopyPurchasePlanPos is called with false here, while btnChangePos_Click passes
        /// true.
        /// </summary>
        private void CopyPos()
        {
            DataRowView pos = GetLastSelectedItem();
            if (pos == null)
            {
                return;
            }

            IsMainDataLoading = true;

            var posId = Convert.ToInt32(pos[_positionIdName]);
            int? copiedPosId = null;
            var messageBoxResult = DXMessageBox.Show(this, "Скопировать планируемую закупку?", "Внимание",
                MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
            if (messageBoxResult == MessageBoxResult.Yes)
            {
                // The copy runs synchronously on the UI thread while the loading flag is set.
                copiedPosId = ServerProxyCommon.Instance.CopyPurchasePlanPos(posId, false);
            }

            IsMainDataLoading = false;
            // Null covers both a No answer and a copy the server did not make. In either case
            // nothing more happens and no message is shown.
            if (copiedPosId != null)
            {
                // Opens the editor only after a successful copy; the grid is refreshed however the
                // editor closes.
                var dialog = new Wnd_PurchasePositionEdit(copiedPosId, false) { OwnerAny = this };
                dialog.ShowDialog();
                RefreshData();
            }
        }

        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            // This handler reads dgPurchasePlan.SelectedItem directly rather than calling
            // GetLastSelectedItem.
            DataRowView posRow = dgPurchasePlan.SelectedItem as DataRowView;

            if (posRow == null) return;

            // The report receives the plan id, not the position id.
            var report = ClientReport.List.GetReportByMappingCatalog("PurchasePlanPos");
            // Per the message below, a null report covers both a missing mapping and a report the
            // user may not run.
            if (report != null)
            {
                report.Parameters["PurchasePlan_Id"].Value = Convert.ToInt32(posRow[_planIdName]);
                using (var frm = new UniversalReportForm(report))
                    frm.ShowDialog();
            }
            else
                DXMessageBox.Show("Отчет не найден или у вас недостаточно прав для его выполнения.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void btnSign_Click(object sender, RoutedEventArgs e)
        {
            if (!PermissionSet.LocalPermissions["PurchasePlan", "SignPurchasePlanPos"])
            {
                DXMessageBox.Show(this, "Недостаточно прав", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            var selectedItems = dgPurchasePlan.SelectedItems.Cast<DataRowView>().ToList();
            if (selectedItems.Count > 0)
            {
                // The warning that this may take a while is shown only when several rows are
                // selected.
                if (DXMessageBox.Show(this,
                        selectedItems.Count > 1
                            ? $"Вы действительно хотите подписать {selectedItems.Count} строк плана закупки?  Это может занять некоторое время."
                            : "Вы действительно хотите подписать строку плана закупки?", "Подпись план. закупки",
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // Ids map to display numbers, and SignPos uses the numbers only in its
                    // messages.
                    Dictionary<int, string> names = new Dictionary<int, string>();
                    foreach (var item in selectedItems)
                    {
                        names[Convert.ToInt32(item[_positionIdName])] = PurchasePositionName(item);
                    }
                    Sign(names);
                }
            }
        }

        private void Sign(Dictionary<int, string> names)
        {
            // A null container name stops here: nothing is signed and the loading flag is never
            // set.
            var containerName = CryptoProProvider.ShowSelectContainerDialog();

            if (containerName != null)
            {
                IsMainDataLoading = true;
                // The loading flag stays set until the completion step has shown the report.
                _backgroundWorker.UseBackgroundWorker(
                    (o, args) =>
                    {
                        try
                        {
                            // Signing happens on the worker thread. CryptoAPIException is caught
                            // separately so that its message reaches the report; any other failure
                            // becomes a generic error entry, so args.Result is always a list.
                            var mes = SignPos(containerName, names, this);
                            args.Result = mes;
                        }
                        catch (CryptoAPIException ex)
                        {
                            args.Result = new List<ErrorMessage>() 
                            {
                                new ErrorMessage("Ошибка при подписании строки плана закупок :" + (ex.Message ?? string.Empty), MessageType.Error)
                            };
                        }
                        catch
                        {
                            args.Result = new List<ErrorMessage>()
                            {
                                new ErrorMessage("Ошибка при подписании строки плана закупок", MessageType.Error)
                            };
                        }
                    },
                    (o, args) =>
                    {
                        // Results are shown before the flag is cleared and before any refresh.
                        GeneralMethods.ShowCheckResults(this, args.Result as List<ErrorMessage>, "Отчёт");
                        IsMainDataLoading = false;
                        // Refreshes only when at least one message is not an error, meaning
                        // something may have been signed. A run made up entirely of errors leaves
                        // the grid as it is.
                        if ((args.Result is List<ErrorMessage>) && (args.Result as List<ErrorMessage>).Any((p) => (p.Type != MessageType.Error)))
                        {
                            RefreshData();
                        }
                    });
            }
        }

        /// <summary>
        /// Signs each position with the certificate from the chosen container and returns one
        /// message per position. It is static and takes an owner element so that other screens can
        /// reuse it from a worker thread.
        /// </summary>
        public static List<ErrorMessage> SignPos(string containerName, Dictionary<int, string> posIds, FrameworkElement owner)
        {
            // One message is appended per position, signed or failed, in dictionary order. An
            // early failure of the certificate-time check gives a single error instead.
            var mes = new List<ErrorMessage>();
            // The provider stays open for the whole loop, so every position is signed with the
            // same certificate. The using block disposes it after the last position.
            using (var csp = new CryptoProProvider(containerName, false))
            {
                // The certificate's validity window is checked by the server against its own
                // clock, not the local one. If the check fails, nothing is signed and the only
                // message returned is that error.
                if (!ServerProxyCommon.Instance.SatisfyCertificateTimeAction(csp.GetProviderCertificate().NotBefore, csp.GetProviderCertificate().NotAfter))
                {
                    mes.Add(new ErrorMessage("Время действия сертификата уже кончилось, или ещё не наступило.", MessageType.Error));
                }
                else
                {
                    var writeSuccessMessage = true;
                    // The server check receives the ids and the certificate's raw data. Its
                    // messages are extended with the CheckPositions results, so the user sees one
                    // combined list.
                    var checkMessages = ServerProxyCommon.Instance.CheckIfUserCanSignPurchasePlanPos(posIds.Keys.ToArray(), csp.GetProviderCertificate().RawData);
                    // An empty status passed to CheckPositions still runs the per-position checks
                    // and also the batch check, because only "DELETED" skips the batch check.
                    checkMessages.AddRange(CheckPositions(posIds, string.Empty));
                    if (checkMessages.Count > 0)
                    {
                        // Runs on the worker thread, so the confirmation dialog is marshalled to
                        // the UI thread with Dispatcher.Invoke; the worker blocks until the user
                        // answers, and signing proceeds only if the answer is yes.
                        writeSuccessMessage = owner.Dispatcher.Invoke(() => GeneralMethods.ShowCheckResultsAndAsk(owner, checkMessages, "Не удалось подписать строки плана закупок, так как одна или несколько строк заполнены с ошибками", "", "", false));
                    }

                    // True when there were no messages at all, so a clean check signs without
                    // asking.
                    if (writeSuccessMessage)
                    {
                        foreach(var pos in posIds)
                        {
                            // The report mapping is looked up again for every position. If it is
                            // missing, each position gets its own error message instead of the
                            // whole loop failing.
                            var reportMapping = ClientReport.List.GetReportByMappingCatalog(_signedReportForPurchasePlanPos);
                            if (reportMapping != null)
                            {
                                var report = new ClientReport(reportMapping);
                                // The report's first parameter receives the position id, so the
                                // rendered document is specific to that position.
                                report.Parameters[0].Value = pos.Key;
                                // The report is rendered as MHTML, and those exact bytes are what
                                // gets signed with a detached signature. The server receives the
                                // body together with the signature, so the two always match.
                                var reportResult = report.Render("MHTML");

                                if (reportResult != null)
                                {
                                    var reportSign = CryptoProProvider.CreateDetachedMessageSignature(reportResult.ReportBody, csp.GetProviderCertificate());

                                    // The certificate's raw data, the report body and the
                                    // signature are sent together, and the returned flag selects
                                    // the success or the failure message.
                                    if (ServerProxyCommon.Instance.AddPurchasePlanPosSign(pos.Key, csp.GetProviderCertificate().RawData, reportResult.ReportBody, reportSign))
                                    {
                                        // The number appears only when the display name is not
                                        // empty, for example "№12".
                                        mes.Add(new ErrorMessage(String.IsNullOrEmpty(pos.Value) ? "Строка плана закупок подписана." : "Строка плана закупок №" + pos.Value + " подписана.", MessageType.Success));
                                    }
                                    else
                                    {
                                        mes.Add(new ErrorMessage(String.IsNullOrEmpty(pos.Value) ? "Подпись планируемой закупки завершилась неудачей." : "Подпись планируемой закупки №" + pos.Value + " завершилась неудачей.", MessageType.Error));
                                    }
                                }
                                else
                                {
                                    mes.Add(new ErrorMessage("Подпись планируемой закупки " + (String.IsNullOrEmpty(pos.Value) ? "" : "№") + pos.Value + " завершилась неудачей. Вероятно, отсутствует отчет по закупке. Обратитесь, пожалуйста, в техническую поддержку за помощью.", MessageType.Error));
                                }
                            }
                            else
                            {
                                mes.Add(new ErrorMessage("Подпись планируемой закупки №" + pos.Value + " завершилась неудачей. Вероятно, отсутствует отчет по закупке. Обратитесь, пожалуйста, в техническую поддержку за помощью.", MessageType.Error));
                            }
                        }
                    }
                }
            }
            return mes;
        }

        private void btnDeleteSign_Click(object sender, RoutedEventArgs e)
        {
            DeleteSigns(false);
        }

        private void btnDeleteAllSign_Click(object sender, RoutedEventArgs e)
        {
            DeleteSigns(true);
        }

        private void DeleteSigns(bool all)
        {
            // The right depends on the mode: removing signatures needs SignPurchasePlanPos, and
            // removing all of them needs DeleteAllSignPurchasePlanPos.
            if (!all && !PermissionSet.LocalPermissions["PurchasePlan", "SignPurchasePlanPos"]
                || all && !PermissionSet.LocalPermissions["PurchasePlan", "DeleteAllSignPurchasePlanPos"])
            {
                DXMessageBox.Show(this, "Недостаточно прав!", "Снятие подписи", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            var selectedItems = dgPurchasePlan.SelectedItems.Cast<DataRowView>().ToList();
            if (selectedItems.Count > 0)
            {
                // A single row always proceeds. Several rows proceed if signCount is missing or at
                // least one row has a non-zero count.
                if (selectedItems.Count == 1 || !selectedItems[0].Row.Table.Columns.Contains("signCount") || selectedItems.Any(p => !p.Row.IsNull("signCount") && Convert.ToInt32(p["signCount"]) != 0))
                {
                    // Example: three rows with signCount 0, 0 and 2 reach this dialog, while three
                    // rows with 0 each get the not-signed message.
                    var dialog = new Velvotra.Client.Common.WPF.Signs.Wnd_DeleteSignComment() { };
                    // A cancelled or closed dialog gives a null comment, which is rejected below
                    // like an empty one.
                    var comment = dialog.ShowDialog().GetValueOrDefault(false) ? dialog.Comment : null;

                    // A whitespace-only reason is rejected the same way as a missing one.
                    if (!string.IsNullOrEmpty(comment) && !string.IsNullOrWhiteSpace(comment))
                    {
                        Dictionary<int, string> ids = new Dictionary<int, string>();
                        foreach (var item in selectedItems)
                        {
                            ids[Convert.ToInt32(item[_positionIdName])] = PurchasePositionName(item);
                        }

                        // The server receives all selected ids with their display numbers and the
                        // comment, and returns messages. This runs on the UI thread without the
                        // loading flag.
                        var mes = all
                        ? ServerProxyCommon.Instance.DeleteAllPurchasePlanPosSign(ids, comment)
                        : ServerProxyCommon.Instance.DeletePurchasePlanPosSign(ids, comment);

                        GeneralMethods.ShowCheckResults(this, mes, "Отчёт");
                        // Refreshes when any message is not an error; a null result causes no
                        // refresh.
                        if (mes != null && mes.Any(p => p.Type != MessageType.Error))
                        {
                            RefreshData();
                        }
                    }
                    else
                    {
                        DXMessageBox.Show(this, "Не заполнена причина снятия подписи!", "Снятие подписи", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                else
                {
                    DXMessageBox.Show(this, "Ни одна из выбранных строк плана закупок не подписана.", "Снятие подписи", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void BtnViewNotes_OnClick(object sender, RoutedEventArgs e)
        {
            var item = GetLastSelectedItem();
            if (item == null)
            {
                return;
            }
            // The remarks window covers the whole plan of the last selected row. When the id is
            // not an int, the action is skipped silently.
            var planId = item[_planIdName] as int?;
            if (planId != null)
            {
                try
                {
                    var dialog = new Wnd_PurchaseRemarks(planId.Value) { OwnerAny = this };
                    dialog.ShowDialog();
                }
                catch { }
            }
        }

        private void BtnAddNote_OnClick(object sender, RoutedEventArgs e)
        {
            var selectedItems = dgPurchasePlan.SelectedItems?.Cast<DataRowView>().ToList();
            if (selectedItems == null || selectedItems.Count <= 0)
            {
                return;
            }

            // The first row's plan becomes the remark's plan, and every selected row must belong
            // to it.
            var curPurchasePlanId = Convert.ToInt32(selectedItems[0][_planIdName]);
            if (selectedItems.Count >= 1)
            {
                // A remark belongs to one plan, so rows from different plans cannot share one.
                if (selectedItems.Any(t => Convert.ToInt32(t[_planIdName]) != curPurchasePlanId))
                {
                    DXMessageBox.Show(String.Format("Невозможно создать замечание для {0} строк, так как они принадлежат различным планам закупок", selectedItems.Count), "Предупреждение",
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                if (selectedItems.Count > 1)
                {
                    if (DXMessageBox.Show($"Вы уверены что хотите создать замечание для {selectedItems.Count} строк одновременно?", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                    {
                        return;
                    }
                }
            }

            // The -1 ids mark a remark and links that have not been saved yet.
            var newPurchaseRemarkData = new PurchaseRemarkData
            {
                Date = DateTime.Now,
                Id = -1,
                IsMine = true,
                OwnerId = GlobalOperatorInfo.UserInfo.UserId,
                OwnerName = GlobalOperatorInfo.UserInfo.UserName,
                PurchasePlanId = curPurchasePlanId,
                Positions = selectedItems.Select(pose => new PurchaseRemarkCrossLink
                {
                    Date = DateTime.Now,
                    Fixed = false,
                    IsMine = true,
                    OwnerId = GlobalOperatorInfo.UserInfo.UserId,
                    OwnerName = GlobalOperatorInfo.UserInfo.UserName,
                    RemarkId = -1,
                    RootPositionId = Convert.ToInt32(pose[_positionRootIdName]),
                    PositionName = pose["Name"].ToString(),
                    PositionStatusText = pose["PurchasePlanPos_Status_Text"].ToString(),
                    IdentificationCode = pose["IdentificationCode"].ToString(),
                    ReestrNumber = pose["ReestrNumber"].ToString()


                }).ToList()
            };

            try
            {
                // The remark is not saved here. The edit window receives it, and the grid is
                // refreshed only on a true dialog result.
                var dialog = new Wnd_PurchaseRemarkEdit(newPurchaseRemarkData) { OwnerAny = this };
                dialog.ShowDialog();

                if (dialog.DialogResult == true)
                {
                    RefreshData();
                }
            }
            catch { }
        }

        private void btnSentToOOS_Click(object sender, RoutedEventArgs e)
        {
            // Without SetReadyToOOS the click does nothing and shows no message.
            if (!PermissionSet.LocalPermissions["PurchasePlan", "SetReadyToOOS"])
            {
                return;
            }

            IsMainDataLoading = true;

            // Only operators with the "for all" right pass a plan id taken from the selection;
            // everyone else passes null and the server decides which plans they may send.
            var curPlanId = PermissionSet.LocalPermissions["PurchasePlan", "SetReadyToOOSForAll"] ? (GetLastSelectedItem()?[_planIdName] as int?) : null;

            // sentPlan is shared by both completion steps. It is filled from the chosen plan, may
            // be changed by Wnd_SendPlanToEIS, and is passed whole to SetReadyPurchasePlanToOOS.
            var sentPlan = new SendPlanDate();

            _backgroundWorker.UseBackgroundWorker(
                (o, args) =>
                {
                    try
                    {
                        // An exception leaves the result null, which the completion step reports
                        // as having no plans to send.
                        args.Result = ServerProxyCommon.Instance.GetPurchasePlanToSend(curPlanId);
                    }
                    catch
                    {
                    }
                },
                (o, args) =>
                {
                    // Cleared before the next step, because the second background run below sets
                    // the loading flag again on its own.
                    IsMainDataLoading = false;

                    DataTable purchasePlans = args.Result as DataTable;

                    // Reset before every choice so that cancelling the plan-list dialog leaves
                    // SendPlanId null and nothing is sent.
                    sentPlan.SendPlanId = null;

                    if (purchasePlans == null || purchasePlans.Rows.Count == 0)
                    {
                        DXMessageBox.Show(this,
                            "В планах закупки доступных для отправке нет строк в статусе “ Подготовить к отправке на ЕИС” или  нет планов закупки доступных для отправки. ",
                            "Отправка строк плана закупок на ЕИС", MessageBoxButton.OK,
                            MessageBoxImage.Error);
                        return;
                    }

                    // With several plans the user picks one from a list; with exactly one, its
                    // fields are read straight from the row.
                    if (purchasePlans.Rows.Count > 1)
                    {
                        // A cancelled list window leaves SendPlanId null, and the method ends
                        // without a message.
                        var wndPlanList = new Wnd_PurchasePlanList(purchasePlans);
                        wndPlanList.ShowDialog();
                        if (wndPlanList.DialogResult == true)
                        {
                            sentPlan.SendPlanId = wndPlanList.PurchasePlanId;
                            sentPlan.CustomerName = wndPlanList.CustomerName;
                            sentPlan.PlanPeriodName = wndPlanList.PurchasePlanName;
                            sentPlan.StartYear = wndPlanList.StartYear;
                        }
                    }
                    else
                    {
                        // With one plan no choice is offered; its id, customer, plan name and
                        // StartYear are copied from the row.
                        sentPlan.SendPlanId = Convert.ToInt32(purchasePlans.Rows[0][_planIdName]);
                        sentPlan.CustomerName = purchasePlans.Rows[0]["Cust_Name"] as string;
                        sentPlan.PlanPeriodName = purchasePlans.Rows[0]["Name"] as string;
                        sentPlan.StartYear = Convert.ToInt32(purchasePlans.Rows[0]["StartYear"]);
                    }

                    if (sentPlan.SendPlanId != null)
                    {
                        // The date dialog is shown only when the PurchasePlanRequiredDates
                        // parameter is set. Closing it without confirming aborts the send before
                        // any server check.
                        if (!string.IsNullOrEmpty(Parameters.Instance.GetValue("PurchasePlanRequiredDates")))
                        {
                            var wnd = new Wnd_SendPlanToEIS(sentPlan, Wnd_SendPlanToEIS.PlanType.PurchasePlan);
                            if (wnd.ShowDialog() != true)
                            {
                                return;
                            }
                        }

                        IsMainDataLoading = true;
                        _backgroundWorker.UseBackgroundWorker(
                            (odj, arg) =>
                            {
                                try
                                {
                                    // The plan-level check runs on the worker, and an exception
                                    // becomes a single error message.
                                    arg.Result = ServerProxyCommon.Instance.CheckPurchasePlanBeforeSend(sentPlan.SendPlanId.Value);
                                }
                                catch (Exception ex)
                                {
                                    arg.Result = new List<ErrorMessage> { new ErrorMessage(ex.Message, MessageType.Error) };
                                }
                            },
                            (odj, arg) =>
                            {
                                if (GeneralMethods.ShowCheckResultsAndAsk(this, arg.Result as List<ErrorMessage>,
                                        "Отправка плана закупок на ЕИС невозможна, так как некоторые строки заполнены с ошибками.",
                                        "Некоторые данные внесены некорректно, продолжить?", "", false))
                                {
                                    var resultMessage =
                                        ServerProxyCommon.Instance.SetReadyPurchasePlanToOOS(sentPlan);
                                    // An empty or null string means success and refreshes the
                                    // grid; any text is shown as the error.
                                    if (!string.IsNullOrEmpty(resultMessage))
                                    {
                                        DXMessageBox.Show(this, resultMessage, "Ошибка", MessageBoxButton.OK,
                                            MessageBoxImage.Error);
                                    }
                                    else
                                    {
                                        RefreshData();
                                    }
                                }

                                IsMainDataLoading = false;
                            });
                    }
                });
        }

        private void btnBindPlanAndPurchase_Click(object sender, RoutedEventArgs e)
        {
            // The right is checked on click. With it, the binding window opens for the position
            // root under the PurchasePlanPos entity type, and the grid refreshes only on a true
            // dialog result.
            if (PermissionSet.LocalPermissions["PurchasePlan", "BindPlanAndPurchase"])
            {
                DataRowView dataRow = GetLastSelectedItem();
                if (dataRow == null)
                {
                    return;
                }
                var positionRootId = Convert.ToInt32(dataRow[_positionRootIdName]);

                try
                {
                    var dialog = new Wnd_BindPlanAndPurchase(positionRootId, Velvotra.Common.Constants.EntityType.PurchasePlanPos) { OwnerAny = this };
                    dialog.ShowDialog();

                    if (dialog.DialogResult == true)
                    {
                        RefreshData();
                    }
                }
                catch { }
            }
            else
            {
                DXMessageBox.Show(this, "Недостаточно прав", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnConfirmPlan_Click(object sender, RoutedEventArgs e)
        {
            // The selection only gates the action. The customer and plan come from the last
            // selected row, so the whole plan of that row is confirmed.
            var selectedItems = dgPurchasePlan.SelectedItems.Cast<DataRowView>().ToList();
            if (selectedItems.Count > 0)
            {
                string containerName;
                var curItem = GetLastSelectedItem();
                // An operator bound to a customer that has no child customers always confirms for
                // their own customer. Otherwise the customer comes from the last selected row and
                // may be null.
                var customerId = (PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"] && !GlobalClientInfo.CustomerHasChild) ? GlobalClientInfo.CustomerId : curItem?["Cust_Id"] as int?;
                var customerName = (PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"] && !GlobalClientInfo.CustomerHasChild) ? GlobalClientInfo.CustName : curItem?["Cust_Name"] as string;
                // Uses "as int?", so an id column of any type other than int yields null and
                // triggers the "plan not selected" message below.
                var planId = curItem?[_planIdName] as int?;
                var planName = curItem?["PurchasePlanName"] as string;

                // The customer is checked before the plan, so a row with neither reports the
                // missing customer first.
                if (customerId == null)
                {
                    DXMessageBox.Show(this, "Заказчик не выбран!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                if (planId == null)
                {
                    DXMessageBox.Show(this, "План закупок не выбран!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                if (DXMessageBox.Show(this, "Вы действительно хотите утвердить план закупок \"" + planName + "\" заказчика \"" + customerName + "\" ? " + Environment.NewLine + "Это может занять некоторое время. ", "Внимание",
                        MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // In this deployment, confirmation only sets a flag on the server. No
                    // certificate is chosen, nothing is signed and the grid is not refreshed.
                    if (SystemUUID.IsRalrolioKrai)
                    {
                        ServerProxyCommon.Instance.AddPurchasePlanConfirmFlag(planId.Value);
                        return;
                    }

                    // Outside that deployment a certificate container must be chosen; a null name
                    // stops without a message.
                    containerName = CryptoProProvider.ShowSelectContainerDialog();

                    if (containerName != null)
                    {
                        IsMainDataLoading = true;
                        _backgroundWorker.UseBackgroundWorker(
                            (o, args) =>
                            {
                                try
                                {
                                    // ConfirmPlan runs on the worker thread and may call back to
                                    // the UI thread through this control's Dispatcher.
                                    args.Result = ConfirmPlan(containerName, planId.Value, this);
                                }
                                catch (CryptoAPIException ex)
                                {
                                    args.Result = new List<ErrorMessage>() 
                                    {
                                        new ErrorMessage("Не предвиденная ошибка при утверждении плана закупок :" + (ex.Message ?? string.Empty), MessageType.Error)
                                    };
                                }
                                catch
                                {
                                    args.Result = new List<ErrorMessage>()
                                    {
                                        new ErrorMessage("Не предвиденная ошибка при утверждении плана закупок", MessageType.Error)
                                    };
                                }
                            },
                            (o, args) =>
                            {
                                GeneralMethods.ShowCheckResults(this, args.Result as List<ErrorMessage>, "Отчёт");
                                IsMainDataLoading = false;
                                // As in Sign, the grid is refreshed only when some message is not
                                // an error.
                                if ((args.Result is List<ErrorMessage>) && (args.Result as List<ErrorMessage>).Any((p) => (p.Type != MessageType.Error)))
                                {
                                    RefreshData();
                                }
                            });
                    }
                }
            }
        }

        /// <summary>
        /// Confirms a whole plan by signing every position the server returns for it. The rules are
        /// the same as in SignPos, but the check and the position list come from a single
        /// multi-request.
        /// </summary>
        public static List<ErrorMessage> ConfirmPlan(string containerName, int planId, FrameworkElement owner)
        {
            var mes = new List<ErrorMessage>();
            using (var csp = new CryptoProProvider(containerName, false))
            {
                // Same server-side certificate-time check as in SignPos. Failing it returns one
                // error and signs nothing.
                if (!ServerProxyCommon.Instance.SatisfyCertificateTimeAction(csp.GetProviderCertificate().NotBefore, csp.GetProviderCertificate().NotAfter))
                {
                    mes.Add(new ErrorMessage("Время действия сертификата уже кончилось, или ещё не наступило.", MessageType.Error));
                }
                else
                {
                    var writeSuccessMessage = true;
                    var clientMultiRequest = new ClientMultiRequestFactory();
                    // The check request carries the plan id and the certificate's raw data; the
                    // position request carries only the plan id.
                    clientMultiRequest.AddRequest("CheckPurchasePlanBeforeConfirm", planId, csp.GetProviderCertificate().RawData);
                    clientMultiRequest.AddRequest("GetPurchasePlanPosToConfirm", planId);
                    // Both queued requests go to the server in one round trip. The results are
                    // read back in the order they were added, so the two GetRequestNextValue calls
                    // below must keep the order of the AddRequest calls.
                    clientMultiRequest.Request = ServerProxyCommon.Instance.GetClientMultiRequsts(clientMultiRequest.Request);
                    var checkMessages = clientMultiRequest.GetRequestNextValue<List<ErrorMessage>>();
                    Dictionary<int, string> posIds = clientMultiRequest.GetRequestNextValue<Dictionary<int, string>>();
                    // A plan with no positions to confirm skips the per-position checks, and the
                    // signing loop below then signs nothing.
                    if (posIds.Count > 0)
                    {
                        // The per-position checks run with an empty status, so the batch check
                        // runs too, as in SignPos.
                        checkMessages.AddRange(CheckPositions(posIds, string.Empty));
                    }
                    if (checkMessages.Count > 0)
                    {
                        // Same pattern as in SignPos: the question is asked on the UI thread while
                        // the background worker waits for the result.
                        writeSuccessMessage = owner.Dispatcher.Invoke(
                            () => GeneralMethods.ShowCheckResultsAndAsk(owner, checkMessages, "Не удалось утвердить план закупок, так как одна или несколько его строк заполнены с ошибками",
                                "", "", false));
                    }

                    if (writeSuccessMessage)
                    {
                        foreach (var pos in posIds)
                        {
                            // From here the loop matches SignPos, apart from the wording of the
                            // failure messages.
                            var reportMapping = ClientReport.List.GetReportByMappingCatalog(_signedReportForPurchasePlanPos);
                            if (reportMapping != null)
                            {
                                var report = new ClientReport(reportMapping);
                                report.Parameters[0].Value = pos.Key;
                                var reportResult = report.Render("MHTML");

                                if (reportResult != null)
                                {
                                    var reportSign = CryptoProProvider.CreateDetachedMessageSignature(reportResult.ReportBody, csp.GetProviderCertificate());

                                    if (ServerProxyCommon.Instance.AddPurchasePlanPosSign(pos.Key, csp.GetProviderCertificate().RawData, reportResult.ReportBody, reportSign))
                                    {
                                        mes.Add(new ErrorMessage(String.IsNullOrEmpty(pos.Value) ? "Строка плана закупок подписана." : "Строка плана закупок №" + pos.Value + " подписана.", MessageType.Success));
                                    }
                                    else
                                    {
                                        mes.Add(new ErrorMessage(String.IsNullOrEmpty(pos.Value) ? "Подпись строки плана закупок завершилась неудачей." : "Подпись строки плана закупок №" + pos.Value + " завершилась неудачей.", MessageType.Error));
                                    }
                                }
                                else
                                {
                                    mes.Add(new ErrorMessage("Подпись строки плана закупок " + (String.IsNullOrEmpty(pos.Value) ? "" : "№") + pos.Value + " завершилась неудачей. Вероятно, отсутствует отчет по строке. Обратитесь, пожалуйста, в техническую поддержку за помощью.", MessageType.Error));
                                }
                            }
                            else
                            {
                                mes.Add(new ErrorMessage("Подпись строки плана закупок №" + pos.Value + " завершилась неудачей. Вероятно, отсутствует отчет по строке. Обратитесь, пожалуйста, в техническую поддержку за помощью.", MessageType.Error));
                            }
                        }
                    }
                }
            }
            return mes;
        }

        private void btnCheckPos_Click(object sender, RoutedEventArgs e)
        {
            // Checks the selected rows without changing anything. CheckPositions gets an empty
            // status and changeStatus false, so both the per-position and the batch checks run.
            var selectedItems = dgPurchasePlan.SelectedItems?.Cast<DataRowView>().ToList();
            if (selectedItems?.Count > 0)
            {
                if (selectedItems.Count > 1)
                {
                    // Several rows need a confirmation, and any answer other than Yes stops.
                    if (DXMessageBox.Show($"Вы уверены что хотите проверить {selectedItems.Count} строк плана закупок? Это может занять некоторое время.", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }

                // The loading flag is cleared here, not set, so the grid stays usable while the
                // check runs.
                IsMainDataLoading = false;
                // Built after the confirmation. Each id maps to its display number, which prefixes
                // the messages when several rows are checked.
                Dictionary<int, string> names = new Dictionary<int, string>();
                foreach (var item in selectedItems)
                {
                    names[Convert.ToInt32(item[_positionIdName])] = PurchasePositionName(item);
                }
                _backgroundWorker.UseBackgroundWorker(
                    (o, args) =>
                    {
                        try
                        {
                            args.Result = CheckPositions(names, string.Empty, false);
                        }
                        catch (Exception ex)
                        {
                            args.Result = new List<ErrorMessage> { new ErrorMessage(ex.Message, MessageType.Error) };
                        }
                    },
                    (o, args) =>
                    {
                        // The text given here is shown when the check returns no messages.
                        GeneralMethods.ShowCheckResults(this, args.Result as List<ErrorMessage>, "Строка плана закупок заполнена без ошибок", "Отчёт");
                        IsMainDataLoading = false;
                    });
            }
        }

        private void btnRejectionHistory_Click(object sender, RoutedEventArgs e)
        {
            // The rejection history of the position root opens in a Windows Forms window that the
            // using block disposes. A null history shows nothing.
            var item = GetLastSelectedItem();
            if (item != null)
            {
                var posRootId = Convert.ToInt32(item[_positionRootIdName]);
                var history = ServerProxyCommon.Instance.GetPurchasePositionRejectionHistory(posRootId);
                if (history != null)
                {
                    using (OrderRejectionHistoryForm form = new OrderRejectionHistoryForm(history))
                    {
                        form.showdata = true;
                        form.fromPlan = true;
                        form.ShowDialog();
                    }
                }
            }
        }

        private void btnFinanceControlRejected_Click(object sender, RoutedEventArgs e)
        {
            var item = GetLastSelectedItem();
            // planId is null when the cell value is not an int, and then nothing happens.
            var planId = item?[_planIdName] as int?;
            if (planId != null)
            {
                Wnd_TextEdit wndCommentSave = new Wnd_TextEdit()  { Title = "Комментарий", WindowStartupLocation = WindowStartupLocation.CenterOwner };
                wndCommentSave.ShowDialog();
                // Only an explicit false stops here. Any other result goes on with SavedTextValue
                // as the comment.
                if (wndCommentSave.DialogResult == false)
                {
                    return;
                }
                string comment = wndCommentSave.SavedTextValue;

                // The call runs synchronously on the UI thread, and the grid is not refreshed
                // afterwards.
                List<ErrorMessage> mes = ServerProxyCommon.Instance.SetPurchasePlanAsRejectedByFinanceControl(planId.Value, comment);

                // Results are shown only if the server returned messages.
                if (mes.Count > 0)
                {
                     GeneralMethods.ShowCheckResults(this, mes, "Отчёт");
                }
            }
        }

        private void btnReview_Click(object sender, RoutedEventArgs e)
        {
            var item = GetLastSelectedItem();
            if (item != null)
            {
                // Review reuses the signing flow for the one selected position.
                Sign(new Dictionary<int, string>() { [Convert.ToInt32(item[_positionIdName])] = PurchasePositionName(item) });
            }
        }

        #endregion

        #region Overrides

        public override string GetMessageForDefaultFilter()
        {
            // The year question is used only when the default filter column is StartYearName;
            // other columns use the base message.
            if (DEFAULT_FILTER_COLUMN_NAME == "StartYearName")
            {
                return "Не задан ни один временной фильтр. Установить текущий год финансирования?";
            }
            return base.GetMessageForDefaultFilter();
        }

        public override object[] GetComboboxValue(IEnumerable<DataRow> comboBoxRows)
        {
            object[] itArray = null;
            // Example: for rows (Y-1, "a") and (Y, "b"), where Y is the current year, the result
            // is {Y, "b"}. Rows with DBNull in the first value are skipped, and no match falls
            // back to the base selection.
            if (DEFAULT_FILTER_COLUMN_NAME == "StartYearName")
            {
                // Looks for the row whose first value equals the current year and returns its
                // first two values; if none exists, the base selection is used.
                var enumerable = comboBoxRows.Where(x => !(x.ItemArray[0] is DBNull) && (int)x.ItemArray[0] == DateTime.Now.Year);

                if (enumerable.Count() == 0)
                {
                    return base.GetComboboxValue(comboBoxRows);
                }

                itArray = enumerable.First().ItemArray;
                // Only the first two values of the matching row are returned, whatever else the
                // row holds.
                return new[] { itArray[0], itArray[1] };
            }

            return base.GetComboboxValue(comboBoxRows);
        }

        private void DgPurchasePlan_OnCurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // The bound button properties are plain getters, so they are re-evaluated only when
            // this notification fires on a change of the current row; hidden buttons are skipped.
            if (btnCancel.Visibility == Visibility.Visible)
            {
                OnPropertyChanged("CancelPosIsEnabled");
                OnPropertyChanged("CancelPosText");
            }
            if (btnReview.Visibility == Visibility.Visible)
            {
                OnPropertyChanged("ReviewIsEnabled");
            }
        }
        #endregion
    }
}
