/*
 * Runs the server's pre-send check for an order, stores the resulting messages on the shared
 * master order service and returns them. A second class does the same with two fixed error
 * messages bound to the Positions and Qualifiers fields, without calling the server.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces;
using Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System.Collections.Generic;
using System.Linq;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Service
{
    public class OrderMasterErrorMessagesService : IOrderMasterErrorMessagesService
    {
        public IMasterOrderService ServiceData { get; }

        public OrderMasterErrorMessagesService(IMasterOrderService serviceData)
        {
            ServiceData = serviceData;
        }

        public List<ErrorMessage> GetOrderCheckMessages(FullOrderData orderData)
        {
            // The current list is emptied before the check and then replaced, so any code still
            // holding the old list sees it empty.
            ServiceData.ErrorMessages.Clear();
            // The provider period and qualifying basis checks are switched off; a null reply
            // becomes an empty list, so ErrorMessages is never null after this call.
            List<ErrorMessage> messages = ServerProxyCommon.Instance.CheckOrderBeforeSend(orderData.OrderId, string.Empty, needProviderPeriodCheck: false, needQualifyingBasisCheck: false)?.ToList() ?? Enumerable.Empty<ErrorMessage>().ToList();
            ServiceData.ErrorMessages = messages;
            return messages;
        }
    }

    public class TESTOrderMasterErrorMessagesService : IOrderMasterErrorMessagesService
    {
        public IMasterOrderService ServiceData { get; }

        public TESTOrderMasterErrorMessagesService(IMasterOrderService serviceData)
        {
            ServiceData = serviceData;
        }

        public List<ErrorMessage> GetOrderCheckMessages(FullOrderData orderData)
        {
            ServiceData.ErrorMessages.Clear();
            // nameof gives the plain property names Positions and Qualifiers as the field names.
            List<ErrorMessage> messages = new List<ErrorMessage> {
                new ErrorMessage("test\n\test", MessageType.Error, "123") {FieldName = nameof(orderData.Positions)},
                new ErrorMessage("test\n\test", MessageType.Error, "123") {FieldName = nameof(orderData.Qualifiers)}
            };
            ServiceData.ErrorMessages = messages;
            return messages;
        }
    }
}
