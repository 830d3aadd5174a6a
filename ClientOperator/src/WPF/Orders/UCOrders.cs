/*
 * Configures the orders grid (dgMain) and its toolbar, and handles clicks on its cells.
 * ApplyAutoFilterTemplates sets which filter control each column uses, then sets the cell styles.
 * ApplyColumnsPremissionsScheme removes columns and enables or shows buttons according to
 * PermissionSet.LocalPermissions and Parameters.Instance. SetFilterItemDataFromCellValue turns the
 * focused row's id or flag into a filter value for finding the linked record. The mouse handlers
 * open the purchase registry page in the browser, or raise competition, small-purchase or plan
 * click events carrying an OrderId filter.
 */
#pragma warning disable 1591

namespace Velvotra.Client.Operator.WPF.Orders {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using DevExpress.Xpf.Core.Native;
    using DevExpress.Xpf.Grid;
    using Velvotra.Common;
    using static Velvotra.Common.Constants;
    using Velvotra.Common.WPF.Tools;
    using Velvotra.Messages;
    using Velvotra.Security;
    
    
    /// <summary>
    /// UCOrders
    /// </summary>
    public partial class UCOrders : Velvotra.Common.WPF.Tools.InternalControls.CustomUserControl, Velvotra.Messages.Entities.Interfaces.ITools, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        
        /// <summary>
        /// Применение шаблонов для autofilter.
        /// </summary>
        protected override void ApplyAutoFilterTemplates() {
            // The base filter templates and the column tags are applied only when column metadata
            // is present. The selection mode and the styles below are set in every case.
            if (ColumnsDataDB != null && ColumnsDataDB.Length != 0) {
                base.ApplyAutoFilterTemplates();
                // Tagged columns get a combo-box filter. Any name the grid does not contain is
                // skipped by the null check.
                string[] comboBoxColumns = { "Cust_Name", "Group_Name", "ProjectName", "QualifierNationalProjects", "OrderDepartment" };
                foreach (string fieldName in comboBoxColumns) {
                    GridColumn column = dgMain.Columns[fieldName];
                    if (column != null) {
                        column.Tag = FilterControlType.ComboBox;
                    }
                }
                // These columns get a plain text filter instead.
                string[] textColumns = { "ReestrNumber", "IKZ", "FinYear", "FinOrderYear" };
                foreach (string fieldName in textColumns) {
                    GridColumn column = dgMain.Columns[fieldName];
                    if (column != null) {
                        column.Tag = FilterControlType.Text;
                    }
                }
            }
            // Rows are selected whole, and several can be selected at once. This and the styling
            // run even when ColumnsDataDB is null or empty.
            dgMain.SelectionMode = MultiSelectMode.Row;
            SetColumnsStyle();
        }
        
        /// <summary>
        /// Does nothing if the grid lacks the column. If the resource key is missing or is not a
        /// Style, the as cast gives null, and the column's cell style is cleared.
        /// </summary>
        private void SetColumnCellStyle(string fieldName, string styleKey) {
            GridColumn column = dgMain.Columns[fieldName];
            if (column != null) {
                column.CellStyle = Resources[styleKey] as Style;
            }
        }
        
        /// <summary>
        /// Removing a column that is absent is a no-op, so callers need not check first.
        /// </summary>
        private void RemoveColumn(string fieldName) {
            GridColumn column = dgMain.Columns[fieldName];
            if (column != null) {
                dgMain.Columns.Remove(column);
            }
        }
        
        /// <summary>
        /// ReestrNumber is styled only for users who may see priority. MnnAllText is styled only
        /// when the ManualMnnTextColor parameter is non-empty. The two sent-date columns are always
        /// styled.
        /// </summary>
        private void SetColumnsStyle() {
            if (PermissionSet.LocalPermissions["Order", "AllowViewOrderPriority"]) {
                SetColumnCellStyle("ReestrNumber", "priorityColumnStyle");
            }
            if (!string.IsNullOrEmpty(Parameters.Instance.GetValue("ManualMnnTextColor"))) {
                SetColumnCellStyle("MnnAllText", "mnnTextStyle");
            }
            SetColumnCellStyle("SentToMRG_Date", "sentToMRGColumnStyle");
            SetColumnCellStyle("SentToGRBS_Date", "sentToGRBSColumnStyle");
            if (IsMivarel) {
                SetColumnsStyleForMivarel();
            }
        }
        
        /// <summary>
        /// The four columns share one style resource.
        /// </summary>
        private void SetColumnsStyleForMivarel() {
            SetColumnCellStyle("ProjectName", "NationalProjectColumnStyle");
            SetColumnCellStyle("Cust_Name", "NationalProjectColumnStyle");
            SetColumnCellStyle("Order_Name", "NationalProjectColumnStyle");
            SetColumnCellStyle("SumMP", "NationalProjectColumnStyle");
        }
        
