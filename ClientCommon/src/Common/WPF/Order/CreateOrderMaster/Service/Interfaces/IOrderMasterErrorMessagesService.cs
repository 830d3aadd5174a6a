using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System.Collections.Generic;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces
{
    /// <summary>
    /// Runs the order checks and gives the messages to show on wizard pages.
    /// </summary>
    public interface IOrderMasterErrorMessagesService
    {
        /// <summary>
        /// Активный сервис
        /// </summary>
        IMasterOrderService ServiceData { get; }


        /// <summary>
        /// Возвращает список сообщений об ошибках в заявке
        /// </summary>
        /// <param name="orderData">Конкретная заявка</param>
        /// <returns>Результат проверки заявки</returns>
        List<ErrorMessage> GetOrderCheckMessages(FullOrderData orderData);
    }
}
