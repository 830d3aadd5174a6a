using Velvotra.Messages;
using Velvotra.Messages.Orders;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces
{
    /// <summary>
    /// Сервис предоставляет доступ к загрузке документов
    /// </summary>
    public interface IOrderDocumentService
    {
        /// <summary>
        /// Выбирает документ
        /// </summary>
        /// <param name="orderDocTypeId">Требуемый тип</param>
        /// <returns>Выбранной документ</returns>
        OrderDocument SelectOrderDocument(int? orderDocTypeId = null,string reportName = "", bool useReport = true, bool useFileSelection = true);

        /// <summary>
        /// Скачивает документ
        /// </summary>
        /// <param name="document">Документ для скачки</param>
        /// <param name="path">Путь для скачки</param>
        /// <returns>сообщение</returns>
        string DownloadDocument(OrderDocument document,string path);

        /// <summary>
        /// Позволяет установить идентификатор заявки для прикрепленных 
        /// документов (Авансовые или обеспечение контракта)
        /// </summary>
        /// <param name="orderId">идентификатор заявки</param>
        void RefreshOrderId(int orderId);

        /// <summary>
        /// Открывает документ для просмотра
        /// </summary>
        /// <param name="doc">открываемый документ</param>
        void ViewDocument(OrderDocument doc);
    }
}
