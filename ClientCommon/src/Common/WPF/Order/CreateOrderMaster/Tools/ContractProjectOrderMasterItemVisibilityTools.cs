using Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Tools
{
    /// <summary>
    /// The contract draft is always shown; header attributes without a property here stay visible.
    /// </summary>
    public class ContractProjectOrderMasterItemVisibilityTools : OrderMasterItemVisibilityTools
    {
        public ContractProjectOrderMasterItemVisibilityTools(CreateOrderMasterItemVM viewmModel)
            : base(viewmModel)
        {
        }

        public bool ContractProjectDocument => true;
    }
}
