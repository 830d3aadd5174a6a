using System;
using System.Collections.Generic;
using System.Data;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Bases;
using Velvotra.Messages.Entities.CheckList;
using Velvotra.Messages.Entities.Characteristic;
using Velvotra.Messages.Entities.Plan.TenderPlan2020;
using Velvotra.Messages.Entities.PreliminaryOrders;
using Velvotra.Messages.Entities.PurchasePlan;
using Velvotra.Messages.Orders;
using Velvotra.Transport.Client;

namespace Velvotra.Common
{
    /// <summary>
    /// Класс прокси сервера
    /// </summary>
    public partial class ServerProxyCommon : ServerProxyTransport
    {
        /// <summary>
        /// Получить справочники для формы предварительного заказа
        /// </summary>
        /// <param name="id">Id документа предварительного заказ</param>
        /// <param name="custId">Id организации</param>
        /// <param name="agency">Id авторизованного учреждения</param>
        /// <returns></returns>
        public PreliminaryOrderDirectories GetPreliminaryOrderDirectories(int? id, int? custId, int? agency)
        {
            // Every call in this class follows one pattern. The method name is taken with nameof
            // and sent as the remote operation name, so renaming a proxy method also renames the
            // server call. The object array is sent by position, so its order must match the
            // server operation's parameters. Null ids are sent as null entries, not dropped.
            return (PreliminaryOrderDirectories)CallMethod(nameof(GetPreliminaryOrderDirectories), new object[] { id, custId, agency });
        }

        /// <summary>
        /// Получить данные предварительного заказа
        /// </summary>
        /// <param name="id">идентификатор реестра</param>
        /// <returns></returns>
        public PreliminaryOrderData GetPreliminaryOrderData(int? id)
        {
            return (PreliminaryOrderData)CallMethod(nameof(GetPreliminaryOrderData), new object[] { id });
        }

        /// <summary>
        /// Проверить предварительный заказ перед сменой статуса документа
        /// </summary>
        /// <param name="id">идентификатор документа предварительного заказа </param>
        /// <param name="newStatus">наименование нового статуса</param>
        /// <param name="changeStatus">вызывается просто для проверки или при смене статуса</param>
        /// <returns></returns>
        public List<ErrorMessage> CheckPreliminaryOrder(int id, string newStatus, bool changeStatus)
        {
            return (List<ErrorMessage>)CallMethod(nameof(CheckPreliminaryOrder), new object[] { id, newStatus, changeStatus });
        }

        /// <summary>
        /// Сохранить данные предварительного заказа
        /// </summary>
        /// <param name="order"></param>
        public int? SavePreliminaryOrderData(PreliminaryOrderData order)
        {
            // The (int?) cast unboxes the server result. A null reply comes back as null, and a
            // boxed int comes back as its value.
            return (int?)CallMethod(nameof(SavePreliminaryOrderData), new object[] { order });
        }

        /// <summary>
        /// Изменяет статус документа предварительного заказа
        /// </summary>
        /// <param name="id">идентификатор документа ПЗ</param>
        /// <param name="newStatusId">id нового статуса</param>
        public void ChangePreliminaryOrderStatus(int id, string newStatusId)
        {
            CallMethod(nameof(ChangePreliminaryOrderStatus), new object[] { id, newStatusId });
        }

        /// <summary>
        /// Изменяет статус списка документов ПЗ
        /// </summary>
        /// <param name="ids">Id документов ПЗ и прошлых статусов</param>
        /// <param name="newStatus">Новый статус</param>
        public bool? ChangePreliminaryOrderStatus(Dictionary<int, string> ids, string newStatus)
        {
            // This overload sends the same operation name as the single-id overload above. Only
            // the argument count and types in the array tell the two calls apart, so keep the
            // dictionary first and the status string second.
            return (bool?)CallMethod(nameof(ChangePreliminaryOrderStatus), new object[] { ids, newStatus });
        }

        /// <summary>
        /// Получить список позиций для панели атрибутов шаблона для заданного шаблона ПЗ
        /// </summary>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public List<HeadAttrib> GetPreliminaryOrderTemplateHeadDefault(int templateId)
        {
            return (List<HeadAttrib>)CallMethod(nameof(GetPreliminaryOrderTemplateHeadDefault), new object[] { templateId });
        }

        /// <summary>
        /// Проверить ПЗ перед созданием заказа
        /// </summary>
        /// <param name="id">Id документа ПЗ</param>
        public List<ErrorMessage> CheckPreliminaryOrderBeforeOrderCreation(int id)
        {
            return (List<ErrorMessage>)CallMethod(nameof(CheckPreliminaryOrderBeforeOrderCreation), new object[] { id });
        }

        /// <summary>
        /// Проверить ПЗ перед созданием позиции ПМ
        /// </summary>
        /// <param name="id">Id документа ПЗ</param>
        public List<ErrorMessage> CheckPreliminaryOrderBeforePlanPosCreation(int id)
        {
            return (List<ErrorMessage>)CallMethod(nameof(CheckPreliminaryOrderBeforePlanPosCreation), new object[] { id });
        }

        /// <summary>
        /// Проверить ПЗ перед созданием плана закупок
        /// </summary>
        /// <param name="id">Id документа ПЗ</param>
        public List<ErrorMessage> CheckPreliminaryOrderBeforePurchasePlanCreation(int id)
        {
            return (List<ErrorMessage>)CallMethod(nameof(CheckPreliminaryOrderBeforePurchasePlanCreation), new object[] { id });
        }

        /// <summary>
        /// Создать план закупок из ПЗ
        /// </summary>
        /// <param name="preliminaryOrderId">Id документа ПЗ</param>
        /// <returns></returns>
        public PurchasePositionData CreatePurchasePlanFromPreliminaryOrder(int preliminaryOrderId)
        {
            return (PurchasePositionData)CallMethod(nameof(CreatePurchasePlanFromPreliminaryOrder), new object[] { preliminaryOrderId });
        }

        /// <summary>
        /// Создать позицию ПМ из ПЗ
        /// </summary>
        /// <param name="preliminaryOrderId">Id документа ПЗ</param>
        /// <returns></returns>
        public PlanPos2020Data CreatePlanPosFromPreliminaryOrder(int preliminaryOrderId)
        {
            return (PlanPos2020Data)CallMethod(nameof(CreatePlanPosFromPreliminaryOrder), new object[] { preliminaryOrderId });
        }

        /// <summary>
        /// Создать заказ из ПЗ
        /// </summary>
        /// <param name="preliminaryOrderId">Id документа ПЗ</param>
        /// <returns></returns>
        public int? CreateOrderFromPreliminaryOrder(int preliminaryOrderId)
        {
            return (int?)CallMethod(nameof(CreateOrderFromPreliminaryOrder), new object[] { preliminaryOrderId });
        }

