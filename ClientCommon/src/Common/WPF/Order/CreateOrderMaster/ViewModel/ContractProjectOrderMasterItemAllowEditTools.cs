/*
 * Editability rule for the contract draft document of the order master, answered by a property
 * named after that field.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// The contract draft can always be edited.
    /// </summary>
    public class ContractProjectOrderMasterItemAllowEditTools : OrderMasterItemAllowEditTools
    {
        public ContractProjectOrderMasterItemAllowEditTools(CreateOrderMasterItemVM viewmModel)
            : base(viewmModel)
        {
        }

        /// <summary>
        /// Always true; the view model passed in is kept only by the base class.
        /// </summary>
        public bool ContractProjectDocument => true;
    }
}
