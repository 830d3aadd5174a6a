/*
 * Editability rule for the payment calendar section, answered by a property named after that
 * field.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// Календарь оплат можно править всегда.
    /// </summary>
    public class PaymentCalendarOrderMasterItemAllowEditTools : OrderMasterItemAllowEditTools
    {
        public PaymentCalendarOrderMasterItemAllowEditTools(CreateOrderMasterItemVM viewmModel)
            : base(viewmModel)
        {
        }

        /// <summary>
        /// Constant true; neither the order data nor the dictionaries affect it.
        /// </summary>
        public bool PaymentCalendar => true;
    }
}
