/*
 * Runs the change-status flow for selected ListGWS rows. It shows a dialog of the given statuses
 * and checks, row by row, whether the user may move from the current status to the chosen one. It
 * warns about rows that lack permission, then sends the permitted row ids to the server in a
 * background task on the given control. The completion callback gets the server result before any
 * non-informational messages are shown. Cancelling the dialog, an empty choice, an empty selection
 * or a declined warning ends the method without invoking the callback.
 */
using DevExpress.Xpf.Core;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Messages;
using Velvotra.Security;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Velvotra.Common.WPF.ListGWS.DataModel
{
    public static class ListGWSOfMethods
    {
        public static void ChangeStatusAsync<TEntity>(EntityControlWorker<TEntity> control, ListGWSTable[] entities, ListGWSStatusesTable[] statuses, Action<bool> runWorkerCompleted) where TEntity : IEntityCustom
        {
            if (control == null || entities == null || statuses == null)
            {
                // Reports the first null argument, checked in the order control, entities,
                // statuses.
                throw new ArgumentNullException(control == null ? nameof(control) : entities == null ? nameof(entities) : nameof(statuses));
            }

            var newStatus = string.Empty;

            // ToDictionary throws on duplicate Status values, so the statuses passed in must be
            // unique by status.
            var changeStatusWindow = new Wnd_ChangeStatusCommon(statuses.ToDictionary(x => x.Status, y => y.StatusText))
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };

            if (changeStatusWindow.ShowDialog() == true)
            {
                newStatus = changeStatusWindow.SelectedStatusId;

                if (string.IsNullOrWhiteSpace(newStatus))
                {
                    DXMessageBox.Show("Не удалось получить новый статус.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                #region MethodBody

                // The permission key joins the row's current status and the target. For example, a
                // row in status A moving to B checks key "A-B" under ListGWSStatuses.
                Func<ListGWSTable, bool> hasPermission = w => PermissionSet.LocalPermissions["ListGWSStatuses", $"{w.Status}-{newStatus}"];

                if (!entities.Any())
                {
                    DXMessageBox.Show("Необходимо выбрать строки, редактируемый набор пуст.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return;
                }

                // exclude is a lazy query that is re-evaluated for each Count and Any. The message
                // lists each forbidden source status once, sorted, and adds counts only when more
                // than one row is selected.
                IEnumerable<ListGWSTable> exclude = entities.Where(w => !hasPermission(w));
                string message = $"Не доступна операция 'Смена статуса' для строк в статусе: " +
                    string.Join(",", statuses.Where(w => exclude.Any(a => a.Status == w.Status)).OrderBy(o => o.Status).Select(s => Environment.NewLine + $"'{s.StatusText}'")) +
                    Environment.NewLine + "Не достаточно прав." +
                    (entities.Count() > 1 ? $" Кол-во строк - {exclude.Count()}/{entities.Count()}" : string.Empty);

                if (exclude.Count() > 0)
                {
                    // When no row is permitted the operation stops. Otherwise the user must answer
                    // Yes; both No and Cancel abort.
                    if (exclude.Count() == entities.Count())
                    {
                        DXMessageBox.Show($"{message}{Environment.NewLine}{Environment.NewLine}Операция прервана!", "Внимание!", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return;
                    }

                    if (DXMessageBox.Show($"{message}{Environment.NewLine}{Environment.NewLine}Продолжить выполнение?"
                        , "Внимание!", MessageBoxButton.YesNoCancel, MessageBoxImage.Question) != MessageBoxResult.Yes)
                    {
                        return;
                    }
                }

                // Only permitted rows are sent: with 5 selected and 2 excluded, 3 ids go to
                // ListGWSRowsChangeStatus.
                control?.ExecuteAsync($"Смена статуса", () =>
                {
                    // NOTE: Используем экземпляр прокси ServerProxyCommon.Instance, потому что по нему уже осуществлены проверки и авторизация.
                    return ServerProxyCommon.Instance.ListGWSRowsChangeStatus(entities.Where(w => hasPermission(w)).Select(s => s.Id).ToArray(), newStatus);
                },
                (result, resultMessages) =>
                {
                    runWorkerCompleted?.Invoke(result);

                    if (resultMessages.Any(a => a.Type != MessageType.Information))
                    {
                        GeneralMethods.ShowMessageList(resultMessages);
                    }
                    return;
                });

                #endregion MethodBody
            }
        }
    }
}
