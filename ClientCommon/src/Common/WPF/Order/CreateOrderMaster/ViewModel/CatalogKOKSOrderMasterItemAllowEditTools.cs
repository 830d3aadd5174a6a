/*
 * Editability rule for the KOKS catalog section of the order master, answered by a property named
 * after that field.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// Каталог КОКС можно править всегда.
    /// </summary>
    public class CatalogKOKSOrderMasterItemAllowEditTools : OrderMasterItemAllowEditTools
    {
        public CatalogKOKSOrderMasterItemAllowEditTools(CreateOrderMasterItemVM viewmModel)
            : base(viewmModel)
        {
        }

        /// <summary>
        /// Constant; it ignores the order data and the dictionaries.
        /// </summary>
        public bool KOKS => true;
    }
}