        /// <summary>
        /// Проверить шаблон перед созданием ПЗ
        /// </summary>
        /// <param name="templateId">Id шаблона</param>
        /// <returns></returns>
        public List<ErrorMessage> CheckTemplateBeforePreliminaryOrderCreation(int templateId)
        {
            return (List<ErrorMessage>)CallMethod(nameof(CheckTemplateBeforePreliminaryOrderCreation), new object[] { templateId });
        }

        /// <summary>
        /// Создать ПЗ по шаблону
        /// </summary>
        /// <param name="templateId">Id шаблона</param>
        /// <param name="methodCode">Код способа закупки</param>
        /// <param name="customerId">Id организации</param>
        /// <returns></returns>
        public PreliminaryOrderData CreatePreliminaryOrderFromTemplate(int templateId, long? methodCode = null, int? customerId = null)
        {
            // The optional parameters are always sent as explicit entries, null when omitted. The
            // array therefore always has three positions, whichever overload the caller used.
            return (PreliminaryOrderData)CallMethod(nameof(CreatePreliminaryOrderFromTemplate), new object[] { templateId, methodCode, customerId });
        }

        /// <summary>
        /// Получение списка документов
        /// </summary>
        /// <param name="rowId">Id документа ПЗ</param>
        /// <returns></returns>
        public AttachedDocument[] PreliminaryOrderDocumentFetch(int rowId)
        {
            return (AttachedDocument[])CallMethod(nameof(PreliminaryOrderDocumentFetch), new object[] { rowId });
        }

        /// <summary>
        /// Загружает типовые документы
        /// </summary>
        /// <returns></returns>
        public AttachedDocumentType[] PreliminaryOrderDocumentTypeFetch()
        {
            // No argument array is passed here, so the server operation is called with no
            // parameters.
            return (AttachedDocumentType[])CallMethod(nameof(PreliminaryOrderDocumentTypeFetch));
        }

        /// <summary>
        /// Сохраняет документы из временных файлов
        /// </summary>
        /// <param name="docs">Документы</param>
        /// <returns></returns>
        public ErrorMessage[] TempFilesPreliminaryOrderDocumentSave(Dictionary<AttachedDocument, Guid> docs)
        {
            // Each document is paired with a Guid in the dictionary. The returned messages are the
            // server's per-save results; an empty array is whatever the server sends back.
            return (ErrorMessage[])CallMethod(nameof(TempFilesPreliminaryOrderDocumentSave), new object[] { docs });
        }

        /// <summary>
        /// Получение информации о документах для скачивания
        /// </summary>
        /// <param name="docId">Id документа</param>
        /// <returns></returns>
        public DownloadFileInfo GetDownloadFileInfoFromPreliminaryOrder(int docId)
        {
            // Use this together with GetFilePartFromPreliminaryOrder below. The file info is
            // fetched first, and then the parts are requested by number.
            return (DownloadFileInfo)CallMethod(nameof(GetDownloadFileInfoFromPreliminaryOrder), new object[] { docId });
        }

        /// <summary>
        /// Получение части файла из документа для скачивания
        /// </summary>
        /// <param name="docId">Id документа</param>
        /// <param name="partNumber">Номер раздела файла</param>
        /// <returns></returns>
        public byte[] GetFilePartFromPreliminaryOrder(int docId, int partNumber)
        {
            // The file arrives in numbered parts, one call per part. The caller puts the parts
            // back together in order.
            return (byte[])CallMethod(nameof(GetFilePartFromPreliminaryOrder), new object[] { docId, partNumber });
        }

        /// <summary>
        /// Возвращает список замечаний
        /// </summary>
        /// <param name="orderId">Id документа ПЗ</param>
        /// <returns></returns>
        public OrderRemarksData GetPreliminaryOrderRemarksList(int orderId)
        {
            return (OrderRemarksData)CallMethod(nameof(GetPreliminaryOrderRemarksList), new object[] { orderId });
        }

        /// <summary>
        /// Сохраняет замечания
        /// </summary>
        /// <param name="changes">Замечания</param>
        public void SavePreliminaryOrderRemarks(List<OrderRemark> changes)
        {
            // The call returns nothing, so a failed save is seen only through whatever CallMethod
            // raises.
            CallMethod(nameof(SavePreliminaryOrderRemarks), new object[] { changes });
        }

        /// <summary>
        /// Добавляет замечание
        /// </summary>
        /// <param name="remark">Замечание</param>
        /// <returns></returns>
        public OrderRemark AddPreliminaryOrderRemark(OrderRemark remark)
        {
            return (OrderRemark)CallMethod(nameof(AddPreliminaryOrderRemark), new object[] { remark });
        }

        /// <summary>
        /// Получить данные для формы "Регистрация извещения" для ПЗ
        /// </summary>
        /// <param name="orderIds">Id ПЗ</param>
        /// <param name="selectedAuthorizedAgencyId">Id текущего учреждения</param>
        /// <returns></returns>
        public PreliminaryOrderRegistrationData GetPreliminaryOrdersRegistrationData (int[] orderIds,int selectedAuthorizedAgencyId)
        {
            // The id array is sent as one argument, so all selected orders go in a single call.
            return (PreliminaryOrderRegistrationData)CallMethod(nameof(GetPreliminaryOrdersRegistrationData), new object[] { orderIds, selectedAuthorizedAgencyId });
        }

        /// <summary>
        /// Обновить данные извещения и таймера в ПЗ
        /// </summary>
        /// <param name="orders">Список данных о ПЗ</param>
        /// <returns></returns>
        public bool? UpdatePreliminaryOrderRegistrationData(List<PreliminaryOrder> orders)
        {
            return (bool?)CallMethod(nameof(UpdatePreliminaryOrderRegistrationData), new object[] { orders });
        }

        /// <summary>
        /// Создать извещение из ПЗ
        /// </summary>
        /// <param name="orderId">Id документа ПЗ</param>
        /// <returns></returns>
        public int? CreateCompetitionFromPreliminaryOrder(int orderId)
        {
            return (int?)CallMethod(nameof(CreateCompetitionFromPreliminaryOrder), new object[] { orderId });
        }

        /// <summary>
        /// Проверить ПЗ перед созданием извещения
        /// </summary>
        /// <param name="orderId">Id документа ПЗ</param>
        public List<ErrorMessage> CheckPreliminaryOrderBeforeCompetitionCreation(int orderId)
        {
            return (List<ErrorMessage>)CallMethod(nameof(CheckPreliminaryOrderBeforeCompetitionCreation), new object[] { orderId });
        }

        /// <summary>
        /// Копировать документ ПЗ
        /// </summary>
        /// <param name="orderId">Id документа из которого производится копирование</param>
        /// <returns></returns>
        public int? CopyPreliminaryOrder(int orderId, bool forUser)
        {
            return (int?)CallMethod(nameof(CopyPreliminaryOrder), new object[] { orderId, forUser });
        }