        /// <summary>
        /// Применение схемы прав.
        /// </summary>
        protected override void ApplyColumnsPremissionsScheme() {
            PermissionSet permissions = PermissionSet.LocalPermissions;
            // Grants the category row style. The RowStyleOrderForCZ branch below needs the
            // opposite permission, so at most one of the two row styles is set here.
            if (permissions["Order", "AllowViewOrderCategory"]) {
                dgOrdersView.RowStyle = Resources["RowStyleOrderCategory"] as Style;
            }
            // Without the UseGroupForOrder parameter the group column is dropped from the grid.
            if (!Parameters.Instance["UseGroupForOrder"]) {
                RemoveColumn("Group_Name");
            }
            if (!permissions["Order", "AllowViewOrderPriority"]) {
                RemoveColumn("OrdersPriorityDescription");
            }
            if (!permissions["Order", "AllowViewOrderCategory"]) {
                RemoveColumn("OrderCategory_Text");
            }
            // The CZ row style is used only when category viewing is denied and the grid has a
            // RowStyleOrderForCZ column.
            if (!permissions["Order", "AllowViewOrderCategory"] && dgMain.Columns["RowStyleOrderForCZ"] != null) {
                dgOrdersView.RowStyle = Resources["RowStyleOrderForCZ"] as Style;
            }
            if (!permissions["Competition", "UseCompetitionsDirectoryWPF"]) {
                RemoveColumn("CompetitionLink");
            }
            // The plan link column stays if either planning permission is granted.
            if (!permissions["Planning", "UsePlanningDirectory"] && !permissions["Planning", "UsePlan"]) {
                RemoveColumn("PlanLink");
            }
            if (!permissions["Order", "AllowMarkOrderAsReview"]) {
                RemoveColumn("IsOrderUserView");
            }
            // The chained assignment gives copy, import and create the same enabled state: the
            // Order/Add permission.
            btnCopy.IsEnabled = btnImport.IsEnabled = btnCreate.IsEnabled = permissions["Order", "Add"];
            // Edit and the buttons below are only ever disabled here, never enabled, so a denied
            // right overrides any earlier state.
            if (!permissions["Order", "Edit"]) {
                btnEdit.IsEnabled = false;
            }
            if (!permissions["Order", "CreateOrderFromOrders"]) {
                btnCreateOrderFromOrders.IsEnabled = false;
            }
            // Registration stays enabled if any one of the owner, priority or registry-number
            // rights is granted.
            if (!permissions["Order", "ChangeOwner"] && !permissions["Order", "ChangePriority"] && !permissions["Order", "ChangeReestrNumber"]) {
                btnRegistaration.IsEnabled = false;
            }
            CheckRightsForCreatCompetition();
            // The import button is hidden whenever orders are created from the plan.
            btnImport.SetVisible(!Parameters.Instance["CreateOrderFromPlan"]);
            btnCreate.SetVisible(permissions["Order", "Create"] && Parameters.Instance["ViewCreateOrderButton"]);
            btnCertificate.SetVisible(permissions["Order", "ViewOrderSigns"]);
            btnSign.SetVisible(permissions["Order", "SignOrder"]);
            btnPreview.SetVisible(permissions["Order", "ViewReportButton"]);
            btnHistory.SetVisible(permissions["Order", "ViewHistory"]);
            // The parameter's existence is checked before its value is read. The button shows only
            // for the value "chita".
            btnPreorder.SetVisible(Parameters.Instance.Contains("RegionFeaturesName") && Parameters.Instance.GetValue("RegionFeaturesName") == "chita");
            miChangeOwner.SetVisible(permissions["Order", "ChangeOwner"]);
            miApprovedOwner.SetVisible(permissions["Order", "AllowOwnerApprove"]);
            miIgnoreAllowedCountSentOrders.SetVisible(UseIgnoringCountOfOrdersToSent);
            btnSetOrderView.SetVisible(permissions["Order", "AllowMarkOrderAsReview"]);
            btnImport1c.SetVisible(permissions["Integration", "ImportOrderFrom1c"]);
            btnExport1c.SetVisible(permissions["Integration", "ExportOrderTo1c"]);
            btnApprove.SetVisible(permissions["OrderDoc", "Approve"]);
            btnCreatePlanPos.SetVisible(permissions["Order", "CreatePlanPos"]);
            miCreateTicket.SetVisible(AllowCreateTicket);
            btnCreateTicket.SetVisible(AllowCreateTicket);
            btnCreateDogovor.SetVisible(permissions["Order", "CreateDogovorFromOrder"]);
        }
        
