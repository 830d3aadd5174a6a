using System;
using System.Collections.Generic;

using Velvotra.Messages;
using Velvotra.Messages.Entities.Plan;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Integration1с;
using Velvotra.Messages.Orders;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        // Сохранение соответствия идентификатора и guid документа договор.
        public void Add1cDogovorRegistrationCorrelation(string guid, int id) => CallMethod("Add1cDogovorRegistrationCorrelation", guid, id);

        // получение списка организаций пользователя
        public int[] GetUserOrganisation1c() => (int[])CallMethod("GetUserOrganisation1c");

        // получение заказчика по инн и кпп
        public int GetOrganisationIdEqualsInnKpp(Customer cust) => (int)CallMethod("GetOrganisationIdEqualsInnKpp", cust);

        // проверка, является ли организация полномочной
        public bool IsAuthorizedAgency() => (bool)CallMethod("IsAuthorizedAgency");

        // Сохранение данных договора из 1с
        public SaveDogovorMessage SaveDogovorData1c(DogovorData data, Dogovor dogovor) =>
            (SaveDogovorMessage)CallMethod("SaveDogovorData", data, dogovor, "DogovorUpdate1cIntegration");

        // выдача позиции плана для создания договора
        public int GetPlanPosForDogovor1c(DogovorData data, Dogovor dogovor) => (int)CallMethod("GetPlanPosForDogovor1c", data, dogovor);

        // Получение идентификатора узла ОКПД2
        public int GetOkpdNodeId1c(string Code) => (int)CallMethod("GetOkpdNodeId1c", Code);

        // Операции с контрактами

        // Получение списка измененных контрактов для организации
        public int[] ContractsAddOrEditAfterDateOnAgency(DateTime time, DateTime end) => (int[])CallMethod("ContractsAddOrEditAfterDateOnAgency", time, end);

        // Получение списка измененных контрактов для заказчика
        public int[] ContractsAddOrEditAfterDateOnCustomer(DateTime time, DateTime end, int cust) => (int[])CallMethod("ContractsAddOrEditAfterDateOnCustomer", time, end, cust);

        // Получение договора (контракта) для интеграции с 1С
        public Contract Get1cContract(int id) => (Contract)CallMethod("Get1cContract", id);

        // Получение позиции договора для интеграции с 1С
        public ContractPos[] GetContractPosition1c(int dogId) => (ContractPos[])CallMethod("GetContractPosition1c", dogId);

        // Получение квалификатора договора для интеграции с 1С
        public ContractQualifier GetContractQualifier1c(int dogId) => (ContractQualifier)CallMethod("GetContractQualifier1c", dogId);

        // Получение идентификатора контракта по идентификатору документа
        public int GetContractIdByGuid(string guid) => (int)CallMethod("GetContractIdByGuid", guid);

        // Признак существования контракта с идентификатором документа
        public bool HasGuidContract(string guid) => (bool)CallMethod("HasGuidContract", guid);

        // Регистрация связи идентификатора контракта и идентификатора документа
        public void AddContractCorrelation(string guid, int id) => CallMethod("AddContractCorrelation", guid, id);

        // Получение идентификатора документа по идентификатору договора (контракта)
        public string Get1cContractGuid(int id) => (string)CallMethod("Get1cContractGuid", id);

        // Получение идентификатора позиции контракта по идентификатору документа
        public int GetContractPosIdByGuid(string guid) => (int)CallMethod("GetContractPosIdByGuid", guid);

        // Регистрация связи идентификатора позиции контракта и идентификатора документа
        public void AddContractPosCorrelation(string guid, int id) => CallMethod("AddContractPosCorrelation", guid, id);

        // Получение идентификатора документа по идентификатору позиции контракта
        public string Get1cContractPosGuid(int id) => (string)CallMethod("Get1cContractPosGuid", id);

        // Получение идентификатора квалификатора контракта по идентификатору документа
        public int GetContractQualifierIdByGuid(string guid) => (int)CallMethod("GetContractQualifierIdByGuid", guid);

        // Регистрация связи идентификатора квалификатора контракта и идентификатора документа
        public void AddContractQualifierCorrelation(string guid, int id) => CallMethod("AddContractQualifierCorrelation", guid, id);

        // Получение идентификатора документа по идентификатору квалификатора контракта 
        public string Get1cContractQualifierGuid(int id) => (string)CallMethod("Get1cContractQualifierGuid", id);

        // Сохраниние позиции контракта разгруженной из 1с
        public int SaveContractPos1c(string guid, ContractPos pos) => (int)CallMethod("SaveContractPos1c", guid, pos);

        // Сохраниние квалификатора контракта разгруженного из 1с
        public int SaveContractQualifier1c(string guid, ContractQualifier qualifier) => (int)CallMethod("SaveContractQualifier1c", guid, qualifier);

        // Операции с документами учета исполнения контракта и закрытия контракта

        // Получение идентификатора закупки по номеру извещения
        public int GetCompIdByNumIzv1c(string numIzv) => (int)CallMethod("GetCompIdByNumIzv1c", numIzv);

        // Получение идентификатора лота по идентификатору закупки
        public int GetLotIdByCompId1c(int compId) => (int)CallMethod("GetLotIdByCompId1c", compId);

        // Получение идентификатора договора (контракта) по номеру из реестра контрактов
        public int Get1cContractsIdByReestrNumber(string number) => (int)CallMethod("Get1cContractsIdByReestrNumber", number);

        // Получить идентификатор 1С проведения договора по номеру
        public int Get1cContractsIdByContractNumber(string number) => (int)CallMethod("Get1cContractsIdByContractNumber", number);

        // Получение идентификатора договора (контракта) по номеру извещения
        public int Get1cContractsIdByNumIzv(string number) => (int)CallMethod("Get1cContractsIdByNumIzv", number);

        // Получение идентификатора документа учета исполнения контракта и закрытия контракта по идентификатору документа
        public int GetContractsExecutionAndCloseIdByGuid(string guid) => (int)CallMethod("GetContractsExecutionAndCloseIdByGuid", guid);

        // Регистрация связи дентификатора документа учета исполнения контракта и закрытия контракта и идентификатора документа
        public void AddContractsExecutionAndCloseCorrelation(string guid, int id) => CallMethod("AddContractsExecutionAndCloseCorrelation", guid, id);

        // Получение идентификатора документа по идентификатору документа учета исполнения контракта и закрытия контракта
        public string Get1cContractsExecutionAndCloseGuid(int id) => (string)CallMethod("Get1cContractsExecutionAndCloseGuid", id);

        // Сохранение документа учета исполнения контракта разгруженного из 1с
        public void SaveContractsExecution1c(string guid, ContractsExecution execution) => CallMethod("SaveContractsExecution1c", guid, execution);

        // Сохранение документa закрытия контракта разгруженного из 1с
        public void SaveContractsClose1c(ContractsClose close) => CallMethod("SaveContractsClose1c", close);

        // Получение идентификатора документа по идентификатору документа учета исполнения контракта
        public string Get1cContractsExecutionGuid(int id) => (string)CallMethod("Get1cContractsExecutionGuid", id);

        // Регистрация связи дентификатора документа учета исполнения контракта и идентификатора документа
        public void AddContractsExecutionCorrelation(string guid, int id) => CallMethod("AddContractsExecutionCorrelation", guid, id);

        // Операции с реестрами контрактов

        // Получить идентификатор 1С импорта реестра контрактов по идентификатору документа
        public int GetContractsReestrIdByGuid(string guid) => (int)CallMethod("GetContractsReestrIdByGuid", guid);

        // Регистрация связи идентификатора реестра контрактов и идентификатора документа
        public void AddContractsReestrCorrelation(string guid, int id) => CallMethod("AddContractsReestrCorrelation", guid, id);

        // Получить идентификатор документа по идентификатору 1С импорта реестра контрактов
        public string Get1cContractsReestrGuid(int id) => (string)CallMethod("Get1cContractsReestrGuid", id);


        //ПЛАНЫ

        // Получение идентификатора позиции плана по guid-у документа
        public int GetPlanPosIdByGuid1c(string guid) => (int)CallMethod("GetPlanPosIdByGuid1c", guid);

        // Получение guid-а документа по идентификатору позиции плана
        public string Get1cPlanPosGuidById(int id) => (string)CallMethod("Get1cPlanPosGuidById", id);

        // Сохранение позиции плана
        public int InsertPlanPos1c(string guid, PlanPos1c plan) => (int)CallMethod("InsertPlanPos1c", guid, plan);

        // Сохранение данных о позиции плана
        public void SavePlanPosData1c(PlanPos1c planPos, 
            Dictionary<string,PlanningPosition1c> posDic,
            Dictionary<string, PlanQualifier1c> qualifierDic,
            Dictionary<string, PlanPreferenceCrossLink1c> prefDic) => 
                CallMethod("SavePlanPosData1c", planPos, posDic, qualifierDic, prefDic);

        /// <summary>
        /// The remote operation name is "PlanPosInfo1c", not the name of this method. Calls are
        /// matched on the server by this string, so renaming the method must leave the string as it
        /// is. The result is cast directly, so a null reply comes back as null.
        /// </summary>
        public PlanPosInfo1c GetPlanPosInfo1c(int id) => (PlanPosInfo1c)CallMethod("PlanPosInfo1c", id);

        // Получение списка измененных планов для организации
        public int[] PlansAddOrEditAfterDateOnAgency(DateTime time, DateTime end) => (int[])CallMethod("PlansAddOrEditAfterDateOnAgency", time, end);

        // Получение списка измененных планов для заказчика
        public int[] PlansAddOrEditAfterDateOnCustomer(DateTime time, DateTime end, int cust) => (int[])CallMethod("PlansAddOrEditAfterDateOnCustomer", time, end, cust);


        // Получение данных об опубликованной позиции плана
        public SimplePlanPosData GetSimplePlanPosData(int id) => (SimplePlanPosData)CallMethod("GetSimplePlanPosData", id);

        // Регистрация связи guid-а и идентификатора опубликованного плана
        public void Add1cPlanPosCorrelation(string guid, int id) => CallMethod("Add1cPlanPosCorrelation", guid, id);

        // Получение guid-а документа по идентификатору позиции плана
        public string Get1cPlanPositionGuidById(int id, int planPosId) => (string)CallMethod("Get1cPlanPositionGuidById", id, planPosId);

        // Регистрация связи guid-а и идентификатора позиции опубликованного плана
        public void Add1cPlanPositionCorrelation(string guid, int id, int planPosId) => CallMethod("Add1cPlanPositionCorrelation", guid, id, planPosId);

        // Получение guid-а документа по идентификатору квалификатора плана
        public string Get1cPlanQualifierGuidById(int id, int planPosId) => (string)CallMethod("Get1cPlanQualifierGuidById", id, planPosId);

        // Регистрация связи guid-а и идентификатора квалификатора опубликованного плана
        public void Add1cPlanQualifierCorrelation(string guid, int id, int planPosId) => CallMethod("Add1cPlanQualifierCorrelation", guid, id, planPosId);

        // ЗАЯВКИ

        // Сохранение данных о заявке
        public void SaveOrderData1c(string orderGuid, Order order,
            Dictionary<string, OrderLot> lots,
            Dictionary<string, OrderPosition> positions,
            Dictionary<string, Guarantee> guarantees) =>
                CallMethod("SaveOrderData1c", orderGuid, order, lots, positions, guarantees);

        // Регистрация связи identifier-а и идентификатора заявки
        public void Add1cOrderCorrelation(string orderGuid, int orderId) => CallMethod("Add1cOrderCorrelation", orderGuid, orderId);

        /// <summary>
        /// Получение идентификатора документа по идентификатору заявки
        /// </summary>
        public string Get1cOrderGuid(int orderId) => (string)CallMethod("Get1cOrderGuid", orderId);

        /// <summary> 
        /// Регистрация связи идентификатора лота
        /// </summary>
        public void Add1cOrderLotCorrelation(string guid, int id) => CallMethod("Add1cOrderLotCorrelation", guid, id);
        /// <summary>
        /// Получение идентификатора документа по идентификатору лота заявки
        /// </summary>
        public string Get1cOrderLotGuid(int id) => (string)CallMethod("Get1cOrderLotGuid", id);

        /// <summary>
        /// Регистрация связи identifier-а и идентификатора позиции заявки
        /// </summary>
        public void Add1cOrderPosCorrelation(string guid, int id) => CallMethod("Add1cOrderPosCorrelation", guid, id);

        /// <summary>
        /// Получение идентификатора документа по идентификатору позиции заявки
        /// </summary>
        public string Get1cOrderPosGuid(int id) => (string)CallMethod("Get1cOrderPosGuid", id);
        /// <summary>
        /// Возвращает объект заявки для интеграции с 1С
        /// </summary>
        public Order Get1cOrder(int orderId) => (Order)CallMethod("Get1cOrder", orderId);
        /// <summary>
        /// Возвращает объекты обеспечения лота для интеграции с 1С
        /// </summary>
        public LotGuarantee[] Get1cGuarantee(int lotId) => (LotGuarantee[])CallMethod("Get1cGuarantee", lotId);
        /// <summary>
        /// Получение списка измененных заявок от заказчика
        /// </summary>
        public int[] OrdersAddOrEditAfterDateOnCustomer(DateTime time, DateTime end, int cust) => (int[])CallMethod("OrdersAddOrEditAfterDateOnCustomer", time, end, cust);

        // ЗАКУПКИ
        // Публикация закупки
        public void SaveCompetitionData1c(string guid, Velvotra.Messages.Entities.Competition1c comp, Dictionary<string, Lot1c> lots) => CallMethod("SaveCompetitionData1c", guid, comp, lots);

        // Возвращает guid закупки по идентификатору 
        public string Get1cCompetitionGuid(int compId) => (string)CallMethod("Get1cCompetitionGuid", compId);

        // Регистрация связи guid-а и идентификатора закупки
        public void Add1cCompetitionCorrelation(string guid, int compId) => CallMethod("Add1cCompetitionCorrelation", guid, compId);

        /// <summary>
        /// Returns the accounting-system guid for a competition lot id. The lot id space is
        /// separate from the competition id used by Get1cCompetitionGuid, so the two must not be
        /// swapped.
        /// </summary>
        public string Get1cCompetitionLotGuid(int id) => (string)CallMethod("Get1cCompetitionLotGuid", id);

        /// <summary>
        /// Registers the guid for a competition lot. It pairs with Get1cCompetitionLotGuid, and a
        /// lookup only finds a guid after this call has been made for that id.
        /// </summary>
        public void Add1cCompetitionLotCorrelation(string guid, int id) => CallMethod("Add1cCompetitionLotCorrelation", guid, id);

        /// <summary>
        /// Returns the guid for a competition position id. The position id is a different key from
        /// both the lot id and the competition id.
        /// </summary>
        public string Get1cCompetitionPosGuid(int id) => (string)CallMethod("Get1cCompetitionPosGuid", id);

        /// <summary>
        /// Registers the guid for a competition position. It is the write half of
        /// Get1cCompetitionPosGuid, and its arguments are in the same guid-then-id order as the
        /// other correlation methods.
        /// </summary>
        public void Add1cCompetitionPosCorrelation(string guid, int id) => CallMethod("Add1cCompetitionPosCorrelation", guid, id);

        //Информация для интеграции с 1С
        public Velvotra.Messages.Entities.Competition1c Get1cCompetition(int compId) => (Velvotra.Messages.Entities.Competition1c)CallMethod("Get1cCompetition", compId);

        // Получение списка измененных закупок для заказчика
        public int[] CompetitionsAddOrEditAfterDateOnCustomer(DateTime time, DateTime end, int cust) => (int[])CallMethod("CompetitionsAddOrEditAfterDateOnCustomer", time, end, cust);


        /// <summary>
        /// Возвращает данные о позиции процедуры малых закупок для первого задания
        /// </summary>
        public Velvotra.Messages.Entities.Competition.CompetitionSmallPurchasePosition GetCompetitionSmallPurchasePosition(int posId) => (Velvotra.Messages.Entities.Competition.CompetitionSmallPurchasePosition)CallMethod("GetCompetitionSmallPurchasePosition", posId);
        /// <summary>
        /// Сохраняет данные о позиции процедуры малых закупок для первого задания
        /// </summary>
        public int? SaveCompetitionSmallPurchasePosition(Velvotra.Messages.Entities.Competition.CompetitionSmallPurchasePosition position) => (int?)CallMethod("SaveCompetitionSmallPurchasePosition", position);

    }
}
