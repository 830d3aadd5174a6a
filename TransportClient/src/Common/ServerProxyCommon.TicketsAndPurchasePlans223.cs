using System;
using System.Collections.Generic;
using System.Data;
using Velvotra.Messages;
using Velvotra.Messages.Certificates;
using Velvotra.Messages.Covers2022;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Bases;
using Velvotra.Messages.Entities.CompetitionDocuments;
using Velvotra.Messages.Entities.PurchasePlan223;
using Velvotra.Messages.Entities.UserTasks;
using Velvotra.Messages.Entities.Votings.Voting2022;
using Velvotra.Messages.Orders;
using Velvotra.Transport.Client;

namespace Velvotra.Common
{
    /// <summary>
    /// Сконфигурированное прокси-подключение к серверу приложений.
    /// </summary>
    public partial class ServerProxyCommon : ServerProxyTransport
    {
        #region /////  Интерфейс Velvotra.Transport.Common.CommonService /////                

        /// <summary>
        /// Синхронный вариант метода <see cref=" GetTicketAdditionalData"/>
        /// </summary>
        public DataSet GetTicketAdditionalData()
        { return (DataSet)CallMethod("GetTicketAdditionalData"); }

        /// <summary>
        /// Синхронный вариант метода <see cref=" GetTicketData"/>
        /// </summary>
        public TicketData GetTicketData(int? id)
        { return (TicketData)CallMethod("GetTicketData", id); }

        /// <summary>
        /// Синхронный вариант метода <see cref=" SaveTicketData"/>
        /// </summary>
        public int? SaveTicketData(TicketData data)
        { return (int?)CallMethod("SaveTicketData", data); }

        /// <summary>
        /// Синхронный вариант метода <see cref=" GetTicketDictionaries"/>
        /// </summary>
        public TicketDictionaries GetTicketDictionaries(int? id)
        { return (TicketDictionaries)CallMethod("GetTicketDictionaries", id); }

        /// <summary>
        /// Синхронный вариант метода <see cref=" GetEntityForTicket"/>
        /// </summary>
        public List<TicketEntity> GetEntityForTicket(int entityType, string reestrNumber, string selectedEntetyIds)
        { return (List<TicketEntity>)CallMethod("GetEntityForTicket", entityType, reestrNumber, selectedEntetyIds); }

        /// <summary>
        /// Синхронный вариант метода <see cref=" DownloadTicketDocument"/>
        /// </summary>
        public byte[] DownloadTicketDocument(string fileName)
        { return (byte[])CallMethod("DownloadTicketDocument", fileName); }

        /// <summary>
        /// Синхронный вариант метода <see cref=" SaveTicketMessage"/>
        /// </summary>
        public int? SaveTicketMessage(TicketMessage data)
        { return (int?)CallMethod("SaveTicketMessage", data); }

        /// <summary>
        /// Синхронный вариант метода <see cref=" ChangeTicketStatus"/>
        /// </summary>
        public List<ErrorMessage> ChangeTicketStatus(int ticketId, string status)
        { return (List<ErrorMessage>)CallMethod("ChangeTicketStatus", ticketId, status); }

        /// <summary>
        /// Синхронный вариант метода <see cref=" GetTicketCount"/>
        /// </summary>
        public int GetTicketCount()
        { return (int)CallMethod("GetTicketCount"); }

        /// <summary>
        /// Синхронный вариант метода <see cref=" GetTicketCategories"/>
        /// </summary>
        public List<TicketCategory> GetTicketCategories()
        { return (List<TicketCategory>)CallMethod("GetTicketCategories"); }

        /// <summary>
        /// Синхронный вариант метода <see cref=" SaveTicketCategory"/>
        /// </summary>
        public int? SaveTicketCategory(TicketCategory ticketCategory)
        { return (int?)CallMethod("SaveTicketCategory", ticketCategory); }

        /// <summary>
        /// Синхронный вариант метода <see cref=" CheckTicketCategoryBeforeDelete"/>
        /// </summary>        
        public string CheckTicketCategoryBeforeDelete(int categoryId)
        { return (string)CallMethod("CheckTicketCategoryBeforeDelete", categoryId); }

        #endregion

        #region /////  Интерфейс Velvotra.Transport.Common.PurchasePlanService /////

