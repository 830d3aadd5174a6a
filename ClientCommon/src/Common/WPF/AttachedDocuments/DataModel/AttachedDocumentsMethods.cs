/*
 * Two UI flows act on a selection of attached documents: changing their status, and switching
 * whether each is actual. Each one checks its arguments and collects the user's choice or
 * confirmation through modal dialogs on the calling thread. Only then does it pass the server
 * call, with the collected document Ids, to the worker's ExecuteAsync. The completion callback
 * gives the server's boolean result to runWorkerCompleted and shows the returned messages when any
 * of them is not informational. In ChangeStatusAsync the status must be chosen before permissions
 * can be checked, because the permission key joins each row's current status with the new one.
 */
namespace Velvotra.Common.WPF.AttachedDocuments.DataModel
{
    using System;
    using System.Linq;
    using System.Windows;
    using DevExpress.Xpf.Core;
    using Velvotra.Messages;
    using Velvotra.Messages.Entities;
    using Velvotra.Common.WPF.Tools;
    using Velvotra.Common.WPF.Tools.DataSource;
    using Velvotra.Security;

    /// <summary>
    /// Общие статические методы для реестра выбранных документов
    /// </summary>
    public static class AttachedDocumentsMethods
    {
        /// <summary>
        /// Метод смены статуса выбранным документам
        /// </summary>
        /// <typeparam name="TEntity">Тип сущности</typeparam>
        /// <param name="control">Асинхронный доступ к элементам интерфейса WPF</param>
        /// <param name="contract">Вызов методов сервера</param>
        /// <param name="entities">Выбранные строки</param>
        /// <param name="statuses">Доступные опции для смены статуса</param>
        /// <param name="runWorkerCompleted">Действие после выполнения контрактного метода на сервере асинхронно</param>
        public static void ChangeStatusAsync<TEntity>(EntityControlWorker<TEntity> control, IContractServerProxyMethods contract, AttachedDocument[] entities, AttachedDocumentStatus[] statuses, Action<bool> runWorkerCompleted)
            where TEntity : IEntityCustom
        {
            if (control == null || entities == null || statuses == null || contract == null)
            {
                // The nested conditional names the first null argument in the order control,
                // entities, statuses, contract; its final null branch cannot be reached, since the
                // guard guarantees one of them is null.
                throw new ArgumentNullException(control == null ? "control" : entities == null ? "entities" : statuses == null ? "statuses" : contract == null ? "contract" : null);
            }

            // The hasPermission lambda below captures this variable, so it must hold the chosen
            // status before that lambda is evaluated.
            string newStatus = string.Empty;

            // The dialog offers every status passed in, keyed by status code with its display
            // text; ToDictionary throws if two entries share a code.
            var wndChangeStatus = new Wnd_ChangeStatusCommon(statuses.ToDictionary(x => x.AttachedDocument_Status, y => y.Status_Text))
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };

