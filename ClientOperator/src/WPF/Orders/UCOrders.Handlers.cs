/*
 * Handles the orders registry grid and its toolbar. A selection change updates the edit button,
 * the read-mark button and the ignore-count menu item. Each action reads Order_Id and other
 * columns from the selected or focused DataRowView rows of dgMain. Most actions then call
 * ServerProxyCommon.Instance and reload with RefreshData or btnRefresh_Click, so the grid shows
 * the server's new state. The XML import and plan row creation run through _myBackgroundWorker: a
 * loading flag is set before the work and cleared in the completion callback. Cell click handlers
 * build a FilterData from the row's Order_Id for the On...CellClick methods, and user filter lists
 * are rebuilt from the UsersEtalon table of the DataContext's data set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Mvvm.Native;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Velvotra.Client.Operator.WPF.Integration1c;
using Velvotra.Client.Operator.WPF.Orders.Wnd;
using Velvotra.Client.Operator.WPF.Planning;
using Velvotra.Common;
using Velvotra.Common.OrderDoc;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Order;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.DataSets;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Plan.TenderPlan2020;
using Velvotra.Security;

namespace Velvotra.Client.Operator.WPF.Orders
{
    public partial class UCOrders : CustomUserControl, Messages.Entities.Interfaces.ITools
    {
        /// <summary>
        /// На сетке произведен выбор записи.
        /// </summary>
        private void DgOrders_OnSelectionChanged(object sender,
            DevExpress.Xpf.Grid.GridSelectionChangedEventArgs e)
        {
            // The edit button caption tracks the selected row. A positive UnfixedRemarks count,
            // e.g. 3, gives "Редактировать (3)" in bold, while null or zero restores the plain
            // caption. With no selected row the button keeps whatever caption it had before.
            DataRowView order = dgMain.SelectedItem as DataRowView;
            if (order != null)
            {
                int unfixedRemarks = order.Row.IsNull("UnfixedRemarks") ? 0 : Convert.ToInt32(order["UnfixedRemarks"]);
                if (unfixedRemarks > 0)
                {
                    btnEdit.Content = $"Редактировать ({unfixedRemarks})";
                    btnEdit.FontWeight = FontWeights.Bold;
                }
                else
                {
                    btnEdit.Content = "Редактировать";
                    btnEdit.FontWeight = FontWeights.Normal;
                }
            }

            // The read-mark button is recalculated only when the user has the
            // AllowMarkOrderAsReview right, the grid has an IsOrderUserView column and at least
            // one row is selected; otherwise it keeps its last state.
            if (PermissionSet.LocalPermissions["Order", "AllowMarkOrderAsReview"] &&
                dgMain.Columns["IsOrderUserView"] != null
                && dgMain.SelectedItems.Count > 0)
            {
                var rows = dgMain.SelectedItems.Cast<DataRowView>().ToList();
                if (rows.Count > 0)
                {
                    // IsReview becomes a three-state summary of the selection: true when every
                    // row's IsOrderUserView is above zero, false when every row's is zero or less,
                    // and null when they differ. Example: values 1, 1, 0 give true, stay true,
                    // then hit a mismatch on the third row, so IsReview turns null and the loop
                    // stops early.
                    IsReview = Convert.ToInt32(rows[0]["IsOrderUserView"]) > 0;
                    for (int i = 1; i < rows.Count && IsReview != null; i++)
                        if (IsReview != Convert.ToInt32(rows[i]["IsOrderUserView"]) > 0)
                            IsReview = null;
                    // A mixed selection disables the button, because one click could not express a
                    // single target state; a uniform selection shows the caption that matches the
                    // shared state.
                    if (IsReview == null)
                    {
                        btnSetOrderView.Content = "Прочитано / Не прочитано";
                        btnSetOrderView.Tag = null;
                        btnSetOrderView.IsEnabled = false;
                    }
                    else
                    {
                        btnSetOrderView.Content = IsReview == true ? "Прочитано" : "Не прочитано";
                        // Tag carries the pack URI of the icon for the current state: Show for
                        // read, Hide for unread. It is set to null whenever the selection is
                        // mixed.
                        btnSetOrderView.Tag = "pack://application:,,,/DevExpress.Images.v15.2;component/Images/Actions/" +
                                              (IsReview == true ? "Show_32x32" : "Hide_32x32") + ".png";
                        btnSetOrderView.IsEnabled = true;
                    }
                }
                else
                {
                    btnSetOrderView.Content = "Прочитано / Не прочитано";
                    btnSetOrderView.Tag = null;
                    btnSetOrderView.IsEnabled = true;
                }
            }

            if (UseIgnoringCountOfOrdersToSent)
            {
                if (dgMain.SelectedItems?.Count > 0)
                {
                    var selectedItems = dgMain.SelectedItems.Cast<DataRowView>().ToList();
                    // The menu item's check mark is recalculated only when the rows carry an
                    // IgnoringSentOrders column. It is checked only if every selected row has the
                    // flag set, so a single false row unchecks it. Each value is cast straight to
                    // bool.
                    if (selectedItems.Any(x => x.Row.Table.Columns.Contains("IgnoringSentOrders")))
                        miIgnoreAllowedCountSentOrders.IsChecked = selectedItems.All(x => (bool)x["IgnoringSentOrders"]);
                }
            }
        }

        private void btnCreateLinked_Click(object sender, RoutedEventArgs e)
        {
            // Without a selected row the click does nothing.
            DataRowView drv = dgMain.SelectedItem as DataRowView;
            if (drv == null)
            {
                return;
            }
            //если заявка не новая, предлагаем создать из неё новую заявку.
            if (Velvotra.Common.Parameters.Instance["UseLinkedOrders"] && !Equals(drv["Order_Status"], "NEW"))
            {
                MessageBoxResult dialogResult = DXMessageBox.Show(
                    "Создать заявку из не состоявшейся заявки?",
                    "Копирование заявки",
                    MessageBoxButton.YesNoCancel,
                    MessageBoxImage.Question);

                // Cancel returns at once. No also ends without a server call, because only the Yes
                // branch below does anything.
                if (dialogResult == MessageBoxResult.Cancel)
                {
                    return;
                }

                if (dialogResult == MessageBoxResult.Yes)
                {
                    // The true argument is passed to CopyOrder together with the id of the
                    // selected order; this runs only for an order whose Order_Status is not "NEW"
                    // and only while the UseLinkedOrders parameter is on.
                    ServerProxyCommon.Instance.CopyOrder(Convert.ToInt32(drv["Order_Id"]), true);
                }
            }
        }

        /// <summary>
        /// Смена исполнителя для выбранных заявок.
        /// </summary>
        private void miChangeOwner_Click(object sender, RoutedEventArgs e)
        {
            if (dgMain.SelectedItems != null)
            {
                List<DataRowView> orderRows = dgMain.SelectedItems.Cast<DataRowView>().ToList();

                string newOwner;
                List<int> orderIds = new List<int>();

                // Confirmation is asked only when several rows are selected; a single row goes
                // straight to the owner choice form.
                if (orderRows.Count > 1)
                {
                    if (DXMessageBox.Show(
                            string.Format("Вы действительно хотите сменить исполнителя у всех выбранных заявок?"),
                            "Смена исполнителя заявки", MessageBoxButton.OKCancel,
                            MessageBoxImage.Question) != MessageBoxResult.OK)
                    {
                        return;
                    }
                }

                // The form lists UsersTable. Closing it without a true dialog result returns
                // before any ids are collected or sent.
                ChangeOrderOwnerForm frm = new ChangeOrderOwnerForm(UsersTable);

                if (frm.ShowDialog() == true)
                {
                    newOwner = frm.NewOwner;
                }
                else
                {
                    return;
                }

                foreach (DataRowView orderRow in orderRows)
                {
                    orderIds.Add(Convert.ToInt32(orderRow["Order_Id"]));
                }

                // All ids go to the server in one ChangeOrderOwner call with the same new owner.
                // The registry is then reloaded through the refresh button handler, which is
                // called with null arguments.
                ServerProxyCommon.Instance.ChangeOrderOwner(orderIds.ToArray(), newOwner);
                btnRefresh_Click(null, null);
            }
        }

        private void Control_OnMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void DgOrdersView_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The Enter key opens the focused order in the editor, the same path as the edit
            // button and a row double click.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                Edit();
            }
        }

        private void DgOrdersView_RowDoubleClick(object sender, RowDoubleClickEventArgs e)
        {
            // Only a left-button double click opens the editor; other buttons are ignored.
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                Edit();
            }
        }

        private void StatusErrorsImage(object sender, RoutedEventArgs e)
        {
            Image image = sender as Image;
            // The row is reached through the image's EditGridCellData DataContext. Any other
            // DataContext gives null, and the tooltip is left unchanged.
            DataRowView drv = ((image?.DataContext as EditGridCellData)?.RowData.Row as DataRowView);
            if (drv != null)
            {
                image.ToolTip = drv.Row["OrderErrorText"].ToString();
            }
        }

        /// <summary>
        /// Выставление заявке статуса "На доработку"
        /// </summary>
        private void btnSignChangeStatusRecallForRevision_Click(object sender, RoutedEventArgs e)
        {
            SignChangeStatusForCurrentOrder("RECALLFORREVISION");
        }

        private void btnSetOrderView_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            if (dgMain.SelectedItems != null)
            {
                // The ids of all selected rows go in one ChangeOrderUserView call. The reload
                // brings back new IsOrderUserView values, which the selection handler reads to set
                // this button's caption.
                var rows = dgMain.SelectedItems.Cast<DataRowView>().ToList();
                if (rows.Count > 0)
                {
                    var selectedOrders =
                        rows.Select(
                                plan =>
                                    Convert.ToInt32(plan["Order_Id"]))
                            .ToArray();
                    ServerProxyCommon.Instance.ChangeOrderUserView(selectedOrders);
                    btnRefresh_Click(null, null);
                }
                else
                {
                    MessageBox.Show("Не выбрана заявка.");
                }
            }
        }

        /// <summary>
        /// Открытие формы контроля комиссии.
        /// </summary>
        private void btnComission_Click(object sender, RoutedEventArgs e)
        {
            DataRowView drv = dgMain.SelectedItem as DataRowView;
            if (drv != null)
            {
                string status = drv["Order_Status"].ToString();
                // The right is looked up by a key built from the current status; e.g. status "NEW"
                // checks "NEW-EditComission" in the Order section. This lets the right differ from
                // status to status.
                if (!PermissionSet.LocalPermissions["Order", status + "-EditComission"])
                {
                    MessageBox.Show("Не достаточно прав на редактирование комиссии!",
                        "Редактирование комиссии", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // Without a selected authorized agency, the commission window receives -1 as the
                // agency id.
                int ourOglStructId = GlobalOperatorInfo.SelectedAuthorizedAgency?.Id ?? -1;
                Wnd_OrderCommissionManager frm =
                    new Wnd_OrderCommissionManager((int)drv["Order_Id"], ourOglStructId, (int)drv["Competition_Type"]);
                frm.ShowDialog();
            }
            else
            {
                MessageBox.Show("Не выбрана заявка.");
            }
        }

        /// <summary>
        /// Загрузка данных с 1с
        /// </summary>
        private void btnImport1c_Click(object sender, System.Windows.RoutedEventArgs e)
        {

            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = "xml files (*.xml)|*.xml";
            dlg.RestoreDirectory = true;
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // IsDataLoading and the disabled import button mark the import as running. Both
                // are reset only in GetDataFromXmlCompleted.
                IsDataLoading = true;

                btnImport1c.IsEnabled = false;
                _myBackgroundWorker.UseBackgroundWorker(GetDataFromXml,
                    GetDataFromXmlCompleted, new object[] { dlg.FileName });
            }
        }

        private void GetDataFromXml(object sender,
                                    DoWorkEventArgs args)
        {
            // Runs as the background work. The file name arrives as the first element of the
            // argument array, and whatever import1c returns becomes the result that the completion
            // handler reads.
            object[] factors = args.Argument as object[];
            if (factors != null)
            {
                var fileName = factors[0].ToString();
                Integration1с.Integration1c i1c = new Integration1с.Integration1c();
                args.Result = i1c.import1c(this, fileName);
            }
        }

        private void GetDataFromXmlCompleted(object sender,
                                             RunWorkerCompletedEventArgs args)
        {
            IsDataLoading = false;
            btnImport1c.IsEnabled = true;

            // Success needs no error and a result whose text is not blank, and that text is
            // appended to the success message. A blank result without an error is reported as a
            // failure with no reason after it.
            if (args.Error == null && !string.IsNullOrWhiteSpace(args.Result?.ToString()))
            {
                DXMessageBox.Show("Данные 1с успешно загружены!\r\n" + args.Result.ToString(), "Загрузка данных 1с",
                    MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                DXMessageBox.Show(
                    "Данные 1с не были загружены! " +
                    (!string.IsNullOrWhiteSpace(args.Error?.Message) ? args.Error.Message : string.Empty),
                    "Загрузка данных 1с",
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnExport1c_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The export dialog receives this control and is shown modally.
            ExportContracts c = new ExportContracts(this);
            c.ShowDialog();
        }

        private void BtnSendMIK_Click(object sender, RoutedEventArgs e)
        {
            DataRowView order = dgMain.SelectedItem as DataRowView;
            if (order != null)
            {
                // The send window is built in code. The first tab holds the fields described by a
                // configuration parameter plus the send button. The second tab holds a read-only
                // grid of earlier sends for this order.
                Window mikWnd = new Window();
                mikWnd.SizeToContent = SizeToContent.WidthAndHeight;
                mikWnd.MinWidth = 200;
                mikWnd.Name = "mikWnd";
                GlobalOperatorInfo.SetStartPosAndSize(mikWnd);
                try
                {
                    // A failure while setting the owner is ignored, so the window can still open
                    // without an owner.
                    GlobalOperatorInfo.Owner(mikWnd, this);
                }
                catch
                {
                }

                System.Windows.Controls.TabControl tc = new System.Windows.Controls.TabControl();
                mikWnd.Content = tc;
                System.Windows.Controls.TabItem ti1 = new System.Windows.Controls.TabItem();
                ti1.Header = "Отправка";
                tc.Items.Add(ti1);
                System.Windows.Controls.TabItem ti2 = new System.Windows.Controls.TabItem();
                ti2.Header = "Отправки";
                tc.Items.Add(ti2);
                try
                {
                    // The GetSendsToMIK result is bound to a grid that adds a column for each
                    // field it finds, with editing and column moving turned off. If loading fails,
                    // the error is shown and building the window goes on with an empty second tab.
                    var sends = ServerProxyCommon.Instance.GetSendsToMIK(Convert.ToInt32(order["Order_Id"]));
                    var mikWndGrid = new GridControl();
                    mikWndGrid.Name = "mikWndGrid";
                    mikWndGrid.AutoGenerateColumns = AutoGenerateColumnsMode.AddNew;
                    var grid = mikWndGrid;
                    ti2.Content = grid;
                    DataControlSerializationOptions.SetAddNewColumns(grid, true);
                    grid.ItemsSource = sends;

                    if (grid.View != null)
                    {
                        grid.View.AllowEditing = false;
                        grid.View.AllowColumnMoving = false;
                    }

                    // Column widths are set only after ItemsSource is assigned, so that the
                    // generated columns exist.
                    GlobalOperatorInfo.SetColWidths(mikWnd, (GridControl)ti2.Content);
                }
                catch (Exception exc)
                {
                    DXMessageBox.Show(this, "При загрузке истории оптравок произошла ошибка " + exc.Message);
                }

                System.Windows.Controls.StackPanel sp = new System.Windows.Controls.StackPanel();
                ti1.Content = sp;

                List<System.Windows.Controls.Control> itemsToCustomValues =
                    new List<System.Windows.Controls.Control>();
                // MikOrderSendWindowConfig holds XML whose root element's children describe the
                // input fields. Each field is a ComboBox, TextBox or CheckBox element with Key
                // (the name sent), Value (the label) and an optional ToolTip; a ComboBox's own
                // child elements list its options by Key and Value. Other element names are
                // ignored. Example: <Fields><CheckBox Key="urgent" Value="Urgent"/></Fields> gives
                // one labelled three-state check box tagged "urgent".
                string inputConfigXml = Velvotra.Common.Parameters.Instance.GetValue("MikOrderSendWindowConfig");
                // The send button and the ShowDialog call sit inside this branch, so the window is
                // displayed only when the parameter has a value.
                if (inputConfigXml != null)
                {
                    try
                    {
                        // An exception while reading the XML, such as a missing Key or Value
                        // attribute, ends the loop at that element. Controls built before it stay
                        // in the form, and the remaining elements are skipped.
                        var rootEl = System.Xml.Linq.XDocument.Parse(inputConfigXml).Elements().FirstOrDefault();
                        foreach (var elX in rootEl.Elements())
                        {
                            if (elX.Name.ToString() == "ComboBox")
                            {
                                System.Windows.Controls.ComboBox newcb = new System.Windows.Controls.ComboBox
                                {
                                    ToolTip = elX.Attribute("ToolTip")?.Value?.Replace("\\n", "\n")
                                };
                                itemsToCustomValues.Add(newcb);
                                // Tag holds the Key under which this field's value is sent.
                                newcb.Tag = elX.Attribute("Key").Value;
                                newcb.DisplayMemberPath = "Value";
                                // The options are KeyValuePair items that display their Value.
                                // SelectedValuePath is not set, so SelectedValue later returns the
                                // whole pair, and its Key is what gets sent.
                                newcb.ItemsSource = elX.Elements().Select(x =>
                                    new KeyValuePair<string, string>(
                                        x.Attribute("Key").Value, x.Attribute("Value").Value)).ToArray();

                                System.Windows.Controls.DockPanel dp = new System.Windows.Controls.DockPanel();
                                dp.Children.Add(new System.Windows.Controls.TextBlock()
                                    {Text = elX.Attribute("Value").Value?.Replace("\\n", "\n")});
                                dp.Children.Add(newcb);
                                sp.Children.Add(dp);
                            }

                            if (elX.Name.ToString() == "TextBox")
                            {
                                System.Windows.Controls.TextBox newtb = new System.Windows.Controls.TextBox
                                {
                                    AcceptsReturn = true, TextWrapping = TextWrapping.Wrap,
                                    ToolTip = elX.Attribute("ToolTip")?.Value?.Replace("\\n", "\n")
                                };
                                itemsToCustomValues.Add(newtb);
                                newtb.Tag = elX.Attribute("Key").Value;

                                System.Windows.Controls.DockPanel dp = new System.Windows.Controls.DockPanel();
                                dp.Children.Add(new System.Windows.Controls.TextBlock()
                                    {Text = elX.Attribute("Value").Value?.Replace("\\n", "\n")});
                                dp.Children.Add(newtb);
                                sp.Children.Add(dp);
                            }

                            if (elX.Name.ToString() == "CheckBox")
                            {
                                System.Windows.Controls.CheckBox newcb = new System.Windows.Controls.CheckBox
                                    {ToolTip = elX.Attribute("ToolTip")?.Value?.Replace("\\n", "\n")};
                                itemsToCustomValues.Add(newcb);
                                newcb.Tag = elX.Attribute("Key").Value;
                                // The box starts as null in three-state mode. An untouched box
                                // therefore yields no value and is left out of the sent string,
                                // unlike an explicit false.
                                newcb.IsThreeState = true;
                                newcb.IsChecked = null;
                                System.Windows.Controls.DockPanel dp = new System.Windows.Controls.DockPanel();
                                dp.Children.Add(new System.Windows.Controls.TextBlock()
                                    {Text = elX.Attribute("Value").Value?.Replace("\\n", "\n")});
                                dp.Children.Add(newcb);
                                sp.Children.Add(dp);
                            }
                        }
                    }
                    catch
                    {
                    }

                    System.Windows.Controls.Button b = new System.Windows.Controls.Button();
                    b.HorizontalAlignment = HorizontalAlignment.Right;
                    b.Content = "Отправить в МИК";
                    b.Click += (oo, ee) =>
                    {
                        if (DXMessageBox.Show(mikWnd, "Вы уверены, что хотите отправить проект контракта в МИК?",
                                "Отправка проекта в МИК!", MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                            MessageBoxResult.Yes)
                        {
                            string customVals = null;
                            try
                            {
                                // Each field with a non-blank value appends "Key=value;" to
                                // customVals, in the order the configuration listed the fields.
                                // Unselected combos, null check boxes and blank text are skipped;
                                // if no field has a value, customVals stays null. CR and LF become
                                // the two-character sequences \r and \n, and ";" becomes "#dc;".
                                // Example: box "urgent" checked and text box "note" holding "a;b"
                                // give "urgent=True;note=a#dc;b;".
                                foreach (var customVal in itemsToCustomValues)
                                {
                                    object givenVal = null;
                                    if (customVal is System.Windows.Controls.ComboBox cb)
                                        givenVal = ((KeyValuePair<string, string>?)cb.SelectedValue)?.Key;
                                    if (customVal is System.Windows.Controls.TextBox tb)
                                        givenVal = tb.Text;
                                    if (customVal is System.Windows.Controls.CheckBox ch)
                                        givenVal = ch.IsChecked;

                                    if (!string.IsNullOrWhiteSpace(givenVal?.ToString()))
                                        customVals += customVal.Tag?.ToString() + "=" +
                                                      givenVal?.ToString().Replace("\r", "\\r").Replace("\n", "\\n")
                                                          .Replace("=", "#eq;").Replace(";", "#dc;") + ";";
                                }
                            }
                            catch (Exception exc)
                            {
                                // If reading a control throws, the string sent starts with
                                // "!ERROR!", followed by what had been collected so far, a
                                // semicolon and the exception message.
                                customVals = "!ERROR!" + customVals + ";" + exc.Message;
                            }

                            // Only a true result closes the window. False keeps it open, with a
                            // message saying the sending is not finished yet.
                            if (ServerProxyCommon.Instance.SendProjectToMIK(Convert.ToInt32(order["Order_Id"]),
                                customVals))
                                mikWnd.Close();
                            else
                                DXMessageBox.Show(mikWnd, "Отправка ещё не окончена");
                        }
                    };

                    sp.Children.Add(b);

                    mikWnd.ShowDialog();
                }
            }
            else
            {
                DXMessageBox.Show("Не выбрана заявка.");
            }
        }

        /// <summary>
        /// Отображает PopUp с цветовой легендой статусов заявок.
        /// </summary>
        private void DisplayColorLegend(object sender, RoutedEventArgs e)
        {
            LegendPopUp.IsOpen = !LegendPopUp.IsOpen;
        }

        /// <summary>
        /// Установка координат PopUp с цветовой легендой. Если не устанавливать их вручную,
        /// то popUp показывается по центру окна.
        /// </summary>
        private void OrderCategoriesList_Loaded(object sender, RoutedEventArgs e)
        {
            // The offset is the button width minus the legend grid width; e.g. 100 − 300 = −200
            // moves the popup 200 units to the left. Both are ActualWidth values, which are set by
            // layout.
            LegendPopUp.HorizontalOffset = LegendButton.ActualWidth - LegendGrid.ActualWidth;
        }

        /// <summary>
        /// Переключает отображение PopUp с цветовой легендой статусов заявок.
        /// </summary>
        private void DisplayColorLegend(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Same toggle as the routed-event overload, for handlers that pass mouse event
            // arguments.
            LegendPopUp.IsOpen = !LegendPopUp.IsOpen;
        }

        private void SetIgnoringSentOrders(bool ignoring)
        {
            // Without the AllowUseIgnoringCountOfOrdersToSent right, nothing is sent and no row
            // changes.
            if (PermissionSet.LocalPermissions["Order", "AllowUseIgnoringCountOfOrdersToSent"])
            {
                var selectedItems = dgMain.SelectedItems.Cast<DataRowView>().ToArray();

                if (selectedItems.Any())
                {
                    // The ids are joined with spaces and the trailing space is trimmed; e.g.
                    // orders 12 and 15 give "12 15".
                    string orderIdsString = selectedItems.Aggregate(string.Empty,
                        (current, orderRow) => current + orderRow["Order_Id"] + " "
                    ).Trim();

                    string errorText = ServerProxyCommon.Instance.SetIgnoringSentOrders(orderIdsString, ignoring);

                    // A null or empty error text means the server accepted the change.
                    if (!string.IsNullOrEmpty(errorText))
                    {
                        DXMessageBox.Show(this, errorText, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else
                    {
                        // On success the rows are updated in place instead of reloading, so the
                        // selection handler sees the new flags. On error, no local row is touched.
                        selectedItems.ForEach(orderRow => orderRow["IgnoringSentOrders"] = ignoring);
                    }
                }
            }
        }

        private void MiIgnoreAllowedCountSentOrders_Click(object sender, RoutedEventArgs e)
        {
            // The menu item's IsChecked value at click time becomes the requested flag, so the
            // check mark and the state sent to the server agree.
            if ((sender as MenuItem).IsChecked)
                SetIgnoringSentOrders(true);
            else
                SetIgnoringSentOrders(false);
        }

        /// <summary>
        /// Включено ли использование функционала создания заявок
        /// </summary>
        public bool AllowCreateTicket => Velvotra.Common.Parameters.Instance["UseHelpDesk"];

        private void btnCreateTicket_Click(object sender, RoutedEventArgs e)
        {
            if (dgMain.SelectedItems != null)
            {
                var rows = dgMain.SelectedItems.Cast<DataRowView>().ToList();
                if (rows.Count > 0)
                {

                    // One TicketEntity is built per selected row, with the order id as a number
                    // and as text and with the OrdersTicket service type. All of them go to
                    // OnOrderTicketClick in a single call.
                    var ticketEntities = rows.Select(x =>
                            new TicketEntity(Convert.ToInt32(x["Order_Id"]), HelpDesk.ServiceTypeEnum.OrdersTicket, x["Order_Id"].ToString())).
                            ToList();

                    OnOrderTicketClick(this, new TicketEntityEventArgs(ticketEntities));
                }
                else
                {
                    MessageBox.Show("Не выбрана заявка.");
                }
            }
        }
        
        private void btnCreatePlanPos_Click(object sender, RoutedEventArgs e)
        {
            if (dgMain.SelectedItems != null)
            {
                var rows = dgMain.SelectedItems.Cast<DataRowView>().ToList();
                if (rows.Count > 0)
                {
                    var orderIds = rows.Select(plan => Convert.ToInt32(plan["Order_Id"])).ToList();
                    // The pre-check shows dialogs, so from the background work it is run on the UI
                    // thread through Dispatcher.Invoke, and its answer is awaited before the
                    // server is asked to create anything.
                    _myBackgroundWorker.UseBackgroundWorker((o, args) =>
                    {
                        IsMainDataLoading = true;
                        
                        bool canCreateOrder =
                            Dispatcher.Invoke(() => CheckOrderBeforePlanPosCreation(orderIds));

                        // If the check refuses, args.Result stays unset, and the completion
                        // callback reports that no row was created.
                        if (canCreateOrder)
                        {
                            args.Result = ServerProxyCommon.Instance.CreatePlanPosFromOrders(orderIds);
                        }

                    }, (o, args) =>
                    {
                        // An error, or any result that is not PlanPos2020Data, counts as failure.
                        // On success the new row opens in wnd_PlanPosEdit owned by this control,
                        // and the registry reloads after that window closes.
                        var planPosData = args.Error == null ? args.Result as PlanPos2020Data : null;
                        if (planPosData != null)
                        {
                            new wnd_PlanPosEdit(planPosData, false) {OwnerAny = this}.ShowDialog();
                            RefreshData();
                        }
                        else
                            DXMessageBox.Show(this, "Строка ПГ не создана!", "Создание строки ПГ", MessageBoxButton.OK,
                                MessageBoxImage.Error);

                        // The loading flag is cleared in both outcomes.
                        IsMainDataLoading = false;
                    });
                }
                else
                {
                    MessageBox.Show("Не выбрана заявка.");
                }
            }
        }

        private bool CheckOrderBeforePlanPosCreation(List<int> orderIds)
        {
            // A server exception is turned into a single "Ошибка сервера" error entry, so the user
            // sees it in the same result dialog instead of the call throwing. The bool returned
            // here is the answer from ShowCheckResultsAndAsk.
            List<ErrorMessage> checkResult = new List<ErrorMessage>();

            try
            {
                checkResult.AddRange(ServerProxyCommon.Instance.CheckOrderBeforePlanPosCreation(orderIds));
            }
            catch
            {
                checkResult.Add(new ErrorMessage("Ошибка сервера", MessageType.Error));
            }

            return GeneralMethods.ShowCheckResultsAndAsk(this, checkResult,
                "Невозможно создать заявку.",
                "Некоторые данные внесены некорректно, продолжить?", "", false);
        }

        /// <summary>
        /// Открыть окно со списком дополнительных документов, связанных с текущей заявкой
        /// </summary>
        private void btnAdditionalDocs_Click(object sender, RoutedEventArgs e)
        {
            DataRowView drv = dgMain.SelectedItem as DataRowView;
            // With no selected row the id is null, and no window opens.
            int? orderId = drv == null ? (int?)null : Convert.ToInt32(drv["Order_Id"]);

            if (orderId != null)
            {
                // The document list window is disposed by the using block once its dialog closes.
                using (OrderDocList fld = new OrderDocList(GetAditionalDocsData(drv)))
                {
                    fld.ShowDialog();
                }
            }
        }

        private OrderDocumentsManager GetAditionalDocsData(DataRowView order)
        {
            // The customer details are merged into a fresh OrderDS and its expression columns are
            // updated before CheckAllowEditAditionalDocs decides. The manager gets the negation of
            // that answer, together with the order id, status and competition type.
            OrderDS customerDs = new OrderDS();
            customerDs.Merge(ServerProxyCommon.Instance.GetCustomerDetails(Convert.ToInt32(order["Cust_Id"])));
            Velvotra.Common.Utils.UpdateExpressions(customerDs);

            bool allowEditAdditionalDocs = CheckAllowEditAditionalDocs(order, customerDs);

            return new OrderDocumentsManager(Convert.ToInt32(order["Order_Id"]), !allowEditAdditionalDocs,
                Convert.ToString(order["Order_Status"]), Convert.ToInt32(order["Competition_Type"]), false);
        }

        /// <summary>
        /// Признак системы Миварел: колонкам национальных проектов задаётся свой стиль.
        /// </summary>
        private bool IsMivarel => SystemUUID.IsMivarel;

        /// <summary>
        /// Открыть текущую заявку на редактирование (как в реестре предварительных заявок: реквизиты
        /// заказчика в новом OrderDS и строка-носитель Cust_Id/Order_Id из этого набора); после закрытия окна реестр обновляется.
        /// </summary>
        private void Edit()
        {
            // Edit works on CurrentItem, the focused row, not on the selection. With several rows
            // selected, only the focused one opens.
            DataRowView order = dgMain.CurrentItem as DataRowView;
            if (order == null)
                return;
            int custId = Convert.ToInt32(order["Cust_Id"]);
            // The editor works on the row returned by GetOrderRow, which is built from a fresh
            // GetCustomerDetails load for the order's Cust_Id; it is given that row's OrderDS, not
            // the grid's row.
            OrderDS.OrderRow row = OrderEditorData.GetOrderRow(ServerProxyCommon.Instance.GetCustomerDetails(custId), custId, Convert.ToInt32(order["Order_Id"]));
            _wndOrderEdit = new Wnd_OrderEdit((OrderDS)row.Table.DataSet, row)
            {
                OperatorId = OperatorConfig.Instance.Common.Transport.UserId,
                CustomerId = custId,
                AccessOwnerChange = PermissionSet.LocalPermissions["Order", "ChangeOwner"],
                HavePermissionToSetOwner = HavePermissionToSetOwner
            };
            _wndOrderEdit.ShowDialog();
            // The registry reloads after the editor closes, whatever the dialog result.
            RefreshData();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            Edit();
        }

        /// <summary>
        /// Регистрация выбранных заявок.
        /// </summary>
        private void btnRegistaration_Click(object sender, RoutedEventArgs e)
        {
            if (dgMain.SelectedItems.Count > 0)
            {
                // All selected ids go to the registration window together, and the registry
                // reloads only when that window returns true.
                var wnd = new Wnd_OrderRegistrationEdit(dgMain.SelectedItems.Cast<DataRowView>().Select(row => Convert.ToInt32(row["Order_Id"])).ToArray());
                if (wnd.ShowDialog() == true)
                    RefreshData();
            }
        }

        /// <summary>
        /// Перевод текущей заявки в статус status. Текст ошибки сервера показывается пользователю.
        /// </summary>
        private void SignChangeStatusForCurrentOrder(string status)
        {
            // The id comes from the focused row and is null when no order is focused.
            int? orderId = dgMain_CurrentItem_Row_Order_Id;
            if (orderId == null)
            {
                MessageBox.Show("Не выбрана заявка.");
                return;
            }
            // The status change is sent for a single-element id array.
            string errorMessage = ClientUtils.ChangeOrderStatus(new[] { orderId.Value }, status, null);
            if (!string.IsNullOrEmpty(errorMessage))
                DXMessageBox.Show(this, errorMessage, "Смена статуса заявки", MessageBoxButton.OK, MessageBoxImage.Error);
            else
                RefreshData();
        }

        /// <summary>
        /// Пользователи выбранного уполномоченного органа из UsersEtalon (таблица tableName, пересоздаётся при каждом вызове).
        /// </summary>
        private DataTable PrepareUsersTable(string tableName)
        {
            // The DataContext must be an ObjectDataProvider whose Data is a DataSet; otherwise
            // this line throws.
            var fullDataset = (DataSet)(DataContext as System.Windows.Data.ObjectDataProvider).Data;
            var fullList = fullDataset.Tables["UsersEtalon"];

            var filteredList = new DataTable(tableName);
            filteredList.Columns.Add("User_Id", typeof(String));
            filteredList.Columns.Add("User_Name", typeof(String));
            filteredList.Columns.Add("Full_Name", typeof(String));

            // Without a selected agency or a UsersEtalon table, the table stays empty but is still
            // stored and passed on below.
            if (GlobalOperatorInfo.SelectedAuthorizedAgency != null && fullList != null)
            {
                // Only users whose User_Org_Id equals the selected agency's Id are copied, so
                // users with a null org id are never included.
                foreach (var user in fullList.AsEnumerable().Where(row => row.Field<Int32?>("User_Org_Id") == GlobalOperatorInfo.SelectedAuthorizedAgency.Id))
                    filteredList.LoadDataRow(new object[] { user.Field<String>("User_Id"), user.Field<String>("User_Name"), user.Field<String>("Full_Name") }, false);
            }

            // A DataSet refuses two tables with the same name, so the previous copy is removed
            // before the new table is added.
            if (fullDataset.Tables.Contains(tableName))
                fullDataset.Tables.Remove(tableName);
            fullDataset.Tables.Add(filteredList);

            CustomFilterControl.InsertNullAvailableCheckBoxListItem(filteredList, "User_Id", "Full_Name");
            return filteredList;
        }

        /// <summary>
        /// Исполнители (фильтр по исполнителю, смена исполнителя).
        /// </summary>
        private DataTable PrepareAndGetUsersList()
        {
            return PrepareUsersTable("Users");
        }

        /// <summary>
        /// Пользователи для фильтра по сотруднику отдела, сформировавшего заявку.
        /// </summary>
        private DataTable PrepareAndGetUserOtdelFormList()
        {
            return PrepareUsersTable("UsersOtdelForm");
        }

        /// <summary>
        /// Значение колонки columnName строки источника с индексом listSourceRowIndex (null, если колонки нет).
        /// </summary>
        private object GetSourceCellValue(int listSourceRowIndex, string columnName)
        {
            // The row is looked up by its index in the data source; a missing row or a missing
            // column gives null instead of an exception.
            var row = dgMain.GetRowByListIndex(listSourceRowIndex) as DataRowView;
            if (row != null && row.Row.Table.Columns.Contains(columnName))
                return row[columnName];
            return null;
        }

        /// <summary>
        /// Фильтр "по заявке" для связанного реестра: Order_Id выбранной строки.
        /// </summary>
        private FilterData GetOrderIdFilterData(DataRowView row)
        {
            // The receiving registry gets the order id as text under the field name OrderId.
            return new FilterData(null, null, null) { TextValue = row["Order_Id"].ToString(), FieldName = "OrderId" };
        }

        private void OrderIdCell_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A click on the id label opens the editor for the focused row.
            if (sender is Label && dgMain.SelectedItem is DataRowView)
                Edit();
        }

        private void PurchasePlanCell_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender is Label && dgMain.SelectedItem is DataRowView row)
                OnOrderPurchasePlanCellClick(this, new CellClickEventArgs { Source = this, FilterData = GetOrderIdFilterData(row) });
        }

        private void CoopCompTemplateCell_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender is Label && dgMain.SelectedItem is DataRowView row)
            {
                // Worked cases for the rule below: a missing column gives "1", DBNull or false
                // gives "0", and true gives "1", because "0" is chosen only when the column exists
                // and its value is not true.
                var filterData = GetOrderIdFilterData(row);
                // "0" - типовой шаблон (заявка не на совместные торги), "1" - шаблон совместных торгов.
                filterData.TextValueEx = (row.Row.Table.Columns.Contains("IsCooperativeCompetiton") && row["IsCooperativeCompetiton"] as bool? != true) ? "0" : "1";
                OnOrderCoopCompTemplateCellClick(this, new CellClickEventArgs { Source = this, FilterData = filterData });
            }
        }

        private void PreliminaryOrderCell_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender is Label && dgMain.SelectedItem is DataRowView row)
                OnOrderPreliminaryOrderCellClick(this, new CellClickEventArgs { Source = this, FilterData = GetOrderIdFilterData(row) });
        }

        private void DogovorCell_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender is Label && dgMain.SelectedItem is DataRowView row)
                OnOrderDogovorCellClick(this, new CellClickEventArgs { Source = this, FilterData = GetOrderIdFilterData(row) });
        }

        /// <summary>
        /// Переход к предыдущей заявке: реестр фильтруется по её номеру из колонки PreviousOrderLink.
        /// </summary>
        private void PreviousOrderCell_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Nothing happens unless the sender is a label, a row is selected and its
            // PreviousOrderLink is not null.
            if (!(sender is Label) || !(dgMain.SelectedItem is DataRowView row) || row.Row.IsNull("PreviousOrderLink"))
                return;
            // Other filters are cleared first, so the registry shows only the previous order. The
            // auto-filter row is refreshed to show the new value before the data reloads.
            ClearFilter();
            FilterDictionary["Order_Id"] = new FilterData(null, null, null) { TextValue = row["PreviousOrderLink"].ToString(), FieldName = "Order_Id" };
            RefreshAutoFilterRowValues();
            RefreshData();
        }
    }
}
