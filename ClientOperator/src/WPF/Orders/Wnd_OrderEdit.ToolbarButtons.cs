/*
 * Handles the order window's toolbar and lot-grid events: removing signatures, checking and saving
 * the order, remarks, attached documents, history, adding and deleting lots, and filling the
 * grid's computed guarantee and OKVED columns. The handlers share SavedOrderData (the order's main
 * row), AdditionalDS (the dataset holding the Order_Lot, Order_Pos and Order_Lot_OKVED tables) and
 * the dgLots grid. The signature handlers ask the server to remove signatures, write the returned
 * count back into SavedOrderData["SignsCount"] and then call SetParameters. The lot handlers
 * change AdditionalDS rows in memory and refresh dgLots. Every refresh of the computed columns
 * also raises change notices for the two lot-sum properties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Velvotra.Client.Common.WPF.Signs;
using Velvotra.Common;
using Velvotra.Common.OrderDoc;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.ReceivingOnTypeDocuments.Factory;
using Velvotra.Common.WPF.Tools;
using Velvotra.DataSets;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Orders;
using Velvotra.Security;


namespace Velvotra.Client.Operator.WPF.Orders

{
    public partial class Wnd_OrderEdit

    {

        #region Кнопки

        private void bbiRemoveSign_OnItemClick(object sender, ItemClickEventArgs e)

        {

            if (SavedOrderData == null)

                return;



            // Either the general SignOrder right or a right tied to the current status is enough;
            // for status X the second key is "X-RemoveSign".
            if (!PermissionSet.LocalPermissions["Order", "SignOrder"] &&
                !PermissionSet.LocalPermissions["Order", $"{SavedOrderData.Order_Status}-RemoveSign"])
            {
                DXMessageBox.Show(this, "Недостаточно прав!", "Снятие подписи", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // The "not signed" check runs only when the column exists and holds a value; a missing
            // or null SignsCount still goes on to the server call.
            if (SavedOrderData.Table.Columns.Contains("SignsCount") && !SavedOrderData.IsNull("SignsCount") &&
                (int)SavedOrderData["SignsCount"] == 0)
            {
                DXMessageBox.Show(this, "Заявка еще не подписана.", "Снятие подписи", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            string Comment;

            Wnd_DeleteSignComment cw = new Wnd_DeleteSignComment { Owner = this };



            // ShowDialog returns bool?, so a closed or cancelled dialog (false or null) takes the
            // else branch and gets the same "no reason" error as an empty comment.
            if (cw.ShowDialog() == true)

            {

                if (cw.CommentLength == 0)

                {

                    DXMessageBox.Show("Не заполнена причина снятия подписи!", "Снятие подписи", MessageBoxButton.OK, MessageBoxImage.Error);

                    return;

                }



                Comment = cw.Comment;

            }

            else

            {

                DXMessageBox.Show(this, "Не заполнена причина снятия подписи!", "Снятие подписи", MessageBoxButton.OK, MessageBoxImage.Error);

                return;

            }



            // A null result means the server refused. Any other value is the order's remaining
            // signature count.
            int? int_res = ServerProxyCommon.Instance.DeleteOrderSign(SavedOrderData.Order_Id, Comment);



            if (int_res != null)

            {

                DXMessageBox.Show(this, "Подпись с заявки снята.", "Снятие подписи", MessageBoxButton.OK, MessageBoxImage.Information);

                // The new count is stored before SetParameters runs, so anything SetParameters
                // reads from the order row sees it.
                SavedOrderData["SignsCount"] = int_res;

                SetParameters();

            }

            else

                DXMessageBox.Show(this, "Снятие подписи с заявки завершилось неудачей. Снять подпись может только пользователь, подписавший заявку.", "Снятие подписи", MessageBoxButton.OK, MessageBoxImage.Error);

        }



        private void bbiRemoveAllSign_OnItemClick(object sender, ItemClickEventArgs e)

        {

            if (this.SavedOrderData == null) return;



            // Needs only DeleteAllSignOrder. Unlike single removal, there is no fallback right
            // based on the order status.
            if (!PermissionSet.LocalPermissions["Order", "DeleteAllSignOrder"])

            {

                DXMessageBox.Show(this, "Недостаточно прав!", "Снятие подписи", MessageBoxButton.OK, MessageBoxImage.Error);

                return;

            }



            if (SavedOrderData.Table.Columns.Contains("SignsCount") && !SavedOrderData.IsNull("SignsCount") &&

                (int)SavedOrderData["SignsCount"] == 0)

            {

                DXMessageBox.Show(this, "Заявка еще не подписана.", "Снятие подписи", MessageBoxButton.OK, MessageBoxImage.Error);

                return;

            }



            string sComment = String.Empty;



            Wnd_DeleteSignComment cw = new Wnd_DeleteSignComment { Owner = this };



            // A cancelled dialog returns without a message here, unlike single removal, which
            // reports a missing reason.
            if (cw.ShowDialog() ?? false)

            {

                sComment = cw.Comment;

            }

            else

            {

                return;

            }



            // Empty text is checked with IsNullOrEmpty on the comment, where single removal checks
            // CommentLength.
            if (!string.IsNullOrEmpty(sComment))

            {

                int? int_res = ServerProxyCommon.Instance.DeleteAllOrderSign(SavedOrderData.Order_Id, sComment);



                if (int_res != null)

                {

                    DXMessageBox.Show(this, "Подписи с заявки сняты.", "Снятие подписи", MessageBoxButton.OK, MessageBoxImage.Information);

                    SavedOrderData["SignsCount"] = int_res;

                    SetParameters();

                }

                else

                    DXMessageBox.Show(this, "Снятие подписей с заявок завершилось неудачей.", "Снятие подписи", MessageBoxButton.OK, MessageBoxImage.Error);

            }

            else

            {

                DXMessageBox.Show(this, "Не заполнена причина снятия подписей!", "Снятие подписи", MessageBoxButton.OK, MessageBoxImage.Error);

                return;

            }

        }

        


        private void bbiCheckOrder_OnItemClick(object sender, ItemClickEventArgs e)
        {
            var criticalErrorsOnly = false;
            // criticalErrorsOnly is false, so the server reports every finding, not just blocking
            // ones. The check uses OrderId, not SavedOrderData, so it also runs when no order row
            // is loaded.
            var checkResult = ServerProxyCommon.Instance.CheckOrderBeforeSend(this.OrderId, string.Empty, false, criticalErrorsOnly);
            GeneralMethods.ShowCheckResults(this, checkResult, "Строка заполнена без ошибок.", "Проверка");
        }

        private void bbiSaveOrder_OnItemClick(object sender, ItemClickEventArgs e)

        {

            // A null result from CheckAndSetSMP stops the save before any other check.
            if (CheckAndSetSMP() == null)

                return;

            // в заявку под жизненный цикл не внесены данные

            if ((bool)SavedOrderData["ContractLifeCycle"] && _additionalDS.Tables["ContractLifeCycleCases"].Rows.Count == 0)

            {

                // An order marked for the contract life cycle needs at least one row in
                // ContractLifeCycleCases before it can be saved.
                DXMessageBox.Show(this, "Укажите определения жизненного цикла", "Сохранение", MessageBoxButton.OK, MessageBoxImage.Error);

                return;

            }

            SaveChanges();

        }

        private void bbiViewNotes_OnItemClick(object sender, ItemClickEventArgs e)

        {

            if (!PermissionSet.LocalPermissions["Order", "ViewRemarks"])

            {

                DXMessageBox.Show("Недостаточно прав!", "Замечания по заявке", MessageBoxButton.OK, MessageBoxImage.Error);

                return;

            }

            // The remarks form gets the sum of the first lot only, so the order needs at least one
            // lot row.
            var table = dgLots.ItemsSource as DataTable;

            if (table == null || table.Rows.Count == 0)

            {

                DXMessageBox.Show("У заявки отсутствуют лоты");

                return;

            }

            // A missing sum is replaced with 0 in the dataset row itself, not just in the value
            // passed on, so Convert.ToDecimal never gets DBNull.
            if (table.Rows[0]["Order_Lot_Sum"] == DBNull.Value)

                table.Rows[0]["Order_Lot_Sum"] = 0;



            // The form is modal and is disposed when it closes. GoToOrderField is handed over so
            // the form can point back to fields of this window.
            using (var form = new OrderRemarksForm(SavedOrderData.Order_Id, SavedOrderData.Order_Status.Trim(), _orderStatusMap,

                                        Convert.ToDecimal(table.Rows[0]["Order_Lot_Sum"]), Constants.EntityType.Contract)

            {

                GoToOrderField = GoToOrderField})

            {

                form.ShowDialog();

            }

        }

        private void bbiAddNote_OnItemClick(object sender, ItemClickEventArgs e)

        {

            if (SavedOrderData == null)

                return;



            if (!PermissionSet.LocalPermissions["Order", "AddRemark"])

            {

                DXMessageBox.Show("Недостаточно прав!", "Замечание по заявке", MessageBoxButton.OK, MessageBoxImage.Error);

                return;

            }

            var table = dgLots.ItemsSource as DataTable;

            if (table == null || table.Rows.Count == 0)

            {

                DXMessageBox.Show("У заявки отсутствуют лоты");

                return;

            }

            var orderRemark = new OrderRemark(SavedOrderData.Order_Id, SavedOrderData.Order_Status.Trim());

            // Remark types are fetched from the server each time a note is added.
            var orderRemarksTypes = new List<OrderRemarksType>(ServerProxyCommon.Instance.GetOrderRemarksTypes());

            if (table.Rows[0]["Order_Lot_Sum"] == DBNull.Value)

                table.Rows[0]["Order_Lot_Sum"] = 0;



            // The editor opens modelessly with Show, so this handler returns while the editor
            // stays open.
            EditOrderRemark editOrderRemarks = new EditOrderRemark(orderRemark, _orderStatusMap, orderRemarksTypes, Convert.ToDecimal(table.Rows[0]["Order_Lot_Sum"]), Constants.EntityType.Contract);

            editOrderRemarks.Show();

        }



        private void bbiAdditionalDocs_OnItemClick(object sender, ItemClickEventArgs e)

        {

            // Documents are attached by order id, which a new, unsaved order doesn't have yet.
            if (_isNewOrder) //Если заявка еще не создана, то нельзя добавлять к ней документацию

            {

                DXMessageBox.Show("Вы должны сохранить заявку перед прикреплением к ней документации!");

                return;

            }

            // The manager is read-only when editing is not allowed (!AllowEdit). The form is modal
            // and disposed after it closes.
            using (var form = new OrderDocList(new OrderDocumentsManager(this.OrderId, !AllowEdit, SavedOrderData.Order_Status, SavedOrderData.Competition_Type, false)))
                form.ShowDialog();

        }

        private void bbiDownloadOnTypeDocs_OnItemClick(object sender, ItemClickEventArgs e)
        {
            ReceivingOnTypeDocumentsFactoryWnd.ShowDesignerFromOrder(OrderId, this);
        }



        private void bbiHistory_OnItemClick(object sender, ItemClickEventArgs e)

        {

            var webJournalHistory = ServerProxyCommon.Instance.GetWebDocJournalRootData("Order", OrderId);



            // A null journal shows nothing and gives no message.
            if (webJournalHistory != null)

            {

                var historyWnd = new Wnd_History(this, webJournalHistory) { ShowData = true };



                historyWnd.ShowDialog();

            }

        }

        private void bbiAddLot_OnItemClick(object sender, ItemClickEventArgs e)

        {

            // A combo box with no value counts as type 0, which is below 300 and so has no lot
            // limit.
            int competitionType = (int?)cbCompetitionType.EditValue ?? 0;       // Определяем вид размещения



            // Types of 300 and above allow only one lot, except 301 to 304. For example, 305 with
            // one lot already present is blocked, while 302 or 250 can add more.
            if (competitionType >= 300 && !(new[] { 301, 302, 303, 304 }).Contains(competitionType))

            {

                // These row-state flags count unchanged, added and modified rows but not deleted
                // ones, so a lot deleted in this session does not block adding a new one.
                if (AdditionalDS.Tables["Order_Lot"].Select(string.Empty, string.Empty, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.ModifiedOriginal).Length != 0)

                {

                    DXMessageBox.Show(this, "Для выбранного вида размещения доступен только один лот!", "Добавление лота", MessageBoxButton.OK, MessageBoxImage.Error);

                    return;

                }



            }



            // The 0 added to the list keeps Max from throwing on an empty table. With lots
            // numbered 1 and 3 the new lot gets 4; with no lots it gets 1. Deleted and detached
            // rows are skipped because their values can't be read normally.
            int maxLocNum = (AdditionalDS.Tables["Order_Lot"].Rows.Cast<DataRow>()

                .Where(dr => dr.RowState != DataRowState.Deleted && dr.RowState != DataRowState.Detached)

                .Select(dr => (int)dr["Order_Lot_Numer"]))

                .Concat(new[] { 0 }).Max();            // Определяем максимальный порядковый номер лота



            AdditionalDS.Order_Lot.AddOrder_LotRow((SavedOrderData), string.Empty, maxLocNum + 1, 0, false, 0, false);        //Добавляем новый лот



            // The grid is refreshed so the new row appears.
            dgLots.RefreshData();        // Обновляем таблицу лотов

        }



        private void bbiDeleteLot_OnItemClick(object sender, ItemClickEventArgs e)

        {

            // The confirmation is asked before the selection is checked, so it appears even when
            // no lot is selected.
            if (DXMessageBox.Show(this, @"Вы действительно хотите удалить лот и все позиции внутри него?", "Удаление лота", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)

                return;



            if (dgLots.SelectedItem is DataRowView dgLotsSelectedItem)

            {

                int locId = (int)dgLotsSelectedItem["Order_Lot_Id"];



                // The filter matches any position in the lot whose Lot_Numer is not null. The lot
                // can be deleted only when no such position exists.
                if (AdditionalDS.Order_Pos.Select(String.Format("Order_Lot_Id = {0} AND (Lot_Numer IS NOT NULL OR Lot_Numer <= 0)", locId)).Length == 0)

                {

                    // Positions are deleted first, then the lot. Delete only marks rows that were
                    // already saved, and removes rows added in this session.
                    foreach (DataRow dr in AdditionalDS.Order_Pos.Select("Order_Lot_Id = " + locId))    // Удаляем позиции внутри лота

                        dr.Delete();



                    dgLotsSelectedItem.Delete();        // Удаляем лот

                    return;

                }



                DXMessageBox.Show(this, "Выбранный лот не может быть удалён! В нём содержатся позиции, использованые в торгах.", "Ошибка удаления лота", MessageBoxButton.OK, MessageBoxImage.Error);

            }

        }



        #endregion



        public decimal? Order_Lot_Sum
        {
            get
            {
                // Returns null when the dataset or the table is missing, when there are no lots,
                // or when the first lot's sum is DBNull, because "as decimal?" turns DBNull into
                // null. Only the first lot is read.
                return AdditionalDS?.Tables["Order_Lot"]?.Rows.Cast<DataRow>().FirstOrDefault()?["Order_Lot_Sum"] as decimal?;
            }
        }

        public decimal? Lot_Pos_Sum
        {

            get
            {
                var lotTable = AdditionalDS?.Tables["Order_Lot"];

                var firstRow = lotTable?.Rows.Cast<DataRow>().FirstOrDefault();

                // The column is checked first because reading a column that doesn't exist throws.
                // Without it, or without rows, the result is null.
                return lotTable?.Columns.Contains("Lot_Pos_Sum") == true ? firstRow?["Lot_Pos_Sum"] as decimal? : null;
            }

        }



        #region Отображение кодов ОКВЭД



        private void dgLots_OnCustomUnboundColumnData(object sender, GridColumnDataEventArgs e)

        {

            // The grid calls this for every computed cell, so the two sum properties and the
            // commission title are refreshed each time before the column is filled.
            OnPropertyChanged(nameof(Order_Lot_Sum));
            OnPropertyChanged(nameof(Lot_Pos_Sum));

            UpdateCommissionTypeTitle();



            // The field name decides what goes in the cell. Only reads (IsGetData) are handled, so
            // edits to these cells are ignored.
            if (e.Column.FieldName.Equals("OfferGuaranteeSum"))

            {

                if (e.IsGetData)

                {

                    // The list index is turned into the grid's row view. The lot id then picks the
                    // guarantee data for that lot.
                    if (dgLots.GetRowByListIndex(e.ListSourceRowIndex) is DataRowView row && AdditionalDS != null)

                    {

                        var orderLotId = (int)row["Order_Lot_Id"];



                        e.Value = GetGuaranteeText(GuaranteeTypes.Offer, orderLotId);

                    }

                }

            }

            else if (e.Column.FieldName.Equals("ContractGuaranteeSum"))

            {

                if (e.IsGetData)

                {

                    if (dgLots.GetRowByListIndex(e.ListSourceRowIndex) is DataRowView row && AdditionalDS != null)

                    {

                        var orderLotId = (int)row["Order_Lot_Id"];



                        e.Value = GetGuaranteeText(GuaranteeTypes.Contract, orderLotId);

                    }

                }

            }

            else if (e.Column.FieldName.Equals("WarrantyGuaranteeSum"))

            {

                if (e.IsGetData)

                {

                    if (dgLots.GetRowByListIndex(e.ListSourceRowIndex) is DataRowView row && AdditionalDS != null)

                    {

                        var orderLotId = (int)row["Order_Lot_Id"];

                        e.Value = GetGuaranteeText(GuaranteeTypes.Warranty, orderLotId);

                    }

                }

            }

            else if (e.Column.FieldName.Equals("PrepaymentSum"))

            {

                if (e.IsGetData)

                {

                    if (dgLots.GetRowByListIndex(e.ListSourceRowIndex) is DataRowView row)

                    {

                        var orderLotId = (int)row["Order_Lot_Id"];



                        e.Value = GetGuaranteeText(GuaranteeTypes.Prepayment, orderLotId);

                    }

                }

            }

            else if (e.Column.FieldName.Equals("PlanOkvedCode"))

            {

                if (e.IsGetData)

                {

                    if (dgLots.GetRowByListIndex(e.ListSourceRowIndex) is DataRowView row && AdditionalDS != null)

                    {

                        var orderLotId = (int)row["Order_Lot_Id"];



                        // Fills the OKVED column with the lot's comma-joined codes; see
                        // GetOkvedCodes for the empty and error cases.
                        e.Value = GetOkvedCodes(orderLotId);

                    }

                }

            }

        }



        private void OkvedCode_OnClick(object sender, MouseButtonEventArgs e)

        {

            // Only clicks on a grid cell count. The lot shown is the selected grid row, not the
            // row under the cell that was clicked.
            if (!(sender is GridCellContentPresenter)) return;



            if (!(dgLots.SelectedItem is DataRowView row)) return;



            if (!AdditionalDS.Tables.Contains("Order_Lot_OKVED")) return;



            var selectedId = (int)row["Order_Lot_Id"];



            // A view with RowFilter limits the dictionary window to the codes of this lot; for lot
            // 5 the filter is "Order_Lot_Id in (5)".
            var dv = AdditionalDS.Tables["Order_Lot_OKVED"].AsDataView();

            dv.RowFilter = $"Order_Lot_Id in ({selectedId})";



            var wnd = new Wnd_Dictionary

            {

                KeyText = "Code",

                KeyTitle = "Код",



                ValueText = "Node_Name",

                ValueTitle = "Наименование",



                Title = $"{Title}. Коды ОКВЭД",

                ItemsSourceCollections = dv

            };



            wnd.ShowDialog();

        }

        private string GetOkvedCodes(int orderLotId)
        {

            // Rows.Find looks the lot up by the Order_Lot primary key. A lot that isn't found, or
            // a missing OKVED table, shows the text "error" in the cell.
            if (AdditionalDS.Tables["Order_Lot"].Rows.Find(orderLotId) == null)
                return "error";

            if (!AdditionalDS.Tables.Contains("Order_Lot_OKVED"))
                return "error";

            var records = AdditionalDS.Tables["Order_Lot_OKVED"].Select($"Order_Lot_Id = {orderLotId}")
                .Where(dr => dr.RowState != DataRowState.Deleted).ToArray();

            // A lot with no codes returns null, so the cell stays empty.
            if (records.Length == 0)
                return null;

            // The first code replaces the empty start value, and each later code is added after a
            // comma. Codes A and B give "A, B".
            return records.Aggregate(string.Empty, (current, dr) => current == string.Empty ? dr["Code"].ToString() : $"{current}, {dr["Code"]}");

        }



        #endregion



        #region Гарантийное обеспечение

        /// <summary>
        /// Выбор обеспечения для всех лотов.
        /// </summary>
        private void GuaranteeSum_OnClick(object sender, MouseButtonEventArgs e)

        {

            // The column's Tag holds the guarantee type that is applied to every lot; a null Tag
            // converts to 0.
            if (sender is GridCellContentPresenter grid)

                SetAllGuarantee(Convert.ToInt32(grid.Column.Tag));



            var index = dgLotsView.FocusedRowHandle;

            // Moving focus away to -1 and back to the same row makes anything that reacts to a
            // focus change run again for that row.
            dgLotsView.FocusedRowHandle = -1;

            dgLotsView.FocusedRowHandle = index;



            // RefreshData makes the grid ask again for the computed guarantee columns, so they
            // show the values SetAllGuarantee set.
            dgLots.RefreshData();

        }

        #endregion

    }

}
