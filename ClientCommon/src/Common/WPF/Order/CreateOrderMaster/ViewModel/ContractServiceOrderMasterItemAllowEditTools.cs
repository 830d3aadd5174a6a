/*
 * Grants edit permission on the contract service page. ContactPerson, ContractService and
 * ComissionMembers are constant true, matching the page's three course steps.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    public class ContractServiceOrderMasterItemAllowEditTools : OrderMasterItemAllowEditTools
    {


        public ContractServiceOrderMasterItemAllowEditTools(CreateOrderMasterItemVM viewmModel)
            : base(viewmModel)
        {
        }


        public bool ContactPerson => true;

        public bool ContractService => true;

        public bool ComissionMembers => true;

    }
}