            // ShowDialog returns a nullable bool; only an explicit true continues, while
            // cancelling or closing the window returns without a message.
            var resultDialog = wndChangeStatus.ShowDialog();
            if (resultDialog.HasValue && resultDialog.Value)
            {
                newStatus = wndChangeStatus.SelectedStatusId;
                // A confirmed dialog with a blank selection is reported as an error and stops the
                // operation.
                if (string.IsNullOrWhiteSpace(newStatus))
                {
                    DXMessageBox.Show("Не удалось получить новый статус.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }
            else return;

            // Определение строк, которые можно редактировать или смена статуса у которых допустима
            Func<AttachedDocument, bool> hasPermission = w => PermissionSet.LocalPermissions["CheckListDocStatuses", w.AttachedDocument_Status + "-" + newStatus];

            // Emptiness is checked only after the dialog, so an empty selection still shows the
            // status chooser first.
            if (!entities.Any())
            {
                DXMessageBox.Show("Необходимо выбрать строки, редактируемый набор пуст.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // исключенные строки, т.е. без права на смену статуса
            var exclude = entities.Where(w => !hasPermission(w));
            // Each row is checked under the key "current-new" in CheckListDocStatuses, so a row in
            // status 1 moving to 3 is looked up as "1-3". exclude is a lazy query, so every Any
            // and Count below runs those lookups again. The message lists, ordered by code, the
            // text of each status held by an excluded row, and adds excluded/total such as 2/5
            // only when more than one row is selected.
            string message = "Не доступна операция 'Смена статуса' для строк в статусе: " + string.Join(",", statuses
                .Where(w => exclude.Any(a => a.AttachedDocument_Status == w.AttachedDocument_Status))
                .OrderBy(o => o.AttachedDocument_Status)
                .Select(s => Environment.NewLine + "'" + s.Status_Text + "'"))
                + Environment.NewLine + "Не достаточно прав." + (entities.Count() > 1 ? string.Format(" Кол-во строк - {0}/{1}", exclude.Count(), entities.Count()) : string.Empty);

            // With no excluded rows the warning is skipped and every row goes to the server.
            if (exclude.Count() > 0)
            {
                // If no row is permitted, the operation stops after the warning.
                if (exclude.Count() == entities.Count())
                {
                    DXMessageBox.Show(message + Environment.NewLine + Environment.NewLine + "Операция прервана!", "Внимание!", MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // With a partial exclusion the user must answer Yes; No, Cancel or closing the box
                // aborts.
                if (DXMessageBox.Show(message + Environment.NewLine + Environment.NewLine + "Продолжить выполнение?", "Внимание!", MessageBoxButton.YesNoCancel, MessageBoxImage.Question) != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            // смена статуса выбранных строк
            control?.ExecuteAsync(
                "Смена статуса",
                () => contract?.DocumentChangeStatus?.Invoke(
                    entities.Where(w => hasPermission(w)).Select(s => s.AttachedDocument_Id).ToArray(),
                    newStatus),
                (result, resultMessages) =>
                {
                    // The server receives only permitted Ids, filtered again when the worker runs
                    // the call. The result reaches the caller first; the message list appears only
                    // if some message has a type other than Information.
                    runWorkerCompleted?.Invoke(result);
                    if (resultMessages.Any(a => a.Type != MessageType.Information))
                    {
                        GeneralMethods.ShowMessageList(resultMessages, string.Empty);
                    }
                });
        }

        /// <summary>
        /// Установка/снятие актуальности документа
        /// </summary>
        /// <typeparam name="TEntity">Тип сущности</typeparam>
        /// <param name="control">Асинхронный доступ к элементам интерфейса WPF</param>
        /// <param name="contract">Вызов методов сервера</param>
        /// <param name="entities">Выбранные строки</param>
        /// <param name="runWorkerCompleted">Действие после выполнения контрактного метода на сервере асинхронно</param>
        public static void SetActualAsync<TEntity>(EntityControlWorker<TEntity> control, IContractServerProxyMethods contract, AttachedDocument[] entities, Action<bool> runWorkerCompleted)
            where TEntity : IEntityCustom
        {
            if (control == null || entities == null || contract == null)
            {
                throw new ArgumentNullException(control == null ? "control" : entities == null ? "entities" : contract == null ? "contract" : null);
            }

            if (!entities.Any())
            {
                DXMessageBox.Show("Необходимо выбрать строки, редактируемый набор пуст.", "Внимание", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // A selection may mix both states; each flag adds its own block to the confirmation,
            // naming the documents that will become non-actual and those that will become actual.
            bool isActual = entities.Any(s => s.Actual);
            bool notActual = entities.Any(s => !s.Actual);

            if (DXMessageBox.Show(
                    (isActual ? "Документы: " + string.Join(",", entities.Where(s => s.Actual).Select(s => Environment.NewLine + "'" + s.DocumentName + "'"))
                    + Environment.NewLine + "станут НЕАКТУАЛЬНЫМИ." + Environment.NewLine : string.Empty)
                    + (notActual ? "Документы: " + string.Join(",", entities.Where(s => !s.Actual).Select(s => Environment.NewLine + "'" + s.DocumentName + "'"))
                    + Environment.NewLine + "станут АКТУАЛЬНЫМИ." + Environment.NewLine : string.Empty)
                    + Environment.NewLine + "Продолжить выполнение?", "Внимание!", MessageBoxButton.YesNoCancel, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            // All selected Ids are sent with no permission filter and no target value, while the
            // confirmation text describes each document switching to the opposite state.
            control?.ExecuteAsync(
                "Установка/снятие актуальности",
                () => contract?.DocumentSetActual?.Invoke(entities.Select(s => s.AttachedDocument_Id).ToArray()),
                (result, resultMessages) =>
                {
                    runWorkerCompleted?.Invoke(result);
                    if (resultMessages.Any(a => a.Type != MessageType.Information))
                    {
                        GeneralMethods.ShowMessageList(resultMessages, string.Empty);
                    }
                });
        }
    }
}
