/*
 * Holds one purchase plan entry as a flat set of fields with change tracking and a hand-written
 * binary format. Most property setters compare the old and new values and call SetState or
 * SetChanged, which move State to Changed unless the entry is Added (and, for SetState, unless it
 * is Deleted). Several display-text setters assign without any tracking. Write emits every field
 * in a fixed order, with nullable values as a presence flag followed by the value, and Read
 * consumes exactly that order and takes State last; both the stream constructor and OutRead rely
 * on Read. GetCopy and Clear work on the fields directly and bypass most setters.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Plan
{
    /// <summary>
    /// Запись плана
    /// </summary>
    [DataContract]
    public class SimplePlanPos : ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        #region Поля

        /// <summary>
        /// Код записи
        /// </summary>
        [DataMember]
        private int _planPosId = -1;

        /// <summary>
        /// Код группы записей
        /// </summary>
        [DataMember]
        private int _rootId = -1;

        /// <summary>
        /// Код ГРБС
        /// </summary>
        [DataMember]
        private int? _grbsId;

        /// <summary>
        /// ГРБС
        /// </summary>
        [DataMember]
        private string _grbs = string.Empty;

        /// <summary>
        /// Код ПБС
        /// </summary>
        [DataMember]
        private int? _pbsId;

        /// <summary>
        /// ПБС
        /// </summary>
        [DataMember]
        private string _pbs = string.Empty;

        /// <summary>
        /// Код организации
        /// </summary>
        [DataMember]
        private int? _customerId;

        /// <summary>
        /// Название организации
        /// </summary>
        [DataMember]
        private string _customerName = string.Empty;

        /// <summary>
        /// Краткое описание
        /// </summary>
        [DataMember]
        private string _name = string.Empty;

        /// <summary>
        /// Код способа закупки
        /// </summary>
        [DataMember]
        private int? _compType;

        /// <summary>
        /// Подстатья
        /// </summary>
        [DataMember]
        private int? _compSubType;

        /// <summary>
        /// Название способа закупки
        /// </summary>
        [DataMember]
        private string _compTypeText;

        /// <summary>
        /// Подстатья расходов
        /// </summary>
        [DataMember]
        private string _compSubTypeText;

        /// <summary>
        /// Дата проведения конкурсных процедур
        /// </summary>
        [DataMember]
        private DateTime? _tradeDate;

        /// <summary>
        /// Дата заключения контракта
        /// </summary>
        [DataMember]
        private DateTime? _contractDate;

        /// <summary>
        /// Дата конца действия контракта
        /// </summary>
        [DataMember]
        private DateTime? _endContract;

        /// <summary>
        /// Дата заявки
        /// </summary>
        [DataMember]
        private DateTime? _orderDate;

        /// <summary>
        /// Требования к товару (работам, услугам)
        /// </summary>
        [DataMember]
        private string _requirementText = string.Empty;

        /// <summary>
        /// Сумма лота
        /// </summary>
        [DataMember]
        private decimal _summ;

        /// <summary>
        /// Сумма лота есть число
        /// </summary>
        [DataMember]
        private bool _hasNumericAmount = true;

        /// <summary>
        /// Тип периода
        /// </summary>
        [DataMember]
        private int? _periodTypeId;

        /// <summary>
        /// Название типа переода
        /// </summary>
        [DataMember]
        private string _periodTypeName = string.Empty;

        /// <summary>
        /// Аванс
        /// </summary>
        [DataMember]
        private decimal _prepayment;

        /// <summary>
        /// Обеспечение заявки
        /// </summary>
        [DataMember]
        private decimal _orderGuarantee;

        /// <summary>
        /// Обеспечение контракта
        /// </summary>
        [DataMember]
        private decimal _contractGuarantee;

        /// <summary>
        /// Код плана
        /// </summary>
        [DataMember]
        private int _planPeriodId;

        /// <summary>
        /// Год плана
        /// </summary>
        [DataMember]
        private int _planPeriodYear;

        /// <summary>
        /// Уровень несущий в себе информацию об иерархической связи 0 нет 1 есть
        /// </summary>
        [DataMember]
        public int Level { get; set; }

        /// <summary>
        /// Схемы финансирования
        /// </summary>
        [DataMember]
        private int? _municipalType;

        /// <summary>
        /// Код статуса
        /// </summary>
        [DataMember]
        public string Status { get; set; } = "NEW";

        /// <summary>
        /// Название статуса
        /// </summary>
        [DataMember]
        public string StatusText { get; set; } = "Новый";

        /// <summary>
        /// Код экономического раздела
        /// </summary>
        [DataMember]
        private string _codeGrbs = "000";

        /// <summary>
        /// Регион финансирования
        /// </summary>
        [DataMember]
        private string _area = string.Empty;

        /// <summary>
        /// Код субъекта взаимодействия с бюджетом
        /// </summary>
        [DataMember]
        private int? _finansSupportId;

        /// <summary>
        /// Название субъекта взаимодействия с бюджетом
        /// </summary>
        [DataMember]
        private string _finansSupportText = string.Empty;

        /// <summary>
        /// Количество проектов расходов
        /// </summary>
        [DataMember]
        public int CountRezume { get; set; }

        /// <summary>
        /// Режим редактирования (без расчета, без проектов), 1 - распределять без проектов, 2 - редактировать только проекты, 0 - все изменения
        /// </summary>
        [DataMember]
        public int? EditMode { get; set; } = 0;

        /// <summary>
        /// Признак необходимости передавать проекты расходов
        /// </summary>
        [DataMember]
        public bool NeedEditRezume { get; set; }

        /// <summary>
        /// Закупка среди СМП и СОНО
        /// </summary>
        [DataMember]
        private bool _forCooperativeCompetiton;

        /// <summary>
        /// Коментарий
        /// </summary>
        [DataMember]
        private string _comment;

        /// <summary>
        /// Идентификаторы кодов ОКПД слитные
        /// </summary>
        [DataMember]
        private string _qualifierCoides = string.Empty;

        /// <summary>
        /// Идентификатор извещения по данной закупочной позиции на сайте
        /// </summary>
        [DataMember]
        private string _oosTenderPostionNumber = string.Empty;

        /// <summary>
        /// Запреты, в слитом виде
        /// </summary>
        [DataMember]
        private string _prohibitions;

        /// <summary>
        /// Код варианта доставки, монтажа или выполнение работ
        /// </summary>
        [DataMember]
        private int? _deliveryWorks;

        /// <summary>
        /// Есть заявка
        /// </summary>
        [DataMember]
        public bool HasOrder { get; set; }

        /// <summary>
        /// Код группирующего критерия
        /// </summary>
        [DataMember]
        private int? _groupId;

        /// <summary>
        /// Название группирующего критерия
        /// </summary>
        [DataMember]
        private string _groupName;

        /// <summary>
        /// Код позиции
        /// </summary>
        [DataMember]
        private string _posCode;

        /// <summary>
        /// Финансовое обеспечение
        /// </summary>
        [DataMember]
        private string _bankingSupport;

        /// <summary>
        /// Кол-во подписей по группе
        /// </summary>
        [DataMember]
        public int CountSign { get; set; }

        /// <summary>
        /// Признак редактирования по правам
        /// </summary>
        [DataMember]
        public bool EditByPermissions { get; set; } = true;

        /// <summary>
        /// Процент аванса
        /// </summary>
        [DataMember]
        private decimal _prepaymentPercentage;

        /// <summary>
        /// Процент обеспечения заявки
        /// </summary>
        [DataMember]
        private decimal _orderGuaranteePercentage;

        /// <summary>
        /// Процент обеспечения контракта
        /// </summary>
        [DataMember]
        private decimal _contractGuaranteePercentage;

        /// <summary>
        /// Дата поставки
        /// </summary>
        [DataMember]
        private DateTime? _deliveryDate;

        /// <summary>
        /// Признак публичного обсуждения
        /// </summary>
        [DataMember]
        private bool _publicDiscussion;

        /// <summary>
        /// Код способа размещения
        /// </summary>
        [DataMember]
        private long? _placingWayId;

        /// <summary>
        /// Код шаблона взаимодействия с поставщиком
        /// </summary>
        [DataMember]
        private int? _coopTemplateId;

        /// <summary>
        /// Код предварительного заказа
        /// </summary>
        [DataMember]
        private int? _preliminaryOrderId;

        /// <summary>
        /// Код организатора
        /// </summary>
        [DataMember]
        private int? _organizerId;

        /// <summary>
        /// Код уполномоченного учреждения
        /// </summary>
        [DataMember]
        private int? _authorizedAgencyId;

        /// <summary>
        /// Идентификатор источника финансового обеспечения
        /// </summary>
        [DataMember]
        private int? _bankingSupportId;

        /// <summary>
        /// Обоснование способа закупки
        /// </summary>
        [DataMember]
        private string _compTypeJustificationText;

        /// <summary>
        /// Идентификатор обоснования способа закупки
        /// </summary>
        [DataMember]
        private int? _compTypeJustificationId;

        /// <summary>
        /// Описание периода размещения закупки
        /// </summary>
        [DataMember]
        private string _periodTypeText;

        /// <summary>
        /// Обоснование отсутствия доли закупок СМБ
        /// </summary>
        [DataMember]
        private string _reasonForLackOfSMB;

        /// <summary>
        /// Обоснование отсутствия документа
        /// </summary>
        [DataMember]
        private string _reasonForLackOfChecklist;

        /// <summary>
        /// Идентификационный код закупки
        /// </summary>
        [DataMember]
        private string _identificationCode;

        /// <summary>
        /// Закупка отменена
        /// </summary>
        [DataMember]
        private bool _canceled;

        /// <summary>
        /// Номер закупки
        /// </summary>
        [DataMember]
        private int? _purchaseNumber;

        /// <summary>
        /// Признак того, что позиция перенесена из ОС
        /// </summary>
        [DataMember]
        private bool _fromOOS;

        /// <summary>
        /// Neither this field nor CentralizedPurchase has a DataMember attribute, so data-contract
        /// serialization skips the value. It travels only through Read, Write and GetCopy.
        /// </summary>
        private bool _centralizedPurchase;

        /// <summary>
        /// Like _centralizedPurchase, this has no DataMember on either the field or ByEconomy, so
        /// only the binary format and GetCopy carry it.
        /// </summary>
        private bool _byEconomy;

        /// <summary>
        /// Обоснование содержания и сроки исполнения
        /// </summary>
        [DataMember]
        private string _plannedExecution;

        /// <summary>
        /// Код проекта расходов для редактирования
        /// </summary>
        [DataMember]
        private int? _editRezumeId;

        /// <summary>
        /// Закупка лекарственных средств
        /// </summary>
        [DataMember]
        private bool _drugPurchase;

        /// <summary>
        /// Год первой публикации закупки
        /// </summary>
        [DataMember]
        private int? _coopCompTemplateFirstYear;

        /// <summary>
        /// This has no DataMember attribute. Read, Write and GetCopy reach it only through the
        /// QualifierCodeDetailed setter, which calls SetState.
        /// </summary>
        private bool _qualifierCodeDetailed;

        /// <summary>
        /// This is not marked for data-contract serialization. Write stores null as an empty
        /// string, so after a binary round trip a null description comes back as empty.
        /// </summary>
        private string _changeDescription;

        /// <summary>
        /// This has no DataMember attribute. FailedConsequenceType, FailedConsequenceType0 and
        /// FailedConsequenceType1 all read and write this single flag.
        /// </summary>
        private bool _failedConsequenceType;

        /// <summary>
        /// This has no DataMember attribute. In the binary format the id is flagged, and
        /// NationalProject is stored only when the id has a value.
        /// </summary>
        private int? _nationalProjectId;

        #endregion

        #region Текущее состояние

        /// <summary>
        /// Код записи
        /// </summary>
        [DataMember]
        public int PlanPosId
        {
            get { return _planPosId; }
            set
            {
                // SetState compares against the field before the assignment below replaces it, so
                // it has to come first. It marks the entry Changed only when the values differ and
                // State is neither Added nor Deleted.
                SetState(_planPosId, value);
                _planPosId = value;
            }
        }

        /// <summary>
        /// Код группы записей
        /// </summary>
        [DataMember]
        public int RootId
        {
            get { return _rootId; }
            set
            {
                SetState(_rootId, value);
                _rootId = value;
            }
        }

        /// <summary>
        /// Код ГРБС
        /// </summary>
        [DataMember]
        public int? GRBSId
        {
            get { return _grbsId; }
            set
            {
                SetState(_grbsId, value);
                _grbsId = value;
            }
        }

        /// <summary>
        /// ГРБС
        /// </summary>
        [DataMember]
        public string GRBS
        {
            get
            {
                // The name is hidden while the id is null: after GRBSId is set to null this
                // returns an empty string even though _grbs still holds the old text.
                if (!_grbsId.HasValue)
                    return string.Empty;
                return _grbs;
            }
            // This assigns without SetState, so changing only the name never moves State to
            // Changed.
            set { _grbs = value; }
        }

        /// <summary>
        /// Код ПБС
        /// </summary>
        [DataMember]
        public int? PBSId
        {
            get { return _pbsId; }
            set
            {
                SetState(_pbsId, value);
                _pbsId = value;
            }
        }

        /// <summary>
        /// ПБС
        /// </summary>
        [DataMember]
        public string PBS
        {
            get
            {
                // This follows the same rule as GRBS: the name reads as empty while PBSId is null,
                // and the setter below is untracked.
                if (!_pbsId.HasValue)
                    return string.Empty;
                return _pbs;
            }
            set { _pbs = value; }
        }

        /// <summary>
        /// Краткое описание
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return _name; }
            set
            {
                SetState(_name, value);
                _name = value;
            }
        }

        /// <summary>
        /// Код способа закупки
        /// </summary>
        [DataMember]
        public int? CompType
        {
            get { return _compType; }
            set
            {
                SetState(_compType, value);
                _compType = value;
            }
        }

        /// <summary>
        /// Подстатья
        /// </summary>
        [DataMember]
        public int? CompSubType
        {
            get { return _compSubType; }
            set
            {
                SetState(_compSubType, value);
                _compSubType = value;
            }
        }

        /// <summary>
        /// Полный код способа закупки (код и подстатья через пробел)
        /// </summary>
        [DataMember]
        public string CompTypeFullId
        {
            get
            {
                // The code is built from both parts. For example, _compType 5 with _compSubType 12
                // gives "5 12", and 5 with no subtype gives "5". A subtype without a type is
                // dropped and the result is an empty string.
                if (_compType.HasValue)
                {
                    if (!_compSubType.HasValue)
                        return _compType.Value.ToString();
                    return string.Format("{0} {1}", _compType.Value, _compSubType.Value);
                }
                return string.Empty;
            }
            set
            {
                int? type, subType;
                // ParseCompType throws on a non-numeric part before either property is assigned,
                // so a bad string leaves both codes unchanged.
                ParseCompType(value, out type, out subType);
                // Assigning through the properties rather than the fields lets SetState track each
                // part. A null or empty value clears both codes.
                CompType = type;
                CompSubType = subType;
            }
        }

        /// <summary>
        /// Полное название способа закупки
        /// </summary>
        [DataMember]
        public string CompTypeFullText
        {
            // The separating space is always present, so with both texts null the result is a
            // single space rather than an empty string.
            get { return (_compTypeText ?? string.Empty) + " " + (_compSubTypeText ?? string.Empty); }
            // The empty setter discards whatever is assigned, including values written during
            // data-contract deserialization. The text is always rebuilt from the two fields.
            private set { }
        }

        /// <summary>
        /// Дата проведения конкурсных процедур
        /// </summary>
        [DataMember]
        public DateTime? TradeDate
        {
            get { return _tradeDate; }
            set
            {
                // TradeDate also feeds CurrentYear, and through it CrossYear, so changing it can
                // flip CrossYear.
                SetState(_tradeDate, value);
                _tradeDate = value;
            }
        }

        /// <summary>
        /// Дата создания
        /// </summary>
        [DataMember]
        public DateTime? CreationDate { get; set; }

        /// <summary>
        /// Дата заключения контракта
        /// </summary>
        [DataMember]
        public DateTime? ContractDate
        {
            get { return _contractDate; }
            set
            {
                SetState(_contractDate, value);
                _contractDate = value;
            }
        }

        /// <summary>
        /// Дата конца действия контракта
        /// </summary>
        [DataMember]
        public DateTime? EndContract
        {
            get { return _endContract; }
            set
            {
                // CrossYear compares this date's year with CurrentYear.
                SetState(_endContract, value);
                _endContract = value;
            }
        }

        /// <summary>
        /// Дата заявки
        /// </summary>
        [DataMember]
        public DateTime? OrderDate
        {
            get { return _orderDate; }
            set
            {
                SetState(_orderDate, value);
                _orderDate = value;
            }
        }

        /// <summary>
        /// Требования к товару (работам, услугам)
        /// </summary>
        [DataMember]
        public string RequirementText
        {
            get { return _requirementText; }
            set
            {
                SetState(_requirementText, value);
                _requirementText = value;
            }
        }

        /// <summary>
        /// Сумма лота
        /// </summary>
        [DataMember]
        public decimal Summ
        {
            get { return _summ; }
            set
            {
                // Negative amounts are clamped before the comparison, so assigning -5 stores 0.
                if (value < 0)
                    value = 0;
                // Only the incoming value passes through MathUtils.Round(…, 2); the old _summ is
                // compared as stored. The unrounded new value is what gets kept, and Write stores
                // it that way too.
                if (_summ != MathUtils.Round(value, 2))
                    SetChanged();
                _summ = value;
            }
        }

        /// <summary>
        /// Сумма лота есть число
        /// </summary>
        [DataMember]
        public bool HasNumericAmount
        {
            get { return _hasNumericAmount; }
            set
            {
                // This setter uses SetChanged rather than SetState. A Deleted entry is therefore
                // moved to Changed here, whereas SetState-based setters leave Deleted untouched.
                if (_hasNumericAmount != value)
                    SetChanged();
                _hasNumericAmount = value;
            }
        }

        /// <summary>
        /// Тип периода
        /// </summary>
        [DataMember]
        public int? PeriodTypeId
        {
            get { return _periodTypeId; }
            set
            {
                // On nullables, != is true when exactly one side is null or both values differ.
                // Assigning null over null flags nothing.
                if (_periodTypeId != value)
                    SetChanged();
                _periodTypeId = value;
            }
        }

        /// <summary>
        /// Название типа периода
        /// </summary>
        [DataMember]
        public string PeriodTypeName
        {
            get
            {
                // Like GRBS, the name reads as empty while PeriodTypeId is null, whatever
                // _periodTypeName holds.
                if (!_periodTypeId.HasValue)
                    return string.Empty;
                return _periodTypeName;
            }
            // The setter is untracked; the name alone never marks the entry changed.
            set { _periodTypeName = value; }
        }

        /// <summary>
        /// Аванс
        /// </summary>
        [DataMember]
        public decimal Prepayment
        {
            get { return _prepayment; }
            set
            {
                // The clamping matches Summ, but here both the old and the new values pass through
                // MathUtils.Round(…, 2) before comparing. Differences lost in that rounding do not
                // mark the entry changed, though the unrounded value is still stored.
                if (value < 0)
                    value = 0;
                if (MathUtils.Round(_prepayment, 2) != MathUtils.Round(value, 2))
                    SetChanged();
                _prepayment = value;
            }
        }

        /// <summary>
        /// Обеспечение заявки
        /// </summary>
        [DataMember]
        public decimal OrderGuarantee
        {
            get { return _orderGuarantee; }
            set
            {
                // This uses the same clamping to zero and the same rounded comparison as
                // Prepayment.
                if (value < 0)
                    value = 0;
                if (MathUtils.Round(_orderGuarantee, 2) != MathUtils.Round(value, 2))
                    SetChanged();
                _orderGuarantee = value;
            }
        }

        /// <summary>
        /// Обеспечение контракта
        /// </summary>
        [DataMember]
        public decimal ContractGuarantee
        {
            get { return _contractGuarantee; }
            set
            {
                // This uses the same clamping to zero and the same rounded comparison as
                // Prepayment.
                if (value < 0)
                    value = 0;
                if (MathUtils.Round(_contractGuarantee, 2) != MathUtils.Round(value, 2))
                    SetChanged();
                _contractGuarantee = value;
            }
        }

        /// <summary>
        /// Процент аванса
        /// </summary>
        [DataMember]
        public decimal PrepaymentPercentage
        {
            get { return _prepaymentPercentage; }
            set
            {
                // Percentages are compared exactly, with no clamping or rounding, unlike the three
                // amounts above.
                if (_prepaymentPercentage != value)
                    SetChanged();
                _prepaymentPercentage = value;
            }
        }

        /// <summary>
        /// Процент обеспечения заявки
        /// </summary>
        [DataMember]
        public decimal OrderGuaranteePercentage
        {
            get { return _orderGuaranteePercentage; }
            set
            {
                if (_orderGuaranteePercentage != value)
                    SetChanged();
                _orderGuaranteePercentage = value;
            }
        }

        /// <summary>
        /// Процент обеспечения контракта
        /// </summary>
        [DataMember]
        public decimal ContractGuaranteePercentage
        {
            get { return _contractGuaranteePercentage; }
            set
            {
                if (_contractGuaranteePercentage != value)
                    SetChanged();
                _contractGuaranteePercentage = value;
            }
        }

        /// <summary>
        /// Код плана
        /// </summary>
        [DataMember]
        public int PlanPeriodId
        {
            get { return _planPeriodId; }
            set
            {
                if (_planPeriodId != value)
                    SetChanged();
                _planPeriodId = value;
            }
        }

        /// <summary>
        /// Год плана
        /// </summary>
        [DataMember]
        public int PlanPeriodYear
        {
            get { return _planPeriodYear; }
            // The setter is untracked. This year is also the fallback for CurrentYear and
            // CoopCompTemplateFirstYear, so changing it can shift both without marking the entry.
            set { _planPeriodYear = value; }
        }

        /// <summary>
        /// Схемы финансирования
        /// </summary>
        [DataMember]
        public int? MunicipalType
        {
            get { return _municipalType; }
            set
            {
                if (_municipalType != value)
                    SetChanged();
                _municipalType = value;
            }
        }

        /// <summary>
        /// Код способа размещения
        /// </summary>
        [DataMember]
        public long? PlacingWayId
        {
            get { return _placingWayId; }
            set
            {
                // The id is 64-bit, so the binary format uses ReadInt64 and Write(long) for it
                // rather than the Int32 calls used for the other ids.
                if (_placingWayId != value)
                    SetChanged();
                _placingWayId = value;
            }
        }

        /// <summary>
        /// Состояние записи
        /// </summary>
        [DataMember]
        public UnitState State { get; private set; }

        /// <summary>
        /// Код экономического раздела
        /// </summary>
        [DataMember]
        public string CodeGRBS
        {
            get { return _codeGrbs; }
            // The setter is untracked. Write substitutes "000" for null, which matches the field's
            // initial value.
            set { _codeGrbs = value; }
        }

        /// <summary>
        /// Регион финансирования
        /// </summary>
        [DataMember]
        public string CustomerArea
        {
            get { return _area; }
            set { _area = value; }
        }

        /// <summary>
        /// Код субъекта взаимодействия с бюджетом
        /// </summary>
        [DataMember]
        public int? FinansSupportId
        {
            get { return _finansSupportId; }
            set
            {
                if (_finansSupportId != value)
                    SetChanged();
                _finansSupportId = value;
            }
        }

        /// <summary>
        /// Название субъекта взаимодействия с бюджетом
        /// </summary>
        [DataMember]
        public string FinansSupportText
        {
            get { return _finansSupportText; }
            set
            {
                // Plain string inequality treats null and empty as different, so switching between
                // them marks the entry changed.
                if (_finansSupportText != value)
                    SetChanged();
                _finansSupportText = value;
            }
        }

        /// <summary>
        /// Коментарий
        /// </summary>
        [DataMember]
        public string Comment
        {
            get { return _comment; }
            set
            {
                if (_comment != value)
                    SetChanged();
                _comment = value;
            }
        }

        /// <summary>
        /// Есть проекты расходов
        /// </summary>
        public bool HasChanges
        {
            // This reflects only whether CountRezume is positive. It says nothing about State or
            // unsaved edits.
            get { return CountRezume > 0; }
        }

        /// <summary>
        /// Название способа закупки
        /// </summary>
        [DataMember]
        public string CompTypeText
        {
            get { return _compTypeText; }
            // The text is assigned without tracking; CompTypeFullText combines it with
            // CompSubTypeText.
            set { _compTypeText = value; }
        }

        /// <summary>
        /// Подстатья расходов
        /// </summary>
        [DataMember]
        public string CompSubTypeText
        {
            get { return _compSubTypeText; }
            set { _compSubTypeText = value; }
        }

        /// <summary>
        /// Закупка среди СМП и СОНО
        /// </summary>
        [DataMember]
        public bool ForCooperativeCompetiton
        {
            get { return _forCooperativeCompetiton; }
            set
            {
                if (_forCooperativeCompetiton != value)
                    SetChanged();
                _forCooperativeCompetiton = value;
            }
        }

        /// <summary>
        /// Идентификаторы кодов ОКПД слитные
        /// </summary>
        [DataMember]
        public string QualifierCoides
        {
            get { return _qualifierCoides; }
            // The setter is untracked, and Clear does not reset this value.
            set { _qualifierCoides = value; }
        }

        /// <summary>
        /// Идентификатор извещения по данной закупочной позиции на сайте
        /// </summary>
        [DataMember]
        public string OOSTenderPostionNumber
        {
            get { return _oosTenderPostionNumber; }
            set { _oosTenderPostionNumber = value; }
        }

        /// <summary>
        /// Запреты, в слитом виде
        /// </summary>
        [DataMember]
        public string Prohibitions
        {
            get { return _prohibitions; }
            set
            {
                // string.Equals treats two nulls as equal and null versus empty as different.
                // HasProhibitions is derived from this same field.
                if (!string.Equals(_prohibitions, value))
                    SetChanged();
                _prohibitions = value;
            }
        }

        /// <summary>
        /// Код варианта доставки, монтажа или выполнение работ
        /// </summary>
        [DataMember]
        public int? DeliveryWorks
        {
            get { return _deliveryWorks; }
            set
            {
                if (_deliveryWorks != value)
                    SetChanged();
                _deliveryWorks = value;
            }
        }

        /// <summary>
        /// Код группирующего критерия
        /// </summary>
        [DataMember]
        public int? GroupId
        {
            get { return _groupId; }
            set
            {
                if (_groupId != value)
                    SetChanged();
                _groupId = value;
            }
        }

        /// <summary>
        /// Название группирующего критерия
        /// </summary>
        [DataMember]
        public string GroupName
        {
            get { return _groupName; }
            set { _groupName = value; }
        }

        /// <summary>
        /// Код позиции
        /// </summary>
        [DataMember]
        public string PosCode
        {
            get { return _posCode; }
            set
            {
                if (_posCode != value)
                    SetChanged();
                _posCode = value;
            }
        }

        /// <summary>
        /// Финансовое обеспечение
        /// </summary>
        [DataMember]
        public string BankingSupport
        {
            get { return _bankingSupport; }
            set
            {
                // This is the text form only; BankingSupportId is kept separately, and neither
                // setter updates the other.
                SetState(_bankingSupport, value);
                _bankingSupport = value;
            }
        }
        
        /// <summary>
        /// The property has no DataMember attribute, but the backing _deliveryDate field does. The
        /// binary format stores the date as a flag followed by an IOUtils date.
        /// </summary>
        public DateTime? DeliveryDate
        {
            get { return _deliveryDate; }
            set
            {
                SetState(_deliveryDate, value);
                _deliveryDate = value;
            }
        }

        /// <summary>
        /// Признак публичного обсуждения
        /// </summary>
        [DataMember]
        public bool PublicDiscussion
        {
            get { return _publicDiscussion; }
            set
            {
                // This is distinct from IsPublic, which is an untracked auto-property. Clear
                // resets only this flag.
                SetState(_publicDiscussion, value);
                _publicDiscussion = value;
            }
        }

        /// <summary>
        /// Есть запреты
        /// </summary>
        [DataMember]
        public bool HasProhibitions
        {
            // A null and an empty string both count as having no prohibitions.
            get { return !string.IsNullOrEmpty(_prohibitions); }
            // The empty setter discards any assignment, so the value always follows _prohibitions.
            private set{}
        }

        /// <summary>
        /// Код шаблона взаимодействия с посавщиком
        /// </summary>
        [DataMember(Name = "TemplateId")]
        public int? CoopTemplateId
        {
            get { return _coopTemplateId; }
            set
            {
                // Data contracts serialize this under the name TemplateId. Setting the id also
                // flips CreatedFromTemplate, switches TemplateDisplayName on and changes what
                // CoopCompTemplateFirstYear returns. In the binary format it gates TemplateName
                // and TemplateReestrNumber.
                SetState(_coopTemplateId, value);
                _coopTemplateId = value;
            }
        }
        /// <summary>
        /// Дата окончания действия шаблона
        /// </summary>
        [DataMember]
        public DateTime? CoopTemplateEndDate { get; set; }

        /// <summary>
        /// Признак того что запись создана из шаблона
        /// </summary>
        [DataMember]
        public bool CreatedFromTemplate { get { return _coopTemplateId.HasValue; } private set{}}

        /// <summary>
        /// Код предварительного заказа
        /// </summary>
        [DataMember]
        public int? PreliminaryOrderId
        {
            get { return _preliminaryOrderId; }
            // Static Equals on the boxed nullables treats null against null as equal, so no change
            // is flagged in that case.
            set { if (!Equals(value, _preliminaryOrderId)) SetChanged(); _preliminaryOrderId = value; }
        }

        /// <summary>
        /// Общественное обсуждение
        /// </summary>
        [DataMember]
        public bool IsPublic { get; set; }

        /// <summary>
        /// Энергосервисные контракты (ЭСКО)
        /// </summary>
        [DataMember]
        public bool IsEnergyService { get; set; }

        /// <summary>
        /// Код организатора
        /// </summary>
        [DataMember]
        public int? OrganizerId
        {
            get { return _organizerId; }
            set
            {
                SetState(_organizerId, value);
                _organizerId = value;
            }
        }

        /// <summary>
        /// Идентификатор источника финансового обеспечения
        /// </summary>
        [DataMember]
        public int? BankingSupportId
        {
            get { return _bankingSupportId; }
            set
            {
                // This is the id counterpart of BankingSupport. Clear sets it to null and the text
                // to empty in one step.
                SetState(_bankingSupportId, value);
                _bankingSupportId = value;
            }
        }

        /// <summary>
        /// Идентификатор обоснования способа закупки
        /// </summary>
        [DataMember]
        public int? CompTypeJustificationId
        {
            get { return _compTypeJustificationId; }
            set
            {
                SetState(_compTypeJustificationId, value);
                _compTypeJustificationId = value;
            }
        }

        /// <summary>
        /// Обоснование способа закупки
        /// </summary>
        [DataMember]
        public string CompTypeJustificationText
        {
            get { return _compTypeJustificationText; }
            set
            {
                SetState(_compTypeJustificationText, value);
                _compTypeJustificationText = value;
            }
        }

        /// <summary>
        /// Описание периода размещения закупки
        /// </summary>
        [DataMember]
        public string PeriodTypeText
        {
            get { return _periodTypeText; }
            set
            {
                SetState(_periodTypeText, value);
                _periodTypeText = value;
            }
        }

        /// <summary>
        /// Обоснование отсутстия по доли закупок СМБ
        /// </summary>
        [DataMember]
        public string ReasonForLackOfSMB
        {
            get { return _reasonForLackOfSMB; }
            set
            {
                SetState(_reasonForLackOfSMB, value);
                _reasonForLackOfSMB = value;
            }
        }

        /// <summary>
        /// Обоснование отсутстия документа
        /// </summary>
        [DataMember]
        public string ReasonForLackOfChecklist
        {
            get
            {
                return _reasonForLackOfChecklist;
            }

            set
            {
                SetState(_reasonForLackOfChecklist, value);
                _reasonForLackOfChecklist = value;
            }
        }

        /// <summary>
        /// Идентификационный код закупки
        /// </summary>
        [DataMember]
        public string IdentificationCode
        {
            get { return _identificationCode; }
            set
            {
                SetState(_identificationCode, value);
                _identificationCode = value;
            }
        }

        /// <summary>
        /// Номер закупки(для ОК специальнее выборки реализации лекарственных средств)
        /// </summary>
        [DataMember]
        public int? PurchaseNumber
        {
            get { return _purchaseNumber;}
            set {
                if (!Equals(value, _purchaseNumber))
                {
                    SetChanged();
                }
                _purchaseNumber = value;
            }
        }

        /// <summary>
        /// Признак того, что позиция перенесена из ОС
        /// </summary>
        [DataMember]
        public bool FromOOS
        {
            get { return _fromOOS; }
            set
            {
                // Clear resets this to false, and GetCopy does not copy it, so a copy starts with
                // false.
                if (_fromOOS != value)
                {
                    SetChanged();
                }
                _fromOOS = value;
            }
        }

        /// <summary>
        /// Закупка отменена
        /// </summary>
        [DataMember]
        public bool Canceled
        {
            get { return _canceled; }
            set
            {
                SetState(_canceled, value);
                _canceled = value;
            }
        }

        /// <summary>
        /// This has no DataMember attribute. The binary format writes the name only when
        /// OrganizerId has a value, so without an id the name does not survive a round trip.
        /// </summary>
        public string OrganizerName { get; set; }

        /// <summary>
        /// Код уполномоченного учреждения
        /// </summary>
        [DataMember(Name = "AuthorizedAgencyIdId")]
        public int? AuthorizedAgencyId
        {
            // Data contracts serialize this under the name AuthorizedAgencyIdId, which differs
            // from the property name.
            get { return _authorizedAgencyId; }
            set
            {
                SetState(_authorizedAgencyId, value);
                _authorizedAgencyId = value;
            }
        }

        /// <summary>
        /// This is stored in the binary format only together with AuthorizedAgencyId, and it has no
        /// DataMember attribute.
        /// </summary>
        public string AuthorizedAgencyName { get; set; }

        /// <summary>
        /// Проведение закупки в рамках централизованной закупки
        /// </summary>
        public bool CentralizedPurchase
        {
            get { return _centralizedPurchase; }
            set
            {
                SetState(_centralizedPurchase, value);
                _centralizedPurchase = value;
            }
        }

        /// <summary>
        /// Выполнить работы хоздоговорным способом
        /// </summary>
        public bool ByEconomy
        {
            get { return _byEconomy; }
            set
            {
                SetState(_byEconomy, value);
                _byEconomy = value;
            }
        }

        #region Поля для совместимости с 2011

        /// <summary>
        /// 8. Обоснование содержания и сроки исполнения государственного контракта
        /// </summary>
        [DataMember]
        public string PlannedExecution
        {
            get { return _plannedExecution; }
            set
            {
                SetState(_plannedExecution, value);
                _plannedExecution = value;
            }
        }

        /// <summary>
        /// Код проекта расходов для редактирования
        /// </summary>
        [DataMember]
        public int? EditRezumeId
        {
            get { return _editRezumeId; }
            set
            {
                SetState(_editRezumeId, value);
                _editRezumeId = value;
            }
        }

        /// <summary>
        /// Строковый код позиции ЕИС(Единой информационной системы), закупки попавшие под Федеральный закон от 5 апреля 2013 г. N 44-ФЗ
        /// "О контрактной системе в сфере закупок товаров, работ, услуг для обеспечения" государственных и муниципальных нужд
        /// </summary>
        public string EisCode { get; set; }

        /// <summary>
        /// Признак закупки мимо плана
        /// </summary>
        public bool SpecialPurchase
        {
            get
            {
                // A non-empty EisCode makes the purchase special. A null EisCode reads back as
                // empty after a binary round trip, so it stays non-special.
                return !string.IsNullOrEmpty(EisCode);
            }
        }

        #endregion

        /// <summary>
        /// Закупка лекарсвтенных средств
        /// </summary>
        [DataMember]
        public bool DrugPurchase
        {
            get { return _drugPurchase; }
            set
            {
                SetState(_drugPurchase, value);
                _drugPurchase = value;
            }
        }

        /// <summary>
        /// Год первой публикции закупки
        /// </summary>
        [DataMember]
        public int? CoopCompTemplateFirstYear
        {
            get
            {
                // The getter falls back to the plan year when no template id is set or no first
                // year was stored, so it never returns null. For example, a template id with a
                // stored first year returns that year, while no template id returns
                // _planPeriodYear even if a year is stored.
                if (!CreatedFromTemplate || _coopCompTemplateFirstYear == null)
                    return _planPeriodYear;
                return _coopCompTemplateFirstYear;
            }
            // This stores the raw value. The getter's fallback never writes back, so Write and
            // GetCopy still see the field's own null.
            set { _coopCompTemplateFirstYear = value; }
        }

        /// <summary>
        /// Название шаблона извещения
        /// </summary>
        public string TemplateName { set; get; }

        /// <summary>
        /// Номер в реестре для шаблона извещения
        /// </summary>
        public string TemplateReestrNumber { set; get; }
        /// <summary>
        /// This is empty while CoopTemplateId is null. Otherwise it builds "[number] name", where a
        /// null number or name concatenates as nothing, so both being null gives "[] ".
        /// </summary>
        public string TemplateDisplayName
        {
            get
            {
                if (!CoopTemplateId.HasValue)
                    return string.Empty;
                return "[" + TemplateReestrNumber + "] " + TemplateName;
            }
        }

        /// <summary>
        /// Закупки у единственного поставщика
        /// </summary>
        public bool SingleSupplier
        {
            get
            {
                // A null _compType counts as 0, so an entry with no method code is false. The
                // result is true only for a method code equal to 307.
                return 307 == (_compType ?? 0);
            }
        }

        /// <summary>
        /// Текущий год (Год склонения по умолчанию равному году плана, но имеющему приоритет)
        /// </summary>
        public int CurrentYear
        {
            // This is the year of TradeDate when that date is set, otherwise the plan year.
            get { return _tradeDate?.Year ?? _planPeriodYear; }
        }

        /// <summary>
        /// Плановый расчет на несколько лет - ежегодно приходится создавать проекты расходов
        /// </summary>
        public bool CrossYear
        {
            get
            {
                // The result is true only when the contract ends in a later calendar year than
                // CurrentYear. For example, current year N with an end in N+1 gives true, an end
                // in N gives false, and no end date gives false.
                return EndContract.HasValue && CurrentYear < EndContract.Value.Year;
            }
        }

        /// <summary>
        /// Использовать информацию из ТРУ
        /// </summary>
        [DataMember]
        public bool UseTruInfo { get; set; }

        /// <summary>
        /// Признак возможности указать точный код ОКПД2 по сведениям с сайта госзакупок
        /// </summary>
        public bool QualifierCodeDetailed
        {
            get { return _qualifierCodeDetailed;}
            set
            {
                // Read and GetCopy both assign through this setter. Under Read, any state it sets
                // is overwritten by the State read last; under GetCopy, the new entry is Added, so
                // nothing changes.
                SetState(_qualifierCodeDetailed, value);
                _qualifierCodeDetailed = value;
            }
        }

        /// <summary>
        /// Признак возможности передать на сайт полный код ОКПД2
        /// </summary>
        public bool CanSendFullQualifierCode { set; get; }

        /// <summary>
        /// Источник создания закупки
        /// </summary>
        public int CreatedFrom { get; set; }

        /// <summary>
        /// Описание изменений по закупке
        /// </summary>
        public string ChangeDescription
        {
            get { return _changeDescription; }
            set
            {
                SetState(_changeDescription, value);
                _changeDescription = value;
            }
        }

        /// <summary>
        /// Тип работы
        /// </summary>
        public int? WorkType { get; set; }

        /// <summary>
        /// Название типа работы
        /// </summary>
        public string WorkTypeName { get; set; }

        /// <summary>
        /// Дата перехода к работам по конкурсным процедурам (протокол ОСМД)
        /// </summary>
        public DateTime? AgreementDate { get; set; }
        public string AgreementDateText
        {
            get
            {
                // A fixed placeholder text is returned when no agreement date is set.
                if (!AgreementDate.HasValue)
                    return "не указана";
                // The dots in the custom pattern are literal separators. A null date never reaches
                // this line.
                return string.Format("{0:dd.MM.yyyy}", AgreementDate);
            }
        }

        /// <summary>
        /// Признак того, что данная закупка уже была проведена
        /// </summary>
        public bool IsCompletedTrade { get; set; }

        /// <summary>
        /// Дата опубликования на сайте (только для просмотра)
        /// </summary>
        public DateTime? PublicDate { get; set; }

        /// <summary>
        /// Тип следствия нарушения
        /// </summary>
        public bool FailedConsequenceType {
            get { return _failedConsequenceType; }
            set
            {
                SetState(_failedConsequenceType, value);
                _failedConsequenceType = value;
            }
        }

        /// <summary>
        /// This is the complement of FailedConsequenceType: it reads true when the flag is false,
        /// and assigning true stores false. Both directions go through the tracked setter.
        /// </summary>
        public bool FailedConsequenceType0
        {
            get { return !this.FailedConsequenceType; }
            set { this.FailedConsequenceType = !value;}
        }

        /// <summary>
        /// This is a direct alias of FailedConsequenceType. Together with FailedConsequenceType0 it
        /// forms a pair in which exactly one reads true.
        /// </summary>
        public bool FailedConsequenceType1
        {
            get { return FailedConsequenceType; }
            set { this.FailedConsequenceType = value; }
        }

        /// <summary>
        /// Идентификатор национального проекта
        /// </summary>
        public int? NationalProjectId
        {
            get { return _nationalProjectId; }
            set
            {
                SetState(_nationalProjectId, value);
                _nationalProjectId = value;
            }
        }

        /// <summary>
        /// Национальный проект
        /// </summary>
        public string NationalProject { get; set; }

        #endregion

        #region Конструкторы

        /// <summary>
        /// A new entry starts as Added, and both SetState and SetChanged preserve that, so later
        /// edits never turn it into Changed.
        /// </summary>
        public SimplePlanPos()
        {
            State = UnitState.Added;
        }
        /// <summary>
        /// State is not set here; Read assigns it from the stream as its last step.
        /// </summary>
        public SimplePlanPos(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// Fields are read in exactly the order Write emits them, so any change to one method must
        /// be mirrored in the other, or every later field is misread. Optional values arrive as a
        /// bool flag followed by the value only when the flag is true. The reader is not disposed,
        /// so the stream stays open, positioned after this entry.
        /// </summary>
        public void Read(Stream stream)
        {
            var data = new BinaryReader(stream);
            // The two identity ids come first as bare Int32 values with no presence flag.
            _planPosId = data.ReadInt32();
            _rootId = data.ReadInt32();
            // The ternary form assigns null when the flag is false. Later optional fields use an
            // if instead and are simply left unassigned, which on a fresh instance means null.
            _grbsId = data.ReadBoolean() ? (int?)data.ReadInt32() : null;
            // Strings are length-prefixed through BinaryReader.ReadString. Write turns most nulls
            // into empty strings, so they come back empty.
            _grbs = data.ReadString();
            _pbsId = data.ReadBoolean() ? (int?)data.ReadInt32() : null;
            _pbs = data.ReadString();
            _customerId = data.ReadBoolean() ? (int?)data.ReadInt32() : null;
            _customerName = data.ReadString();
            _name = data.ReadString();
            _compType = data.ReadBoolean() ? (int?)data.ReadInt32() : null;
            _compSubType = data.ReadBoolean() ? (int?)data.ReadInt32() : null;
            _compTypeText = data.ReadString();
            _compSubTypeText = data.ReadString();
            // Dates go through IOUtils.ReadDateTime, which matches the IOUtils.Write calls on the
            // writing side.
            _tradeDate = data.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(data) : null;
            CreationDate = data.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(data) : null;
            _contractDate = data.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(data) : null;
            _endContract = data.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(data) : null;
            _orderDate = data.ReadBoolean() ? (DateTime?)IOUtils.ReadDateTime(data) : null;
            _requirementText = data.ReadString();
            // Decimals use the BinaryReader form that matches BinaryWriter.Write(decimal), so
            // amounts keep their full precision, unrounded.
            _summ = data.ReadDecimal();
            // This is a plain bool with no flag, and it overwrites the field's true default.
            _hasNumericAmount = data.ReadBoolean();
            _periodTypeId = data.ReadBoolean() ? (int?)data.ReadInt32() : null;
            _periodTypeName = data.ReadString();
            _prepayment = data.ReadDecimal();
            _orderGuarantee = data.ReadDecimal();
            _contractGuarantee = data.ReadDecimal();
            _planPeriodId = data.ReadInt32();
            _planPeriodYear = data.ReadInt32();
            Level = data.ReadInt32();
            // Status and StatusText are read unconditionally and replace the NEW defaults from the
            // field initializers.
            Status = data.ReadString();
            StatusText = data.ReadString();
            _municipalType = data.ReadBoolean() ? (int?)data.ReadInt32() : null;
            _codeGrbs = data.ReadString();
            _area = data.ReadString();
            if (data.ReadBoolean())
                _finansSupportId = data.ReadInt32();
            _finansSupportText = data.ReadString();
            CountRezume = data.ReadInt32();
            // EditMode becomes null when the flag is false, which replaces its initial 0.
            EditMode = data.ReadBoolean() ? (int?)data.ReadInt32() : null;
            NeedEditRezume = data.ReadBoolean();
            _forCooperativeCompetiton = data.ReadBoolean();
            _comment = data.ReadString();
            _qualifierCoides = data.ReadString();
            _oosTenderPostionNumber = data.ReadString();
            _prohibitions = data.ReadString();
            if (data.ReadBoolean())
                _deliveryWorks = data.ReadInt32();
            HasOrder = data.ReadBoolean();
            IsCompletedTrade = data.ReadBoolean();
            // The three percentages are bare decimals, placed right after HasOrder and
            // IsCompletedTrade.
            _prepaymentPercentage = data.ReadDecimal();
            _orderGuaranteePercentage = data.ReadDecimal();
            _contractGuaranteePercentage = data.ReadDecimal();
            if (data.ReadBoolean())
                _groupId = data.ReadInt32();
            _groupName = data.ReadString();
            _posCode = data.ReadString();
            _bankingSupport = data.ReadString();
            CountSign = data.ReadInt32();
            if (data.ReadBoolean())
                _deliveryDate = IOUtils.ReadDateTime(data);
            _publicDiscussion = data.ReadBoolean();
            EditByPermissions = data.ReadBoolean();
            // The placing way id is read as 64-bit to match the long written by Write.
            if (data.ReadBoolean())
                _placingWayId = data.ReadInt64();
            // One flag covers the template id and both template texts, so they are present
            // together or not at all.
            if (data.ReadBoolean())
            {
                _coopTemplateId = data.ReadInt32();
                TemplateName = data.ReadString();
                TemplateReestrNumber = data.ReadString();
            }
            if (data.ReadBoolean())
                CoopTemplateEndDate = IOUtils.ReadDateTime(data);
            if (data.ReadBoolean())
                _preliminaryOrderId = data.ReadInt32();
            IsPublic = data.ReadBoolean();
            IsEnergyService = data.ReadBoolean();
            // The organizer name is present only together with its id; otherwise OrganizerName
            // stays unassigned.
            if (data.ReadBoolean())
            {
                _organizerId = data.ReadInt32();
                OrganizerName = data.ReadString();
            }
            if (data.ReadBoolean())
            {
                _authorizedAgencyId = data.ReadInt32();
                AuthorizedAgencyName = data.ReadString();
            }
            if (data.ReadBoolean())
                _bankingSupportId = data.ReadInt32();
            if (data.ReadBoolean())
                _compTypeJustificationId = data.ReadInt32();
            _compTypeJustificationText = data.ReadString();
            _periodTypeText = data.ReadString();
            _reasonForLackOfSMB = data.ReadString();
            _reasonForLackOfChecklist = data.ReadString();
            _identificationCode = data.ReadString();
            _canceled = data.ReadBoolean();
            if (data.ReadBoolean())
                _purchaseNumber = data.ReadInt32();
            _fromOOS = data.ReadBoolean();
            _centralizedPurchase = data.ReadBoolean();
            _byEconomy = data.ReadBoolean();
            _plannedExecution = data.ReadString();
            if (data.ReadBoolean())
                _editRezumeId = data.ReadInt32();
            // EisCode is always a string here, so an absent code reads as empty and
            // SpecialPurchase is false.
            EisCode = data.ReadString();
            _drugPurchase = data.ReadBoolean();
            if (data.ReadBoolean())
                _coopCompTemplateFirstYear = data.ReadInt32();
            UseTruInfo = data.ReadBoolean();
            CanSendFullQualifierCode = data.ReadBoolean();
            // These lines go through property setters that call SetState. The State read at the
            // end overwrites whatever state they set.
            QualifierCodeDetailed = data.ReadBoolean();
            // CreatedFrom is a bare Int32 with no presence flag.
            CreatedFrom = data.ReadInt32();
            ChangeDescription = data.ReadString();
            FailedConsequenceType = data.ReadBoolean();
            if (data.ReadBoolean())
                WorkType = data.ReadInt32();
            WorkTypeName = data.ReadString();
            if (data.ReadBoolean())
                AgreementDate = IOUtils.ReadDateTime(data);
            if (data.ReadBoolean())
                PublicDate = IOUtils.ReadDateTime(data);
            // The national project name follows only when the id is present.
            if (data.ReadBoolean())
            {
                _nationalProjectId = data.ReadInt32();
                NationalProject = data.ReadString();
            }
            // State is read last as the int value of UnitState, so it overrides any change marking
            // done by the setters above.
            State = (UnitState) (data.ReadInt32());
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            // This acts as a factory for list reading: it builds a new entry from the stream's
            // current position and leaves the receiving instance untouched.
            return new SimplePlanPos(stream);
        }

        /// <summary>
        /// Every field is emitted in the fixed order that Read mirrors. Nullable values are written
        /// as HasValue and then the value only when present, and most strings fall back to empty,
        /// since BinaryWriter.Write(string) rejects null. The writer is not disposed, so the stream
        /// remains open after the entry.
        /// </summary>
        public void Write(Stream stream)
        {
            var data = new BinaryWriter(stream);
            data.Write(_planPosId);
            data.Write(_rootId);
            // For example, _grbsId 7 writes true and then 7, while null writes only false, which
            // is what Read's flag check expects.
            data.Write(_grbsId.HasValue);
            if (_grbsId.HasValue)
                data.Write(_grbsId.Value);
            data.Write(_grbs ?? string.Empty);
            data.Write(_pbsId.HasValue);
            if (_pbsId.HasValue)
                data.Write(_pbsId.Value);
            data.Write(_pbs ?? string.Empty);
            data.Write(_customerId.HasValue);
            if (_customerId.HasValue)
                data.Write(_customerId.Value);
            data.Write(_customerName ?? string.Empty);
            data.Write(_name ?? string.Empty);
            data.Write(_compType.HasValue);
            if (_compType.HasValue)
                data.Write(_compType.Value);
            data.Write(_compSubType.HasValue);
            if (_compSubType.HasValue)
                data.Write(_compSubType.Value);
            data.Write(_compTypeText ?? string.Empty);
            data.Write(_compSubTypeText ?? string.Empty);
            // Dates use IOUtils.Write after their flag, the counterpart of IOUtils.ReadDateTime in
            // Read.
            data.Write(_tradeDate.HasValue);
            if (_tradeDate.HasValue)
                IOUtils.Write(data, _tradeDate.Value);
            data.Write(CreationDate.HasValue);
            if (CreationDate.HasValue)
                IOUtils.Write(data, CreationDate.Value);
            data.Write(_contractDate.HasValue);
            if (_contractDate.HasValue)
                IOUtils.Write(data, _contractDate.Value);
            data.Write(_endContract.HasValue);
            if (_endContract.HasValue)
                IOUtils.Write(data, _endContract.Value);
            data.Write(_orderDate.HasValue);
            if (_orderDate.HasValue)
                IOUtils.Write(data, _orderDate.Value);
            data.Write(_requirementText ?? string.Empty);
            // Summ is written as stored, so an unrounded amount survives the round trip.
            data.Write(_summ);
            data.Write(_hasNumericAmount);
            data.Write(_periodTypeId.HasValue);
            if (_periodTypeId.HasValue)
                data.Write(_periodTypeId.Value);
            data.Write(_periodTypeName ?? string.Empty);
            data.Write(_prepayment);
            data.Write(_orderGuarantee);
            data.Write(_contractGuarantee);
            data.Write(_planPeriodId);
            data.Write(_planPeriodYear);
            data.Write(Level);
            data.Write(Status);
            data.Write(StatusText);
            data.Write(_municipalType.HasValue);
            if (_municipalType.HasValue)
                data.Write(_municipalType.Value);
            // A null code falls back to "000", the field's initial value.
            data.Write(_codeGrbs ?? "000");
            data.Write(_area ?? string.Empty);
            data.Write(_finansSupportId.HasValue);
            if (_finansSupportId.HasValue)
                data.Write(_finansSupportId.Value);
            data.Write(_finansSupportText ?? string.Empty);
            data.Write(CountRezume);
            // EditMode is nullable, so it is flagged like the other optional values even though it
            // starts at 0.
            data.Write(EditMode.HasValue);
            if (EditMode.HasValue)
                data.Write(EditMode.Value);
            data.Write(NeedEditRezume);
            data.Write(_forCooperativeCompetiton);
            data.Write(_comment ?? string.Empty);
            data.Write(_qualifierCoides ?? string.Empty);
            data.Write(_oosTenderPostionNumber ?? string.Empty);
            data.Write(_prohibitions ?? string.Empty);
            data.Write(_deliveryWorks.HasValue);
            if(_deliveryWorks.HasValue)
                data.Write(_deliveryWorks.Value);
            data.Write(HasOrder);
            // IsCompletedTrade sits between HasOrder and the percentages in both Write and Read.
            data.Write(IsCompletedTrade);
           
            data.Write(_prepaymentPercentage);
            data.Write(_orderGuaranteePercentage);
            data.Write(_contractGuaranteePercentage);

            data.Write(_groupId.HasValue);
            if (_groupId.HasValue)
                data.Write(_groupId.Value);
            data.Write(_groupName ?? string.Empty);
            data.Write(_posCode ?? string.Empty);
            data.Write(_bankingSupport ?? string.Empty);

            data.Write(CountSign);

            data.Write(_deliveryDate.HasValue);
            if (_deliveryDate.HasValue)
                IOUtils.Write(data, _deliveryDate.Value);
            data.Write(_publicDiscussion);
            data.Write(EditByPermissions);
            // The placing way id is written as a long, so it takes eight bytes, unlike the other
            // Int32 ids.
            data.Write(_placingWayId.HasValue);
            if (_placingWayId.HasValue)
                data.Write(_placingWayId.Value);
            data.Write(_coopTemplateId.HasValue);
            if (_coopTemplateId.HasValue)
            {
                data.Write(_coopTemplateId.Value);
                // The template texts are written only when the id is present, so without a
                // template they are absent on read.
                data.Write(TemplateName ?? string.Empty);
                data.Write(TemplateReestrNumber ?? string.Empty);
            }
            data.Write(CoopTemplateEndDate.HasValue);
            if (CoopTemplateEndDate.HasValue)
                IOUtils.Write(data, CoopTemplateEndDate.Value);
            data.Write(_preliminaryOrderId.HasValue);
            if (_preliminaryOrderId.HasValue)
                data.Write(_preliminaryOrderId.Value);
            data.Write(IsPublic);
            data.Write(IsEnergyService);
            // The organizer id and name are written as one optional group, mirroring the Read
            // block.
            data.Write(_organizerId.HasValue);
            if (_organizerId.HasValue)
            {
                data.Write(_organizerId.Value);
                data.Write(OrganizerName ?? string.Empty);
            }
            data.Write(_authorizedAgencyId.HasValue);
            if (_authorizedAgencyId.HasValue)
            {
                data.Write(_authorizedAgencyId.Value);
                data.Write(AuthorizedAgencyName ?? string.Empty);
            }
            data.Write(_bankingSupportId.HasValue);
            if (_bankingSupportId.HasValue)
                data.Write(_bankingSupportId.Value);
            data.Write(_compTypeJustificationId.HasValue);
            if (_compTypeJustificationId.HasValue)
                data.Write(_compTypeJustificationId.Value);
            data.Write(_compTypeJustificationText ?? string.Empty);
            data.Write(_periodTypeText ?? string.Empty);
            data.Write(_reasonForLackOfSMB ?? string.Empty);
            data.Write(_reasonForLackOfChecklist ?? string.Empty);
            data.Write(_identificationCode ?? string.Empty);
            data.Write(_canceled);
            data.Write(_purchaseNumber.HasValue);
            if(_purchaseNumber.HasValue)
                data.Write(_purchaseNumber.Value);
            data.Write(_fromOOS);
            data.Write(_centralizedPurchase);
            data.Write(_byEconomy);
            data.Write(_plannedExecution ?? string.Empty);
            data.Write(_editRezumeId.HasValue);
            if(_editRezumeId.HasValue)
                data.Write(_editRezumeId.Value);
            data.Write(EisCode ?? string.Empty);
            data.Write(_drugPurchase);
            data.Write(_coopCompTemplateFirstYear.HasValue);
            if(_coopCompTemplateFirstYear.HasValue)
                data.Write(_coopCompTemplateFirstYear.Value);
            data.Write(UseTruInfo);
            data.Write(CanSendFullQualifierCode);
            data.Write(QualifierCodeDetailed);
            data.Write(CreatedFrom);
            data.Write(ChangeDescription ?? string.Empty);
            data.Write(FailedConsequenceType);
            data.Write(WorkType.HasValue);
            if (WorkType.HasValue)
                data.Write(WorkType.Value);
            data.Write(WorkTypeName ?? string.Empty);
            data.Write(AgreementDate.HasValue);
            if (AgreementDate.HasValue)
                IOUtils.Write(data, AgreementDate.Value);
            data.Write(PublicDate.HasValue);
            if (PublicDate.HasValue)
                IOUtils.Write(data, PublicDate.Value);
            // The national project id and name are written as one optional group.
            data.Write(_nationalProjectId.HasValue);
            if (_nationalProjectId.HasValue)
            {
                data.Write(_nationalProjectId.Value);
                data.Write(NationalProject ?? string.Empty);
            }
            // State goes last as its int value, matching the final read in Read.
            data.Write((int)State);
        }

        /// <summary>
        /// Разбирает полный код способа закупки на код и подстатью
        /// </summary>
        public static void ParseCompType(string str, out int? type, out int? subType)
        {
            // Both outputs start as null, so null or empty input yields no type and no subtype.
            type = null;
            subType = null;
            if (!string.IsNullOrEmpty(str))
            {
                // The split is on single spaces only, so leading or doubled spaces produce empty
                // parts.
                string[] types = str.Split(' ');
                // Splitting a non-empty string always yields at least one part, so the type is
                // always parsed here. Convert.ToInt32 throws FormatException for text such as "a"
                // or an empty first part (input starting with a space), and OverflowException
                // beyond the int range.
                type = (types.Length > 0) ? Convert.ToInt32(types[0]) : (int?) null;
                // The second part is optional and ignored when empty, so "5 " gives 5 and null.
                // Parts after the second are ignored, so "5 12 9" gives 5 and 12.
                subType = (types.Length > 1) && (!string.IsNullOrEmpty(types[1]))
                              ? Convert.ToInt32(types[1])
                              : (int?) null;
            }
        }

        /// <summary>
        /// Создает копию
        /// </summary>
        /// <returns></returns>
        public SimplePlanPos GetCopy()
        {
            // The parameterless constructor marks the copy Added first, so the property setters in
            // the initializer flag nothing. State is assigned last and takes the source's state.
            // All copied values are value types or strings. Members not listed, among them
            // _fromOOS, CreatedFrom and EditByPermissions, keep their defaults in the copy.
            return new SimplePlanPos
                       {                    
                           _codeGrbs = this._codeGrbs,
                           _area = this._area,
                           _comment = this._comment,
                           _compSubType = this._compSubType,
                           _compSubTypeText = this._compSubTypeText,
                           _compType = this._compType,
                           _compTypeText = this._compTypeText,
                           _contractDate = this._contractDate,
                           _contractGuarantee = this._contractGuarantee,
                           _contractGuaranteePercentage = this._contractGuaranteePercentage,
                           CountRezume = this.CountRezume,
                           CreationDate = this.CreationDate,
                           _customerId = this._customerId,
                           _customerName = this._customerName,
                           EditMode = this.EditMode,
                           _endContract = this._endContract,
                           _finansSupportId = this._finansSupportId,
                           _finansSupportText = this._finansSupportText,
                           _forCooperativeCompetiton = this._forCooperativeCompetiton,
                           _grbs = this._grbs,
                           _grbsId = this._grbsId,
                           _hasNumericAmount = this._hasNumericAmount,
                           HasOrder = this.HasOrder,
                           IsCompletedTrade = this.IsCompletedTrade,
                           Level = this.Level,
                           _municipalType = this._municipalType,
                           _name = this._name,
                           NeedEditRezume = this.NeedEditRezume,
                           _oosTenderPostionNumber = this._oosTenderPostionNumber,
                           _orderDate = this._orderDate,
                           _orderGuarantee = this._orderGuarantee,
                           _orderGuaranteePercentage = this._orderGuaranteePercentage,
                           _pbs = this._pbs,
                           _pbsId = this._pbsId,
                           _periodTypeId = this._periodTypeId,
                           _periodTypeName = this._periodTypeName,
                           _planPeriodId = this._planPeriodId,
                           _planPeriodYear = this._planPeriodYear,
                           _planPosId = this._planPosId,
                           _prepayment = this._prepayment,
                           _prepaymentPercentage = this._prepaymentPercentage,
                           _prohibitions = this._prohibitions,
                           _deliveryWorks = this._deliveryWorks,
                           _qualifierCoides = this._qualifierCoides,
                           _requirementText = this._requirementText,
                           _rootId = this._rootId,
                           Status = this.Status,
                           StatusText = this.StatusText,
                           _summ = this._summ,
                           _tradeDate = this._tradeDate,
                           _groupId = this._groupId,
                           _groupName = this._groupName,
                           _posCode = this._posCode,
                           _bankingSupport = this._bankingSupport,
                           CountSign = this.CountSign,
                           _deliveryDate = this._deliveryDate,
                           _publicDiscussion = this._publicDiscussion,
                           _placingWayId = this._placingWayId,
                           IsPublic = this.IsPublic,
                           IsEnergyService = this.IsEnergyService,
                           _identificationCode = this._identificationCode,
                           _reasonForLackOfSMB = this._reasonForLackOfSMB,
                           _reasonForLackOfChecklist = this._reasonForLackOfChecklist,
                           _purchaseNumber = this._purchaseNumber,
                           _bankingSupportId = this._bankingSupportId,
                           _compTypeJustificationId = this._compTypeJustificationId,
                           _compTypeJustificationText = this._compTypeJustificationText,
                           _coopTemplateId = this._coopTemplateId,
                           TemplateReestrNumber = this.TemplateReestrNumber,
                           TemplateName = this.TemplateName,
                           CoopTemplateEndDate = this.CoopTemplateEndDate,
                           _preliminaryOrderId = this._preliminaryOrderId,
                           _organizerId = this._organizerId,
                           _periodTypeText = this._periodTypeText,
                           _canceled = this._canceled,
                           _authorizedAgencyId = this._authorizedAgencyId,
                           _centralizedPurchase = this._centralizedPurchase,
                           _byEconomy = this._byEconomy,
                           OrganizerName = this.OrganizerName,
                           AuthorizedAgencyName = this.AuthorizedAgencyName,
                           _plannedExecution = this._plannedExecution,
                           _editRezumeId = this._editRezumeId,
                           EisCode = this.EisCode,
                           _drugPurchase = this._drugPurchase,
                           _coopCompTemplateFirstYear = this._coopCompTemplateFirstYear,
                           UseTruInfo = this.UseTruInfo,
                           CanSendFullQualifierCode = this.CanSendFullQualifierCode,
                           QualifierCodeDetailed = this.QualifierCodeDetailed,
                           ChangeDescription = this.ChangeDescription,
                           FailedConsequenceType = this.FailedConsequenceType,
                           WorkType = this.WorkType,
                           WorkTypeName = this.WorkTypeName,
                           AgreementDate = this.AgreementDate,
                           PublicDate = this.PublicDate,
                           _nationalProjectId = this._nationalProjectId,
                           NationalProject = this.NationalProject,
                           State = this.State
                       };
        }

        #endregion

        

        

        /// <summary>
        /// The listed fields are reset directly, bypassing their setters, and then SetChanged is
        /// called once: an Added entry stays Added and any other becomes Changed. Ids, name,
        /// amount, dates and the procurement method are left as they are. Text fields become empty
        /// strings rather than null, so HasProhibitions turns false.
        /// </summary>
        public void Clear()
        {
            _contractGuarantee = 0;
            _contractGuaranteePercentage = 0;
            _finansSupportId = null;
            _finansSupportText = string.Empty;
            _orderGuarantee = 0;
            _orderGuaranteePercentage = 0;
            _periodTypeId = null;
            _periodTypeName = string.Empty;
            _prepayment = 0;
            _prepaymentPercentage = 0;
            _prohibitions = string.Empty;
            _requirementText = string.Empty;
            _groupId = null;
            _groupName = string.Empty;
            _bankingSupport = string.Empty;
            _forCooperativeCompetiton = false;
            _publicDiscussion = false;
            _placingWayId = null;
            _purchaseNumber = null;
            _fromOOS = false;
            _bankingSupportId = null;
            _compTypeJustificationText = string.Empty;
            _compTypeJustificationId = null;
            _nationalProjectId = null;
            NationalProject = string.Empty;
            SetChanged();
        }
        /// <summary>
        /// This leaves Added alone and sets every other state, Deleted included, to Changed. It
        /// does no comparison of its own, so callers check values first.
        /// </summary>
        public void SetChanged()
        {
            if (State != UnitState.Added)
                State = UnitState.Changed;
        }

        /// <summary>
        /// After this call, the next tracked edit that actually changes a value moves the entry to
        /// Changed.
        /// </summary>
        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        /// <summary>
        /// Static object.Equals on the boxed values treats two nulls as equal and compares strings
        /// by content. When the values differ, any state other than Added and Deleted becomes
        /// Changed.
        /// </summary>
        private void SetState<T>(T oldValue, T newValue)
        {
            if (!Equals(oldValue, newValue))
            {
                if (State != UnitState.Added && State != UnitState.Deleted)
                    State = UnitState.Changed;
            }
        }

        /// <summary>
        /// This sets Deleted unconditionally. Later SetState calls keep it, but SetChanged and
        /// Clear turn it into Changed.
        /// </summary>
        public void Delete()
        {
            State = UnitState.Deleted;
        }

        /// <summary>
        /// This resets the entry to Added, after which neither SetState nor SetChanged alters the
        /// state until SetUnchanged or Delete is called.
        /// </summary>
        public void New()
        {
            State = UnitState.Added;
        }
    }
}
