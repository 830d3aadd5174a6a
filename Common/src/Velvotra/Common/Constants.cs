using System;
using System.Linq;

namespace Velvotra.Common
{
    /// <summary>
    /// Константы (только то, что нужно этой части; класс Velvotra.RegionDLL.Constants из OlderRegionDLL — другой)
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Минимальная дата в БД (означает "пустую" дату)
        /// </summary>
        public static readonly DateTime MinDBTimeStamp = new DateTime(1900, 1, 1);

        /// <summary>
        /// Вид закупки
        /// </summary>
        public enum CompetitionType
        {
            OpenCompetitionBy504FZ,
            LimitedOpenCompetitionBy504FZ,
            TwoStageOpenCompetitionBy504FZ,
            OffersQueryBy504FZ,
            // Коды из БД (поле Type торгов) в коде не приведены: члены перечислены по вызывающим
            All,
            AfterPlan,
            Competition,
            ElectronicAuction,
            SimpleCalendar,
            NitroGenerationSupplySelection,
            NitroGenerationSupplySelectionRU,
            Konkurs100,
            EF94_097_CONKURS,
            // запрос котировок: формы требований к заявке (CompetitionDocumentForm, CompetitionRequiredDocEditForm) сравнивают вид с 13
            Stateful = 13,
            EF,
            EPK,
            TEMPORARY_EPK,
            KOTES,
            ZPK,
            ZPP,
            ZDP,
            ZMOPlan,
            ZMO_Inform,
            ZMO44,
            ZMO223,
            PZP1,
            CennoyZapros,
            _Lot,
            _LotLS,
            _OK20,
            SmallPurchase,
            SmallPurchaseElectronic,
            CoopCompetition,
            CommonAuction,
            ClosedAuction,
            MultilotOnline
        }

        /// <summary>
        /// Виды торгов, для которых ведётся календарь торгов в целом (а не по лотам).
        /// Состав в коде не приведён.
        /// </summary>
        public static CompetitionType[] GetSomeCompetitionTypes()
        {
            return new CompetitionType[0];
        }

        /// <summary>
        /// Статус торгов (значения поля Comp_Status)
        /// </summary>
        public static class CompetitionStatus
        {
            public const string CLOSED = "CLOSED";
            public const string CLOSEDNOTRADE = "CLOSEDNOTRADE";
            public const string READYTOOOS = "READYTOOOS";
        }

        /// <summary>
        /// Тип шаблона шапки
        /// </summary>
        public enum HeadTemplateType
        {
        }

        /// <summary>
        /// Тип характеристики ТРУ: количественная (число) или качественная (строка)
        /// </summary>
        public enum TruCharacteristicType
        {
            None,
            Quantitative,
            Number = Quantitative,
            Qualitative,
            String = Qualitative
        }

        /// <summary>
        /// Знак границы диапазона значения характеристики (0 — не задан)
        /// </summary>
        public enum MathNotation
        {
            Greater = 1,
            GreaterOrEqual,
            Less,
            LessOrEqual
        }

        /// <summary>
        /// Уровень элемента (где хранятся коды ОКВЭД в шаблоне)
        /// </summary>
        public enum ElementLevel
        {
            Pos,
            Pur,
            Row,
            Product
        }

        /// <summary>
        /// Тип сущности
        /// </summary>
        public enum EntityType
        {
            Order,
            PreliminaryOrder,
            PreliminaryOrders,
            PreliminaryOrderPos,
            Contract,
            Competition,
            CoopCompTemplate,
            PurchasePosition,
            PurchasePlanPos
        }

        /// <summary>
        /// Тип источника сущности (0 — не задан)
        /// </summary>
        public enum EntityTypes
        {
            Order = 1,
            PreliminaryOrder,
            Dogovor,
            Competition,
            ZMOCompetition,
            Plan,
            CoopCompTemplate,
            OrderDoc,
            WordDoc
        }

        /// <summary>
        /// Тип атрибута документа
        /// </summary>
        public enum Document_Attrib_Types
        {
        }

        /// <summary>
        /// Тип особенности размещения
        /// </summary>
        public enum PlacementFeatureTypes
        {
        }

        /// <summary>
        /// Преимущество
        /// </summary>
        public enum Preference
        {
        }

        /// <summary>
        /// Вид обеспечения (как Velvotra.Common.GuaranteeTypes в Messages)
        /// </summary>
        public enum GuaranteeType
        {
            OfferGuarantee = 1,
            ContractGuarantee = 2,
            WarrantyGuarantee = 3
        }

        /// <summary>
        /// Вид казначейского сопровождения (код ЕИС; значение кода в коде не приведено)
        /// </summary>
        public static class TreasurySupportType
        {
            public const string SettlementsUnderTermsOfAdvancePaymentsTreasurySupport = "SettlementsUnderTermsOfAdvancePaymentsTreasurySupport";
        }

