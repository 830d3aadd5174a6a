/*
 * Bridges the user task type catalog dialog to the server: it loads all user task types, sends
 * edited entities back and opens the change journal of one type. Server results are wrapped into
 * UserTaskTypeVM items by PrepareData. The service also owns the message box service that the view
 * model shows errors through.
 */
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common.WPF.Tools.DXMessages;
using Velvotra.Messages.Entities.UserTasks;
using DevExpress.Mvvm;
using Velvotra.Common.WPF.Customer;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.UserTaskTypes.Service
{
    internal class UserTaskTypeCatalogService : IUserTaskTypeCatalogService
    {
        public IMessageBoxService MessageBoxService { get; }

        public UserTaskTypeCatalogService()
        {
            MessageBoxService = new CenterOwnerMessageBoxService();
        }

        public IEnumerable<UserTaskTypeVM> GetStartData()
        {
            return PrepareData(ServerProxyCommon.Instance.GetUserTaskTypes());
        }

        public IEnumerable<UserTaskTypeVM> Save(IEnumerable<UserTaskTypeVM> changes)
        {
            // Only the wrapped entities are sent, collected into a list, and the server's reply is
            // wrapped the same way as the start data.
            return PrepareData(
                ServerProxyCommon
                .Instance
                .SaveUserTaskTypes(
                    changes
                    .Select(s => s.Source)
                    .ToList()));
        }

        public void ShowHistory(int typeId)
        {
            // Ids of zero or less are skipped, and no window opens for them.
            if (typeId > 0)
            {
                WebJournalHistory history = ServerProxyCommon.Instance.GetWebDocJournalRootData(nameof(UserTaskType), typeId);
                if (history != null)
                {
                    Wnd_History wnd_History = new Wnd_History(history)
                    {
                        Title = "История типа задач пользователей",
                        ShowData = true,
                        OwnerAny = this
                    };
                    wnd_History.ShowDialog();
                }
            }
        }

        private IEnumerable<UserTaskTypeVM> PrepareData(IEnumerable<UserTaskType> data)
        {
            if (data == null)
            {
                return null;
            }

            // Wrapping is deferred: each enumeration of the result builds new view models, and
            // each one calls GetCopy on its entity.
            return data.Select(x => new UserTaskTypeVM(x));
        }
    }
}
