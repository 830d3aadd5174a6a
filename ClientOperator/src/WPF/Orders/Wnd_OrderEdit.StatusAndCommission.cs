/*
 * Handlers for an order edit window: saving and restoring the positions grid layout, sizing that
 * grid, copying grid values to the clipboard, switching review view, changing order status,
 * opening approval and commission windows, editing commission members and setting flags on
 * positions. Grid layouts are stored under the key "OrderPos" plus the authorized agency id, or -1
 * when there is none. The view-switch and status-change handlers share one flow: pending edits in
 * _additionalDS may first be saved, in a background worker, and the handler then refreshes with
 * the order id that comes back. IsDataLoaded is set to false when such an action starts, and is
 * set back to true on any branch that cancels it. Commission windows take a commission type from
 * GetCommissionType, which works it out from lot sums, cooperative orders and order attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using static Velvotra.Common.Constants;
using Velvotra.Common.Order;
using Velvotra.Common.WPF.Commission;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Order;
using Velvotra.Common.WPF.Tools;
using Velvotra.DataSets;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Security;


namespace Velvotra.Client.Operator.WPF.Orders
{
    /// <summary>
    /// Логика взаимодействия для Wnd_OrderEdit.xaml
    /// </summary>
    public partial class Wnd_OrderEdit : INotifyPropertyChanged
    {
        /// <summary>
        /// Настройки грида
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSaveGridParams_Click(object sender, RoutedEventArgs e)
        {
            // Acts only when the sender is a Button whose Tag holds the TableView; the grid to
            // save is that view's Parent.
            if (sender is Button)
            {
                Button c_btn = sender as Button;
                if (c_btn.Tag is TableView)
                {
                    // Uses the same key and agency id as the two load handlers below, so a saved
                    // layout comes back for the same agency.
                    Velvotra.Common.WPF.Tools.Utils.SaveGridParams((c_btn.Tag as TableView).Parent as GridControl, "OrderPos", (AuthorizedAgencyId == null ? -1 : Convert.ToInt32(AuthorizedAgencyId)));
                }
            }
        }

        private void btnLoadGridParams_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                Button c_btn = sender as Button;
                if (c_btn.Tag is TableView)
                {
                    GridControl gridControl = (c_btn.Tag as TableView).Parent as GridControl;
                    // Restores the layout stored under the same "OrderPos" key and agency id that
                    // btnSaveGridParams_Click writes.
                    Velvotra.Common.WPF.Tools.Utils.LoadGridParams(gridControl, "OrderPos", (AuthorizedAgencyId == null ? -1 : Convert.ToInt32(AuthorizedAgencyId)));
                    if (gridControl != null)
                    {
                        // Reloads the grid's data after the layout has been applied, when the
                        // view's parent is a GridControl.
                        gridControl.RefreshData();
                    }
                }
            }
        }

        private void DetailOrderPos_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Restores the saved layout as soon as the positions grid loads, using the same key as
            // the save button.
            Velvotra.Common.WPF.Tools.Utils.LoadGridParams(sender as GridControl, "OrderPos", (AuthorizedAgencyId == null ? -1 : Convert.ToInt32(AuthorizedAgencyId)));
        }

        private void dgLotsView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Only a change of height gives the positions grid a new height; a change of width is
            // ignored.
            if (e.HeightChanged == true)
            {
                const double dHeight = 140;
                // The lots grid is counted as 30 per visible row plus 140. Example: 10 rows give
                // 440; a new height of 900 leaves 460 for positions, while a new height of 500
                // leaves 60, which is below the 140 floor, so 140 is used.
                var height = dgLots.VisibleRowCount*30 + dHeight;
                var newHeight = e.NewSize.Height;
                PositionsGridHeight = ((newHeight - height) > dHeight) ? (newHeight - height) : dHeight;
                // Raises the change notification so that bindings on PositionsGridHeight pick up
                // the new value.
                OnPropertyChanged("PositionsGridHeight");
            }
        }

        private void miCopyCellValue_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var menuItem = sender as MenuItem;
                if (menuItem != null)
                {
                    var contextMenu = menuItem.Parent as ContextMenu;
                    if (contextMenu != null)
                    {
                        // PlacementTarget is the control the context menu was opened on. When that
                        // is not a GridControl, gridControl is null, the following call throws,
                        // and the empty catch leaves the clipboard as it was.
                        var gridControl = contextMenu.PlacementTarget as GridControl;
                        // Builds one line from the focused row: code, name, unit, quantity, max
                        // price and sum, separated by single spaces. A null cell value formats as
                        // empty text.
                        var val =
                            String.Format("{0} {1} {2} {3} {4} {5}",
                                gridControl.GetFocusedRowCellValue(gridControl.Columns["Name_Code"]),
                                gridControl.GetFocusedRowCellValue(gridControl.Columns["Name_Pos"]),
                                gridControl.GetFocusedRowCellValue(gridControl.Columns["MeasureUnits"]),
                                gridControl.GetFocusedRowCellValue(gridControl.Columns["Quantity"]),
                                gridControl.GetFocusedRowCellValue(gridControl.Columns["MaxPrice"]),
                                gridControl.GetFocusedRowCellValue(gridControl.Columns["Summ"]));
                        Clipboard.SetText(val);
                    }
                }
            }
            catch { }
        }

        private void miCopyFocusedCellValue_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var menuItem = sender as MenuItem;
                if (menuItem != null)
                {
                    var contextMenu = menuItem.Parent as ContextMenu;
                    if (contextMenu != null)
                    {
                        var gridControl = contextMenu.PlacementTarget as GridControl;
                        // Copies only the focused cell's value; string.Format turns a null value
                        // into empty text.
                        var val = string.Format("{0}", gridControl.GetFocusedValue());
                        Clipboard.SetText(val);
                    }
                }
            }
            catch { }
        }

        #region Действия

        #region Завки уполномоченных организаций

        /// <summary>
        /// Переключение режима просмотра заявки уполномоченных организаций
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbiSetOrderView_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // IsDataLoaded works as a go flag here. It stays false when the view should switch and
            // is set to true when the user cancels or the pre-save check fails.
            IsDataLoaded = false;
            bool toSave = false;
            // GetChanges returns null when _additionalDS has no pending edits, and then the switch
            // happens at once with no prompt.
            var changes = _additionalDS.GetChanges();
            if (AllowEdit && changes != null)
            {
                // A new, unsaved order (negative OrderId) with edits is saved without asking,
                // because the server call needs a real order id.
                if (OrderId < 0)
                {
                    toSave = true;
                }
                else
                {
                    MessageBoxResult result = DXMessageBox.Show("В данные были внесены изменения. Хотите сохранить изменения?", "Редактирование заявки",
                        MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

                    // Cancel stops the action. No leaves toSave false, so the view switches while
                    // the edits stay pending in the dataset.
                    if (result == MessageBoxResult.Cancel)
                        IsDataLoaded = true;
                    if (result == MessageBoxResult.Yes)
                    {
                        PrepareForSaving();

                        toSave = CheckOrderBeforeSave();
                        // When CheckOrderBeforeSave fails, toSave is false and IsDataLoaded
                        // becomes true, so nothing below runs.
                        IsDataLoaded = !toSave;
                    }
                }
            }

            if (!IsDataLoaded)
            {
                // Saving and the server call run in the background; on completion the window is
                // reloaded with the order id returned by ChangeOrderUserView.
                if (toSave)
                    _backgroundWorker.UseBackgroundWorker((o, args) =>
                    {
                        args.Result = ChangeOrderUserView(changes);
                    }, (o, args) =>
                    {
                       RefreshOrderData(args.Result as int?);
                    });
                else
                {
                    // With nothing to save, the switch runs on the UI thread and the window is
                    // marked as loaded again right away.
                    ChangeOrderUserView(null);
                    IsDataLoaded = true;
                }

              
            }
        }

        /// <summary>
        /// When changes are passed, the order is saved first and the id returned by the server is
        /// used, which matters for a new order. Otherwise the current OrderId is used. The local
        /// IsOrderReview flag is flipped only after the server call returns.
        /// </summary>
        private int? ChangeOrderUserView(DataSet changes)
        {
            int orderId = changes == null
                ? OrderId
                : UpdateOrder(changes, _orderData.Data);

            ServerProxyCommon.Instance.ChangeOrderUserView(new[]{orderId});

            IsOrderReview = !IsOrderReview;
            return orderId;
        }
        #endregion

        #region Изменение статуса заявки

        /// <summary>
        /// Same prompt flow as the view switch, except that PrepareForSaving runs whenever editing
        /// is allowed and the background step always runs, even when nothing is saved.
        /// </summary>
        private void bbiChangeStatus_OnItemClick(object sender, ItemClickEventArgs e)
        {
            IsDataLoaded = false;
            bool toSave = false;
            var changes = _additionalDS.GetChanges();
            if (AllowEdit)
            {
                PrepareForSaving();
                if (changes != null)
                {
                    if (OrderId < 0)
                    {
                        toSave = true;
                    }
                    else
                    {
                        MessageBoxResult result = DXMessageBox.Show("В данные были внесены изменения. Хотите сохранить изменения?", "Редактирование заявки",
                            MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

                        if (result == MessageBoxResult.Cancel)
                            IsDataLoaded = true;
                        if (result == MessageBoxResult.Yes)
                        {
                            PrepareForSaving();

                            toSave = CheckOrderBeforeSave();
                            IsDataLoaded = !toSave;
                        }
                    }
                }
            }

            if (IsDataLoaded == false)
            {
                _backgroundWorker.UseBackgroundWorker((o, args) =>
                {
                    // The saved order's id, or the current OrderId, becomes the result; the
                    // completion step reads it back as int?.
                    args.Result = toSave
                    ? UpdateOrder(changes, _orderData.Data)
                    : OrderId;
                }, (o, args) =>
                {
                    // Runs after the background work: it shows the status dialog, then reloads the
                    // order.
                    ChangeStatusAndRefreshOrderData(args.Result as int?);
                });
            }
        }

        private int UpdateOrder(DataSet changes, OrderData orderData)
        {
            // The substantiation document is saved before the order update; the order id the
            // server returns is passed back to the caller.
            SaveSubstantiationDoc(orderData);
            return ServerProxyCommon.Instance.UpdateOrder(changes, orderData);
        }

        private void ChangeStatusAndRefreshOrderData(int? orderId)
        {
            // A missing id means nothing to change, so the window is not refreshed either.
            if (orderId.HasValue)
            {
                ChangeStatusForCurrentOrder(orderId.Value);
                RefreshOrderData(orderId);
            }
        }
        /// <summary>
        /// Изменение статуса заявки
        /// </summary>
        /// <param name="orderId"></param>
        private void ChangeStatusForCurrentOrder(int orderId)
        {
            // A negative id means the order was never saved, so no status dialog is shown.
            if (orderId < 0)
            {
                return;
            }

            // The competition type's enum name forms the key "OrderOn" + name that is passed to
            // the status dialog.
            var competitionName = Enum.GetName(typeof (CompetitionType), CompetitionValue);

            // Offers each status from the Order_Status table as a text/code pair, leaving out
            // DELETED and RECALLFORREVISION so they can't be chosen here.
            List<MyItems> statusList = _additionalDS.Tables["Order_Status"].Rows.Cast<DataRow>().Select(
                dataRow =>
                    new MyItems(dataRow["Order_Status_Text"].ToString(),
                        dataRow["Order_Status"].ToString())).Where( x=>!(new [] { "DELETED", "RECALLFORREVISION" }).Contains( x.Value) ).ToList();
            var status = ChangeCompeitionStatusDialog.ChangeStatus(
                null,
                "OrderOn" + competitionName,
                SavedOrderData.Order_Status.Trim(),
                statusList,
                "Смена статуса заявки");
            // A null status means the dialog was cancelled. The chosen status must also pass
            // UCOrders.CheckOrderBeforeSendOrAccept before anything is sent to the server.
            if (status != null && UCOrders.CheckOrderBeforeSendOrAccept(this, new[] { orderId }, status))
            {
                string errorMessage;
                string reason = string.Empty;
                // The Order_Status rows for the chosen code supply per-status settings below:
                // whether a comment is required, and a default reason.
                var select = _additionalDS.Tables["Order_Status"].Select(string.Format("Order_Status = '{0}'", status));
                switch (status)
                {
                    // Acceptance goes through AcceptOrders instead of ChangeOrderStatus; any
                    // returned error text is shown, and the method returns either way.
                    case "ACCEPTED":
                        errorMessage = ClientUtils.AcceptOrders(new[] { orderId });
                        if (string.IsNullOrEmpty(errorMessage) == false)
                        {
                            DXMessageBox.Show(errorMessage, "Ошибка принятия заявки", MessageBoxButton.OK,
                                MessageBoxImage.Error);
                        }
                        return;
                    case "REJECTED":
                        reason = string.Empty;
                        // A rejection comment is asked for only when the status row's
                        // CommentToChangeStatus is true; otherwise the reason stays empty.
                        if ((bool)select[0]["CommentToChangeStatus"] == true)
                        {
                            var wnd = new RejectOrderForm(string.Empty, string.Empty, false);
                            // The comment is prefilled with a fixed text when the saved status is
                            // OnConfirmByInterdepartamental; otherwise it uses
                            // DefaultRejectReason, if that column exists and is not blank.
                            if (SavedOrderData.Order_Status.Trim().Equals("OnConfirmByInterdepartamental"))
                            {
                                wnd.Comment = "по замечаниям МРГ";
                            }
                            else
                            {
                                if (select[0].Table.Columns.Contains("DefaultRejectReason") && !string.IsNullOrWhiteSpace(select[0]["DefaultRejectReason"].ToString()))
                                    wnd.Comment = select[0]["DefaultRejectReason"].ToString();
                            }
                            // Closing the form without OK, or confirming a blank comment, stops
                            // the rejection before any server call.
                            if (wnd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                if (wnd.Comment.Trim().Length == 0)
                                {
                                    DXMessageBox.Show("Не заполнена причина отклонения!", "Отклонение заявки",
                                        MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }
                                reason = wnd.Comment;
                            }
                            else
                                return;
                        }
                        // One order id and one reason are sent as parallel arrays; the reason is
                        // empty when no comment was required.
                        errorMessage = ClientUtils.ChangeOrderStatus(new[] { orderId }, "REJECTED", new[] { reason }, null, false);
                        if (string.IsNullOrEmpty(errorMessage) == false)
                        {
                            DXMessageBox.Show(errorMessage, "Отклонение заявки", MessageBoxButton.OK,
                                MessageBoxImage.Error);
                        }
                        return;
                    case "SENT":
                        // Sending needs an explicit Yes; the reason passed along stays empty for
                        // this status.
                        if (DXMessageBox.Show(@"Вы уверены, что хотите отправить заявку?", @"Отправка заявки",
                                MessageBoxButton.YesNo) == MessageBoxResult.No)
                            return;
                        errorMessage = ClientUtils.ChangeOrderStatus(new[] { orderId }, status, new[] { reason }, null, false);
                        if (string.IsNullOrEmpty(errorMessage) == false)
                        {
                            DXMessageBox.Show(this, errorMessage, @"Отправка заявки", MessageBoxButton.OK,
                                MessageBoxImage.Error);
                            return;
                        }
                        // Only a successful send shows a confirmation; an error returns before it.
                        DXMessageBox.Show(this, @"Заявка отправлена.", @"Отправка заявки", MessageBoxButton.OK,
                            MessageBoxImage.Information);
                       
                        return;
                    default:
                       reason = string.Empty;
                        // Other statuses ask for a comment only when CommentToChangeStatus is
                        // non-null and true; DefaultRejectReason, when present and not blank,
                        // prefills it.
                        if (!select[0].IsNull("CommentToChangeStatus") && (bool)select[0]["CommentToChangeStatus"] == true)
                        {
                            var outerWnd = new RejectOrderForm(string.Empty, string.Empty, false);
                            if (select[0].Table.Columns.Contains("DefaultRejectReason") && !string.IsNullOrWhiteSpace(select[0]["DefaultRejectReason"].ToString()))
                                outerWnd.Comment = select[0]["DefaultRejectReason"].ToString();
                            if (outerWnd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                if (outerWnd.Comment.Trim().Length == 0)
                                {
                                    DXMessageBox.Show("Не заполнена причина изменения статуса", "Отклонение заявки", MessageBoxButton.OK, MessageBoxImage.Error);
                                    return;
                                }
                                reason = outerWnd.Comment;
                            }
                            else
                                return;
                        }
                        errorMessage = ClientUtils.ChangeOrderStatus(new[] { orderId }, status, new[] { reason }, null, false);
                        if (string.IsNullOrEmpty(errorMessage) == false)
                        {
                            DXMessageBox.Show(errorMessage, "Изменение статуса заявки", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                        // Ends the switch; the caller, ChangeStatusAndRefreshOrderData, reloads
                        // the order afterwards.
                        break;
                }
            }
        }
        #endregion

        #region Согласование заявки

        /// <summary>
        /// Список согласования заявки
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbiApprovedList_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // An unsaved order only gets a notice; the button the user picks is ignored and no
            // window opens.
            if (OrderId < 0)
            {
                DXMessageBox.Show(
                    "В данные были внесены изменения. \r\nДля формирования списка согласований заявку необходимо сохранить", "Редактирование заявки",
                    MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            }
            else
            {
                // The approvals window gets the saved customer and status; the customer text is
                // null when no Customer is set.
                var wnd = new Wnd_OrderApprovals(OrderId, this.SavedOrderData.Cust_Id, Customer == null ? null : Customer.ToString(), this.SavedOrderData.Order_Status.Trim()) { Owner = this };
                var result = wnd.ShowDialog();
                if (result == true)
                {
                    // An empty approvals list clears ApprovalCustId to DBNull. Either write is a
                    // pending change in _additionalDS, saved with the order later.
                    if (string.IsNullOrEmpty(wnd.OrderApprovalsList))
                    {
                        this._additionalDS.Order[0].SetField("ApprovalCustId", DBNull.Value);
                    }
                    else
                    {
                        this._additionalDS.Order[0].SetField("ApprovalCustId", wnd.OrderApprovalsList);
                    }
                }
                // Checked whatever the dialog result was, so a status changed inside the approvals
                // window still reloads this order.
                if (wnd.IsStatusChanged)
                {
                    RefreshOrderData(OrderId);
                }
            }
        }

        #region Согласование

        private void bbiApproved_OnItemClick(object sender, ItemClickEventArgs e)
        {
            if (OrderId < 0)
            {
                DXMessageBox.Show(
                    "В данные были внесены изменения. \r\nДля формирования списка согласований заявку необходимо сохранить", "Редактирование заявки",
                    MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
            }
            else
            {
                // Opens the approval editor for the saved order; its result is not used here.
                var wnd = new Wnd_OrderApprovalEdit(OrderId);
                wnd.ShowDialog();
            }
        }

        /// <summary>
        /// История согласований заявки
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void biApprovalsHistory_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // Loads the full approval history for this order; a null result means no window is
            // shown.
            var docHistory = ServerProxyCommon.Instance.GetWebDocJournalAllHistoryOrderApprovals("OrderApprovals", OrderId);
            if (docHistory != null)
            {
                var wnd = new Wnd_History(docHistory)
                {
                    ShowData = true,
                    Title = "История согласования заявки",
                    OwnerAny = this
                };
                wnd.ShowDialog();
            }
        }  
     
        #endregion

        #endregion

        #region Межведомственная комиссия

        private void bbiInterdepartamentalCommission_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // -1 from GetCommissionType means no commission applies, so the button does nothing.
            var commissionType = GetCommissionType();
            if (commissionType != -1)
            {
                //получим по типу комиссии текущее заседание
                int? sessionId = ServerProxyCommon.Instance.GetCurrentInterdepartmentalCommissionSession(OrderId, commissionType);

                //ошибка! не найдено текущее заседание
                if (sessionId == null)
                {
                    // Without a current session the commission window is not opened.
                    DXMessageBox.Show("Не найдено текущее заседание комиссии.", "Заседание", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // Editing needs the interdepartmental-commission permission for type 0, or the
                // working-group permission for type 1; voting is always allowed.
                var wnd = new Wnd_InterdepartmentalCommission(OrderId, commissionType, sessionId)
                {                    
                    AllowEdit = (PermissionSet.LocalPermissions["Order", "AllowManageInterdepartmentalComission"] && commissionType == 0) || (PermissionSet.LocalPermissions["Order", "AllowManageWorkingGroup"] && commissionType == 1),
                    AllowVote = true
                };
                wnd.Owner = this;
                wnd.IsCooperativeOrder = SavedOrderData.IsCooperativeCompetiton;
                wnd.CustomerId = SavedOrderData.Cust_Id;
                wnd.ShowDialog();
            }
        }

        public void bbiInterdepartamentalCommissionSessions_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // Unlike the single-commission button, the sessions window opens even when the type is
            // -1, and that value is passed as the default session type.
            var commissionType = GetCommissionType();

            var wnd = new Wnd_InterdepartmentalComissionSessions(this.OrderId)
            {
                Owner = this,
                IsCooperativeCompetiton = SavedOrderData.IsCooperativeCompetiton,
                CustId = SavedOrderData.Cust_Id,
                DefaultSessionType = commissionType,
            };
            
            wnd.ShowDialog();
        }

        /// <summary>
        /// Получить тип комиссии для данной заявки
        /// </summary>
        /// <returns></returns>
        private int GetCommissionType()
        {
            // Without loaded order data no commission type can be worked out.
            if (_orderData == null)
            {
                return -1;
            }

            var competitionType = SavedOrderData.Competition_Type;

            decimal sum;
            sum = 0;
            // Deleted lots are skipped; lots with a null Order_Lot_Sum count as 0.
            foreach (DataRow rows in AdditionalDS.Order_Lot.Rows) { if (rows.RowState == DataRowState.Deleted) continue; sum += Convert.ToDecimal(rows.IsNull("Order_Lot_Sum") == false ? rows["Order_Lot_Sum"]: 0); }

            if (this.IsDrugPurchase == false &&
                _orderData.Data.Positions.Any(p => !string.IsNullOrWhiteSpace(p.OkpdCode) && p.OkpdCode.Contains("20.11.11.150")) == false &&
                competitionType != 307 && competitionType != 114 &&
                ((sum > 5000000 && ((_additionalDS.Tables.Contains("CoopOrders") == false || _additionalDS.Tables["CoopOrders"].Select().Length == 0) && SavedOrderData.IsCooperativeCompetiton == false))
                || (sum > 50000000 && _additionalDS.Tables.Contains("CoopOrders") && _additionalDS.Tables["CoopOrders"].Select().Length != 0)
                || (_orderData.Data.Order_Head.FirstOrDefault(row => row.RowState != DataRowState.Deleted && (row.Document_Attrib_FieldName?.ToLower().Equals("istargetprogram") ?? false))?.Attrib_BoolValue ?? false)
                || (_orderData.Data.Order_Head.FirstOrDefault(row => row.RowState != DataRowState.Deleted && (row.Document_Attrib_FieldName?.ToLower().Equals("sociallysignificantfacilities") ?? false)) ?.Attrib_BoolValue ?? false))
                || (this.SavedOrderData.InterdepartmentalCommission && (competitionType == 307 || competitionType == 114 ))
                )
            {
                return 0;
            }

            // Type 1 covers a sum from 1,000,000 to 5,000,000 inclusive when type 0 did not apply.
            // Example: 5,000,000 fails the "over 5,000,000" test and returns 1; 6,000,000 with
            // CoopOrders rows matches neither and returns -1.
            if (sum >= 1000000 && sum <= 5000000)
            {
                return 1;
            }

            return -1;
        }

        #endregion

        #region Состав комиссии

        /// <summary>
        /// Добавить пользователя в комиссию
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbiAddComissionMember_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // Members can be added only to a saved order, because the new row needs its Order_Id.
            if (_isNewOrder == false)
            {
                var wind = new Wnd_ComissionCustomerMembersManager(false, -1)
                {
                    Owner = this
                };

                var comMembers = AdditionalDS.Tables["ComissionMembers"];
                // NewRow makes a detached row that is filled with defaults from the saved order.
                // It joins the table only when the dialog returns true, so cancelling leaves the
                // table unchanged.
                var row = comMembers.NewRow();
                row["Order_Id"] = SavedOrderData.Order_Id;
                row["CustomerId"] = SavedOrderData.Cust_Id;
                row["AuthorizedAgency"] = SavedOrderData.AuthorizedAgencyId;
                row["Actual"] = true;
                row["InOrderWorkGroup"] = false;
                row["CanBeChairman"] = false;
                // When this parameter is on, the post is prefilled with a fixed phrase containing
                // the customer's name.
                if(Parameters.Instance["UsePostByCustomerForNewComsissionMember"])
                    row["Post"] = $"Представитель учреждения {SavedOrderData.Cust_Name}";
                wind.ComissionMember = row;
                wind.ShowDialog();

                if (wind.DialogResult == true)
                {
                    comMembers.Rows.Add(row);
                    // The added row is the last in Rows, so list index Count - 1 moves the grid's
                    // focus onto it.
                    dgComissionMembers.View.FocusedRowHandle =
                        dgComissionMembers.GetRowHandleByListIndex(comMembers.Rows.Count - 1);
                }
                dgComissionMembers.RefreshData();
            }
            else
                DXMessageBox.Show("Вы должны сохранить заявку перед формированием комиссии!");
        }
        /// <summary>
        /// Редактировать пользователя в комиссии
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbiEditComissionMember_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // CurrentItem is a DataRowView only when a member row is focused.
            var row = dgComissionMembers.CurrentItem as DataRowView;
            if (row == null)
            {
                DXMessageBox.Show(@"Не выбран член конкурсной комиссии", @"Ошибка", MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }
            if (_isNewOrder == false)
            {
                var wind = new Wnd_ComissionCustomerMembersManager(false, -1)
                {
                    Owner = this
                };

                var comMembers = AdditionalDS.Tables["ComissionMembers"];
                var destinationRow = comMembers.NewRow();
                // будем изменять член комиссии независимо от представителей организаций, для отслеживания изменений добавляем новую строку с доп данными и отслеживаем изменения в ней.
                MoveValues(row.Row, destinationRow);
                // Because the dialog works on the detached copy, cancelling leaves the grid row as
                // it was; values are copied back only on OK.
                wind.ComissionMember = destinationRow;
                wind.ShowDialog();

                if (wind.DialogResult == true)
                {                 
                    MoveValues(destinationRow, row.Row);
                }               
                dgComissionMembers.RefreshData();
            }
            else
                DXMessageBox.Show("Вы должны сохранить заявку перед формированием комиссии!");
        }

        /// <summary>
        /// Copies every column by the DataColumn objects of fromRow's table; both callers pass rows
        /// of the same ComissionMembers table, so those columns exist on toRow.
        /// </summary>
        private void MoveValues(DataRow fromRow, DataRow toRow)
        {
            foreach (DataColumn col in fromRow.Table.Columns)
            {
                toRow[col] = fromRow[col];
            }
        }

        private void tvComissionMembers_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // A double-click reuses the edit button's handler, but only while editing is allowed
            // and a row is focused.
            if (AllowEdit && dgComissionMembers.CurrentItem is DataRowView)
            {                
                bbiEditComissionMember.PerformClick();
            }
        }

        private void dgCommissionMembers_OnCustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            if (e.IsGetData)
            {
                // A null or -1 PostGroup_Id means the post id must be found from the Post_Group
                // name; otherwise the stored id is returned as is.
                if ((e.GetListSourceFieldValue("PostGroup_Id") ?? -1).ToString() == "-1")
                {
                    // When innercount is already above 10, the lookup is skipped and e.Value stays
                    // unset. The counter is raised before Post_Group is read and reset right
                    // after, so it grows only if that read re-enters this handler.
                    if (innercount > 10) return;
                    innercount++;
                    var fieldValue = e.GetListSourceFieldValue("Post_Group");
                    innercount = 0;
                    // The name is placed inside single quotes in the Select filter; the first
                    // matching post's PostId is used, and no match leaves the cell value unset.
                    var foundRows = AdditionalDS.Tables["CompetitiveCommissionPost"].Select(string.Format("PostName = '{0}'", fieldValue));
                    if (foundRows.Length > 0)
                        e.Value = foundRows[0]["PostId"];

                }
                else
                    e.Value = e.GetListSourceFieldValue("PostGroup_Id");
            }
            else if (e.IsSetData)
            {
                // Edits to the unbound column are written to PostGroup_Id of the row recorded in
                // tvComissionMembers_ShowingEditor.
                dgComissionMembers.SetCellValue(_selectedRowTVComissionMembers, "PostGroup_Id", e.Value);
            }
        }

        private void bbiRemoveComissionMember_OnItemClick(object sender, ItemClickEventArgs e)
        {
            // Nothing is deleted unless the user confirms. An added row disappears at once, while
            // a saved row is marked Deleted and removed when the dataset is saved.
            if (DXMessageBox.Show(this, "Вы действительно хотите удалить члена комиссии?", "Удаление",
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No) return;
            if (dgComissionMembers.CurrentItem is DataRowView)
            {
                (dgComissionMembers.CurrentItem as DataRowView).Delete();
            }
        }

        private void tvComissionMembers_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            if (AllowEdit == false)
            {
                // Without edit rights, every cell editor in the members grid is refused.
                e.Cancel = true;
            }
            // The row handle is stored even when editing is refused; the unbound column's setter
            // writes to this row.
            _selectedRowTVComissionMembers = e.RowHandle;
        }

        #endregion

        #region Пометки по позициям

        private void miUncheckBanSoftware_OnClick(object sender, RoutedEventArgs e)
        {
            // Each menu handler passes a column name and 0 to clear or 1 to set the flag, through
            // the shared SetOrderPosCellValue.
            SetOrderPosCellValue(sender as MenuItem, "BanSoftware", 0);
        }

        private void miCheckBanSoftware_OnClick(object sender, RoutedEventArgs e)
        {
            SetOrderPosCellValue(sender as MenuItem, "BanSoftware", 1);
        }

        private void miUncheckEssentialMedicines_OnClick(object sender, RoutedEventArgs e)
        {
            SetOrderPosCellValue(sender as MenuItem, "EssentialMedicines", 0);
        }

        private void miCheckEssentialMedicines_OnClick(object sender, RoutedEventArgs e)
        {
            SetOrderPosCellValue(sender as MenuItem, "EssentialMedicines", 1);
        }

        private void miUncheckMedicalDevices_OnClick(object sender, RoutedEventArgs e)
        {
            SetOrderPosCellValue(sender as MenuItem, "MedicalDevices", 0);
        }
        private void miUncheckPVCMedicalDevices_OnClick(object sender, RoutedEventArgs e)
        {
            // PvcMedicalDevices is a separate flag column from MedicalDevices and is cleared and
            // set on its own.
            SetOrderPosCellValue(sender as MenuItem, "PvcMedicalDevices", 0);
        }

        private void miCheckMedicalDevices_OnClick(object sender, RoutedEventArgs e)
        {
            SetOrderPosCellValue(sender as MenuItem, "MedicalDevices", 1);
        }
        private void miCheckPVCMedicalDevices_OnClick(object sender, RoutedEventArgs e)
        {
            SetOrderPosCellValue(sender as MenuItem, "PvcMedicalDevices", 1);
        }

        private void miUncheckLightIndustry_OnClick(object sender, RoutedEventArgs e)
        {
            SetOrderPosCellValue(sender as MenuItem, "LightIndustry", 0);
        }

        private void miCheckLightIndustry_OnClick(object sender, RoutedEventArgs e)
        {
            SetOrderPosCellValue(sender as MenuItem, "LightIndustry", 1);
        }

        private void miUncheckCriminalExecution_OnClick(object sender, RoutedEventArgs e)
        {
            SetOrderPosCellValue(sender as MenuItem, "CriminalExecution", 0);
        }

        private void miCheckCriminalExecution_OnClick(object sender, RoutedEventArgs e)
        {
            SetOrderPosCellValue(sender as MenuItem, "CriminalExecution", 1);
        }

        private void miUncheckDisabledsUnions_OnClick(object sender, RoutedEventArgs e)
        {
            // Only clearing DisabledsUnions is handled among these menu handlers; no matching set
            // handler appears in them.
            SetOrderPosCellValue(sender as MenuItem, "DisabledsUnions", 0);
        }

        #endregion

        #endregion
    }
}
