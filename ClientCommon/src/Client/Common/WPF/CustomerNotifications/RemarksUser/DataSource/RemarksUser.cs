/*
 * Server-backed remarks control. On the root entity, a refresh fetches the remarks, the current
 * user id and the user list in one batched request. On a child control, a refresh makes no server
 * call and instead pushes the child's own row into the parent's entity. In both cases the staged
 * data is committed in the main-thread callback.
 */
using Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.DataModel;
using Velvotra.Common;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System;
using System.Linq;

namespace Velvotra.Client.Common.WPF.CustomerNotifications.RemarksUser.DataSource
{
    /// <summary>
    /// Удаленный вспомогательный интерфейс управления данными для замечаний по уведомлениям заказчиков
    /// </summary>
    class RemarksUser : RemarksControl
    {
        public RemarksUser(RemarksEntity entity) :
            base(entity)
        { }

        protected override bool CommitEx(ref Action<bool> doWordMainThread)
        {
            // The root entity (no parent) exports every remark, while a personal child control
            // sends only its own exported row.
            ErrorMessage[] errors = ServerProxyCommon.Instance.CustomerNotificationRemarksSave(
                IsParent ? Entity.ToExports<CustomerNotificationsRemarksTable>().ToArray() : new CustomerNotificationsRemarksTable[] { Entity.Export() });
            // Only an Error-typed message fails the save; warnings and other message types still
            // count as success.
            bool isValid = !errors.Any(x => x.Type == MessageType.Error);

            doWordMainThread = (bool isSuccess) =>
            {
                // On success the list is reloaded from the server; otherwise the returned messages
                // are shown to the user.
                if (isSuccess)
                    RefreshAsync();
                else
                    GeneralMethods.ShowMessageList(errors);
            };

            return isValid;
        }

        protected override bool RefreshEx(ref Action<bool> doWordMainThread)
        {
            // When AllowRefresh is off, the refresh reports failure without contacting the server.
            if (!AllowRefresh) return false;

            bool isOk = false;

            if (IsParent)
            {
                ClientMultiRequestFactory requestFactory = new ClientMultiRequestFactory();

                // The answers are read back below with GetRequestNextValue in this same order, so
                // the AddRequest calls and the reads must stay aligned.
                requestFactory.AddRequest(nameof(ServerProxyCommon.Instance.CustomerNotificationRemarksFetch), CustomerNotificationId);
                requestFactory.AddRequest(nameof(ServerProxyCommon.Instance.GetCurrentUserId));
                requestFactory.AddRequest(nameof(ServerProxyCommon.Instance.GetAllUsers));

                requestFactory.Request = ServerProxyCommon.Instance.GetClientMultiRequsts(requestFactory.Request);

                CustomerNotificationsRemarksTable[] remarks = requestFactory.GetRequestNextValue<CustomerNotificationsRemarksTable[]>();
                // A null answer for any of the three requests aborts the refresh with a
                // RemarksUserException.
                if (remarks == null)
                    throw new RemarksUserException($"Невозможно загрузить замечания для уведомления заказчика.{Environment.NewLine}" +
                            "Не удалось загрузить данные по замечаниям. Обратитесь за помощью в техническую поддержку.");

                CurrentUserId = requestFactory.GetRequestNextValue<string>();
                if (CurrentUserId == null)
                    throw new RemarksUserException($"Невозможно загрузить замечания для уведомления заказчика.{Environment.NewLine}" +
                            "Не удалось загрузить данные по текущему пользователю. Обратитесь за помощью в техническую поддержку.");

                Users = requestFactory.GetRequestNextValue<User[]>();
                if (Users == null)
                    throw new RemarksUserException($"Невозможно загрузить замечания для уведомления заказчика.{Environment.NewLine}" +
                            "Не удалось загрузить данные по пользователям. Обратитесь за помощью в техническую поддержку.");
                
                // Remarks are only staged with SetDef here; CommitDef applies them in the
                // main-thread callback, and only if the refresh succeeded.
                Entity.SetDef(remarks);

                doWordMainThread = (bool isSuccess) =>
                {
                    if (isSuccess)
                        Entity.CommitDef();
                };

                isOk = true;
            }
            else if (Entity.Parent?.Control != null)
            {
                (Entity.Parent.Control as RemarksUser).Entity.SetDef(new[] { Entity.Source });

                // A personal child stages its own source row in the parent's entity and commits it
                // there, so the parent's list shows the edited remark.
                doWordMainThread = (bool isSuccess) =>
                {
                    if (isSuccess)
                        (Entity.Parent.Control as RemarksUser).Entity.CommitDef();
                };

                isOk = true;
            }

            // A child whose parent has no control falls through with isOk still false.
            return isOk;
        }
    }
}
