/*
 * Holds one contract record: its registry, lot, customer, supplier, winner, dates, sums and error
 * counters. It is carried in two forms. Data-contract serialization covers both the private fields
 * and the public properties. A hand-written binary layout is produced by Write and read back by
 * the Stream constructor in the same fixed field order. The constructors and NewContract start a
 * record in the Added state with default status and type values, and NewContract also copies lot
 * and winner data into the contract's own fields. Delete, SetChanged and SetUnchanged move State,
 * and ExecutionBalance is derived on each read from the contract sum and the executed sum.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Объект соответствует конракту
    /// </summary>
    [DataContract]
    public class Contract : Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// Both this private field and the ContractDate property carry DataMember attributes under
        /// different names, so data-contract output holds the value under each name; most fields
        /// below follow the same pattern. In the binary form the date travels as its Ticks, with 0
        /// standing for null.
        /// </summary>
        [DataMember(Name="_contractDate")]
		private DateTime? _contractDate;

        /// <summary>
        /// Id объекта
        /// </summary>
        [DataMember(Name="Id")]
        public int? Id
        {
            get
            { return _id; }
            set
            { _id = value; }
        }

        /// <summary>
        /// Starts at -1 from this initializer, which the default constructor repeats and the status
        /// constructor relies on. The binary form writes null as 0 and reads 0 back as null, so -1
        /// survives a round trip while an id of 0 comes back as null.
        /// </summary>
        [DataMember(Name = "_id")]
        private int? _id = -1;

        /// <summary>
        /// Дата заключения контракта
        /// </summary>
        [DataMember(Name="ContractDate")]
        public DateTime? ContractDate
        { 
            get
            { return _contractDate; } 
            set
            { _contractDate = value; } 
        }

        [DataMember(Name="_reestrNumber")]
		private string _reestrNumber = string.Empty;

        /// <summary>
        /// Номер реестровой записи
        /// </summary>
        [DataMember(Name="ReestrNumber")]
        public string ReestrNumber
        { 
            get
            { return _reestrNumber; } 
            set
            { _reestrNumber = value; } 
        }

        [DataMember(Name="_contractsName")]
		private string _contractsName = string.Empty;

        /// <summary>
        /// Предмет контракта
        /// </summary>
        [DataMember(Name="ContractsName")]
        public string ContractsName
        { 
            get
            { return _contractsName; } 
            set
            { _contractsName = value; } 
        }

        [DataMember(Name="_contractsSum")]
		private decimal? _contractsSum;

        /// <summary>
        /// Сумма контракта
        /// </summary>
        [DataMember(Name="ContractsSum")]
        public decimal? ContractsSum
        { 
            get
            { return _contractsSum; } 
            set
            { _contractsSum = value; } 
        }

        [DataMember(Name="_executionSumm")]
		private decimal? _executionSumm;

        /// <summary>
        /// Объем исполнения
        /// </summary>
        [DataMember(Name="ExecutionSumm")]
        public decimal?  ExecutionSumm
        {
            get
            { return _executionSumm; }
            set
            { _executionSumm = value; }
        }

        [DataMember(Name="_executionBalance")]
		private decimal? _executionBalance;

        /// <summary>
        /// Остаток для исполнения
        /// </summary>
        [DataMember(Name="ExecutionBalance")]
        public decimal? ExecutionBalance
        {
            get
            {
                // The result is computed from _contractsSum and _executionSumm rather than read
                // from _executionBalance, and a null executed sum counts as zero. For example, a
                // contract sum of 1000 with 250 executed gives 750, with no executed sum gives
                // 1000, and a null contract sum gives null whatever was executed. An executed sum
                // above the contract sum gives a negative balance.
                if (_contractsSum != null)
                {
                    return _contractsSum - (_executionSumm == null ? 0 : _executionSumm);
                }
                else
                {
                    return null;
                }
            }
            set
            { _executionBalance = value; }
        }

        /// <summary>
        /// Starts at -1. The binary form writes and reads it as a plain Int32, so unlike the
        /// nullable ids it has no 0-to-null mapping and both -1 and 0 survive as they are.
        /// </summary>
        [DataMember(Name="_competitionType")]
        private int _competitionType = -1;

        /// <summary>
        /// Способ определения поставщика (подрядчика,исполнителя)
        /// </summary>
        [DataMember(Name="CompetitionType")]
        public int CompetitionType
        {
            get
            { return _competitionType; }
            set
            { _competitionType = value; }
        }

        [DataMember(Name="_competitionTypeText")]
        private string _competitionTypeText = string.Empty;

        /// <summary>
        /// Способ определения поставщика (подрядчика,исполнителя)
        /// </summary>
        [DataMember(Name="CompetitionTypeText")]
        public string CompetitionTypeText
        {
            get
            { return _competitionTypeText; }
            set
            { _competitionTypeText = value; }
        }

        [DataMember(Name="_contractNumer")]
		private string _contractNumer = string.Empty;

        /// <summary>
        /// Регистрационный номер контракта (договора)
        /// </summary>
        [DataMember(Name="ContractNumer")]
        public string ContractNumer
        { 
            get
            { return _contractNumer; } 
            set
            { _contractNumer = value; } 
        }

		/// <summary>
		/// Unlike its neighbours, this field has no DataMember of its own, so its value reaches
		/// data-contract output only through the CustomerId property.
		/// </summary>
		private int? _customerId;

        /// <summary>
        /// Идентификатор заказчика
        /// </summary>
        [DataMember(Name="CustomerId")]
        public int? CustomerId
        { 
            get
            { return _customerId; } 
            set
            { _customerId = value; } 
        }

        [DataMember(Name = "_customerName")]
        private string _customerName = string.Empty;

        /// <summary>
        /// Заказчик
        /// </summary>
        [DataMember(Name="CustomerName")]
        public string CustomerName
        { 
            get
            { return _customerName; } 
            set
            { _customerName = value; } 
        }

        [DataMember(Name="_candidateId")]
		private int? _candidateId;

        /// <summary>
        /// Идентификатор поставщика (подрядчика, исполнителя)
        /// </summary>
        [DataMember(Name="CandidateId")]
        public int? CandidateId
        { 
            get
            { return _candidateId; } 
            set
            { _candidateId = value; } 
        }

        [DataMember(Name = "_candidateName")]
        private string _candidateName = string.Empty;

        /// <summary>
        /// Поставщик (подрядчик, исполнитель) по контракту
        /// </summary>
        [DataMember(Name="CandidateName")]
        public string CandidateName
        { 
            get
            { return _candidateName; } 
            set
            { _candidateName = value; } 
        }

        [DataMember(Name="_dateItog")]
		private DateTime? _dateItog;

        /// <summary>
        /// Дата подведения итогов
        /// </summary>
        [DataMember(Name="DateItog")]
        public DateTime? DateItog
        { 
            get
            { return _dateItog; } 
            set
            { _dateItog = value; } 
        }

        [DataMember(Name="_numIzv")]
		private string _numIzv = string.Empty;

        /// <summary>
        /// Номер извещения
        /// </summary>
        [DataMember(Name="NumIzv")]
        public string NumIzv
        { 
            get
            { return _numIzv; } 
            set
            { _numIzv = value; } 
        }

        [DataMember(Name="_resursFinans")]
		private string _resursFinans = string.Empty;

        /// <summary>
        /// Источник(и) финансирования контракта
        /// </summary>
        [DataMember(Name="ResursFinans")]
        public string ResursFinans
        { 
            get
            { return _resursFinans; } 
            set
            { _resursFinans = value; } 
        }

        [DataMember(Name="_documents")]
		private string _documents = string.Empty;

        /// <summary>
        /// Номера документов в которых утверждены изменения
        /// </summary>
        [DataMember(Name="Documents")]
        public string Documents
        { 
            get
            { return _documents; } 
            set
            { _documents = value; } 
        }

        [DataMember(Name="_status")]
        private string _status = string.Empty;

        /// <summary>
        /// Статус контракта
        /// </summary>
        [DataMember(Name="Status")]
        public string Status
        { 
            get
            { return _status; } 
            set
            { _status = value; } 
        }

        [DataMember(Name="_statusText")]
        private string _statusText = string.Empty;

        /// <summary>
        /// Статус контракта
        /// </summary>
        [DataMember(Name="StatusText")]
        public string StatusText
        { 
            get
            { return _statusText; } 
            set
            { _statusText = value; } 
        }

        /// <summary>
        /// Starts at 6 from this initializer, and no constructor changes it except the Stream
        /// constructor, which reads it from the binary form.
        /// </summary>
        [DataMember(Name="_municipalType")]
        private int _municipalType = 6;

        [DataMember(Name="MunicipalType")]
        public int MunicipalType
        { 
            get
            { return _municipalType; } 
            set
            { _municipalType = value; } 
        }

        /// <summary>
        /// In the binary form this value follows a presence flag instead of using 0 for null, so a
        /// value of 0 survives a round trip.
        /// </summary>
        [DataMember(Name="_typeBudget0Id")]
		private int? _typeBudget0Id;

        [DataMember(Name="TypeBudget0Id")]
        public int? TypeBudget0Id
        { 
            get
            { return _typeBudget0Id; } 
            set
            { _typeBudget0Id = value; } 
        }

        [DataMember(Name="_typeBudget1Id")]
        private string _typeBudget1Id = string.Empty;

        [DataMember(Name="TypeBudget1Id")]
        public string TypeBudget1Id
        { 
            get
            { return _typeBudget1Id; } 
            set
            { _typeBudget1Id = value; } 
        }

        [DataMember(Name = "_reestrDate")]
		private DateTime? _reestrDate;

        [DataMember(Name="ReestrDate")]
        public DateTime? ReestrDate
        { 
            get
            { return _reestrDate; } 
            set
            { _reestrDate = value; } 
        }

        [DataMember(Name="_dateEnd")]
		private DateTime? _dateEnd;

        [DataMember(Name="DateEnd")]
        public DateTime? DateEnd
        { 
            get
            { return _dateEnd; } 
            set
            { _dateEnd = value; } 
        }

        [DataMember(Name = "_compId")]
        private int? _compId;

        [DataMember(Name="CompId")]
        public int? CompId
        { 
            get
            { return _compId; } 
            set
            { _compId = value; } 
        }

        [DataMember(Name="_lotId")]
		private int? _lotId;

        [DataMember(Name="LotId")]
        public int? LotId
        { 
            get
            { return _lotId; } 
            set
            { _lotId = value; } 
        }

        [DataMember(Name="_compCode")]
        private string _compCode = string.Empty;

        [DataMember(Name="CompCode")]
        public string CompCode
        { 
            get
            { return _compCode; } 
            set
            { _compCode = value; } 
        }

        [DataMember(Name="_lotNumber")]
		private int? _lotNumber;

        [DataMember(Name="LotNumber")]
        public int? LotNumber
        { 
            get
            { return _lotNumber; } 
            set
            { _lotNumber = value; } 
        }

        [DataMember(Name="_lotName")]
        private string _lotName = string.Empty;

        [DataMember(Name="LotName")]
        public string LotName
        { 
            get
            { return _lotName; } 
            set
            { _lotName = value; } 
        }

        [DataMember(Name="_lotSumm")]
		private decimal? _lotSumm;

        /// <summary>
        /// The property's data member is named LotSum while the field's is _lotSumm, so the value
        /// appears under both names in data-contract output.
        /// </summary>
        [DataMember(Name="LotSum")]
        public decimal? LotSum
        { 
            get
            { return _lotSumm; } 
            set
            { _lotSumm = value; } 
        }

        /// <summary>
        /// Set to 0 by every constructor and by NewContract, with ContractsTypeText set to the
        /// matching text. A null here is written as 0 and read back as 0, not as null.
        /// </summary>
        [DataMember(Name="_contractsType")]
		private int? _contractsType;

        [DataMember(Name="ContractsType")]
        public int? ContractsType
        { 
            get
            { return _contractsType; } 
            set
            { _contractsType = value; } 
        }

        [DataMember(Name="_contractsTypeText")]
        private string _contractsTypeText = string.Empty;

        [DataMember(Name="ContractsTypeText")]
        public string ContractsTypeText
        { 
            get
            { return _contractsTypeText; } 
            set
            { _contractsTypeText = value; } 
        }

        /// <summary>
        /// NewContract copies this price into _contractsSum, so the best offer becomes the contract
        /// sum, including when it is null.
        /// </summary>
        [DataMember(Name="_bestOfferPrice")]
		private decimal? _bestOfferPrice;

        [DataMember(Name="BestOfferPrice")]
        public decimal? BestOfferPrice
        { 
            get
            { return _bestOfferPrice; } 
            set
            { _bestOfferPrice = value; } 
        }

        /// <summary>
        /// NewContract copies the winner id and name into _candidateId and _candidateName.
        /// </summary>
        [DataMember(Name="_winnerId")]
		private int? _winnerId;

        [DataMember(Name="WinnerId")]
        public int? WinnerId
        { 
            get
            { return _winnerId; } 
            set
            { _winnerId = value; } 
        }

        [DataMember(Name="_winnerName")]
        private string _winnerName = string.Empty;

        [DataMember(Name="WinnerName")]
        public string WinnerName
        { 
            get
            { return _winnerName; } 
            set
            { _winnerName = value; } 
        }

        /// <summary>
        /// Set to 0 by each constructor and by NewContract. In the binary form null is written as 0
        /// and read back as 0, so a null level returns as 0.
        /// </summary>
        [DataMember(Name="_level")]
		private int? _level;

        /// <summary>
        /// Версия реестровой записи
        /// </summary>
        [DataMember(Name="Level")]
        public int? Level
        { 
            get
            { return _level; } 
            set
            { _level = value; } 
        }

        [DataMember(Name="_qualifierCode")]
        private string _qualifierCode = string.Empty;

        /// <summary>
        /// Признак квалифицированности поставщика, подрядчика, исполнителя
        /// </summary>
        [DataMember(Name="QualifierCode")]
        public string QualifierCode
        { 
            get
            { return _qualifierCode; } 
            set
            { _qualifierCode = value; } 
        }

        [DataMember(Name="_tradePlatformsId")]
		private int? _tradePlatformsId;

        /// <summary>
        /// Идентификатор электронной площадки
        /// </summary>
        [DataMember(Name="TradePlatformsId")]
        public int? TradePlatformsId
        {
            get
            { return _tradePlatformsId; }
            set
            { _tradePlatformsId = value; }
        }

        [DataMember(Name="_terminationSumm")]
		private decimal? _terminationSumm;

        /// <summary>
        /// Объем неисполненных обязательств
        /// </summary>
        [DataMember(Name="TerminationSumm")]
        public decimal? TerminationSumm
        {
            get
            { return _terminationSumm; }
            set
            { _terminationSumm = value; }
        }

        [DataMember(Name="_lastExecutionDate")]
		private DateTime? _lastExecutionDate;

        /// <summary>
        /// Дата расторжения контракта или дата прекращения обязательства по контракту, условия о сроке исполнения которого распространяются на отношения, возникшие до заключения контракта
        /// </summary>
        [DataMember(Name="LastExecutionDate")]
        public DateTime? LastExecutionDate
        {
            get
            { return _lastExecutionDate; }
            set
            { _lastExecutionDate = value; }
        }

        [DataMember(Name="_sendingDate")]
		private DateTime? _sendingDate;

        /// <summary>
        /// Дата предоставления информации
        /// </summary>
        [DataMember(Name="SendingDate")]
        public DateTime? SendingDate
        { 
            get
            { return _sendingDate; } 
            set
            { _sendingDate = value; } 
        }

        [DataMember(Name="_actualSendingDate")]
		private DateTime? _actualSendingDate;

        /// <summary>
        /// Дата фактического предоставления информации
        /// </summary>
        [DataMember(Name="ActualSendingDate")]
        public DateTime? ActualSendingDate
        {
            get
            { return _actualSendingDate; }
            set
            { _actualSendingDate = value; }
        }

        [DataMember(Name="_signedDate")]
		private DateTime? _signedDate;

        /// <summary>
        /// Дата подписания контракта
        /// </summary>
        [DataMember(Name="SignedDate")]
        public DateTime? SignedDate
        { 
            get
            { return _signedDate; } 
            set
            { _signedDate = value; } 
        }

        [DataMember(Name="_candidateSignedDate")]
		private DateTime? _candidateSignedDate;

        /// <summary>
        /// Дата подписания контракта поставщиком, подрядчиком, исполнителем
        /// </summary>
        [DataMember(Name="CandidateSignedDate")]
        public DateTime? CandidateSignedDate
        { 
            get
            { return _candidateSignedDate; } 
            set
            { _candidateSignedDate = value; } 
        }

        [DataMember(Name="_candidateEndDate")]
		private DateTime? _candidateEndDate;

        /// <summary>
        /// Дата направления информации о фактическом исполнении контракта
        /// </summary>
        [DataMember(Name="CandidateEndDate")]
        public DateTime? CandidateEndDate
        {
            get
            { return _candidateEndDate; }
            set
            { _candidateEndDate = value; }
        }

        [DataMember(Name="_planPosNumber")]
        private string _planPosNumber = string.Empty;

        [DataMember(Name="PlanPosNumber")]
        public string PlanPosNumber
        { 
            get
            { return _planPosNumber; } 
            set
            { _planPosNumber = value; } 
        }

        /// <summary>
        /// The setter is private, so State changes only through the constructors, NewContract,
        /// Delete, SetChanged, SetUnchanged and the Stream constructor. It is also written into the
        /// binary form, so the state survives a round trip.
        /// </summary>
        [DataMember(Name="State")]
		public UnitState State { get; private set; }

        /// <summary>
        /// _errorCount, _hasNotIgnoreError and _ignoreErrorCount are not part of the binary form,
        /// so a Contract read from a stream has them at their initializer values: 0, false and 0.
        /// </summary>
        [DataMember(Name="_errorCount")]
		private int _errorCount;

        [DataMember(Name="ErrorCount")]
        public int ErrorCount
        { 
            get
            { return _errorCount; } 
            set
            { _errorCount = value; } 
        }

        [DataMember(Name="_hasNotIgnoreError")]
        private bool? _hasNotIgnoreError = false;

        [DataMember(Name="HasNotIgnoreError")]
        public bool? HasNotIgnoreError
        {
            get { return _hasNotIgnoreError; }
            set { _hasNotIgnoreError = value; }
        }

        [DataMember(Name="_ignoreErrorCount")]
		private int _ignoreErrorCount;

        [DataMember(Name="IgnoreErrorCount")]
        public int IgnoreErrorCount
        { 
            get
            { return _ignoreErrorCount; } 
            set
            { _ignoreErrorCount = value; } 
        }

        /// <summary>
        /// This field and the three nullable fields after it are written as a presence flag
        /// followed by the value only when present. That keeps 0 distinct from null, unlike the
        /// 0-for-null decimals such as _contractsSum.
        /// </summary>
        [DataMember(Name="_sumReductionOrder")]
		private decimal? _sumReductionOrder;

        [DataMember(Name="SumReductionOrder")]
        public decimal? SumReductionOrder
        { 
            get
            { return _sumReductionOrder; } 
            set
            { _sumReductionOrder = value; } 
        }

        [DataMember(Name="_sumReductionContract")]
		private decimal? _sumReductionContract;
        
        [DataMember(Name="SumReductionContract")]
        public decimal? SumReductionContract
        { 
            get
            { return _sumReductionContract; } 
            set
            { _sumReductionContract = value; } 
        }

        [DataMember(Name="_executionSummOos")]
		private decimal? _executionSummOos;

        [DataMember(Name="ExecutionSummOOS")]
        public decimal? ExecutionSummOOS
        { 
            get
            { return _executionSummOos; } 
            set
            { _executionSummOos = value; } 
        }

        [DataMember(Name="_recipientId")]
		private int? _recipientId;

        /// <summary>
        /// Идентификатор получателя средств
        /// </summary>
        [DataMember(Name="RecipientId")]
        public int? RecipientId
        { 
            get
            { return _recipientId; } 
            set
            { _recipientId = value; } 
        }

        /// <summary>
        /// Базовый контракт
        /// </summary>
        [DataMember(Name="_baseContract")]
        private string _baseContract;

        /// <summary>
        /// Базовый контракт
        /// </summary>
        [DataMember(Name="BaseContract")]
        public string BaseContract
        {
            // _baseContract has no initializer, so it is null until set. Write substitutes an
            // empty string, so a null value reads back as an empty string.
            get { return _baseContract; }
            set { _baseContract = value; } 
        }

        /// <summary>
        /// Возможность заключить контракт с ценой контракта, сниженной согласно перечню пункта 12 ЕИС 44-ФЗ. Газ, пар, элект....
        /// </summary>
        [DataMember(Name="_isRightToConcludePrice")]
        private bool _isRightToConcludePrice;

        /// <summary>
        /// Возможность заключить контракт с ценой контракта, сниженной согласно перечню пункта 12 ЕИС 44-ФЗ. Газ, пар, элект....
        /// </summary>
        [DataMember(Name="IsRightToConcludePrice")]
        public bool IsRightToConcludePrice
        {
            get { return _isRightToConcludePrice; }
            set { _isRightToConcludePrice = value; }
        }

        /// <summary>
        /// Sets the defaults for a fresh record: id -1, level 0, status NEW with its text, the
        /// primary contract type with its text, and the Added state. All other fields keep their
        /// initializers, for example empty strings and _municipalType 6.
        /// </summary>
        public Contract()
        {
            _id = -1;
            _level = 0;
            _status = "NEW";
            _statusText = "новый";
            _contractsType = 0;
            _contractsTypeText = "первичный";
            State = UnitState.Added;
        }

        /// <summary>
        /// Sets the same defaults as the parameterless constructor, except that the caller supplies
        /// the status pair. _id is not assigned here and keeps its initializer value of -1. A null
        /// status or status text is stored as given, and Write would then throw, because
        /// BinaryWriter.Write(string) rejects null.
        /// </summary>
        public Contract( string status, string statusText )
        {
            _status = status;
            _statusText = statusText;
            _contractsType = 0;
            _contractsTypeText = "первичный";
            _level = 0;
            State = UnitState.Added;
        }

        /// <summary>
        /// Turns the current record into a new primary contract. It resets id, level, type and
        /// status, then copies lot name, best offer price, winner id and winner name into the
        /// subject, sum and candidate fields. The contract date is stamped with local DateTime.Now
        /// and the record is marked Added. Fields not assigned here, such as the customer, registry
        /// number and dates other than the contract date, keep their current values.
        /// </summary>
        public void NewContract( string status, string statusText )
        {
            _status = status;
            _statusText = statusText;
            _contractsType = 0;
            _contractsTypeText = "первичный";
            _level = 0;
            _id = -1;
            _contractsName = _lotName;
            _contractsSum = _bestOfferPrice;
            _contractDate = DateTime.Now;
            _candidateId = _winnerId;
            _candidateName = _winnerName;
            State = UnitState.Added;
        }

        /// <summary>
        /// Only marks the record as Deleted; no field is cleared, and the mark travels with the
        /// record in the binary form.
        /// </summary>
        public void Delete()
        {
            State = UnitState.Deleted;
        }

        /// <summary>
        /// Marks the record as Changed without checking the previous state, so Added or Deleted
        /// records also become Changed.
        /// </summary>
        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        /// <summary>
        /// Marks the record as Unchanged, again with no check of the previous state.
        /// </summary>
        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        /// <summary>
        /// Reads one record in exactly the order and encoding that Write produces. A change to
        /// either method must be mirrored in the other, or every later field is misread. Field
        /// initializers run before this body, so fields absent from the binary form keep their
        /// initial values. A stream that ends early makes a read throw EndOfStreamException, and no
        /// object is produced.
        /// </summary>
        public Contract(Stream stream)
        {
            // The reader is not disposed, so the caller's stream stays open after the record.
            // Reader and writer both use the default UTF-8 encoding with length-prefixed strings.
            var reader = new BinaryReader(stream);
            _id = reader.ReadInt32();
            // 0 on the wire means null because Write turns a null id into 0. An id of -1 passes
            // through unchanged, while a stored 0 comes back as null.
            if (_id == 0)
            {
                _id = null;
            }
            // Dates are stored as Int64 ticks with 0 for null, so DateTime.MinValue, whose ticks
            // are 0, reads back as null. DateTimeKind is not stored, so every date returns with
            // Unspecified kind.
            var _ticks = reader.ReadInt64();
            if (_ticks == 0)
            {
                _contractDate = null;
            }
            else
            {
                _contractDate = new DateTime(_ticks);
            }
            // Strings have no null marker in this layout, which is why Write needs every string
            // field to be non-null.
            _reestrNumber = reader.ReadString();
            _contractsName = reader.ReadString();
            // Decimals use 0 for null, so a sum of 0 or 0.00 becomes null after a round trip.
            _contractsSum = reader.ReadDecimal();
            if (_contractsSum == 0)
            {
                _contractsSum = null;
            }
            _competitionType = reader.ReadInt32();
            _competitionTypeText = reader.ReadString();
            _contractNumer = reader.ReadString();
            // As with the other ids, 0 on the wire means null for the customer and the candidate.
            _customerId = reader.ReadInt32();
            if (_customerId == 0)
            {
                _customerId = null;
            }
            _customerName = reader.ReadString();
            _candidateId = reader.ReadInt32();
            if (_candidateId == 0)
            {
                _candidateId = null;
            }
            _candidateName = reader.ReadString();
            _ticks = reader.ReadInt64();
            if (_ticks == 0)
            {
                _dateItog = null;
            }
            else
            {
                _dateItog = new DateTime(_ticks);
            }
            _numIzv = reader.ReadString();
            _resursFinans = reader.ReadString();
            _documents = reader.ReadString();
            _status = reader.ReadString();
            _statusText = reader.ReadString();
            // A plain Int32, read without any 0-to-null mapping.
            _municipalType = reader.ReadInt32();
            // Presence flag: the value follows only when the flag is true, and when it is false
            // the field stays null.
            if (reader.ReadBoolean())
            {
                _typeBudget0Id = reader.ReadInt32();
            }
            _typeBudget1Id = reader.ReadString();
            _ticks = reader.ReadInt64();
            if (_ticks == 0)
            {
                _reestrDate = null;
            }
            else
            {
                _reestrDate = new DateTime(_ticks);
            }
            _ticks = reader.ReadInt64();
            if (_ticks == 0)
            {
                _dateEnd = null;
            }
            else
            {
                _dateEnd = new DateTime(_ticks);
            }
            _compId = reader.ReadInt32();
            if (_compId == 0)
            {
                _compId = null;
            }
            _lotId = reader.ReadInt32();
            if (_lotId == 0)
            {
                _lotId = null;
            }
            _compCode = reader.ReadString();
            // Like the ids, a lot number of 0 is read back as null.
            _lotNumber = reader.ReadInt32();
            if (_lotNumber == 0)
            {
                _lotNumber = null;
            }
            _lotName = reader.ReadString();
            _lotSumm = reader.ReadDecimal();
            if (_lotSumm == 0)
            {
                _lotSumm = null;
            }
            // 0 is the primary type the constructors set, so unlike the fields around it, it is
            // kept as 0 rather than read back as null.
            _contractsType = reader.ReadInt32();
            _contractsTypeText = reader.ReadString();
            _bestOfferPrice = reader.ReadDecimal();
            if (_bestOfferPrice == 0)
            {
                _bestOfferPrice = null;
            }
            _winnerId = reader.ReadInt32();
            if (_winnerId == 0)
            {
                _winnerId = null;
            }
            _winnerName = reader.ReadString();
            _executionSumm = reader.ReadDecimal();
            if (_executionSumm == 0)
            {
                _executionSumm = null;
            }
            // Read as is, so a null level that Write stored as 0 comes back as 0.
            _level = reader.ReadInt32();
            _ticks = reader.ReadInt64();
            if (_ticks == 0)
            {
                _sendingDate = null;
            }
            else
            {
                _sendingDate = new DateTime(_ticks);
            }
            _ticks = reader.ReadInt64();
            if (_ticks == 0)
            {
                _signedDate = null;
            }
            else
            {
                _signedDate = new DateTime(_ticks);
            }
            _qualifierCode = reader.ReadString();
            _ticks = reader.ReadInt64();
            if (_ticks == 0)
            {
                _candidateSignedDate = null;
            }
            else
            {
                _candidateSignedDate = new DateTime(_ticks);
            }
            _tradePlatformsId = reader.ReadInt32();
            if (_tradePlatformsId == 0)
            {
                _tradePlatformsId = null;
            }
            _terminationSumm = reader.ReadDecimal();
            if (_terminationSumm == 0)
            {
                _terminationSumm = null;
            }
            _ticks = reader.ReadInt64();
            if (_ticks == 0)
            {
                _lastExecutionDate = null;
            }
            else
            {
                _lastExecutionDate = new DateTime(_ticks);
            }
            _ticks = reader.ReadInt64();
            if (_ticks == 0)
            {
                _actualSendingDate = null;
            }
            else
            {
                _actualSendingDate = new DateTime(_ticks);
            }
            _ticks = reader.ReadInt64();
            if (_ticks == 0)
            {
                _candidateEndDate = null;
            }
            else
            {
                _candidateEndDate = new DateTime(_ticks);
            }
            _planPosNumber = reader.ReadString();
            // Write stores a null _baseContract as an empty string, so this read always yields a
            // string.
            _baseContract = reader.ReadString();
            // These four flag-and-value pairs keep 0 distinct from null. For example, a reduction
            // of 0 is written as true then 0 and read back as 0, while null is written as a single
            // false.
            if (reader.ReadBoolean())
            {
                _sumReductionOrder = reader.ReadDecimal();
            }
            if (reader.ReadBoolean())
            {
                _sumReductionContract = reader.ReadDecimal();
            }
            if (reader.ReadBoolean())
            {
                _executionSummOos = reader.ReadDecimal();
            }
            if (reader.ReadBoolean())
            {
                _recipientId = reader.ReadInt32();
            }

            // The Int32 is cast without a check, so a number outside the declared UnitState
            // members is kept as is.
            State = (UnitState)reader.ReadInt32();

            // Read last, to match the last value Write emits.
            _isRightToConcludePrice = reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            // Writes the fixed layout that the Stream constructor reads. The writer is not
            // disposed, so the stream stays open and remains the caller's to close.
            var writer = new BinaryWriter(stream);
            // Null ints become 0. For example, a null id writes four zero bytes and reads back as
            // null, while -1 writes as -1.
            writer.Write(_id ?? 0);
            // Only Ticks are stored, so two dates with the same clock reading but different
            // DateTimeKind produce the same bytes.
            writer.Write(_contractDate.HasValue ? _contractDate.Value.Ticks : 0);
            // BinaryWriter.Write(string) throws ArgumentNullException on null, so every string
            // field except _baseContract must be non-null here. The initializers start them as
            // empty strings, but the setters accept null.
            writer.Write(_reestrNumber);
            writer.Write(_contractsName);
            // A null sum and a sum of 0 write the same 16 bytes, which the reader turns back into
            // null.
            writer.Write(_contractsSum ?? 0.0m);
            writer.Write(_competitionType);
            writer.Write(_competitionTypeText);
            writer.Write(_contractNumer);
            // _customerId and _candidateId are written with 0 for null, and the reader turns 0
            // back into null.
            writer.Write(_customerId ?? 0);
            writer.Write(_customerName);
            writer.Write(_candidateId ?? 0);
            writer.Write(_candidateName);
            writer.Write(_dateItog.HasValue ? _dateItog.Value.Ticks : 0);
            writer.Write(_numIzv);
            writer.Write(_resursFinans);
            writer.Write(_documents);
            writer.Write(_status);
            writer.Write(_statusText);
            writer.Write(_municipalType);
            // Writes the flag first, then the value only when present, matching the flag check in
            // the reader.
            writer.Write(_typeBudget0Id.HasValue);
            if (_typeBudget0Id.HasValue)
            {
                writer.Write(_typeBudget0Id.Value);
            }
            writer.Write(_typeBudget1Id);
            writer.Write(_reestrDate.HasValue ? _reestrDate.Value.Ticks : 0);
            writer.Write(_dateEnd.HasValue ? _dateEnd.Value.Ticks : 0);
            writer.Write(_compId ?? 0);
            writer.Write(_lotId ?? 0);
            writer.Write(_compCode);
            writer.Write(_lotNumber ?? 0);
            writer.Write(_lotName);
            writer.Write(_lotSumm ?? 0.0m);
            // A null type writes 0, and the reader keeps it as 0.
            writer.Write(_contractsType ?? 0);
            writer.Write(_contractsTypeText);
            writer.Write(_bestOfferPrice ?? 0.0m);
            writer.Write(_winnerId ?? 0);
            writer.Write(_winnerName);
            writer.Write(_executionSumm ?? 0.0m);
            writer.Write(_level ?? 0);
            writer.Write(_sendingDate.HasValue ? _sendingDate.Value.Ticks : 0);
            writer.Write(_signedDate.HasValue ? _signedDate.Value.Ticks : 0);
            writer.Write(_qualifierCode);
            writer.Write(_candidateSignedDate.HasValue ? _candidateSignedDate.Value.Ticks : 0);
            writer.Write(_tradePlatformsId ?? 0);
            writer.Write(_terminationSumm ?? 0.0m);
            writer.Write(_lastExecutionDate.HasValue ? _lastExecutionDate.Value.Ticks : 0);
            writer.Write(_actualSendingDate.HasValue ? _actualSendingDate.Value.Ticks : 0);
            writer.Write(_candidateEndDate.HasValue ? _candidateEndDate.Value.Ticks : 0);
            writer.Write(_planPosNumber);
            // Substituting an empty string keeps a null _baseContract from throwing in
            // BinaryWriter.Write.
            writer.Write(_baseContract ?? String.Empty);
            writer.Write(_sumReductionOrder.HasValue);
            if (_sumReductionOrder.HasValue)
            {
                writer.Write(_sumReductionOrder.Value);
            }
            writer.Write(_sumReductionContract.HasValue);
            if (_sumReductionContract.HasValue)
            {
                writer.Write(_sumReductionContract.Value);
            }
            writer.Write(_executionSummOos.HasValue);
            if (_executionSummOos.HasValue)
            {
                writer.Write(_executionSummOos.Value);
            }
            writer.Write(_recipientId.HasValue);
            if (_recipientId.HasValue)
            {
                writer.Write(_recipientId.Value);
            }
            // Stored as the Int32 value of the enum, which the reader casts back.
            writer.Write((int)State);
            writer.Write(_isRightToConcludePrice);
        }
    }
}
