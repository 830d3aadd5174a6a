/*
 * Runs the plan grid's action buttons: creating a competition, check list or preliminary order
 * from a selected plan row, checking and unbinding rows, marking a plan rejected by finance
 * control, 1C import and export, and creating tickets. Most handlers read the selection from
 * dgMain, test a PermissionSet.LocalPermissions flag, call ServerProxyCommon.Instance, then report
 * through DXMessageBox or GeneralMethods.ShowCheckResults and call RefreshData. Row checks and
 * unbinding run on _backroundWorker and the 1C import on _myBackgroundWorker, whose completion
 * handlers show the results. Change-justification rows fetched from the server are kept in
 * _planPosEditRezume and merged in again when the rows a lookup needs are missing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.InternalControls;
using Velvotra.Common.WPF.PreliminaryOrders.ViewModel;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Plan.Plan2014;
using Velvotra.Messages.Entities.Interfaces;
using Velvotra.Client.Operator.WPF.Integration1c;
using System.Windows.Markup;
using Velvotra.Messages.Entities.Plan;
using Velvotra.Security;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// Interaction logic for UC_Plan.xaml
    /// </summary>
    public partial class UC_Plan : CustomUserControl, ITools, IStyleConnector
    {
        /// <summary>
        /// Выбор обоснования для редактирования плана
        /// </summary>
        /// <returns>Id выбранного обоснования</returns>
        private int? SelectEditRezume(int? legalActId)
        {
            // The cache is refetched when it is empty or has no rows for the requested filter.
            // With a legal act Id, the filter keeps that act's rows with CancelChance 1 or 2.
            // Without one, it keeps rows with PlanYear 2020 or later. Merge adds the fetched rows
            // to the existing table instead of replacing it.
            if ((_planPosEditRezume.Rows.Count <= 0) ||
                    (legalActId != null && _planPosEditRezume.Select(string.Format(" LegalAct_Id = {0} AND CancelChance IN (1,2) ", legalActId)).Length == 0) ||
                        (legalActId == null && _planPosEditRezume.Select(" PlanYear >= 2020 ").Length == 0))
            {
                _planPosEditRezume.Merge(ServerProxyCommon.Instance.GetAllowedPlanPosEditRezume(null));
            }
            // The same filter as the check above is applied again, so after a refetch this can
            // still be empty if the server returned no matching rows.
            DataRow[] rezumes = (legalActId != null)
                                    ? _planPosEditRezume.Select(string.Format(" LegalAct_Id = {0} AND CancelChance IN (1,2) ", legalActId))
                                    : _planPosEditRezume.Select(" PlanYear >= 2020 ");
            // Zero matching rows give null. One row gives its Id without asking. Several rows open
            // a picker whose items are keyed by Id and show Text; cancelling or picking nothing
            // also gives null. Ids must be distinct, because ToDictionary throws on a repeated
            // key.
            int? legalEditRezumeId = null;
            // если указанным основанием разрешено редактирование - возвращаем Id основания, если их несколько - формируем список
            if (rezumes.Length == 1)
            {
                legalEditRezumeId = Convert.ToInt32(rezumes[0]["Id"]);
            }
            else if (rezumes.Length != 0)
            {
                // если указанное разрешающее обоснование не найдено, показываем окно с возможными вариантами
                var wnd = new Wnd_Dictionary { KeyText = "Key", KeyTitle = "№", ShowKey = false, ValueText = "Value", ValueTitle = "Обоснование внесения изменений", Title = "Обоснования внесения изменений", ToSelection = true, ItemsSourceCollections = rezumes.ToDictionary(rezume => Convert.ToInt32(rezume["Id"]), rezume => rezume["Text"].ToString()) };
                wnd.ShowDialog();
                if (wnd.DialogResult == true && wnd.SelectedItem != null)
                {
                    // The cast expects the window to hand back one entry of the Id-to-Text
                    // dictionary passed in ItemsSourceCollections.
                    legalEditRezumeId = ((KeyValuePair<int, string>)wnd.SelectedItem).Key;
                }
            }
            return legalEditRezumeId;
        }        

        /// <summary>
        /// Обработчик клика по кнопке создания торгов из плана.
        /// </summary>
        private void btnCreateCompetition_Click(object sender, RoutedEventArgs e)
        {
            // The permission is checked before anything reads the selection or calls the server.
            if (!PermissionSet.LocalPermissions["Planning", "CreateCompetitionFromPlan"])
            {
                DXMessageBox.Show(this, "Недостаточно прав", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Exactly one selected row is required. Zero or several rows fall through to the
            // informational message, which includes the count.
            var poses = dgMain.SelectedItems.Cast<DataRowView>().ToList();
            if (poses.Count == 1)
            {
                int? compId = null;
                int? compType = null;
                var compFromPlan = CreateCompetition(poses, this);
                // CreateCompetition returns (-1, -1) when the user or the pre-checks stop it, and
                // -1 is mapped to null here. A returned Id of 0 leaves compId at 0, so neither the
                // failure message nor the success branch runs and the grid is not refreshed.
                if (compFromPlan.Item1 > -1)
                {
                    compId = compFromPlan.Item1;
                }
                if (compFromPlan.Item2 > -1)
                {
                    compType = compFromPlan.Item2;
                }

                if (compId == null)
                {
                    DXMessageBox.Show(this, "Внимание! Торги не созданы.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                if (compId > 0)
                {
                    // Users who have neither registry permission only get a success notice and a
                    // refresh. Everyone else is offered a jump to the registry.
                    if (!PermissionSet.LocalPermissions["Competition", "UseCompetitionsDirectoryWPF"] && !PermissionSet.LocalPermissions["ZMOCompetition", "UseCompetitionsDirectoryWPF"])
                    {
                        DXMessageBox.Show(this, "Торги успешно созданы.", "Предупреждение", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        RefreshData();
                    }
                    else
                    {
                        // The registry named in the question is chosen by comparing compType's
                        // text with the decimal text of two enum values. For example, if compType
                        // equals (int)ZMO_Inform or (int)CennoyZapros, the prompt names the ZMO
                        // registry; any other type names the competitions registry. No is the
                        // default button.
                        if (DXMessageBox.Show(this, "Торги успешно созданы, перейти в " + (compType.ToString() == ((int)Velvotra.Common.Constants.CompetitionType.ZMO_Inform).ToString("D") || compType.ToString() == ((int)Velvotra.Common.Constants.CompetitionType.CennoyZapros).ToString("D") ? "реестр ЗМО" : "реестр торгов") + "?",
                            "Предупреждение", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.Yes)
                        {
                            // On Yes, the click event is raised with a Comp_Id filter and a
                            // CompType filter, so a listener can open the registry narrowed to the
                            // new competition. This branch does not refresh the grid.
                            OnPlanCompetitionCellClick(this, new CellClickEventArgs
                            {
                                Source = this,
                                FilterData = new FilterData { TextValue = compId.ToString(), FieldName = "Comp_Id" },
                                ListFilterData = new List<FilterData> { new FilterData { TextValue = compType.ToString(), FieldName = "CompType" } }
                            });
                        }
                        else
                        {
                            RefreshData();
                        }
                    }
                }
            }
            else
            {
                DXMessageBox.Show(this, string.Format("Невозможно создать торги из {0} строк плана, необходимо отметить только одну строку", poses.Count),
                        "Предупреждение", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Создаёт торги на основании планов.
        /// </summary>
        /// <param name="plans">Данные из плана для создания торгов.</param>
        /// <param name="owner">Владелец будущего окна.</param>
        /// <returns>первое значение - Id созданных торгов
        /// вторя - тип созданных торгов</returns>
        private Tuple<int, int> CreateCompetition(List<DataRowView> plans, FrameworkElement owner)
        {
            // Creation goes ahead unless the server check returns messages and the user declines
            // at the prompt.
            bool proceed = true;
            // Only the first row's position Id drives creation. The root Ids of all passed rows
            // are joined with spaces for the server check; with one row of root Id 15 the string
            // is "15".
            int planPosId = Convert.ToInt32(plans[0][_positionIdName]);
            string plansIdsStr = string.Join(" ", plans.Select(p => Convert.ToInt32(p[_positionRootIdName])));
            var mes = ServerProxyCommon.Instance.CheckPlanPosBeforeCompetitionCreation(plansIdsStr, null);
            if (mes.Count > 0)
            {
                // Dispatcher.Invoke runs the prompt on the owner's UI thread and returns the
                // user's answer as proceed.
                proceed = owner.Dispatcher.Invoke(() => GeneralMethods.ShowCheckResultsAndAsk(owner, mes, "Торги не созданы!"));
            }
            if (proceed)
            {
                string additionalPlans = string.Empty;
                // When the server reports unused positions for this plan position, the user must
                // choose at least one in Wnd_PlanPositions. Cancelling or choosing none aborts
                // with (-1, -1). When there are none, creation goes on with an empty extra list.
                var unusedPlanPos = ServerProxyCommon.Instance.GetUnusedPlanPositions(planPosId);
                if (unusedPlanPos != null && unusedPlanPos.Count > 0)
                {
                    var wndAddLots = new Wnd_PlanPositions(true, unusedPlanPos.Cast<ISubstantiationPosition>().ToList());
                    if (wndAddLots.ShowDialog() == true && wndAddLots.SelectedItemsIDs.Count > 0)
                    {
                        // The chosen Ids are joined with spaces, for example "101 102", which is
                        // the same format used for the check string.
                        additionalPlans = string.Join(" ", wndAddLots.SelectedItemsIDs);
                    }
                    else
                    {
                        DXMessageBox.Show(this, "Внимание! Не выбраны позиции для создания торгов.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                        return new Tuple<int, int>(-1, -1);
                    }
                }
                else
                {
                    additionalPlans = string.Empty;
                }
                // The server's tuple is returned unchanged: Item1 is the competition Id and Item2
                // its type, as read by btnCreateCompetition_Click.
                return ServerProxyCommon.Instance.CreateCompetitionFromPlan(planPosId, additionalPlans);
            }
            return new Tuple<int, int>(-1, -1);
        }

        /// <summary>
        /// Обработчик клика по кнопке проверки строки плана.
        /// </summary>
        private void btnCheckPos_Click(object sender, RoutedEventArgs e)
        {
            var selectedPoses = dgMain.SelectedItems?.Cast<DataRowView>().ToList();
            // The null-conditional check makes the handler do nothing when the selection is null
            // or empty.
            if (selectedPoses?.Count > 0)
            {
                // Confirmation is asked only when more than one row is selected; a single row is
                // checked straight away.
                if ((selectedPoses.Count <= 1) ||
                    (DXMessageBox.Show(string.Format("Вы уверены что хотите проверить {0} строк плана-графика? Это может занять некоторое время.",
                        selectedPoses.Count), "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes))
                {
                    IsMainDataLoading = false;
                    Dictionary<int, string> names = new Dictionary<int, string>();
                    foreach (var pos in selectedPoses)
                    {
                        // Row names are keyed by PlanPosId, so a repeated Id keeps only the last
                        // name. They are gathered before the worker starts so that the background
                        // delegate uses only this dictionary and never touches grid rows.
                        names[Convert.ToInt32(pos["PlanPosId"])] = PlanName(pos);
                    }
                    _backroundWorker.UseBackgroundWorker((o, args) =>
                    {
                        try
                        {
                            // An exception is turned into an error result, which the completion
                            // handler shows with the check results.
                            args.Result = CheckPlanPos(names, string.Empty, false);
                        }
                        catch (Exception ex)
                        {
                            // Any exception becomes a single Error message, so the completion
                            // handler always receives a list.
                            args.Result = new List<ErrorMessage> { new ErrorMessage(ex.Message, MessageType.Error) };
                        }
                    },
                    (o, args) =>
                    {
                        // An empty list shows the success text, and messages are shown as a
                        // report. The result is read with "as", so a non-list result arrives as
                        // null.
                        GeneralMethods.ShowCheckResults(this, args.Result as List<ErrorMessage>, "Строка плана-графика заполнена без ошибок", "Отчёт");
                        IsMainDataLoading = false;
                    });
                }
            }
        }

        /// <summary>
        /// Пометка строки плана-графика как отвергнутой финансовым контролем.
        /// </summary>        
        private void btnFinanceControlRejected_Click(object sender, RoutedEventArgs e)
        {
            // The last selected row supplies Recipient and PlanPeriods_id. The "as int?" reads
            // give null for DBNull or for a value that is not a boxed int, and in that case
            // nothing happens.
            var dataRowView = GetLastSelectedItem();
            var recipient = dataRowView?["Recipient"] as int?;
            var planPeriodsId = dataRowView?["PlanPeriods_id"] as int?;
            if (recipient.HasValue && planPeriodsId.HasValue)
            {
                var wnd = new Wnd_TextEdit { Title = "Комментарий", WindowStartupLocation = WindowStartupLocation.CenterOwner };
                wnd.ShowDialog();
                // Only an explicit false result stops here. The text saved in the window is then
                // sent as the rejection comment.
                if (wnd.DialogResult == false)
                    return;
                String comment = wnd.SavedTextValue;
                var lstm = ServerProxyCommon.Instance.SetPlanAsRejectedByFinanceControl(recipient.Value, planPeriodsId.Value, comment);
                // The server's messages are shown only when there are some; an empty list gives no
                // feedback.
                if (lstm.Count > 0)
                {
                    GeneralMethods.ShowCheckResults(this, lstm, "Отчёт");
                }
            }
        }

        /// <summary>
        /// Обработчик клика по кнопке формирования проверочного листа.
        /// </summary>
        private void btnCheckList_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            // Without the CreateCheckList permission, an error is shown. With it and no selected
            // row, nothing happens.
            if (PermissionSet.LocalPermissions["Planning", "CreateCheckList"])
            {
                var lastPlanPos = GetLastSelectedItem();
                if (lastPlanPos != null)
                {
                    // The loading flag covers the whole synchronous call, including its dialogs,
                    // and is cleared once the edit window closes.
                    IsMainDataLoading = true;
                    CreateCheckList(Convert.ToInt32(lastPlanPos[_positionRootIdName]));
                    IsMainDataLoading = false;
                }
            }
            else
            {
                DXMessageBox.Show(this, "Недостаточно прав для формирования проверочного листа.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Создание проверочного листа по электронной форме
        /// </summary>        
        public void CreateCheckList(int planRootId)
        {
            // The server's pre-check messages go to ShowCheckResultsAndAsk together with a
            // blocking title and a continue question. The check list is built only when that call
            // returns true.
            if (GeneralMethods.ShowCheckResultsAndAsk(this,
                ServerProxyCommon.Instance.CheckPlanPosBeforeCheckListCreation(planRootId),
                "Формирования проверочного листа невозможно, так как имеются ошибки.", "Некоторые данные внесены некорректно, продолжить?"))
            {
                // The Id of the selected authorized agency is passed, or null when none is
                // selected.
                var data = ServerProxyCommon.Instance.CreateCheckListFromPlanPos(planRootId, GlobalOperatorInfo.SelectedAuthorizedAgency?.Id);
                if (data != null)
                {
                    // The edit window is modal, and the grid is refreshed after it closes however
                    // it was closed.
                    var wnd = new CheckLists.Wnd_CheckListEdit(data, false) { OwnerAny = this };
                    wnd.ShowDialog();
                    RefreshData();
                }
                else
                {
                    // A null result from the server means no check list was built.
                    DXMessageBox.Show(this, "Проверочный лист не сформирован !", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Формирование предварительного заказа по электронной форме
        /// </summary>
        private void btnPreliminaryOrder_Click(object sender, RoutedEventArgs routedEventArgs)
        {
            // The same flow as btnCheckList_Click, gated by the CreatePreliminaryOrder permission.
            if (PermissionSet.LocalPermissions["Planning", "CreatePreliminaryOrder"])
            {
                var lastPlanPos = GetLastSelectedItem();
                if (lastPlanPos != null)
                {
                    IsMainDataLoading = true;
                    CreatePreliminaryOrder(Convert.ToInt32(lastPlanPos[_positionRootIdName]));
                    IsMainDataLoading = false;
                }
            }
            else
            {
                DXMessageBox.Show(this, "Недостаточно прав.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Формирование предварительного заказа по электронной форме
        /// </summary>        
        public void CreatePreliminaryOrder(int planRootId)
        {
            // The error title is built from PreliminaryOrderVM.GenitiveName. The order is created
            // only if ShowCheckResultsAndAsk returns true.
            if (GeneralMethods.ShowCheckResultsAndAsk(this,
                ServerProxyCommon.Instance.CheckPlanPosBeforePreliminaryOrderCreation(planRootId),
                "Формирование " + PreliminaryOrderVM.GenitiveName + " невозможно, так как имеются ошибки.", "Некоторые данные внесены некорректно, продолжить?"))
            {
                // Unlike the check list, no authorized agency Id is passed to the server here.
                var data = ServerProxyCommon.Instance.CreatePreliminaryOrderFromPlanPos(planRootId);
                if (data != null)
                {
                    var wnd = new Velvotra.Common.WPF.PreliminaryOrders.Wnd_PreliminaryOrderEdit(data, false) { OwnerAny = this };
                    wnd.ShowDialog();
                    // The grid refreshes after the modal edit window closes, whatever the outcome.
                    RefreshData();
                }
                else
                {
                    DXMessageBox.Show(this, "Ошибка формирования!", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Проверяет соотвествие статуса на одно из значений, указанных в параметре
        /// </summary>
        /// <param name="status">Проверяемый статус</param>
        /// <param name="planStatusFor">Название параметра</param>
        /// <returns>true если статус присутствует в параметра или параметр отсутствует</returns>
        public static bool IsStatusFor(string status, string planStatusFor)
        {
            // Both the status and the parameter value are upper-cased, so matching ignores case.
            // Entries are split on commas without trimming: a parameter "NEW, SIGNED" with status
            // "signed" yields " SIGNED", which does not match. A missing parameter gives true. The
            // status must not be null, since ToUpper is called on it.
            status = status.ToUpper();
            bool res = true;
            if (Parameters.Instance.Contains(planStatusFor))
            {
                res = Parameters.Instance.GetValue(planStatusFor).ToUpper().Split(',').Any(p => p.Equals(status));
            }
            return res; 
        }

        /// <summary>
        /// Проверка строки плана-графика.
        /// </summary>
        /// <param name="poses">Коллекция Id строк плана для проверки</param>
        /// <param name="newStatus">Статус, с которым будет переведена плановая позиция. 
        /// Ключ - Id строки плана 
        /// Значение - Внешний номер строки</param>
        /// <param name="changeStatus">Проверка при переводе</param>        
        /// <returns>Коллекция сообщений об ошибках</returns>
        public static List<ErrorMessage> CheckPlanPos(Dictionary<int, string> poses, string newStatus, bool changeStatus = true)
        {
            List<ErrorMessage> lstErrors = new List<ErrorMessage>();
            foreach (var pos in poses)
            {
                // Each position is checked with its own server call, one after another, using the
                // same newStatus and changeStatus.
                var checkResult = ServerProxyCommon.Instance.CheckPlanPos(pos.Key, newStatus, changeStatus);
                // With more than one position, each message text is prefixed with the row name and
                // keeps its Comment and Type. For example, a name of "0012" gives "Строка №0012: "
                // followed by the text. A single position's messages are passed through unchanged.
                lstErrors.AddRange(poses.Count > 1
                        ? checkResult.Select(message => new ErrorMessage("Строка №" + pos.Value + ": " + message.Text, message.Comment, message.Type))
                        : checkResult);
            }
            return lstErrors;
        }

        /// <summary>
        /// Заполнить/Отвязать торги в план-графике
        /// </summary>        
        private void btnUnbindPlanAndPurchase_Click(object sender, RoutedEventArgs e)
        {
            // As in btnCheckPos_Click, the handler does nothing when no rows are selected, and it
            // confirms only when more than one row is selected.
            var poses = dgMain.SelectedItems?.Cast<DataRowView>().ToList();
            if (poses?.Count > 0)
            {
                if ((poses.Count <= 1) || 
                    (DXMessageBox.Show(string.Format("Вы уверены что хотите отвязать от ПЗ {0} строк плана-графика?", 
                        poses.Count), "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes))
                {
                    // Exceptions in the worker are turned into an error result, which the
                    // completion handler shows with the check results.
                    IsMainDataLoading = false;
                    _backroundWorker.UseBackgroundWorker((o, args) => 
                    {
                        try
                        {
                            // The root Ids of all selected rows are sent in a single server call
                            // as one space-separated string.
                            args.Result = ServerProxyCommon.Instance.UnbindPlanAndPurchase(string.Join(" ",
                                    poses.Select(p => p[_positionRootIdName].ToString()).ToArray()));
                        }
                        catch (Exception ex) { args.Result = new List<ErrorMessage> { new ErrorMessage(ex.Message, MessageType.Error) }; }
                    },
                    (o, args) =>
                    {
                        // The outcome is shown through the same report call and success text that
                        // btnCheckPos_Click uses.
                        GeneralMethods.ShowCheckResults(this, args.Result as List<ErrorMessage>, "Строка плана-графика заполнена без ошибок", "Отчёт");
                        IsMainDataLoading = false;
                    });
                }
            }
        }

        /// <summary>
        /// planPosId defaults to -1 and isReadOnly to false. Both are handed to the chosen window's
        /// constructor unchanged.
        /// </summary>
        public static PlanPosEdit GetPlanPosEdit(int planPosId = -1, bool isReadOnly = false)
        {
            // The SystemUUID.IsValvatra flag picks the edit window type; both overloads must branch
            // the same way.
            if (!SystemUUID.IsValvatra)
            {
                return new Wnd_PlanEdit(planPosId, isReadOnly);
            }
            return new Wnd_PlanningEdit(planPosId, isReadOnly);
        }

        public static PlanPosEdit GetPlanPosEdit(SimplePlanPosFullPackage planData)
        {
            if (!SystemUUID.IsValvatra)
            {
                return new Wnd_PlanEdit(planData);
            }
            return new Wnd_PlanningEdit(planData);
        }

        /// <summary>
        /// The name comes from PlanPosNumber when that column exists and is not null, then from the
        /// root Id column, and is otherwise an empty string. Column existence is checked first, so
        /// rows from tables without these columns do not throw.
        /// </summary>
        private static string PlanName(DataRowView dataRowView)
        {
            var planName = string.Empty;
            if (dataRowView.Row.Table.Columns.Contains("PlanPosNumber") && !dataRowView.Row.IsNull("PlanPosNumber"))
            {
                planName = dataRowView["PlanPosNumber"].ToString();
            }
            else if (dataRowView.Row.Table.Columns.Contains(_positionRootIdName) && !dataRowView.Row.IsNull(_positionRootIdName))
            {
                planName = string.Format("{0}", dataRowView[_positionRootIdName]);
            }
            return planName;
        }

        /// <summary>
        /// Проверяет является ли контракт спец закупкой
        /// </summary>
        /// <param name="dataRowView">контракт/строка плана</param>
        /// <returns></returns>
        private static bool IsSpecialPurchase(DataRowView dataRowView)
        {
            // Returns false for a null row or a table without an IsSpecialPurchase column;
            // otherwise the column value is converted to bool.
            if (dataRowView != null && dataRowView.Row?.Table?.Columns.Contains("IsSpecialPurchase") == true)
            {
                return Convert.ToBoolean(dataRowView["IsSpecialPurchase"]);
            }
            return false;
        }

        /// <summary>
        /// Buttons limited to one row need IsSingleRowSelected. Signing, signature removal, KOSGU
        /// edit and ticket creation also accept IsManySelected.
        /// </summary>
        private void ManySelectedCase()
        {
            btnChanges.IsEnabled = IsSingleRowSelected;
            btnChangesHistory.IsEnabled = IsSingleRowSelected;
            btnCreateDogovor.IsEnabled = IsSingleRowSelected;
            btnSign.IsEnabled = IsSingleRowSelected || IsManySelected;
            btnDeleteSign.IsEnabled = IsSingleRowSelected || IsManySelected;
            btnDeleteAllSign.IsEnabled = IsSingleRowSelected || IsManySelected;
            btnTenderPlan.IsEnabled = IsSingleRowSelected;
            btnRejectionHistory.IsEnabled = IsSingleRowSelected;
            btnPreviewSinglePlanRow.IsEnabled = IsSingleRowSelected;
            btnOosPrintForm.IsEnabled = IsSingleRowSelected;
            btnPlanPosKosguEdit.IsEnabled = IsSingleRowSelected || IsManySelected;
            btnCreateTicket.IsEnabled = IsSingleRowSelected || IsManySelected;
        }

        private void btnImport1c_Click(object sender, RoutedEventArgs e)
        {
            // A WinForms file dialog limited to .xml files. RestoreDirectory puts the current
            // directory back after the dialog closes.
            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Filter = "xml files (*.xml)|*.xml";
            ofd.RestoreDirectory = true;
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The loading flag is set and the button disabled until GetDataFromXmlCompleted
                // resets both. The file name goes to the worker as a one-element object array.
                IsDataLoading = true;
                btnImport1c.IsEnabled = false;
                _myBackgroundWorker.UseBackgroundWorker(GetDataFromXml, GetDataFromXmlCompleted, new object[] { ofd.FileName });
            }
        }

        private void GetDataFromXml(object sender, DoWorkEventArgs args)
        {
            // The argument array is unpacked here, and a null or non-array argument leaves Result
            // unset. The import receives this control and the file path, and its return value
            // becomes the worker result.
            var arguments = args.Argument as Object[];
            if (arguments != null)
            {
                string fileName = arguments[0].ToString();
                Integration1с.Integration1c i = new Integration1с.Integration1c();
                args.Result = i.import1c(this, fileName);
            }
        }

        private void GetDataFromXmlCompleted(object sender, RunWorkerCompletedEventArgs args)
        {
            IsDataLoading = false;
            btnImport1c.IsEnabled = true;
            // Success needs no worker error and a non-blank result text, which is appended to the
            // message. A blank result counts as failure even without an error, and the error text
            // is appended only when there is one.
            if (args.Error == null && !string.IsNullOrWhiteSpace(args.Result?.ToString()))
            {
                DXMessageBox.Show("Данные 1с успешно загружены!\r\n" + args.Result,
                    "Загрузка данных 1с", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                DXMessageBox.Show("Данные 1с не были загружены! " + (!string.IsNullOrWhiteSpace(args.Error?.Message) ? args.Error.Message : string.Empty),
                    "Загрузка данных 1с", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        private void btnExport1c_Click(object sender, RoutedEventArgs e)
        {
            // Opens the export window modally, passing this control to it.
            ExportContracts wnd = new ExportContracts(this);
            wnd.ShowDialog();
        }

        /// <summary>
        /// Проверяет, что год планирования больше 2019 (параметр)
        /// </summary>
        /// <param name="dataRowView">строка плана</param>
        /// <returns></returns>
        private bool IsPlanMoreThen2020(DataRowView dataRowView)
        {
            // PlanPeriodsYear must convert to an int. compType is parsed from its text, so DBNull
            // (empty text) fails the parse.
            int year = Convert.ToInt32(dataRowView["PlanPeriodsYear"]);
            int compType = 0;
            if (!Int32.TryParse(dataRowView["compType"].ToString(), out compType))
            {
                // When compType does not parse, only the year counts; for example, 2021 gives true
                // and 2019 gives false.
                return year >= 2020;
            }
            else
                return (year >= 2020) && (compType < 1);
        }

        public override string GetMessageForDefaultFilter()
        {
            // The custom prompt, offering the current year as the plan period, applies only when
            // the default filter column is PlanPeriods_Name; any other column uses the base
            // message.
            if (DEFAULT_FILTER_COLUMN_NAME == "PlanPeriods_Name")
                return "Не задан ни один временной фильтр. Установить плановый период на текущий год?";
            return base.GetMessageForDefaultFilter();
        }

        public override object[] GetComboboxValue(IEnumerable<DataRow> comboBoxRows)
        {
            object[] returnObjects = null;

            if (DEFAULT_FILTER_COLUMN_NAME == "PlanPeriods_Name")
            {
                // Rows are matched on their third column against the current year, and DBNull
                // values are skipped. The (int) cast needs that column to hold a boxed int.
                var dataRow = comboBoxRows.Where(x => !(x.ItemArray[2] is DBNull) && (int)x.ItemArray[2] == DateTime.Now.Year);

                // With no row for the current year, the base selection logic is used.
                if (dataRow.Count() == 0) return base.GetComboboxValue(comboBoxRows);

                // The first matching row's first two columns are returned as the combo box value.
                returnObjects = dataRow.First().ItemArray;
                return new object[] { returnObjects[0], returnObjects[1] };
            }
            return base.GetComboboxValue(comboBoxRows);

        }

        /// <summary>
        /// проверяем, можно ли создать задачу
        /// </summary>
        public bool AllowCreateTicket =>
            Parameters.Instance["UseHelpDesk"];

        /// <summary>
        /// Создание карточки на спорт или заявление по продлению срока
        /// </summary>        
        private void btnCreateTicket_Click(object sender, RoutedEventArgs e)
        {
            var items = dgMain.SelectedItems?.Cast<DataRowView>().ToList();
            if (items?.Count > 0)
            {
                // Each selected row becomes a TicketEntity built from its Root_Id, once as an int
                // and once as text, with the fixed value 6 as the second argument.
                List<TicketEntity> planPos = items.Select(x => new TicketEntity(Convert.ToInt32(x["Root_Id"]), 6, x["Root_Id"].ToString())).ToList();
                // Ticket creation is handed to the OnPlanTicketClick listener with the whole list.
                OnPlanTicketClick(this, new TicketEntityEventArgs(planPos));
            }
            else
            {
                // Shown when the selection is null or empty.
                DXMessageBox.Show("Не выбрана строка плана.");
            }
        }
    }
}