        /// <summary>
        /// Получить данные выбранного плана для связывания с ПЗ 
        /// </summary>
        /// <param name="orderId">ПЗ</param>
        /// <returns>Информация по выбранному плану</returns>
        public BindPlanData GetPlanForBindingToPreliminaryOrder(int orderId)
        {
            return (BindPlanData)CallMethod(nameof(GetPlanForBindingToPreliminaryOrder), new object[] { orderId });
        }

        /// <summary>
        /// Проверить ПЗ перед привязкой плана
        /// </summary>
        /// <param name="targetId">ПЗ</param>
        /// <param name="addedPosIds">Позиции</param>
        /// <returns>Признак добавления</returns>
        public List<ErrorMessage> CheckPreliminaryOrderBeforeBind(int targetId, List<int> addedPosIds)
        {
            return (List<ErrorMessage>)CallMethod(nameof(CheckPreliminaryOrderBeforeBind), new object[] { targetId, addedPosIds });
        }

        /// <summary> 
        /// Привязка ПЗ и п.м.
        /// </summary>
        /// <param name="rootId">ПЗ</param>
        /// <param name="rowIds">Оюъекты для привязки</param>
        /// <returns>Признак добавления</returns>
        public bool? BindPreliminaryOrderAndPlanPos(int rootId, List<int> rowIds)
        {
            return (bool?)CallMethod(nameof(BindPreliminaryOrderAndPlanPos), new object[] { rootId, rowIds });
        }

        /// <summary>
        /// Возвращает список действующих договоров с карточкой расчетов
        /// </summary>
        /// <param name="filterDictionary">Фильтр</param>
        /// <param name="authorizedId">идентификатор авторизованного учреждения</param>
        /// <param name="startRowNumber">Номер загружаемой строки</param>
        /// <param name="selectRowCount">Число загружаемых строк</param>
        /// <returns>Датасет данных по реестрам</returns>
        public DataSet GetDogovorReports(FilterDictionary filterDictionary, int? authorizedId, int startRowNumber, int selectRowCount)
        {
            // startRowNumber and selectRowCount page the result. For example, 0 and 50 ask for the
            // first fifty rows under the filter.
            return (DataSet)CallMethod(nameof(GetDogovorReports), new object[] { filterDictionary, authorizedId, startRowNumber, selectRowCount });
        }

        /// <summary>
        /// Возвращает договор по идентификатору
        /// </summary>
        /// <param name="id">идентификатор договора</param>
        /// <returns>договор</returns>
        public DogovorReport GetDogovorReportById(int? id)
        {
            return (DogovorReport)CallMethod(nameof(GetDogovorReportById), new object[] { id });
        }

        /// <summary>
        /// сохраняет шапку договора по контракту
        /// </summary>
        /// <param name="dogovorReport">данные договора</param>
        /// <returns>идентификатор договора</returns>
        public int? SaveDogovorReport(DogovorReport dogovorReport)
        {
            return (int?)CallMethod(nameof(SaveDogovorReport), new object[] { dogovorReport });
        }

        /// <summary>
        /// обновляет количество и сумму в позиции
        /// Специально для "Карточки расчетов"
        /// </summary>
        /// <param name="Quantity">Количество</param>
        /// <param name="Summ">Сумма (Цена)</param>
        public void UpdateOnlySummPosition(int LotPosId, decimal Quantity, decimal Summ)
        {
            // Quantity and Summ stay decimal on the wire, so no rounding happens in the proxy.
            // Keep the argument order LotPosId, Quantity, Summ.
            CallMethod(nameof(UpdateOnlySummPosition), new object[] { LotPosId, Quantity, Summ });
        }

        /// <summary>
        /// Метод загружает с сервера шаблон в бинарном формате
        /// </summary>
        /// <param name="id">Id записи в таблице Document_Template</param>
        /// <returns>Отчёт в формате сериализованном в byte[]</returns>
        public byte[] FetchOrderDocumentTemplate(int id)
        {
            return (byte[])CallMethod(nameof(FetchOrderDocumentTemplate), new object[] { id });
        }

        /// <summary>
        /// Метод загружает с сервера шаблон в бинарном формате
        /// </summary>
        /// <param name="id">Id записи в таблице Document_TemplateFree</param>
        /// <returns>Отчёт в формате сериализованном в byte[]</returns>
        public byte[] FetchDocumentTemplate(int id, string templateType, bool forCompare, bool forCoopComp)
        {
            // The three extra arguments go to the server as they are, after id.
            // FetchOrderDocumentTemplate sends only the id.
            return (byte[])CallMethod(nameof(FetchDocumentTemplate), new object[] { id, templateType, forCompare, forCoopComp });
        }

        /// <summary>
        /// Метод загружает с сервера параметры шаблона
        /// </summary>
        /// <param name="id">Id шаблона</param>
        /// <param name="templateType">Тип шаблона</param>
        /// <returns>Список параметров шаблона</returns>
        public Dictionary<string, string> FetchDocumentTemplateParametrs(int id, string templateType, bool forCoopComp)
        {
            // The returned dictionary maps parameter names to values as the server builds them.
            return (Dictionary<string, string>)CallMethod(nameof(FetchDocumentTemplateParametrs), new object[] { id, templateType, forCoopComp });
        }

        /// <summary>
        /// Метод загружает с сервера список всех существующих шаблонов
        /// </summary>
        public DataSet GetDocumentTemplateList()
        {
            return (DataSet)CallMethod(nameof(GetDocumentTemplateList));
        }
        /// <summary>
        /// Проверяет наличие шаблона с документом для заявки в ВП
        /// </summary>
        /// <param name="orderId">айди заявки</param>
        public bool CheckIfExistsDocumentTemplate(int orderId, string templateType, bool forCoopComp)
        {
            // The (bool) cast unboxes the result, so a null reply throws a NullReferenceException.
            // This is unlike the bool? methods in this class, which pass null through.
            return (bool)CallMethod(nameof(CheckIfExistsDocumentTemplate), new object[] { orderId, templateType, forCoopComp });
        }

        /// <summary>
        /// Добавляет типовой документ
        /// </summary>
        /// <param name="orderId">айди заявки</param>
        public void AddTemplateDocument(int orderId, string templateType, byte[] fileBodyBytes, bool forCoopComp)
        {
            // The template file body is sent whole as one byte array, in a single call.
            CallMethod(nameof(AddTemplateDocument), new object[] { orderId, templateType, fileBodyBytes, forCoopComp });
        }

        /// <summary>
        /// Сохраняет характеристики ОКПД
        /// </summary>
        /// <param name="characteristics">Список характеристик ОКПД</param>
        public void SaveOkpdCharacteristics(List<OkpdCharacteristic> characteristics, List<int> deletetOkpd)
        {
            // Changed characteristics and the ids to delete go in the same call, in this order.
            CallMethod(nameof(SaveOkpdCharacteristics), new object[] { characteristics, deletetOkpd });
        }

