/*
 * Defines the list control that runs commit and refresh for its entity and delegates export and
 * import to a behavior state chosen through StateControl. CommitEx and RefreshEx do the work and
 * hand back, through a ref parameter, a callback meant for the main thread. After a commit, that
 * callback refreshes on success and shows non-informational messages; after a refresh, it is the
 * state's import callback. ListGWSControlEmpty is a subclass whose Commit and Refresh throw. Under
 * Default no state exists, so Export, Import and the refresh callback are null.
 */
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Messages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Velvotra.Common.WPF.ListGWS.DataModel
{
    public class ListGWSControlEmpty : ListGWSControl
    {
        public ListGWSControlEmpty() : base(new ListGWSEntity())
        {
        }

        public ListGWSControlEmpty(ListGWSEntity entity) : base(entity)
        {
        }

        public override bool Commit(List<ErrorMessage> resultMessages)
        {
            throw new ListGWSControlNotImplementedException();
        }

        public override bool Refresh(List<ListGWSTable> resultDocuments)
        {
            throw new ListGWSControlNotImplementedException();
        }
    }

    public abstract class ListGWSControl : EntityControlDiagnostics<ListGWSEntity>, IListGWSBehaviorState
    {
        public abstract bool Commit(List<ErrorMessage> resultMessages);

        public abstract bool Refresh(List<ListGWSTable> resultEntities);

        protected ListGWSControl(ListGWSEntity entity) : base(entity)
        {
            InfCommit = "Сохранение информации для МСП";
            InfRefresh = "Обновление информации для МСП";

            // Default leaves no behavior state, so Export and Import return null until a subclass
            // selects Alone or Available.
            StateControl = BehaviorState.Default;
        }

        public int AutorizideID { get; set; }

        protected ListGWSBehaviorState _behaviorState { get; set; }

        public BehaviorState StateControl
        {
            // With no state object the getter reports Default, which matches what any unrecognised
            // value produces in the setter.
            get => _behaviorState?.StateControl ?? BehaviorState.Default;
            protected set
            {
                switch (value)
                {
                    case BehaviorState.Alone:
                        _behaviorState = new AloneCustomer(this);
                        break;

                    case BehaviorState.Available:
                        _behaviorState = new AvailableCustomers(this);
                        break;

                    case BehaviorState.Default:
                    default:
                        // Any value other than Alone or Available clears the state rather than
                        // failing.
                        _behaviorState = default;
                        break;
                }
            }
        }

        public void ChangeStatusAsync(ListGWSEntity[] entities, Action<bool> runWorkerCompleted)
        {
            // The selected rows and every cross status are exported to plain tables before the
            // dialog opens. The statuses come from the root entity's cross list.
            ListGWSOfMethods.ChangeStatusAsync(
                this,
                entities.ToExports().ToArray(),
                Entity.GetCrossStatuses().ToExports().ToArray(),
                runWorkerCompleted);
        }

        public ListGWSTable[] Export()
        {
            return _behaviorState?.Export();
        }

        public Action<bool> Import(ListGWSTable[] sources)
        {
            return _behaviorState?.Import(sources);
        }

        protected override bool CommitEx(ref Action<bool> doWordMainThread)
        {
            var resultErrors = new List<ErrorMessage>();
            // Commit fills resultErrors before returning, and the callback reads that same list
            // later on the main thread.
            var result = Commit(resultErrors);

            doWordMainThread = (isSuccess) =>
            {
                if (isSuccess)
                {
                    RefreshAsync();
                }

                if (resultErrors.Any(a => a.Type != MessageType.Information))
                {
                    GeneralMethods.ShowMessageList(resultErrors);
                }
            };

            return result;
        }

        protected override bool RefreshEx(ref Action<bool> doWordMainThread)
        {
            var resultDocuments = new List<ListGWSTable>();
            var result = Refresh(resultDocuments);

            // Import is called here, so AvailableCustomers stages data during this call while the
            // returned callback commits it. With no state the callback is null.
            doWordMainThread = Import(resultDocuments.ToArray());

            return result;
        }
    }
}
