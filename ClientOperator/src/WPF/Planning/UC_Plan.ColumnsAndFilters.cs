/*
 * Configures the plan grid dgMain and turns clicks and focused cells into filters for other views.
 * The base-class hooks overridden here set a filter control type on named columns, apply row and
 * cell styles, remove link columns and show or hide toolbar buttons by permission. They also
 * derive combo, integer-range and decimal-range filter values from the focused row. The
 * limits-cell click handler and the On… methods pass a CellClickEventArgs to the public events, so
 * code outside this control can react to a clicked cell. All the column lookups are by field name,
 * and any column that is absent from the grid is skipped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Security;
using DevExpress.Xpf.Grid;
using DevExpress.Mvvm;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using Velvotra.Common.WPF;
using System.Windows.Threading;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// Логика взаимодействия для UC_Plan.xaml
    /// </summary>
    public partial class UC_Plan : CustomUserControl, ITools

    { 
        /// <summary>
        /// Acts only when the click comes from a Label and the grid has a selected row. The filter
        /// value is read from the selected row, not from the row under the label. The handler
        /// raises PlanLimitsCellClick with a filter on the field "QualifierCode", built from that
        /// row's "QualifierCodes" value.
        /// </summary>
        private void LimitsCell_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Label)
            {
                DataRowView currentItem = this.dgMain.SelectedItem as DataRowView;

                if (currentItem != null)
                {
                    // A DBNull cell turns into an empty string here, so the filter is then raised
                    // with an empty TextValue.
                    string filterValue = currentItem["QualifierCodes"].ToString();
                    // With IsValdarix set, a 23-character qualifier code is cut to its first 20
                    // characters before it is used as a filter; codes of any other length are
                    // passed unchanged.
                    if (IsValdarix && filterValue.Length == 23)
                    {
                        filterValue = filterValue.Substring(0, 20);
                    }

                    // The filter targets the field "QualifierCode", not the source column
                    // "QualifierCodes".
                    FilterData filterData = new FilterData(null, null, null) { TextValue = filterValue, FieldName = "QualifierCode" };

                    OnPlanLimitsCellClick(this, new CellClickEventArgs()
                    {
                        Source = this,
                        FilterData = filterData
                    });
                }
            }
        }

        #region Шаблонизация и права

        /// <summary>
        /// All the column set-up runs only when ColumnsDataDB holds at least one entry. When it is
        /// null or empty, the base templates are not applied either, and only the selection mode
        /// below is set.
        /// </summary>
        protected override void ApplyAutoFilterTemplates()
        {
            if (ColumnsDataDB != null && ColumnsDataDB.Length != 0)
            {
                // The base templates run first. Every Tag assigned after this call therefore
                // replaces whatever filter type the base may have given these columns.
                base.ApplyAutoFilterTemplates();
                if (this.dgMain.Columns["Cust_Name"] != null)
                {
                    this.dgMain.Columns["Cust_Name"].Tag = FilterControlType.TextCondition;
                }
                if (this.dgMain.Columns["Recipient_Name"] != null)
                {
                    this.dgMain.Columns["Recipient_Name"].Tag = FilterControlType.TextCondition;
                }
                if (this.dgMain.Columns["CustomerFinansName"] != null)
                {
                    this.dgMain.Columns["CustomerFinansName"].Tag = FilterControlType.TextCondition;
                }
                if (this.dgMain.Columns["OrganizerName"] != null)
                {
                    this.dgMain.Columns["OrganizerName"].Tag = FilterControlType.TextCondition;
                }
                if (this.dgMain.Columns["CodeOKVED"] != null)
                {
                    this.dgMain.Columns["CodeOKVED"].Tag = FilterControlType.TextCondition;
                }
                if (this.dgMain.Columns["CodeOKPD"] != null)
                {
                    this.dgMain.Columns["CodeOKPD"].Tag = FilterControlType.TextCondition;
                }
                if (this.dgMain.Columns["Group_Name"] != null)
                {
                    this.dgMain.Columns["Group_Name"].Tag = FilterControlType.TextCondition;
                }
                if (this.dgMain.Columns["ProjectName"] != null)
                {
                    this.dgMain.Columns["ProjectName"].Tag = FilterControlType.TextCondition;
                }

                // The row style is used only when the parameter is on and the view is a TableView.
                // If the "ColorRowStyle" resource is not a Style, the cast yields null and
                // RowStyle is set to null.
                if (Parameters.Instance["SetColorForPlanPosRows"] && this.dgMain.View is TableView)
                {
                    (this.dgMain.View as TableView).RowStyle = this.Resources["ColorRowStyle"] as Style;
                }

                // The root-id column is looked up through the _positionRootIdName field rather
                // than a literal, so its filter type follows whatever name that field holds.
                if (this.dgMain.Columns[_positionRootIdName] != null)
                {
                    this.dgMain.Columns[_positionRootIdName].Tag = FilterControlType.DecimalPeriod;
                }

                if (this.dgMain.Columns["PosCode"] != null)
                {
                    this.dgMain.Columns["PosCode"].Tag = FilterControlType.DecimalPeriod;
                }

                if (this.dgMain.Columns["OOSTenderPlanPostionReestrNumber"] != null)
                {
                    this.dgMain.Columns["OOSTenderPlanPostionReestrNumber"].Tag = FilterControlType.DecimalPeriod;
                }
                if (this.dgMain.Columns["PlanPosNumber"] != null)
                {
                    this.dgMain.Columns["PlanPosNumber"].Tag = FilterControlType.DecimalPeriod;
                }
                if (this.dgMain.Columns["IKZ"] != null)
                {
                    this.dgMain.Columns["IKZ"].Tag = FilterControlType.DecimalPeriod;
                }

                // With IsValdarix set, several columns get the NationalProjectColumnStyle cell
                // style.
                if (IsValdarix)
                {
                    SetColumnsStyleForRalnotra();
                }
            }

            // Set on every call, including when the column set-up above was skipped, so the grid
            // always ends up in row multi-select mode.
            dgMain.SelectionMode = MultiSelectMode.Row;
        }

        /// <summary>
        /// Each of the four columns is checked for presence on its own, so a grid missing some of
        /// them still styles the rest. The same resource is looked up for each column.
        /// </summary>
        private void SetColumnsStyleForRalnotra()
        {
            if (this.dgMain.Columns["Recipient_Name"] != null)
            {
                this.dgMain.Columns["Recipient_Name"].CellStyle = this.Resources["NationalProjectColumnStyle"] as Style;
            }

            if (this.dgMain.Columns["ProjectName"] != null)
            {
                this.dgMain.Columns["ProjectName"].CellStyle = this.Resources["NationalProjectColumnStyle"] as Style;
            }

            if (this.dgMain.Columns["Name_Pos"] != null)
            {
                this.dgMain.Columns["Name_Pos"].CellStyle = this.Resources["NationalProjectColumnStyle"] as Style;
            }

            if (this.dgMain.Columns["Summ"] != null)
            {
                this.dgMain.Columns["Summ"].CellStyle = this.Resources["NationalProjectColumnStyle"] as Style;
            }
        }

        /// <summary>
        /// Columns whose permission is missing are removed from the grid outright, not hidden. A
        /// later call will not find them again.
        /// </summary>
        protected override void ApplyColumnsPremissionsScheme()
        {
            if (!PermissionSet.LocalPermissions["Order", "UseOrdersDirectoryWPF"])
            {
                if (this.dgMain.Columns["OrderLink"] != null)
                {
                    this.dgMain.Columns.Remove(this.dgMain.Columns["OrderLink"]);
                }
            }
            if (!PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"])
            {
                if (this.dgMain.Columns["CompetitionLink"] != null)
                {
                    this.dgMain.Columns.Remove(this.dgMain.Columns["CompetitionLink"]);
                }
            }
            // "DogovorLink" is removed only when both contract permissions are missing; either one
            // alone keeps the column.
            if (!PermissionSet.LocalPermissions["Dogovor", "UseDogovorRegister"] && !PermissionSet.LocalPermissions["Dogovor", "UseDogovorQualifiers"])
            {
                if (this.dgMain.Columns["DogovorLink"] != null)
                {
                    this.dgMain.Columns.Remove(this.dgMain.Columns["DogovorLink"]);
                }
            }

            // Enabling and visibility are decided separately. btnCreateOrder can stay visible
            // through the planning permissions set further down, yet be disabled here when neither
            // order-creation parameter is on.
            if (!Parameters.Instance["CreateOrderFromPlan"] && !Parameters.Instance["TestCreateOrderFromPlan"])
            {
                this.btnCreateOrder.IsEnabled = false;
            }

            // All three conditions must hold for the master button to stay enabled. Visibility,
            // set at the end, ignores "CreateOrderFromPlan". For example, with
            // "UseCreateOrderMaster" on, the permission granted and "CreateOrderFromPlan" off, the
            // button is shown but disabled.
            if (!Parameters.Instance["CreateOrderFromPlan"] || !Parameters.Instance["UseCreateOrderMaster"] || !PermissionSet.LocalPermissions["Planning", "UseCreateOrderMaster"])
            {
                this.btnCreateOrderMaster.IsEnabled = false;
            }

            //Доступность команд
            btnAddPlanPos.SetVisible(PermissionSet.LocalPermissions["Planning", "Add"]);
            btnCopyPlan.SetVisible(PermissionSet.LocalPermissions["Planning", "Copy"]);
            btnEditPlanPos.SetVisible(PermissionSet.LocalPermissions["Planning", "Edit"]);
            btnChangeStatus.SetVisible(PermissionSet.LocalPermissions["Planning", "ChangeStatus"]);
            // Visibility of this button comes from the _allowChangePlanPos field, not from a
            // permission lookup made here.
            btnChanges.SetVisible(_allowChangePlanPos);
            btnCancelPlanPos.SetVisible(PermissionSet.LocalPermissions["Planning", "ChangePlanPos"]);
            btnDeletePlanPos.SetVisible(PermissionSet.LocalPermissions["Planning", "Delete"]);
            btnConfirmPlanPos.SetVisible(PermissionSet.LocalPermissions["Planning", "ViewConfirmButton"]);
            btnHistory.SetVisible(PermissionSet.LocalPermissions["Planning", "ViewHistory"]);
            btnChangesHistory.SetVisible(PermissionSet.LocalPermissions["Planning", "ViewChangesHistory"]);
            // The button is shown if either the ordinary or the cooperative create-order
            // permission is granted.
            btnCreateOrder.SetVisible(PermissionSet.LocalPermissions["Planning", "CreateOrderFromPlan"] || PermissionSet.LocalPermissions["Planning", "CreateCooperativeOrderFromPlan"]);
            btnCreateDogovor.SetVisible(_allowCreateDogovorFromPlan);
            btnSentToOOS.SetVisible(PermissionSet.LocalPermissions["Planning", "SetReadyToOOS"]);
            btnRejectionHistory.SetVisible(PermissionSet.LocalPermissions["Planning", "RejectionHistory"]);
            btnImport1c.SetVisible(PermissionSet.LocalPermissions["Integration", "ImportPlanPosFrom1c"]);
            btnExport1c.SetVisible(PermissionSet.LocalPermissions["Integration", "ExportPlanPosTo1c"]);
            btnPreviewSinglePlanRow.SetVisible(PermissionSet.LocalPermissions["Planning", "ViewReportButton"]);
            btnOosPrintForm.SetVisible(PermissionSet.LocalPermissions["System", "OosIntegrationInterface"]);
            btnSign.SetVisible(PermissionSet.LocalPermissions["Planning", "SignPlan"]);
            // Removing a signature is tied to the same "SignPlan" permission as signing. Removing
            // all signatures has its own permission.
            btnDeleteSign.SetVisible(PermissionSet.LocalPermissions["Planning", "SignPlan"]);
            btnDeleteAllSign.SetVisible(PermissionSet.LocalPermissions["Planning", "DeleteAllSignPlan"]);
            btnPlanPosKosguEdit.SetVisible(PermissionSet.LocalPermissions["Planning", "AllowChangeKOSGU"]);
            btnMergeByQualifier.SetVisible(PermissionSet.LocalPermissions["Planning", "AllowMergePlanPos"]);
            btnCreateCompetition.SetVisible(PermissionSet.LocalPermissions["Planning", "CreateCompetitionFromPlan"]);
            btnFinanceControlRejected.SetVisible(PermissionSet.LocalPermissions["Planning", "SetAsRejectedByFinanceControl"]);
            this.btnUnbindPlanAndPurchase.SetVisible(PermissionSet.LocalPermissions["Planning", "UnbindPlanAndPurchase"]);
            this.btnCheckList.SetVisible(PermissionSet.LocalPermissions["Planning", "CreateCheckList"]);
            this.btnPreliminaryOrder.SetVisible(PermissionSet.LocalPermissions["Planning", "CreatePreliminaryOrder"]);
            this.btnSetEconomy.SetVisible(PermissionSet.LocalPermissions["Planning", "AllowSetEconomy"]);
            // The toolbar button and the context-menu item share AllowCreateTicket, so they are
            // always shown or hidden together.
            this.btnCreateTicket.SetVisible(AllowCreateTicket);
            this.miCreateTicket.SetVisible(AllowCreateTicket);
            this.btnCreateOrderMaster.SetVisible(Parameters.Instance["UseCreateOrderMaster"] && PermissionSet.LocalPermissions["Planning", "UseCreateOrderMaster"]);
        }

        /// <summary>
        /// Maps a display-text column to the id column behind it in the focused row, and stores
        /// that id in ComboBoxValues. For example, focusing "Cust_Name" yields the row's "Cust_Id".
        /// Columns that are not listed leave filterData unchanged.
        /// </summary>
        protected override void SetFilterItemDataFromCellValue(FilterData filterData)
        {
            if (!string.IsNullOrEmpty(this.dgMain.CurrentColumn.FieldName))
            {
                // The field name is lower-cased before the switch, so matching does not depend on
                // the column name's case.
                string fieldName = this.dgMain.CurrentColumn.FieldName.ToLower();
                switch (fieldName)
                {
                    case "cust_name":
                        filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("Cust_Id").ToString();
                        break;
                    case "recipient_name":
                        filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("Recipient").ToString();
                        break;
                    case "customerfinansname":
                        filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("CustomerFinans_id").ToString();
                        break;
                    case "plan_status_text":
                        filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("Plan_Status").ToString();
                        break;
                    case "competition_type_text":
                        filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("Competition_Type").ToString();
                        break;
                    case "codeokpd":
                        filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("NodeOKPD").ToString();
                        break;
                    case "codeokved":
                        filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("NodeOKVED").ToString();
                        break;
                    case "planperiods_name":
                        filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("PlanPeriods_id").ToString();
                        break;
                    case "cooperativecompetiton_text":
                        filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("IsCooperativeCompetiton").ToString();
                        break;
                    case "municipal_type_text":
                        filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("Municipal_Type").ToString();
                        break;
                    case "group_name":
                        filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("Competition_Group_Id").ToString();
                        break;
                    case "enumnametext":
                        filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("EnumId").ToString();
                        break;
                    case "preferencetext":
                        filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("PreferenceIds").ToString();
                        break;
                    case "hasnumericamounttext":
                        filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("HasNumericAmount").ToString();
                        break;
                    case "typebudget_text":
                        filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("TypeBudget_Id").ToString();
                        break;
                    case "organizername":
                        filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("Organizer_Id").ToString();
                        break;
                    case "iscmb":
                        // A boolean column becomes "1" only when the cell holds true. False, null
                        // or any non-bool value all give "0".
                        filterData.ComboBoxValues = ((this.dgMain.GetFocusedRowCellValue("IsCMB") as bool?) == true) ? "1" : "0";
                        break;
                    case "centralizedpurchase":
                        filterData.ComboBoxValues = ((this.dgMain.GetFocusedRowCellValue("CentralizedPurchase") as bool?) == true) ? "1" : "0";
                        break;
                    case "projectname":
                        filterData.ComboBoxValues = this.dgMain.GetFocusedRowCellValue("NationalProject_Id").ToString();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// For "QualifierYears", the cell holds a comma-separated list of integers, and the range
        /// start is the smallest of them. For example, "5, 2, 9" gives 2. A null or empty value, or
        /// a value that is not a string, gives 0. Every other column uses the base behaviour.
        /// </summary>
        protected override int SetFilterDecimalPeriodBegFromCelllValue()
        {
            if (dgMain.CurrentColumn.FieldName != "QualifierYears")
            {
                return base.SetFilterDecimalPeriodBegFromCelllValue();
            }

            string years = dgMain.GetFocusedRowCellValue(dgMain.CurrentColumn.FieldName) as string;

            if (!String.IsNullOrEmpty(years))
            {
                // Each part is trimmed before conversion, so spaces after the commas are accepted.
                return years.Split(',').Select(p => Convert.ToInt32(p.Trim())).Min();
            }

            return 0;
        }

        /// <summary>
        /// This is the upper end of the same range. For example, "5, 2, 9" gives 9; a null, empty
        /// or non-string value gives 0.
        /// </summary>
        protected override int SetFilterDecimalPeriodEndFromCelllValue()
        {
            if (dgMain.CurrentColumn.FieldName != "QualifierYears")
            {
                return base.SetFilterDecimalPeriodEndFromCelllValue();
            }

            string years = dgMain.GetFocusedRowCellValue(dgMain.CurrentColumn.FieldName) as string;

            if (!String.IsNullOrEmpty(years))
            {
                return years.Split(',').Select(p => Convert.ToInt32(p.Trim())).Max();
            }

            return 0;
        }

        /// <summary>
        /// The two guarantee-percentage columns take the base value and multiply it by 100. For
        /// example, a cell value of 0.05 gives a range start of 5. Other columns return the base
        /// value unchanged.
        /// </summary>
        protected override decimal SetFilterDoublePeriodBegFromCelllValue()
        {
            if (dgMain.CurrentColumn.FieldName != "OrderGuaranteePercentage" &&
                dgMain.CurrentColumn.FieldName != "ContractGuaranteePercentage")
            {
                return base.SetFilterDoublePeriodBegFromCelllValue();
            }

            decimal beg = default(decimal);
            // Any exception from the base is swallowed, so beg stays at zero and the method
            // returns 0 for these columns.
            try
            {
                beg = base.SetFilterDoublePeriodBegFromCelllValue();
            }
            catch
            { }

            return beg * 100;
        }

        /// <summary>
        /// This mirrors the range start: the base value is scaled by 100, and a failure in the base
        /// yields 0.
        /// </summary>
        protected override decimal SetFilterDoublePeriodEndFromCelllValue()
        {
            if (dgMain.CurrentColumn.FieldName != "OrderGuaranteePercentage" &&
                dgMain.CurrentColumn.FieldName != "ContractGuaranteePercentage")
            {
                return base.SetFilterDoublePeriodEndFromCelllValue();
            }

            decimal end = default(decimal);
            try
            {
                end = base.SetFilterDoublePeriodEndFromCelllValue();
            }
            catch
            { }

            return end * 100;
        }
        #endregion

        #region События для вызова извне

        /// <summary>
        /// The public events are declared as EventHandler, so subscribers receive the
        /// CellClickEventArgs typed as EventArgs and must cast it to read FilterData.
        /// </summary>
        public event EventHandler PlanLimitsCellClick;

        /// <summary>
        /// Raises the event only when there are subscribers; otherwise nothing happens.
        /// </summary>
        protected virtual void OnPlanLimitsCellClick(object sender, CellClickEventArgs e) => PlanLimitsCellClick?.Invoke(sender, e);

        public event EventHandler PlanOrderCellClick;

        /// <summary>
        /// Returns true whether or not any handler is attached. The result gives the caller no sign
        /// that the click was handled.
        /// </summary>
        protected virtual bool OnPlanOrderCellClick(object sender, CellClickEventArgs e)
        {
            PlanOrderCellClick?.Invoke(sender, e);

            return true;
        }

        public event EventHandler PlanPreliminaryOrderCellClick;

        /// <summary>
        /// Like the order variant, this always returns true after raising the event.
        /// </summary>
        protected virtual bool OnPlanPreliminaryOrderCellClick(object sender, CellClickEventArgs e)
        {
            PlanPreliminaryOrderCellClick?.Invoke(sender, e);

            return true;
        }

        public event EventHandler PlanCompetitionCellClick;

        /// <summary>
        /// This also always returns true once any subscribers have been invoked.
        /// </summary>
        protected virtual bool OnPlanCompetitionCellClick(object sender, CellClickEventArgs e)
        {
            PlanCompetitionCellClick?.Invoke(sender, e);

            return true;
        }

        public event EventHandler PlanDogovorCellClick;

        /// <summary>
        /// This also always returns true, with or without subscribers.
        /// </summary>
        protected virtual bool OnPlanDogovorCellClick(object sender, CellClickEventArgs e)
        {
            PlanDogovorCellClick?.Invoke(sender, e);

            return true;
        }

        public event EventHandler PlanContractCellClick;

        /// <summary>
        /// This also always returns true, with or without subscribers.
        /// </summary>
        protected virtual bool OnPlanContractCellClick(object sender, CellClickEventArgs e)
        {
            PlanContractCellClick?.Invoke(sender, e);

            return true;
        }

        public event EventHandler PlanCoopCompTemplateCellClick;

        /// <summary>
        /// This also always returns true, with or without subscribers.
        /// </summary>
        protected virtual bool OnPlanCoopCompTemplateCellClick(object sender, CellClickEventArgs e)
        {
            PlanCoopCompTemplateCellClick?.Invoke(sender, e);

            return true;
        }

        public event EventHandler PlanPurchasePlanCellClick;

        /// <summary>
        /// Unlike most of the On… methods above, this one returns nothing, as does the limits-cell
        /// variant.
        /// </summary>
        protected virtual void OnPlanPurchasePlanCellClick(object sender, CellClickEventArgs e) => PlanPurchasePlanCellClick?.Invoke(sender, e);

        #endregion
    }
}