        /// <summary>
        /// Получает список изделий медицинского назначения
        /// </summary>
        /// <returns>Список ИМН</returns>
        public List<MedicalDevice> GetMedicalDeviceCatalog()
        {
            return (List<MedicalDevice>)CallMethod(nameof(GetMedicalDeviceCatalog));
        }

        /// <summary>
        /// Сохраняет изделия медицинского назначения
        /// </summary>
        /// <param name="medicalDevices">Список ИМН</param>
        public bool SaveMedicalDevices(List<MedicalDevice> medicalDevices)
        {
            // As with the other (bool) casts, a null reply throws instead of being returned.
            return (bool)CallMethod(nameof(SaveMedicalDevices), new object[] { medicalDevices });
        }

        /// <summary>
        /// Получает изделие медицинского назначения
        /// </summary>
        /// <param name="id">Идентификатор ИМН</param>
        /// <returns>Список ИМН</returns>
        public MedicalDevice GetMedicalDevice(int id)
        {
            return (MedicalDevice)CallMethod(nameof(GetMedicalDevice), new object[] { id });
        }

        /// <summary>
        /// Возвращает список характеристик по ОКПД
        /// </summary>
        /// <returns></returns>
        public List<OkpdCharacteristic> GetOkpdCharacteristics()
        {
            return (List<OkpdCharacteristic>)CallMethod(nameof(GetOkpdCharacteristics));
        }

        /// <summary>
        /// Возвращает проверяет пустой ли поиск по ОКПД
        /// </summary>
        /// <returns></returns>
        public bool CanAppendingOkpdCharacteristic(int NodeId)
        {
            // NodeId is sent as is. The bool result is unboxed, so a null reply throws.
            return (bool)CallMethod(nameof(CanAppendingOkpdCharacteristic), new object[] { NodeId });
        }

        /// <summary>
        /// Возвращает список характеристик по конкретному ОКПД
        /// </summary>
        /// <returns></returns>
        public OkpdCharacteristic GetCharacteristicsByOkpd(int NodeId)
        {
            return (OkpdCharacteristic)CallMethod(nameof(GetCharacteristicsByOkpd), new object[] { NodeId });
        }

        /// <summary>
        /// Возвращает список позиций со всеми полями или без полей для обоснования закупки
        /// </summary>
        /// <returns></returns>
        public SubstantiationContractPositionData GetContractPositionForSubstantiation(int customerId, DateTime? subDate, bool withDogovor,
            FilterDictionary filterData, int firstPageRowNumber, int pageRowCount)
        {
            // The last two arguments page the positions in the same way as the other list calls.
            // subDate may be null and is still sent in its position.
            return (SubstantiationContractPositionData)CallMethod(nameof(GetContractPositionForSubstantiation),
                new object[] { customerId, subDate, withDogovor, filterData, firstPageRowNumber, pageRowCount });
        }

        /// <summary>
        /// Возвращает данные о текущем пользователе
        /// </summary>
        /// <returns>данные о текущем пользователе</returns>
        public UserData GetCurrentUserData()
        {
            return (UserData)CallMethod(nameof(GetCurrentUserData));
        }

        /// <summary>
        /// Сохраняет данные о текущем пользователе
        /// </summary>
        /// <param name="userData">данные о текущем пользователе</param>
        public void SaveCurrentUserData(UserData userData)
        {
            CallMethod(nameof(SaveCurrentUserData), new object[] { userData });
        }

        /// <summary>
        /// Отдает список запретов, заменяя пустые значения примечаний на значения из Note_DefaultValue, соответствующие объекту запрета
        /// </summary>
        /// <returns>список запретов</returns>
        public List<Prohibition> GetProhibitions(bool anyVisible)
        {
            // anyVisible is passed through unchanged. Any replacement of empty notes happens on
            // the server, not in this proxy.
            return (List<Prohibition>)CallMethod(nameof(GetProhibitions), new object[] { anyVisible });
        }

        /// <summary>
        /// Отдает список примечаний
        /// </summary>
        /// <returns></returns>
        public List<Notes> GetNotes()
        {
            return (List<Notes>)CallMethod(nameof(GetNotes));
        }

        /// <summary>
        /// Возвращает словарь с Id и испорлняемым кодом запрета, заменяя пустые значения примечаний на значения из Prohibition_DefaultNote
        /// </summary>
        /// <param name="nodeIds">список Id для которых требуется загружать запреты</param>
        /// <returns>словарь с Id и испорлняемым кодом запрета</returns>
        public Dictionary<int, string> LoadProhibitionDefaultNotes(List<int> nodeIds)
        {
            // Only the ids in nodeIds are asked for. The result maps each id to its string.
            return (Dictionary<int, string>)CallMethod(nameof(LoadProhibitionDefaultNotes), new object[] { nodeIds });
        }

        /// <summary>
        /// Возвращает список объектов содержщих Id объекта и его название, для объектов запрета значения примечаний соответствуют Prohibitions_DefaultNote
        /// </summary>
        /// <returns>список объектов содержщих Id объекта и его название, для объектов запрета значения примечаний соответствуют Prohibitions_DefaultNote</returns>
        public List<MyItems> GetCompatibleProhibitions()
        {
            return (List<MyItems>)CallMethod(nameof(GetCompatibleProhibitions));
        }

        /// <summary>
        /// Заменяет владельца извещения (реестра извещений)
        /// </summary>
        /// <param name="orderId">Массив идентификаторов документов заявок</param>
        /// <param name="owner">Новый владелец</param>
        public void ChangeCompetitionOwner(int[] orderId, string owner)
        {
            // One owner string is applied to every id in the array, in one call.
            CallMethod(nameof(ChangeCompetitionOwner), new object[] { orderId, owner });
        }

        /// <summary>
        /// Установить приоритет заказа
        /// </summary>
        public DataTable GetDataForChooseOrderPrimacy(int customerId, string parameter)
        {
            // The summary describes setting a priority, but this method returns the data table the
            // server sends back. customerId and parameter are forwarded as they are.
            return (DataTable)CallMethod(nameof(GetDataForChooseOrderPrimacy), new object[] { customerId, parameter });
        }

		/// <summary>
		/// Получить возможных владельцев для извещений
		/// </summary>
		/// <param name="compIds">Id документ(а/ов) извещений</param>
		/// <returns></returns>
		public Dictionary<string, string> GetAvailableOwnersOfCompetitions(int[] compIds, int? authorizedAgency)
        {
            // authorizedAgency may be null and is still sent as the second entry.
            return (Dictionary<string, string>)CallMethod(nameof(GetAvailableOwnersOfCompetitions), new object[] { compIds, authorizedAgency });
        }

        /// <summary>
        /// Возвращает список перечислений для свойств шаблона документов
        /// </summary>
        /// <returns></returns>
        public List<DocumentAttribEnums> GetDocumentAttribEnums_Struct()
        {
            return (List<DocumentAttribEnums>)CallMethod(nameof(GetDocumentAttribEnums_Struct));
        }

