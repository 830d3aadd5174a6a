/*
 * Creates an order from the selected plan position. The handler goes through a permission check, a
 * selection check and a confirmation prompt. It then checks the position on the server through a
 * background worker, and on completion opens the order-creation dialog in create mode. When the
 * dialog saves an order, it offers to switch to the competitions view or the orders view, filtered
 * to the new order id. The loading flag is set in the worker step and cleared at the end of the
 * completion step.
 */
using System.IO;
using System.Runtime.CompilerServices;
using DevExpress.Data;
using DevExpress.Export;
using DevExpress.Spreadsheet;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using Velvotra.Client.Operator.Properties;
using Velvotra.Common;
using Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel;
using Velvotra.Common.WPF.Order.CreateOrderMaster;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Config;
using Velvotra.Controls;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Security;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Button = System.Windows.Controls.Button;
using Point = System.Windows.Point;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;

namespace Velvotra.Client.Operator.WPF.Planning
{
    public partial class UC_Plan : CustomUserControl, ITools
    {
        #region Создать заявку

        private void bbiCreateOrderMaster_ItemClick(object sender, RoutedEventArgs e)
        {
            // Without this permission the handler returns silently, with no message to the user.
            if (PermissionSet.LocalPermissions["Planning", "CreateOrderFromPlan"])
            {
                // A null row ends the handler before the confirmation prompt is shown.
                var rowView = GetLastSelectedItem();
                if (rowView == null)
                    return;
                if (DXMessageBox.Show("Вы уверены что хотите создать заявку?", "Предупреждение", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    return;
                // The id is read once, before the worker starts, so both callbacks capture the
                // same integer.
                var planPosId = Convert.ToInt32(rowView["PlanPosId"]);
                // The first delegate stores a Boolean in args.Result, and the second delegate
                // reads it back to choose between opening the dialog and reporting failure.
                _backroundWorker.UseBackgroundWorker(
                    (o, args) =>
                    {
                        IsMainDataLoading = true;
                        // Dispatcher.Invoke runs the server check and the results dialog on the UI
                        // thread. The worker thread waits for the answer, which becomes
                        // args.Result.
                        var checkResult = Dispatcher.Invoke(() => GeneralMethods.ShowCheckResultsAndAsk(this,
                            ServerProxyCommon.Instance.CheckPlanPosBeforeOrderCreation(planPosId.ToString()), "Невозможно создать заявку.", ""));
                        args.Result = checkResult;
                    },
                    (o, args) =>
                    {
                        // False comes from the check-and-ask step and leads to the "not created"
                        // message below.
                        if ((bool)args.Result)
                        {
                            try
                            {
                                // The view model gets the plan position id and Create mode, and
                                // ShowDialog blocks until the window closes.
                                var orderMasterWindow = new Wnd_CreateOrderMasterEdit(new CreateOrderMasterVM(planPosId, OrderMasterOpenMode.Create))
                                {
                                    WindowStartupLocation = WindowStartupLocation.CenterScreen
                                };
                                var res = orderMasterWindow.ShowDialog();
                                // ShowDialog returns bool?, so a null or false result skips all
                                // navigation.
                                if (res == true)
                                {
                                    // If DataContext is not a CreateOrderMasterVM, ctx is null and
                                    // orderId falls back to 0.
                                    var ctx = orderMasterWindow.DataContext as CreateOrderMasterVM;
                                    int orderId = ctx?.SavedId ?? 0;
                                    bool compCreated = ctx?.CompetitionCreated ?? false;
                                    // For example, a SavedId of 0 means neither navigation prompt
                                    // is shown.
                                    if (orderId > 0)
                                    {
                                        // If a competition was created and the user answers No
                                        // here, the else-if still asks about the order. When no
                                        // competition was created, the && short-circuits and only
                                        // the order prompt appears.
                                        if (compCreated && DXMessageBox.Show(this, "Перейти к созданным торгам?", "Создание заявки",
                                                    MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                                                MessageBoxResult.Yes)
                                        {
                                            //переключиться на Торги
                                            OnPlanCompetitionCellClick(this, new CellClickEventArgs
                                            {
                                                Source = this,
                                                FilterData = new FilterData(null)
                                                {
                                                    TextValue = orderId.ToString(),
                                                    FieldName = "OrderId"
                                                },
                                                ListFilterData = new List<FilterData>()
                                                {
                                                    new FilterData(null)
                                                    {
                                                        // The competitions view gets a second filter with
                                                        // IsZMO unchecked, alongside the OrderId filter.
                                                        IsChecked = false,
                                                        FieldName = "IsZMO"
                                                    }
                                                }
                                            });
                                        }
                                        else if (DXMessageBox.Show(this, "Перейти к созданной заявке?", "Создание заявки",
                                                     MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                                                 MessageBoxResult.Yes)
                                        {
                                            // The orders view is switched with only the OrderId
                                            // filter and no filter list.
                                            var fd = new FilterData(null)
                                            {
                                                TextValue = orderId.ToString(),
                                                FieldName = "OrderId"
                                            };
                                            //переключиться на Заявки
                                            OnPlanOrderCellClick(this, new CellClickEventArgs
                                            {
                                                Source = this,
                                                FilterData = fd
                                            });
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Exceptions from the dialog or the navigation are shown here, and
                                // the code after the catch still clears the loading flag.
                                DXMessageBox.Show(this, ex.Message, "Создание заявки", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                        else
                        {
                            // This message is shown whenever the check-and-ask step returned
                            // false.
                            DXMessageBox.Show(this, "Заявка не создана!", "Создание заявки", MessageBoxButton.OK, MessageBoxImage.Hand);
                        }

                        // Runs on every completion path, including after a caught exception,
                        // so the loading indicator set in the worker is always cleared.
                        IsMainDataLoading = false;
                    });
            }
        }

        #endregion
    }
}