        private void CheckRightsForCreatCompetition() {
            // Without a DataSet in AdditionalData the check is skipped, and the create-competition
            // button keeps its current state.
            DataSet additionalDataSet = AdditionalData?.Data as DataSet;
            if (additionalDataSet == null) {
                return;
            }
            // Pairs each order status's display text with its status value.
            List<MyItems> statusesList = ((System.Collections.IEnumerable)additionalDataSet.Tables["Order_Status"]?.Rows)
                .Cast<DataRow>()
                .Select(dataRow => new MyItems(dataRow["Order_Status_Text"].ToString(), dataRow["Order_Status"].ToString()))
                .ToList();
            // Builds one permission key per CompetitionType name, with the status value as the
            // second key. For example, name SmallPurchase and a status value of 3 check
            // ["MakeCompetitionFromOrderOnSmallPurchase", "3"]. A single granted pair is enough.
            bool canCreate = Enum.GetNames(typeof(CompetitionType))
                .Any(compType => statusesList.Any(m => PermissionSet.LocalPermissions["MakeCompetitionFromOrderOn" + compType, m.Value]));
            // The button is only disabled here, never re-enabled.
            if (!canCreate) {
                btnCreateCompetition.IsEnabled = false;
            }
        }
        
        private string GetFocusedFlag(string fieldName) {
            // Convert.ToBoolean turns the cell value into the "1"/"0" filter value. A DBNull
            // cell gives "0".
            object value = dgMain.GetFocusedRowCellValue(fieldName);
            return value != DBNull.Value && Convert.ToBoolean(value) ? "1" : "0";
        }
        
        /// <summary>
        /// A DBNull cell gives an empty string through ToString.
        /// </summary>
        private string GetFocusedText(string fieldName) {
            return dgMain.GetFocusedRowCellValue(fieldName).ToString();
        }
        
        /// <summary>
        /// Задает параметры поиска связанной записи, при клике по ячейке.
        /// </summary>
        /// <param name="filterData">Параметры поиска связанной записи.</param>
        protected override void SetFilterItemDataFromCellValue(Velvotra.Messages.FilterData filterData) {
            // The clicked column decides which hidden field of the focused row supplies the value.
            // Display-text columns map to their id column, so clicking Cust_Name puts the row's
            // Cust_Id into ComboBoxValues. Columns not listed leave filterData unchanged.
            string fieldName = dgMain.CurrentColumn.FieldName;
            switch (fieldName) {
                case "Cust_Name":
                    filterData.ComboBoxValues = GetFocusedText("Cust_Id");
                    break;
                case "OwnerName":
                    filterData.ComboBoxValues = GetFocusedText("Owner");
                    break;
                case "Competition_Type_Text":
                    filterData.ComboBoxValues = GetFocusedText("Competition_Type");
                    break;
                case "Order_Status_Text":
                    filterData.ComboBoxValues = GetFocusedText("Order_Status");
                    break;
                case "IsChangeCompetition":
                    filterData.ComboBoxValues = GetFocusedFlag("IsChangeCompetition");
                    break;
                case "IsConfirmByCZ":
                    // This column holds text, not a boolean. Only the exact string "Да" gives "1";
                    // any other text gives "0".
                    filterData.ComboBoxValues = string.Equals(GetFocusedText("IsConfirmByCZ"), "Да") ? "1" : "0";
                    break;
                case "OrderCategory_Text":
                    filterData.ComboBoxValues = GetFocusedText("OrderCategory_Id");
                    break;
                case "OrdersPriorityDescription":
                    filterData.ComboBoxValues = GetFocusedText("OrderPriority");
                    break;
                case "Errors":
                    filterData.ComboBoxValues = GetFocusedText("Errors");
                    break;
                case "IsOrderUserView":
                    filterData.ComboBoxValues = GetFocusedFlag("IsOrderUserView");
                    break;
                case "IsOrderNextSign":
                    filterData.ComboBoxValues = GetFocusedFlag("IsOrderNextSign");
                    break;
                case "ApprovedText":
                    filterData.ComboBoxValues = GetFocusedText("Approved");
                    break;
                case "IsApprovedText":
                    filterData.ComboBoxValues = GetFocusedText("CommissionVotingResults_Id");
                    break;
                case "CooperativeCompetiton_Text":
                    filterData.ComboBoxValues = GetFocusedText("IsCooperativeCompetiton");
                    break;
                case "ConfirmByGRBSStatus_Text":
                    filterData.ComboBoxValues = GetFocusedText("IsConfirmByGRBSStatus");
                    break;
                case "ProjectName":
                    filterData.ComboBoxValues = GetFocusedText("NationalProject_Id");
                    break;
                case "HasInterdepartmentalCommission":
                    filterData.ComboBoxValues = GetFocusedFlag("HasInterdepartmentalCommission");
                    break;
                case "HasNationalProject":
                    filterData.ComboBoxValues = GetFocusedFlag("HasNationalProject");
                    break;
                case "IsCentralizedPurchase":
                    filterData.ComboBoxValues = GetFocusedFlag("IsCentralizedPurchase");
                    break;
                case "ETP":
                    filterData.ComboBoxValues = GetFocusedText("TradePlatforms_Id");
                    break;
                case "IsConfirmedByUO":
                    filterData.ComboBoxValues = GetFocusedFlag("IsConfirmedByUO");
                    break;
                case "IndustrialGoodsBan_Text":
                    filterData.ComboBoxValues = GetFocusedText("IndustrialGoodsBan");
                    break;
                case "IsMasterCreate":
                    filterData.ComboBoxValues = GetFocusedFlag("IsMasterCreate");
                    break;
            }
        }
        