        /// <summary>
        /// Возвращает шаблон документов
        /// </summary>
        /// <param name="authorizedAgency">Организация</param>
        /// <returns></returns>
        public AttribTemplate GetTemplate(int authorizedAgency)
        {
            return (AttribTemplate)CallMethod(nameof(GetTemplate), new object[] { authorizedAgency });
        }

        /// <summary>
        /// Обеспечивает поступления данных по ТД для пользовательского интерфейса
        /// </summary>
        /// <param name="firstPageRowNumber">Номер страницы</param>
        /// <param name="pageRowCount">Число записей о странице</param>
        /// <param name="filterData">Фильтр</param>
        /// <returns></returns>
        public DataSet GetCompetition_DocTypes(int firstPageRowNumber, int pageRowCount, FilterDictionary filterData)
        {
            // Unlike GetDogovorReports, the paging values come first here and the filter comes
            // last. Keep this order.
            return (DataSet)CallMethod(nameof(GetCompetition_DocTypes), new object[] { firstPageRowNumber, pageRowCount, filterData });
        }

        /// <summary>
        /// Обеспечивает поступления данных по ТД для пользовательского интерфейса
        /// </summary>
        /// <returns>Данные по ТД</returns>
        public DataTable GetDocTypes()
        {
            return (DataTable)CallMethod(nameof(GetDocTypes));
        }

        /// <summary>
        /// Обеспечивает запись данных по ТД, введенных в пользовательском интерфейсе, в БД
        /// </summary>
        /// <param name="competition_DocTypes">Данные по ТД</param>
        public void SaveCompetition_DocTypes(DataTable competition_DocTypes)
        {
             // The whole DataTable is sent, and nothing comes back. Whatever the table carries is
             // what the server receives.
             CallMethod(nameof(SaveCompetition_DocTypes), new object[] { competition_DocTypes });
        }

        /// <summary>
        /// Обеспечивает поступления Справочника Видов заседаний для пользовательского интерфейса
        /// </summary>
        /// <param name="firstPageRowNumber">Номер страницы</param>
        /// <param name="pageRowCount">Число записей о странице</param>
        /// <returns>Данные по ТД</returns>
        public DataSet GetSessionTypeCatalog(int firstPageRowNumber, int pageRowCount, FilterDictionary filterData)
        {
            // This uses the same argument order as GetCompetition_DocTypes: paging first, then the
            // filter.
            return (DataSet)CallMethod(nameof(GetSessionTypeCatalog), new object[] { firstPageRowNumber, pageRowCount, filterData });
        }

        /// <summary>
        /// Обеспечивает запись данных Справочника Видов заседаний, введенных в пользовательском интерфейсе, в БД
        /// </summary>
        /// <param name="sessionTypeCatalog">Данные Справочника Видов заседаний</param>
        public void SaveSessionTypeCatalog(DataTable sessionTypeCatalog)
        {
            CallMethod(nameof(SaveSessionTypeCatalog), new object[] { sessionTypeCatalog });
        }

        /// <summary>
        /// Отправляет проектную документацию на согласование в МИК
        /// </summary>
        public bool SendProjectToMIK(int orderId, string additionalInfo)
        {
            // additionalInfo goes with the order id. The result is unboxed as bool, so a null
            // reply throws.
            return (bool)CallMethod(nameof(SendProjectToMIK), new object[] { orderId, additionalInfo });
        }

        /// <summary>
        /// Возвращает список отправлений на согласование в МИК по заявке
        /// </summary>
        public DataTable GetSendsToMIK(int orderId)
        {
            return (DataTable)CallMethod(nameof(GetSendsToMIK), new object[] { orderId });
        }

        /// <summary>
        /// Возвращает наименование реестра контрактов к которому привязана заявка
        /// </summary>
        /// <param name="dogovorId"></param>
        /// <returns></returns>
        public string GetCompRegistryNameByDogovorId(int dogovorId)
        {
            return (string)CallMethod(nameof(GetCompRegistryNameByDogovorId), new object[] { dogovorId });
        }

        public void SetOrderApprovingUserList(int orderId)
        {
            // The call returns nothing. The order id is the only input.
            CallMethod(nameof(SetOrderApprovingUserList), new object[] { orderId });
        }

        public List<ErrorMessage> CheckOrderApproval(int orderId, bool isApproved)
        {
            // isApproved tells the server which way the approval check runs. The result is a list
            // of messages from the server.
            return (List<ErrorMessage>)CallMethod(nameof(CheckOrderApproval), new object[] { orderId, isApproved });
        }

        /// <summary>
        /// Возвращает список замечаний
        /// </summary>
        /// <param name="orderId">Id заявки</param>
        /// <returns></returns>
        public OrderRemarkCreationData GetOrderRemarkCreationData(int orderId)
        {
            return (OrderRemarkCreationData)CallMethod(nameof(GetOrderRemarkCreationData), new object[] { orderId });
        }

        public DataTable GetUsersWithDepartmentsByCustomer(int custId)
        {
            // The server returns a table of users with their departments for one customer.
            return (DataTable)CallMethod(nameof(GetUsersWithDepartmentsByCustomer), new object[] { custId });
        }

        /// <summary>
        /// Установить/сбросить признак игнорировать "отправлен на согласование"/"отправлен на согласование на ошибки" 
        /// для заявки, чтобы не блокировать корректировку
        /// </summary>
        public string SetIgnoringSentOrders(string orderIds, bool ignore)
        {
            // The order ids travel as one string rather than an array. The returned string is
            // passed back to the caller unread.
            return (string)CallMethod(nameof(SetIgnoringSentOrders), new object[] { orderIds, ignore });
        }

        public DataTable GetOrderApprovalTemplateCatalog(int? custId)
        {
            // custId may be null and is sent as a null entry.
            return (DataTable)CallMethod(nameof(GetOrderApprovalTemplateCatalog), new object[] { custId });
        }

        public void DeleteOrderApprovalTemplateById(int orderApprovalTemplateId)
        {
            CallMethod(nameof(DeleteOrderApprovalTemplateById), new object[] { orderApprovalTemplateId });
        }

        public OrderApprovalTemplate GetOrderApprovalTemplate(int templateId)
        {
            return (OrderApprovalTemplate)CallMethod(nameof(GetOrderApprovalTemplate), new object[] { templateId });
        }

        public int? SaveOrderApprovalTemplate(OrderApprovalTemplate template)
        {
            // The (int?) cast lets a null reply come back as null.
            return (int?)CallMethod(nameof(SaveOrderApprovalTemplate), new object[] { template });
        }

        public void ImportOrderApprovalListFromTemplate(int orderApprovalTemplateId, int orderId)
        {
            // The template id comes first and the order id second. Swapping them still compiles,
            // because both are int.
            CallMethod(nameof(ImportOrderApprovalListFromTemplate), new object[] { orderApprovalTemplateId, orderId });
        }

