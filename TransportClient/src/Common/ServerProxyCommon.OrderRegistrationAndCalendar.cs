/*
 * Order calls for calculating calendar dates, saving registration data and reading an order's
 * status; each relays its arguments by name through CallMethod and casts the reply.
 */
using System;
using Velvotra.Messages;
using Velvotra.Messages.Orders;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        /// <summary>
        /// value is typed object and passed through unchanged next to the competition's
        /// CompetitionDate array; the server returns the resulting dates.
        /// </summary>
        public DateTime[] AutoAddDayForCalendar(int compId, object value, int compType, CompetitionDate[] dates)
        {
            return (DateTime[])CallMethod("AutoAddDayForCalendar", new object[] { compId, value, compType, dates });
        }

        public OrderRegistrationData UpdateOrderRegistrationData(OrderRegistrationData data)
        {
            return (OrderRegistrationData)CallMethod("UpdateOrderRegistrationData", new object[] { data });
        }

        public string GetOrderStatus(int orderId)
        {
            return (string)CallMethod("GetOrderStatus", new object[] { orderId });
        }
    }
}
