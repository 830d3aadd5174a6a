/*
 * Loads and saves an agreement's performers through ServerProxyCommon. CommitEx and RefreshEx call
 * the public Commit and Refresh. Each then hands back a callback that takes a success flag and
 * finishes the work. Commit sends only the entities that changed and collects the server's
 * messages. After a successful save, the callback starts a refresh and shows the messages. Refresh
 * sends two fetches in one multi-request and reads the replies in the order they were added. It
 * fills the rows list and the entity's user lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common.WPF.CustomerAgreements.Performers.DataModel;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.CustomerAgreements;

namespace Velvotra.Common.WPF.CustomerAgreements.Performers.DataSource
{
    public class PerformersForUser : PerformerControl
    {
        public PerformersForUser(PerformerEntity entity) : base(entity)
        {
        }

        public override bool Commit(List<ErrorMessage> errors)
        {
            var result = false;
            // Only entities whose state is not Unmodified are sent. If there are none, no call is
            // made and the method returns false.
            var resultData = Entity.Where(x => x.State != EntityState.Unmodified).ToArray();
            if (resultData != null && resultData.Any())
            {
                var resultErrors = ServerProxyCommon.Instance.CustomerAgreementPerformersSave(resultData.ToExports().ToArray());
                // Success means either no messages came back or none of them has type Error.
                // Warnings and other messages are still added to errors.
                result = resultErrors == null || !resultErrors.Any(a => a.Type == MessageType.Error);
                if (resultErrors != null && resultErrors.Any())
                    errors.AddRange(resultErrors);
            }

            return result;
        }

        public override bool Refresh(List<CustomerAgreementPerformers> result)
        {
            const string actionObject = "Исполнителей";
            const string actionDomain = "Реестра соглашений";

            // Builds the exception used when a reply is missing. Its text names the step,
            // lower-cased, that failed to load.
            Func<string, PerformersForUserException> exception = (step) =>
                new PerformersForUserException(
                    string.Concat("Невозможно загрузить ", actionObject.ToLower(), " для ", actionDomain.ToLower(),
                        ".", Environment.NewLine, "Не удалось загрузить ", step.ToLower(), 
                            " к запрашиваемым данным. Обратитесь за помощью в техническую поддержку."));

            // Order matters: GetRequestNextValue reads the replies in the order they were added,
            // so performers come first and users second.
            var clientRequestPerformers = new ClientMultiRequestFactory();
            clientRequestPerformers.AddRequest("CustomerAgreementPerformersFetch", Entity.CustomerAgreement_Id);
            clientRequestPerformers.AddRequest("CustomerAgreementPerformersForUserFetch");
            
            clientRequestPerformers.Request = ServerProxyCommon.Instance.GetClientMultiRequsts(clientRequestPerformers.Request);
            // A cancellation after the round trip returns false before any result or the user
            // lookup is touched.
            if (HasCancellation())
                return false;

            var performers = clientRequestPerformers.GetRequestNextValue<CustomerAgreementPerformers[]>();
            if (performers == null)
                throw exception("Исполнители");
            // With a null result list the fetched performers are dropped, but the user lookup is
            // still replaced.
            result?.AddRange(performers);

            var users = clientRequestPerformers.GetRequestNextValue<User[]>();
            if (users == null)
                throw exception("Информация по исполнителям");
            // Clearing first makes RefreshRange replace the lookup rather than merge into it.
            Entity.CrossUsers.Clear();
            Entity.CrossUsers.RefreshRange(users, EntitySettings.Def | EntitySettings.UpdateSource);

            return true;
        }

        protected override bool CommitEx(ref Action<bool> doWordMainThread)
        {
            List<ErrorMessage> resultErrors = new List<ErrorMessage>();
            var result = Commit(resultErrors);
            doWordMainThread = (isSuccess) =>
            {
                if (isSuccess)
                    RefreshAsync();
                // The message list is shown whether or not the save succeeded, as long as any
                // message has a non-default type.
                if (resultErrors.Any(a => a.Type != default(MessageType)))
                    GeneralMethods.ShowMessageList(resultErrors);
            };
            return result;
        }

        protected override bool RefreshEx(ref Action<bool> doWordMainThread)
        {
            List<CustomerAgreementPerformers> resultData =
                new List<CustomerAgreementPerformers>();

            var result = Refresh(resultData);
            // SetDef runs even when Refresh returned false; in that case the list is empty. Those
            // rows become current only when the callback gets true and calls CommitDef.
            Entity.SetDef(resultData);
            doWordMainThread = (isSuccess) =>
            {
                if (isSuccess)
                {
                    Entity.CommitDef();
                }
            };

            return result;
        }
    }
}