        /// <summary>
        /// Загрузка дополнительных справочников для карточки Чек-листа
        /// </summary>
        /// <param name="authorizedAgency"></param>
        /// <returns>Набор таблиц дополн. данных</returns>
        public DataSet GetCheckListAdditionalData(int? authorizedAgency)
        {
            return (DataSet)CallMethod(nameof(GetCheckListAdditionalData), new object[] { authorizedAgency });
        }

        /// <summary>
        /// Возвращает список Чек-лист каталога
        /// </summary>
        /// <param name="filterDictionary">Фильтр</param>
        /// <param name="authorizedId">идентификатор авторизованного учреждения</param>
        /// <param name="startRowNumber">Номер загружаемой строки</param>
        /// <param name="selectRowCount">Число загружаемых строк</param>
        /// <returns>Датасет данных по Чек-листам</returns>
        public DataSet GetCheckLists(FilterDictionary filterDictionary, int? authorizedId, int startRowNumber, int selectRowCount)
        {
            // This uses the same argument order as GetDogovorReports: filter, agency, first row,
            // row count.
            return (DataSet)CallMethod(nameof(GetCheckLists), new object[] { filterDictionary, authorizedId, startRowNumber, selectRowCount });
        }

        /// <summary>
        /// Получить справочники для формы Чек-листа
        /// </summary>
        /// <param name="id">Id документа Чек-листа</param>
        /// <param name="custId">Id организации</param>
        /// <param name="agency">Id авторизованного учреждения</param>
        /// <returns></returns>
        public CheckListDictionaries GetCheckListDictionaries(int? id, int? custId, int? agency)
        {
            return (CheckListDictionaries)CallMethod(nameof(GetCheckListDictionaries), new object[] { id, custId, agency });
        }

        /// <summary>
        /// Получить данные Чек-листа по id
        /// </summary>
        /// <param name="id">идентификатор Чек-листа</param>
        /// <returns></returns>
        public CheckListData GetCheckListData(int? id)
        {
            return (CheckListData)CallMethod(nameof(GetCheckListData), new object[] { id });
        }

        /// <summary>
        /// Сохранить данные Чек-листа
        /// </summary>
        /// <param name="checkListData">Данные Чек-листа</param>
        public int? SaveCheckListData(CheckListData checkListData)
        {
            return (int?)CallMethod(nameof(SaveCheckListData), new object[] { checkListData });
        }

        /// <summary>
        /// Изменяет статус Чек-листа
        /// </summary>
        /// <param name="ids">Id документов</param>
        /// <param name="newStatus">Новый статус</param>
        public bool? ChangeCheckListStatus(Dictionary<int, string> ids, string newStatus)
        {
            // The keys are document ids and the values are strings, sent as one dictionary.
            return (bool?)CallMethod(nameof(ChangeCheckListStatus), new object[] { ids, newStatus });
        }

        /// <summary>
        /// Изменяет статус Чек-листа
        /// </summary>
        /// <param name="id">Id документа Чек-листа</param>
        /// <param name="newStatus">Новый статус</param>
        public bool? ChangeCheckListStatus(int id, string newStatus)
        {
            // The single-id overload shares its operation name with the dictionary overload above.
            // Only the argument types tell them apart.
            return (bool)CallMethod(nameof(ChangeCheckListStatus), new object[] { id, newStatus });
        }

        /// <summary>
        /// Проверить Чек-лист перед сменой статуса документа
        /// </summary>
        /// <param name="id">идентификатор документа Чек-листа </param>
        /// <param name="newStatus">наименование нового статуса</param>
        /// <param name="changeStatus">вызывается просто для проверки или при смене статуса</param>
        /// <returns></returns>
        public List<ErrorMessage> CheckCheckList(int id, string newStatus, bool changeStatus)
        {
            return (List<ErrorMessage>)CallMethod(nameof(CheckCheckList), new object[] { id, newStatus, changeStatus });
        }

        /// <summary>
        /// Обновить данные документа Чек-листа
        /// </summary>
        /// <param name="id">Идентификатор документа Чек-листа</param>
        public bool RefreshCheckListData(int id)
        {
            return (bool)CallMethod(nameof(RefreshCheckListData), new object[] { id });
        }

        /// <summary>
        /// Копирует документ Чек-листа
        /// </summary>
        /// <param name="id">Id копируемого документа</param>
        /// <param name="change">Копирование для внесения изменений</param>
        /// <returns></returns>
        public int? CopyCheckList(int id, bool change)
        {
            // change is forwarded as the second argument. The new document id comes back as int?
            // and may be null.
            return (int?)CallMethod(nameof(CopyCheckList), new object[] { id, change});
        }

        /// <summary>
        /// Проверяет возможность подписания Чек-листа отдельной подписью
        /// </summary>
        /// <param name="toArray">Id документа</param>
        /// <param name="rawData">идентификатор подписываемых данных</param>
        /// <returns>результат проверки</returns>
        public List<ErrorMessage> CheckIfUserCanSignCheckList(int[] toArray, byte[] rawData)
        {
            // The id array and the raw bytes are sent unchanged, in this order.
            return (List<ErrorMessage>)CallMethod(nameof(CheckIfUserCanSignCheckList), new object[] { toArray, rawData });
        }
              
        /// <summary>
        /// Сохраняет отдельную подпись документа Чек-листа
        /// </summary>
        /// <param name="id">Id документа</param>
        /// <param name="certData">Данные о сертификате</param>
        /// <param name="resultReportBody">Расшифровка отдельной подписи</param>
        /// <param name="sign">Отдельная подпись документа</param>
        /// <returns></returns>
        public bool AddCheckListSign(int id, byte[] certData, byte[] resultReportBody, byte[] sign)
        {
            // The certificate, report and signature byte arrays must stay in this order. All three
            // are byte[], so a swap still compiles.
            return (bool)CallMethod(nameof(AddCheckListSign), new object[] { id, certData, resultReportBody, sign });
        }

        /// <summary>
        /// Удаляет все подписи Чек-листа
        /// </summary>
        /// <param name="ids">Id документов</param>
        public List<ErrorMessage> DeleteAllCheckListSign(Dictionary<int, string> ids, string comment)
        {
            // comment goes with every id in the dictionary.
            return (List<ErrorMessage>)CallMethod(nameof(DeleteAllCheckListSign), new object[] { ids, comment });
        }

        /// <summary>
        /// Удаляет подписи Чек-листа
        /// </summary>
        /// <param name="ids">Id документов</param>
        public IList<ErrorMessage> DeleteCheckListSign(Dictionary<int, string> ids, string comment)
        {
            // The arguments and the cast match DeleteAllCheckListSign above.
            return (List<ErrorMessage>)CallMethod(nameof(DeleteCheckListSign), new object[] { ids, comment });
        }

