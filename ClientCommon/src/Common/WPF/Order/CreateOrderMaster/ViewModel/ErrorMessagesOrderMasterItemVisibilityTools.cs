/*
 * Visibility rule for the error messages page of the order master.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// Страница ошибок видна всегда.
    /// </summary>
    public class ErrorMessagesOrderMasterItemVisibilityTools : OrderMasterItemVisibilityTools
    {
        /// <summary>
        /// The view model only goes to the base class; the rule below does not use it.
        /// </summary>
        public ErrorMessagesOrderMasterItemVisibilityTools(CreateOrderMasterItemVM viewmModel)
            : base(viewmModel)
        {
        }

        public bool ErrorMessages => true;
    }
}