        private void ReestrNumberOOSCell_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // Clicks on a disabled label, or from a sender that is not a Label, are ignored.
            if (!((sender as Label)?.IsEnabled ?? false)) {
                return;
            }
            // The row comes from the grid's current item. With none, nothing happens.
            DataRowView row = dgMain.CurrentItem as DataRowView;
            if (row == null) {
                return;
            }
            // The as cast gives null for DBNull cells, and the IsNullOrWhiteSpace checks treat
            // that as empty.
            string reestrNumber = row["ReestrNumberOOS"] as string;
            string url = row["UrlOS"] as string;
            // A link is opened only if the row's URL mentions zakupki.gov.ru (case-insensitive) or
            // a registry number is present.
            if ((!string.IsNullOrWhiteSpace(url) && url.ToLower().Contains("zakupki.gov.ru")) || !string.IsNullOrWhiteSpace(reestrNumber)) {
                if (url != null && !url.StartsWith("http://") && !url.StartsWith("https://")) {
                    url = "http://" + url;
                }
                // The URL must look like a zakupki.gov.ru address with at least one name=value
                // query pair. Otherwise it is replaced by the DefaultOOSLinkForCompetition
                // parameter followed by the registry number, when there is one. With no number,
                // the URL is kept as it is.
                if (string.IsNullOrWhiteSpace(url) || !Regex.IsMatch(url.ToLower(), "[a-z0-9_\\\\\\/:\\.]+zakupki\\.gov\\.ru[a-z0-9_\\-\\\\\\/:\\.]+\\?[a-z_\\-0-9]+=[a-z_0-9\\-]+")) {
                    if (!string.IsNullOrWhiteSpace(reestrNumber)) {
                        url = Parameters.Instance.GetValue("DefaultOOSLinkForCompetition") + reestrNumber;
                    }
                }
                // Hands the final URL to Process.Start to open it.
                Process.Start(url);
            }
        }
        
        private void CompetitionCell_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            if (!(sender is Label)) {
                return;
            }
            // These handlers take the row from the grid's current item, which the click makes
            // current, and do nothing when there is none.
            DataRowView row = dgMain.CurrentItem as DataRowView;
            if (row == null) {
                return;
            }
            // Enum.GetName gives null for a value that is not a defined CompetitionType, so such
            // rows fall through to the competition view.
            string competitionType = Enum.GetName(typeof(CompetitionType), row["Competition_Type"]);
            FilterData filter = new FilterData(null, null, null) { TextValue = row["Order_Id"].ToString(), FieldName = "OrderId" };
            // Small purchases are routed to the small-purchase view only when
            // SystemUUID.IsAlritro is true. Every other case opens the competition view, filtered
            // by the order id.
            if ((competitionType == CompetitionType.SmallPurchase.ToString() || competitionType == CompetitionType.SmallPurchaseElectronic.ToString()) && SystemUUID.IsAlritro) {
                // Returning here keeps the competition event from also firing for small purchases.
                OnOrderZMOCellClick(this, new CellClickEventArgs { Source = this, FilterData = filter });
                return;
            }
            OnOrderCompetitionCellClick(this, new CellClickEventArgs { Source = this, FilterData = filter });
        }
        
        /// <summary>
        /// Mirrors the competition handler but always raises the plan event.
        /// </summary>
        private void PlanCell_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            if (!(sender is Label)) {
                return;
            }
            DataRowView row = dgMain.CurrentItem as DataRowView;
            if (row == null) {
                return;
            }
            // The plan is looked up by this row's Order_Id, passed as text under the OrderId field
            // name.
            FilterData filter = new FilterData(null, null, null) { TextValue = row["Order_Id"].ToString(), FieldName = "OrderId" };
            OnOrderPlanCellClick(this, new CellClickEventArgs { Source = this, FilterData = filter });
        }
    }
}

#pragma warning restore 1591
