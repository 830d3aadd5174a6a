/*
 * Internal service keeping interdepartmental commissions in a settable list; its mode-taking
 * loader returns nothing and a parameterless event marks completion, so results come through the
 * list.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel;
using Velvotra.Messages.Entities.FullOrderDataFolder.InterdepartmentalCommissions;
using System.Collections.Generic;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Service
{
    internal interface ICommissionService
    {
        List<InterdepartmentalCommission> InterdepartmentalCommissions { get; set; }

        void GetAllInterdepartmentalMembers(int mode);

        /// <summary>
        /// Событие  - загружены все интердепартаментские комиссии
        /// </summary>
        event System.Action InterdepartmentalMembersIsLoaded;
    }
}