        /// <summary>
        /// Получает список всех существующих подписей документа Чек-листа
        /// </summary>
        /// <param name="id">Id документа Чек-листа</param>       
        public SignDataClass[] GetCheckListSignsList(int id)
        {
            return (SignDataClass[])CallMethod(nameof(GetCheckListSignsList), new object[] { id });
        }

        /// <summary>
        /// Получает схему подписи Чек-листа в бинарном формате
        /// </summary>
        /// <param name="signId">Id записи отдельной подписи</param>
        public byte[] GetSignedCheckListData(int signId)
        {
            // The signature data is returned as raw bytes. Turning them into anything else is left
            // to the caller.
            return (byte[])CallMethod(nameof(GetSignedCheckListData), new object[] { signId });
        }

        /// <summary>
        /// Проверить валидность отдельной подписи документа
        /// </summary>
        /// <param name="signId">Id записи отдельной подписи</param>
        public bool CheckCheckListSignatureValidation(int signId)
        {
            return (bool)CallMethod(nameof(CheckCheckListSignatureValidation), new object[] { signId });
        }

        /// <summary>
        /// Получает список извещений, планов и заявок для привязки
        /// </summary>
        /// <param name="custId">Id организации-владельца Чек-листа</param>
        /// <param name="checkListId">Id документа Чек-листа</param>
        /// <param name="purchaseRootId">РКл Закупки</param>
        /// <param name="planRootId">РКл Плана</param>
        public List<CheckListCrossLink> GetBindListForCheckList(int? custId, int? checkListId, int? purchaseRootId, int? planRootId)
        {
            // All four ids are nullable and are always sent in their positions, as nulls when
            // absent.
            return (List<CheckListCrossLink>)CallMethod(nameof(GetBindListForCheckList), new object[] { custId, checkListId, purchaseRootId, planRootId });
        }

        public int GetPlanPosId(int id)
        {
            // The (int) cast unboxes the result, so a null reply throws.
            return (int)CallMethod(nameof(GetPlanPosId), new object[] { id });
        }

        public bool BindCheckList(int checkListId, int? purchaseId, int? planId)
        {
            // purchaseId and planId may each be null. Both are always sent, in this order.
            return (bool)CallMethod(nameof(BindCheckList), new object[] { checkListId, purchaseId, planId });
        }

        /// <summary>
        /// Проверить возможность редактирования Чек-листа
        /// </summary>
        public ErrorMessage CheckCheckListBeforeChange(int listId)
        {
            // A single ErrorMessage is returned, not a list. It may be null if the server sends
            // null.
            return (ErrorMessage)CallMethod(nameof(CheckCheckListBeforeChange), new object[] { listId });
        }

        /// <summary>
        /// Получить доступ (видимость и блокировка) к Чек-листу
        /// </summary>
        public CheckListEditAccess GetCheckListEditAccess(int listId)
        {
            return (CheckListEditAccess)CallMethod(nameof(GetCheckListEditAccess), new object[] { listId });
        }
        
        /// <summary>
        /// Записать доступ (видимость и блокировка) к Чек-листу
        /// </summary>
        public bool SaveCheckListEditAccess(CheckListEditAccess listAccess)
        {
            return (bool)CallMethod(nameof(SaveCheckListEditAccess), new object[] { listAccess });
        }

        /// <summary>
        /// Загрузить историю редактирования Чек-листа
        /// </summary>
        public List<CheckList> GetCheckListChanges(int listId)
        {
            return (List<CheckList>)CallMethod(nameof(GetCheckListChanges), new object[] { listId });
        }

        /// <summary>
        /// Отменить посл. изменение Чек-листа
        /// </summary>
        public string RestoreOrDeleteLastCheckListChange(int listId, bool restore)
        {
            // restore is passed through as given. The server decides what the returned string
            // says.
            return (string)CallMethod(nameof(RestoreOrDeleteLastCheckListChange), new object[] { listId, restore });
        }

        #region По ПМ, ССА

        /// <summary>
        /// Получает проверяет наличие дефицита в ПМ перед созданием Чек-листа
        /// </summary>
        /// <param name="planRootId">Id РКЛ ПМ</param>
        public List<ErrorMessage> CheckPlanPosBeforeCheckListCreation(int planRootId)
        {
            // planRootId is sent alone. The messages list is whatever the server returns.
            return (List<ErrorMessage>)CallMethod(nameof(CheckPlanPosBeforeCheckListCreation), new object[] { planRootId });
        }

        /// <summary>
        /// Создать Чек-лист из позиции ПМ
        /// </summary>
        /// <param name="planRootId">Id ПМ</param>
        /// <returns></returns>
        public CheckListData CreateCheckListFromPlanPos(int planRootId, int? agency)
        {
            // agency may be null and is sent as the second entry.
            return (CheckListData)CallMethod(nameof(CreateCheckListFromPlanPos), new object[] { planRootId, agency });
        }

        #endregion

        /// <summary>
        /// Снять блокировку с привязки к заказам, извещениям и п.м.
        /// </summary>
        /// <param name="checkListId">ЧЛ</param>
        /// <returns></returns>
        public bool? SetLockCrossLink(int checkListId)
        {
            // Only the checklist id is sent. The bool? result lets a null reply pass through.
            return (bool?)CallMethod(nameof(SetLockCrossLink), new object[] { checkListId });
        }

        /// <summary>
        /// Получение списка документов
        /// </summary>
        /// <param name="rowId">Id документа Чек-листа</param>
        /// <returns></returns>
        public AttachedDocument[] CheckListDocFetch(int rowId)
        {
            return (AttachedDocument[])CallMethod(nameof(CheckListDocFetch), new object[] { rowId });
        }

        /// <summary>
        /// Сохраняет документы из временных файлов
        /// </summary>
        /// <param name="docs">Документы</param>
        /// <returns></returns>
        public ErrorMessage[] TempFilesCheckListDocSave(Dictionary<AttachedDocument, Guid> docs)
        {
            // This follows the same pairing as TempFilesPreliminaryOrderDocumentSave: each
            // document with a Guid.
            return (ErrorMessage[])CallMethod(nameof(TempFilesCheckListDocSave), new object[] { docs });
        }

        /// <summary>
        /// Загружает типовые документы
        /// </summary>
        /// <returns></returns>
        public AttachedDocumentType[] CheckListDocTypeFetch()
        {
            return (AttachedDocumentType[])CallMethod(nameof(CheckListDocTypeFetch));
        }

        /// <summary>
        /// Загружает статусы документов
        /// </summary>
        /// <returns></returns>
        public AttachedDocumentStatus[] CheckListDocumentStatusFetch()
        {
            return (AttachedDocumentStatus[])CallMethod(nameof(CheckListDocumentStatusFetch));
        }

