using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Data;

using Velvotra.Transport.Client;
using Velvotra.Common;
using Velvotra.Transport;
using Velvotra.Messages;
using Velvotra.Messages.Catalog;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Bases;
using Velvotra.Messages.Entities.CoopCompTemplate;
using Velvotra.Messages.Entities.PurchasePlan;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon : ServerProxyTransport
    {
        public string GetConfigFile(string nameEntity, string nameGraph)
        {
            // Every method in this class follows one pattern. It passes the server operation name
            // as a literal string and the arguments as a positional object array, then casts the
            // reply. The name must match the server side exactly, because a rename is not checked
            // at compile time. A reply of a different type throws InvalidCastException at the
            // cast.
            return (string)CallMethod("GetConfigFile", new object[] { nameEntity, nameGraph });
        }

        /// <summary>
        /// Запросить список доступных для версионирования сущностей
        /// </summary>
        public List<string> GetListEntity()
        {
            // Parameterless operations still send an empty array, never null, so the argument list
            // always has the same shape.
            return (List<string>)CallMethod("GetListEntity", new object[] { });
        }

        /// <summary>
        /// Запросить перечень всех параметров для заданной сущности
        /// </summary>
        public List<string> GetListGraph(string nameEntity)
        {
            return (List<string>)CallMethod("GetListGraph", new object[] { nameEntity });
        }

        /// <summary>
        /// Запросить новую(пустую) версию для заданной сущности
        /// </summary>
        public void SetNewGraph(string nameEntity, string comment)
        {
            // No result is read; failures can only surface as exceptions from CallMethod.
            CallMethod("SetNewGraph", new object[] { nameEntity, comment });
        }

        /// <summary>
        /// Запросить загрузку Xml в БД
        /// </summary>
        public void SaveGraphXml(string xml, string nameEntity, string nameGraph)
        {
            // The xml, nameEntity, nameGraph order must match the server's parameter order.
            CallMethod("SaveGraphXml", new object[] { xml, nameEntity, nameGraph });
        }


        /// <summary>
        /// Сохранить изменения в параметрах отчета
        /// </summary>
        public void SaveReportParametrsValues(DataTable reportParametersValues, int reestrReportId)
        {
            // The DataTable goes first and reestrReportId second, so keep this order.
            CallMethod("SaveReportParametrsValues", new object[] { reportParametersValues, reestrReportId });
        }
        /// <summary>
        /// Создать шаблон отчета
        /// </summary>
        public int CreateReportTemplate(int reportId, int customerId, string reportTemplateTitle)
        {
            // Unboxing with (int) throws if the reply is null. A non-null int reply is therefore
            // expected here.
            return (int)CallMethod("CreateReportTemplate", new object[] { reportId, customerId, reportTemplateTitle });
        }

        /// <summary>
        /// Обновить шаблон отчета
        /// </summary>
        public void UpdateReportTemplate(int reportTemplateId, int custId, string reportTemplateTitle)
        {
            CallMethod("UpdateReportTemplate", new object[] { reportTemplateId, custId, reportTemplateTitle });
        }

        /// <summary>
        /// Загрузить параметры отчета
        /// </summary>
        public DataTable GetReportParametrsValues(int reportId)
        {
            return (DataTable)CallMethod("GetReportParametrsValues", new object[] { reportId });
        }

        /// <summary>
        /// Удалить шаблон отчета
        /// </summary>
        public void DeleteReportTemplate(int reportTemplateId)
        {
            CallMethod("DeleteReportTemplate", new object[] { reportTemplateId });
        }

        /// <summary>
        /// Получить дополнительные данные для реестра аналитики
        /// </summary>
        public DataSet GetAnalyticsReestrAdditionalData(int? authorizedAgencyId)
        {
            // A null authorizedAgencyId is sent as a null element. The array keeps its length
            // either way.
            return (DataSet)CallMethod("GetAnalyticsReestrAdditionalData", new object[] { authorizedAgencyId });
        }

        /// <summary>
        /// Получить данные для реестра аналитики
        /// </summary>
        public DataSet GetAnalyticsReestrData(FilterDictionary filterDictionary, int? authorizedId, int startRowNumber, int selectRowCount)
        {
            // Paged registry call. startRowNumber and selectRowCount select the page, and the
            // filter comes first in the array, so all paged registries keep this argument order.
            return (DataSet)CallMethod("GetAnalyticsReestrData", new object[] { filterDictionary, authorizedId, startRowNumber, selectRowCount });
        }

        /// <summary>
        /// Получить дополнительные данные для реестра ценовых предложений
        /// </summary>
        public DataSet GetOfferPriceAdditionalData(int? authorizedAgencyId)
        {
            return (DataSet)CallMethod("GetOfferPriceAdditionalData", new object[] { authorizedAgencyId });
        }

        /// <summary>
        /// Загрузить реестр ценовых предложений
        /// </summary>
        public DataSet GetOfferPrices(FilterDictionary filterDictionary, int? authorizedId, int startRowNumber, int selectRowCount)
        {
            return (DataSet)CallMethod("GetOfferPrices", new object[] { filterDictionary, authorizedId, startRowNumber, selectRowCount });
        }

        /// <summary>
        /// Смена статуса ценового предложения
        /// </summary>
        public void ChangeOfferPriceStatus(int id, string status)
        {
            // status is passed as a string identifier, not a numeric code.
            CallMethod("ChangeOfferPriceStatus", new object[] { id, status });
        }

        /// <summary>
        /// Операция по созданию договора из ценового предложения
        /// первый шаг - проверка
        /// </summary>
        public ErrorMessage[] CheckOfferPriceBeforeDogovorCreation(string id)
        {
            // First step of a two-step flow. Callers should run this before
            // CreateDogovorFromOfferPrice, which does not call it itself.
            return (ErrorMessage[])CallMethod("CheckOfferPriceBeforeDogovorCreation", new object[] { id });
        }

        /// <summary>
        /// Операция по созданию договора из ценового предложения
        /// второй шаг - сама операция
        /// </summary>
        public int CreateDogovorFromOfferPrice(string id, int custId)
        {
            // Second step of the two-step flow. The (int) unboxing throws on a null reply, so a
            // failed creation cannot arrive as null; it shows up as an exception. The check step
            // above is separate and is not invoked from here.
            return (int)CallMethod("CreateDogovorFromOfferPrice", new object[] { id, custId });
        }

        /// <summary>
        /// Операция по созданию конкурса из ценового предложения
        /// первый шаг - проверка
        /// </summary>
        public ErrorMessage[] CheckOfferPriceBeforeCompetitionCreation(string id, int custId)
        {
            // First step. It takes custId, while the contract-path check does not.
            return (ErrorMessage[])CallMethod("CheckOfferPriceBeforeCompetitionCreation", new object[] { id, custId });
        }

        /// <summary>
        /// Операция по созданию конкурса из ценового предложения
        /// второй шаг - сама операция
        /// </summary>
        public int CreateCompetitionFromOfferPrice(string id, int custId)
        {
            // Same as the contract creation above: the (int) cast requires a non-null reply.
            // custId is passed both here and to the check call, and the two should agree.
            return (int)CallMethod("CreateCompetitionFromOfferPrice", new object[] { id, custId });
        }

        /// <summary>
        /// Загрузить с сервера ценовое предложение
        /// </summary>
        public OfferPrice GetOfferPrice(int id)
        {
            return (OfferPrice)CallMethod("GetOfferPrice", new object[] { id });
        }


        /// <summary>
        /// Загрузить с сервера документы ценового предложения
        /// </summary>
        public OfferPriceDocument[] GetOfferPriceDocuments(int id)
        {
            return (OfferPriceDocument[])CallMethod("GetOfferPriceDocuments", new object[] { id });
        }

        /// <summary>
        /// Загрузить новый документ в ценовом предложении.
        /// </summary>
        public string UploadOfferPriceDocument(byte[] fileBody, string ext, int offerPriceId)
        {
            // The returned string is the identifier generated for the upload. It is separate from
            // the id later obtained through SaveOfferPriceDocument.
            return (string)CallMethod("UploadOfferPriceDocument", new object[] { fileBody, ext, offerPriceId });
        }

        /// <summary>
        /// Загрузить тело файла документа в ценовом предложении.
        /// </summary>
        public byte[] FetchOfferPriceDocFileBody(int documentId)
        {
            return (byte[])CallMethod("FetchOfferPriceDocFileBody", new object[] { documentId });
        }

        /// <summary>
        /// Сохранить информацию о документе в ценовом предложении.
        /// </summary>
        public OfferPriceDocument SaveOfferPriceDocument(OfferPriceDocument doc)
        {
            // The saved document is returned as a new object. Use the returned instance, since the
            // argument is sent and not updated in place.
            return (OfferPriceDocument)CallMethod("SaveOfferPriceDocument", new object[] { doc });
        }

        /// <summary>
        /// Удалить документы ценового предложения.
        /// </summary>
        public void DeleteOfferPriceDocuments(OfferPriceDocument doc)
        {
            CallMethod("DeleteOfferPriceDocuments", new object[] { doc });
        }

        /// <summary>
        /// Операция по созданию договора из конкурса
        /// первый шаг - проверка
        /// </summary>
        public ErrorMessage[] CheckCompetitionBeforeDogovorCreation(int id)
        {
            return (ErrorMessage[])CallMethod("CheckCompetitionBeforeDogovorCreation", new object[] { id });
        }

        /// <summary>
        /// Операция по созданию договора из конкурса
        /// второй шаг - сама операция
        /// </summary>
        public int CreateDogovorFromCompetition(int id)
        {
            // The (int) cast throws on a null reply. Calling CheckCompetitionBeforeDogovorCreation
            // first is left to the caller.
            return (int)CallMethod("CreateDogovorFromCompetition", new object[] { id });
        }

        /// <summary>
        /// Операция по созданию нового конкурса на основе старого 
        /// (проверка)
        /// </summary>
        public ErrorMessage[] CheckCompetitionBeforeCopy(int id)
        {
            return (ErrorMessage[])CallMethod("CheckCompetitionBeforeCopy", new object[] { id });
        }

        /// <summary>
        /// Операция по созданию нового конкурса на основе старого 
        /// (сама операция)
        /// </summary>
        public int CopyCompetition(int id)
        {
            // Returns the id of the new copy. The (int) cast requires a non-null reply.
            return (int)CallMethod("CopyCompetition", new object[] { id });
        }

        /// <summary>
        /// Получить допданные для таблицы уведомлений заказчика для отображения в реестре
        /// </summary>
        public DataSet GetCustomerNotificationsAdditionalData(int? authorizedAgencyId)
        {
            return (DataSet)CallMethod("GetCustomerNotificationsAdditionalData", new object[] { authorizedAgencyId });
        }

        /// <summary>
        /// Получить таблицу уведомлений заказчика для отображения в реестре
        /// </summary>
        public DataSet GetCustomerNotifications(FilterDictionary filterDictionary, int? authorizedId, int startRowNumber, int selectRowCount)
        {
            return (DataSet)CallMethod("GetCustomerNotifications", new object[] { filterDictionary, authorizedId, startRowNumber, selectRowCount });
        }

        /// <summary>
        /// Получить справочники по уведомлениям заказчика
        /// </summary>
        public CustomerNotificationDirectories GetCustomerNotificationDirectories()
        {
            return (CustomerNotificationDirectories)CallMethod("GetCustomerNotificationDirectories", new object[] { });
        }

        /// <summary>
        /// Получить таблицу уведомлений по идентификатору
        /// </summary>
        public CustomerNotification GetCustomerNotificationById(int? id)
        {
            // A null id is sent as a null element. What comes back for it depends on the server.
            return (CustomerNotification)CallMethod("GetCustomerNotificationById", new object[] { id });
        }


        /// <summary>
        /// Сохранить уведомление заказчика
        /// </summary>
        public int? SaveCustomerNotifications(CustomerNotification notification)
        {
            // Casting to int? lets a null result pass through as null. A plain (int) cast would
            // throw on null, so keep the nullable type here.
            return (int?)CallMethod("SaveCustomerNotifications", new object[] { notification });
        }

        /// <summary>
        /// Сменить статус уведомления заказчика
        /// </summary>
        public void ChangeCustomerNotificationsStatus(int id, string newStatusId)
        {
            CallMethod("ChangeCustomerNotificationsStatus", new object[] { id, newStatusId });
        }

        /// <summary>
        /// Проверить уведомлений заказчика
        /// </summary>
        public ErrorMessage[] CheckCustomerNotification(int id, string newStatusId, bool changeStatus)
        {
            // changeStatus is sent as the third element, after newStatusId. Keep this order, since
            // the server matches arguments by position.
            return (ErrorMessage[])CallMethod("CheckCustomerNotification", new object[] { id, newStatusId, changeStatus });
        }

        /// <summary>
        /// Получить список документов загруженных пользователем
        /// </summary>
        public CustomerNotificationsDocument[] GetCustomerNotificationsDocuments(int id)
        {
            return (CustomerNotificationsDocument[])CallMethod("GetCustomerNotificationsDocuments", new object[] { id });
        }

        /// <summary>
        /// Загрузить документ в документю. Возвращает сгенерированный идентификатор загруженного файла
        /// </summary>
        public string UploadCustomerNotificationsDocument(byte[] fileBody, string ext, int notificationId)
        {
            // The returned string is the generated file identifier, per the doc comment. Save the
            // document metadata separately afterwards.
            return (string)CallMethod("UploadCustomerNotificationsDocument", new object[] { fileBody, ext, notificationId });
        }

        /// <summary>
        /// Загрузить тело файла документа в документе.
        /// </summary>
        public byte[] FetchCustomerNotificationsDocumentFileBody(int documentId)
        {
            return (byte[])CallMethod("FetchCustomerNotificationsDocumentFileBody", new object[] { documentId });
        }

        /// <summary>
        /// Сохранить информацию о документе в документю.
        /// </summary>
        public CustomerNotificationsDocument SaveCustomerNotificationsDocument(CustomerNotificationsDocument doc)
        {
            // Use the returned document, because it comes back from the server as a separate
            // object.
            return (CustomerNotificationsDocument)CallMethod("SaveCustomerNotificationsDocument", new object[] { doc });
        }

        /// <summary>
        /// Удалить документ уведомления заказчика.
        /// </summary>
        public void DeleteCustomerNotificationsDocument(CustomerNotificationsDocument doc)
        {
            CallMethod("DeleteCustomerNotificationsDocument", new object[] { doc });
        }

        /// <summary>
        /// Проверка уведомления перед созданием шаблона совместной закупки
        /// </summary>
        public List<ErrorMessage> CheckCustomerNotificationBeforeCoopCompTemplateCreation(List<int> notificationIds)
        {
            // The list of notification ids is sent whole, and an empty list is sent as is; nothing
            // here rejects it.
            return (List<ErrorMessage>)CallMethod("CheckCustomerNotificationBeforeCoopCompTemplateCreation", new object[] { notificationIds });
        }

        /// <summary>
        /// Создать шаблон совместного конкурса из уведомления заказчика
        /// </summary>
        public CoopCompTemplateData CreateCoopCompTemplateFromCustomerNotification(List<int> notificationIds)
        {
            // Meant to follow CheckCustomerNotificationBeforeCoopCompTemplateCreation with the
            // same id list.
            return (CoopCompTemplateData)CallMethod("CreateCoopCompTemplateFromCustomerNotification", new object[] { notificationIds });
        }

        /// <summary>
        /// Получить уведомление заказчика к шаблону совместного конкурса из уведомления заказчика
        /// </summary>
        public List<CustomerNotification> GetCustomerNotificationByCoopCompTemplate(int id)        
        {
            return (List<CustomerNotification>)CallMethod("GetCustomerNotificationByCoopCompTemplate", new object[] { id });
        }

        #region Мероприятия

        /// <summary>
        /// Возвращает ID текущего пользователя системы
        /// </summary>
        public string GetCurrentUserId()
        {
            return (string)CallMethod("GetCurrentUserId", new object[] { });
        }

        #endregion Мероприятия


        #region Примечания к уведомлениями заказчика

        /// <summary>
        /// Возвращает список примечаний системы для указанного уведомления заказчика
        /// </summary>
        /// <param name="customerNotification_Id">Идентификатор уведомления заказчика</param>
        public CustomerNotificationsRemarksTable[] CustomerNotificationRemarksFetch(int customerNotification_Id)
        {
            return (CustomerNotificationsRemarksTable[])CallMethod("CustomerNotificationRemarksFetch", new object[] { customerNotification_Id });
        }

        /// <summary>
        /// Сохраняет список примечаний системы для указанного уведомления заказчика
        /// </summary>
        /// <param name="remarks">Список примечаний</param>
        public ErrorMessage[] CustomerNotificationRemarksSave(CustomerNotificationsRemarksTable[] remarks)
        {
            return (ErrorMessage[])CallMethod("CustomerNotificationRemarksSave", new object[] { remarks });
        }

        #endregion Примечания к уведомлениями заказчика

        #region Предложения по включению в заказ
        /// <summary>
        /// Same paged registry shape as the other Get...(filter, authorizedId, start, count) calls.
        /// </summary>
        public DataSet GetOrderClauses(FilterDictionary filterDictionary, int? authorizedId, int startRowNumber, int selectRowCount)
        {
            return (DataSet)CallMethod("GetOrderClauses", new object[] { filterDictionary, authorizedId, startRowNumber, selectRowCount });
        }

        /// <summary>
        /// Проверка перед сменой статуса
        /// </summary>
        /// <param name="ids">идентификатор </param>
        /// <param name="newStatus">Новый статус</param>
        public ErrorMessage[] CheckOrderClausesBeforeChangeStatus(int ids, string newStatus, bool isStatusChanged, bool isBeforeSign)
        {
            // Despite the plural parameter name in the doc comment, ids is a single int here,
            // while ChangeOrderClausesStatus takes an int array. The two flags are sent after
            // newStatus in this fixed order, and because they are both bools a swap would still
            // compile.
            return (ErrorMessage[])CallMethod("CheckOrderClausesBeforeChangeStatus", new object[] { ids, newStatus, isStatusChanged, isBeforeSign });
        }

        /// <summary>
        /// Сменить статус
        /// </summary>
        /// <param name="ids">идентификаторы </param>
        /// <param name="newStatus">Новый статус</param>
        public string ChangeOrderClausesStatus(int[] ids, string newStatus, string[] comments)
        {
            // ids and comments are parallel arrays sent as given; nothing here checks that they
            // have equal length. The reply is returned as a string.
            return (string)CallMethod("ChangeOrderClausesStatus", new object[] { ids, newStatus, comments });
        }

        /// <summary>
        /// Returns a single OrderClausesDocumentData wrapper rather than an array, unlike the other
        /// document lists in this class.
        /// </summary>
        public OrderClausesDocumentData GetOrderClausesDocuments(int id)
        {
            return (OrderClausesDocumentData)CallMethod("GetOrderClausesDocuments", new object[] { id });
        }

        /// <summary>
        /// Returns a DownloadFileInfo, used before GetOrderClausesDocumentFilePart to know what to
        /// request piece by piece.
        /// </summary>
        public DownloadFileInfo GetOrderClausesDocumentFileInfo(int id)
        {
            return (DownloadFileInfo)CallMethod("GetOrderClausesDocumentFileInfo", new object[] { id });
        }

        /// <summary>
        /// The file is fetched in parts by partNumber. The count and size of the parts come from
        /// GetOrderClausesDocumentFileInfo, so callers loop over the part numbers it reports.
        /// </summary>
        public byte[] GetOrderClausesDocumentFilePart(int orderDocId, int partNumber)
        {
            return (byte[])CallMethod("GetOrderClausesDocumentFilePart", new object[] { orderDocId, partNumber });
        }

        public int? GetOrderClausesDocumentIdForSign(int orderClauseId)
        {
            // The nullable cast means "no document to sign" can come back as null. Callers must
            // check HasValue before using the id.
            return (int?)CallMethod("GetOrderClausesDocumentIdForSign", new object[] { orderClauseId });
        }

        /// <summary>
        /// Загрузить HASH-данные файла документа в документе.
        /// </summary>
        public byte[] FetchOrderClausesDocumentHashBytesForSign(int documentId)
        {
            return (byte[])CallMethod("FetchOrderClausesDocumentHashBytesForSign", new object[] { documentId });
        }

        /// <summary>
        /// Загрузить тело файла документа в документе для подписи
        /// </summary>
        public byte[] FetchOrderClausesDocumentFileBodyForSign(int documentId)
        {
            return (byte[])CallMethod("FetchOrderClausesDocumentFileBodyForSign", new object[] { documentId });
        }

        /// <summary>
        /// Сохранить информацию о документе в документю.
        /// </summary>
        public OrderClausesDocument SaveOrderClausesDocument(OrderClausesDocument doc)
        {
            // Use the returned instance; the argument passed in is only sent.
            return (OrderClausesDocument)CallMethod("SaveOrderClausesDocument", new object[] { doc });
        }
        /// <summary>
        /// Удалить документы предложения по включению в заказ.
        /// </summary>
        public void DeleteOrderClausesDocument(OrderClausesDocument[] doc)
        {
            // Takes an array, so several documents are deleted in one call, unlike the
            // single-document delete methods for other entities.
            CallMethod("DeleteOrderClausesDocument", new object[] { doc });
        }

        /// <summary>
        /// Обновить флаг Исп пред версию поданных документов.
        /// </summary>
        public void SetUsePreviousVersionForOrderClausesDocument(OrderClausesDocument doc)
        {
            CallMethod("SetUsePreviousVersionForOrderClausesDocument", new object[] { doc });
        }

        /// <summary>
        /// Returns reasons as plain strings rather than ErrorMessage objects, unlike most of the
        /// check methods in this class.
        /// </summary>
        public string[] CheckOrderClausesBeforeReportAdd(int id)
        {
            return (string[])CallMethod("CheckOrderClausesBeforeReportAdd", new object[] { id });
        }

        /// <summary>
        /// Вернуть детали Предложения по включению в заказ
        /// </summary>   
        /// <param name="orderClauseId">Идентификатор Предложения по включению</param>
        public OrderClause GetOrderClauseDetails(int orderClauseId, int? custId)
        {
            return (OrderClause)CallMethod("GetOrderClauseDetails", new object[] { orderClauseId, custId });
        }


        /// <summary>
        /// Сохранить список СП для конкретного заказчика
        /// </summary>
        public void SaveCompetitionTypePurchaseMethodCross(PurchaseMethod[] items)
        {
            CallMethod("SaveCompetitionTypePurchaseMethodCross", new object[] { items });
        }

        /// <summary>
        /// Сохранить предложение по включению в заказ
        /// </summary>
        /// <returns>Идентификатор сохраненного предложения</returns>
        public int? SaveOrderClause(OrderClause orderClause)
        {
            // The nullable cast lets a null result come back as null rather than throwing. The
            // returned value is the id of the saved proposal.
            return (int?)CallMethod("SaveOrderClause", new object[] { orderClause });
        }

        public bool CheckOrderClausesForDuplication(int custId)
        {
            // Unboxing to bool throws if the reply is null, so every reply must carry a value.
            return (bool)CallMethod("CheckOrderClausesForDuplication", new object[] { custId });
        }
        public void SaveHeadAgencyLinkReason(OrderClause orderClause)
        {
            CallMethod("SaveHeadAgencyLinkReason", new object[] { orderClause });
        }

        /// <summary>
        /// Сохранить связь Филиала с головным заказчиком
        /// </summary>
        /// <param name="id">Идентификатор Предложения по включению в заказ</param>
        /// <param name="headId">Идентификатор заказчика нужно установить как головного</param>
        public void SetOrderClauseHeadAgencyLink(int id, int? headId)
        {
            CallMethod("SetOrderClauseHeadAgencyLink", new object[] { id, headId });
        }

        /// <summary>
        /// Вернуть Предложения по включению в заказ по связи с головным
        /// </summary>
        public OrderClausesData GetHeadAgencyLinkOrderClauses(int firstPageRowNumber, int pageRowCount, FilterDictionary filterData)
        {
            // This call puts the page arguments before the filter, the reverse of the registry
            // calls above. Keep that order when editing.
            return (OrderClausesData)CallMethod("GetHeadAgencyLinkOrderClauses", new object[] { firstPageRowNumber, pageRowCount, filterData });
        }

        /// <summary>
        /// Сохранить связь Типового заказчика с головным заказчиком
        /// </summary>
        /// <param name="id">Идентификатор Предложения по включению в заказ</param>
        /// <param name="typalId">Идентификатор заказчика нужно установить как типового</param>
        public void SetOrderClauseTypalLink(int id, int? typalId)
        {
            CallMethod("SetOrderClauseTypalLink", new object[] { id, typalId });
        }

        /// <summary>
        /// Вернуть протоколы способа закупки по идентификатору СП
        /// </summary>
        public PurchaseMethodProtocolsTable[] GetPurchaseMethodProtocolsByMethod(int purchaseMethodId)
        {
            return (PurchaseMethodProtocolsTable[])CallMethod("GetPurchaseMethodProtocolsByMethod", new object[] { purchaseMethodId });
        }
        
        /// <summary>
        /// Возвращает коды классификации платформ по способам закупки (в Предложениях по включению в Заказ)
        /// </summary>
        public Dictionary<int,string> GetRG3Class(int compType, int? tradePlatform)
        {
            // The nullable tradePlatform is sent as null when absent. The reply is cast to
            // Dictionary<int,string>.
            return (Dictionary<int,string>)CallMethod("GetRG3Class", new object[] { compType, tradePlatform });
        }

        /// <summary>
        /// Возвращает коды классификации платформ по способам закупки (для Предложений о цене)
        /// </summary>
        public Dictionary<int, string> GetOffersRG3Class(int compType, int? tradePlatform)
        {
            // Same shape as GetRG3Class, but a separate server operation for price offers.
            return (Dictionary<int, string>)CallMethod("GetOffersRG3Class", new object[] { compType, tradePlatform });
        }
        /// <summary>
        /// Вернуть коллекцию Подписей документа
        /// </summary>    
        /// <param name="id">Идентификатор ПВПЗ</param>
        /// <returns>Лист подписей на ПВПЗ</returns>
        public SignDataClass[] GetOrderClausesSignsList(int id)
        {
            return (SignDataClass[])CallMethod("GetOrderClausesSignsList", new object[] { id });
        }

        /// <summary>
        /// Вернуть подписанные данные для конкретной подписи на ПВПЗ
        /// </summary>
        /// <param name="signId">Номер подписи</param>
        public byte[] GetSignedOrderClausesData(int signId)
        {
            return (byte[])CallMethod("GetSignedOrderClausesData", new object[] { signId });
        }

        /// <summary>
        /// Проверка целостности подписанного документа по подписи
        /// </summary>
        /// <param name="signId">Идентификатор подписи</param>        
        public bool CheckOrderClausesSignatureValidation(int signId)
        {
            return (bool)CallMethod("CheckOrderClausesSignatureValidation", new object[] { signId });
        }

        /// <summary>
        /// Вернуть подписанные данные для конкретной подписи на закупку
        /// </summary>
        /// <param name="signId">Номер подписи</param>
        public byte[] GetSignedCompetitionData(int signId)
        {
            return (byte[])CallMethod("GetSignedCompetitionData", new object[] { signId });
        }

        /// <summary>
        /// Деактивировать все действительные подписи указанной закупки для всех пользователей - относится к Заказчику
        /// </summary>
        /// <param name="compId">Идентификатор закупки</param>
        /// <param name="comment">причина отзыва</param>
        /// <returns>Удачно?</returns>
        public bool SetUnactiveCompetitionSignsAllUser(int compId, string comment)
        {
            // The bool result reports success. A null reply would throw at the unboxing rather
            // than read as false.
            return (bool)CallMethod("SetUnactiveCompetitionSignsAllUser", new object[] { compId, comment });
        }

        /// <summary>
        /// Деактивировать подпись указанной закупки пользователем
        /// </summary>
        /// <param name="compId">Идентификатор закупки</param>
        /// <returns>Удачно?</returns>
        public bool SetUnactiveCompetitionSignsForUser(int compId, string comment)
        {
            // As with the all-users variant, the (bool) cast throws on null instead of treating it
            // as failure.
            return (bool)CallMethod("SetUnactiveCompetitionSignsForUser", new object[] { compId, comment });
        }

        /// <summary>
        /// Возвращает закупку для подписания 
        /// </summary>
        /// <param name="compId">Идентификатор закупки</param>
        /// <returns>Закупка</returns>
        public CompetitionForSign GetCompetitionForSign(int compId)
        {
            return (CompetitionForSign)CallMethod("GetCompetitionForSign", new object[] { compId });
        }

        /// <summary>
        /// Проверка целостности подписанной закупки по подписи
        /// </summary>
        /// <param name="signId">Идентификатор подписи</param>        
        public bool CheckCompetitionSignatureValidation(int signId)
        {
            return (bool)CallMethod("CheckCompetitionSignatureValidation", new object[] { signId });
        }

        /// <summary>
        /// Вернуть коллекцию Подписей закупки
        /// </summary>    
        /// <param name="CompetitionId">Идентификатор закупки</param>
        /// <returns>Лист подписей на закупку</returns>
        public SignDataClass[] GetCompetitionSignsList(int CompetitionId)
        {
            return (SignDataClass[])CallMethod("GetCompetitionSignsList", new object[] { CompetitionId });
        }

        /// <summary>
        /// Добавить подпись закупки
        /// </summary>    
        /// <param name="compId">Идентификатор закупки</param>
        /// <param name="certData">Сертификат открытого ключа УКЭП</param>
        /// <param name="compData">Основной документ в виде набора байтов</param>
        /// <param name="sign">Подпись по ГОСТ, выполненная УКЭП</param>
        /// <returns>Добавилась?</returns>
        public bool AddCompetitionSign(int compId, byte[] certData, byte[] compData, byte[] sign)
        {
            // certData, compData and sign are sent in this order as separate byte arrays. Swapping
            // any two would still compile, because they share a type, but the call would be wrong.
            return (bool)CallMethod("AddCompetitionSign", new object[] { compId, certData, compData, sign });
        }

        /// <summary>
        /// Отозвать действующую подпись на ПВПЗ
        /// </summary>
        /// <param name="id">Идентификатор подписываемого документа</param>
        /// <returns>Удалось ли отозвать подпись</returns>
        public bool DetachOrderClausesSign(int id)
        {
            // Returns a bool for success, which differs from DetachAnyOrderClausesSign: that one
            // takes a signature id and returns nothing.
            return (bool)CallMethod("DetachOrderClausesSign", new object[] { id });
        }

        /// <summary>
        /// Снять действующую подпись ПВПЗ, если она есть.
        /// Иначе - ошибка
        /// </summary>
        /// <param name="signId">Идентификатор подписи</param>
        public void DetachAnyOrderClausesSign(int signId)
        {
            // This call has no return value. Per the doc comment, a missing active signature is
            // reported as an error, so it surfaces as an exception rather than as a false result.
            CallMethod("DetachAnyOrderClausesSign", new object[] { signId });
        }

        /// <summary>
        /// Метод для проверке, можно ли подписывать документ.
        /// Для каждого типа документа - свои проверки.
        /// </summary>
        /// <param name="id">ИД документа</param>
        /// <returns>
        /// Причины запрета подписания документа
        /// </returns>
        public string[] CheckOrderClausesBeforeSign(int id)
        {
            // Returns the reasons signing is refused as strings, one per entry.
            return (string[])CallMethod("CheckOrderClausesBeforeSign", new object[] { id });
        }

        /// <summary>
        /// Вернуть настройки ЭП для проставляения подписи в PDF-документе ПВПЗ
        /// </summary>
        public OrderClausesStamp GetOrderClausesStamp(int id, int stampType)
        {
            return (OrderClausesStamp)CallMethod("GetOrderClausesStamp", new object[] { id, stampType });
        }

        /// <summary>
        /// Запросить сервер на добавление новой подписи та документ
        /// </summary>
        /// <param name="id">идентификатор документа</param>
        /// <param name="certData">Сертификат открытого ключа УКЭП</param>
        /// <param name="data">Основной документ в виде набора байтов</param>
        /// <param name="sign">Подпись по ГОСТ, выполненная УКЭП</param>
        /// <returns>Причину ошибки или, в случае, успеха, пустую строку.</returns>
        public string AddOrderClausesSign(int id, byte[] certData, byte[] data, byte[] sign, OrderClausesStamp orderClausesStamp)
        {
            // The three byte arrays share a type, so their order is only guarded by position in
            // this array. Per the doc comment, an empty string means success and any other text is
            // the error reason, so test for emptiness rather than for null.
            return (string)CallMethod("AddOrderClausesSign", new object[] { id, certData, data, sign, orderClausesStamp });
        }

        /// <summary>
        /// Записать дополнительную информацию после проставления подписи внешним провайдером. 
        /// Например, таймштамп, сертификат OCSP, информацию о второй подписи лица,
        /// подпиставшего документ по определенной КС,
        /// и проч. 
        /// </summary>
        /// <param name="documentId">Идентификатор документа, котрый был подписан</param>
        /// <param name="filebody">Тело документа, уже содержащее дополнительные сведения о подписи.
        /// </param>
        public void ChangeOrderClausesDocumentAfterSign(int documentId, byte[] filebody)
        {
            // filebody replaces the stored body with one that already carries the extra signature
            // data. It is meant for after AddOrderClausesSign has succeeded.
            CallMethod("ChangeOrderClausesDocumentAfterSign", new object[] { documentId, filebody });
        }

        #endregion Предложения по включению в заказ


        /// <summary>
        /// Получить список ВД
        /// </summary>
        public BranchOfActivity[] GetBranchesOfActivity()
        {
            return (BranchOfActivity[])CallMethod("GetBranchesOfActivity", new object[] { });
        }

        /// <summary>
        /// Сохранить список ВД
        /// </summary>
        public void SaveBranchesOfActivity(BranchOfActivity[] branches)
        {
            CallMethod("SaveBranchesOfActivity", new object[] { branches });
        }

        #region Лимиты
        /// <summary>
        /// Загрузить документы лимита.
        /// </summary>
        public LimitDocument[] GetLimitDocuments(int id)
        {
            return (LimitDocument[])CallMethod("GetLimitDocuments", new object[] { id });
        }

        /// <summary>
        /// Загрузить новый документ фблка.
        /// </summary>
        public string UploadLimitDocument(byte[] fileBody, string ext, int id)
        {
            return (string)CallMethod("UploadLimitDocument", new object[] { fileBody, ext, id });
        }

        /// <summary>
        /// Загрузить тело файла документа фблка.
        /// </summary>
        public byte[] FetchLimitDocumentFileBody(int documentId)
        {
            return (byte[])CallMethod("FetchLimitDocumentFileBody", new object[] { documentId });
        }

        /// <summary>
        /// Сохранить информацию о документе фблка.
        /// </summary>
        public LimitDocument SaveLimitDocument(LimitDocument doc)
        {
            // Use the returned instance rather than the one passed in.
            return (LimitDocument)CallMethod("SaveLimitDocument", new object[] { doc });
        }

        /// <summary>
        /// Удалить документы фблка.
        /// </summary>
        public void DeleteLimitDocument(LimitDocument doc)
        {
            CallMethod("DeleteLimitDocument", new object[] { doc });
        }

        /// <summary>
        /// Сделать актуальным документ ФБЛК.
        /// </summary>
        public void SetActualLimitDocument(LimitDocument doc)
        {
            CallMethod("SetActualLimitDocument", new object[] { doc });
        }

        /// <summary>
        /// Вернуть список Типов бюджета
        /// </summary>
        public TypeBudgetCatalogData GetTypeBudgetList()
        {
            return (TypeBudgetCatalogData)CallMethod("GetTypeBudgetList", new object[] { });
        }

        /// <summary>
        /// Сохранить список Типов бюджета
        /// </summary>
        public TypeBudget[] SaveTypeBudgetList(TypeBudget[] data)
        {
            // Returns the saved list. Use the returned array instead of the input, which is only
            // sent.
            return (TypeBudget[])CallMethod("SaveTypeBudgetList", new object[] { data });
        }
        #endregion

        #region План закупок

        /// <summary>
        /// Проверка всех данных в лимите и перераспределениях лимитов
        /// перед созданием позиции плана закупок
        /// </summary>
        /// <param name="limitId">Идентификатор лимита (строка ФБЛКи)</param>
        /// <returns>Коллекция ошибок</returns>
        public List<ErrorMessage> CheckLimitBeforePurchasePlanPosCreation(int limitId)
        {
            // The reply is cast to a List, not an array, unlike many other check methods here.
            return (List<ErrorMessage>) CallMethod("CheckLimitBeforePurchasePlanPosCreation", new object[] { limitId });
        }

        /// <summary>
        /// Проверка, есть ли в перераспределениях лимитов нужда в создании/обновлении позиции плана закупок
        /// </summary>
        /// <param name="limitId">Идентификатор лимита (строка ФБЛКи)</param>
        /// <returns>Коллекция ошибок</returns>
        public List<ErrorMessage> CheckLimitBeforeMakeChange(int limitId)
        {
            return (List<ErrorMessage>) CallMethod("CheckLimitBeforeMakeChange", new object[] { limitId });
        }

        /// <summary>
        /// Проверка всех данных в лимите перераспределениях лимитов
        /// перед созданием/обновлением позиции плана закупок
        /// </summary>
        /// <param name="limitId">Идентификатор лимита (строка ФБЛКи)</param>
        /// <returns>Коллекция ошибок</returns>
        public List<ErrorMessage> CheckLimitBeforePlanPosCreation(int limitId)
        {
            return (List<ErrorMessage>) CallMethod("CheckLimitBeforePlanPosCreation", new object[] { limitId });
        }

        /// <summary>
        /// Получение данных для формирования ссылки и заполнения формы при переходе из фблка
        /// на создание соответствующей позиции плана закупок
        /// </summary>
        /// <param name="limitId">Идентификатор лимита</param>
        /// <returns>Данные</returns>
        public PurchasePositionData CreatePurchasePlanPosPosFromLimit(int limitId)
        {
            return (PurchasePositionData) CallMethod("CreatePurchasePlanPosPosFromLimit", new object[] { limitId });
        }

        /// <summary>
        /// Запись в базу признака, что ПЗ согласован
        /// </summary>
        /// <param name="purchasePlanId">Идентификатор ПЗ</param>
        public void AddPurchasePlanConfirmFlag(int purchasePlanId)
        {
            // Only sets the flag; nothing is returned, so success is known only by the absence of
            // an exception.
            CallMethod("AddPurchasePlanConfirmFlag", new object[] { purchasePlanId });
        }
        #endregion

        /// <summary>
        /// Вернуть данный таблицы замены пользователей.
        /// </summary>
        /// <returns>Данные таблицы.</returns>
        public DataTable GetUsersReplacementData()
        {
            return (DataTable)CallMethod("GetUsersReplacementData", new object[] { });
        }

        /// <summary>
        /// Получить данные для грида в AreaUsersReplacement
        /// </summary>
        public DataSet GetUsersForUsersReplacement()
        {
            return (DataSet)CallMethod("GetUsersForUsersReplacement", new object[] { });
        }

        /// <summary>
        /// Получить данные реестра Соглашений 223-ФЗ с количеством записей на страницу
        /// </summary>
        /// <param name="filterData">фильтры с критериями поиска по 223-ФЗ"</param>
        /// <returns>DataSet.Tables[0]-данные реестра Соглашения 223-ФЗ; DataSet.Tables[1]-общее количество записей данных в реестре</returns>
        public DataSet GetCustomerAgreement223ReestrData(FilterDictionary filterData, int startRowNumber, int selectRowCount)
        {
            // The filter leads and there is no authorizedId, unlike the other paged registries.
            // The doc comment describes Tables[0] as the rows and Tables[1] as the total record
            // count.
            return (DataSet)CallMethod("GetCustomerAgreement223ReestrData", new object[] { filterData, startRowNumber, selectRowCount });
        }

        /// <summary>
        /// Получение дополнительных данных для реестра 223-ФЗ
        /// </summary>
        public DataSet GetCustomerAgreement223AdditionalData()
        {
            return (DataSet)CallMethod("GetCustomerAgreement223AdditionalData", new object[] { });
        }

        /// <summary>
        /// Сохранить данный таблицы замены пользователей.
        /// </summary>        
        public void SaverUsersReplacementData(DataTable  changes)
        {
            // The DataTable of changes is sent as is. The remote name SaverUsersReplacementData
            // must stay spelled exactly as the server expects.
            CallMethod("SaverUsersReplacementData", new object[] { changes } );
        }

        /// <summary>
        /// Вернуть простые сущности уполномоченных учреждений, связанных с заказчиками
        /// </summary>
        public List<MyItems> GetAuthorizedAgencesByCustomer(string ids)
        {
            // ids is sent as one string; any splitting of it happens outside this class.
            return (List<MyItems>)CallMethod("GetAuthorizedAgencesByCustomer", new object[] { ids });
        }

        #region 223-ФЗ

        #region "Справочник Способы закупки"
        /// <summary>
        /// Вернуть список Способов закупки
        /// </summary>
        public Tuple<int, List<PurchaseMethod223>> GetPurchaseMethods(int pageNumber, int itemsPerPage, FilterDictionary filterDictionary)
        {
            // The result is cast to Tuple<int, List<PurchaseMethod223>>. It shares the remote name
            // with the per-customer overload below, so the argument order pageNumber,
            // itemsPerPage, filterDictionary must stay as it is to keep the two calls apart.
            return (Tuple<int, List<PurchaseMethod223>>)CallMethod("GetPurchaseMethods", new object[] { pageNumber, itemsPerPage, filterDictionary });
        }

        /// <summary>
        /// Сохранить список Способов закупки
        /// </summary>
        public void SavePurchaseMethods(List<PurchaseMethod223> methods)
        {
            CallMethod("SavePurchaseMethods", new object[] { methods });
        }
        #endregion "Справочник Способы закупки"
        #endregion "223-ФЗ"
      



        #region "Способы закупки для проведения закупок"
        /// <summary>
        /// Вернуть актуальный список СП для конкретного заказчика
        /// </summary>
        /// <param name="custId">Идентификатор заказчика</param>
        /// <param name="forChanging">Сбросить вложенность для редактирования?</param>
        public List<PurchaseMethod> GetPurchaseMethods(int custId, bool forChanging, int? compType = null)
        {
            // This overload sends the same remote name as the 223-FZ GetPurchaseMethods above, so
            // the two can only be told apart by argument count and types. compType is always sent
            // as a third element, null when omitted, so the array keeps three entries and the
            // shape never varies with the optional argument.
            return (List<PurchaseMethod>)CallMethod("GetPurchaseMethods", new object[] { custId, forChanging, compType });
        }

        #endregion "Способы закупки для проведения закупок"
        #region Параметры формы предложения по включению

        /// <summary>
        /// Вернуть подсказки к полям "Предложения о заказе"
        /// </summary>
        public OrderFormFieldsPrompt[] GetOrderFormFieldsPrompt()
        {
            return (OrderFormFieldsPrompt[])CallMethod("GetOrderFormFieldsPrompt", new object[] { });
        }

        /// <summary>
        /// Сохранить подсказки к полям "Предложения о заказе"
        /// </summary>
        public void SaveOrderFormFieldsPrompt(OrderFormFieldsPrompt[] items)
        {
            CallMethod("SaveOrderFormFieldsPrompt", new object[] { items });
        }

        #endregion
        #region Возложение обязанностей

        #region Расходы
        /// <summary>
        /// Вернуть список расходов для формирования нормативов
        /// </summary>
        public Expenditure[] GetExpendituresInRationing()
        {
            return (Expenditure[])CallMethod("GetExpendituresInRationing", new object[] { });
        }

        /// <summary>
        /// Сохранить список расходов для формирования нормативов
        /// </summary>
        public void SaveExpendituresInRationing(Expenditure[] data)
        {
            CallMethod("SaveExpendituresInRationing", new object[] { data });
        }

        public byte[] FetchExpendituresInRationingFileBody(string serverFilePath)
        {
            // Takes a path string on the server side rather than a numeric id, unlike the other
            // file-body fetch methods.
            return (byte[])CallMethod("FetchExpendituresInRationingFileBody", new object[] { serverFilePath });
        }
        #endregion

        #region Должности
        /// <summary>
        /// Вернуть список должностей для формирования нормативов
        /// </summary>
        public PositionInRationing[] GetPositionsInRationing(string excluded, int? rationingMandatoryRequirementId)
        {
            // excluded is a single string passed as is, and rationingMandatoryRequirementId may be
            // null.
            return (PositionInRationing[])CallMethod("GetPositionsInRationing", new object[] { excluded, rationingMandatoryRequirementId });
        }

        /// <summary>
        /// Сохранить список должностей для формирования нормативов
        /// </summary>
        public void SavePositionsInRationing(PositionInRationing[] data)
        {
            CallMethod("SavePositionsInRationing", new object[] { data });
        }
        #endregion

        #region Требования
        /// <summary>
        /// Получить список требований
        /// </summary>
        public RationingMandatoryRequirement[] GetRationingRequirementsMandatoryList()
        {
            return (RationingMandatoryRequirement[])CallMethod("GetRationingRequirementsMandatoryList", new object[] { });
        }

        /// <summary>
        /// Вернуть детализацию требования по идентификатору
        /// </summary>
        public RationingMandatoryRequirement GetRationingMandatoryRequirementById(int? id)
        {
            // A nullable id is passed straight through as a null element when absent.
            return (RationingMandatoryRequirement)CallMethod("GetRationingMandatoryRequirementById", new object[] { id });
        }


        /// <summary>
        /// Сохранить требование
        /// </summary>
        public void SaveRationingMandatoryRequirement(RationingMandatoryRequirement data)
        {
            CallMethod("SaveRationingMandatoryRequirement", new object[] { data });
        }
        #endregion

        #region Нормативы ответственности
        /// <summary>
        /// Получить дополнительные данные для реестра нормативов ответственности
        /// </summary>
        public DataSet GetRationingAdditionalData(int? authorizedAgencyId)
        {
            return (DataSet)CallMethod("GetRationingAdditionalData", new object[] { authorizedAgencyId });
        }

        /// <summary>
        /// Получить данные для реестра нормативов ответственности
        /// </summary>
        public DataSet GetRationing(FilterDictionary filterDictionary, int? authorizedId, int startRowNumber, int selectRowCount)
        {
            return (DataSet)CallMethod("GetRationing", new object[] { filterDictionary, authorizedId, startRowNumber, selectRowCount });
        }

        /// <summary>
        /// Сменить статус норматива ответственности
        /// </summary>
        public void ChangeRationingStatus(int id, string newStatusId)
        {
            CallMethod("ChangeRationingStatus", new object[] { id, newStatusId });
        }

        /// <summary>
        /// Получить справочники по нормам
        /// </summary>
        public RationingDirectories GetRationingDirectories()
        {
            return (RationingDirectories)CallMethod("GetRationingDirectories", new object[] { });
        }

        /// <summary>
        /// Получить таблицу норматив ответсвенности по идентификатору
        /// </summary>
        public Rationing GetRationingById(int? id)
        {
            return (Rationing)CallMethod("GetRationingById", new object[] { id });
        }


        /// <summary>
        /// Сохранить нормативы ответственности
        /// </summary>
        public int? SaveRationing(Rationing rationing)
        {
            // A nullable cast, as with the other Save methods that return an id, so that a null
            // reply does not throw.
            return (int?)CallMethod("SaveRationing", new object[] { rationing });
        }

        #endregion
        /// <summary>
        /// Получить коллекцию Позиций плана закупки для Возложения обязанностей.
        /// </summary>
        public CatalogItem[] GetCatalogItemsForRationing(int rationingId)
        {
            // Returns catalog items keyed by the rationing id.
            return (CatalogItem[])CallMethod("GetCatalogItemsForRationing", new object[] { rationingId });
        }
        #region Подписание, согласование и утверждение

        /// <summary>
        /// Вернуть коллекцию Подписей документа
        /// </summary>    
        /// <param name="id">Идентификатор ВОА</param>
        /// <returns>Лист подписей на ВОА</returns>
        public SignDataClass[] GetRationingSignsList(int id)
        {
            return (SignDataClass[])CallMethod("GetRationingSignsList", new object[] { id });
        }

        /// <summary>
        /// Вернуть подписанные данные для конкретной подписи на ВОА
        /// </summary>
        /// <param name="signId">Номер подписи</param>
        public byte[] GetSignedRationingData(int signId)
        {
            return (byte[])CallMethod("GetSignedRationingData", new object[] { signId });
        }

        /// <summary>
        /// Проверка целостности подписанного документа по подписи
        /// </summary>
        /// <param name="signId">Идентификатор подписи</param>        
        public bool CheckRationingSignatureValidation(int signId)
        {
            return (bool)CallMethod("CheckRationingSignatureValidation", new object[] { signId });
        }

        /// <summary>
        /// Отозвать действующую подпись на ВОА
        /// </summary>
        /// <param name="id">Идентификатор подписываемого документа</param>
        /// <returns>Удалось ли отозвать подпись</returns>
        public bool DetachRationingSign(int id)
        {
            // The id is the document, not the signature, matching DetachOrderClausesSign. The
            // (bool) cast throws on a null reply.
            return (bool)CallMethod("DetachRationingSign", new object[] { id });
        }

        /// <summary>
        /// Метод для проверке, можно ли подписывать документ.
        /// Для каждого типа документа - свои проверки.
        /// </summary>
        /// <param name="id">ИД документа</param>
        /// <returns>
        /// Причины запрета подписания документа
        /// </returns>
        public string[] CheckRationingBeforeSign(int id)
        {
            // Returns the refusal reasons as a string array, in the same shape as
            // CheckOrderClausesBeforeSign.
            return (string[])CallMethod("CheckRationingBeforeSign", new object[] { id });
        }

        /// <summary>
        /// Запросить сервер на добавление новой подписи та документ
        /// </summary>
        /// <param name="id">идентификатор документа</param>
        /// <param name="certData">Сертификат открытого ключа УКЭП</param>
        /// <param name="data">Основной документ в виде набора байтов</param>
        /// <param name="sign">Подпись по ГОСТ, выполненная УКЭП</param>
        /// <returns>Причину ошибки или, в случае, успеха, пустую строку.</returns>
        public string AddRationingSign(int id, byte[] certData, byte[] data, byte[] sign)
        {
            // Same rule as AddOrderClausesSign: an empty string means success, and certData, data,
            // sign must stay in this order because the compiler cannot catch a swap. No stamp is
            // sent for this document type.
            return (string)CallMethod("AddRationingSign", new object[] { id, certData, data, sign });
        }

        #endregion Подписание, согласование и утверждение

        #endregion

        #region Конкурсные комиссии
        /// <summary>
        /// Получить дополнительные данные для таблицы заседаний для отображения в фильтрах
        /// </summary>
        public DataSet GetSessionAdditionalData(int? authorizedAgencyId)
        {
            return (DataSet)CallMethod("GetSessionAdditionalData", new object[] { authorizedAgencyId });
        }

        /// <summary>
        /// Получить таблицу заседаний для отображения в реестре
        /// </summary>
        public DataSet GetCompetitiveComissionSessionList(FilterDictionary filterDictionary, int? authorizedId, int startRowNumber, int selectRowCount)
        {
            return (DataSet)CallMethod("GetCompetitiveComissionSessionList", new object[] { filterDictionary, authorizedId, startRowNumber, selectRowCount });
        }

        /// <summary>
        /// Получить справочники для формирования заседания конкурсной комиссии
        /// </summary>
        public SessionDirectories GetSessionDirectories(int compId)
        {
            return (SessionDirectories)CallMethod("GetSessionDirectories", new object[] { compId });
        }

        /// <summary>
        /// Получить заседание по идентификатору
        /// </summary>
        public CompetitiveComissionSession GetCompetitiveComissionSessionById(int? id)
        {
            // A null id is forwarded unchanged.
            return (CompetitiveComissionSession)CallMethod("GetCompetitiveComissionSessionById", new object[] { id });
        }

        /// <summary>
        /// Сохранить заседание конкурсной комиссии
        /// </summary>
        public string SaveCompetitiveComissionSession(CompetitiveComissionSession rationing)
        {
            // The reply is a string, not an id, unlike SaveRationing.
            return (string)CallMethod("SaveCompetitiveComissionSession", new object[] { rationing });
        }
        #endregion


        #region Предварительные отборы

        #region Есть запросы

        /// <summary>
        /// Получить дополнительные данные для реестра предварительных отборов
        /// </summary>
        public DataSet GetPreliminaryOrderAdditionalData(int? authorizedAgencyId)
        {
            return (DataSet)CallMethod("GetPreliminaryOrderAdditionalData", new object[] { authorizedAgencyId });
        }

        /// <summary>
        /// Получить данные для реестра предварительных отборов
        /// </summary>
        public DataSet GetPreliminaryOrders(FilterDictionary filterDictionary, int? authorizedId, int startRowNumber, int selectRowCount)
        {
            return (DataSet)CallMethod("GetPreliminaryOrders", new object[] { filterDictionary, authorizedId, startRowNumber, selectRowCount });
        }
        #endregion
        #endregion
    }
}