        /// <summary>
        /// Синхронный вариант метода <see cref=" GetCompetitionOrders"/>
        /// </summary>
        public CompetitionOrderData GetCompetitionOrders(int compId)
        { return (CompetitionOrderData)CallMethod("GetCompetitionOrders", compId); }

        /// <summary>
        /// Синхронный вариант метода <see cref=" DropCompetitionOrderRelation"/>
        /// </summary>
        public void DropCompetitionOrderRelation(int compId, int orderId)
        { CallMethod("DropCompetitionOrderRelation", compId, orderId); }

        /// <summary>
        /// Синхронный вариант метода <see cref=" GetSelfCertificateItems"/>
        /// </summary>
        public List<CertificateItem> GetSelfCertificateItems()
        { return (List<CertificateItem>)CallMethod("GetSelfCertificateItems"); }

        /// <summary>
        /// Синхронный вариант метода <see cref=" SaveElectFilterDictionary"/>
        /// </summary>
        public void SaveElectFilterDictionary(string name, string objectName, FilterDictionary filterDictionary)
        { CallMethod("SaveElectFilterDictionary", name, objectName, filterDictionary); }

        /// <summary>
        /// Синхронный вариант метода <see cref=" GetElectFilterDictionaries"/>
        /// </summary>
        public List<ElectFilterDictionary> GetElectFilterDictionaries(string objectName)
        { return (List<ElectFilterDictionary>)CallMethod("GetElectFilterDictionaries", objectName); }

