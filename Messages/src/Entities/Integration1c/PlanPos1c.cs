/*
 * Holds one purchase plan position as a mutable entity with edit tracking and two serialization
 * routes. Most property setters compare the new value with the backing field and call SetChanged,
 * which moves State to Changed unless the position is Added; Delete, SetUnchanged and New set
 * State directly. Read and Write form a binary format with one fixed field order and a presence
 * flag before each nullable value, and OutRead builds a fresh instance from a stream. DataMember
 * attributes give a separate data-contract form. GetCopy clones values, Clear zeroes amounts and
 * lookups, and ReCountSumm and ReCountPrice derive one amount from others.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Integration1с
{
    /// <summary>
    /// Many values carry DataMember twice, once on the private field and once on its property under
    /// a different name, so a data-contract payload can hold the same value under two keys. The
    /// binary Read/Write pair never looks at these attributes, so adding a field to one format does
    /// not add it to the other.
    /// </summary>
    [DataContract]
    public class PlanPos1c: ISerializableListItem, Velvotra.Serialization.ISerializable
	{
        /// <summary>
		/// ИД ГРБС
		/// </summary>
        [DataMember(Name = "_grbsId")] 
		private int? _grbsId;

        /// <summary>
		/// ИД ПБС
		/// </summary>
        [DataMember(Name = "_pbsId")] 
		private int? _pbsId;

        /// <summary>
		/// ИД Заказчика
		/// </summary>
        [DataMember(Name = "_customerId")] 
		private int? _customerId;

        /// <summary>
		/// Тип торгов
		/// </summary>
        [DataMember(Name = "_compType")] 
		private int? _compType;

        /// <summary>
		/// Подтип торговов
		/// </summary>
        [DataMember(Name = "_compSubType")] 
		private int? _compSubType;

        /// <summary>
		/// Дата проведения торгов
		/// </summary>
        [DataMember(Name = "_tradeDate")] 
		private DateTime? _tradeDate;

        /// <summary>
		/// Дата размещения
		/// </summary>
        [DataMember(Name = "_creationDate")] 
		private DateTime? _creationDate;

        /// <summary>
		/// Срок подачи заявок
		/// </summary>
        [DataMember(Name = "_contractDate")] 
		private DateTime? _contractDate;

        /// <summary>
		/// Дата окончания контракта
		/// </summary>
        [DataMember(Name = "_endContract")] 
		private DateTime? _endContract;

        /// <summary>
		/// Дата подведения итогов\Заключение контракта
		/// </summary>
        [DataMember(Name = "_orderDate")] 
		private DateTime? _orderDate;

        /// <summary>
		/// Количество
		/// </summary>
        [DataMember(Name = "_quantity")] 
		private decimal _quantity;

        /// <summary>
		/// Цена
		/// </summary>
        [DataMember(Name = "_price")] 
		private decimal _price;

        /// <summary>
		/// Сумма
		/// </summary>
        [DataMember(Name = "_summ")] 
		private decimal _summ;

        /// <summary>
		/// ИД Перечня 
		/// </summary>
        [DataMember(Name = "_enumId")] 
		private int? _enumId;

        /// <summary>
		/// ИД типа периода
		/// </summary>
        [DataMember(Name = "_periodTypeId")] 
		private int? _periodTypeId;

        /// <summary>
		/// Сумма предоплаты
		/// </summary>
        [DataMember(Name = "_prepayment")] 
		private decimal _prepayment;

        /// <summary>
		/// Обеспечение заявки по конкурсу или аукциону
		/// </summary>
        [DataMember(Name = "_orderGuarantee")] 
		private decimal _orderGuarantee;

        /// <summary>
		/// Обеспечение исполнения контракта, гарантийных обязательств
		/// </summary>
        [DataMember(Name = "_contractGuarantee")] 
		private decimal _contractGuarantee;

        /// <summary>
		/// ИД позиции ПЗ
		/// </summary>
        [DataMember(Name = "_planPeriodId")] 
		private int _planPeriodId;

        /// <summary>
		/// Год периода позиции ПЗ
		/// </summary>
        [DataMember(Name = "_planPeriodYear")] 
		private int _planPeriodYear;

        /// <summary>
		/// Тип изменения
		/// </summary>
        [DataMember(Name = "_level")] 
		private int _level;

        /// <summary>
		/// Тип муниципальной собственности
		/// </summary>
        [DataMember(Name = "_municipalType")] 
		private int? _municipalType;

        /// <summary>
        /// Количество в текущем году
        /// </summary>
        [DataMember(Name = "_quantityInCurrentYear")]
        private decimal _quantityInCurrentYear;

        /// <summary>
		/// Источник финансирования
		/// </summary>
        [DataMember(Name = "_finansSupportId")] 
		private int? _finansSupportId;

        /// <summary>
		/// Комментарий
		/// </summary>
        [DataMember(Name = "_comment")] 
		private string _comment;

        /// <summary>
		/// Количество резюме
		/// </summary>
        [DataMember(Name = "_countRezume")] 
		private int _countRezume;

        /// <summary>
		/// Необходимость прогнозирования бюджета для позиции 
		/// </summary>
        [DataMember(Name = "_needEditRezume")] 
		private bool _needEditRezume;

        /// <summary>
		///  Для кооперативных торгов
		/// </summary>
        [DataMember(Name = "_forCooperativeCompetiton")] 
		private bool _forCooperativeCompetiton;

        /// <summary>
		/// Ограничения в торгах
		/// </summary>
        [DataMember(Name = "_prohibitions")] 
		private string _prohibitions;

        /// <summary>
		/// Способ поставки
		/// </summary>
        [DataMember(Name = "_deliveryWorks")] 
		private int? _deliveryWorks;

        /// <summary>
		/// Признак наличия докуметов
		/// </summary>
        [DataMember(Name = "_hasOrder")] 
		private bool _hasOrder;

        /// <summary>
		/// Процент предоплаты (от NMCK)
		/// </summary>
        [DataMember(Name = "_prepaymentPercentage")] 
		private decimal _prepaymentPercentage;

        /// <summary>
		/// Обеспечение заявки на участие (от NMCK)
		/// </summary>
        [DataMember(Name = "_orderGuaranteePercentage")] 
		private decimal _orderGuaranteePercentage;

        /// <summary>
		/// Обеспечение исполнения контракта (от NMCK)
		/// </summary>
        [DataMember(Name = "_contractGuaranteePercentage")] 
		private decimal _contractGuaranteePercentage;

        /// <summary>
		/// ИД группы
		/// </summary>
        [DataMember(Name = "_groupId")] 
		private int? _groupId;

        /// <summary>
		/// Наименование группы
		/// </summary>
        [DataMember(Name = "_groupName")] 
		private string _groupName;

        /// <summary>
		/// Код позиции ПЗ
		/// </summary>
        [DataMember(Name = "_posCode")] 
		private string _posCode;

        /// <summary>
		/// Требования к участникам закупки
		/// </summary>
        [DataMember(Name = "_candidateProperties")] 
		private string _candidateProperties;

        /// <summary>
		/// Банковское сопровождение
		/// </summary>
        [DataMember(Name = "_bankingSupport")] 
		private string _bankingSupport;

        /// <summary>
		/// Количество подписей
		/// </summary>
        [DataMember(Name = "_countSign")] 
		private int _countSign;

        /// <summary>
		/// Срок поставки
		/// </summary>
        [DataMember(Name = "_deliveryDate")] 
		private DateTime? _deliveryDate;

        /// <summary>
		/// Предварительное обсуждение
		/// </summary>
        [DataMember(Name = "_publicDiscussion")] 
		private bool _publicDiscussion;

        /// <summary>
		/// ИД способа размещения
		/// </summary>
        [DataMember(Name = "_placingWayId")] 
		private long? _placingWayId;

        /// <summary>
		/// ИД шаблона коопертивной закупки
		/// </summary>
        [DataMember(Name = "_coopTemplateId")] 
		private int? _coopTemplateId;

        /// <summary>
		/// ИД предварительной закупки
		/// </summary>
        [DataMember(Name = "_preliminaryOrderId")] 
		private int? _preliminaryOrderId;

        /// <summary>
		/// ИД организатора закупки
		/// </summary>
        [DataMember(Name = "_organizerId")] 
		private int? _organizerId;

        /// <summary>
		/// ИД уполномоченного органа
		/// </summary>
        [DataMember(Name = "_authorizedAgencyId")] 
		private int? _authorizedAgencyId;

        /// <summary>
		/// ИД банковского сопровождения
		/// </summary>
        [DataMember(Name = "_bankingSupportId")] 
		private int? _bankingSupportId;

        /// <summary>
		/// Обоснование выбора типа
		/// </summary>
        [DataMember(Name = "_compTypeJustificationText")] 
		private string _compTypeJustificationText;

        /// <summary>
		/// ИД обоснования выбора типа
		/// </summary>
        [DataMember(Name = "_compTypeJustificationId")] 
		private int? _compTypeJustificationId;

        /// <summary>
        /// Тип периода
        /// </summary>
        [DataMember(Name = "_periodTypeText")]
        private string _periodTypeText;

        /// <summary>
		/// Судьба закупки у СМП и СОНО
		/// </summary>
        [DataMember(Name = "_reasonForLackOfSMB")] 
		private string _reasonForLackOfSMB;

        /// <summary>
		/// Идентификационный код закупки
		/// </summary>
        [DataMember(Name = "_identificationCode")] 
		private string _identificationCode;

        /// <summary>
		/// Отмена закупки
		/// </summary>
        [DataMember(Name = "_canceled")] 
		private bool _canceled;

        /// <summary>
		/// Номер закупки
		/// </summary>
        [DataMember(Name = "_purchaseNumber")] 
		private int? _purchaseNumber;

        /// <summary>
		/// Наименование организатора закупки
		/// </summary>
        public string OrganizerName { get; set; }

        /// <summary>
		/// Признак централизованной закупки
		/// </summary>
        private bool _centralizedPurchase;

        /// <summary>
		/// Закупка по экономии
		/// </summary>
        private bool _byEconomy;

        /// <summary>
		/// Наименование уполномоченного органа
		/// </summary>
        public string AuthorizedAgencyName { get; set; }
                
        /// <summary>
		/// Планируемое планируемый срок исполнения заказа
		/// </summary>
        [DataMember(Name = "_plannedExecution")] 
		private string _plannedExecution;

        /// <summary>
		/// ИД Резюме для закупки
		/// </summary>
        [DataMember(Name = "_editRezumeId")] 
		private int? _editRezumeId;

        /// <summary>
		/// Код в ЕИС
		/// </summary>
        public string EisCode { get; set; }

        /// <summary>
        /// Соответствует требованиям 223-ФЗ (получить у родителя)
        /// </summary>
        public bool SpecialPurchase
        {
            // True as soon as EisCode holds any non-empty text. EisCode has no DataMember, so it
            // travels only through the binary Write/Read pair and GetCopy.
            get { return !string.IsNullOrEmpty(EisCode); }
        }
        
        /// <summary>
		/// Закупка лекарственных препаратов
		/// </summary>
        [DataMember(Name = "_drugPurchase")] 
		private bool _drugPurchase;

        /// <summary>
        /// Первый год шаблона совместной закупки
        /// </summary>
        [DataMember(Name = "_coopCompTemplateFirstYear")]
        private int? _coopCompTemplateFirstYear;

        /// <summary>
        /// Единственный поставщик
        /// </summary>
        public bool SingleSupplier
        {
            // GetValueOrDefault turns a null CompType into 0, so a position with no type is never
            // a single supplier. Only 307 counts here, while HasTradeDate and HasOrderDate also
            // exclude 7.
            get { return CompType.GetValueOrDefault() == 307; }
        }

        /// <summary>
        /// Текущий год определяется по дате проведения торгов, 
        /// если дата не указана берется год начала периода 
        /// </summary>
        public int CurrentYear
        {
            get
            {
                // TradeDate wins whenever it is set; otherwise the plan period year is used. A
                // position from the parameterless constructor has no trade date and PlanPeriodYear
                // 0, so it reports year 0 until one of them is set.
                return TradeDate?.Year ?? PlanPeriodYear;
            }
        }

        /// <summary>
        /// Заключен на несколько лет
        /// </summary>
        public bool CrossYear
        {
            get
            {
                // With no end date the contract can't span years, so the result is false whatever
                // CurrentYear is.
                if (EndContract.HasValue)
                    return CurrentYear < EndContract.Value.Year;

                return false;
            }
        }

        /// <summary>
        /// Использовать сведения о ТРУ
        /// </summary>
        [DataMember(Name = "UseTruInfo")]
        public bool UseTruInfo { get; set; }

        /// <summary>
        /// ИД позиции
        /// </summary>
        [DataMember(Name = "_planPosId")]
        private int _planPosId = -1;

        /// <summary>
        /// Setter pattern shared by most tracked properties: compare first, call SetChanged only on
        /// a difference, then assign unconditionally. Assigning the same value again leaves State
        /// untouched. The identifier starts at -1 from both the field initializer and the
        /// constructor.
        /// </summary>
        [DataMember(Name = "PlanPosId")]
        public int PlanPosId
        {
            get
            {
                return _planPosId;
            }

            set
            {
                // For nullable values the lifted != treats two nulls as equal and null against a
                // number as different, so clearing a set value or setting a cleared one both count
                // as changes.
                if (_planPosId != value)
                {
                    SetChanged();
                }

                _planPosId = value;
            }
        }

        /// <summary>
        /// Backed by _rootId, declared near the end of the class with an initial value of -1.
        /// </summary>
        [DataMember(Name = "RootId")]
        public int RootId
        {
            get
            {
                return _rootId;
            }

            set
            {
                if (_rootId != value)
                {
                    SetChanged();
                }

                _rootId = value;
            }
        }

        [DataMember(Name = "GRBSId")]
        public int? GRBSId
        {
            get
            {
                return _grbsId;
            }

            set
            {
                if (_grbsId != value)
                {
                    SetChanged();
                }

                _grbsId = value;
            }
        }

        [DataMember(Name = "GRBS")]
        public string GRBS
        {
            get
            {
                // The stored name is hidden while the id is null, but it is not erased: it
                // reappears once an id is set and Write still writes the raw _grbs. The setter
                // skips SetChanged, so renaming alone never marks the position changed.
                return _grbsId == null ? string.Empty : _grbs;
            }
            set
            {
                _grbs = value;
            }
        }

        [DataMember(Name = "PBSId")]
        public int? PBSId
        {
            get
            {
                return _pbsId;
            }

            set
            {
                if (_pbsId != value)
                {
                    SetChanged();
                }

                _pbsId = value;
            }
        }

        [DataMember(Name = "PBS")]
        public string PBS
        {
            get
            {
                // Same rule as GRBS: empty while PBSId is null, the raw _pbs kept and serialized,
                // and the setter not tracked.
                return _pbsId == null ? string.Empty : _pbs;
            }
            set
            {
                _pbs = value;
            }
        }

        [DataMember(Name = "CustomerId")]
        public int? CustomerId
        {
            get
            {
                return _customerId;
            }

            set
            {
                if (_customerId != value)
                {
                    SetChanged();
                }

                _customerId = value;
            }
        }

        [DataMember(Name = "CustomerName")]
        public string CustomerName
        {
            get
            {
                // Same rule as GRBS: empty while CustomerId is null; the stored name survives, and
                // assigning it does not call SetChanged.
                return _customerId == null ? string.Empty : _customerName;
            }
            set
            {
                _customerName = value;
            }
        }

        /// <summary>
        /// Наименование
        /// </summary>
        [DataMember(Name = "Name")]
        public string Name
        {
            get { return _name; }
            set
            {
                // The static string.Equals compares ordinally and accepts nulls, so null and empty
                // count as different values and switching between them calls SetChanged.
                if (!string.Equals(_name, value))
                {
                    SetChanged();
                }

                _name = value;
            }
        }

        [DataMember(Name = "CompType")]
        public int? CompType
        {
            get
            {
                return _compType;
            }

            set
            {
                // Changing the type also affects SingleSupplier, HasTradeDate, HasOrderDate and
                // CompTypeFullId, since each reads _compType.
                if (_compType != value)
                {
                    SetChanged();
                }

                _compType = value;
            }
        }

        [DataMember(Name = "CompSubType")]
        public int? CompSubType
        {
            get
            {
                return _compSubType;
            }

            set
            {
                if (_compSubType != value)
                {
                    SetChanged();
                }

                _compSubType = value;
            }
        }

        [DataMember(Name = "CompTypeFullId")]
        public string CompTypeFullId
        {
            get
            {
                // The subtype is shown only together with a type: type 5 with subtype 2 gives "5
                // 2", type 5 alone gives "5", and a subtype without a type gives an empty string.
                if (_compType != null)
                {
                    return _compSubType == null ? _compType.ToString() : string.Format("{0} {1}", _compType, _compSubType);
                }

                return string.Empty;
            }

            set
            {
                int? type;
                int? subType;

                // An empty or null value clears both parts, and text that Convert.ToInt32 can't
                // parse throws FormatException before either property is touched.
                ParseCompType(value, out type, out subType);

                // Assigning through the properties instead of the fields makes each part run its
                // own comparison and SetChanged, so resending the same composite id leaves State
                // as it was.
                CompType = type;
                CompSubType = subType;
            }
        }

        /// <summary>
        /// Наименование типа
        /// </summary>
        [DataMember(Name = "_compTypeText")]
        private string _compTypeText;

        /// <summary>
        /// Наименование подтипа
        /// </summary>
        [DataMember(Name = "_compSubTypeText")]
        private string _compSubTypeText;

        /// <summary>
        /// Полное наименование типа + подтипа
        /// </summary>
        [DataMember(Name = "CompTypeFullText")]
        public string CompTypeFullText
        {
            get
            {
                // Both parts fall back to empty and the space is always present: type text only
                // gives "A " for type text "A", and with neither set the result is a single space.
                // The private setter discards any value, so this text is never stored.
                return $"{(_compTypeText ?? string.Empty)} {(_compSubTypeText ?? string.Empty)}";
            }
            private set { }
        }

        [DataMember(Name = "TradeDate")]
        public DateTime? TradeDate
        {
            get
            {
                return _tradeDate;
            }

            set
            {
                // TradeDate feeds CurrentYear, CrossYear and HasQuantityInCurrentYear, so changing
                // it can flip those derived results without any other field changing.
                if (_tradeDate != value)
                {
                    SetChanged();
                }

                _tradeDate = value;
            }
        }

        [DataMember(Name = "CreationDate")]
        public DateTime? CreationDate
        {
            get
            {
                return _creationDate;
            }

            set
            {
                if (_creationDate != value)
                {
                    SetChanged();
                }

                _creationDate = value;
            }
        }

        [DataMember(Name = "ContractDate")]
        public DateTime? ContractDate
        {
            get
            {
                return _contractDate;
            }

            set
            {
                if (_contractDate != value)
                {
                    SetChanged();
                }

                _contractDate = value;
            }
        }

        [DataMember(Name = "EndContract")]
        public DateTime? EndContract
        {
            get
            {
                return _endContract;
            }

            set
            {
                // EndContract is the other half of the CrossYear and HasQuantityInCurrentYear year
                // comparison; null makes both false.
                if (_endContract != value)
                {
                    SetChanged();
                }

                _endContract = value;
            }
        }

        [DataMember(Name = "OrderDate")]
        public DateTime? OrderDate
        {
            get
            {
                return _orderDate;
            }

            set
            {
                if (_orderDate != value)
                {
                    SetChanged();
                }

                _orderDate = value;
            }
        }

        [DataMember(Name = "RequirementText")]
        public string RequirementText
        {
            get
            {
                return _requirementText;
            }

            set
            {
                // Ordinal, null-safe comparison as in Name; the field starts as empty rather than
                // null.
                if (!string.Equals(_requirementText, value))
                {
                    SetChanged();
                }

                _requirementText = value;
            }
        }

        [DataMember(Name = "Quantity")]
        public decimal Quantity
        {
            get
            {
                return _quantity;
            }

            set
            {
                // Negative input is clamped to 0 before comparison, so assigning -5 to a zero
                // quantity counts as no change.
                if (value < 0)
                {
                    value = 0;
                }

                // Change detection compares both sides after MathUtils.Round to 4 places, yet the
                // unrounded value is what gets stored; a difference that vanishes at 4 places
                // updates the field without touching State.
                if (MathUtils.Round(_quantity, 4) != MathUtils.Round(value, 4))
                {
                    SetChanged();
                }

                // The stored quantity is what ReCountSumm and ReCountPrice read, so it keeps its
                // full precision there.
                _quantity = value;
            }
        }

        [DataMember(Name = "Price")]
        public decimal Price
        {
            get
            {
                return _price;
            }

            set
            {
                // Negative prices are clamped to 0, as for quantity.
                if (value < 0)
                {
                    value = 0;
                }

                // Change detection works at 2 places here, while the stored price stays unrounded
                // and enters ReCountSumm at full precision.
                if (MathUtils.Round(_price, 2) != MathUtils.Round(value, 2))
                {
                    SetChanged();
                }

                _price = value;
            }
        }

        [DataMember(Name = "Summ")]
        public decimal Summ
        {
            get
            {
                return _summ;
            }

            set
            {
                // Negative sums are clamped to 0 like the other amounts.
                if (value < 0)
                {
                    value = 0;
                }

                // Unlike Price, only the incoming value is rounded; the stored _summ is compared
                // raw. A sum loaded by Read or left by ReCountPrice with more than 2 places
                // therefore counts as changed on reassignment whenever rounding alters it.
                if (_summ != MathUtils.Round(value, 2))
                {
                    SetChanged();
                }

                _summ = value;
            }
        }

        /// <summary>
        /// Количество в текущем году
        /// </summary>
        [DataMember(Name = "QuantityInCurrentYear")]
        public decimal QuantityInCurrentYear
        {
            get
            {
                return _quantityInCurrentYear;
            }

            set
            {
                // Same clamping as Quantity: negatives become 0 before any comparison.
                if (value < 0)
                {
                    value = 0;
                }

                // Compared at 4 places like Quantity and stored unrounded.
                if (MathUtils.Round(_quantityInCurrentYear, 4) != MathUtils.Round(value, 4))
                {
                    SetChanged();
                }

                _quantityInCurrentYear = value;
            }
        }

        [DataMember(Name = "EnumId")]
        public int? EnumId
        {
            get
            {
                return _enumId;
            }

            set
            {
                if (_enumId != value)
                {
                    SetChanged();
                }

                _enumId = value;
            }
        }

        [DataMember(Name = "EnumName")]
        public string EnumName
        {
            get
            {
                // Empty while EnumId is null, with the raw _enumName still stored and written;
                // setting the name does not call SetChanged.
                return _enumId == null ? string.Empty : _enumName;
            }
            set
            {
                _enumName = value;
            }
        }

        [DataMember(Name = "EnumCode")]
        public string EnumCode
        {
            get
            {
                // Same null-id rule as EnumName, applied to the code text.
                return _enumId == null ? string.Empty : _enumCode;
            }
            set
            {
                _enumCode = value;
            }
        }

        [DataMember(Name = "HasNumericAmount")]
        public bool HasNumericAmount
        {
            get
            {
                // Defaults to true; when false, HasQuantityInCurrentYear may be forced to false
                // depending on a global parameter.
                return _hasNumericAmount;
            }

            set
            {
                if (_hasNumericAmount != value)
                {
                    SetChanged();
                }

                _hasNumericAmount = value;
            }
        }

        [DataMember(Name = "PeriodTypeId")]
        public int? PeriodTypeId
        {
            get
            {
                return _periodTypeId;
            }

            set
            {
                if (_periodTypeId != value)
                {
                    SetChanged();
                }

                _periodTypeId = value;
            }
        }

        [DataMember(Name = "PeriodTypeName")]
        public string PeriodTypeName
        {
            get
            {
                // Empty while PeriodTypeId is null; the setter is not tracked.
                return _periodTypeId == null ? string.Empty : _periodTypeName;
            }
            set
            {
                _periodTypeName = value;
            }
        }

        [DataMember(Name = "Prepayment")]
        public decimal Prepayment
        {
            get
            {
                return _prepayment;
            }

            set
            {
                // The three guarantee and prepayment amounts share one rule: negatives become 0
                // and changes are detected at 2 places while the raw value is stored.
                if (value < 0)
                {
                    value = 0;
                }

                if (MathUtils.Round(_prepayment, 2) != MathUtils.Round(value, 2))
                {
                    SetChanged();
                }

                _prepayment = value;
            }
        }

        [DataMember(Name = "OrderGuarantee")]
        public decimal OrderGuarantee
        {
            get
            {
                return _orderGuarantee;
            }

            set
            {
                // Same clamping and 2-place change check as Prepayment.
                if (value < 0)
                {
                    value = 0;
                }

                if (MathUtils.Round(_orderGuarantee, 2) != MathUtils.Round(value, 2))
                {
                    SetChanged();
                }

                _orderGuarantee = value;
            }
        }

        [DataMember(Name = "ContractGuarantee")]
        public decimal ContractGuarantee
        {
            get
            {
                return _contractGuarantee;
            }

            set
            {
                // Same clamping and 2-place change check as Prepayment.
                if (value < 0)
                {
                    value = 0;
                }

                if (MathUtils.Round(_contractGuarantee, 2) != MathUtils.Round(value, 2))
                {
                    SetChanged();
                }

                _contractGuarantee = value;
            }
        }

        [DataMember(Name = "PlanPeriodId")]
        public int PlanPeriodId
        {
            get
            {
                return _planPeriodId;
            }

            set
            {
                // Tracked like the other ids, unlike PlanPeriodYear just below.
                if (_planPeriodId != value)
                {
                    SetChanged();
                }

                _planPeriodId = value;
            }
        }

        [DataMember(Name = "PlanPeriodYear")]
        public int PlanPeriodYear
        {
            get
            {
                return _planPeriodYear;
            }

            // The year setter does not call SetChanged, although the year feeds CurrentYear,
            // CrossYear, HasQuantityInCurrentYear and the CoopCompTemplateFirstYear fallback.
            set
            {
                _planPeriodYear = value;
            }
        }

        [DataMember(Name = "Level")]
        public int Level
        {
            get
            {
                return _level;
            }

            set
            {
                if (_level != value)
                {
                    SetChanged();
                }

                _level = value;
            }
        }

        /// <summary>
        /// Наименование типа изменения
        /// </summary>
        [DataMember(Name = "LevelText")]
        public string LevelText
        {
            get
            {
                // Only the sign of Level is used: 0 gives "Текущая", any positive value gives
                // "Изменение", and any negative value, for example -1, gives "Удалено".
                if (_level == 0)
                {
                    return "Текущая";
                }

                if (_level > 0)
                {
                    return "Изменение";
                }

                return "Удалено";
            }
        }

        [DataMember(Name = "Status")]
        public string Status
        {
            get
            {
                return _status;
            }

            set
            {
                // The != on strings compares contents in C#, so an equal status string held by a
                // different instance is not a change; the default is "NEW".
                if (_status != value)
                {
                    SetChanged();
                }

                _status = value;
            }
        }

        [DataMember(Name = "StatusText")]
        public string StatusText
        {
            get
            {
                return _statusText;
            }

            // The display text is not tracked, so it can drift from Status without marking the
            // position changed.
            set
            {
                _statusText = value;
            }
        }

        [DataMember(Name = "MunicipalType")]
        public int? MunicipalType
        {
            get
            {
                return _municipalType;
            }

            set
            {
                if (_municipalType != value)
                {
                    SetChanged();
                }

                _municipalType = value;
            }
        }

        [DataMember(Name = "PlacingWayId")]
        public long? PlacingWayId
        {
            get
            {
                return _placingWayId;
            }

            set
            {
                // Unlike the other ids this one is a long, and Write and Read use a matching Int64
                // for it.
                if (_placingWayId != value)
                {
                    SetChanged();
                }

                _placingWayId = value;
            }
        }

        /// <summary>
		/// Код перечня ОКВЭД и ОКПД
		/// </summary>
        [DataMember(Name = "_enumName")] 
		private string _enumName = string.Empty;

        /// <summary>
		/// Код конкатеноции номера и имени группы ОКВЭД и ОКПД
		/// </summary>
        [DataMember(Name = "_enumCode")] 
		private string _enumCode = string.Empty;

        /// <summary>
        /// Starting at true keeps the global-parameter gate in HasQuantityInCurrentYear from
        /// applying to new positions; the constructor sets the same value again.
        /// </summary>
        [DataMember(Name = "_hasNumericAmount")] 
		private bool _hasNumericAmount = true;

        /// <summary>
		/// Код типом периода
		/// </summary>
        [DataMember(Name = "_periodTypeName")] 
		private string _periodTypeName = string.Empty;

        /// <summary>
		/// ИД статуса позиции ПЗ
		/// </summary>
        [DataMember(Name = "_status")] 
		private string _status = "NEW";

        /// <summary>
		/// Статус позиции ПЗ
		/// </summary>
        [DataMember(Name = "_statusText")] 
		private string _statusText = "Новый";

        /// <summary>
		/// Идентификатор ГРБС
		/// </summary>
        [DataMember(Name = "_codeGrbs")] 
		private string _codeGrbs = "000";

        /// <summary>
		/// Место поставки
		/// </summary>
        [DataMember(Name = "_area")] 
		private string _area = string.Empty;

        #region Members

        /// <summary>
        /// The private setter confines State changes to the constructors, Read, GetCopy and the
        /// Delete, SetChanged, SetUnchanged and New methods.
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get; private set; }
        #endregion

        #region Properties

        /// <summary>
        /// Количество в текущем году
        /// </summary>
        [DataMember(Name = "HasQuantityInCurrentYear")]
        public bool HasQuantityInCurrentYear
        {
            get
            {
                // The check is skipped whenever HasNumericAmount is true; only when it is false
                // does the global "UsePlannigPositions" parameter decide whether the answer is
                // forced to false. That parameter lives outside this object, so the result can
                // change with no field here changing.
                if (!_hasNumericAmount && !Parameters.Instance["UsePlannigPositions"])
                    return false;

                // Past the gate this gives the same answer as CrossYear: the trade date year, or
                // the plan period year when there is no trade date, must be strictly below the end
                // contract year.
                if (TradeDate != null)
                {
                    if (EndContract != null)
                    {
                        // With a trade date in year Y and an end date in year Y + 1 this is true;
                        // an end date in year Y gives false.
                        return TradeDate.Value.Year < EndContract.Value.Year;
                    }
                    return false;
                }
                else
                {
                    if (EndContract != null)
                    {
                        // Without a trade date the plan period year stands in; a default position
                        // with PlanPeriodYear 0 and any end date after year 0 returns true.
                        return PlanPeriodYear < EndContract.Value.Year;
                    }
                    return false;
                }
            }
            // Assignments are ignored; the value is always recomputed from dates, year and the
            // parameter.
            set { }
        }

        /// <summary>
        /// Признак для установки даты проведение закупки, если поставщик единственный
        /// </summary>
        [DataMember(Name = "HasTradeDate")]
        public bool HasTradeDate
        {
            get
            {
                if (_compType != null)
                {
                    // Types 307 and 7 both turn the trade date off; a null type, or any other
                    // value, keeps it on.
                    if ((_compType.Value == 307) || (_compType.Value == 7))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Признак для определения даты конкретного предложения, если поставщик единственный
        /// </summary>
        [DataMember(Name = "HasOrderDate")]
        public bool HasOrderDate
        {
            get
            {
                if (_compType != null)
                {
                    // Identical test to HasTradeDate, so the two flags always agree.
                    if ((_compType.Value == 307) || (_compType.Value == 7))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Идентификатор ГРБС
        /// </summary>
        [DataMember(Name = "CodeGRBS")]
        public string CodeGRBS
        {
            get
            {
                return _codeGrbs;
            }

            set
            {
                // Not tracked; the default "000" is also what Write substitutes for null.
                _codeGrbs = value;
            }
        }

        /// <summary>
        /// Место поставки
        /// </summary>
        [DataMember(Name = "CustomerArea")]
        public string CustomerArea
        {
            get
            {
                return _area;
            }

            set
            {
                // The area text is stored in _area and written with null mapped to empty.
                _area = value;
            }
        }

        [DataMember(Name = "FinansSupportId")]
        public int? FinansSupportId
        {
            get
            {
                return _finansSupportId;
            }

            set
            {
                if (_finansSupportId != value)
                {
                    SetChanged();
                }

                _finansSupportId = value;
            }
        }

        [DataMember(Name = "_finansSupportText")] 
		private string _finansSupportText = string.Empty;

        [DataMember(Name = "FinansSupportText")]
        public string FinansSupportText
        {
            get
            {
                return _finansSupportText;
            }

            set
            {
                // The != on strings compares contents, so this behaves like the string.Equals
                // checks elsewhere.
                if (_finansSupportText != value)
                {
                    SetChanged();
                }

                _finansSupportText = value;
            }
        }

        [DataMember(Name = "Comment")]
        public string Comment
        {
            get
            {
                return _comment;
            }

            set
            {
                if (_comment != value)
                {
                    SetChanged();
                }

                _comment = value;
            }
        }

        [DataMember(Name = "CountRezume")]
        public int CountRezume
        {
            get
            {
                return _countRezume;
            }

            set
            {
                // Not tracked, like NeedEditRezume and the other display or count values without a
                // comparison in their setter.
                _countRezume = value;
            }
        }


        [DataMember(Name = "NeedEditRezume")]
        public bool NeedEditRezume
        {
            get
            {
                return _needEditRezume;
            }

            set
            {
                _needEditRezume = value;
            }
        }

        [DataMember(Name = "CompTypeText")]
        public string CompTypeText
        {
            get
            {
                return _compTypeText;
            }

            set
            {
                // Not tracked; the value feeds CompTypeFullText.
                _compTypeText = value;
            }
        }

        [DataMember(Name = "CompSubTypeText")]
        public string CompSubTypeText
        {
            get
            {
                return _compSubTypeText;
            }

            set
            {
                _compSubTypeText = value;
            }
        }

        [DataMember(Name = "ForCooperativeCompetiton")]
        public bool ForCooperativeCompetiton
        {
            get
            {
                return _forCooperativeCompetiton;
            }

            set
            {
                // This flag is one of the two conditions of CreatedFromTemplate, so clearing it
                // also turns that off.
                if (_forCooperativeCompetiton != value)
                {
                    SetChanged();
                }

                _forCooperativeCompetiton = value;
            }
        }

        [DataMember(Name = "QualifierCoides")]
        public string QualifierCoides
        {
            get
            {
                return _qualifierCoides;
            }

            set
            {
                // Untracked text, written with null mapped to empty.
                _qualifierCoides = value;
            }
        }

        [DataMember(Name = "OOSTenderPostionNumber")]
        public string OOSTenderPostionNumber
        {
            get
            {
                return _oosTenderPostionNumber;
            }

            set
            {
                _oosTenderPostionNumber = value;
            }
        }

        [DataMember(Name = "Prohibitions")]
        public string Prohibitions
        {
            get
            {
                return _prohibitions;
            }

            set
            {
                // HasProhibitions reads the same field, so setting empty text turns that flag off.
                if (!string.Equals(_prohibitions, value))
                {
                    SetChanged();
                }

                _prohibitions = value;
            }
        }

        [DataMember(Name = "DeliveryWorks")]
        public int? DeliveryWorks
        {
            get
            {
                return _deliveryWorks;
            }

            set
            {
                if (_deliveryWorks != value)
                {
                    SetChanged();
                }

                _deliveryWorks = value;
            }
        }

        [DataMember(Name = "HasOrder")]
        public bool HasOrder
        {
            get
            {
                return _hasOrder;
            }

            set
            {
                // Not tracked, unlike the neighbouring tracked flags.
                _hasOrder = value;
            }
        }

        [DataMember(Name = "PrepaymentPercentage")]
        public decimal PrepaymentPercentage
        {
            get
            {
                return _prepaymentPercentage;
            }

            set
            {
                // Percentages are compared exactly, with no clamping and no rounding, unlike the
                // amount properties.
                if (_prepaymentPercentage != value)
                {
                    SetChanged();
                }

                _prepaymentPercentage = value;
            }
        }

        [DataMember(Name = "OrderGuaranteePercentage")]
        public decimal OrderGuaranteePercentage
        {
            get
            {
                return _orderGuaranteePercentage;
            }

            set
            {
                // Exact comparison with no clamping, as for PrepaymentPercentage.
                if (_orderGuaranteePercentage != value)
                {
                    SetChanged();
                }

                _orderGuaranteePercentage = value;
            }
        }

        [DataMember(Name = "ContractGuaranteePercentage")]
        public decimal ContractGuaranteePercentage
        {
            get
            {
                return _contractGuaranteePercentage;
            }

            set
            {
                // Exact comparison with no clamping, as for PrepaymentPercentage.
                if (_contractGuaranteePercentage != value)
                {
                    SetChanged();
                }

                _contractGuaranteePercentage = value;
            }
        }

        [DataMember(Name = "GroupId")]
        public int? GroupId
        {
            get
            {
                return _groupId;
            }

            set
            {
                if (_groupId != value)
                {
                    SetChanged();
                }

                _groupId = value;
            }
        }


        [DataMember(Name = "GroupName")]
        public string GroupName
        {
            get
            {
                return _groupName;
            }

            set
            {
                // The group name is not tracked, while GroupId is.
                _groupName = value;
            }
        }

        [DataMember(Name = "PosCode")]
        public string PosCode
        {
            get
            {
                return _posCode;
            }

            set
            {
                if (_posCode != value)
                {
                    SetChanged();
                }

                _posCode = value;
            }
        }

        [DataMember(Name = "CandidateProperties")]
        public string CandidateProperties
        {
            get
            {
                return _candidateProperties;
            }

            set
            {
                if (!string.Equals(_candidateProperties, value))
                {
                    SetChanged();
                }

                _candidateProperties = value;
            }
        }

        [DataMember(Name = "BankingSupport")]
        public string BankingSupport
        {
            get
            {
                return _bankingSupport;
            }

            set
            {
                if (!string.Equals(_bankingSupport, value))
                {
                    SetChanged();
                }

                _bankingSupport = value;
            }
        }

        [DataMember(Name = "CountSign")]
        public int CountSign
        {
            get
            {
                return _countSign;
            }

            set
            {
                // Not tracked.
                _countSign = value;
            }
        }

        /// <summary>
        /// No DataMember on this property, so in the data-contract form the date appears only under
        /// the field name _deliveryDate.
        /// </summary>
        public DateTime? DeliveryDate
        {
            get
            {
                return _deliveryDate;
            }

            set
            {
                if (_deliveryDate != value)
                {
                    SetChanged();

                }
                _deliveryDate = value;
            }
        }

        [DataMember(Name = "PublicDiscussion")]
        public bool PublicDiscussion
        {
            get
            {
                return _publicDiscussion;
            }

            set
            {
                if (_publicDiscussion != value)
                {
                    SetChanged();
                }

                _publicDiscussion = value;
            }
        }

        [DataMember(Name = "HasProhibitions")]
        public bool HasProhibitions
        {
            get
            {
                // Null and empty both give false; any other text, even a single space, gives true.
                // The private setter discards values.
                return !string.IsNullOrEmpty(_prohibitions);
            }
            private set { }
        }

        [DataMember(Name = "SubstantiationSourceDate")]
        public DateTime? SubstantiationSourceDate { get; set; }


        /// <summary>
        /// The contract name is "TemplateId", not the property name, so data-contract payloads use
        /// that key.
        /// </summary>
        [DataMember(Name = "TemplateId")]
        public int? CoopTemplateId
        {
            get
            {
                return _coopTemplateId;
            }

            set
            {
                if (value != _coopTemplateId)
                {
                    SetChanged();
                }

                _coopTemplateId = value;
            }
        }

        [DataMember(Name = "CoopTemplateEndDate")]
        public DateTime? CoopTemplateEndDate { get; set; }


        [DataMember(Name = "CreatedFromTemplate")]
        public bool CreatedFromTemplate
        {
            get
            {
                // Both conditions are required: a template id with the cooperative flag off, or
                // the flag on with no template id, gives false.
                return CoopTemplateId.HasValue && _forCooperativeCompetiton;
            }
            private set { }
        }

        [DataMember(Name = "PreliminaryOrderId")]
        public int? PreliminaryOrderId
        {
            get
            {
                return _preliminaryOrderId;
            }

            set
            {
                // Same compare-then-mark rule as the other nullable ids.
                if (value != _preliminaryOrderId)
                    SetChanged();

                _preliminaryOrderId = value;
            }
        }

        [DataMember(Name = "IsPublic")]
        public bool IsPublic { get; set; }

        [DataMember(Name = "IsEnergyService")]
        public bool IsEnergyService { get; set; }

        [DataMember(Name = "OrganizerId")]
        public int? OrganizerId
        {
            get
            {
                return _organizerId;
            }

            set
            {
                // OrganizerName is kept separately and written by Write only while this id is set.
                if (_organizerId != value)
                    SetChanged();

                _organizerId = value;
            }
        }

        [DataMember(Name = "BankingSupportId")]
        public int? BankingSupportId
        {
            get
            {
                return _bankingSupportId;
            }

            set
            {
                if (_bankingSupportId != value)
                    SetChanged();

                _bankingSupportId = value;
            }
        }

        [DataMember(Name = "CompTypeJustificationId")]
        public int? CompTypeJustificationId
        {
            get
            {
                return _compTypeJustificationId;
            }

            set
            {
                // object.Equals on two nullable ints gives the same answer as !=, including two
                // nulls counting as equal.
                if (!object.Equals(_compTypeJustificationId, value))
                    SetChanged();

                _compTypeJustificationId = value;
            }
        }

        [DataMember(Name = "CompTypeJustificationText")]
        public string CompTypeJustificationText
        {
            get
            {
                return _compTypeJustificationText;
            }

            set
            {
                if (!string.Equals(_compTypeJustificationText, value))
                    SetChanged();

                _compTypeJustificationText = value;
            }
        }

        [DataMember(Name = "PeriodTypeText")]
        public string PeriodTypeText
        {
            get
            {
                return _periodTypeText;
            }

            set
            {
                if (!string.Equals(_periodTypeText, value))
                    SetChanged();

                _periodTypeText = value;
            }
        }

        [DataMember(Name = "ReasonForLackOfSMB")]
        public string ReasonForLackOfSMB
        {
            get
            {
                return _reasonForLackOfSMB;
            }

            set
            {
                if (!string.Equals(_reasonForLackOfSMB, value))
                    SetChanged();

                _reasonForLackOfSMB = value;
            }
        }

        [DataMember(Name = "IdentificationCode")]
        public string IdentificationCode
        {
            get
            {
                return _identificationCode;
            }

            set
            {
                if (!string.Equals(_identificationCode, value))
                    SetChanged();

                _identificationCode = value;
            }
        }

        [DataMember(Name = "PurchaseNumber")]
        public int? PurchaseNumber
        {
            get
            {
                return _purchaseNumber;
            }

            set
            {
                // Same compare-then-mark rule as the other nullable ids.
                if (_purchaseNumber != value)
                    SetChanged();

                _purchaseNumber = value;
            }
        }

        [DataMember(Name = "Canceled")]
        public bool Canceled
        {
            get
            {
                return _canceled;
            }

            set
            {
                if (_canceled != value)
                    SetChanged();

                _canceled = value;
            }
        }

        /// <summary>
        /// The contract name is "AuthorizedAgencyIdId" as written, so data-contract payloads carry
        /// this value under that key.
        /// </summary>
        [DataMember(Name = "AuthorizedAgencyIdId")]
        public int? AuthorizedAgencyId
        {
            get
            {
                return _authorizedAgencyId;
            }

            set
            {
                if (_authorizedAgencyId != value)
                    SetChanged();

                _authorizedAgencyId = value;
            }
        }

        /// <summary>
        /// Neither this property nor its field has a DataMember, so the value is kept only by the
        /// binary format and GetCopy.
        /// </summary>
        public bool CentralizedPurchase
        {
            get
            {
                return _centralizedPurchase;
            }

            set
            {
                if (_centralizedPurchase != value)
                    SetChanged();

                _centralizedPurchase = value;
            }
        }

        /// <summary>
        /// Like CentralizedPurchase, carried only by the binary format and GetCopy.
        /// </summary>
        public bool ByEconomy
        {
            get
            {
                return _byEconomy;
            }

            set
            {
                if (_byEconomy != value)
                    SetChanged();

                _byEconomy = value;
            }
        }

        [DataMember(Name = "PlannedExecution")]
        public string PlannedExecution
        {
            get
            {
                return _plannedExecution;
            }

            set
            {
                if (!string.Equals(_plannedExecution, value))
                    SetChanged();

                _plannedExecution = value;
            }
        }

        [DataMember(Name = "EditRezumeId")]
        public int? EditRezumeId
        {
            get
            {
                return _editRezumeId;
            }

            set
            {
                if (_editRezumeId != value)
                    SetChanged();

                _editRezumeId = value;
            }
        }

        [DataMember(Name = "DrugPurchase")]
        public bool DrugPurchase
        {
            get
            {
                return _drugPurchase;
            }

            set
            {
                if (_drugPurchase != value)
                    SetChanged();

                _drugPurchase = value;
            }
        }

        [DataMember(Name = "CoopCompTemplateFirstYear")]
        public int? CoopCompTemplateFirstYear
        {
            get
            {
                // The stored year is used only for positions created from a template; otherwise
                // the plan period year is returned. With CreatedFromTemplate false and a stored
                // year of 5 the getter returns PlanPeriodYear, and it never returns null.
                if (!CreatedFromTemplate || !_coopCompTemplateFirstYear.HasValue)
                    return _planPeriodYear;

                return _coopCompTemplateFirstYear;
            }
            set
            {
                // The setter stores the value as given and does not call SetChanged.
                _coopCompTemplateFirstYear = value;
            }
        }

        public bool CanSendFullQualifierCode { get; set; }

        /// <summary>
        /// Tracked but without a DataMember, so data contracts omit it.
        /// </summary>
        public bool QualifierCodeDetailed
        {
            get
            {
                return _qualifierCodeDetailed;
            }
            set
            {
                if (_qualifierCodeDetailed != value)
                    SetChanged();

                _qualifierCodeDetailed = value;
            }
        }

        /// <summary>
        /// Untracked, and absent from the GetCopy initializer.
        /// </summary>
        public int CreatedFrom { get; set; }

        /// <summary>
		/// Изменение строки. Цем закупку уточняет поставщик
		/// </summary>
		private string _changeDescription;

        public string ChangeDescription
        {
            get
            {
                return _changeDescription;
            }
            set
            {
                // Ordinal, null-safe comparison; Read and GetCopy assign through this setter too.
                if (!string.Equals(_changeDescription, value))
                    SetChanged();

                _changeDescription = value;
            }
        }

        public string QualifierCode
        {
            get
            {
                return _qualifierCode;
            }
            set
            {
                // Ordinal, null-safe comparison; Read and GetCopy assign through this setter too.
                if (!string.Equals(_qualifierCode, value))
                    SetChanged();

                _qualifierCode = value;
            }
        }

        #endregion

        #region Constructor
        public PlanPos1c()
        {
            // Most of these repeat the field initializers. The -1 ids and zeroed amounts give a
            // blank position, and the status pair starts as "NEW" with "Новый".
            _planPosId = -1;
            _rootId = -1;
            _quantity = 0;
            _price = 0;
            _summ = 0;
            _hasNumericAmount = true;
            _prepayment = 0;
            _orderGuarantee = 0;
            _contractGuarantee = 0;
            _planPeriodYear = 0;
            _level = 0;
            _status = "NEW";
            _statusText = "Новый";
            _quantityInCurrentYear = 0;
            _codeGrbs = "000";
            _countRezume = 0;
            // Starting as Added means later setter calls leave State alone, because SetChanged
            // never overrides Added.
            State = UnitState.Added;
        }

        public PlanPos1c(Stream stream)
        {
            // This constructor does not run the parameterless one, so the defaults above are not
            // applied here; field initializers still run, and Read then overwrites the fields and
            // sets State last.
            Read(stream);
        }
        #endregion

        #region ISerializable
        /// <summary>
        /// Must read exactly the sequence Write produces, field by field and type by type; one
        /// missing or extra read shifts every later value. The reader is not disposed, so the
        /// stream stays open for the caller.
        /// </summary>
        public void Read(Stream stream)
        {
            var reader = new BinaryReader(stream);

            _planPosId = reader.ReadInt32();
            _rootId = reader.ReadInt32();
            // Nullable pattern: a boolean presence flag, then the value only when the flag is
            // true. A false flag yields null.
            _grbsId = reader.ReadBoolean() ? reader.ReadInt32() : (int?)null;
            // Strings are length-prefixed by BinaryWriter and ReadString reads that prefix back; a
            // value written as empty comes back as empty, not null.
            _grbs = reader.ReadString();
            _pbsId = reader.ReadBoolean() ? reader.ReadInt32() : (int?)null;
            _pbs = reader.ReadString();
            _customerId = reader.ReadBoolean() ? reader.ReadInt32() : (int?)null;
            _customerName = reader.ReadString();
            _name = reader.ReadString();
            _compType = reader.ReadBoolean() ? reader.ReadInt32() : (int?)null;
            _compSubType = reader.ReadBoolean() ? reader.ReadInt32() : (int?)null;
            _compTypeText = reader.ReadString();
            _compSubTypeText = reader.ReadString();
            _tradeDate = reader.ReadBoolean() ? IOUtils.ReadDateTime(reader) : (DateTime?)null;
            _creationDate = reader.ReadBoolean() ? IOUtils.ReadDateTime(reader) : (DateTime?)null;
            _contractDate = reader.ReadBoolean() ? IOUtils.ReadDateTime(reader) : (DateTime?)null;
            _endContract = reader.ReadBoolean() ? IOUtils.ReadDateTime(reader) : (DateTime?)null;
            _orderDate = reader.ReadBoolean() ? IOUtils.ReadDateTime(reader) : (DateTime?)null;
            _requirementText = reader.ReadString();
            // The amounts come in the order quantity, current-year quantity, price, sum, which
            // differs from the property order and must stay aligned with Write.
            _quantity = reader.ReadDecimal();
            _quantityInCurrentYear = reader.ReadDecimal();
            _price = reader.ReadDecimal();
            _summ = reader.ReadDecimal();
            _enumId = reader.ReadBoolean() ? reader.ReadInt32() : (int?)null;
            _enumName = reader.ReadString();
            _enumCode = reader.ReadString();
            _hasNumericAmount = reader.ReadBoolean();
            _periodTypeId = reader.ReadBoolean() ? reader.ReadInt32() : (int?)null;
            _periodTypeName = reader.ReadString();
            _prepayment = reader.ReadDecimal();
            _orderGuarantee = reader.ReadDecimal();
            _contractGuarantee = reader.ReadDecimal();
            _planPeriodId = reader.ReadInt32();
            _planPeriodYear = reader.ReadInt32();
            _level = reader.ReadInt32();
            _status = reader.ReadString();
            _statusText = reader.ReadString();
            _municipalType = reader.ReadBoolean() ? reader.ReadInt32() : (int?)null;
            _codeGrbs = reader.ReadString();
            _area = reader.ReadString();
            // Fields read under a bare if keep their previous value when the flag is false; on a
            // fresh instance built by the stream constructor that value is null.
            if (reader.ReadBoolean())
                _finansSupportId = reader.ReadInt32();
            _finansSupportText = reader.ReadString();
            _countRezume = reader.ReadInt32();
            _needEditRezume = reader.ReadBoolean();
            _forCooperativeCompetiton = reader.ReadBoolean();
            _comment = reader.ReadString();
            _qualifierCoides = reader.ReadString();
            _oosTenderPostionNumber = reader.ReadString();
            _prohibitions = reader.ReadString();
            if (reader.ReadBoolean())
                _deliveryWorks = reader.ReadInt32();
            _hasOrder = reader.ReadBoolean();
            _prepaymentPercentage = reader.ReadDecimal();
            _orderGuaranteePercentage = reader.ReadDecimal();
            _contractGuaranteePercentage = reader.ReadDecimal();
            if (reader.ReadBoolean())
                _groupId = reader.ReadInt32();
            _groupName = reader.ReadString();
            _posCode = reader.ReadString();
            _candidateProperties = reader.ReadString();
            _bankingSupport = reader.ReadString();
            _countSign = reader.ReadInt32();
            if (reader.ReadBoolean())
                _deliveryDate = IOUtils.ReadDateTime(reader);
            _publicDiscussion = reader.ReadBoolean();
            if (reader.ReadBoolean())
                _placingWayId = reader.ReadInt64();

            if (reader.ReadBoolean())
                SubstantiationSourceDate = IOUtils.ReadDateTime(reader);

            if (reader.ReadBoolean())
                _coopTemplateId = reader.ReadInt32();

            if (reader.ReadBoolean())
                CoopTemplateEndDate = IOUtils.ReadDateTime(reader);

            if (reader.ReadBoolean())
                _preliminaryOrderId = reader.ReadInt32();

            IsPublic = reader.ReadBoolean();
            IsEnergyService = reader.ReadBoolean();

            // Id and name share one flag: with no organizer id, no name is read and OrganizerName
            // stays null.
            if (reader.ReadBoolean())
            {
                _organizerId = reader.ReadInt32();
                OrganizerName = reader.ReadString();
            }

            // Same shared flag for the authorized agency id and name.
            if (reader.ReadBoolean())
            {
                _authorizedAgencyId = reader.ReadInt32();
                AuthorizedAgencyName = reader.ReadString();
            }

            if (reader.ReadBoolean())
                _bankingSupportId = reader.ReadInt32();

            if (reader.ReadBoolean())
                _compTypeJustificationId = reader.ReadInt32();

            _compTypeJustificationText = reader.ReadString();
            _periodTypeText = reader.ReadString();
            _reasonForLackOfSMB = reader.ReadString();
            _identificationCode = reader.ReadString();
            _canceled = reader.ReadBoolean();

            if (reader.ReadBoolean())
                _purchaseNumber = reader.ReadInt32();

            _centralizedPurchase = reader.ReadBoolean();
            _byEconomy = reader.ReadBoolean();
            _plannedExecution = reader.ReadString();

            if (reader.ReadBoolean())
                _editRezumeId = reader.ReadInt32();

            EisCode = reader.ReadString();
            _drugPurchase = reader.ReadBoolean();

            if (reader.ReadBoolean())
                _coopCompTemplateFirstYear = reader.ReadInt32();

            UseTruInfo = reader.ReadBoolean();

            CanSendFullQualifierCode = reader.ReadBoolean();

            // These three go through tracked setters, which may call SetChanged while State still
            // holds a default, so they must stay before the State read that follows.
            QualifierCodeDetailed = reader.ReadBoolean();

            CreatedFrom = reader.ReadInt32();
            ChangeDescription = reader.ReadString();
            QualifierCode = reader.ReadString();

            // State is read last and overrides whatever the setter calls above did; the integer is
            // cast without a range check.
            State = (UnitState)reader.ReadInt32();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            // The new object is built entirely from the stream; this instance is neither read from
            // nor changed.
            return new PlanPos1c(stream);
        }

        /// <summary>
        /// Write order defines the binary layout Read expects; any field added here must be added
        /// to Read at the same position. The writer is not disposed, so the stream is left open.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            // Non-nullable values are written bare, with no presence flag.
            writer.Write(_planPosId);
            writer.Write(_rootId);
            // Nullable pattern: a presence flag, then the value only when present, matching Read.
            writer.Write(_grbsId != null);
            if (_grbsId != null)
                writer.Write(_grbsId.Value);

            // BinaryWriter.Write(string) rejects null, so strings are replaced with empty text;
            // after a round trip a null string comes back empty.
            writer.Write(_grbs ?? string.Empty);
            writer.Write(_pbsId != null);
            if (_pbsId != null)
                writer.Write(_pbsId.Value);

            writer.Write(_pbs ?? string.Empty);
            writer.Write(_customerId != null);
            if (_customerId != null)
                writer.Write(_customerId.Value);

            writer.Write(_customerName ?? string.Empty);
            writer.Write(_name ?? string.Empty);
            writer.Write(_compType != null);
            if (_compType != null)
                writer.Write(_compType.Value);

            writer.Write(_compSubType != null);
            if (_compSubType != null)
                writer.Write(_compSubType.Value);
            writer.Write(_compTypeText ?? string.Empty);
            writer.Write(_compSubTypeText ?? string.Empty);

            writer.Write(_tradeDate != null);
            if (_tradeDate != null)
                IOUtils.Write(writer, _tradeDate.Value);

            writer.Write(_creationDate != null);
            if (_creationDate != null)
                IOUtils.Write(writer, _creationDate.Value);

            writer.Write(_contractDate != null);
            if (_contractDate != null)
                IOUtils.Write(writer, _contractDate.Value);

            writer.Write(_endContract != null);
            if (_endContract != null)
                IOUtils.Write(writer, _endContract.Value);

            writer.Write(_orderDate != null);
            if (_orderDate != null)
                IOUtils.Write(writer, _orderDate.Value);

            writer.Write(_requirementText ?? string.Empty);
            // Same order as Read: quantity, current-year quantity, price, sum.
            writer.Write(_quantity);
            writer.Write(_quantityInCurrentYear);
            writer.Write(_price);
            writer.Write(_summ);

            writer.Write((_enumId != null) ? true : false);
            if (_enumId != null)
                writer.Write(_enumId.Value);

            writer.Write(_enumName ?? string.Empty);
            writer.Write(_enumCode ?? string.Empty);
            writer.Write(_hasNumericAmount);

            writer.Write(_periodTypeId != null);
            if (_periodTypeId != null)
                writer.Write(_periodTypeId.Value);

            writer.Write(_periodTypeName ?? string.Empty);
            writer.Write(_prepayment);
            writer.Write(_orderGuarantee);
            writer.Write(_contractGuarantee);
            writer.Write(_planPeriodId);
            writer.Write(_planPeriodYear);
            writer.Write(_level);
            writer.Write(_status);
            writer.Write(_statusText);

            writer.Write(_municipalType != null);
            if (_municipalType != null)
                writer.Write(_municipalType.Value);

            // A null code is written as "000", the same default the constructor uses.
            writer.Write(_codeGrbs ?? "000");
            writer.Write(_area ?? string.Empty);

            writer.Write(_finansSupportId != null);
            if (_finansSupportId != null)
                writer.Write(_finansSupportId.Value);

            writer.Write(_finansSupportText ?? string.Empty);
            writer.Write(_countRezume);
            writer.Write(_needEditRezume);

            writer.Write(_forCooperativeCompetiton);
            writer.Write(_comment ?? string.Empty);
            writer.Write(_qualifierCoides ?? string.Empty);
            writer.Write(_oosTenderPostionNumber ?? string.Empty);
            writer.Write(_prohibitions ?? string.Empty);

            writer.Write(_deliveryWorks != null);
            if (_deliveryWorks != null)
                writer.Write(_deliveryWorks.Value);

            writer.Write(_hasOrder);
            writer.Write(_prepaymentPercentage);
            writer.Write(_orderGuaranteePercentage);
            writer.Write(_contractGuaranteePercentage);

            writer.Write(_groupId != null);
            if (_groupId != null)
                writer.Write(_groupId.Value);

            writer.Write(_groupName ?? string.Empty);
            writer.Write(_posCode ?? string.Empty);
            writer.Write(_candidateProperties ?? string.Empty);
            writer.Write(_bankingSupport ?? string.Empty);
            writer.Write(_countSign);

            writer.Write(_deliveryDate != null);
            if (_deliveryDate != null)
                IOUtils.Write(writer, _deliveryDate.Value);

            writer.Write(_publicDiscussion);
            writer.Write(_placingWayId != null);
            if (_placingWayId != null)
                writer.Write(_placingWayId.Value);

            writer.Write(SubstantiationSourceDate != null);
            if (SubstantiationSourceDate != null)
                IOUtils.Write(writer, SubstantiationSourceDate.Value);

            writer.Write(_coopTemplateId != null);
            if (_coopTemplateId != null)
                writer.Write(_coopTemplateId.Value);

            writer.Write(CoopTemplateEndDate != null);
            if (CoopTemplateEndDate != null)
                IOUtils.Write(writer, CoopTemplateEndDate.Value);

            writer.Write(_preliminaryOrderId != null);
            if (_preliminaryOrderId != null)
                writer.Write(_preliminaryOrderId.Value);

            writer.Write(IsPublic);
            writer.Write(IsEnergyService);

            // The name is written only together with the id, mirroring the shared flag in Read.
            writer.Write(_organizerId != null);
            if (_organizerId != null)
            {
                writer.Write(_organizerId.Value);
                writer.Write(OrganizerName ?? string.Empty);
            }

            writer.Write(_authorizedAgencyId != null);
            if (_authorizedAgencyId != null)
            {
                writer.Write(_authorizedAgencyId.Value);
                writer.Write(AuthorizedAgencyName ?? string.Empty);
            }

            writer.Write(_bankingSupportId != null);
            if (_bankingSupportId != null)
                writer.Write(_bankingSupportId.Value);

            writer.Write(_compTypeJustificationId != null);
            if (_compTypeJustificationId != null)
                writer.Write(_compTypeJustificationId.Value);

            writer.Write(_compTypeJustificationText ?? string.Empty);
            writer.Write(_periodTypeText ?? string.Empty);
            writer.Write(_reasonForLackOfSMB ?? string.Empty);
            writer.Write(_identificationCode ?? string.Empty);

            writer.Write(_canceled);

            writer.Write(_purchaseNumber != null);
            if (_purchaseNumber != null)
                writer.Write(_purchaseNumber.Value);

            writer.Write(_centralizedPurchase);
            writer.Write(_byEconomy);
            writer.Write(_plannedExecution ?? string.Empty);

            writer.Write(_editRezumeId != null);
            if (_editRezumeId != null)
                writer.Write(_editRezumeId.Value);

            writer.Write(EisCode ?? string.Empty);
            writer.Write(_drugPurchase);

            writer.Write(_coopCompTemplateFirstYear != null);
            if (_coopCompTemplateFirstYear != null)
                writer.Write(_coopCompTemplateFirstYear.Value);

            writer.Write(UseTruInfo);
            writer.Write(CanSendFullQualifierCode);
            writer.Write(QualifierCodeDetailed);

            writer.Write(CreatedFrom);
            writer.Write(ChangeDescription ?? string.Empty);
            writer.Write(QualifierCode ?? string.Empty);

            // State goes last as an int, matching the final read in Read.
            writer.Write((int)State);
        }
        #endregion

        /// <summary>
        /// Визуальная отметка об удалении позиции
        /// </summary>
        public void Delete()
        {
            // Deletion applies even to an Added position. Any later tracked setter change calls
            // SetChanged, which turns Deleted into Changed.
            State = UnitState.Deleted;
        }

        /// <summary>
        /// Визуальная отметка об изменении позиции
        /// </summary>
        public void SetChanged()
        {
            // Added stays Added, so a new position is not reported as changed. Every other state,
            // Deleted included, becomes Changed.
            if (State != UnitState.Added)
                State = UnitState.Changed;
        }

        public void SetUnchanged()
        {
            // After this, the next tracked change moves State to Changed; it also drops an Added
            // mark.
            State = UnitState.Unchanged;
        }

        public void New()
        {
            // Once Added, SetChanged keeps this state until SetUnchanged or Delete replaces it.
            State = UnitState.Added;
        }

        /// <summary>
        /// Корень версии ПЗ
        /// </summary>
        [DataMember(Name = "_rootId")]
        private int _rootId = -1;

        /// <summary>
        /// These name fields start empty, so GRBS, PBS and CustomerName return empty rather than
        /// null when an id is set but no name has been given.
        /// </summary>
        [DataMember(Name = "_grbs")]
        private string _grbs = string.Empty;

        [DataMember(Name = "_pbs")]
        private string _pbs = string.Empty;

        [DataMember(Name = "_customerName")]
        private string _customerName = string.Empty;

        [DataMember(Name = "_name")]
        private string _name = string.Empty;

        [DataMember(Name = "_requirementText")]
        private string _requirementText = string.Empty;
		
        /// <summary>
        /// Starts empty and is written with null mapped to empty.
        /// </summary>
        [DataMember(Name = "_qualifierCoides")]
        private string _qualifierCoides = string.Empty;

        [DataMember(Name = "_oosTenderPostionNumber")]
        private string _oosTenderPostionNumber = string.Empty;

        /// <summary>
		/// Текст описания вида работ, товаров и услуг (ТРУ)
		/// </summary>
		private string _qualifierCode;

        /// <summary>
        /// Backing field for QualifierCodeDetailed; it starts false.
        /// </summary>
        private bool _qualifierCodeDetailed;

        public PlanPos1c GetCopy()
        {
            // The parameterless constructor runs first, so State is Added while the initializer
            // assigns ChangeDescription, QualifierCode and QualifierCodeDetailed through their
            // setters and SetChanged has no effect. State = State must stay last, or those setters
            // could overwrite it. SubstantiationSourceDate and CreatedFrom are not listed, so the
            // copy holds null and 0 for them.
            return new PlanPos1c
            {
                _price = _price,
                _codeGrbs = _codeGrbs,
                _area = _area,
                _comment = _comment,
                _compSubType = _compSubType,
                _compSubTypeText = _compSubTypeText,
                _compType = _compType,
                _compTypeText = _compTypeText,
                _contractDate = _contractDate,
                _contractGuarantee = _contractGuarantee,
                _contractGuaranteePercentage = _contractGuaranteePercentage,
                _countRezume = _countRezume,
                _creationDate = _creationDate,
                _customerId = _customerId,
                _customerName = _customerName,
                _endContract = _endContract,
                _enumCode = _enumCode,
                _enumId = _enumId,
                _enumName = _enumName,
                _finansSupportId = _finansSupportId,
                _finansSupportText = _finansSupportText,
                _forCooperativeCompetiton = _forCooperativeCompetiton,
                _grbs = _grbs,
                _grbsId = _grbsId,
                _hasNumericAmount = _hasNumericAmount,
                _hasOrder = _hasOrder,
                _level = _level,
                _municipalType = _municipalType,
                _name = _name,
                _needEditRezume = _needEditRezume,
                _oosTenderPostionNumber = _oosTenderPostionNumber,
                _orderDate = _orderDate,
                _orderGuarantee = _orderGuarantee,
                _orderGuaranteePercentage = _orderGuaranteePercentage,
                _pbs = _pbs,
                _pbsId = _pbsId,
                _periodTypeId = _periodTypeId,
                _periodTypeName = _periodTypeName,
                _planPeriodId = _planPeriodId,
                _planPeriodYear = _planPeriodYear,
                _planPosId = _planPosId,
                _prepayment = _prepayment,
                _prepaymentPercentage = _prepaymentPercentage,
                _prohibitions = _prohibitions,
                _deliveryWorks = _deliveryWorks,
                _qualifierCoides = _qualifierCoides,
                _quantity = _quantity,
                _quantityInCurrentYear = _quantityInCurrentYear,
                _requirementText = _requirementText,
                _rootId = _rootId,
                _status = _status,
                _statusText = _statusText,
                _summ = _summ,
                _tradeDate = _tradeDate,
                _groupId = _groupId,
                _groupName = _groupName,
                _posCode = _posCode,
                _candidateProperties = _candidateProperties,
                _bankingSupport = _bankingSupport,
                _countSign = _countSign,
                _deliveryDate = _deliveryDate,
                _publicDiscussion = _publicDiscussion,
                _placingWayId = _placingWayId,
                IsPublic = IsPublic,
                IsEnergyService = IsEnergyService,
                _identificationCode = _identificationCode,
                _reasonForLackOfSMB = _reasonForLackOfSMB,
                _purchaseNumber = _purchaseNumber,
                _bankingSupportId = _bankingSupportId,
                _compTypeJustificationId = _compTypeJustificationId,
                _compTypeJustificationText = _compTypeJustificationText,
                _coopTemplateId = _coopTemplateId,
                CoopTemplateEndDate = CoopTemplateEndDate,
                _preliminaryOrderId = _preliminaryOrderId,
                _organizerId = _organizerId,
                _periodTypeText = _periodTypeText,
                _canceled = _canceled,
                _authorizedAgencyId = _authorizedAgencyId,
                _centralizedPurchase = _centralizedPurchase,
                _byEconomy = _byEconomy,
                OrganizerName = OrganizerName,
                AuthorizedAgencyName = AuthorizedAgencyName,
                _plannedExecution = _plannedExecution,
                _editRezumeId = _editRezumeId,
                EisCode = EisCode,
                _drugPurchase = _drugPurchase,
                _coopCompTemplateFirstYear = _coopCompTemplateFirstYear,
                UseTruInfo = UseTruInfo,
                CanSendFullQualifierCode = CanSendFullQualifierCode,
                QualifierCodeDetailed = QualifierCodeDetailed,
                ChangeDescription = ChangeDescription,
                QualifierCode = QualifierCode,
                State = State
            };
        }

        /// <summary>
        /// Обнуление полей при создании новой позиции из шаблона
        /// </summary>
        public void Clear()
        {
            // Fields are assigned directly, so no per-field SetChanged runs; one call at the end
            // marks the position once. Identifiers, names, dates, type, Summ and Level are
            // untouched, so Summ keeps its old value while Price and Quantity become 0.
            _price = 0;
            _contractGuarantee = 0;
            _contractGuaranteePercentage = 0;
            _enumCode = string.Empty;
            _enumId = null;
            _enumName = string.Empty;
            _finansSupportId = null;
            _finansSupportText = string.Empty;
            _orderGuarantee = 0;
            _orderGuaranteePercentage = 0;
            _periodTypeId = null;
            _periodTypeName = string.Empty;
            _prepayment = 0;
            _prepaymentPercentage = 0;
            _prohibitions = string.Empty;
            _quantity = 0;
            _quantityInCurrentYear = 0;
            _requirementText = string.Empty;
            _groupId = null;
            _groupName = string.Empty;
            _candidateProperties = string.Empty;
            _bankingSupport = string.Empty;
            _forCooperativeCompetiton = false;
            _publicDiscussion = false;
            _placingWayId = null;
            _purchaseNumber = null;
            _bankingSupportId = null;
            _compTypeJustificationText = string.Empty;
            _compTypeJustificationId = null;

            // On an Added position this leaves State as Added; otherwise it becomes Changed.
            SetChanged();
        }

        public static void ParseCompType(string str, out int? type, out int? subType)
        {
            // Both outputs start null so every path leaves them assigned; null or empty input
            // returns here with both null.
            type = null;
            subType = null;

            if (!string.IsNullOrEmpty(str))
            {
                // Splits on single spaces: "5 2" gives type 5 and subtype 2, "5" or "5 " gives
                // type 5 with no subtype, and "5 2 9" ignores the third part. A leading space
                // leaves an empty first part, which Convert.ToInt32 rejects with FormatException.
                var ids = str.Split(' ');
                type = ((ids.Length == 0) ? null : (int?)Convert.ToInt32(ids[0]));
                subType = ids.Length > 1 && !string.IsNullOrEmpty(ids[1]) ? (int?)Convert.ToInt32(ids[1]) : (int?)null;
            }
        }

        public void ReCountSumm()
        {
            // Writes the field directly, bypassing the Summ setter, so neither clamping nor
            // SetChanged happens. Price 10.5 and quantity 3 give 31.5.
            _summ = MathUtils.Round(_price * _quantity, 2);
        }

        public void ReCountPrice()
        {
            // A zero or negative quantity gives price 0 instead of dividing. Rounding to 2 places
            // means a sum of 100 over quantity 3 gives 33.33, and ReCountSumm would then produce
            // 99.99, not 100. Like ReCountSumm, it writes the field directly and leaves State
            // unchanged.
            _price = (_quantity > 0 ? MathUtils.Round(_summ / _quantity, 2) : 0);
        }
    }
}
