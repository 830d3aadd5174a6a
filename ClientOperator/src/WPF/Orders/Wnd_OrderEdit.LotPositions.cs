/*
 * Handles the lot and budget-line actions of the order edit window. These cover recalculating a
 * lot's sum from its positions, adding, editing and deleting the qualifier rows
 * (Order_Qualifiers_Year) attached to a lot, keeping a lot's single qualifier sum in step with the
 * lot sum, and recomputing per-customer guarantee sums. Every handler works on the shared
 * in-memory data set (_additionalDS, also reached as AdditionalDS). It adds, modifies or deletes
 * rows there and then calls refresh helpers such as RefreshPaymentCalendar,
 * RefreshIsSelectedNationalProject or the Order_Lot UpdateExpressions call so dependent views
 * follow. Rows are picked in the grids dgLots, dgLotPlan and dgKBK and edited in modal dialogs,
 * and a handler returns early when nothing is selected or the dialog is cancelled. The
 * placement-type and cooperative-purchase handlers also clear or reset data that no longer fits
 * the new choice.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Velvotra.Client.Operator.WPF.Planning;
using Velvotra.Common;
using Velvotra.DataSets;
using Velvotra.Common.WPF.Order;
using Velvotra.Common.WPF.Qualifiers;
using Velvotra.Common.WPF.Tools;
using System.Windows;
using DevExpress.Xpf.Docking;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator.WPF.Orders
{
    public partial class Wnd_OrderEdit : INotifyPropertyChanged
    {
        /// <summary>
        /// Replaces the selected lot's sum with the total of its positions, after a confirmation,
        /// and then refreshes the guarantee sums, the grid and the commission title.
        /// </summary>
        private void bbiLotSumCalculate_OnItemClick(object sender, ItemClickEventArgs e)
        {
            var row = dgLots.SelectedItem as DataRowView;
            if (row == null)
            {
                DXMessageBox.Show("Выберите лот");
                return;
            }
            // The unboxing cast requires the selected lot row to hold a non-null Order_Lot_Id.
            var lotId = (int)row["Order_Lot_Id"];
            // Orders whose saved data has HasNumericAmount set to false leave without any message,
            // so the confirmation below is only asked for numeric orders.
            if ((bool)SavedOrderData["HasNumericAmount"] == false)
                return;
            if (DXMessageBox.Show("Пересчитать сумму лота на основе позиций лота?", "Пересчитать сумму лота", MessageBoxButton.YesNo) == MessageBoxResult.No)
                return;

            // Adds up Summ over Order_Pos rows that are not deleted, have no Parent_Order_Pos_Id
            // and belong to this lot, with a null Summ counted as zero. Example: top-level
            // positions of 100, null and 50 plus a child position of 30 give 150, because the
            // child is filtered out by its parent id.
            var orderLotPosSum = (from DataRow x in AdditionalDS.Tables["Order_Pos"].Rows where x.RowState != DataRowState.Deleted && x.IsNull("Parent_Order_Pos_Id") && (int)x["Order_Lot_Id"] == (int)row["Order_Lot_Id"] select x.IsNull("Summ") ? decimal.Zero : (decimal)x["Summ"]).Sum();
            // A zero total leaves the lot's existing sum as it was, so a lot whose positions carry
            // no sums keeps its current value.
            if (orderLotPosSum != decimal.Zero)
            {
                row["Order_Lot_Sum"] = orderLotPosSum;
            }

            // расчет обеспечения для лота, чтобы не ждать сохранения и не вызывать сразу два окна обеспечения - одно после сохранения, другое после добавления позиции лота
            if (SystemUUID.IsRalrolioRepublic)
                RecalculateGuaranteeSum(lotId);

            // The grid is refreshed and Order_Lot_Sum is announced so bound controls show the new
            // value written straight into the row.
            dgLots.RefreshData();
            OnPropertyChanged("Order_Lot_Sum");

            UpdateCommissionTypeTitle();
        }

        /// <summary>
        /// Adds budget lines to the selected lot in one of three ways: manual entry in the
        /// qualifier-year dialog, picking lines from plan positions, or the EditKBK dialog when the
        /// order uses qualifier codes without a plan. Nothing happens without a selected lot or
        /// when neither mode flag is set.
        /// </summary>
        private void bbiAddLotPos_OnItemClick(object sender, ItemClickEventArgs e)
        {
            DataRowView row = dgLots.SelectedItem as DataRowView;
            if (row != null)
            {
                var needRecalcLotSum = false;

                if (_usePlanForOrder)
                {
                    // Pending changes in Order_Plan must be saved before plan data is added.
                    // Declining the prompt aborts the whole action, while accepting saves and then
                    // continues.
                    if (_additionalDS.Tables["Order_Plan"].GetChanges() != null)
                    {
                        if (DXMessageBox.Show(this, "Перед добавлением планирования необходимо сохранить заявку! Сохранить заявку?", "Сохранение заявки", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            SaveChanges();
                        }
                        else
                        {
                            return;
                        }
                    }

                    // EditLotKBKButtonEnabled selects manual entry of one budget line instead of
                    // the plan position picker.
                    if (EditLotKBKButtonEnabled)
                    {
                        // The new line is bound to the selected lot through ParentId and starts in
                        // the trading year. Whether it is inserted or matched to an existing row
                        // depends on its Id in FillOrAddQualifier(QualifierYear).
                        var newItem = new QualifierYear();
                        newItem.ParentId = (int)row["Order_Lot_Id"];
                        newItem.Economy = null;
                        newItem.Year = TradeYear;

                        var kbkEditWindow = new Wnd_QualifierYearEdit(newItem, _qualifiers, null)
                        {
                            AllowEditSum = AllowEdit,
                            AllowEditYear = AllowEdit,
                            AllowEditEconomy = false,
                            AllowEditKvr = AllowEdit,
                            AllowEditKosgu = AllowEdit,
                            AllowEditCode = AllowEdit,
                            AllowEditAdditionalClassification = AllowEdit,
                            AllowEditNationalProject = AllowEdit,
                            AllowEditBudgetType = AllowEdit,
                            VisibleKosgu = SystemUUID.IsRalrolioKrai ? Visibility.Collapsed : Visibility.Visible,
                            VisibleEconomy = false,
                            VisibilityNationalProject = false,
                            VisibilityBudgetType = true,
                            Qualifiers = _qualifiers,
                            TypeBudgetList = _typeBudgetList,
                            CurrentYear = TradeYear
                        };
                        // Only a confirmed dialog stores anything, and the stored object is the
                        // dialog's Qualifier result rather than newItem itself.
                        if (kbkEditWindow.ShowDialog() == true)
                        {
                            var newQualifierYear = kbkEditWindow.Qualifier;

                            // The national project is derived from the entered code before the
                            // line is written into the table.
                            SetNationalProjectByQualifie(newQualifierYear);
                            FillOrAddQualifier(newQualifierYear);
                        }
                    }
                    else
                    {
                        // Builds a comma-separated list of the Plan_Root_Id values of the
                        // non-deleted plan rows, for example "12, 15". The empty seed makes the
                        // first value go in without a separator.
                        var selectItemsInPlan = (from dr in _additionalDS.Tables["Order_Plan"].Rows.Cast<DataRow>()
                                                 where dr.RowState != DataRowState.Deleted
                                                 select dr).Aggregate(string.Empty, (current, dr) => current == string.Empty ? dr["Plan_Root_Id"].ToString() : current + ", " + dr["Plan_Root_Id"]);
                        // Коды уже добавленных подпрограмм в расчете
                        var selectItemsInLotPlan = string.Empty;
                        // Without an Order_Qualifiers_Year table, LotPlan stays empty and the
                        // picker gets no codes to mark as already used.
                        if (_additionalDS.Tables.Contains("Order_Qualifiers_Year"))
                        {
                            selectItemsInLotPlan = (from dataRow in _additionalDS.Tables["Order_Qualifiers_Year"].Rows.Cast<DataRow>()
                                                    where dataRow.RowState != DataRowState.Deleted
                                                    select dataRow).Aggregate(selectItemsInLotPlan,
                                        (current, dataRow) => string.IsNullOrEmpty(current) ? dataRow["QualifierCode"].ToString() : current + ", " + dataRow["QualifierCode"]);
                        }

                        // A null competition type is passed as 0, and a missing or unset
                        // cooperative checkbox as false.
                        var selectQualifierForPlanWindow = new Wnd_PlanPositionList(Wnd_PlanPositionList.PlanPositionListMode.SelectOrderQualifiers, false)
                        {
                            UsedPlan = selectItemsInPlan,
                            LotPlan = selectItemsInLotPlan,
                            ShowUsedPlan = true,
                            CompetitionType = (int?)(cbCompetitionType.EditValue ?? 0),
                            OrderId = OrderId,
                            IsCooperativeCompetiton = (bool?)cheCooperativeCompetition?.IsChecked ?? false,
                        };

                        // Every row picked in the dialog becomes a new qualifier row of the
                        // selected lot, and each one triggers the refresh calls inside
                        // FillOrAddQualifier.
                        if (selectQualifierForPlanWindow.ShowDialog() == true && selectQualifierForPlanWindow.SelectedQualifiers != null)
                        {
                            foreach (DataRow dataRow in selectQualifierForPlanWindow.SelectedQualifiers)
                            {
                                FillOrAddQualifier((int)row["Order_Lot_Id"], dataRow);
                            }

                            // Only the plan-picker route sets this flag, so a line entered by hand
                            // does not take over the lot sum.
                            needRecalcLotSum = true;
                        }
                    }

                    if (needRecalcLotSum)
                    {
                        // The lot sum and lot id are read with lower-case column names. DataTable
                        // column lookup falls back to a case-insensitive match, so these resolve
                        // to Order_Lot_Sum and Order_Lot_Id, and a missing or null value turns
                        // into 0.
                        var lotSum = row.Row.Table.Columns.Contains("Order_Lot_sum") && !row.Row.IsNull("Order_Lot_sum") ? (decimal)row["Order_Lot_sum"] : decimal.Zero;
                        var lotId = row.Row.Table.Columns.Contains("Order_Lot_id") && !row.Row.IsNull("Order_Lot_id") ? (int)row["Order_Lot_id"] : 0;

                        // Lines are adjusted only for a saved lot id, a positive lot sum and an
                        // existing qualifier table.
                        if (lotId != 0 && lotSum > decimal.Zero && _additionalDS.Tables.Contains("Order_Qualifiers_Year"))
                        {
                            // The row-state filter keeps unchanged, added and modified rows and
                            // leaves out deleted ones. The lot id is concatenated straight into
                            // the filter expression.
                            var qualifiersLots = _additionalDS.Tables["Order_Qualifiers_Year"].Select("Order_Lot_id = " + lotId, string.Empty, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedOriginal);
                            // Only a lot with exactly one budget line gets that line's Summ set to
                            // the lot sum. Example: a lot of 1000 with a single line picked at 700
                            // ends with a line of 1000, while with two lines both keep their
                            // picked sums.
                            if (qualifiersLots.Count() == 1)
                            {
                                foreach (var dr in qualifiersLots)
                                {
                                    dr.SetField("Summ", lotSum);
                                }
                            }
                        }
                        // UpdateExpressions on Order_Lot is called whenever the flag is set, even
                        // when no line was changed.
                        AdditionalDS.Tables["Order_Lot"].UpdateExpressions();
                    }
                }
                else if (_useQualifierCodeForOrder)
                {
                    // The EditKBK dialog is a Windows Forms dialog that is disposed by the using
                    // block. Its budget type is preset to 0 before it is shown.
                    using (var keb_dlg = new Velvotra.Common.EditKBK(_qualifiers, _typeBudgetList))
                    {
                        keb_dlg.TypeBudget = 0;
                        keb_dlg.ShowDialog();
                        if (keb_dlg.DialogResult != System.Windows.Forms.DialogResult.OK)
                            return;

                        // The new row is filled from the dialog's sum, code name, code, budget
                        // type and year.
                        var newRow = _additionalDS.Tables["Order_Qualifiers_Year"].NewRow();
                        newRow["Order_Lot_Id"] = row["Order_Lot_Id"];
                        newRow["Summ"] = keb_dlg.Sum;
                        newRow["Name_Pos"] = keb_dlg.CodeName;
                        newRow["QualifierCode"] = keb_dlg.Code;
                        newRow["TypeBudget_Id"] = keb_dlg.TypeBudget;
                        newRow["Year"] = keb_dlg.Year;

                        // The customer's name and id are filled in only when CustomerId is found
                        // in Customer. Otherwise Recipient stays null, and such rows are skipped
                        // by GetOrderQualifiersSumByCustomer when guarantee sums are computed.
                        var customer = _additionalDS.Customer.FindByCust_Id(CustomerId);
                        if (customer != null)
                        {
                            newRow["Cust_Name"] = customer.Cust_Name;
                            newRow["Recipient"] = customer.Cust_Id;
                        }

                        _additionalDS.Tables["Order_Qualifiers_Year"].Rows.Add(newRow);
                    }
                }
            }
        }

        /// <summary>
        /// Copies one picked plan-position row into a new qualifier row of the given lot, mapping
        /// Root_Id to Plan_Root_Id. A new row is added on every call, so picking the same plan
        /// position twice gives two rows. No Recipient is set.
        /// </summary>
        private void FillOrAddQualifier(int orderLotId, DataRow qualifier)
        {
            var qualifierRow = _additionalDS.Tables["Order_Qualifiers_Year"].NewRow();
            qualifierRow["Order_Lot_Id"] = orderLotId;
            qualifierRow["Plan_Pos_Id"] = qualifier["Plan_Pos_Id"];
            qualifierRow["Plan_Root_Id"] = qualifier["Root_Id"];
            qualifierRow["Summ"] = qualifier["Summ"];
            qualifierRow["Name_Pos"] = qualifier["Name_Pos"];
            qualifierRow["QualifierCode"] = qualifier["QualifierCode"];
            qualifierRow["Cust_Name"] = qualifier["Cust_Name"];
            qualifierRow["Year"] = qualifier["Year"];
            qualifierRow["NationalProject_Id"] = qualifier["NationalProject_Id"];
            qualifierRow["ProjectName"] = qualifier["ProjectName"];
            qualifierRow["NationalProjectCode"] = qualifier["NationalProjectCode"];
            qualifierRow["TypeBudget_Id"] = qualifier["TypeBudget_Id"];
            qualifierRow["TypeBudget_Text"] = qualifier["TypeBudget_Text"];

            _additionalDS.Tables["Order_Qualifiers_Year"].Rows.Add(qualifierRow);
            // Both refreshes run after the row has been added, so they already see the new line.
            RefreshIsSelectedNationalProject();
            RefreshPaymentCalendar();
        }
        
        /// <summary>
        /// Stores an edited or newly entered line. A row whose Order_Qualifiers_Year_Id equals the
        /// line's Id is updated in place, and otherwise a new row is built and added.
        /// </summary>
        private void FillOrAddQualifier(QualifierYear qualifier)
        {
            // Select with a filter excludes deleted rows, and only the first match is used.
            var oldRows = _additionalDS.Tables["Order_Qualifiers_Year"].Select($"Order_Qualifiers_Year_Id = {qualifier.Id}").FirstOrDefault();

            var qualifierRow = oldRows ?? _additionalDS.Tables["Order_Qualifiers_Year"].NewRow();
            // The Id is written even into a new row, so that row can be matched again by a later
            // edit.
            qualifierRow["Order_Qualifiers_Year_Id"] = qualifier.Id;
            qualifierRow["Order_Lot_Id"] = qualifier.ParentId;
            qualifierRow["Summ"] = qualifier.Sum;
            qualifierRow["QualifierCode"] = qualifier.Code;
            qualifierRow["Year"] = qualifier.Year;
            // Null national project values are stored as DBNull.Value, which is how DataRow holds
            // an absent value.
            qualifierRow["NationalProject_Id"] = qualifier.NationalProjectId == null ? (object)DBNull.Value : (int)qualifier.NationalProjectId;
            qualifierRow["ProjectName"] = qualifier.NationalProjectName == null ? (object)DBNull.Value : qualifier.NationalProjectName;
            qualifierRow["NationalProjectCode"] = qualifier.NationalProjectCode == null ? (object)DBNull.Value : qualifier.NationalProjectCode;
            qualifierRow["TypeBudget_Id"] = qualifier.BudgetTypeId;
            qualifierRow["TypeBudget_Text"] = qualifier.BudgetTypeText;

            // A reused row already belongs to the table, so only a newly built row is added.
            if (oldRows == null)
                _additionalDS.Tables["Order_Qualifiers_Year"].Rows.Add(qualifierRow);

            RefreshIsSelectedNationalProject();
            RefreshPaymentCalendar();
        }

        /// <summary>
        /// Deletes the budget line under the cursor in dgLotPlan after a confirmation. In grouped
        /// plan mode every line of the same plan row is removed.
        /// </summary>
        private void bbiDeleteLotPos_OnItemClick(object sender, ItemClickEventArgs e)
        {
            DataRowView selectedRow = dgLotPlan?.CurrentItem as DataRowView;
            if (selectedRow != null)
            {
                // Grouped deletion applies only when the order uses a plan, the
                // UseOrderQualifiersGroup parameter is on and the trading year is before 2020.
                if (_usePlanForOrder && Parameters.Instance["UseOrderQualifiersGroup"] && TradeYear < 2020)
                {
                    if (DXMessageBox.Show("Будут удалены все строки бюджетной росписи, относящиеся к одной строки плана. Вы действительно хотите удалить данную бюджетную роспись?", "Удаление записи", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        var i = 0;
                        // A line without Plan_Pos_Id is deleted on its own. Otherwise every
                        // non-deleted line with the same Plan_Pos_Id is collected, the value being
                        // concatenated into the filter.
                        var qualifiersOfSelectedPlan = selectedRow.Row.IsNull("Plan_Pos_Id") ? new[] { selectedRow.Row } : _additionalDS.Tables["Order_Qualifiers_Year"].Select("Plan_Pos_Id = " + selectedRow["Plan_Pos_Id"]);
                        while (i < qualifiersOfSelectedPlan.Length)
                        {
                            var added = qualifiersOfSelectedPlan[i].RowState == DataRowState.Added;
                            qualifiersOfSelectedPlan[i].Delete();
                            if (added == false)
                                i++;
                        }
                        dgLotPlan.RefreshData();
                    }
                }
                else if (DXMessageBox.Show("Вы действительно хотите удалить данную бюджетную роспись?", "Удаление записи", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // Deleting a single line also refreshes the national-project flag and the
                    // payment calendar.
                    selectedRow.Row.Delete();
                    RefreshIsSelectedNationalProject();
                    RefreshPaymentCalendar();
                }
            }
        }

        /// <summary>
        /// Edits the budget line under the cursor through an editing copy, so cancelling the dialog
        /// leaves the row as it was. On OK the national project is derived again and the copy is
        /// checked before it replaces the row, which FillOrAddQualifier finds again by its Id.
        /// </summary>
        private void bbiEditLotPos_OnItemClick(object sender, ItemClickEventArgs e)
        {
            var selectedRow = dgLotPlan?.CurrentItem as DataRowView;
            if (selectedRow != null)
            {
                var qualifer = OrderQualifierYearRowToQualifierYear(selectedRow?.Row);
                var qualiferEdit = qualifer.CreateEditingCopy();

                var kbkEditWindow = new Wnd_QualifierYearEdit(qualiferEdit, _qualifiers, null)
                {
                    AllowEditSum = AllowEdit,
                    AllowEditYear = AllowEdit,
                    AllowEditEconomy = false,
                    AllowEditKvr = AllowEdit,
                    AllowEditKosgu = AllowEdit,
                    AllowEditCode = AllowEdit,
                    AllowEditAdditionalClassification = AllowEdit,
                    AllowEditNationalProject = AllowEdit,
                    AllowEditBudgetType = AllowEdit,
                    VisibleKosgu = SystemUUID.IsRalrolioKrai ? Visibility.Collapsed : Visibility.Visible,
                    VisibleEconomy = false,
                    VisibilityNationalProject = false,
                    VisibilityBudgetType = true,
                    Qualifiers = _qualifiers,
                    TypeBudgetList = _typeBudgetList,
                    CurrentYear = TradeYear
                };

                if (kbkEditWindow.ShowDialog() == true)
                {
                    SetNationalProjectByQualifie(qualiferEdit);
                    var checkResult = CheckQualifierBeforeReplace(qualiferEdit);
                    // CheckQualifierBeforeReplace reports success with an empty or null string.
                    // Any other text is shown as an error and the row keeps its old values.
                    if (string.IsNullOrEmpty(checkResult))
                    {
                        FillOrAddQualifier(qualiferEdit);
                    }
                    else
                    {
                        DXMessageBox.Show(this, checkResult, "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the line's national project from its qualifier code, but only when national
        /// projects are in use and the NationalProjectsTable is present.
        /// </summary>
        private void SetNationalProjectByQualifie(QualifierYear qualifierEdit)
        {
            if (UseNationalProjectInQualifiers && _additionalDS.Tables.Contains("NationalProjectsTable"))
            {
                // The code is compared in lower case, so differences in letter case do not prevent
                // a match.
                var npCode = qualifierEdit.Code?.GetNationalProjectCode()?.ToLower();
                // A null code or a code with no matching catalog entry falls back to
                // Catalogs.DefaultNationalProject, so all three fields are always overwritten.
                var npInfo = Catalogs.NationalProjects.FirstOrDefault(x => x.NationalProjectCode.ToLower() == npCode) ?? Catalogs.DefaultNationalProject;
                qualifierEdit.NationalProjectId = npInfo.NationalProjectId;
                qualifierEdit.NationalProjectName = npInfo.ProjectName;
                qualifierEdit.NationalProjectCode = npInfo.NationalProjectCode;
            }
        }

        /// <summary>
        /// After any cell edit in dgLotPlan, focus is moved off the row and back to the same
        /// handle. A change to Summ also refreshes the payment calendar.
        /// </summary>
        private void dgLotPlan_OnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            var rowHandle = e.Source.FocusedRowHandle;
            e.Source.FocusedRowHandle = -1;
            e.Source.FocusedRowHandle = rowHandle;

            if (e.Column.FieldName == "Summ")
            {
                RefreshPaymentCalendar();
            }
        }

        /// <summary>
        /// Sums Summ over the lot's non-deleted positions whose Recipient_Id equals the given
        /// customer, with null sums counted as zero. Recipient_Id must be non-null on every
        /// position of the lot, or the cast throws.
        /// </summary>
        private decimal GetOrderPosSumByCustomer(int orderLotId, int customerId)
        {
            var lotPositions = from DataRow pos in AdditionalDS.Tables["Order_Pos"].Rows where pos.RowState != DataRowState.Deleted && (int)pos["Order_Lot_Id"] == orderLotId && (int)pos["Recipient_Id"] == customerId select pos;
            return (from DataRow pos in lotPositions select pos.IsNull("Summ") ? decimal.Zero : (decimal)pos["Summ"]).Sum();
        }

        /// <summary>
        /// Sums Summ over the lot's non-deleted budget lines whose Recipient equals the given
        /// customer. Lines without a Recipient are skipped, and the result is zero when the data
        /// set or the table is absent.
        /// </summary>
        private decimal GetOrderQualifiersSumByCustomer(int orderLotId, int customerId)
        {
            var orderQualifiersYear = AdditionalDS?.Tables["Order_Qualifiers_Year"];
            if (orderQualifiersYear == null)
                return decimal.Zero;
            var qualifierPositions = from DataRow pos
                                                    in orderQualifiersYear.Rows
                                     where pos.RowState != DataRowState.Deleted && (int)pos["Order_Lot_Id"] == orderLotId &&
                                           !pos.IsNull("Recipient") && (int)pos["Recipient"] == customerId
                                     select pos;
            return (from DataRow pos in qualifierPositions select pos.IsNull("Summ") ? decimal.Zero : (decimal)pos["Summ"]).Sum();
        }

        /// <summary>
        /// Recomputes the guarantee sum for each customer guarantee of the lot as that customer's
        /// budget-line total times the guarantee percent divided by 100, rounded to two places.
        /// Example: a total of 200 000 at 2.5 percent gives 5000.00.
        /// </summary>
        private void RecalculateGuaranteeSum(int orderLotId)
        {
            var customersGuarantees = _additionalDS.OrderLotGuarantee.Where(dks => dks.Order_Lot_Id == orderLotId);
            foreach (var customerGuarantee in customersGuarantees)
            {
                var qualifierSum = GetOrderQualifiersSumByCustomer(customerGuarantee.Order_Lot_Id, customerGuarantee.CustomerId);
                // The guarantee row is reached through the OrderLotGuarantee_Guarantee relation,
                // and links without a parent row are skipped.
                var guarantee = customerGuarantee.GetParentRow("OrderLotGuarantee_Guarantee");
                if (guarantee != null)
                {
                    // A null percent counts as zero, which sets the guarantee sum to 0.
                    var guaranteePercent = !guarantee.IsNull("Percent") ? Convert.ToDecimal(guarantee["Percent"]) : decimal.Zero;
                    var rawGuaranteeSum = qualifierSum * guaranteePercent / 100;
                    var guaranteeSum = MathUtils.Round(rawGuaranteeSum, 2);
                    guarantee.SetField("Sum", guaranteeSum);
                }
            }
        }

        /// <summary>
        /// When Order_Lot_Sum is edited in the lot grid, the new value is pushed into the lot's
        /// only budget line. This happens only if the lot table has a Lot_Pos_Sum column.
        /// </summary>
        private void dgLotsView_OnCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            if (e.Column != null && e.Column.FieldName.Equals("Order_Lot_Sum"))
            {
                var dr = e.Row as DataRowView;

                if (dr != null && dr.Row.Table.Columns.Contains("Lot_Pos_Sum"))
                {
                    var lotId = dr.Row.Table.Columns.Contains("Order_Lot_id") && !dr.Row.IsNull("Order_Lot_id") ? (int)dr["Order_Lot_id"] : 0;
                    // A null value counts as zero. Any other value must be a boxed decimal for the
                    // cast to succeed.
                    var newLotSum = e.Value == null ? decimal.Zero : (decimal)e.Value;

                    if (lotId != 0 && _additionalDS.Tables.Contains("Order_Qualifiers_Year") && _additionalDS.Tables["Order_Qualifiers_Year"].Columns.Contains("Order_Lot_id") && _additionalDS.Tables["Order_Qualifiers_Year"].Rows.Count > 0)
                    {
                        // КВБ может быть только один
                        var kvblist = _additionalDS.Tables["Order_Qualifiers_Year"].Select("Order_Lot_id = " + lotId, string.Empty, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedOriginal);
                        // As when adding lines, only a lot with exactly one budget line is
                        // synchronised. With two or more lines the edit changes only the lot.
                        if (kvblist.Count() == 1)
                        {
                            foreach (var dataRow in kvblist)
                            {
                                dataRow.SetField("Summ", newLotSum);
                            }
                        }
                    }
                    AdditionalDS.Tables["Order_Lot"].UpdateExpressions();
                }
            }
        }

        /// <summary>
        /// Opens the clicked characteristic text in a read-only, always-on-top text window. The
        /// window is shown without blocking, so several can be open at once.
        /// </summary>
        private void CharacteristicCell_OnClick(object sender, MouseButtonEventArgs e)
        {
            var textBlock = sender as System.Windows.Controls.TextBlock;
            if (textBlock != null)
            {
                var wnd = new Wnd_TextEdit(true)
                {
                    SavedTextValue = textBlock.Text,
                    Topmost = true,
                    AllowEdit = false
                };
                wnd.Show();
            }
        }

        /// <summary>
        /// Reacts to a change of placement type and may cancel it. Only types under 300, types 301
        /// to 304, or an order with at most one live lot are accepted. Example: 350 with two lots
        /// is rejected and reverted, while 302 with two lots is accepted.
        /// </summary>
        private void CbCompetitionType_OnEditValueChanged(object sender, EditValueChangingEventArgs e)
        {
            // The first assignment, which has no old value, and changes made before the data is
            // loaded are let through without checks.
            if (e.OldValue == null || IsDataLoaded == false)
                return;

            int competitionType = (int)(e.NewValue ?? 0);
            if (competitionType < 300 || new[] { 301, 302, 303, 304 }.Contains(competitionType) || AdditionalDS.Tables["Order_Lot"].Select(string.Empty, string.Empty, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedOriginal).Length <= 1)
            {
                // For trading years before 2020 with existing plan rows, the change is accepted
                // only if the user agrees to clear the plan and budget data. Answering no falls
                // through to the revert at the end.
                if (TradeYear < 2020 && _additionalDS.Tables.Contains("Order_Plan") && _additionalDS.Tables["Order_Plan"].Select(string.Empty, string.Empty, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedOriginal).Length > 0)
                {
                    if (DXMessageBox.Show("При изменении типа размещения текущие данные о планировании по заявке очищены! \r\n Вы хотите продолжить?", "Планирование", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        // Строки заявки под планирование
                        if (_additionalDS.Tables.Contains("Order_Plan"))
                        {
                            // Deleting an Added row removes it from Rows at once, so the index
                            // stays put and the count shrinks. Other rows are only marked Deleted
                            // and stay in place, so the index moves on. Example: with [added A,
                            // unchanged U], A is removed, then U is marked and the loop ends.
                            var i = 0;
                            var count = _additionalDS.Tables["Order_Plan"].Rows.Count;
                            while (i < count)
                            {
                                var orderPlanRow = _additionalDS.Tables["Order_Plan"].Rows[i];
                                if (orderPlanRow.RowState != DataRowState.Added)
                                    i++;
                                else
                                    count--;
                                orderPlanRow.Delete();
                            }
                        }

                        // Строки с бюджетной росписью
                        if (_additionalDS.Tables.Contains("Order_Qualifiers_Year"))
                        {
                            var qualifiers = _additionalDS.Tables["Order_Qualifiers_Year"].Select(string.Empty, string.Empty, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedOriginal);
                            var i = 0;
                            var count = qualifiers.Length;
                            while (i < count)
                            {
                                var row = qualifiers[i];
                                if (row.RowState != DataRowState.Added)
                                    i++;
                                row.Delete();
                            }
                        }
                        // AdditionalDS is announced as changed so bindings reload after the
                        // clearing, and the new type is kept by returning here.
                        OnPropertyChanged("AdditionalDS");
                        return;
                    }
                }
                else
                {
                    // With no plan data to clear, the new type is accepted as it is.
                    return;
                }
            }
            else
            {
                DXMessageBox.Show(this, "Для выбранного вида размещения доступен только один лот!", "Добавление лота", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // Both the rejected case and a declined clearing end here, cancelling the edit and
            // putting the previous type back.
            e.IsCancel = true;
            cbCompetitionType.EditValue = e.OldValue;
        }

        /// <summary>
        /// Syncs the window with the cooperative-purchase checkbox. It relabels the customer field,
        /// clears the organizer when the box is unchecked, stores the flag and refreshes the
        /// organizer panel, placement features, the delivery calendar and the commission title.
        /// </summary>
        private void CheCooperativeCompetition_OnEditChecked(object sender, RoutedEventArgs e)
        {
            // The label reads "Организатор:" only under IsDornenor or IsValdarixRepublic, with the
            // box checked and UseOrganizerInOrder off. Every other case reads "Заказчик:".
            lCustomer.Content = Velvotra.Common.SystemUUID.IsDornenor || Velvotra.Common.SystemUUID.IsValdarixRepublic ?
                                (cheCooperativeCompetition != null && cheCooperativeCompetition.IsChecked == true && !Velvotra.Common.Parameters.Instance["UseOrganizerInOrder"]) ? "Организатор:" : "Заказчик:"
                                : "Заказчик:";

            // Если отменяем совместные закупки:
            // - проверяем, нет ли в заявке организаторов по лотам и зачищаем менюшку организатора от плохих данных
            if (cheCooperativeCompetition != null && cheCooperativeCompetition.IsChecked == false)
            {
                // The organizer is reset to null only when saved order data exists and the
                // Organizers table has rows.
                if (SavedOrderData != null && _additionalDS.Tables.Contains("Organizers") &&
                    _additionalDS.Tables["Organizers"].Rows.Count > 0)
                {
                    SavedOrderData.SetField<int?>("Organizer_Id", null);
                    OnPropertyChanged("SavedOrderData");
                }
            }
            if (cheCooperativeCompetition != null)
            {
                // Before the data is loaded, the checkbox state is not written back into
                // SavedOrderData.
                if (IsDataLoaded)
                {
                    SavedOrderData["IsCooperativeCompetiton"] = cheCooperativeCompetition.IsChecked;
                    OnPropertyChanged("OrganizerVisiblity");
                }
            }

            pnlOrganizer.Visibility = PnlOrganizerVisibility;
            Refresh_PlacementFeature_IsPermitForThatPlacingWayCode();

            // The delivery calendar is refreshed only when UseOrderDeliveryCalendar is exactly
            // true, so a null value skips it.
            if (UseOrderDeliveryCalendar == true)
            {
                RefreshDeliveryCalendar();
            }
            UpdateCommissionTypeTitle();
        }

        /// <summary>
        /// Opens the plan position behind the selected dgKBK row in a modal editor.
        /// </summary>
        private void bbiOpenWndPlanPos_OnItemClick(object sender, ItemClickEventArgs e)
        {
            var row = dgKBK.SelectedItem as DataRowView;
            if (row == null)
            {
                DXMessageBox.Show("Не выбрана строка");
                return;
            }

            // The value goes through its string form, so a DBNull or a text that does not parse
            // leaves planPosId null, and the method returns without a message.
            var planPosId = row["Plan_Pos_Id"]?.ToString()?.TryParseToInt();
            if (planPosId == null)
            {
                return;
            }

            var wnd = new wnd_PlanPosEdit(planPosId.Value, true);
            wnd.ShowDialog();
        }
    }
}
