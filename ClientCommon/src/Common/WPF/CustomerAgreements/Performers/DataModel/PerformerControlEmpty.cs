using System;
using System.Collections.Generic;

using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Entities.CustomerAgreements;

namespace Velvotra.Common.WPF.CustomerAgreements.Performers.DataModel
{
    public class PerformerControlEmpty : PerformerControl
    {
        /// <summary>
        /// Passes null to the base, so Entity stays null here; none of the overrides below read it.
        /// </summary>
        public PerformerControlEmpty() : base(null)
        {
        }

        protected override bool CommitEx(ref Action<bool> doWordMainThread)
        {
            return false;
        }

        protected override bool RefreshEx(ref Action<bool> doWordMainThread)
        {
            return false;
        }

        public override bool Commit(List<ErrorMessage> errors)
        {
            return false;
        }

        public override bool Refresh(List<CustomerAgreementPerformers> result)
        {
            return false;
        }
    }
}
