/*
 * Handles the order registry's action buttons. Most of them read the current or selected grid
 * rows, stop with a message when nothing is chosen, and often have the server check the order
 * before acting. They then call the server or open a window and reload the registry with
 * RefreshData. Creating an order takes the customer either from the logged-in client or from a
 * directory dialog. Signing runs a chain of steps: permission check, order check, container
 * choice, certificate check, report rendering and a detached signature. Every outcome of that
 * chain goes into one message list. Preview, history, signatures and the preorder file don't
 * refresh the registry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using Velvotra.Common.Order;
using Velvotra.Common.WPF.Customer;
using Velvotra.Common.WPF.Order;
using Velvotra.Common.WPF.Signs;
using Velvotra.Common.WPF.Tools;
using Velvotra.Cryptography.Providers;
using Velvotra.DataSets;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Security;

namespace Velvotra.Client.Operator.WPF.Orders
{
    /// <summary>
    /// Кнопки панели действий реестра заявок.
    /// </summary>
    public partial class UCOrders
    {
        /// <summary>
        /// «Утвердить исполнителя»: ни код, ни операции сервера этого не делают, поэтому в разметке его нет;
        /// ApplyColumnsPremissionsScheme только показывает или скрывает его.
        /// </summary>
        private readonly MenuItem miApprovedOwner = new MenuItem();

        /// <summary>
        /// Выбор заказчика новой заявки (как при создании заявки из реестра торгов).
        /// </summary>
        private CustomerDetailDS.CustomerRow SelectCustomer()
        {
            // The form is disposed when the using block ends, so SelectedCustomer is read inside
            // it.
            using (CustomerDirForm customerDirForm = new CustomerDirForm("Выбор владельца заявки:"))
            {
                customerDirForm.AllowSelect = true;
                // Users tied to their own customer cannot add customers in the directory and are
                // restricted through ParentCustomer set to their customer. Other users may add
                // customers.
                customerDirForm.AllowAdd = !PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"];
                if (!customerDirForm.AllowAdd)
                {
                    customerDirForm.ParentCustomer = GlobalClientInfo.CustomerId;
                }
                customerDirForm.CustId = GlobalClientInfo.CustomerId;
                // Any result other than OK, such as a cancel, returns null, and the caller then
                // abandons creation.
                return customerDirForm.ShowDialog() == System.Windows.Forms.DialogResult.OK ? customerDirForm.SelectedCustomer : null;
            }
        }

        /// <summary>
        /// Новая заявка в окне заявки по начальным данным заказчика (GetStartOrderData); после закрытия окна реестр обновляется.
        /// </summary>
        private void btnCreate_Click(object sender, RoutedEventArgs e)
        {
            int customerId;
            // A user tied to a customer with no child customers has nothing to choose, so the
            // order goes to that user's own customer without a dialog. Otherwise a cancelled
            // choice stops creation.
            if (PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"] && !GlobalClientInfo.CustomerHasChild)
            {
                customerId = GlobalClientInfo.CustomerId;
            }
            else
            {
                CustomerDetailDS.CustomerRow customerRow = SelectCustomer();
                if (customerRow == null)
                    return;
                customerId = customerRow.Cust_Id;
            }
            // A null reply aborts silently, with no message and no refresh.
            DataSet startOrderData = ServerProxyCommon.Instance.GetStartOrderData(customerId, GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
            if (startOrderData == null)
                return;
            // The start data is merged into a typed OrderDS, which is the form Wnd_OrderEdit
            // takes.
            OrderDS orderDS = new OrderDS();
            orderDS.Merge(startOrderData);
            new Wnd_OrderEdit(orderDS)
            {
                OperatorId = OperatorConfig.Instance.Common.Transport.UserId,
                CustomerId = customerId,
                AccessOwnerChange = PermissionSet.LocalPermissions["Order", "ChangeOwner"],
                HavePermissionToSetOwner = HavePermissionToSetOwner
            }.ShowDialog();
            // This runs after the modal window closes, whether or not an order was saved.
            RefreshData();
        }

        /// <summary>
        /// Копия текущей заявки (CopyOrder; признак true - заявка из несостоявшейся, см. btnCreateLinked_Click).
        /// </summary>
        private void btnCopy_Click(object sender, RoutedEventArgs e)
        {
            // A null value means no current row, and the copy is refused with a message.
            int? orderId = dgMain_CurrentItem_Row_Order_Id;
            if (orderId == null)
            {
                MessageBox.Show("Не выбрана заявка.");
                return;
            }
            if (DXMessageBox.Show(this, "Создать копию заявки " + dgMain_CurrentItem_Row_OrderIdOrReestrNumber + "?", "Копирование заявки",
                    MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;
            // The new copy becomes visible only through the RefreshData that follows.
            ServerProxyCommon.Instance.CopyOrder(orderId.Value, false);
            RefreshData();
        }

        /// <summary>
        /// Мастер импорта заявки из таблицы (OrderImportMaster): способы определения поставщика - из справочника.
        /// </summary>
        private void btnImport_Click(object sender, RoutedEventArgs e)
        {
            // Catalog entries become (text, code) pairs in catalog order and are handed to the
            // master together with the customer and its child flag.
            List<Pair<string, int>> competitionTypes = Catalogs.Competition_Types
                .Select(type => new Pair<string, int>(type.Competition_Type_Text, type.Competition_Type)).ToList();
            using (OrderImportMaster importMaster = new OrderImportMaster(GlobalClientInfo.CustomerId, competitionTypes, GlobalClientInfo.CustomerHasChild))
            {
                if (importMaster.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    RefreshData();
            }
        }

        /// <summary>
        /// Заявка из выбранных заявок (CreateOrderFromOrders) после проверки CheckCoopOrderBeforeOrderCreation;
        /// заявки передаются номерами через пробел, как при импорте данных совместной заявки в окне заявки.
        /// </summary>
        private void btnCreateOrderFromOrders_Click(object sender, RoutedEventArgs e)
        {
            // This uses every selected row, not only the current one.
            List<DataRowView> rows = dgMain.SelectedItems.Cast<DataRowView>().ToList();
            if (rows.Count == 0)
            {
                MessageBox.Show("Не выбрана заявка.");
                return;
            }
            // For example, selected rows with Order_Id 12 and 40 give "12 40". The same string
            // goes to both the check and the creation call.
            string orders = string.Join(" ", rows.Select(row => row["Order_Id"]));
            if (!GeneralMethods.ShowCheckResultsAndAsk(this, ServerProxyCommon.Instance.CheckCoopOrderBeforeOrderCreation(orders, null),
                    "Невозможно создать заявку.", "Некоторые данные внесены некорректно, продолжить?"))
                return;
            ServerProxyCommon.Instance.CreateOrderFromOrders(orders);
            RefreshData();
        }

        /// <summary>
        /// История изменений текущей заявки (журнал документа "Order").
        /// </summary>
        private void btnHistory_Click(object sender, RoutedEventArgs e)
        {
            int? orderId = dgMain_CurrentItem_Row_Order_Id;
            if (orderId == null)
            {
                MessageBox.Show("Не выбрана заявка.");
                return;
            }
            // Null journal data means nothing is shown, with no message.
            var webJournalHistory = ServerProxyCommon.Instance.GetWebDocJournalRootData("Order", orderId.Value);
            if (webJournalHistory != null)
            {
                new Wnd_History(webJournalHistory) { ShowData = true, OwnerAny = this }.ShowDialog();
            }
        }

        /// <summary>
        /// Подписи текущей заявки.
        /// </summary>
        private void btnCertificate_Click(object sender, RoutedEventArgs e)
        {
            int? orderId = dgMain_CurrentItem_Row_Order_Id;
            if (orderId == null)
            {
                MessageBox.Show("Не выбрана заявка.");
                return;
            }
            // Both the id and the registry number are passed, and the window opens in order mode.
            new Wnd_SignsListManager(orderId.Value, dgMain_CurrentItem_Row_ReestrNumber, SignsListMode.Order).ShowDialog();
        }

        /// <summary>
        /// Подпись текущей заявки, как в окне заявки: проверка заявки, выбор контейнера, проверка сертификата
        /// (CheckIfUserCanSign), подпись отчёта "OrderSign" (AddOrderSign).
        /// </summary>
        private void btnSign_Click(object sender, RoutedEventArgs e)
        {
            // The row is read directly because the permission key below also needs its
            // Order_Status.
            DataRowView order = dgMain.CurrentItem as DataRowView;
            if (order == null)
            {
                MessageBox.Show("Не выбрана заявка.");
                return;
            }
            int orderId = Convert.ToInt32(order["Order_Id"]);
            // Two rights are needed: the general sign right and a right per status. For example,
            // Order_Status 3 gives the key "3-Sign".
            if (!PermissionSet.LocalPermissions["Order", "SignOrder"] || !PermissionSet.LocalPermissions["Order", string.Format("{0}-Sign", order["Order_Status"])])
            {
                DXMessageBox.Show(this, "Недостаточно прав!", "Подпись заявки", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // The order is checked on the server before any container dialog, so a failing check
            // never reaches certificate or report work.
            if (!GeneralMethods.ShowCheckResultsAndAsk(this, ServerProxyCommon.Instance.CheckOrderBeforeSend(orderId, string.Empty, false, true),
                    "Подпись заявки невозможна, так как заявка заполнена с ошибками.",
                    "При проверке заявки обнаружены предупреждения. Подписать заявку?"))
                return;
            // A null value means the container choice was cancelled.
            string containerName = CryptoProProvider.ShowSelectContainerDialog();
            if (containerName == null)
                return;

            // All outcomes, success included, are collected here and shown once at the end.
            List<ErrorMessage> errors = new List<ErrorMessage>();
            using (CryptoProProvider provider = new CryptoProProvider(containerName, false))
            {
                // The server vets the certificate first. Any message it returns skips report
                // rendering and signing but is still shown.
                errors.AddRange(ServerProxyCommon.Instance.CheckIfUserCanSign(orderId, provider.GetProviderCertificate().RawData));
                if (!errors.Any())
                {
                    try
                    {
                        // A missing report becomes an error entry instead of an exception.
                        Report orderSignReport = ClientReport.List.GetReportByMappingCatalog("OrderSign");
                        if (orderSignReport == null)
                            errors.Add(new ErrorMessage("Список отчетов не был получен", MessageType.Error));
                        else
                        {
                            ClientReport report = new ClientReport(orderSignReport);
                            // The order id goes into the first parameter by position, whereas
                            // preview sets Order_Id by name.
                            report.Parameters[0].Value = orderId;
                            // The same rendered MHTML body is both signed and sent to
                            // AddOrderSign, so the signature matches the stored document.
                            ReportRenderResult reportResult = report.Render("MHTML");
                            if (reportResult == null)
                                errors.Add(new ErrorMessage("Не удалось получить результат отчета", MessageType.Error));
                            else if (!ServerProxyCommon.Instance.SatisfyCertificateTimeAction(provider.GetProviderCertificate().NotBefore, provider.GetProviderCertificate().NotAfter))
                                errors.Add(new ErrorMessage("Время действия сертификата уже кончилось, или ещё не наступило.", MessageType.Error));
                            else
                            {
                                // The signature is detached, which is why the report body is sent
                                // alongside it.
                                byte[] sign = CryptoProProvider.CreateDetachedMessageSignature(reportResult.ReportBody, provider.GetProviderCertificate());
                                // A null reply means success. Any text is the server's reason for
                                // failure and is built into the error entry.
                                string resultMes = ServerProxyCommon.Instance.AddOrderSign(orderId, provider.GetProviderCertificate().RawData, reportResult.ReportBody, sign);
                                errors.Add(resultMes == null
                                    ? new ErrorMessage("Заявка успешно подписана.", MessageType.Information)
                                    : new ErrorMessage("Подпись заявки " + dgMain_CurrentItem_Row_OrderIdOrReestrNumber + " завершилась неудачей. " + resultMes + ". Обратитесь, пожалуйста, в техническую поддержку за помощью.", MessageType.Error));
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception from lookup, rendering, the time check or signing becomes
                        // an error entry, so the results dialog and the refresh below still run.
                        errors.Add(new ErrorMessage("Подпись заявки завершилась неудачей. Вероятно, отсутствует отчет по заявке. Обратитесь, пожалуйста, в техническую поддержку за помощью." + Environment.NewLine + ex.Message, MessageType.Error));
                    }
                }
            }
            // The results are shown and the registry refreshes even when an early step produced
            // the only message.
            GeneralMethods.ShowCheckResults(this, errors, null, "Подпись заявки");
            RefreshData();
        }

        /// <summary>
        /// Согласование текущей заявки (решение и комментарий, с подписью или без).
        /// </summary>
        private void btnApprove_Click(object sender, RoutedEventArgs e)
        {
            int? orderId = dgMain_CurrentItem_Row_Order_Id;
            if (orderId == null)
            {
                MessageBox.Show("Не выбрана заявка.");
                return;
            }
            // The registry refreshes only when the dialog returns true; a cancel leaves it as it
            // is.
            if (new Wnd_OrderApprovalEdit(orderId.Value).ShowDialog() == true)
                RefreshData();
        }

        /// <summary>
        /// Печатная форма текущей заявки (отчёт, сопоставленный каталогу "Order").
        /// </summary>
        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            int? orderId = dgMain_CurrentItem_Row_Order_Id;
            if (orderId == null)
            {
                MessageBox.Show("Не выбрана заявка.");
                return;
            }
            Report report = ClientReport.List.GetReportByMappingCatalog("Order");
            if (report == null)
            {
                DXMessageBox.Show(this, "Отчет не найден или у вас недостаточно прав для его выполнения.", "Печать заявки",
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // The parameter is set by name, so the report must define Order_Id.
            report.Parameters["Order_Id"].Value = orderId.Value;
            // The form is disposed after its modal view closes.
            using (UniversalReportForm uniReportForm = new UniversalReportForm(report))
            {
                uniReportForm.ShowDialog();
            }
        }

        /// <summary>
        /// Торги из выбранных заявок (ClientUtils.MakeGeneralCompetitionFromOrder) после проверки CheckOrderBeforeCompetitionCreation.
        /// </summary>
        private void btnCreateCompetition_Click(object sender, RoutedEventArgs e)
        {
            // Each selected row's Order_Id is converted, so a DBNull or non-numeric value throws
            // here.
            int[] orderIds = dgMain.SelectedItems.Cast<DataRowView>().Select(row => Convert.ToInt32(row["Order_Id"])).ToArray();
            if (orderIds.Length == 0)
            {
                MessageBox.Show("Не выбрана заявка.");
                return;
            }
            if (!GeneralMethods.ShowCheckResultsAndAsk(this, ServerProxyCommon.Instance.CheckOrderBeforeCompetitionCreation(orderIds),
                    "Невозможно создать торги.", "Некоторые данные внесены некорректно, продолжить?"))
                return;
            // A null value means success. Any text is shown as an error, and the registry
            // refreshes in both cases.
            string errorMessage = ClientUtils.MakeGeneralCompetitionFromOrder(orderIds);
            if (errorMessage != null)
                DXMessageBox.Show(this, errorMessage, "Создание торгов", MessageBoxButton.OK, MessageBoxImage.Error);
            RefreshData();
        }

        /// <summary>
        /// Договор по текущей заявке (CreateDogovorFromOrder) после проверки CheckOrderBeforeDogovorCreation.
        /// </summary>
        private void btnCreateDogovor_Click(object sender, RoutedEventArgs e)
        {
            int? orderId = dgMain_CurrentItem_Row_Order_Id;
            if (orderId == null)
            {
                MessageBox.Show("Не выбрана заявка.");
                return;
            }
            if (!GeneralMethods.ShowCheckResultsAndAsk(this, ServerProxyCommon.Instance.CheckOrderBeforeDogovorCreation(orderId.Value),
                    "Невозможно создать договор.", "Некоторые данные внесены некорректно, продолжить?"))
                return;
            // The success message follows as soon as this call returns.
            ServerProxyCommon.Instance.CreateDogovorFromOrder(orderId.Value);
            DXMessageBox.Show(this, "Договор создан.", "Создание договора", MessageBoxButton.OK, MessageBoxImage.Information);
            RefreshData();
        }

        /// <summary>
        /// «Предзаявка» (регион chita): файл обмена RQ по текущей заявке, как RQ_create_Click старого реестра заявок (UC_Orders).
        /// </summary>
        private void btnPreorder_Click(object sender, RoutedEventArgs e)
        {
            // Without a current order the button does nothing and, unlike the other buttons, shows
            // no message.
            int? orderId = dgMain_CurrentItem_Row_Order_Id;
            if (orderId == null)
                return;
            using (MessagesListForm msg = new MessagesListForm())
            {
                Velvotra.Common.WPF.Tools.StructuredTextReport.RQ rqOrder = new Velvotra.Common.WPF.Tools.StructuredTextReport.RQ();
                // When Load fails, only LoadErrors are listed. When it succeeds, the warnings are
                // listed together with the saved file name.
                if (rqOrder.Load(orderId.Value, OperatorConfig.Instance.Common.Transport.UserId))
                {
                    // A null or empty ReportFilePath falls back to the relative folder .\rq, which
                    // resolves against the process's current directory.
                    string path = (String.IsNullOrEmpty(OperatorConfig.Instance.ReportFilePath))
                                      ? @".\rq"
                                      : OperatorConfig.Instance.ReportFilePath;
                    string result = rqOrder.SaveFile(path);

                    foreach (String warningMsg in rqOrder.LoadWarnings)
                        msg.AddMessage(warningMsg, MessageType.Warning);

                    msg.AddMessage(String.Format("Формирование прошло успешно! Файл сохранен под именем {0}", result),
                                   MessageType.Information);
                }
                else
                {
                    foreach (String warningMsg in rqOrder.LoadErrors)
                        msg.AddMessage(warningMsg, MessageType.Error);
                }
                // One modal list shows the messages for either outcome.
                msg.ShowDialog();
            }
        }
    }
}