        /// <summary>
        /// Типы всплывающих сообщений
        /// </summary>
        public enum PopupMessageTypes
        {
            PMT_Application,
            PMT_Customization,
            PMT_Alarm,
            PMT_Contact,
            PMT_ControlObject,
            PMT_CPU,
            PMT_FlowMeter,
            PMT_FlowPerCard,
            PMT_NetAdress,
            PMT_Similex,
            Mail,
            TEMP_POCHTA,
            CompetitionMistakes,
            ExplanationRequestMessage,
            NEW_COMPETITION_COMPLAINT,
            NEW_COMPLAIN,
            NEW_CONSIDER_PURCHASE,
            NEW_DOCUMENT,
            NEW_EXPLANATION_REQUEST,
            NEW_PURCHASE,
            NewComplains,
            NewDocuments,
            NewOrders,
            OrdersConsiderationNotifications,
            RemindersForOrders,
            ReportCreated,
            ReturnedObj_New,
            ReturnedTrades,
            RuntimeUserMessage
        }

        /// <summary>
        /// Системные колонки импорта заявки
        /// </summary>
        public enum SystemOrderColumn
        {
            Name,
            OKPD,
            Price,
            Quantity,
            Sum,
            MeasureUnit,
            Characteristics,
            LotNumber,
            LotName
        }

        /// <summary>
        /// Статусы запроса отчёта
        /// </summary>
        public static class ReportRequestStatuses
        {
            public const string READY = "READY";
            public const string FAILED = "FAILED";
        }

        /// <summary>
        /// Типы документов заявки (названия; в коде не приведены)
        /// </summary>
        public static class OrderDocTypes
        {
            public const string TechnicalTask = "TechnicalTask";
            public const string ContractDraft = "ContractDraft";
            public const string PriceJustification = "PriceJustification";
        }

        /// <summary>
        /// Тип события для уведомления
        /// </summary>
        public enum EventTypeForNotification
        {
            ChangeOrderOwners
        }

        /// <summary>
        /// Проект контракта: статусы (состав в коде не приведён)
        /// </summary>
        public static class ContractProject
        {
            public static readonly int[] statusesAllowedToSending = new int[0];
            public static readonly int[] statusesAllowedToEditing = new int[0];
        }

        /// <summary>
        /// GUID схем OLE DB for OLAP (MDSCHEMA_*)
        /// </summary>
        public static class OlapSchemaGuid
        {
            public static readonly Guid Cubes = new Guid("C8B522D8-5CF3-11CE-ADE5-00AA0044773D");
            public static readonly Guid Dimensions = new Guid("C8B522D9-5CF3-11CE-ADE5-00AA0044773D");
            public static readonly Guid Hierarchies = new Guid("C8B522DA-5CF3-11CE-ADE5-00AA0044773D");
            public static readonly Guid Levels = new Guid("C8B522DB-5CF3-11CE-ADE5-00AA0044773D");
            public static readonly Guid Measures = new Guid("C8B522DC-5CF3-11CE-ADE5-00AA0044773D");
            public static readonly Guid Properties = new Guid("C8B522DD-5CF3-11CE-ADE5-00AA0044773D");
            public static readonly Guid Members = new Guid("C8B522DE-5CF3-11CE-ADE5-00AA0044773D");
            public static readonly Guid KPIs = new Guid("2AE44109-ED3D-4842-B16F-B694D1CB0E3F");
            public static readonly Guid MeasureGroups = new Guid("E1625EBF-FA96-42FD-BEA6-DB90ADAFD96B");
        }

        /// <summary>
        /// Статус строки перечня ТРУ
        /// </summary>
        public enum ListGWSStatus
        {
            Accepted
        }

        /// <summary>
        /// Статус перечня ТРУ по коду; null — если код не из перечисления
        /// </summary>
        public static ListGWSStatus? ListGWSStatusOrDefault(string status)
        {
            ListGWSStatus value;
            return Enum.TryParse(status, out value) ? value : (ListGWSStatus?)null;
        }

        // Состав конечных и защищённых статусов в коде не приведён
        private static readonly ListGWSStatus[] _finishedListGWSStatuses = new ListGWSStatus[0];
        private static readonly ListGWSStatus[] _protectedListGWSStatuses = new ListGWSStatus[0];

        /// <summary>
        /// Конечный ли статус
        /// </summary>
        public static bool IsFinished(ListGWSStatus? status, Func<ListGWSStatus, ListGWSStatus?, bool> equals)
        {
            return _finishedListGWSStatuses.Any(c => equals(c, status));
        }

        /// <summary>
        /// Защищён ли статус от изменений
        /// </summary>
        public static bool IsProtected(ListGWSStatus? status, Func<ListGWSStatus, ListGWSStatus?, bool> equals)
        {
            return _protectedListGWSStatuses.Any(c => equals(c, status));
        }

        /// <summary>
        /// Статус плана
        /// </summary>
        public enum Plan_Status
        {
            // имя члена — код статуса строки плана, как он хранится (Plan_Status); сравнивается по ToString()
            planned,
            REJECTED
        }
    }
}
