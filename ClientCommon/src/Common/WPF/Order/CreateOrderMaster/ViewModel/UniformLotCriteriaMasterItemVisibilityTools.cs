/*
 * Adds no visibility flags for the uniform lot criteria page; it only ties the inherited
 * visibility rules to a UniformLotCriteriaMasterItemVM.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    public class UniformLotCriteriaMasterItemVisibilityTools : OrderMasterItemVisibilityTools
    {
        public UniformLotCriteriaMasterItemVisibilityTools(UniformLotCriteriaMasterItemVM vm)
            : base(vm)
        {
        }
    }
}
