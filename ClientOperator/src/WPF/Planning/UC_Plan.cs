/*
 * Handles the actions of a plan-schedule grid control: deleting plan rows, showing their
 * histories, creating an order from selected rows, sending a plan through SetReadyPlanToOOS,
 * opening tender plan editors and previewing reports. Most handlers read the selected or current
 * DataRowView from dgMain and pass one of its ids to ServerProxyCommon. Long server calls go
 * through _backroundWorker.UseBackgroundWorker with a work delegate and a completion delegate.
 * IsMainDataLoading is raised while that work runs and cleared at the end of the completion
 * delegate. Local and server checks produce ErrorMessage lists that
 * GeneralMethods.ShowCheckResultsAndAsk shows before the user may go on, and after a change
 * succeeds the handlers call RefreshData so the grid reloads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Interop;
using DevExpress.Data;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.XtraSpreadsheet;
using Velvotra.Client.Common.WPF;
using Velvotra.Client.Operator.WPF.Orders;
using Velvotra.Common;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.CommonForms;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.DataSets;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Security;
using Control = System.Windows.Controls.Control;
using MessageBox = System.Windows.MessageBox;
using Window = System.Windows.Window;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// Interaction logic for UC_Plan.xaml
    /// </summary>
    public partial class UC_Plan : CustomUserControl, ITools
    {
        /// <summary>
        /// Uses CurrentItem, the grid's focused item, not SelectedItems. It is null when nothing is
        /// current or the item is not a DataRowView, and the two properties below turn that null
        /// into -1.
        /// </summary>
        private DataRowView focusedRow => dgMain.CurrentItem as DataRowView;

        public int focusedRow_Level
        {
            get
            {
                // The null-conditional chain gives -1 when there is no current row, so callers get
                // -1 rather than an exception.
                return this.focusedRow?["Level"]?.ToString().TryParseToInt() ?? -1;
            }
        }

        public int focusedRow_PlanPosId
        {
            get
            {
                // Reads the PlanPosId column, which is a different column from
                // _positionRootIdName, the one that history, rejection and order calls use; -1
                // when no row is current.
                return this.focusedRow?["PlanPosId"]?.ToString().TryParseToInt() ?? -1;
            }
        }

        /// <summary>
        /// List of statuse
        /// </summary>
        private IEnumerable<MyItems> StatusesList
        {
            get
            {
                // The list is built once and then reused. While it is still empty, for instance
                // because the dataset has no status rows, each get tries to build it again.
                if (_statusesList.Count == 0)
                {
                    // When AdditionalData.Data is not a DataSet, the empty cached list is returned
                    // unchanged.
                    if (!(AdditionalData.Data is DataSet ds) || ds.Tables["Plan_Status"].Rows == null)
                    {
                        return _statusesList;
                    }

                    // Skips rows marked Deleted in the DataTable and the status whose code is
                    // DELETED in any letter case, since ToUpper is applied before comparing.
                    var query = from dataRow in ds.Tables["Plan_Status"].Rows.Cast<DataRow>()
                                where dataRow.RowState != DataRowState.Deleted &&
                                  !dataRow["Plan_Status"].ToString().ToUpper().Equals("DELETED")
                                select dataRow;
                    // Each remaining row becomes a MyItems pair of status code and display text,
                    // in table order.
                    _statusesList = (from dataRow in query.Cast<DataRow>()
                                     select new MyItems(dataRow["Plan_Status"].ToString(),
                                           dataRow["Plan_Status_Text"].ToString())).ToList();
                }

                return _statusesList;
            }
        }

        private void btnDeletePlanPos_Click(object sender, RoutedEventArgs e)
        {
            // SelectedItems covers the whole multi-selection; Cast throws if any selected item is
            // not a DataRowView.
            var lastSelectedRows = dgMain.SelectedItems?.Cast<DataRowView>().ToList();
            if ((lastSelectedRows != null) && lastSelectedRows.Any())
            {
                DeletePlanPos(lastSelectedRows);
            }
        }

        /// <summary>
        /// Delete a plan position
        /// </summary>
        /// <param name="planRows">str</param>
        private void DeletePlanPos(List<DataRowView> planRows)
        {
            if (planRows.Count > 0)
            {
                // Each row's status is upper-cased and suffixed, so a row in status 'draft' is
                // checked against the key 'DRAFT-DELETED' under PlanPosDeleted. For the first row
                // that lacks this permission, a message is shown and the return below stops the
                // whole deletion, so none of the selected rows is deleted.
                foreach (var planRow in planRows.Where(planRow => !PermissionSet.LocalPermissions["PlanPosDeleted", planRow["Plan_Status"].ToString().ToUpper() + "-DELETED"]))
                {
                    // A null or non-positive isPublic gives the status-based refusal. A positive
                    // value gives the message that the row is already in the plan project and must
                    // be cancelled through a change instead.
                    if (planRow.Row.IsNull("isPublic") || Convert.ToInt32(planRow["isPublic"]) <= 0)
                    {
                        DXMessageBox.Show(this, $"Нельзя удалить строку в статусе '{planRow["Plan_Status_Text"]}'.", "Ошибка",
                            MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    else
                    {
                        DXMessageBox.Show(this,
                            $"Данная строка плана присутствует в проекте плана графика, для ее удаления необходимо внести изменение с обоснованием 'отмена заказчиком' с повторной выгрузкой и опубликованием.",
                            "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    return;
                }

                // The question shows the number of selected rows, and No is the default button.
                var confirmation = DXMessageBox.Show(this,
                    string.Format("Вы действительно хотите удалить {0} строк плана-графика?", planRows.Count), "Внимание",
                    MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No);
                if (confirmation == MessageBoxResult.Yes)
                {
                    // Raised before the background work starts and cleared only at the end of the
                    // completion delegate, which every path through that delegate reaches.
                    IsMainDataLoading = true;

                    // Maps each position id from the _positionIdName column to its display name; a
                    // repeated id keeps the last name. The same map goes to the check and then to
                    // the status change.
                    var names = new Dictionary<int, string>();
                    foreach (var row in planRows)
                    {
                        names[Convert.ToInt32(row[_positionIdName])]= PlanName(row);
                    }

                    _backroundWorker.UseBackgroundWorker((o, args) =>
                    {
                        try
                        {
                            // An exception is turned into an error result, so the completion step
                            // reports it instead of going on.
                            args.Result = CheckPlanPos(names, "DELETED", true);
                        }
                        catch (Exception ex)
                        {
                            args.Result = new List<ErrorMessage> { new ErrorMessage(ex.Message, MessageType.Error) };
                        }
                    },
                    (o, args) =>
                    {
                        // The status change to DELETED runs only when ShowCheckResultsAndAsk
                        // returns true for the check results.
                        if (GeneralMethods.ShowCheckResultsAndAsk(this, args.Result as List<ErrorMessage>))
                        {
                            // A true result reloads the grid; false leaves the grid as it is and
                            // shows a failure message.
                            if (ServerProxyCommon.Instance.ChangePlanPosStatus(names, "DELETED"))
                            {
                                RefreshData();
                            }
                            else
                            {
                                DXMessageBox.Show(this, "Не удалось удалить строки плана-графика.", "Ошибка",
                                    MessageBoxButton.OK, MessageBoxImage.Hand);
                            }
                        }

                        IsMainDataLoading = false;
                    });
                }
            }
        }

        /// <summary>
        /// Handler for History of plan pos Button
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event args</param>

        private void btnHistory_Click(object sender, RoutedEventArgs e)
        {
            var row = GetLastSelectedItem();
            if (row != null)
            {
                // History is looked up in the 'Plan_Pos' journal by the _positionRootIdName value
                // of the last selected row; a null answer opens nothing.
                var history = ServerProxyCommon.Instance.GetWebDocJournalRootData("Plan_Pos", Convert.ToInt32(row[_positionRootIdName]));
                if (history != null)
                {
                    var name = PlanName(row);

                    new Velvotra.Common.WPF.Customer.Wnd_History(history)
                    {
                        Title = "История строки плана-графика " + name,
                        ShowData = true,
                        OwnerAny = this
                    }
                    .ShowDialog();
                }
            }
        }

        private void btnChangesHistory_Click(object sender, RoutedEventArgs e)
        {
            var row = GetLastSelectedItem();
            if (row != null)
            {
                var wnd = new Wnd_ChangesHistoryList(Convert.ToInt32(row[_positionRootIdName]))
                {
                    OwnerAny = this
                };
                // ShowDialog blocks until the window closes, and the grid reloads only when the
                // window reports IsChanged.
                wnd.ShowDialog();
                if (wnd.IsChanged)
                {
                    RefreshData();
                }
            }
        }

        private void btnCreateOrder_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            // Either of the two create-order permissions is enough; a user with neither gets only
            // the lack-of-rights message.
            if (PermissionSet.LocalPermissions["Planning", "CreateOrderFromPlan"] || PermissionSet.LocalPermissions["Planning", "CreateCooperativeOrderFromPlan"])
            {
                var rows = dgMain.SelectedItems.Cast<DataRowView>().ToList();

                // The direct (int) cast needs the root id cell to hold a boxed int; a DBNull or
                // any other type throws here.
                var ids = rows.Select(x => (int)x[_positionRootIdName]).ToList();

                // The server check is fetched before the confirmation, but its results are shown
                // only after the user answers Yes.
                var check = ServerProxyCommon.Instance.CheckAllowCreateOrderNotFromMaster(ids);

                // The && chain runs in order and stops at the first false: confirmation, then the
                // server results, then the local CheckPlanListBeforeOrderCreation results, which
                // are computed only if the earlier steps passed.
                if (DXMessageBox.Show("Вы уверены что хотите создать заявку?", "Предупреждение", MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                    MessageBoxResult.Yes
                    && GeneralMethods.ShowCheckResultsAndAsk(this, check, "Невозможно создать заявку")
                    && GeneralMethods.ShowCheckResultsAndAsk(this, CheckPlanListBeforeOrderCreation(rows),
                        "Невозможно создать заявку.", "Некоторые данные внесены некорректно, продолжить?"))
                {
                    // The button is disabled around the CreateOrder call to block a second click
                    // while it runs.
                    btnCreateOrder.IsEnabled = false;
                    CreateOrder(rows);
                    btnCreateOrder.IsEnabled = true;
                }
            }
            else
            {
                DXMessageBox.Show(this, "Недостаточно прав", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Метод для формирования заявки
        /// </summary>
        /// <param name="planPosList">список записей, для которых формируем заявку</param>
        private void CreateOrder(List<DataRowView> planPosList)
        {
            // Root ids are joined with spaces, so roots 12, 15 and 20 give "12 15 20". The same
            // string is built again for GetPlanPositionCount and is later sent to the check and to
            // CreateOrderFromPlan.
            var planPosIds = string.Join(" ", planPosList.Select(p => p[_positionRootIdName].ToString()).ToList());
            var planPosCount = ServerProxyCommon.Instance.GetPlanPositionCount(string.Join(" ", planPosList.Select(p => p[_positionRootIdName].ToString()).ToArray<string>()));
            // forPos is true when a positive MaxPlanPositionForOrder is not above the server
            // count. With a limit of 50, a count of 50 or more takes the warned background path,
            // while 49 does not; a limit of 0 or less turns the path off.
            var forPos = GeneralMethods.MaxPlanPositionForOrder > 0 && !(GeneralMethods.MaxPlanPositionForOrder > planPosCount);
            if (forPos)
            {
                if (DXMessageBox.Show(this,
                        $"Суммарно выбрано более {planPosCount} позиций, поэтому формирование заявки может занять некоторое время. " +
                        "Заявка будут сформированы в фоновом режиме, по окончании  формирования появится всплывающее сообщение. Операцию нельзя будет прервать. Продолжить?",
                        "Внимание!", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    return;
            }

            _backroundWorker.UseBackgroundWorker(
                (o, args) =>
                {
                    // Here the flag is raised inside the work delegate rather than before the
                    // worker starts.
                    IsMainDataLoading = true;

                    // Dispatcher.Invoke runs the check dialog on the control's dispatcher thread
                    // and blocks the work delegate until the user answers, so the order is created
                    // only after a positive answer.
                    bool check = Dispatcher.Invoke(() => GeneralMethods.ShowCheckResultsAndAsk(this,
                    ServerProxyCommon.Instance.CheckPlanPosBeforeOrderCreation(planPosIds, null), "Невозможно создать заявку."));
                    if (check)
                    {
                        // When the check is refused, args.Result stays unset, and the completion
                        // delegate reports that no order was created.
                        args.Result = ServerProxyCommon.Instance.CreateOrderFromPlan(planPosIds);
                    }
                },
                (o, args) =>
                {
                    // Only an int result counts as success; any other result, including null,
                    // shows the failure message.
                    if (args.Result is int orderId)
                    {
                        // On the normal path the new order opens at once in the editor. On the
                        // forPos path, NewRequest is called on OrderComptFormationWatcher instead
                        // of opening the order.
                        if (!forPos)
                        {
                            var customerId = ServerProxyCommon.Instance.GetOrderCustomer(orderId);

                            ShowOrder(orderId, customerId);
                        }
                        else
                        {
                            OrderComptFormationWatcher.NewRequest();
                        }

                        RefreshData();
                    }
                    else
                    {
                        DXMessageBox.Show(this, "Заявка не создана!", "Создание заявки", MessageBoxButton.OK, MessageBoxImage.Hand);
                    }

                    IsMainDataLoading = false;
                });
        }

        private void ShowOrder(int orderId, int custId)
        {
            // Customer details are merged into a fresh OrderDS, and UpdateExpressions runs over it
            // before the editor receives it.
            var customers = new OrderDS();
            customers.Merge(ServerProxyCommon.Instance.GetCustomerDetails(custId));
            Velvotra.Common.Utils.UpdateExpressions(customers);

            // NewOrderRow creates a row that is not added to the Order table; it only carries the
            // customer and order ids to the editor.
            var newOrder = _orderDS.Order.NewOrderRow();
            newOrder.Cust_Id = custId;
            newOrder.Order_Id = orderId;

            new Wnd_OrderEdit(customers, newOrder)
            {
                OperatorId = OperatorConfig.Instance.Common.Transport.UserId,
                CustomerId = newOrder.Cust_Id,
                AccessOwnerChange = _accessOwnerChange
            }.ShowDialog();
        }

        /// <summary>
        /// Проверка плана на пригодность для создания заявки
        /// </summary>
        /// <param name="planPosList">список записей</param>
        private List<ErrorMessage> CheckPlanListBeforeOrderCreation(List<DataRowView> planPosList)
        {
            var errors = new List<ErrorMessage>();

            // An empty selection gives a single error and skips the per-row checks.
            if (planPosList.Count <= 0)
            {
                errors.Add(new ErrorMessage("Не выбрана ни одна строка плана.", MessageType.Error));
            }
            else
            {
                errors = new List<ErrorMessage>();

                // Every row is checked and every problem is collected, so one row can add up to
                // three errors.
                foreach (var planPos in planPosList)
                {
                    if (planPos.Row.IsNull("Cust_Id"))
                    {
                        errors.Add(new ErrorMessage(String.Format("Не задан ГРБС у строки плана '{0}'.", planPos["Name_Pos"]), MessageType.Error));
                    }

                    // The year check runs only when SystemUUID.IsBuriatRepublic is true; it
                    // compares PlanPeriodsYear with TradeYear as parsed numbers.
                    if (SystemUUID.IsBuriatRepublic)
                    {
                        var planPeriodsYear = planPos.Row["PlanPeriodsYear"]?.ToString().TryParseToInt();
                        var tardeYear = planPos.Row["TradeYear"]?.ToString().TryParseToInt();
                        if (planPeriodsYear != tardeYear)
                        {
                            errors.Add(new ErrorMessage("Создание заявки невозможно, проверьте в строке ПГ планируемый год размещения извещения. Заявка создается только с размещением на текущий год", MessageType.Error));
                        }
                    }

                    // A missing Recipient is an error only for users without
                    // AllowChooseCustomerForOrder.
                    if (!PermissionSet.LocalPermissions["Planning", "AllowChooseCustomerForOrder"] && planPos.Row.IsNull("Recipient"))
                    {
                        errors.Add(new ErrorMessage(String.Format("Не задан ПБС у строки плана '{0}'.", planPos["Name_Pos"]), MessageType.Error));
                    }
                }

                // Comparing each row with the next is enough to show that all Competition_Type
                // values match. For types A, A, B the pair at index 1 fails, one error is added
                // and the loop stops. A single row runs no iteration, so its Competition_Type is
                // not checked.
                for (int i = 0; i < planPosList.Count - 1; i++)
                {
                    if (planPosList[i].Row.IsNull("Competition_Type") ||
                        !planPosList[i]["Competition_Type"].Equals(planPosList[i + 1]["Competition_Type"]))
                    {
                        errors.Add(new ErrorMessage(String.Format("Невозможно создать заявку из {0} закупок, так как они имеют различные виды размещения", planPosList.Count),
                            MessageType.Error));
                        break;
                    }
                }
            }

            return errors;
        }

        private void btnSentToOOS_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            var sentPlan = new SendPlanDate();
            // Choosing a customer needs SetReadyToOOSForAll, plus either no AssociateWithCustomer
            // permission or a customer that has child customers.
            var allowChooseCustomer = PermissionSet.LocalPermissions["Planning", "SetReadyToOOSForAll"] && (!PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"] || GlobalClientInfo.CustomerHasChild);
            var selectedRow = GetLastSelectedItem();
            // Starts from the last selected row; as int? gives null for DBNull or a missing row,
            // which leaves CustomerId null.
            sentPlan.CustomerId = selectedRow?["Recipient"] as int?;
            sentPlan.PeriodId = selectedRow?["PlanPeriods_id"] as int?;

            // When the TenderPlanRequiredDates parameter is set and IsPlanMoreThen2020 is false,
            // the dates dialog edits sentPlan, and cancelling it ends the handler. Otherwise a
            // customer picker appears only if allowChooseCustomer is true. With neither, the row's
            // Recipient is used as it is.
            if (!string.IsNullOrEmpty(Parameters.Instance.GetValue("TenderPlanRequiredDates")) && !IsPlanMoreThen2020(selectedRow))
            {
                sentPlan.CustomerName = selectedRow?["Recipient_Name"] as string ?? string.Empty;
                sentPlan.PlanPeriodName = selectedRow?["PlanPeriods_Name"] as string ?? string.Empty;
                // The dialog starts at the current calendar year.
                sentPlan.StartYear = DateTime.Now.Year;

                var result = new Wnd_SendPlanToEIS(sentPlan, Wnd_SendPlanToEIS.PlanType.TenderPlan)
                {
                    ChooseCustomer = allowChooseCustomer,
                    PlanPeriods = GetPlanPeriods()
                }.ShowDialog();

                if (result != true)
                {
                    return;
                }
            }
            else if (allowChooseCustomer)
            {
                // -1 is passed when no authorized agency is selected.
                var agencyId = Velvotra.Common.GlobalOperatorInfo.SelectedAuthorizedAgency?.Id ?? -1;

                var wnd = new Wnd_CustomerDir()
                {
                    Title = "Выбор заказчика:",
                    AllowSelect = true,
                    AllowEdit = false,
                    AllowAdd = false,
                    AuthorizedAgencyId = agencyId,
                    WithSubDepartments = false,
                    SelectedItemsIDs = sentPlan.CustomerId == null ? string.Empty : sentPlan.CustomerId.ToString(),
                    Mode = CustomerDirWindowMode.Selection
                };

                var res = wnd.ShowDialog();
                // Closing the picker without a selection clears CustomerId, which the check below
                // turns into a refusal.
                if (res == true && wnd.SelectedCustomer != null)
                {
                    // SelectedItemsIDs is read back as one id, so Convert.ToInt32 expects a single
                    // number there.
                    sentPlan.CustomerId = Convert.ToInt32(wnd.SelectedItemsIDs);
                }
                else
                {
                    sentPlan.CustomerId = null;
                }
            }

            // Every branch above reaches this check; with no customer, nothing is sent.
            if (sentPlan.CustomerId == null)
            {
                DXMessageBox.Show(this, "Заказчик не выбран. Отправка данных на ЕИС не возможна.",
                    "Отправка строк плана на ЕИС", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            var confirmation = DXMessageBox.Show(this, _sentTenderPlanMessege,
                "Отправка строк плана на ЕИС", MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (confirmation == MessageBoxResult.Yes)
            {
                IsMainDataLoading = true;
                _backroundWorker.UseBackgroundWorker(
                    (o, args) =>
                    {
                        try
                        {
                            args.Result = ServerProxyCommon.Instance.CheckTenderPlanBeforeSend(sentPlan);
                        }
                        catch (Exception ex)
                        {
                            args.Result = new List<ErrorMessage> { new ErrorMessage(ex.Message, MessageType.Error) };
                        }
                    },
                    (o, args) =>
                    {
                        // A failed check arrives as an error result. Sending goes ahead only if
                        // the user accepts the results.
                        if (GeneralMethods.ShowCheckResultsAndAsk(this, args.Result as List<ErrorMessage>,
                            "Отправка плана-графика на ЕИС невозможна, так как некоторые строки заполнены с ошибками.",
                            "Некоторые данные внесены некорректно, продолжить?"))
                        {
                            // The send runs in the completion delegate. Its result text, when
                            // present, shows an information icon only for MessageType.Information
                            // and an error icon otherwise. The grid reloads in both cases.
                            var result = ServerProxyCommon.Instance.SetReadyPlanToOOS(sentPlan);
                            if (!string.IsNullOrEmpty(result.Text))
                            {
                                DXMessageBox.Show(this, result.Text, "Отправка строк плана на ЕИС", MessageBoxButton.OK,
                                    result.Type == MessageType.Information ? MessageBoxImage.Information : MessageBoxImage.Error);
                            }
                            RefreshData();
                        }
                        IsMainDataLoading = false;
                    });
            }
        }

        private List<PlanPeriod> GetPlanPeriods()
        {
            var planPeriods = new List<PlanPeriod>();

            // Without a DataSet that holds a PlanPeriods table, the list comes back empty.
            if (AdditionalData.Data is DataSet ds && ds.Tables.Contains("PlanPeriods"))
            {
                foreach (DataRow dataRow in ds.Tables["PlanPeriods"].Rows)
                {
                    planPeriods.Add(new PlanPeriod
                    {
                        PlanPeriodsId = dataRow.IsNull("PlanPeriods_id") ? -1 : dataRow["PlanPeriods_id"] as int? ?? -1,
                        Name = dataRow["PlanPeriods_Name"] as string,
                        Year = dataRow.IsNull("YEAR") ? -1 : dataRow["YEAR"] as int? ?? DateTime.Now.Year
                    });
                }

                planPeriods.RemoveAll(p => p.PlanPeriodsId == -1);
            }

            return planPeriods;
        }

        private void btnTenderPlan_Click(object sender, RoutedEventArgs e)
        {
            var row = GetLastSelectedItem();
            var customerId = row?["Recipient"] as int?;

            // Both branches need the row's ids as boxed ints; when an id is missing or of another
            // type, no window opens.
            if (IsPlanMoreThen2020(row))
            {
                var tenderPlanId = row?["TenderPlan_Id"] as int?;
                if (tenderPlanId != null)
                {
                    var form = new Wnd_TenderPlan2020Edit((int)tenderPlanId, false, true);
                    form.OwnerAny = this;
                    form.ShowDialog();
                }
            }
            else
            {
                var planYearId = row?["PlanPeriods_id"] as int?;
                if (customerId != null && planYearId != null)
                {
                    new Wnd_TenderPlanEdit((int)customerId, (int)planYearId)
                    {
                        // Sending from the editor needs SetReadyToOOS plus either
                        // SetReadyToOOSForAll or a row customer equal to the current client's
                        // CustomerId.
                        AllowSetToOos = PermissionSet.LocalPermissions["Planning", "SetReadyToOOS"] && (PermissionSet.LocalPermissions["Planning", "SetReadyToOOSForAll"] || GlobalClientInfo.CustomerId == customerId)
                    }.ShowDialog();
                }
            }
        }
    
        private void btnRejectionHistory_Click(object sender, RoutedEventArgs e)
        {
            var row = GetLastSelectedItem();
            if (row != null)
            {
                var rejectionHistory = ServerProxyCommon.Instance.GetPlanRejectionHistory(Convert.ToInt32(row[_positionRootIdName]));
                if (rejectionHistory != null)
                {
                    // The using block disposes the form after its modal dialog closes.
                    using (var wnd = new OrderRejectionHistoryForm(rejectionHistory))
                    {
                        wnd.showdata = true;
                        wnd.fromPlan = true;
                        wnd.ShowDialog();
                    }
                }
            }
        }

        private void btnOosPrintForm_Click(object sender, RoutedEventArgs e)
        {
            if (dgMain.SelectedItem is DataRowView dR)
            {
                // Only Level 0 rows reach Wnd_OosIntegration; other levels get the message that
                // preview is limited to the current plan version.
                if (Convert.ToInt32(dR["Level"]) == 0)
                {
                    try
                    {
                        // Convert.ToInt32 throws on DBNull in Recipient, TenderPlan_Id or Root_Id;
                        // such errors land in the catch and are shown as a plain message box.
                        Client.Common.WPF.Wnd_OosIntegration.ShowWindow(this, PlanName(dR), Convert.ToInt32(dR["Recipient"]), null, Convert.ToInt32(dR["TenderPlan_Id"]),
                            Convert.ToInt32(dR["Root_Id"]), focusedRow_PlanPosId);
                    }
                    catch (Exception ex)
                    {
                        DXMessageBox.Show(ex.Message);
                    }
                }
                else
                {
                    DXMessageBox.Show(this, "Предпросмотр доступен только для текущей версии плана.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        private void btnPreviewSinglePlanRow_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            ShowReportRowByMappingCatalog("Plan");
        }

        private void btnPreviewPlanPeriodRow_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            ShowReportRowByMappingCatalog("PlanPreview");
        }

        /// <summary>
        /// Both preview buttons share this method. The template is found by its mapping catalog
        /// name, and its plan position parameter is filled under either spelling, planPosId or
        /// plan_Pos_Id, with the focused row's PlanPosId, which is -1 when nothing is focused.
        /// </summary>
        private void ShowReportRowByMappingCatalog(String mappingCatalog)
        {
            var template = ClientReport.List.GetReportByMappingCatalog(mappingCatalog);
            if (template != null)
            {
                if (template.Parameters.Contains("planPosId"))
                {
                    template.Parameters["planPosId"].Value = focusedRow_PlanPosId;
                }

                if (template.Parameters.Contains("plan_Pos_Id"))
                {
                    template.Parameters["plan_Pos_Id"].Value = focusedRow_PlanPosId;
                }

                using (var wnd = new UniversalReportForm(template))
                {
                    wnd.ShowDialog();
                }
            }
            else
            {
                // A null template means none was found or the user may not run it, as the message
                // says.
                DXMessageBox.Show("Отчет не найден или у вас недостаточно прав для его выполнения.", "Предпросмотр", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
    }
}
