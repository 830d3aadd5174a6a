using System;
using System.Data;
using System.Collections.Generic;

using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Bases;
using Velvotra.Messages.Utils;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {

        #region Журнал сервера и сводные отчеты

        // Возвращение записей из файла общего журнала сервера
        public string[] GetGeneralServerLog(int RowsCount, string fileTypeName) => (string[])CallMethod("GetGeneralServerLog", RowsCount, fileTypeName);

        // Обновление сводного отчета в БД
        public void UpdatePivotgridReport(int ReportId, string xml) => CallMethod("UpdatePivotgridReport", ReportId, xml);

        // Сохранение сводного отчета в БД
        public void SavePivotGridReport(int CubeId, string xml, string Name) => CallMethod("SavePivotGridReport", CubeId, xml, Name);
        #endregion

        #region OLAP
        /// <summary>
        /// The reply is cast to List&lt;OlapCube&gt; rather than to an array. The server must
        /// return that exact collection type, or the cast throws InvalidCastException.
        /// </summary>
        public List<OlapCube> GetOlapCubesList() => (List<OlapCube>)CallMethod("GetOlapCubesList");

        /// <summary>
        /// Metadata comes back keyed by Guid, one DataTable per key. The cube is chosen by name
        /// here, while the report methods below choose it by integer id.
        /// </summary>
        public Dictionary<Guid, DataTable> GetOlapCubeMetadata(string cubeName) => (Dictionary<Guid, DataTable>)CallMethod("GetOlapCubeMetadata", cubeName);

        /// <summary>
        /// Returns the OLAP server version as plain text, with no parsing on the client side.
        /// </summary>
        public string GetOlapServerVersion() => (string)CallMethod("GetOlapServerVersion");

        /// <summary>
        /// Получить значения заданного столбца для фильтра в сводном отчете/ Получить распределение числа записей по столбцам сводного отчета
        /// </summary>
        public IDataReader OleOlapQueryDataCore(ServerOlapCommand command) => (IDataReader)CallMethod("OleOlapQueryDataCore", command);

        /// <summary>
        /// Runs the same ServerOlapCommand as the query methods but returns only a list of
        /// integers. It can be called before fetching data to judge the result size. Both
        /// List&lt;int&gt; and the cast are fixed by this signature.
        /// </summary>
        public List<int> OlapOverSize(ServerOlapCommand command) => (List<int>)CallMethod("OlapOverSize", command);

        /// <summary>
        /// Получить часть сводного выбранного отчета 
        /// </summary>
        public DataSet GetOLAPUniversalDataSetPart(ServerOlapCommand command, int rowstart, int rowcount) => (DataSet)CallMethod("GetOLAPUniversalDataSetPart", command, rowstart, rowcount);
        /// <summary>
        /// Получить все выбранные строки по выбранным фильтрам для сводного отчета.
        /// </summary>
        public DataSet GetOLAPUnivrersalDataSet(ServerOlapCommand command) => (DataSet)CallMethod("GetOLAPUnivrersalDataSet", command);
        /// <summary>
        /// Получить первоначальную настройку окна - список фильтров и поля с настройками
        /// </summary>
        public List<string> OlapQueryVisibleOrAvailableValuesCore(ServerOlapCommand command, string columnUniqueName) => (List<string>)CallMethod("OlapQueryVisibleOrAvailableValuesCore", command, columnUniqueName);

        /// <summary>
        /// получить дополнительную информацию о фильтрах куба
        /// </summary>
        public Dictionary<int, object> OlapGetAdditionalData() => (Dictionary<int, object>)CallMethod("OlapGetAdditionalData");


        /// <summary>
        /// Получить сохраненные отчеты в СВОДНЫЕ ОТЧЕТЫ
        /// </summary>
        public List<OlapReport> OlapPivotGridGetReports(int cubeId) => (List<OlapReport>)CallMethod("OlapPivotGridGetReports", cubeId);


        /// <summary>
        /// Получить сохраненные отчеты в СОХРАНЕННЫЕ ОТЧЕТЫ
        /// </summary>
        public List<OlapReport> OlapGetReports(int cubeId) => (List<OlapReport>)CallMethod("OlapGetReports", cubeId);


        /// <summary>
        /// Сохранить отчет
        /// </summary>
        public string OlapSaveReport(OlapReport report) => (string)CallMethod("OlapSaveReport", report);

        /// <summary>
        /// Удалить сохраненный отчет
        /// </summary>
        public void OlapDeleteReport(int reportId) => CallMethod("OlapDeleteReport", reportId);

        /// <summary>
        /// получить данные для фильтров сводного отчета
        /// </summary>
        public DataSet GetPivotDataSetFilter(string UniqueName, string SelectedCube) => (DataSet)CallMethod("GetPivotDataSetFilter", UniqueName, SelectedCube);

        /// <summary>
        /// Takes the same filter triple (properties string, filter condition, cube) as
        /// GetPivotDataSet. Keep the arguments identical in both calls so the count matches the
        /// rows that are later paged.
        /// </summary>
        public DataSet GetPivotDataSetCount(string propertiesStringForFilter, string filterCondition, string SelectedCube) => (DataSet)CallMethod("GetPivotDataSetCount", propertiesStringForFilter, filterCondition, SelectedCube);
        /// <summary>
        /// All ten arguments travel positionally in one object array. The element order must stay
        /// exactly as in the parameter list, because swapping two strings would still compile and
        /// only fail on the server. Page and RowsOnPage select the slice: Page 3 with RowsOnPage 50
        /// describes the third block of 50 rows, if pages count from one.
        /// </summary>
        public DataSet GetPivotDataSet(
            string propertiesStringForFilter, 
            string filterCondition, 
            string SelectedCube,
            string xMembers,
            int Page,
            int RowsOnPage,
            string measuresString, 
            string propertiesStringForMembers,
            string SortMember,
            string AllMembersPart) => 
                (DataSet)CallMethod("GetPivotDataSet", new Object[] 
                {
                    propertiesStringForFilter,
                    filterCondition,
                    SelectedCube,
                    xMembers,
                    Page,
                    RowsOnPage,
                    measuresString, 
                    propertiesStringForMembers,
                    SortMember,
                    AllMembersPart
                });

        #endregion

        /// <summary>
        /// Сохраняет список Информации о сервисных клиентах
        /// </summary>
        public void SaveServiceClientData(List<ServiceClientDataClass> procInfoData) => CallMethod("SaveServiceClientData", procInfoData);

        #region Документооборот
        /// <summary>
        /// Создает Заказ на основе списка заявок
        /// </summary>
        public void CreateOrderFromOrders(string toCreate) => CallMethod("CreateOrderFromOrders", toCreate);

        /// <summary>
        /// Получает заявки попадающие по критерии возможности объединения в совместный заказ.
        /// </summary>
        public DataSet GetUnusedCoopOrders(int orderId) => (DataSet)CallMethod("GetUnusedCoopOrders", orderId);

        /// <summary>
        /// orders is a single string listing several orders, and orderId may be null. With null the
        /// check runs without an existing order; with a value it runs against that order. The
        /// result is an array of ErrorMessage, and it is empty or null when nothing is reported,
        /// depending on the server.
        /// </summary>
        public ErrorMessage[] CheckCoopOrderBeforeOrderCreation(string orders, int? orderId) => (ErrorMessage[])CallMethod("CheckCoopOrderBeforeOrderCreation", orders, orderId);

        /// <summary>
        /// The reply is unboxed to bool, so a null reply throws NullReferenceException instead of
        /// returning false.
        /// </summary>
        public bool CheckIsCooperativeOrder(int orderId) => (bool)CallMethod("CheckIsCooperativeOrder", orderId);

        /// <summary>
        /// Returns an int id produced by the server. The unboxing cast means a null reply throws
        /// instead of yielding zero.
        /// </summary>
        public int RecreateCoopOrder(int orderId) => (int)CallMethod("RecreateCoopOrder", orderId);

        /// <summary>
        /// Run this before CreateDogovorFromOrder. CreateDogovorFromOrder returns nothing, so
        /// problems found by the server can only be reported to the user through this call's
        /// ErrorMessage array.
        /// </summary>
        public ErrorMessage[] CheckOrderBeforeDogovorCreation(int orderId) => (ErrorMessage[])CallMethod("CheckOrderBeforeDogovorCreation", orderId);

        /// <summary>
        /// Создает Договор на основе Заказа
        /// </summary>
        public void CreateDogovorFromOrder(int orderId) => CallMethod("CreateDogovorFromOrder", orderId);

        // Возвращает данные Договора по его идентификатору Договора. Если договор не существует - возвращает null.
        public Dogovor GetDogovor(int dogovorId) => (Dogovor)CallMethod("GetDogovor", dogovorId);

        // Возвращает данные Договора по идентификатору балансового редактирования. Если договор не существует - возвращает null.
        public Dogovor GetDogovorById(int dogovorId) => (Dogovor)CallMethod("GetDogovorById", dogovorId);

        /// <summary>
        /// Возвращает количество договоров
        /// </summary>
        /// <param name="authorizedAgency">Идентификатор полномочной организации</param>
        public DataSet GetDogovorQualifiersInfo(int? authorizedAgency) => (DataSet)CallMethod("GetDogovorQualifiersInfo", authorizedAgency);

        // Возвращает список договоров
        public DataSet GetDogovorQualifiers(FilterDictionary filterDictionary, int? authorizedId, int startRowNumber, int selectRowCount) => (DataSet)CallMethod("GetDogovorQualifiers", filterDictionary, authorizedId, startRowNumber, selectRowCount);

        // Получение списка позиций, по которым можно создавать договор
        public DataSet GetPlanForDogovorCreation(int? comp, int? custId) => (DataSet)CallMethod("GetPlanForDogovorCreation", comp, custId);

        /// <summary>
        /// Запросить список договоров на основании переданных параметров.
        /// (Операция запроса данных о договорах из таблицы Dogovor, метод создан для механизма постраничной загрузки информации в WPF-клиент)
        /// </summary>
        public DataSet GetDogovorsWPF(FilterDictionary filterDictionary, int? authorizedId, int startRowNumber, int selectRowCount) => (DataSet)CallMethod("GetDogovorsWPF", filterDictionary, authorizedId, startRowNumber, selectRowCount);

        #endregion

        /// <summary>
        /// Возвращает строковый код состояния закупки по ее идентификатору
        /// </summary>
        public string GetCompetitionStatus(int competitionId) => (string)CallMethod("GetCompetitionStatus", competitionId);

        /// <summary>
        /// doc_Type is passed through as a raw integer, and the report name for it is resolved only
        /// on the server.
        /// </summary>
        public string GetDocumetReportName(int doc_Type) => (string)CallMethod("GetDocumetReportName", doc_Type);

        #region Состав инвестиционных программ

        // Запрос списка инвестиционных программ для каталога
        public DataSet GetInvestPrograms() => (DataSet)CallMethod("GetInvestPrograms");

        // Сохранение измененной инвестиционной программы

        public bool SaveInvestProgramsChanges(DataTable changes) => (bool)CallMethod("SaveInvestProgramsChanges", changes);
        #endregion

        // УПЛАТА КОНКУРСНОГО ОБЕСПЕЧЕНИЯ
        /// <summary>
        /// Добавляет обеспечительный документ и соответствующую ему платежку
        /// </summary>
        public string AddCandidateDocument(string documentName, string documentFilePath, byte[] fileBodyBytes, int compId, int docTypeId, int lotId) => (string)CallMethod("AddCandidateDocument", documentName, documentFilePath, fileBodyBytes, compId, docTypeId, lotId);

        /// <summary>
        /// Возвращает список обязательных документов претендента. Обязательным считается тот документ, в котором документ задающий список обязательных документов связан не с заявкой в состоянии ЧЕРНОВИК
        /// </summary>
        public DataTable GetCompetitionRequiredDocsForCandidate(int compId) => (DataTable)CallMethod("GetCompetitionRequiredDocsForCandidate", compId);
        #region Улучшение подписей

        #region  -- Сертификаты и права на подписание

        /// <summary>
        /// Запросить список прав на выполнение функции для переданного идентификатора сертификата
        /// </summary>
        public DataTable GetCertificatePermissionsOnUser(string certId) => (DataTable)CallMethod("GetCertificatePermissionsOnUser", certId);

        #endregion
        #endregion

        #region Новые формирования

        /// <summary>
        /// Takes no arguments and returns a whole DataSet, so any filtering depends on the caller's
        /// session on the server.
        /// </summary>
        public DataSet CheckNewFormation() => (DataSet)CallMethod("CheckNewFormation");

        #endregion

        #region Автоматическая замена сроков исполнения/отгрузки/поставки/выполнения работ

        /// <summary>
        /// Both overloads send the same remote name "CountOrderPos". The server tells them apart
        /// only by the argument type, int or int[]. The int result is unboxed, so a null reply
        /// throws.
        /// </summary>
        public int CountOrderPos(int orderId) => (int)CallMethod("CountOrderPos", orderId);
        /// <summary>
        /// The array form counts positions across several orders in one call. An empty array is
        /// still sent to the server; the client does not short-circuit it.
        /// </summary>
        public int CountOrderPos(int[] orderId) => (int)CallMethod("CountOrderPos", orderId);

        /// <summary>
        /// Расчет дат плана на сервере по способу закупки, сумме и переданным датам
        /// </summary>
        public Dictionary<string, DateTime> AutoCalculatePlanDates(int compType, decimal sum, DateTime? tradeDate, DateTime? orderDate, DateTime? contractDate, DateTime? endContract) => (Dictionary<string, DateTime>)CallMethod("AutoCalculatePlanDates", compType, sum, tradeDate, orderDate, contractDate, endContract);

        #endregion

        #region Электронная подпись

        // Проверка возможности подписания файлов сертификатом
        public string[] CheckDocumentsBeforeSign(int[] ids) => (string[])CallMethod("CheckDocumentsBeforeSign", ids);

        /* Начало новых МЭПов по подписанию */

        public string[] CheckCustomerNotificationDocumentsBeforeSign(int id, string certId) => (string[])CallMethod("CheckCustomerNotificationDocumentsBeforeSign", id, certId);

        // Добавление подписи к документу уведомления
        public string AddCustomerNotificationDocSign(int custNotificationId, int docId, byte[] certificateBytes, byte[] signData, byte[] data, string extension) => (string)CallMethod("AddCustomerNotificationDocSign", custNotificationId, docId, certificateBytes, signData, data, extension);

        // Получение текстового представления подписи
        public string GetCustomerNotificationDocSignDataEntession(int signId) => (string)CallMethod("GetCustomerNotificationDocSignDataEntession", signId);
        
        // Проверка корректности подписи уведомления
        public bool CheckCustomerNotificationDocSignatureValidation(int signId) => (bool)CallMethod("CheckCustomerNotificationDocSignatureValidation", signId);
        
        // Получение списка подписей уведомления
        public SignDataClass[] GetCustomerNotificationSignsList(int id) => (SignDataClass[])CallMethod("GetCustomerNotificationSignsList", id);

        /// <summary>
        /// Returns the raw signature bytes for signId. Unlike
        /// GetCustomerNotificationDocSignDataEntession, it gives bytes, not a text representation.
        /// </summary>
        public byte[] GetCustomerNotificationDocSignData(int signId) => (byte[])CallMethod("GetCustomerNotificationDocSignData", signId);
        
        // Открепление подписи
        public string DetachCustomerNotificationDocumentSelfSign(int docId) => (string)CallMethod("DetachCustomerNotificationDocumentSelfSign", docId);

        /* Конец новых МЭПов по подписанию */

        #region -- Документы по правам на подпись для роли/пользователя

        public DataTable GetCertificateRolePermissions(int roleId) => (DataTable)CallMethod("GetCertificateRolePermissions", roleId);
        /// <summary>
        /// Takes the same roleId as GetCertificateRolePermissions, but reads the history table
        /// instead of the current permissions.
        /// </summary>
        public DataTable GetCertificateRolePermissionsHistory(int roleId) => (DataTable)CallMethod("GetCertificateRolePermissionsHistory", roleId);

        #endregion


        #region -- Подписанные отчетные документы

        #region -- Журнал заседания комиссии

        /// <summary>
        /// Запрос информации о подписанном заседании комиссии
        /// </summary>
        public SignDataClass GetSignedWebDocJournalComment(int webDocJOurnalId) => (SignDataClass)CallMethod("GetSignedWebDocJournalComment", webDocJOurnalId);

        #endregion
        #endregion

        #endregion

        /// <summary>
        /// Returns a list of problems for the group with this id. It is the check available to run
        /// before DeleteCompetitionGroup, since the delete itself reports nothing back.
        /// </summary>
        public ErrorMessage[] CheckCompetitionGroup(int id) => (ErrorMessage[])CallMethod("CheckCompetitionGroup", id);
        /// <summary>
        /// Has no return value, so a refusal by the server can only surface as an exception from
        /// CallMethod.
        /// </summary>
        public void DeleteCompetitionGroup(int id) => CallMethod("DeleteCompetitionGroup", id);
        /// <summary>
        /// The group returned by the server is a separate object from the one passed in. Callers
        /// should keep the returned instance, since any server-assigned values are only on it.
        /// </summary>
        public CompetitionGroup AddCompetitionGroup(CompetitionGroup group) => (CompetitionGroup)CallMethod("AddCompetitionGroup", group);
        /// <summary>
        /// Unlike AddCompetitionGroup, no group is returned, so the caller's copy is not refreshed
        /// from the server.
        /// </summary>
        public void UpdateCompetitionGroup(CompetitionGroup group) => CallMethod("UpdateCompetitionGroup", group);

        // Отметка просмотра заявки
        public void ChangeOrderUserView(int[] orderId) => CallMethod("ChangeOrderUserView", orderId);

        #region Universe
        /// <summary>
        /// The filter is sent as a FilterDictionary. The result is a single NationalProjectData
        /// object, not a DataSet.
        /// </summary>
        public NationalProjectData GetNationalProjects(FilterDictionary filterData) => (NationalProjectData)CallMethod("GetNationalProjects", filterData);
        /// <summary>
        /// Use the returned NationalProject instead of the argument, because values set by the
        /// server appear only on the reply.
        /// </summary>
        public NationalProject AddNationalProject(NationalProject info) => (NationalProject)CallMethod("AddNationalProject", info);
        /// <summary>
        /// Updates one project and returns the server's copy. UpdateNationalProjects updates many
        /// projects but returns nothing.
        /// </summary>
        public NationalProject UpdateNationalProject(NationalProject info) => (NationalProject)CallMethod("UpdateNationalProject", info);
        /// <summary>
        /// A batch update with no reply. Per-item results are not available on the client.
        /// </summary>
        public void UpdateNationalProjects(NationalProject[] projects) => CallMethod("UpdateNationalProjects", projects);
        /// <summary>
        /// Sent under the separate remote name "SaveNationalProjects", which is distinct from
        /// "UpdateNationalProjects" even though both take a project array.
        /// </summary>
        public void SaveNationalProjects(NationalProject[] items) => CallMethod("SaveNationalProjects", items);
        #endregion

        /// <summary>
        /// Paging comes first, then the filter: firstPageRowNumber and pageRowCount precede
        /// filterData. The same order is used by GetRegulationsInfo and GetCatalogSMP.
        /// </summary>
        public RussianPurchaseData GetRussianPurchaseCatalog(int firstPageRowNumber, int pageRowCount, FilterDictionary filterData) => (RussianPurchaseData)CallMethod("GetRussianPurchaseCatalog", firstPageRowNumber, pageRowCount, filterData);
        /// <summary>
        /// Saves a single item and returns the server's version of it. The batch method below
        /// returns nothing.
        /// </summary>
        public RussianPurchase SaveRussianPurchaseCatalog(RussianPurchase info) => (RussianPurchase)CallMethod("SaveRussianPurchaseCatalog", info);
        /// <summary>
        /// A batch save with no return value, so the client cannot see which items changed.
        /// </summary>
        public void SaveRussianPurchaseCatalogItems(RussianPurchase[] items) => CallMethod("SaveRussianPurchaseCatalogItems", items);

        #region CatalogRegulationsInfo

        // Каталог информации, размещаемой на сайте GOSZAKAZ.GOV.RU, по формам и срокам публикации.

        /// <summary>
        /// Возвращает информацию о формах и сроках публикации информации в ЕИС и и ее атрибутах.
        /// </summary>
        /// <param name="firstPageRowNumber">Номер первой строки заказа</param>
        /// <param name="pageRowCount">Количество строк в заказе</param>
        /// <param name="filterData">Данные фильтра</param>
        public CatalogRegulationsInfoData GetRegulationsInfo(int firstPageRowNumber, int pageRowCount, FilterDictionary filterData) => (CatalogRegulationsInfoData)CallMethod("GetRegulationsInfo", firstPageRowNumber, pageRowCount, filterData);

        /// <summary>
        /// Добавляет на сервер информацию о формах и сроках публикации информации в ЕИС
        /// </summary>
        /// <param name="info">Информация о формах и сроках публикации информации в ЕИС</param>
        public CatalogRegulationsInfo AddCatalogRegulationsInfo(CatalogRegulationsInfo info) => (CatalogRegulationsInfo)CallMethod("AddCatalogRegulationsInfo", info);
        /// <summary>
        /// Обновляет на сервере информацию о формах и сроках публикации информации в ЕИС
        /// </summary>
        public CatalogRegulationsInfo UpdateCatalogRegulationsInfo(CatalogRegulationsInfo info) => (CatalogRegulationsInfo)CallMethod("UpdateCatalogRegulationsInfo", info);


        /// <summary>
        /// Удаляет на сервере информацию о формах и сроках публикации информации в ЕИС.
        /// </summary>
        /// <param name="info">Информация о формах и сроках публикации информации в ЕИС</param>
        public void DeleteCatalogRegulationsInfo(CatalogRegulationsInfo info) => CallMethod("DeleteCatalogRegulationsInfo", info);

        #endregion
    

        #region 223 fz schemes

        #region SMP

        // Запрос списка положений о закупках для операции получения списка работать с положениями о закупках в режиме каталога
        public DataSet GetCatalogSMP(int firstPageRowNumber, int pageRowCount, FilterDictionary filterData) =>
            (DataSet)CallMethod("GetCatalogSMP", firstPageRowNumber, pageRowCount, filterData);

        // Операция сохранения изменений каталога положений о закупках
        public void SaveCatalogSMP(DataTable table) => CallMethod("SaveCatalogSMP", table);
        #endregion

        #region Пользовательский справочник для интерфейса

        /// <summary>
        /// Takes no arguments and returns the whole custom catalog as one array, with no paging.
        /// </summary>
        public CatalogCustomItem[] GetCatalogCustom() => (CatalogCustomItem[])CallMethod("GetCatalogCustom");

        /// <summary>
        /// Sends the full array in one call. Whether items left out are removed is decided on the
        /// server.
        /// </summary>
        public void SaveCatalogCustom(CatalogCustomItem[] items) => CallMethod("SaveCatalogCustom", items);

        #endregion

        #region JNVLP

        #region Операции с данными

        /// <summary>
        /// Запрос списка работы с нвлп в режиме каталога
        /// </summary>
        /// <param name="firstPageRowNumber">Номер первой строки страницы</param>
        /// <param name="pageRowCount">Количество строк на странице</param>
        /// <param name="filterData">Данные фильтра</param>
        public DataSet GetCatalogJNVLP(int firstPageRowNumber, int pageRowCount, FilterDictionary filterData) => (DataSet)CallMethod("GetCatalogJNVLP", firstPageRowNumber, pageRowCount, filterData);

        /// <summary>
        /// Операция сохранения изменений каталога нвлп,
        /// позволяющая создать или изменить записи в каталоге.
        /// </summary>
        public void SaveCatalogJNVLP(JNVLPItem[] items) => CallMethod("SaveCatalogJNVLP", items);

        /// <summary>
        /// Операция возвращает данные о регионах федерального округа для выбора
        /// также о коде округа, выбранного пользователем по умолчанию.
        /// </summary>
        public DataSet GetCatalogJNVLPAdditionalData() => (DataSet)CallMethod("GetCatalogJNVLPAdditionalData");

        #endregion
        #endregion

        #region RegionSubdomains

        /// <summary>
        /// Запрос каталога поддоменов регионов
        /// </summary>
        public DataTable GetCatalogRegionSubdomains() => (DataTable)CallMethod("GetCatalogRegionSubdomains");
        /// <summary>
        /// Изменение поддоменов регионов у администратора региона.
        /// </summary>
        /// <param name="changes">Измененные записи каталога</param>
        public DataTable SaveCatalogRegionSubdomains(DataTable changes) => (DataTable)CallMethod("SaveCatalogRegionSubdomains", changes);
        #endregion
        #endregion

        #region Order Documents

        /// <summary>
        /// agency is nullable, and null is sent as is to the server rather than replaced by a
        /// default.
        /// </summary>
        public DataSet GetOrderDocumentsAdditionalData(int? agency) => (DataSet)CallMethod("GetOrderDocumentsAdditionalData", agency);
        #endregion
    }
}
