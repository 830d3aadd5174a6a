/*
 * Base for the controllers that load and save the performers of a customer agreement through a
 * PerformerEntity. It sets the InfCommit and InfRefresh texts ("Saving performers", "Refreshing
 * performers"). Subclasses must supply a Commit that gathers server messages and a Refresh that
 * fills a list of fetched rows.
 */
using System.Collections.Generic;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.CustomerAgreements;

namespace Velvotra.Common.WPF.CustomerAgreements.Performers.DataModel
{
    public abstract class PerformerControl : EntityControlDiagnostics<PerformerEntity>
    {
        public PerformerControl(PerformerEntity entity) : base(entity)
        {
            this.InfCommit = "Сохранение исполнителей";
            this.InfRefresh = "Обновление исполнителей";
        }

        public abstract bool Commit(List<ErrorMessage> errors);
        public abstract bool Refresh(List<CustomerAgreementPerformers> result);
    }
}
