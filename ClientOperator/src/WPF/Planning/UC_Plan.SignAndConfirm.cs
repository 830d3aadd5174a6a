/*
 * Handles the plan-schedule grid's buttons for creating a contract from a plan row, signing rows,
 * removing signatures, editing and merging rows, confirming a whole customer's plan for a period,
 * and cancelling a row. Each handler reads the selected DataRowView rows of dgMain, checks
 * permissions and row state, asks the user to confirm, and then calls ServerProxyCommon.Instance.
 * Long signing and checking work runs on a background worker. While it runs, IsMainDataLoading is
 * held true, and the completion callback shows the collected ErrorMessage list and calls
 * RefreshData when at least one message is not an error. SignPlanPos and ConfirmPlan share one
 * per-row loop: render the "PlanSign" report as MHTML, sign it detached with the chosen
 * container's certificate, and send it to the server.
 */
namespace Velvotra.Client.Operator.WPF.Planning
{
    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Grid;
    using Velvotra.Client.Common.WPF.Signs;
    using Velvotra.Common;
    using Velvotra.Common.Dogovors;
    using Velvotra.Common.WPF;
    using Velvotra.Common.WPF.Dogovors;
    using Velvotra.Common.WPF.Tools;
    using Velvotra.Common.WPF.Tools.InternalControls;
    using Velvotra.Cryptography;
    using Velvotra.Cryptography.Exceptions;
    using Velvotra.Cryptography.Providers;
    using Velvotra.Messages;
    using Velvotra.Messages.Entities;
    using Velvotra.Messages.Entities.Interfaces;
    using Velvotra.Security;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using ForwardForms = System.Windows.Forms;
    using PopupWindows;

    public partial class UC_Plan : ITools
    {
        #region ApiCommand Handlers