        /// <summary>
        /// Синхронный вариант метода <see cref=" RemoveElectFilterDictionary"/>
        /// </summary>
        public void RemoveElectFilterDictionary(int id)
        { CallMethod("RemoveElectFilterDictionary", id); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetPositionDirectories"/>
        /// </summary>
        public PositionDirectories GetPositionDirectories(int dictionaryType)
        { return (PositionDirectories)CallMethod("GetPositionDirectories", dictionaryType); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetOrderPriceSubstantiation"/>
        /// </summary>
        public PriceSubstantiation GetOrderPriceSubstantiation(int orderId)
        { return (PriceSubstantiation)CallMethod("GetOrderPriceSubstantiation", orderId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetNomenclatureAdditionalData"/>
        /// </summary>
        public DataSet GetNomenclatureAdditionalData(int? authorizedAgency)
        { return (DataSet)CallMethod("GetNomenclatureAdditionalData", authorizedAgency); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetSubstantiationDictionary"/>
        /// </summary>
        public SubstantiationDictionaries GetSubstantiationDictionary(int orderId)
        { return (SubstantiationDictionaries)CallMethod("GetSubstantiationDictionary", orderId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetNomenclaturePosList"/>
        /// </summary>
        public DataSet GetNomenclaturePosList(FilterDictionary filterDictionary, int? authorizedId, int startRowNumber,
            int selectRowCount)
        {
            // The method name is passed as a string, and the arguments are passed by position.
            // Both must match the server operation exactly: renaming this method or reordering its
            // parameters does not update the call. The compiler cannot catch a mismatch, which
            // only shows up at run time. The paging values startRowNumber and selectRowCount are
            // forwarded unchanged, with no range check on this side, so any bounds or empty-page
            // handling comes from the server. A null authorizedId is boxed as a null reference and
            // still takes its slot, which keeps the later arguments in place. The result is cast
            // straight to DataSet. A null reply comes back as null rather than an empty set, so
            // callers must check before reading its tables. A reply of any other type throws
            // InvalidCastException here, not at the caller.
            return (DataSet)CallMethod("GetNomenclaturePosList", filterDictionary, authorizedId, startRowNumber,
                selectRowCount);
        }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetNomenclaturePositions"/>
        /// </summary>        
        public List<Position> GetNomenclaturePositions(List<int> ids)
        { return (List<Position>)CallMethod("GetNomenclaturePositions", ids); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetNomenclaturePosition"/>
        /// </summary>
        public Position GetNomenclaturePosition(int? id)
        { return (Position)CallMethod("GetNomenclaturePosition", id); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SaveNomenclaturePositionData"/>
        /// </summary>
        public int? SaveNomenclaturePositionData(Position position)
        { return (int?)CallMethod("SaveNomenclaturePositionData", position); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CheckNomenclaturePosition"/>
        /// </summary>
        public List<ErrorMessage> CheckNomenclaturePosition(int id, string newStatus, bool changeStatus)
        { return (List<ErrorMessage>)CallMethod("CheckNomenclaturePosition", id, newStatus, changeStatus); }

        /// <summary>
        /// <see cref="ChangeNomenclaturePositionStatus(int, string)"/>
        /// </summary>
        public bool? ChangeNomenclaturePositionStatus(int id, string newStatusId)
        { return (bool?)CallMethod("ChangeNomenclaturePositionStatus", id, newStatusId); }

        /// <summary>
        /// <see cref="ChangeNomenclaturePositionStatus(List{int}, string)"/>
        /// </summary>
        public bool? ChangeNomenclaturePositionStatus(List<int> ids, string newStatus)
        { return (bool?)CallMethod("ChangeNomenclaturePositionStatus", ids, newStatus); }

        /// <summary>
        /// <see cref="CopyNomenclaturePosition(int)"/>
        /// </summary>
        public int? CopyNomenclaturePosition(int posId)
        { return (int?)CallMethod("CopyNomenclaturePosition", posId); }

        /// <summary>
        /// <see cref="CreateTemplatePosFromNomenclaturePos(List{int})"/>
        /// </summary>
        public List<Position> CreateTemplatePosFromNomenclaturePos(List<int> posesIds)
        { return (List<Position>)CallMethod("CreateTemplatePosFromNomenclaturePos", posesIds); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetFullOrderDictionaries"/>
        /// </summary>
        public FullOrderDictionaries GetFullOrderDictionaries(int? planPosId = null, int? orderId = null)
        { return (FullOrderDictionaries)CallMethod("GetFullOrderDictionaries", planPosId, orderId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetFullOrderStartData"/>
        /// </summary>
        public FullOrderData GetFullOrderStartData(int? planPosId = null)
        { return (FullOrderData)CallMethod("GetFullOrderStartData", planPosId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetFullOrderData"/>
        /// </summary>
        public FullOrderData GetFullOrderData(int orderId)
        { return (FullOrderData)CallMethod("GetFullOrderData", orderId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SaveFullOrderData"/>
        /// </summary>
        public int? SaveFullOrderData(FullOrderData orderData)
        { return (int?)CallMethod("SaveFullOrderData", orderData); }

        /// <summary>
        /// Синхронный вариант метода <see cref="IntermediateSaveFullOrderData"/>
        /// </summary>
        public FullOrderData IntermediateSaveFullOrderData(FullOrderData orderData)
        { return (FullOrderData)CallMethod("IntermediateSaveFullOrderData", orderData); }

        /// <summary>
        /// Синхронный вариант метода <see cref="ClearFullOrderTempData"/>
        /// </summary>
        public void ClearFullOrderTempData(int tmpOrderId)
        { CallMethod("ClearFullOrderTempData", tmpOrderId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetAdditionalPositionData"/>
        /// </summary>
        public Position GetAdditionalPositionData(Position position)
        { return (Position)CallMethod("GetAdditionalPositionData", position); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetHeadTemplateDocumentAttribs"/>
        /// </summary>
        public List<DocumentAttrib> GetHeadTemplateDocumentAttribs(int templateId)
        { return (List<DocumentAttrib>)CallMethod("GetHeadTemplateDocumentAttribs", templateId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CheckCompetitionBeforeUsersQueriesOpenning"/>
        /// </summary>
        public string CheckCompetitionBeforeUsersQueriesOpenning(int competitionId)
        { return (string)CallMethod("CheckCompetitionBeforeUsersQueriesOpenning", competitionId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetOrderRemarksTypesList"/>
        /// </summary>
        public List<OrderRemarksType> GetOrderRemarksTypesList()
        { return (List<OrderRemarksType>)CallMethod("GetOrderRemarksTypesList"); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetOrderRemarksTypesDirectories"/>
        /// </summary>
        public OrderRemarksTypeDirectories GetOrderRemarksTypesDirectories()
        { return (OrderRemarksTypeDirectories)CallMethod("GetOrderRemarksTypesDirectories"); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SaveOrderRemarksTypesList"/>
        /// </summary>
        public List<OrderRemarksType> SaveOrderRemarksTypesList(List<OrderRemarksType> orderRemarksTypes)
        { return (List<OrderRemarksType>)CallMethod("SaveOrderRemarksTypesList", orderRemarksTypes); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetOrderRemarksDirectories"/>
        /// </summary>
        public OrderRemarksDirectories GetOrderRemarksDirectories(int? orderId)
        { return (OrderRemarksDirectories)CallMethod("GetOrderRemarksDirectories", orderId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SaveOftenUsedOrderRemarkList"/>
        /// </summary>
        public List<OftenUsedOrderRemark> SaveOftenUsedOrderRemarkList(List<OftenUsedOrderRemark> oftenUsedOrderRemarks)
        { return (List<OftenUsedOrderRemark>)CallMethod("SaveOftenUsedOrderRemarkList", oftenUsedOrderRemarks); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetOftenUsedOrderRemarkList"/>
        /// </summary>
        public List<OftenUsedOrderRemark> GetOftenUsedOrderRemarkList()
        { return (List<OftenUsedOrderRemark>)CallMethod("GetOftenUsedOrderRemarkList"); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CheckOrderBeforeCompetitionCreation"/>
        /// </summary>
        public List<ErrorMessage> CheckOrderBeforeCompetitionCreation(int[] orderIds, int? parentID = null)
        { return (List<ErrorMessage>)CallMethod("CheckOrderBeforeCompetitionCreation", orderIds, parentID); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetNotificationsAdditionalData"/>
        /// </summary>
        public DataSet GetNotificationsAdditionalData()
        { return (DataSet)CallMethod("GetNotificationsAdditionalData"); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetRegistryNotifications"/>
        /// </summary>
        public DataSet GetRegistryNotifications(FilterDictionary filterDictionary, int startRowNumber,
            int selectRowCount)
        { return (DataSet)CallMethod("GetRegistryNotifications", filterDictionary, startRowNumber, selectRowCount); }

        /// <summary>
        /// Синхронный вариант метода <see cref="ChangeRegistryNotificationReadField"/>
        /// </summary>
        public void ChangeRegistryNotificationReadField(int notificationId)
        { CallMethod("ChangeRegistryNotificationReadField", notificationId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetRegistryNotificationsCount"/>
        /// </summary>
        public NotificationReestrInfo GetRegistryNotificationsCount()
        { return (NotificationReestrInfo)CallMethod("GetRegistryNotificationsCount"); }

        /// <summary>
        /// Синхронный вариант метода <see cref="Notify"/>
        /// </summary>
        public void Notify(int type, int sourceId)
        { CallMethod("Notify", type, sourceId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetUserTaskTypes"/>
        /// </summary>
        public List<UserTaskType> GetUserTaskTypes()
        { return (List<UserTaskType>)CallMethod("GetUserTaskTypes"); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SaveUserTaskTypes"/>
        /// </summary>
        public List<UserTaskType> SaveUserTaskTypes(List<UserTaskType> userTaskTypes)
        { return (List<UserTaskType>)CallMethod("SaveUserTaskTypes", userTaskTypes); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetRegistryUserTaskCount"/>
        /// </summary>
        public int GetRegistryUserTaskCount()
        { return (int)CallMethod("GetRegistryUserTaskCount"); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetRegistryUserTask"/>
        /// </summary>
        public List<UserTask> GetRegistryUserTask()
        { return (List<UserTask>)CallMethod("GetRegistryUserTask"); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetUserTaskRegistryAdditionalData"/>
        /// </summary>
        public UserTaskRegistryAdditionalData GetUserTaskRegistryAdditionalData()
        { return (UserTaskRegistryAdditionalData)CallMethod("GetUserTaskRegistryAdditionalData"); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetOrderAllowEdit"/>
        /// </summary>
        public bool GetOrderAllowEdit(int orderId)
        { return (bool)CallMethod("GetOrderAllowEdit", orderId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetCandidateCoversData2022"/>
        /// </summary>
        public CandidateCoversData2022 GetCandidateCoversData2022(int competitionId)
        { return (CandidateCoversData2022)CallMethod("GetCandidateCoversData2022", competitionId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetCandidateCoverDirectories"/>
        /// </summary>
        public CandidateCoverDirectories GetCandidateCoverDirectories(int competitionId)
        { return (CandidateCoverDirectories)CallMethod("GetCandidateCoverDirectories", competitionId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SaveCandidateCoversData2022"/>
        /// </summary>
        public List<ErrorMessage> SaveCandidateCoversData2022(CandidateCoversData2022 coversData)
        { return (List<ErrorMessage>)CallMethod("SaveCandidateCoversData2022", coversData); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetVotingData2022"/>
        /// </summary>
        public VotingData2022 GetVotingData2022(int competitionId, int sessionTypeId)
        { return (VotingData2022)CallMethod("GetVotingData2022", competitionId, sessionTypeId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetVotingDirectories"/>
        /// </summary>
        public VotingDirectories GetVotingDirectories(int competitionId, int sessionTypeId)
        { return (VotingDirectories)CallMethod("GetVotingDirectories", competitionId, sessionTypeId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SaveVotingData2022"/>
        /// </summary>
        public VotingData2022 SaveVotingData2022(VotingData2022 coversData)
        { return (VotingData2022)CallMethod("SaveVotingData2022", coversData); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CalculateOfferCriteriaData2022"/>
        /// </summary>
        public void CalculateOfferCriteriaData2022(int competitionId, int sessionTypeId)
        { CallMethod("CalculateOfferCriteriaData2022", competitionId, sessionTypeId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetCompetitionDocTypesDirectory"/>
        /// </summary>
        public DataTable GetCompetitionDocTypesDirectory()
        { return (DataTable)CallMethod("GetCompetitionDocTypesDirectory"); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetCompDocTypeDictionary"/>
        /// </summary>
        public CompetitionDocTypeDictionaryData GetCompDocTypeDictionary()
        { return (CompetitionDocTypeDictionaryData)CallMethod("GetCompDocTypeDictionary"); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CheckDocTypeDependencies"/>
        /// </summary>
        public bool CheckDocTypeDependencies(int id)
        { return (bool)CallMethod("CheckDocTypeDependencies", id); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetDoumentTypesData"/>
        /// </summary>
        public DataSet GetDoumentTypesData()
        { return (DataSet)CallMethod("GetDoumentTypesData"); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SaveDocumentTypes"/>
        /// </summary>
        public void SaveDocumentTypes(List<CompetitionDocType> docTypes)
        { CallMethod("SaveDocumentTypes", docTypes); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CheckAllowCreateOrderNotFromMaster"/>
        /// </summary>
        public List<ErrorMessage> CheckAllowCreateOrderNotFromMaster(List<int> plansIds)
        { return (List<ErrorMessage>)CallMethod("CheckAllowCreateOrderNotFromMaster", plansIds); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetStandardContracts"/>
        /// </summary>
        public List<StandardContract> GetStandardContracts()
        { return (List<StandardContract>)CallMethod("GetStandardContracts"); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SaveOrderExtraCheckRequests"/>
        /// </summary>
        public void SaveOrderExtraCheckRequests(List<OrderExtraCheckRequest> orderExtraCheckRequests)
        { CallMethod("SaveOrderExtraCheckRequests", orderExtraCheckRequests); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetFilterApplyType"/>
        /// </summary>
        public List<FilterApplyType> GetFilterApplyType()
        { return (List<FilterApplyType>)CallMethod("GetFilterApplyType"); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetAllTradePlatforms"/>
        /// </summary>
        public List<TradePlatform> GetAllTradePlatforms()
        { return (List<TradePlatform>)CallMethod("GetAllTradePlatforms"); }

        /// <summary>
        /// Синхронный вариант метода <see cref="MakeCompetitionFromOrder223"/>
        /// </summary>
        public void MakeCompetitionFromOrder223(int[] orderId, bool forJoint = false)
        { CallMethod("MakeCompetitionFromOrder223", orderId, forJoint); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetPurchasePlan223ByCustomer"/>
        /// </summary>
        public PurchasePlan223Data[] GetPurchasePlan223ByCustomer(int? customerId)
        { return (PurchasePlan223Data[])CallMethod("GetPurchasePlan223ByCustomer", customerId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetRegistersAdditionalData"/>
        /// </summary>
        public DataSet GetRegistersAdditionalData()
        { return (DataSet)CallMethod("GetRegistersAdditionalData"); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetRegistersMainData"/>
        /// </summary>
        public DataTable GetRegistersMainData()
        { return (DataTable)CallMethod("GetRegistersMainData"); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SaveChangesUITableTypes"/>
        /// </summary>
        public void SaveChangesUITableTypes(DataTable changes)
        { CallMethod("SaveChangesUITableTypes", changes); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SaveChangesUserRoles"/>
        /// </summary>
        public void SaveChangesUserRoles(DataTable changes)
        { CallMethod("SaveChangesUserRoles", changes); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SaveChangesResourcesKeys"/>
        /// </summary>
        public void SaveChangesResourcesKeys(DataTable changes)
        { CallMethod("SaveChangesResourcesKeys", changes); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SaveChangesCellTemplates"/>
        /// </summary>
        public void SaveChangesCellTemplates(DataTable changes)
        { CallMethod("SaveChangesCellTemplates", changes); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SaveChangesUITableSettingsCatalogs"/>
        /// </summary>
        public void SaveChangesUITableSettingsCatalogs(DataTable changes)
        { CallMethod("SaveChangesUITableSettingsCatalogs", changes); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SaveChangesUIFilterControlTypes"/>
        /// </summary>
        public void SaveChangesUIFilterControlTypes(DataTable changes)
        { CallMethod("SaveChangesUIFilterControlTypes", changes); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SaveRegistersAdditionalDataChanges"/>
        /// </summary>
        public void SaveRegistersAdditionalDataChanges(DataSet changes)
        { CallMethod("SaveRegistersAdditionalDataChanges", changes); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SaveRegistersDataTableChanges"/>
        /// </summary>
        public void SaveRegistersDataTableChanges(DataTable changes)
        { CallMethod("SaveRegistersDataTableChanges", changes); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CopyOrderPosToComp223"/>
        /// </summary>
        public void CopyOrderPosToComp223(int[] orderPosId, int lotId, bool copyHeadInProp)
        { CallMethod("CopyOrderPosToComp223", orderPosId, lotId, copyHeadInProp); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CreateCompFromOrder223"/>
        /// </summary>
        public void CreateCompFromOrder223(int[] orderId, int compId, int typeCreate, decimal percentLot, int lotId)
        { CallMethod("CreateCompFromOrder223", orderId, compId, typeCreate, percentLot, lotId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CopyAllOrderPosesToLot223"/>
        /// </summary>
        public void CopyAllOrderPosesToLot223(int[] orders, int lotId)
        { CallMethod("CopyAllOrderPosesToLot223", orders, lotId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CopyOrderLotToComp223"/>
        /// </summary>
        public void CopyOrderLotToComp223(int[] lots, int compId, int copyType)
        { CallMethod("CopyOrderLotToComp223", lots, compId, copyType); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CreateCompetition223"/>
        /// </summary>
        public DataTable CreateCompetition223(DataTable dt)
        { return (DataTable)CallMethod("CreateCompetition223", dt); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetPurchasePlan223AdditionalData"/>
        /// </summary>
        public DataSet GetPurchasePlan223AdditionalData(int? authorizedId)
        { return (DataSet)CallMethod("GetPurchasePlan223AdditionalData", authorizedId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetPurchasePlan223ReestrData"/>
        /// </summary>
        public DataSet GetPurchasePlan223ReestrData(FilterDictionary filterDictionary, int? authorizedId,
            int startRowNumber, int selectRowCount)
        {
            // As with the nomenclature list, the operation name and the argument order must match
            // the server signature exactly. A null authorizedId still fills its position, so
            // filterDictionary, startRowNumber and selectRowCount stay where the server expects
            // them. The paging numbers are not validated here. For example, a start of 0 and a
            // count of 50 are sent exactly as given, and what a zero or negative count returns is
            // up to the server. The DataSet cast passes a null reply through unchanged and throws
            // InvalidCastException on any other type.
            return (DataSet)CallMethod("GetPurchasePlan223ReestrData", filterDictionary, authorizedId, startRowNumber,
                selectRowCount);
        }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetPurchasePlan223Data"/>
        /// </summary>
        public PurchasePlan223Data GetPurchasePlan223Data(int? id, DateTime? plannedDate, int? custId)
        { return (PurchasePlan223Data)CallMethod("GetPurchasePlan223Data", id, plannedDate, custId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetPurchasePlan223Directories"/>
        /// </summary>
        public PurchasePlan223Directories GetPurchasePlan223Directories()
        { return (PurchasePlan223Directories)CallMethod("GetPurchasePlan223Directories"); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CheckPurchasePlan223DataBeforeSave"/>
        /// </summary>
        public ErrorMessage[] CheckPurchasePlan223DataBeforeSave(PurchasePlan223Data data)
        { return (ErrorMessage[])CallMethod("CheckPurchasePlan223DataBeforeSave", data); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SavePurchasePlan223Data"/>
        /// </summary>
        public int? SavePurchasePlan223Data(PurchasePlan223Data data)
        { return (int?)CallMethod("SavePurchasePlan223Data", data); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CheckPurchasePlan223"/>
        /// </summary>
        public List<ErrorMessage> CheckPurchasePlan223(int id, string newStatus, bool changeStatus)
        { return (List<ErrorMessage>)CallMethod("CheckPurchasePlan223", id, newStatus, changeStatus); }

        /// <summary>
        /// Синхронный вариант метода <see cref="ChangePurchasePlan223Status"/>
        /// </summary>
        public bool ChangePurchasePlan223Status(int[] ids, string status, string newStatus)
        { return (bool)CallMethod("ChangePurchasePlan223Status", ids, status, newStatus); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CheckPurchasePlan223BeforeSend"/>
        /// </summary>
        public List<ErrorMessage> CheckPurchasePlan223BeforeSend(int id)
        { return (List<ErrorMessage>)CallMethod("CheckPurchasePlan223BeforeSend", id); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SetReadyPurchasePlan223ToOOS"/>
        /// </summary>
        public string SetReadyPurchasePlan223ToOOS(int id)
        { return (string)CallMethod("SetReadyPurchasePlan223ToOOS", id); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CheckPurchasePlan223BeforeSendToETP"/>
        /// </summary>
        public List<ErrorMessage> CheckPurchasePlan223BeforeSendToETP(int id)
        { return (List<ErrorMessage>)CallMethod("CheckPurchasePlan223BeforeSendToETP", id); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SetReadyPurchasePlan223ToETP"/>
        /// </summary>
        public string SetReadyPurchasePlan223ToETP(int id)
        { return (string)CallMethod("SetReadyPurchasePlan223ToETP", id); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetPurchasePlan223RowData"/>
        /// </summary>
        public PurchasePlan223RowData GetPurchasePlan223RowData(int id, int? custId)
        { return (PurchasePlan223RowData)CallMethod("GetPurchasePlan223RowData", id, custId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetPurchasePlan223RowPos"/>
        /// </summary>
        public List<PurchasePlan223Position> GetPurchasePlan223RowPos(int? id)
        { return (List<PurchasePlan223Position>)CallMethod("GetPurchasePlan223RowPos", id); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetPurchasePlan223RowDirectories"/>
        /// </summary>
        public PurchasePlan223RowDirectories GetPurchasePlan223RowDirectories(int id, int? custId)
        { return (PurchasePlan223RowDirectories)CallMethod("GetPurchasePlan223RowDirectories", id, custId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SavePurchasePlan223RowData"/>
        /// </summary>
        public int? SavePurchasePlan223RowData(PurchasePlan223RowData data)
        { return (int?)CallMethod("SavePurchasePlan223RowData", data); }

        /// <summary>
        /// Синхронный вариант метода <see cref="ChangePurchasePlan223RowStatus"/>
        /// </summary>
        public bool ChangePurchasePlan223RowStatus(Dictionary<int, string> ids, string curStatus, string newStatus)
        { return (bool)CallMethod("ChangePurchasePlan223RowStatus", ids, curStatus, newStatus); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CheckPurchasePlan223Row"/>
        /// </summary>
        public List<ErrorMessage> CheckPurchasePlan223Row(int id, string status, bool changeStatus)
        { return (List<ErrorMessage>)CallMethod("CheckPurchasePlan223Row", id, status, changeStatus); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CopyPurchasePlan223Row"/>
        /// </summary>
        public int? CopyPurchasePlan223Row(int posId, bool change)
        { return (int?)CallMethod("CopyPurchasePlan223Row", posId, change); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CheckPurchasePlan223RowBeforeChange"/>
        /// </summary>
        public ErrorMessage CheckPurchasePlan223RowBeforeChange(int posId)
        { return (ErrorMessage)CallMethod("CheckPurchasePlan223RowBeforeChange", posId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="DeletePurchasePlan223Row"/>
        /// </summary>
        public string DeletePurchasePlan223Row(int[] ids)
        { return (string)CallMethod("DeletePurchasePlan223Row", ids); }

        /// <summary>
        /// Синхронный вариант метода <see cref="RestoreOrDeleteLastPurcasePlan223RowChange"/>
        /// </summary>
        public string RestoreOrDeleteLastPurcasePlan223RowChange(int rootId, bool restore)
        { return (string)CallMethod("RestoreOrDeleteLastPurcasePlan223RowChange", rootId, restore); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetPurcasePlan223RowChanges"/>
        /// </summary>
        public List<PurchasePlan223RowData> GetPurcasePlan223RowChanges(int rootId)
        { return (List<PurchasePlan223RowData>)CallMethod("GetPurcasePlan223RowChanges", rootId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetPurchasePlan223RowSignsList"/>
        /// </summary>
        public SignDataClass[] GetPurchasePlan223RowSignsList(int id)
        { return (SignDataClass[])CallMethod("GetPurchasePlan223RowSignsList", id); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetSignedPurchasePlan223RowData"/>
        /// </summary>
        public byte[] GetSignedPurchasePlan223RowData(int signId)
        { return (byte[])CallMethod("GetSignedPurchasePlan223RowData", signId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CheckPurchasePlan223RowSignatureValidation"/>
        /// </summary>
        public bool CheckPurchasePlan223RowSignatureValidation(int signId)
        { return (bool)CallMethod("CheckPurchasePlan223RowSignatureValidation", signId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="DeletePurchasePlan223RowSign"/>
        /// </summary>
        public int? DeletePurchasePlan223RowSign(int id, string comment)
        { return (int?)CallMethod("DeletePurchasePlan223RowSign", id, comment); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CheckIfUserCanSignPurchasePlan223Row"/>
        /// </summary>
        public List<ErrorMessage> CheckIfUserCanSignPurchasePlan223Row(int id, byte[] certData)
        { return (List<ErrorMessage>)CallMethod("CheckIfUserCanSignPurchasePlan223Row", id, certData); }

        /// <summary>
        /// Синхронный вариант метода <see cref="AddPurchasePlan223RowSign"/>
        /// </summary>
        public bool AddPurchasePlan223RowSign(int id, byte[] certData, byte[] data, byte[] sign)
        { return (bool)CallMethod("AddPurchasePlan223RowSign", id, certData, data, sign); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetPurchasePlan223DocSignsList"/>
        /// </summary>
        public SignDataClass[] GetPurchasePlan223DocSignsList(int id)
        { return (SignDataClass[])CallMethod("GetPurchasePlan223DocSignsList", id); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetSignedPurchasePlan223DocData"/>
        /// </summary>
        public byte[] GetSignedPurchasePlan223DocData(int signId)
        { return (byte[])CallMethod("GetSignedPurchasePlan223DocData", signId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="CheckPurchasePlan223DocSignatureValidation"/>
        /// </summary>
        public bool CheckPurchasePlan223DocSignatureValidation(int signId)
        { return (bool)CallMethod("CheckPurchasePlan223DocSignatureValidation", signId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetPlan223Documents"/>
        /// </summary>
        public Plan223Document[] GetPlan223Documents(int id)
        { return (Plan223Document[])CallMethod("GetPlan223Documents", id); }

        /// <summary>
        /// Синхронный вариант метода <see cref="DeletePlan223Document"/>
        /// </summary>
        public void DeletePlan223Document(Plan223Document document)
        { CallMethod("DeletePlan223Document", document); }

        /// <summary>
        /// Синхронный вариант метода <see cref="SavePlan223Document"/>
        /// </summary>
        public Plan223Document SavePlan223Document(Plan223Document document)
        { return (Plan223Document)CallMethod("SavePlan223Document", document); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetPlan223DocumentFileInfo"/>
        /// </summary>
        public DownloadFileInfo GetPlan223DocumentFileInfo(int id)
        { return (DownloadFileInfo)CallMethod("GetPlan223DocumentFileInfo", id); }

        /// <summary>
        /// Синхронный вариант метода <see cref="GetPlan223DocumentFilePart"/>
        /// </summary>
        public byte[] GetPlan223DocumentFilePart(int id, int partNumber)
        { return (byte[])CallMethod("GetPlan223DocumentFilePart", id, partNumber); }

        /// <summary>
        /// Синхронный вариант метода <see cref="PurchasePlan223RowDocumentFetch"/>
        /// </summary>
        public AttachedDocument[] PurchasePlan223RowDocumentFetch(int rowId)
        { return (AttachedDocument[])CallMethod("PurchasePlan223RowDocumentFetch", rowId); }

        /// <summary>
        /// Синхронный вариант метода <see cref="PurchasePlan223DocumentSave"/>
        /// </summary>
        public ErrorMessage[] PurchasePlan223DocumentSave(AttachedDocument[] attachedDocuments)
        { return (ErrorMessage[])CallMethod("PurchasePlan223DocumentSave", attachedDocuments); }

        #endregion
    }
}
