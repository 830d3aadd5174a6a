/*
 * Editability rule for the error messages page of the order master, answered through the
 * ErrorMessages property.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// Страница ошибок доступна всегда.
    /// </summary>
    public class ErrorMessagesOrderMasterItemAllowEditTools : OrderMasterItemAllowEditTools
    {
        public ErrorMessagesOrderMasterItemAllowEditTools(CreateOrderMasterItemVM viewmModel)
            : base(viewmModel)
        {
        }

        /// <summary>
        /// Never false, so nothing in the order's state can lock this page.
        /// </summary>
        public bool ErrorMessages => true;
    }
}