        private void btnCreateDogovor_Click(object sender, RoutedEventArgs e)
        {
            // The last selected row is the one acted on, but the selection count is still checked
            // so that exactly one row is required further down.
            var drv = GetLastSelectedItem();
            if (drv != null && dgMain.SelectedItems.Count > 0)
            {
                if (_allowCreateDogovorFromPlan)
                {
                    if (dgMain.SelectedItems.Count == 1)
                    {
                        // Only rows with Level 0 may be used; the error branch below calls this
                        // the current version of the plan.
                        if (Convert.ToInt32(drv.Row["Level"]) == 0)
                        {
                            // The row's Plan_Status must pass IsStatusFor under the
                            // "PlanStatusForDogovorCreation" key, otherwise the status text is
                            // reported as not allowed.
                            if (IsStatusFor(drv["Plan_Status"].ToString(), "PlanStatusForDogovorCreation"))
                            {
                                var errors = ServerProxyCommon.Instance.CheckPlanPosBeforeDogovorCreation(drv["PlanPosId"].ToString());
                                // Server-side check results are shown first, and the user may
                                // choose to continue despite them; only a true answer leads on to
                                // the final yes/no question.
                                if (GeneralMethods.ShowCheckResultsAndAsk(this, errors, "Невозможно " + CreateDogovorContent + ".",
                                        "Некоторые данные внесены некорректно, продолжить?", "", false))
                                    if (DXMessageBox.Show(this, "Вы действительно хотите " + CreateDogovorContent + " из выбранных строк плана?", CreateDogovorContent, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                                    {
                                        // The loading flag is raised only around the synchronous
                                        // server call that creates the contract from the row's
                                        // root position id and returns it.
                                        IsMainDataLoading = true;
                                        var dog = ServerProxyCommon.Instance.CreateDogovorFromPlanAndReturn(Convert.ToInt32(drv[_positionRootIdName]));
                                        IsMainDataLoading = false;
                                        if (dog != null)
                                        {
                                            FilterData filterData;
                                            // A contract with a positive TypeId opens in the WPF
                                            // edit window; one with no type, or a type of zero or
                                            // less, opens in the Windows Forms editor, which is
                                            // disposed by the using block.
                                            if (dog.TypeId.HasValue && dog.TypeId > 0)
                                            {
                                                new Wnd_DogovorEdit { Dogovor = dog, AllowEdit = true }.ShowDialog();
                                            }
                                            else
                                            {
                                                using (var wnd = new DogovorEditForm())
                                                {
                                                    wnd.Dogovor = dog;
                                                    wnd.ShowDialog();
                                                }
                                            }
                                            // The grid is refreshed after the editor closes so
                                            // that the new contract link shows on the plan row.
                                            RefreshData();
                                            filterData = new FilterData { TextValue = dog.Id.ToString(), FieldName = "dogovorid" };
                                            // Moving to the contract register is offered only to
                                            // users who hold either the register or the qualifier
                                            // permission, and the target is filtered on the new
                                            // contract's id.
                                            if ((PermissionSet.LocalPermissions["Dogovor", "UseDogovorRegister"] ||
                                                 PermissionSet.LocalPermissions["Dogovor", "UseDogovorQualifiers"]) &&
                                                DXMessageBox.Show("Перейти к Реестру договоров?", "Предупреждение",
                                                                  MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                                                MessageBoxResult.Yes)
                                            {
                                                this.OnPlanDogovorCellClick(this,
                                                                            new CellClickEventArgs
                                                                            {
                                                                                Source = this,
                                                                                FilterData = filterData
                                                                            });
                                            }
                                            // Returning here means the failure message below
                                            // appears only when the server returned no contract.
                                            return;
                                        }
                                        DXMessageBox.Show(this, "Создание завершилось не удачей!", CreateDogovorContent, MessageBoxButton.OK, MessageBoxImage.Error);
                                    }
                            }
                            else
                            {
                                DXMessageBox.Show(this, string.Format("Нельзя {0} из строки плана в статусе {1}.", this.CreateDogovorContent, drv["Plan_Status_Text"]), "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                        }
                        else
                        {
                            DXMessageBox.Show(this, CreateDogovorContent + " можно только из текущей версии плана.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                        }
                    }
                    else
                    {
                        // The message names how many rows are selected, for example "из 3
                        // закупок", and asks for a single row.
                        DXMessageBox.Show(this, string.Format("Невозможно {0} из {1} закупок, необходимо отметить только одну строку", this.CreateDogovorContent, this.dgMain.SelectedItems.Count), "Предупреждение", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                else
                {
                    DXMessageBox.Show(this, "Невозможно " + CreateDogovorContent, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void btnSign_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            // Signing needs the Planning/SignPlan permission; without it nothing else is checked.
            if (!PermissionSet.LocalPermissions["Planning", "SignPlan"])
            {
                DXMessageBox.Show(this, "Недостаточно прав", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            var drvList = dgMain.SelectedItems.Cast<DataRowView>().ToList();
            if (drvList.Count > 0)
            {
                // The question differs for one row and for many; with many it names the count and
                // warns that signing may take a while.
                if (DXMessageBox.Show(this, (drvList.Count > 1 ? string.Format("Вы действительно хотите подписать {0} строк плана-графика?  Это может занять некоторое время.", drvList.Count) : "Вы действительно хотите подписать строку плана-графика?"), "Подпись строк плана-графика", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // A null container name means the user cancelled the selection dialog, and
                    // then nothing is signed.
                    var containerName = CryptoProProvider.ShowSelectContainerDialog();
                    if (containerName != null)
                    {
                        // Positions are keyed by PlanPosId with their display name from PlanName,
                        // which is used in the result messages; a repeated id keeps only the last
                        // name.
                        var values = new Dictionary<int, string>();
                        foreach (var drv in drvList)
                        {
                            values[Convert.ToInt32(drv["PlanPosId"])] = PlanName(drv);
                        }
                        IsMainDataLoading = true;
                        // Signing runs on the background worker; this control is passed as owner
                        // so that SignPlanPos can show its prompt on the UI thread.
                        _backroundWorker.UseBackgroundWorker((object o, DoWorkEventArgs args) =>
                            {
                                try
                                {
                                    List<ErrorMessage> res = SignPlanPos(containerName, values, this);
                                    args.Result = res;
                                }
                                catch (CryptoAPIException ex)
                                {
                                    // A CryptoAPIException keeps its message in the report; any
                                    // other exception produces only the generic signing error.
                                    args.Result = new List<ErrorMessage>
                                    {
                                        new ErrorMessage("Ошибка при подписании строки плана-графика :" + (ex.Message ?? string.Empty), MessageType.Error)
                                    };
                                }
                                catch
                                {
                                    args.Result = new List<ErrorMessage> { new ErrorMessage("Ошибка при подписании строки плана-графика", MessageType.Error) };
                                }
                            }, (object o, RunWorkerCompletedEventArgs args) =>
                                {
                                    GeneralMethods.ShowCheckResults(this, args.Result as List<ErrorMessage>, "Отчёт");
                                    IsMainDataLoading = false;
                                    // The grid is reloaded only if some message is not an error,
                                    // for example when at least one row was signed.
                                    if (args.Result is List<ErrorMessage> && ((List<ErrorMessage>)args.Result).Any(p => p.Type != MessageType.Error))
                                        RefreshData();
                                });
                    }
                }
            }
        }

        /// <summary>
        /// Подписывает строку/-ки плана-графика по одному идентификатору.
        /// </summary>
        /// <param name="containerName">Имя контейнера, из которого будет получен сертификат, которым будет произведено подписание.</param>
        /// <param name="posIds">Список кодов строк плана-графика.</param>
        /// <param name="owner">Форма, с которой будет вызван метод(Для Dispatcher.Invoke)</param>
        /// <returns>Список ошибок/сообщений о завершении подписания</returns>
        public static List<ErrorMessage> SignPlanPos(string containerName, Dictionary<int, string> posIds, FrameworkElement owner)
        {
            List<ErrorMessage> res = new List<ErrorMessage>();
            // One provider is opened for the chosen container and used for every row; it is
            // disposed when the method returns.
            using (CryptoProProvider provider = new CryptoProProvider(containerName, false))
            {
                // The server decides whether the certificate's NotBefore–NotAfter range is valid;
                // if not, the result is a single error and no row is signed.
                if (!ServerProxyCommon.Instance.SatisfyCertificateTimeAction(provider.GetProviderCertificate().NotBefore, provider.GetProviderCertificate().NotAfter))
                {
                    //Время действия сертификата уже кончилось, или ещё не наступило.
                    res.Add(new ErrorMessage(@"Время действия сертификата уже кончилось, или ещё не наступило.", MessageType.Error));
                }
                else
                {
                    bool ok = true;
                    // All selected position ids are checked at once against the certificate's raw
                    // data before anything is signed.
                    var checkRes = ServerProxyCommon.Instance.CheckIfUserCanSignPlan(posIds.Keys.ToArray(), provider.GetProviderCertificate().RawData);
                    // The method runs on a worker thread, so the question is shown through the
                    // owner's Dispatcher; a false answer leaves the result list empty.
                    if (checkRes.Count > 0)
                        ok = owner.Dispatcher.Invoke(() => GeneralMethods.ShowCheckResultsAndAsk(owner, checkRes,
                                "Не удалось подписать строки плана-графика, так как одна или несколько строк заполнены с ошибками", "", "", false));
                    if (ok)
                    {
                        foreach (KeyValuePair<int, string> pair in posIds)
                        {
                            // The report is looked up on each pass; if it is missing, every
                            // position gets a failure message instead of a signature.
                            var rep = ClientReport.List.GetReportByMappingCatalog("PlanSign");
                            if (rep != null)
                            {
                                ClientReport clRep = new ClientReport(rep);
                                // The report's first parameter receives the position id, so each
                                // row is signed over its own rendered MHTML.
                                clRep.Parameters[0].Value = pair.Key;
                                var renderRes = clRep.Render("MHTML");
                                if (renderRes != null)
                                {
                                    // A detached signature is made over the report body; the body,
                                    // the signature and the certificate are all sent so the server
                                    // can store the signed document.
                                    var signData = CryptoProProvider.CreateDetachedMessageSignature(renderRes.ReportBody, provider.GetProviderCertificate());
                                    // Each position adds exactly one message; for example,
                                    // {101:"5", 102:""} yields "Строка плана-графика №5
                                    // подписана." and then "Строка плана-графика подписана." when
                                    // both server calls succeed.
                                    if (ServerProxyCommon.Instance.AddPlanPosSign(pair.Key, provider.GetProviderCertificate().RawData, renderRes.ReportBody, signData))
                                        res.Add(new ErrorMessage((String.IsNullOrEmpty(pair.Value) ? "Строка плана-графика подписана." : "Строка плана-графика №" + pair.Value + " подписана."), MessageType.Ok));
                                    else
                                        res.Add(new ErrorMessage((String.IsNullOrEmpty(pair.Value) ? "Подпись строки плана-графика завершилась неудачей." : "Подпись строки плана-графика №" + pair.Value + " завершилась неудачей."), MessageType.Error));
                                }
                                else
                                    res.Add(new ErrorMessage("Подпись строки плана-графика " + (String.IsNullOrEmpty(pair.Value) ? "" : "№") + pair.Value + " завершилась неудачей. Вероятно, отсутствует отчет по строке. Обратитесь, пожалуйста, в техническую поддержку за помощью.", MessageType.Error));
                            }
                            else
                                res.Add(new ErrorMessage("Подпись строки плана-графика №" + pair.Value + " завершилась неудачей. Вероятно, отсутствует отчет по строке. Обратитесь, пожалуйста, в техническую поддержку за помощью.", MessageType.Error));
                        }
                    }
                }
            }
            // Each message stands for one position, apart from the single certificate-time error;
            // the list is empty when the user declined after the check.
            return res;
        }

        private void btnDeleteSign_Click(object sender, RoutedEventArgs e)
        {
            this.DeleteSigns(false);
        }

        private void btnDeleteAllSign_Click(object sender, RoutedEventArgs e)
        {
            this.DeleteSigns(true);
        }

        /// <summary>
        /// Удаляет подпись у строки плана-графика.
        /// </summary>
        private void DeleteSigns(bool all)
        {
            // Removing one's own signature needs SignPlan, while removing all signatures needs the
            // separate DeleteAllSignPlan permission.
            if ((!all && !PermissionSet.LocalPermissions["Planning", "SignPlan"]) || (all && !PermissionSet.LocalPermissions["Planning", "DeleteAllSignPlan"]))
            {
                DXMessageBox.Show(this, "Недостаточно прав!", "Снятие подписи", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            var drvList = this.dgMain.SelectedItems.Cast<DataRowView>().ToList();
            if (drvList.Count <= 0)
                return;
            // The dialog is skipped only when several rows are selected, the cSigns column exists
            // and no row has a non-zero count; for example, counts 0,0,2 proceed and 0,0,0 show
            // the "none signed" error.
            if (drvList.Count == 1 || !drvList[0].Row.Table.Columns.Contains("cSigns") || drvList.Any(p => !p.Row.IsNull("cSigns") && Convert.ToInt32(p["cSigns"]) != 0))
            {
                var wnd = new Wnd_DeleteSignComment();
                // A cancelled comment dialog gives null, which is then handled like an empty
                // reason.
                string comment = (wnd.ShowDialog() == true) ? wnd.Comment : null;
                // A reason containing only whitespace is rejected as well, so the server always
                // receives visible text.
                if (!string.IsNullOrEmpty(comment) && !string.IsNullOrWhiteSpace(comment))
                {
                    var planPosIds = new Dictionary<int, string>();
                    foreach (var drv in drvList)
                    {
                        planPosIds[Convert.ToInt32(drv["PlanPosId"])] = PlanName(drv);
                    }
                    // The all flag decides which server call runs; both take the id-to-name map
                    // and the reason, and both return the messages for the report.
                    var message = all ? ServerProxyCommon.Instance.DeleteAllPlanSign(planPosIds, comment) : ServerProxyCommon.Instance.DeletePlanSign(planPosIds, comment);
                    GeneralMethods.ShowCheckResults(this, message, "Отчёт");
                    // The refresh happens only when the server returned messages and at least one
                    // of them is not an error.
                    if (message != null && message.Any(p => p.Type != MessageType.Error))
                        this.RefreshData();
                }
                else
                {
                    DXMessageBox.Show(this, "Не заполнена причина снятия подписи!", "Снятие подписи", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
            else
            {
                DXMessageBox.Show(this, "Ни одна из выбранных строк плана закупок не подписана.", "Снятие подписи", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnPlanPosKosguEdit_Click(object sender, RoutedEventArgs e)
        {
            var drv = GetLastSelectedItem();
            if (drv != null)
            {
                try
                {
                    // The editor receives the selected row's PlanPosId; the grid is refreshed only
                    // when the dialog closes with a true result.
                    var pd = new Wnd_PlanPosKosguEdit(Convert.ToInt32(drv["PlanPosId"])) { OwnerAny = this }; 
                    pd.ShowDialog();
                    if (pd.DialogResult == true)
                    {
                        RefreshData();
                    }
                }
                catch { }
            }
        }

        private void btnMergeByQualifier_Click(object sender, RoutedEventArgs e)
        {
            var drv = GetLastSelectedItem();
            if (drv != null)
            {
                try
                {
                    // The merge window works on the root position id, read from the column named
                    // by _positionRootIdName.
                    var val = Convert.ToInt32(drv[_positionRootIdName]);
                    // The sub-type is null when the column is missing or holds DBNull, and that
                    // null is passed to IsSingleSupplier.
                    int? Competition_Type_Sub_id = drv.Row.Table.Columns.Contains("Competition_Type_Sub_id") && !drv.Row.IsNull("Competition_Type_Sub_id")
                        ? Convert.ToInt32(drv["Competition_Type_Sub_id"])
                        : default(int?);
                    // Merging by qualifier opens only when IsSingleSupplier returns false for the
                    // row's sub-type; otherwise the KBK-only warning is shown.
                    if (!PlanStaticMethod.IsSingleSupplier(Competition_Type_Sub_id))
                    {
                        var pd = new Wnd_MergeByQualifier(val) { OwnerAny = this };
                        pd.ShowDialog();
                        int? PosIdAfter = pd.PlanPosId;
                        // A non-null PlanPosId from the merge window triggers editing of the
                        // originally selected row, not of the returned id.
                        if (PosIdAfter != null)
                        {
                            EditPlanPos(drv);
                        }
                    }
                    else
                    {
                        DXMessageBox.Show(this, "Действие допустимо только для строк плана-графика, публикуемых на ЕИС в разрезе КБК. Пожалуйста, выберите строку плана-графика.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                catch { }
            }
        }

        private void btnConfirmPlanPos_Click(object sender, RoutedEventArgs e)
        {
            if (dgMain.SelectedItems.Cast<DataRowView>().ToList().Count > 0)
            {
                var drv = GetLastSelectedItem();
                // The customer is taken from the selected row unless the user is tied to a
                // customer with no child customers; in that case the global client's own customer
                // id and name are used.
                bool canEdit = !PermissionSet.LocalPermissions["Operators", "AssociateWithCustomer"] || GlobalClientInfo.CustomerHasChild;
                // The "as int?" casts give null for DBNull or any non-int value, and that null
                // then leads to the "not selected" errors below.
                int? customerId = canEdit ? drv?["Recipient"] as int? : GlobalClientInfo.CustomerId;
                string customerName = canEdit ? drv?["Recipient_Name"] as string : GlobalClientInfo.CustName;
                int? periodId = drv?["PlanPeriods_id"] as int?;
                string periodName = drv?["PlanPeriods_Name"] as string;
                if (customerId == null)
                {
                    DXMessageBox.Show(this, "Заказчик не выбран!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error); return;
                }
                if (periodId == null)
                {
                    DXMessageBox.Show(this, "Плановый период не выбран!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error); return;
                }

                if (DXMessageBox.Show(this, "Вы действительно хотите утвердить план-график заказчика \"" + customerName + "\" за \"" + periodName + "\" ? " + Environment.NewLine + "Это может занять некоторое время. ", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // As with signing, a null container name means the user cancelled and no
                    // confirmation is started.
                    var containerName = CryptoProProvider.ShowSelectContainerDialog();
                    if (containerName != null)
                    {
                        IsMainDataLoading = true;
                        // ConfirmPlan runs on the background worker; all exceptions, including
                        // crypto ones, become one generic error message.
                        _backroundWorker.UseBackgroundWorker((object o, DoWorkEventArgs args) =>
                           {
                               try
                               {
                                   List<ErrorMessage> res = ConfirmPlan(containerName, customerId.Value, periodId.Value, this);
                                   args.Result = res;
                               }
                               catch
                               {
                                   args.Result = new List<ErrorMessage> { new ErrorMessage("Ошибка при утверждении плана-графика", MessageType.Error) };
                               }
                           }, (object o, RunWorkerCompletedEventArgs args) =>
                           {
                               GeneralMethods.ShowCheckResults(this, args.Result as List<ErrorMessage>, "Отчёт");
                               IsMainDataLoading = false;
                               // The refresh follows the same rule as signing: it happens only
                               // when some message is not an error.
                               if (args.Result is List<ErrorMessage> && ((List<ErrorMessage>)args.Result).Any(p => p.Type != MessageType.Error))
                                   this.RefreshData();
                           });
                    }
                }
            }
        }

        /// <summary>
        /// Утверждает/подписывает план-график по заказчику и плановому периоду
        /// </summary>
        /// <param name="containerName">Имя контейнера, из которого будет получен сертификат, которым будет произведено подписание.</param>
        /// <param name="customerId">Код заказчика</param>
        /// <param name="periodId">Код планового периода</param>
        /// <param name="owner">Форма, с которой будет вызван метод(Для Dispatcher.Invoke)</param>
        public static List<ErrorMessage> ConfirmPlan(string containerName, int customerId, int periodId, FrameworkElement owner)
        {
            List<ErrorMessage> res = new List<ErrorMessage>();
            using (CryptoProProvider provider = new CryptoProProvider(containerName, false))
            {
                if (!ServerProxyCommon.Instance.SatisfyCertificateTimeAction(provider.GetProviderCertificate().NotBefore, provider.GetProviderCertificate().NotAfter))
                {
                    //Время действия сертификата уже кончилось, или ещё не наступило.
                    res.Add(new ErrorMessage(@"Время действия сертификата уже кончилось, или ещё не наступило.", MessageType.Error));
                }
                else
                {
                    bool ok = true;
                    // The check and the position list are batched into one server round trip
                    // through the multi-request factory.
                    var reqFact = new ClientMultiRequestFactory();
                    //Проверка ошибок
                    reqFact.AddRequest("CheckPlanBeforeConfirm", customerId, periodId, provider.GetProviderCertificate().RawData);
                    // Получение списка строк плана-графика
                    reqFact.AddRequest("GetPlanPosToConfirm", customerId, periodId);
                    // The batched request is replaced by the server's answer, and the answers are
                    // read back in the order they were added: check results first, then the
                    // id-to-name map, so reordering the AddRequest calls would break both reads.
                    reqFact.Request = ServerProxyCommon.Instance.GetClientMultiRequsts(reqFact.Request);
                    List<ErrorMessage> checkRes = reqFact.GetRequestNextValue<List<ErrorMessage>>();
                    Dictionary<int, string> posIds = reqFact.GetRequestNextValue<Dictionary<int, string>>();

                    // Check problems are shown on the UI thread through the owner's Dispatcher;
                    // declining leaves res empty and signs nothing.
                    if (checkRes.Count > 0)
                        ok = owner.Dispatcher.Invoke(() => GeneralMethods.ShowCheckResultsAndAsk(owner, checkRes,
                                                        "Не удалось утвердить план-графика, так как одна или несколько его строк заполнены с ошибками", "", "", false));
                    if (ok)
                    {
                        // The positions come from the server for the customer and period, not from
                        // the grid selection, and each is signed exactly as in SignPlanPos.
                        foreach (var pair in posIds)
                        {
                            var rep = ClientReport.List.GetReportByMappingCatalog("PlanSign");
                            if (rep != null)
                            {
                                ClientReport clRep = new ClientReport(rep);
                                clRep.Parameters[0].Value = pair.Key;
                                var renderRes = clRep.Render("MHTML");
                                if (renderRes != null)
                                {
                                    var signData = CryptoProProvider.CreateDetachedMessageSignature(renderRes.ReportBody, provider.GetProviderCertificate());
                                    if (ServerProxyCommon.Instance.AddPlanPosSign(pair.Key, provider.GetProviderCertificate().RawData, renderRes.ReportBody, signData))
                                        res.Add(new ErrorMessage((String.IsNullOrEmpty(pair.Value) ? "Строка плана-графика подписана." : "Строка плана-графика №" + pair.Value + " подписана."), MessageType.Ok));
                                    else
                                        res.Add(new ErrorMessage((String.IsNullOrEmpty(pair.Value) ? "Подпись строки плана-графика завершилась неудачей." : "Подпись строки плана-графика №" + pair.Value + " завершилась неудачей."), MessageType.Error));
                                }
                                else
                                    res.Add(new ErrorMessage("Подпись строки плана-графика " + (String.IsNullOrEmpty(pair.Value) ? "" : "№") + pair.Value + " завершилась неудачей. Вероятно, отсутствует отчет по строке. Обратитесь, пожалуйста, в техническую поддержку за помощью.", MessageType.Error));
                            }
                            else
                                res.Add(new ErrorMessage("Подпись строки плана-графика №" + pair.Value + " завершилась неудачей. Вероятно, отсутствует отчет по строке. Обратитесь, пожалуйста, в техническую поддержку за помощью.", MessageType.Error));
                        }
                    }
                }
            }
            // Holds one message per position signed or failed, or just the certificate-time error.
            return res;
        }


        private void btnCancelPlanPos_Click(object sender, RoutedEventArgs e)
        {
            var plan = GetLastSelectedItem();
            if (plan != null)
            {
                var posId = Convert.ToInt32(plan["PlanPosId"]);
                IsMainDataLoading = true;
                // The cancel check runs on the separate _bwCheck worker; if the server call
                // throws, args.Result stays null.
                _bwCheck.UseBackgroundWorker((object o, DoWorkEventArgs args) =>
                    {
                        try
                        {
                            args.Result = ServerProxyCommon.Instance.CheckPlanPosBeforeCancel(posId);
                        }
                        catch { }
                    }, (object o, RunWorkerCompletedEventArgs args) =>
                        {
                            var res = args.Result as ErrorMessage;
                            // A null result or empty text is treated as failure, which also covers
                            // an exception in the check.
                            if (String.IsNullOrEmpty(res?.Text))
                            {
                                DXMessageBox.Show(this, "Не удалось отменить строку плана-графика.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                            }
                            else
                            {
                                // An Ok result carries the confirmation question as its text; any
                                // other type carries the error that is shown.
                                if (res.Type == MessageType.Ok)
                                {
                                    if (DXMessageBox.Show(this, res.Text, "Отмена строки плана-графика", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                                    {
                                        var Plan_Status = plan["Plan_Status"].ToString();
                                        int? LegalActIdAfter = null;

                                        // Only rows in PUBLIC status, compared ignoring case in
                                        // the current culture, need a legal-act justification; for
                                        // other statuses, null is passed to the server.
                                        if (string.Equals(Plan_Status, "PUBLIC", StringComparison.CurrentCultureIgnoreCase))
                                        {
                                            // The suggested act is the row's LegalAct_Id when
                                            // present; otherwise it is the
                                            // DefaultPurchasePlanLegalAct parameter.
                                            var defaultActId = (plan.Row.Table.Columns.Contains("LegalAct_Id") && !plan.Row.IsNull("LegalAct_Id")) ? Convert.ToInt32(plan["LegalAct_Id"]) : Convert.ToInt32(Parameters.Instance.GetValue("DefaultPurchasePlanLegalAct"));
                                            // For plan years from 2020 no act is preselected: year
                                            // 2021 passes null and 2019 passes the default id; a
                                            // year that is not an int also gets the default.
                                            LegalActIdAfter = SelectEditRezume(((plan["PlanPeriodsYear"] as int? >= 2020) ? null : new int?(defaultActId)));
                                            // Если обоснование не выбрано
                                            if (LegalActIdAfter == null || LegalActIdAfter <= 0)
                                            {
                                                // A null or non-positive choice stops the
                                                // cancellation, and the loading flag is cleared here
                                                // because this return skips the reset at the end.
                                                DXMessageBox.Show(this, "Не выбрано обоснование отмены строки плана-графика", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                                                IsMainDataLoading = false;
                                                return;
                                            }
                                        }

                                        // The same server call cancels or reverts the row; a false
                                        // result is reported, while success reloads the grid.
                                        if (ServerProxyCommon.Instance.CancelOrRevertPlanPos(posId, LegalActIdAfter))
                                        {
                                            this.RefreshData();
                                        }
                                        else
                                        {
                                            DXMessageBox.Show(this, "Не удалось отменить строку плана-графика.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                                        }
                                    }
                                }
                                else
                                {
                                    DXMessageBox.Show(this, res.Text, "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                            }
                            // Clears the loading flag on every path that reached the end,
                            // including a declined question and a server error.
                            IsMainDataLoading = false;
                        });
            }
        }

        #endregion

    }
}
