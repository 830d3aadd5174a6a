/*
 * Visibility rule for the payment calendar section of the order master.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// Календарь оплат виден всегда.
    /// </summary>
    public class PaymentCalendarOrderMasterItemVisibilityTools : OrderMasterItemVisibilityTools
    {
        public PaymentCalendarOrderMasterItemVisibilityTools(CreateOrderMasterItemVM viewmModel)
            : base(viewmModel)
        {
        }

        /// <summary>
        /// Always true, so the calendar shows whatever the order contains.
        /// </summary>
        public bool PaymentCalendar => true;
    }
}
