/*
 * Makes all three contract service sections visible. ContactPerson, ContractService and
 * ComissionMembers are constant true, the same as the page's edit permissions.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    public class ContractServiceOrderMasterItemVisibilityTools : OrderMasterItemVisibilityTools
    {
        public ContractServiceOrderMasterItemVisibilityTools(CreateOrderMasterItemVM viewmModel)
            : base(viewmModel)
        {
        }

        public bool ContactPerson => true;

        public bool ContractService => true;

        public bool ComissionMembers => true;

    }
}
