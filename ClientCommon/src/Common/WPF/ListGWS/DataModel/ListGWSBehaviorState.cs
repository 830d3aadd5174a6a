/*
 * Strategy objects that decide how a ListGWSControl exports pending changes and applies refreshed
 * data, one per BehaviorState. The control creates one concrete state and forwards its Export and
 * Import calls to it. The base class throws ListGWSControlNotImplementedException for any member a
 * state does not override. Import returns a callback instead of acting at once, so the caller
 * applies the data later and passes true only on success. AvailableCustomers stages its data
 * immediately and commits it only inside that callback.
 */
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Messages;
using System;
using System.Linq;

namespace Velvotra.Common.WPF.ListGWS.DataModel
{
    public abstract class ListGWSBehaviorState : IListGWSBehaviorState
    {
        protected ListGWSBehaviorState(ListGWSControl control)
        {
            Control = control;
        }

        protected ListGWSControl Control { get; set; }

        public virtual BehaviorState StateControl
        {
            get => throw new ListGWSControlNotImplementedException();
        }

        public virtual ListGWSTable[] Export()
        {
            throw new ListGWSControlNotImplementedException();
        }

        public virtual Action<bool> Import(ListGWSTable[] sources)
        {
            throw new ListGWSControlNotImplementedException();
        }
    }

    class AloneCustomer : ListGWSBehaviorState
    {
        public AloneCustomer(ListGWSControl control) : base(control)
        {
        }

        public override BehaviorState StateControl => BehaviorState.Alone;

        public override ListGWSTable[] Export()
        {
            var result = new System.Collections.Generic.List<ListGWSTable>();

            // Only a changed entity that is not in a protected status is exported. Otherwise the
            // result is an empty array, not null.
            if (Control.Entity.State != EntityState.Unmodified && !Control.Entity.IsProtectedStatus)
            {
                result.Add(Control.Entity.Export());
            }

            return result.ToArray();
        }

        public override Action<bool> Import(ListGWSTable[] sources)
        {
            return (result) =>
            {
                if (result)
                {
                    // An empty refresh result starts a fresh record: a source from NewSource is
                    // imported in Added state, so it counts as a change to save.
                    if (!sources.Any())
                    {
                        Control?.Entity.Import(Control?.Entity.NewSource(), EntityState.Added);
                    }
                    else
                    {
                        try
                        {
                            // With several tables only the last one is imported, as Unmodified. An
                            // InvalidOperationException thrown by that import is swallowed.
                            Control?.Entity.Import(sources.LastOrDefault(), EntityState.Unmodified);
                        }
                        catch (InvalidOperationException)
                        {
                        }
                    }
                }
            };
        }
    }

    class AvailableCustomers : ListGWSBehaviorState
    {
        public AvailableCustomers(ListGWSControl control) : base(control)
        {
        }

        public override BehaviorState StateControl => BehaviorState.Available;

        public override ListGWSTable[] Export()
        {
            //нельзя экспортировать реадонли статусы
            return Control
                .Entity
                .ToExports(x => x.State != EntityState.Unmodified && !((ListGWSEntity)x).IsProtectedStatus)
                .ToArray();
        }

        public override Action<bool> Import(ListGWSTable[] sources)
        {
            // SetDef runs before the callback is built, so the sources are staged even if the
            // callback is never invoked or receives false. Only a true result reaches CommitDef.
            Control?.Entity.SetDef(sources);

            return (result) =>
            {
                if (result)
                {
                    Control?.Entity.CommitDef();
                }
            };
        }
    }
}