        /// <summary>
        /// Получение списка подписей документа
        /// </summary>
        /// <param name="rowId">Id документа</param>
        /// <returns></returns>
        public AttachedDocumentSign[] CheckListDocSignFetch(int rowId)
        {
            return (AttachedDocumentSign[])CallMethod(nameof(CheckListDocSignFetch), new object[] { rowId });
        }

        /// <summary>
        /// Сохраняет подписи из временных файлов
        /// </summary>
        /// <param name="docSigns">Подписи</param>
        /// <returns></returns>
        public ErrorMessage[] TempFilesCheckListDocSignSave(Dictionary<AttachedDocumentSign, Guid> docSigns)
        {
            // Each signature is paired with a Guid, in the same shape as the document save.
            return (ErrorMessage[])CallMethod(nameof(TempFilesCheckListDocSignSave), new object[] { docSigns });
        }

        /// <summary>
        /// Открепить подпись атрибутивного документа
        /// </summary>
        /// <param name="attachedDocuments">Id подписи</param>
        /// <returns>Сообщения</returns>
        public ErrorMessage[] CheckListDocSignDetach(AttachedDocument[] attachedDocuments)
        {
            // Whole AttachedDocument objects are sent, not ids.
            return (ErrorMessage[])CallMethod(nameof(CheckListDocSignDetach), new object[] { attachedDocuments });
        }

        /// <summary>
        /// Получение информации о документах для скачивания
        /// </summary>
        /// <param name="docId">Id документа</param>
        public DownloadFileInfo GetDownloadFileInfoFromCheckList(int docId)
        {
            // Use this with GetFilePartFromCheckList below. The info comes first, then the parts
            // by number.
            return (DownloadFileInfo)CallMethod(nameof(GetDownloadFileInfoFromCheckList), new object[] { docId });
        }

        /// <summary>
        /// Получение части файла из документа для скачивания
        /// </summary>
        /// <param name="docId">Id документа</param>
        /// <param name="partNumber">Номер раздела файла</param>
        /// <returns></returns>
        public byte[] GetFilePartFromCheckList(int docId, int partNumber)
        {
            // Parts are requested one call at a time by partNumber, and the caller joins them in
            // order.
            return (byte[])CallMethod(nameof(GetFilePartFromCheckList), new object[] { docId, partNumber });
        }

        /// <summary>
        /// Изменить статус атрибутивного документа КЛ
        /// </summary>
        /// <param name="rowIds">Ids документов</param>
        /// <param name="newStatus">Ids документов</param>
        /// <returns>Сообщения</returns>
        public ErrorMessage[] CheckListDocumentChangeStatus(int[] rowIds, string newStatus)
        {
            // One newStatus string is applied to all ids in the array.
            return (ErrorMessage[])CallMethod(nameof(CheckListDocumentChangeStatus), new object[] { rowIds, newStatus });
        }

        /// <summary>
        /// Сделать актуальными выбранные атрибутивные документа КЛ
        /// </summary>
        /// <param name="rowIds">Ids документов</param>
        /// <returns>Сообщения</returns>
        public ErrorMessage[] CheckListDocumentSetActual(int[] rowIds)
        {
            return (ErrorMessage[])CallMethod(nameof(CheckListDocumentSetActual), new object[] { rowIds });
        }

        /// <summary>
        /// Получает список всех существующих подписей документа
        /// </summary>
        /// <param name="id">Id документа Чек-листа</param>       
        public SignDataClass[] GetCheckListDocSignsList(int id)
        {
            return (SignDataClass[])CallMethod(nameof(GetCheckListDocSignsList), new object[] { id });
        }

        /// <summary>
        /// Получает схему подписи Чек-листа в бинарном формате
        /// </summary>
        /// <param name="signId">Id записи отдельной подписи</param>
        public byte[] GetSignedCheckListDocData(int signId)
        {
            return (byte[])CallMethod(nameof(GetSignedCheckListDocData), new object[] { signId });
        }

        /// <summary>
        /// Проверить валидность подписи документа КЛ
        /// </summary>
        /// <param name="signId">Id записи отдельной подписи</param>
        public bool CheckCheckListDocSignatureValidation(int signId)
        {
            return (bool)CallMethod(nameof(CheckCheckListDocSignatureValidation), new object[] { signId });
        }

        /// <summary>
        /// Сохраняет комиссию согласования КЛ
        /// </summary>
        /// <param name="changes">Данные комиссии согласования КЛ</param>
        /// <param name="checkListId">Id КЛ</param>
        /// <param name="authorizedAgency">Id учреждения</param>
        /// <returns>Данные комиссии согласования КЛ</returns>
        public DataSet SaveCheckListComissionInfo(DataSet changes, int checkListId, int? authorizedAgency)
        {
            // The changed DataSet is sent, and the DataSet the server returns is handed back to
            // the caller.
            return (DataSet)CallMethod(nameof(SaveCheckListComissionInfo), new object[] { changes, checkListId, authorizedAgency });
        }

        /// <summary>
        /// Возвращает информацию о комиссии согласования КЛ
        /// </summary>
        /// <param name="checkListId">Id КЛ</param>
        /// <param name="authorizedAgency">Id учреждения</param>
        /// <returns>Информация о комиссии согласования КЛ</returns>
        public DataSet LoadCheckListComissionInfo(int checkListId, int? authorizedAgency)
        {
            return (DataSet)CallMethod(nameof(LoadCheckListComissionInfo), new object[] { checkListId, authorizedAgency });
        }

        /// <summary>
        /// Возвращает информацию о документах к сессиям комиссии Чек-листа
        /// </summary>
        /// <param name="docId">Id документа</param>
        /// <returns>Информация о документах к сессиям комиссии КЛ</returns>
        public CheckListDocumentComissionSessionData GetCheckListDocComissionSessions(int docId)
        {
            return (CheckListDocumentComissionSessionData)CallMethod(nameof(GetCheckListDocComissionSessions), new object[] { docId });
        }

        /// <summary>
        /// Сохраняет информацию о документах к сессиям комиссии КЛ
        /// </summary>
        /// <param name="sessions">данные</param>
        public void SaveCheckListDocComissionSessions(CheckListDocumentComissionSession[] sessions)
        {
            // The whole session array goes in one call, and nothing is returned.
            CallMethod(nameof(SaveCheckListDocComissionSessions), new object[] { sessions });
        }

        /// <summary>
        /// Датасет записей
        /// </summary>
        /// <param name="filterDictionary">Фильтр</param>
        /// <param name="startRowNumber">Индекс первой записи</param>
        /// <param name="selectRowCount">Выбранно записей</param>
        public DataSet GetTicketList(FilterDictionary filterDictionary, int startRowNumber, int selectRowCount)
        {
            // Unlike GetCheckLists, there is no agency argument here. The filter comes first, then
            // the first row and the row count.
            return (DataSet)CallMethod(nameof(GetTicketList), new object[] { filterDictionary, startRowNumber, selectRowCount });
        }
    }
}
