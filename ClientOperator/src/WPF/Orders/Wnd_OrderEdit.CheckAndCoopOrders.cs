/*
 * Handles the edit window's order workflow: reloading order data, checking an order before it is
 * saved, summing plan and lot amounts, and managing cooperative orders, where single orders are
 * linked into this one and their data is imported. The handlers share _additionalDS, _orderData
 * and the IsDataLoaded flag, which is cleared during loads and imports so that change handlers
 * such as cheHasNumericAmount_OnEditValueChanged ignore the edits made in code. An import runs in
 * a fixed order: PrepareForSaving, then CheckOrderBeforeSave and UpdateOrder if the user saves,
 * then a server check and RecreateOrderFromOrders on a background worker, and finally
 * RefreshOrderData or closing the window. Attribute tree handlers and the performer dialog work
 * against the same dataset.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Data;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.WPF.Order;
using Velvotra.Common.WPF.Tools;
using Velvotra.DataSets;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Security;
using Utils = Velvotra.Common.Utils;
namespace Velvotra.Client.Operator.WPF.Orders
{
    /// <summary>
    /// Interaction logic for Wnd_OrderEdit.xaml
    /// </summary>
    public partial class Wnd_OrderEdit : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Reloads the order through InternalDataProvider, copies the order's customer into the
        /// parent order's dataset, and marks price substantiation data for reloading. IsDataLoaded
        /// is put back to its value from before the call, except that a missing or non-positive id
        /// forces it to true.
        /// </summary>
        private void RefreshOrderData(int? orderId)
        {
            var oldIsDataLoaded = IsDataLoaded;
            if (orderId == null || orderId <= 0)
            {
                // With no saved order there is nothing to fetch, so the flag ends up true whatever
                // it was before.
                oldIsDataLoaded = true;
            }
            else
            {
                // Parameters are added only on the first refresh. _isNewOrder is cleared at once,
                // so later calls only refresh; otherwise the parameter list would gain a duplicate
                // id and agency on every call.
                if (_isNewOrder)
                {
                    _isNewOrder = false;
                    InternalDataProvider.MethodParameters.Add(orderId.Value);
                    InternalDataProvider.MethodParameters.Add(AuthorizedAgencyId);
                    InternalDataProvider.MethodName = "GetOrderData";
                    InternalDataProvider.DeferRefresh();
                }

                // Marks every pending row as unchanged before reloading, so a later GetChanges
                // does not report edits made before this refresh.
                _additionalDS.AcceptChanges();
                InternalDataProvider.Refresh();
            }

            if (_parentOrderData != null)
            {
                // Runs only when the parent row's table belongs to an OrderDS that does not yet
                // hold this customer. Null text columns are copied as empty strings, and
                // AcceptChanges keeps the added customer from appearing as a pending insert.
                if (_parentOrderData.Table.DataSet is OrderDS ownerDs && ownerDs.Customer.FindByCust_Id(_orderCustomerRow.Cust_Id) == null)
                {
                    var customer = ownerDs.Customer.NewCustomerRow();
                    customer.Cust_Id = _orderCustomerRow.Cust_Id;
                    customer.Cust_Name = _orderCustomerRow.Cust_Name;
                    customer.FullName = _orderCustomerRow.IsFullNameNull() ? string.Empty : _orderCustomerRow.FullName;
                    customer.Property = _orderCustomerRow.IsPropertyNull() ? string.Empty : _orderCustomerRow.Property;
                    customer.INN = _orderCustomerRow.IsINNNull() ? string.Empty : _orderCustomerRow.INN;
                    customer.KPP = _orderCustomerRow.IsKPPNull() ? string.Empty : _orderCustomerRow.KPP;
                    customer.CodeDepartment = _orderCustomerRow.IsCodeDepartmentNull() ? string.Empty : _orderCustomerRow.CodeDepartment;
                    customer.Parent = _orderCustomerRow.Parent;
                    ownerDs.Customer.AddCustomerRow(customer);
                    ownerDs.Customer.AcceptChanges();
                }

                _parentOrderData["Cust_Id"] = _orderCustomerRow.Cust_Id;
            }

            // Clearing both flags makes the price substantiation data and its dictionary load
            // again for the refreshed order.
            if (VisiblityPriceSubstantiation && _orderData != null)
            {
                _orderData.IsPriceSubstantiationLoaded = false;
                _orderData.IsSubstantiationDictionaryLoaded = false;
            }

            IsDataLoaded = oldIsDataLoaded;
        }

        /// <summary>
        /// Returns true only when every check passes. A failed check shows a message and returns
        /// false at once. The life-cycle sum check is the only one the user can override (OK
        /// continues, Cancel stops). The server status check runs last, so no server call is made
        /// while a local check fails.
        /// </summary>
        private bool CheckOrderBeforeSave()
        {
            // Finishes pending edits in the lot grid and the commission tree so that values still
            // in editors reach the datasets before they are checked.
            var selected = dgLots.SelectedItem as DataRowView;
            selected?.EndEdit();

            dgLotsView.CommitEditing();
            dgLotsView.MoveNextCell();

            tvComissionMembers.CommitEditing();

            if ((bool)SavedOrderData["ContractLifeCycle"])
            {
                // The order sum is the sum of the lot totals. Null delivery or service sums count
                // as 0 and never fail. Example: an order sum of 100 with DeliverySum 120 raises
                // the prompt; OK moves on to the next row, so each row that fails gives its own
                // prompt.
                var orderSum = CalculateOrderSum();
                if (AdditionalDS.Tables["ContractLifeCycleConditions"] != null)
                {
                    foreach (DataRow conditionRow in AdditionalDS.Tables["ContractLifeCycleConditions"].Rows)
                    {
                        if (conditionRow.RowState == DataRowState.Deleted) continue;
                        decimal deliverySum = 0, serviceSum = 0;
                        var isNull = conditionRow["DeliverySum"] == DBNull.Value;
                        var isNull2 = conditionRow["ServiceSum"] == DBNull.Value;
                        if (!isNull)
                        {
                            deliverySum = (decimal)conditionRow["DeliverySum"];
                        }

                        if (!isNull2)
                        {
                            serviceSum = (decimal)conditionRow["ServiceSum"];
                        }

                        if (orderSum < deliverySum || orderSum < serviceSum)
                        {
                            if (DXMessageBox.Show(
                                                  "Стоймость поставки и обслуживания в контракте жизненного цикла не может быть больше НМЦК. Продолжить?",
                                                  "Внимание",
                                                  MessageBoxButton.OKCancel,
                                                  MessageBoxImage.Exclamation) == MessageBoxResult.Cancel)
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            if (_additionalDS.Tables.Contains("ComissionMembers"))
            {
                // Saving is blocked if any live member row lacks a last name, a first name or a
                // patronymic.
                if (_additionalDS.Tables["ComissionMembers"].Rows.Cast<DataRow>().Any(
                                                                                       row => row.RowState != DataRowState.Deleted
                                                                                              && row.RowState != DataRowState.Detached
                                                                                              && (row["LastName"] == DBNull.Value || row["FirstName"] == DBNull.Value || row["Patronymic"] == DBNull.Value)))
                {
                    DXMessageBox.Show("Не указано ФИО для члена комиссии.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return false;
                }

                // The regex accepts only a string made of digits that has at least one non-zero
                // digit. "5" or "05" gives that limit; "0", "00", an empty string or "5a" give -1,
                // which turns the limit off.
                var maxMembers = Velvotra.Common.Parameters.Instance.Contains("MaxMembersForOrderCommission") && Regex.IsMatch(Velvotra.Common.Parameters.Instance.GetValue("MaxMembersForOrderCommission"), "(?=.*[^0])(^[0-9]+$)")
                                     ? Convert.ToInt32(Velvotra.Common.Parameters.Instance.GetValue("MaxMembersForOrderCommission"))
                                     : -1;
                // The limit check is skipped entirely when SystemUUID.IsAltaiRepublic is set.
                if (maxMembers > 0 && !Velvotra.Common.SystemUUID.IsAltaiRepublic)
                {
                    // Counts live rows whose InOrderWorkGroup is true; a DBNull value counts as
                    // not in the group.
                    var memberCount = _additionalDS.Tables["ComissionMembers"].Select().Count(
                                                                                              row => row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached
                                                                                                     && row["InOrderWorkGroup"] != DBNull.Value && (bool)row["InOrderWorkGroup"]);

                    // With IsBuriatRepublic the count must equal the limit exactly, unless it is
                    // zero. For a limit of 3: counts 0 and 3 pass, while 2 and 4 fail. In other
                    // cases only going over fails, so 2 passes and 4 fails.
                    if (Velvotra.Common.SystemUUID.IsBuriatRepublic)
                    {
                        if (memberCount > 0 && memberCount != maxMembers)
                        {
                            DXMessageBox.Show("Допустимое количество членов комиссии, которое может предложить заказчик, " + maxMembers, "Внимание", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            return false;
                        }
                    }
                    else if (memberCount > maxMembers)
                    {
                        DXMessageBox.Show("Максимальное количество членов комиссии, которое может предложить заказчик " + maxMembers, "Внимание", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return false;
                    }
                }
            }


            if (meOrderObject.Text.Trim().Length == 0)
            {
                DXMessageBox.Show("Не указано наименование заявки. Заявка не может быть сохранена.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            // A null or negative competition type blocks saving.
            if (cbCompetitionType.EditValue == null || Convert.ToInt32(cbCompetitionType.EditValue) < 0)
            {
                DXMessageBox.Show("Не выбран вид размещения заявки. Заявка не может быть сохранена.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return false;
            }

            // The group is required only when beGroup.Tag is null or 0, the UseGroupForOrder
            // parameter is on, and the competition type class uses groups. A null class counts as
            // not using groups.
            if (Convert.ToInt32(beGroup.Tag ?? 0) == 0 && Velvotra.Common.Parameters.Instance["UseGroupForOrder"])
            {
                if (Competition_TypeClass?.UseGroup ?? false)
                {
                    DXMessageBox.Show("Не указана группа заявки. Заявка не может быть сохранена.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return false;
                }
            }

            if (cbCompetitionType.EditValue != null)
            {
                // For competition types 0 and 4, which the messages call quotation requests, no
                // live lot may be linked to a live guarantee that has a Sum. Links of
                // GuaranteeTypeId 1 are checked against the bid security message and type 2
                // against the contract security message. The link query runs again for every lot
                // and guarantee pair.
                if (((int)cbCompetitionType.EditValue) == 0 || (int)cbCompetitionType.EditValue == 4)
                {
                    foreach (DataRow lot in _additionalDS.Tables["Order_Lot"].Rows)
                    {
                        if (lot.RowState == DataRowState.Deleted) continue;
                        foreach (DataRow guarantee in _additionalDS.Tables["Guarantee"].Rows)
                        {
                            if (guarantee.RowState == DataRowState.Deleted) continue;
                            if (_additionalDS.OrderLotGuarantee.Where(olg => olg.RowState != DataRowState.Deleted && olg.Order_Lot_Id == (int)lot["Order_Lot_Id"] && olg.GuaranteeTypeId == 1
                                                                             && olg.GuaranteeId == (int)guarantee["Guarantee_Id"]).Any()
                                && !guarantee["Sum"].Equals(DBNull.Value))
                            {
                                DXMessageBox.Show($"Для запроса котировок не должно быть задано обеспечение заявки!", "Внимание", MessageBoxButton.OK, MessageBoxImage.Hand);
                                return false;
                            }

                            if (_additionalDS.OrderLotGuarantee.Where(olg => olg.RowState != DataRowState.Deleted && olg.Order_Lot_Id == (int)lot["Order_Lot_Id"] && olg.GuaranteeTypeId == 2
                                                                             && olg.GuaranteeId == (int)guarantee["Guarantee_Id"]).Any()
                                && !guarantee["Sum"].Equals(DBNull.Value))
                            {
                                DXMessageBox.Show($"Для запроса котировок не должно быть задано обеспечение контракта!", "Внимание", MessageBoxButton.OK, MessageBoxImage.Hand);
                                return false;
                            }
                        }
                    }
                }
            }

            // For an order in NEW status, Order_Head rows flagged NotInTemplate are marked Deleted
            // before saving.
            if (SavedOrderData.Order_Status == "NEW")
            {
                _orderData.Data.Order_Head.Where(x => x.NotInTemplate).ForEach(x => x.RowState = DataRowState.Deleted);
            }

            // OrderId -1 means the order is not saved yet, so there is no server status to check.
            if (OrderId != -1)
            {
                // Reads the status from the server, not the loaded copy, so a change made by
                // someone else during editing is seen. A null result stops saving.
                var dbStatus = ServerProxyCommon.Instance.GetOrderStatus(OrderId);

                if (dbStatus == null)
                {
                    DXMessageBox.Show(
                                      "Сохранение не было произведено! Не удалось получить данные о статусе заявки с сервера. Пожалуйста, обратитесь за помощью в службу технической поддержки.",
                                      "Внимание!",
                                      MessageBoxButton.OK,
                                      MessageBoxImage.Hand);
                    return false;
                }

                // Both branches check permission against the server status. They differ only in
                // the message, which in the first branch names the old and new statuses through
                // _orderStatusMap.
                if (dbStatus != SavedOrderData.Order_Status)
                {
                    if (!GetEditPermission(dbStatus))
                    {
                        DXMessageBox.Show(
                                          $"Во время редактирования заявки статус заявки был изменен с \"{_orderStatusMap[SavedOrderData.Order_Status]}\" на \"{_orderStatusMap[dbStatus]}\". Недостаточно прав для редактирования заявки в статусе \"{_orderStatusMap[dbStatus]}\".",
                                          "Внимание!",
                                          MessageBoxButton.OK,
                                          MessageBoxImage.Hand);
                        return false;
                    }
                }
                else
                {
                    if (!GetEditPermission(dbStatus))
                    {
                        DXMessageBox.Show(
                                          $"Недостаточно прав для редактирования заявки в статусе \"{_orderStatusMap[dbStatus]}\".",
                                          "Внимание!",
                                          MessageBoxButton.OK,
                                          MessageBoxImage.Hand);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Sums Summ over the non-deleted Order_Plan rows and skips null values; an empty table
        /// gives 0.
        /// </summary>
        private decimal CalculateOrderPlanSum()
        {
            return Enumerable.Aggregate(Enumerable.Where(Enumerable.Where(Enumerable.Cast<DataRow>(_additionalDS.Tables["Order_Plan"].Rows), dataRow => !(dataRow.RowState == DataRowState.Deleted)), dataRow => !dataRow.IsNull("Summ")), decimal.Zero,
                                        (current, dataRow) => current + (decimal)dataRow["Summ"]);
        }

        /// <summary>
        /// Sums Lot_Pos_Sum over the non-deleted Order_Lot rows, with null counted as 0. Lots of
        /// 100, null and 50 give 150.
        /// </summary>
        private decimal CalculateOrderSum()
        {
            return Enumerable.Aggregate(Enumerable.Where(Enumerable.Cast<DataRow>(_additionalDS.Tables["Order_Lot"].Rows), dr => !(dr.RowState == DataRowState.Deleted)), decimal.Zero,
                                        (current, dr) => current + (dr.IsNull("Lot_Pos_Sum") ? decimal.Zero : (decimal)dr["Lot_Pos_Sum"]));
        }

        /// <summary>
        /// Switches the order between numeric quantities and quantity-less positions. Changes are
        /// ignored while data is loading, so loading the checkbox value does not prompt.
        /// </summary>
        private void cheHasNumericAmount_OnEditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (!IsDataLoaded)
                return;

            if (!(bool)e.NewValue)
            {
                var m = string.Format("При отмене возможности определения объема количество по каждой из позиций станет равным 1. Продолжить?", Environment.NewLine);
                // The confirmation is skipped when there are no positions or NeedRestQuantity
                // returns false. Otherwise only a Yes answer resets the positions.
                if (_orderData.GetPositionCount() == 0 || !_orderData.NeedRestQuantity()
                    || DXMessageBox.Show(m, "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    foreach (OrderDS.Order_PosRow row in _additionalDS.Order_Pos.Rows)
                    {
                        // Each live position gets quantity 1, a sum equal to its MaxPrice (0 when
                        // MaxPrice is null), and a display quantity formatted with six decimals in
                        // the current culture.
                        if (row.RowState == DataRowState.Deleted) continue;
                        row.Quantity = 1m;
                        row.Summ = row.IsMaxPriceNull() ? 0 : row.MaxPrice;
                        row["QuantityView"] = 1.ToString("n6");
                    }

                    _orderData.SetHasNumericAmount(false);
                    dgLots.RefreshData();
                }
                else
                {
                    // On a No answer the checkbox goes back to its previous value and the
                    // positions stay untouched.
                    cheHasNumericAmount.EditValue = e.OldValue;
                }
            }
            else
            {
                _orderData.SetHasNumericAmount(true);
            }

            // Raised on every path, so the measure unit column's visibility follows the current
            // state.
            OnPropertyChanged(nameof(VisibilityMeasureUnitColumn));
        }

        /// <summary>
        /// Links more single orders to this cooperative order. This is done only for a saved order
        /// whose dataset has a CoopOrders table.
        /// </summary>
        private void bbiAddOrder_OnItemClick(object sender, ItemClickEventArgs e)
        {
            if (AdditionalDS.Tables.Contains("CoopOrders"))
            {
                if (OrderId < 0) return;
                // Builds a comma-separated list of the ids already linked, ignoring deleted rows
                // and rows whose State is -1, for example "12, 15". The list is passed to the
                // dialog as UsedOrders.
                var usedOrders = Enumerable.Aggregate(
                                                      from dr in Enumerable.Cast<DataRow>(_additionalDS.Tables["CoopOrders"].Rows)
                                                      where dr.RowState != DataRowState.Deleted && !dr["State"].ToString().Equals("-1")
                                                      select dr, string.Empty, (current, dr) => current == string.Empty ? dr["SingleOrderId"].ToString() : $"{current}, {dr["SingleOrderId"]}");
                var dlg = new Wnd_CooperativeOrdersList(OrderId) { UsedOrders = usedOrders };
                dlg.ShowDialog();
                if (dlg.DialogResult == true)
                {
                    foreach (DataRow t in dlg.SelectedOrders)
                    {
                        // DataTable.Select with its default row state filter skips deleted rows. A
                        // row removed with State -1 is still found and reactivated, while a
                        // deleted row leads to a new row being added.
                        var dr = _additionalDS.Tables["CoopOrders"].Select(string.Format("SingleOrderId = {0}", t["Order_Id"]));
                        DataRow newOrder;
                        if (dr.Any())
                        {
                            newOrder = dr[0];
                            newOrder["State"] = 1;
                        }
                        else
                        {
                            newOrder = _additionalDS.Tables["CoopOrders"].NewRow();
                            newOrder["SingleOrderId"] = t["Order_Id"];
                            newOrder["CoopOrderId"] = OrderId;
                            newOrder["ReestrNumber"] = t["ReestrNumber"];
                            newOrder["Order_Name"] = t["Order_Name"];
                            newOrder["cust_id"] = t["cust_id"];
                            newOrder["customerName"] = t["customerName"];
                            _additionalDS.Tables["CoopOrders"].Rows.Add(newOrder);
                            // State is set after the row is added to the table.
                            newOrder["State"] = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removal only sets State to -1 and keeps the row, so the Add handler can reactivate it
        /// later. The import and save code read this State value.
        /// </summary>
        private void bbiRemoveOrder_OnItemClick(object sender, ItemClickEventArgs e)
        {
            if (dgCustomerOrders.SelectedItem is DataRowView rowView)
            {
                rowView["State"] = -1;
                OnPropertyChanged(nameof(AdditionalDS));
            }
        }

        /// <summary>
        /// Opens the selected linked order in its own modal edit window, built on a new OrderDS
        /// filled with that customer's details.
        /// </summary>
        private void bbiOpenCoopOrder_OnItemClick(object sender, ItemClickEventArgs e)
        {
            var dr = dgCustomerOrders.SelectedItem as DataRowView;
            if (dr == null) return;
            // The as cast gives null when the value is not a boxed int, for example DBNull, and
            // then nothing opens.
            var otherOrder = dr["SingleOrderId"] as int?;
            if (!otherOrder.HasValue) return;
            int custId = Convert.ToInt32(dr["Cust_Id"]);
            var _ordersDs = new OrderDS();
            _ordersDs.Merge(ServerProxyCommon.Instance.GetCustomerDetails(custId));
            Utils.UpdateExpressions(_ordersDs);
            // The order row is created with NewOrderRow but not added to the table. It only
            // carries the customer and order ids into the new window.
            var _orderRow = _ordersDs.Order.NewOrderRow();
            _orderRow.Cust_Id = custId;
            _orderRow.Order_Id = otherOrder.Value;

            var wnd = new Wnd_OrderEdit(_ordersDs, _orderRow)
                      {
                          OperatorId = OperatorConfig.Instance.Common.Transport.UserId,
                          CustomerId = _orderRow.Cust_Id,
                          AccessOwnerChange = PermissionSet.LocalPermissions["Order", "ChangeOwner"],
                          AllowEdit_OverrideMultiplier = false
                      };
            wnd.ShowDialog();
        }

        /// <summary>
        /// Imports the linked orders' data into this order on the server. Pending changes are
        /// offered for saving first, and the import then runs on a background worker.
        /// </summary>
        private void bbiImportOrderData_OnItemClick(object sender, ItemClickEventArgs e)
        {
            if (_additionalDS.Tables.Contains("CoopOrders"))
            {
                // The flag stays false while PrepareForSaving and the save run, so change handlers
                // do not react to them. PrepareForSaving runs before GetChanges so that its edits
                // are included.
                IsDataLoaded = false;
                PrepareForSaving();

                var recreateOrderId = OrderId;

                var isChanges = false;
                var changes = _additionalDS.GetChanges();

                if (!ReferenceEquals(changes, null))
                {
                    var r = DXMessageBox.Show(
                                              "В данные были внесены изменения. Хотите сохранить изменения?",
                                              "Редактирование заявки",
                                              MessageBoxButton.YesNoCancel,
                                              MessageBoxImage.Question);

                    // recreateOrderId starts as OrderId. Cancel, or a failed CheckOrderBeforeSave,
                    // sets it to -1, which ends the import below. No keeps OrderId with isChanges
                    // false, so unsaved edits are not sent.
                    switch (r)
                    {
                        case MessageBoxResult.Cancel:
                            recreateOrderId = -1;
                            break;
                        case MessageBoxResult.Yes:
                        {
                            if (CheckOrderBeforeSave())
                            {
                                recreateOrderId = UpdateOrder(changes, _orderData.Data);
                                isChanges = true;
                            }
                            else
                            {
                                recreateOrderId = -1;
                            }
                            break;
                        }
                    }
                }

                IsDataLoaded = true;
                // The flag is restored before this return, so an aborted import leaves the window
                // editable.
                if (recreateOrderId <= 0) return;
                var positionCount = ServerProxyCommon.Instance.GetCoopOrderNewPositionCount(recreateOrderId);
                // A large import needs a positive MaxOrderPositionForOrder, a new position count
                // at or above it, and the UseMonitoringFormationOrderAndComp parameter. With a
                // limit of 500 and 600 positions the user is warned and must answer Yes; the
                // window then closes after a successful import instead of refreshing.
                var differByBlock = Velvotra.Common.WPF.Tools.GeneralMethods.MaxOrderPositionForOrder > 0 && Velvotra.Common.WPF.Tools.GeneralMethods.MaxOrderPositionForOrder <= positionCount && Velvotra.Common.Parameters.Instance["UseMonitoringFormationOrderAndComp"];
                if (differByBlock && DXMessageBox.Show(
                                                       this,
                                                       string.Format(
                                                                     "Суммарно выбрано более {0} позиций, поэтому импорт данных может занять некоторое время." +
                                                                     " Окно редактирования заявки будет закрыто автоматически. Импорт данных будет произведён в фоновом режиме. Операцию нельзя будет прервать. Продолжить?",
                                                                     positionCount),
                                                       "Внимание!",
                                                       MessageBoxButton.YesNo,
                                                       MessageBoxImage.Question) != MessageBoxResult.Yes) return;
                // Space-separated ids of the non-deleted CoopOrders rows. Unlike the list in
                // bbiAddOrder_OnItemClick, rows with State -1 are not left out here.
                var orders = Enumerable.Aggregate(Enumerable.Where(Enumerable.Cast<DataRow>(_additionalDS.Tables["CoopOrders"].Rows), dataRow => !(dataRow.RowState == DataRowState.Deleted)), string.Empty,
                                                  (current, dataRow) => string.IsNullOrEmpty(current) ? dataRow["SingleOrderId"].ToString() : $"{current} {dataRow["SingleOrderId"]}");
                _backgroundWorker.UseBackgroundWorker(
                                                      (o, args) =>
                                                      {
                                                          IsDataLoaded = false;
                                                          // The server check and its result dialog run on the
                                                          // UI thread through Dispatcher.Invoke. If the user
                                                          // declines, the work returns without setting
                                                          // args.Result, so the completion handler gets no
                                                          // tuple and shows the failure message.
                                                          if (!Dispatcher.Invoke(
                                                                                 () => Velvotra.Common.WPF.Tools.GeneralMethods.ShowCheckResultsAndAsk(
                                                                                                                             this,
                                                                                                                             ServerProxyCommon.Instance.CheckCoopOrderBeforeOrderCreation(orders, recreateOrderId),
                                                                                                                             "Импорт данных не возможен так как имеются ошибки.",
                                                                                                                             "Некоторые данные внесены некорректно, продолжить?"))) return;
                                                          int? newOrderId = recreateOrderId;
                                                          var msg = string.Empty;
                                                          // Any exception becomes a null id with a server
                                                          // error suffix. The finally block stores the id and
                                                          // message tuple whether or not the call failed.
                                                          try
                                                          {
                                                              newOrderId = RecreateOrderFromOrders(recreateOrderId, isChanges);
                                                          }
                                                          catch
                                                          {
                                                              newOrderId = null;
                                                              msg = Environment.NewLine + "Ошибка сервера";
                                                          }
                                                          finally
                                                          {
                                                              args.Result = new Tuple<int?, string>(newOrderId, msg);
                                                          }
                                                      },
                                                      (o, args) =>
                                                      {
                                                          var recreateordRes = args.Result as Tuple<int?, string>;
                                                          // Success is a non-null positive id. A small import
                                                          // reloads the new order in place, while a large one
                                                          // locks editing and closes the window with
                                                          // DialogResult true.
                                                          if (recreateordRes?.Item1 != null && recreateordRes.Item1 > 0)
                                                          {
                                                              if (!differByBlock)
                                                              {
                                                                  RefreshOrderData(recreateordRes.Item1);
                                                              }
                                                              else
                                                              {
                                                                  AllowEdit = false;
                                                                  DialogResult = true;
                                                              }
                                                          }
                                                          else
                                                          {
                                                              DXMessageBox.Show(
                                                                                this,
                                                                                "Не удалось изменить данные заявки!" + recreateordRes?.Item2,
                                                                                "Ошибка",
                                                                                MessageBoxButton.OK,
                                                                                MessageBoxImage.Hand);
                                                          }

                                                          IsDataLoaded = true;
                                                      });
            }
        }

        /// <summary>
        /// Asks the server to rebuild the cooperative order from its linked orders. For a positive
        /// id, isChanges is forced to true, so the server's result is returned even when it is
        /// negative. A non-positive id returns -1, or the id itself when isChanges was passed as
        /// true.
        /// </summary>
        private int RecreateOrderFromOrders(int orderId, bool isChanges)
        {
            if (orderId > 0)
            {
                IsDataLoaded = false;
                orderId = ServerProxyCommon.Instance.RecreateCoopOrder(orderId);
                isChanges = true;
                if (orderId < 0)
                {
                    // This method runs on the worker thread, so the error dialog is queued to the
                    // UI thread through Dispatcher.BeginInvoke.
                    Dispatcher.BeginInvoke(
                                           DispatcherPriority.Normal,
                                           new Action(() => { DXMessageBox.Show(this, "Не удалось изменить данные заявки.", "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Hand); }));
                }
            }

            return isChanges ? orderId : -1;
        }

        /// <summary>
        /// When an attribute cell starts changing, the column is set to 0 for all nodes under the
        /// edited node's parent, the edited node included. A root node has only its own row set to
        /// 0. The grid is then refreshed and the edit committed.
        /// </summary>
        private void dgAttribsView_OnCellValueChanging(object sender, TreeListCellValueChangedEventArgs e)
        {
            var tlView = sender as TreeListView;
            var grid = tlView?.Parent as GridControl;
            if (tlView != null && grid != null)
            {
                if (e.Node.Content is DataRowView data)
                {
                    if (e.Node.ParentNode != null)
                    {
                        foreach (TreeListNode node in e.Node.ParentNode.Nodes)
                        {
                            dgAdditionalAttribs.SetCellValue(node.RowHandle, e.Column.FieldName, 0);
                        }
                    }
                    else
                    {
                        data.Row[e.Column.FieldName] = 0;
                    }
                }

                grid.RefreshData();
                tlView.CommitEditing(true, true);
            }
        }

        /// <summary>
        /// Editing in the attribute tree is allowed only on nodes below the root level (Level not
        /// 0). With no focused node the previous setting is kept.
        /// </summary>
        private void dgAttribs_OnCurrentItemChanged(object sender, CurrentItemChangedEventArgs currentItemChangedEventArgs)
        {
            if (sender is GridControl gr && gr.View is TreeListView view)
            {
                if (view.FocusedNode != null)
                {
                    view.AllowEditing = view.FocusedNode.Level != 0;
                }
            }
        }

        /// <summary>
        /// Performers can be chosen only for a saved order. The dialog edits _additionalDS
        /// directly, and both owner properties are re-raised after it closes, whatever its result,
        /// so the bound text and tooltip are read again.
        /// </summary>
        private void btnSelectMultipulOwner_OnClick(object sender, RoutedEventArgs e)
        {
            if (OrderId <= 0)
            {
                DXMessageBox.Show(this, "Необходимо предварительно сохранить заявку", "Внимание!", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            var dlg = new Wnd_OrderPerformers(_additionalDS) { OrderId = OrderId, AccessOwnerChange = AccessOwnerChange };
            dlg.ShowDialog();
            OnPropertyChanged(nameof(OwnersValue));
            OnPropertyChanged(nameof(OwnersValueTooltip));
        }
    }
}
