using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System.Collections.Generic;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster
{
    public interface IErrorPage
    {
        /// <summary>
        /// взвращает список всех сообщений по конкретной странице для конкретных данных заявки
        /// </summary>
        IEnumerable<ErrorMessage> ErrorMessagesList { get; }

        /// <summary>
        /// имя страницы
        /// </summary>
        string PageErrorType { get; }

        /// <summary>
        /// Возвращает подсветку в зависимости от типа сообщения
        /// </summary>
        MessageType? GetMessageType(MessageType type);
    }
}
