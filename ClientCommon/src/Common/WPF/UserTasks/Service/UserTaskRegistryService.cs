/*
 * Fetches the user task registry, its additional data and the task count from
 * ServerProxyCommon.Instance for the registry view model, and turns any exception into a fallback
 * result instead of letting it propagate. Each task is wrapped in a UserTaskVM, and the message
 * box service created here is the one the view model uses.
 */
using DevExpress.Mvvm;
using Velvotra.Common.WPF.Tools.DXMessages;
using Velvotra.Common.WPF.UserTasks.ViewModels;
using Velvotra.Messages.Entities.UserTasks;
using System;
using System.Collections.Generic;

namespace Velvotra.Common.WPF.UserTasks.Service
{
    internal class UserTaskRegistryService : IUserTaskRegistryService
    {
        public IMessageBoxService MessageBoxService { get; }
        public UserTaskRegistryService()
        {
            MessageBoxService = new CenterOwnerMessageBoxService();
        }

        /// <summary>
        /// A null list from the server becomes an empty sequence, while an exception yields null,
        /// which the caller reads as a load failure.
        /// </summary>
        public IEnumerable<UserTaskVM> Refresh()
        {
            try
            {
                return PrepareData(ServerProxyCommon.Instance.GetRegistryUserTask()??new List<UserTask>());
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Lazy: the UserTaskVM objects are built only when the caller enumerates the result, after
        /// the try block in Refresh has already returned.
        /// </summary>
        private IEnumerable<UserTaskVM> PrepareData(IEnumerable<UserTask> userTasks)
        {
            foreach (var tmp in userTasks)
            {
                yield return new UserTaskVM(tmp);
            }
        }

        public UserTaskRegistryAdditionalData GetAddionalData()
        {
            try
            {
                return ServerProxyCommon.Instance.GetUserTaskRegistryAdditionalData() ?? new UserTaskRegistryAdditionalData();
            }
            catch (Exception)
            {
                return null;
            }
        }

        public int GetRegistryUserTaskCount()
        {
            try
            {
                return ServerProxyCommon.Instance.GetRegistryUserTaskCount();
            }
            catch (Exception)
            {
                // Zero is also what a failed call reports, so a failure looks like an empty
                // registry to the caller.
                return 0;
            }
        }
    }
}
