/*
 * Visibility rule for the KOKS catalog section. Its property is constant, so the field shows
 * whatever the order's state.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// Каталог КОКС виден всегда.
    /// </summary>
    public class CatalogKOKSOrderMasterItemVisibilityTools : OrderMasterItemVisibilityTools
    {
        public CatalogKOKSOrderMasterItemVisibilityTools(CreateOrderMasterItemVM viewmModel)
            : base(viewmModel)
        {
        }

        /// <summary>
        /// It reads none of the base class's order data.
        /// </summary>
        public bool KOKS => true;
    }
}
