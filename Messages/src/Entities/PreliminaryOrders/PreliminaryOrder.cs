/*
 * Holds one preliminary order record with change tracking and a hand-written binary layout. Most
 * setters pass the new and previous values to the inherited SetState, while Read and Write move
 * the fields through a BinaryReader or BinaryWriter in one fixed order, with a Boolean presence
 * flag before each nullable value or group of related values. Read takes the row state from the
 * front of the stream but applies it only after all setters have run. The stream constructor and
 * OutRead both build their instance through Read. IsNew and IsChanged combine that row state with
 * the sign of PreliminaryOrderId.
 */
using System;
using System.Data;
using System.IO;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.PreliminaryOrders
{
    /// <summary>
    /// RowState, _rowState, SetState and the _reader and _writer fields used below are inherited,
    /// since this class does not declare them.
    /// </summary>
    public class PreliminaryOrder : BaseDataClass, ISerializableListItem, ISerializable
    {
        /// <summary>
        /// Not change-tracked. A negative value makes both IsNew and IsChanged true whatever
        /// RowState says; for example, an id of -1 with RowState Unchanged still counts as new.
        /// </summary>
        public int PreliminaryOrderId { get; set; }

        private int? _custId;

        /// <summary>
        /// Tracked setters hand the new value and the current value to SetState before storing the
        /// new one. Auto-properties such as CustomerName never call SetState.
        /// </summary>
        public int? CustId 
        {
            get { return _custId; }
            set
            {
                SetState(value, _custId);
                _custId = value;
            }
        }

        /// <summary>
        /// The customer name, OKTMO, KBK flag and municipal type are serialized only inside the
        /// customer block, and that block exists only when CustId has a value. Without a CustId
        /// they are lost on a round trip.
        /// </summary>
        public string CustomerName { get; set; }

        public string CustomerOKTMO { get; set; }

        public bool CustomerCanSendPlanKbk { get; set; }

        public int? CustomerMunicipalType { get; set; }

        /// <summary>
        /// Backing field of Name, which is declared further down. _placingWay, _tradePlatformId and
        /// _purchaseMethodCode are likewise separated from their properties.
        /// </summary>
        private string _name;

        private int? _competitionType;

        public int? CompetitionType
        {
            get { return _competitionType; }
            set
            {
                SetState(value, _competitionType);
                _competitionType = value;
            }
        }

        private long? _placingWay;

        private int? _deliveryWorks;

        public int? DeliveryWorks
        {
            get { return _deliveryWorks; }
            set
            {
                SetState(value, _deliveryWorks);
                _deliveryWorks = value;
            }
        }

        private int? _tradePlatformId;

        private long? _purchaseMethodCode;

        /// <summary>
        /// CreationDate and PublicDate are plain auto-properties, so they do not go through
        /// SetState, unlike TradeDate and EndContractDate.
        /// </summary>
        public DateTime? CreationDate { get; set; }

        public DateTime? PublicDate { get; set; }

        private DateTime? _tradeDate;

        /// <summary>
        /// CurrentYear is derived from this value.
        /// </summary>
        public DateTime? TradeDate
        {
            get { return _tradeDate; }
            set
            {
                SetState(value, _tradeDate);
                _tradeDate = value;
            }
        }

        private DateTime? _endContractDate;

        /// <summary>
        /// EndYear is derived from this value.
        /// </summary>
        public DateTime? EndContractDate
        {
            get { return _endContractDate; }
            set
            {
                SetState(value, _endContractDate);
                _endContractDate = value;
            }
        }

        public string Name 
        {
            get { return _name; }
            set
            {
                SetState(value, _name);
                _name = value;
            }
        }

        public string Status { get; set; }

        public string StatusText { get; set; }

        private string _owner;

        public string Owner 
        {
            get { return _owner; }
            set
            {
                SetState(value, _owner);
                _owner = value;
            }
        }

        private int? _contactPersonId;

        public int? ContactPersonId
        {
            get { return _contactPersonId; }
            set
            {
                SetState(value, _contactPersonId);
                _contactPersonId = value;
            }
        }

        private int? _contractServiceId;

        public int? ContractServiceId
        {
            get { return _contractServiceId; }
            set
            {
                SetState(value, _contractServiceId);
                _contractServiceId = value;
            }
        }

        /// <summary>
        /// Not change-tracked. It is always written as one Boolean right after Owner.
        /// </summary>
        public bool IsCooperativeCompetiton { get; set; }

        private bool _hasNumericAmount;
        public bool HasNumericAmount
        {
            get { return _hasNumericAmount; }
            set
            {
                SetState(value, _hasNumericAmount);
                _hasNumericAmount = value;
            }
        }

        /// <summary>
        /// Always serialized as an Int32 between the national project block and the group block.
        /// </summary>
        public int SignCount { get; set; }
        
        public bool IsNew
        {
            get
            {
                // Either condition is enough. An id of -5 counts as new even when RowState is
                // Modified.
                return RowState == DataRowState.Added || PreliminaryOrderId < 0;
            }
        }

        public override bool IsChanged
        {
            get
            {
                // Anything other than Unchanged counts as a change, and so does a negative id.
                // This makes a freshly read record with an Unchanged state still report a change
                // when its id is -1.
                return RowState != DataRowState.Unchanged || PreliminaryOrderId < 0;
            }
        }

        private int? _groupId;

        public int? GroupId
        {
            get { return _groupId; }
            set
            {
                SetState(value, _groupId);
                _groupId = value;
            }
        }

        /// <summary>
        /// GroupName and GroupCode survive serialization only when GroupId has a value. In the
        /// stream the code comes before the name.
        /// </summary>
        public string GroupName { get; set; }

        public string GroupCode { get; set; }

        public long? PlacingWay
        {
            get { return _placingWay; }
            set
            {
                SetState(value, _placingWay);
                _placingWay = value;
            }
        }

        public int? TradePlatformId
        {
            get { return _tradePlatformId; }
            set
            {
                SetState(value, _tradePlatformId);
                _tradePlatformId = value;
            }
        }

        private bool _drugPurchase;
        public bool DrugPurchase
        {
            get { return _drugPurchase; }
            set
            {
                SetState(value, _drugPurchase);
                _drugPurchase = value;
            }
        }
        
        public int CurrentYear
        {
            get
            {
                // A null TradeDate falls back to the year of the local clock, so the result
                // changes with the machine's time.
                return TradeDate == null ? DateTime.Now.Year : TradeDate.GetValueOrDefault().Year;
            }
        }

        public int? EndYear
        {
            get
            {
                // Although declared int?, this never returns null. A missing EndContractDate
                // yields the current local year, just as CurrentYear does.
                return EndContractDate == null ? DateTime.Now.Year : EndContractDate.GetValueOrDefault().Year;
            }
        }

        private int? _bankingSupportId;

        public int? BankingSupportId
        {
            get { return _bankingSupportId; }
            set
            {
                SetState(value, _bankingSupportId);
                _bankingSupportId = value;
            }
        }

        private int? _treasurySupportTypeId;

        public int? TreasurySupportTypeId
        {
            get { return this._treasurySupportTypeId; }
            set
            {
                SetState(value, this._treasurySupportTypeId);
                this._treasurySupportTypeId = value;
            }
        }

        private int? _authorizedAgency;

        public int? AuthorizedAgency
        {
            get { return this._authorizedAgency; }
            set
            {
                SetState(value, this._authorizedAgency);
                this._authorizedAgency = value;
            }
        }
        
        /// <summary>
        /// Not change-tracked, but still stored behind a presence flag in the stream.
        /// </summary>
        public int? HeadAttribTemplateId { get; set; }

        private bool _centralizedPurchase;
        public bool CentralizedPurchase
        {
            get { return _centralizedPurchase; }
            set
            {
                SetState(value, _centralizedPurchase);
                _centralizedPurchase = value;
            }
        }
        
        /// <summary>
        /// 1 - от Заказчика, 2 - от Организатора, 3 - Запрос хар-к
        /// </summary>
        public int CreatedFrom { get; set; }

        /// <summary>
        /// Id шаблона кооперации, указать если CreatedFrom = 2
        /// </summary>
        public int? CoopCompTemplateId { get; set; }

        /// <summary>
        /// Id заявки Плана закупок (28ФЗ), к которой пришел запрос характеристик
        /// </summary>
        public int? PlanRootId { get; set; }
        /// <summary>
        /// Кол-во несохраненных замечаний (свод замечаний)
        /// </summary>
        public int UnfixedRemarks { get; set; }

        /// <summary>
        /// Nullable and flagged in the stream. Sum below is non-nullable and always written, so
        /// zero is stored as a real value there.
        /// </summary>
        private decimal? _prepayment;
        public decimal? Prepayment
        {
            get { return _prepayment; }
            set
            {
                SetState(value, _prepayment);
                _prepayment = value;
            }
        }

        public long? PurchaseMethodCode
        {
            get { return _purchaseMethodCode; }
            set
            {
                SetState(value, _purchaseMethodCode);
                _purchaseMethodCode = value;
            }
        }

        private bool _sumIncludeNds;
        public bool SumIncludeNds
        {
            get { return _sumIncludeNds; }
            set
            {
                SetState(value, _sumIncludeNds);
                _sumIncludeNds = value;
            }
        }

        private decimal _sum;
        public decimal Sum
        {
            get { return _sum; }
            set
            {
                SetState(value, _sum);
                _sum = value;
            }
        }

        private int? _nationalProjectId;
        public int? NationalProjectId
        {
            get { return _nationalProjectId; }
            set
            {
                SetState(value, _nationalProjectId);
                _nationalProjectId = value;
            }
        }

        /// <summary>
        /// NationalProject and NationalProjectCode are serialized only when NationalProjectId has a
        /// value, and they are read back after the id as code first, then name.
        /// </summary>
        public string NationalProject { get; set; }
        
        public string NationalProjectCode { get; set; }

        private bool _medicalProduct;
        /// <summary>
        /// Закупки лекарственных препаратов:  Да/Нет
        /// </summary>
        public bool MedicalProduct
        {
            get { return _medicalProduct; }
            set
            {
                SetState(value, _medicalProduct);
                _medicalProduct = value;
            }
        }

        private bool _russianPurchaseRequired;
        /// <summary>
        /// Закупки которые требуют включения в раздел государственной информационной системы учёта заказов на товары
        /// </summary>
        public bool RussianPurchaseRequired
        {
            get { return _russianPurchaseRequired; }
            set
            {
                SetState(value, _russianPurchaseRequired);
                _russianPurchaseRequired = value;
            }
        }

        private bool _repeatTrade;

        /// <summary>
        /// Закупки признать повторной, процедура закупки отменена или признана несосотоявшейся
        /// </summary>
        public bool RepeatTrade
        {
            get { return _repeatTrade; }
            set
            {
                SetState(value, _repeatTrade);
                _repeatTrade = value;
            }
        }

        private int? _previousPreliminaryOrderId;

        /// <summary>
        /// Предварительная закупка из которой была создана данная
        /// </summary>
        public int? PreviousPreliminaryOrderId
        {
            get
            {
                return _previousPreliminaryOrderId;
            }
            set
            {
                SetState(value, _previousPreliminaryOrderId);
                _previousPreliminaryOrderId = value;
            }
        }

        private bool _competitionCh19St48;

        /// <summary>
        /// Признак на вкладке Способ определения поставщика (подрядчика, исполнителя) 
        /// </summary>
        public bool CompetitionCh19St48
        {
            get { return _competitionCh19St48; }
            set
            {
                SetState(value, _competitionCh19St48);
                _competitionCh19St48 = value;
            }
        }

        private int? _organizerId;

        public int? OrganizerId
        {
            get { return this._organizerId; }
            set
            {
                this.SetState(this._organizerId, value);
                this._organizerId = value;
            }
        }

        /// <summary>
        /// Written and read only together with OrganizerId, so a name without an id is not kept.
        /// </summary>
        public string OrganizerName { get; set; }

        //Пустой конструктор нужен для ручного создания перед десериализацией
        public PreliminaryOrder()
        {
        }

        /// <summary>
        /// Sets every field from the stream in one pass. Because Read is sealed, a derived class
        /// cannot replace what runs here during construction.
        /// </summary>
        public PreliminaryOrder(Stream stream)
        {
            Read(stream);
        }

        public sealed override void Read(Stream stream)
        {
            // A new reader is created on each call and kept in the inherited field. It is not
            // disposed here, so the stream stays open for the caller.
            _reader = new BinaryReader(stream);

            // The row state is first in the stream but is held in a local, because every tracked
            // setter below calls SetState. It is applied only at the very end.
            var rowState = (DataRowState)_reader.ReadInt32();
            PreliminaryOrderId = _reader.ReadInt32();

            #region Заказчик

            // Customer block flag. When it is false, none of the customer fields, including
            // CustomerMunicipalType's own flag, are present in the stream.
            if (_reader.ReadBoolean())
            {
                CustId = _reader.ReadInt32();
                CustomerName = _reader.ReadString();
                CustomerOKTMO = _reader.ReadString();
                CustomerCanSendPlanKbk = _reader.ReadBoolean();

                // Nested flag inside the customer block for the optional municipal type.
                if (_reader.ReadBoolean())
                {
                    CustomerMunicipalType = _reader.ReadInt32();
                }
            }

            #endregion

            // Each flag-then-value pair reads the value only when the flag is true. A false flag
            // leaves the property as it was, so on an instance that already held data the old
            // value survives.
            if (_reader.ReadBoolean())
                CompetitionType = _reader.ReadInt32();

            if (_reader.ReadBoolean())
                PlacingWay = _reader.ReadInt64();

            if (_reader.ReadBoolean())
                DeliveryWorks = _reader.ReadInt32();

            if (_reader.ReadBoolean())
                TradePlatformId = _reader.ReadInt32();

            if (_reader.ReadBoolean())
                PurchaseMethodCode = _reader.ReadInt64();

            if (_reader.ReadBoolean())
                CreationDate = _reader.ReadDateTime();

            if (_reader.ReadBoolean())
                PublicDate = _reader.ReadDateTime();

            if (_reader.ReadBoolean())
                TradeDate = _reader.ReadDateTime();

            if (_reader.ReadBoolean())
                EndContractDate = _reader.ReadDateTime();

            // Strings are read without flags. Write stores null as an empty string, so a null Name
            // comes back as "".
            Name = _reader.ReadString();

            Status = _reader.ReadString();
            StatusText = _reader.ReadString();

            Owner = _reader.ReadString();

            IsCooperativeCompetiton = _reader.ReadBoolean();

            HasNumericAmount = _reader.ReadBoolean();

            // National project block: the id followed by the code and then the name, matching the
            // order Write uses.
            if (_reader.ReadBoolean())
            {
                NationalProjectId = _reader.ReadInt32();
                NationalProjectCode = _reader.ReadString();
                NationalProject = _reader.ReadString();
            }

            // Fixed-position Int32. Any change in position or width here shifts every field read
            // after it.
            SignCount = _reader.ReadInt32();

            if (_reader.ReadBoolean())
            {
                GroupId = _reader.ReadInt32();
                GroupCode = _reader.ReadString();
                GroupName = _reader.ReadString();
            }

            if (_reader.ReadBoolean())
                ContactPersonId = _reader.ReadInt32();

            if (_reader.ReadBoolean())
                ContractServiceId = _reader.ReadInt32();

            if (_reader.ReadBoolean())
                BankingSupportId = _reader.ReadInt32();

            if (_reader.ReadBoolean())
                TreasurySupportTypeId = _reader.ReadInt32();

            if (_reader.ReadBoolean())
                AuthorizedAgency = _reader.ReadInt32();

            if (_reader.ReadBoolean())
                HeadAttribTemplateId = _reader.ReadInt32();

            DrugPurchase = _reader.ReadBoolean();

            CentralizedPurchase = _reader.ReadBoolean();

            SumIncludeNds = _reader.ReadBoolean();

            // Read without a flag because Write always emits Sum, a non-nullable decimal.
            Sum = _reader.ReadDecimal();

            // Always present. The values 1, 2 and 3 are described in the property's own comment.
            CreatedFrom = _reader.ReadInt32();

            if (_reader.ReadBoolean())
                CoopCompTemplateId = _reader.ReadInt32();

            if (_reader.ReadBoolean())
                PlanRootId = _reader.ReadInt32();

            UnfixedRemarks = _reader.ReadInt32();

            if (_reader.ReadBoolean())
                Prepayment = _reader.ReadDecimal();

            MedicalProduct = _reader.ReadBoolean();

            RussianPurchaseRequired = _reader.ReadBoolean();

            RepeatTrade = _reader.ReadBoolean();

            if (_reader.ReadBoolean())
                PreviousPreliminaryOrderId = _reader.ReadInt32();

            if (_reader.ReadBoolean())
            {
                this.OrganizerId = _reader.ReadInt32();
                this.OrganizerName = _reader.ReadString();
            }

            // Last field of the layout. Any field added to Write must be added here at the same
            // position, or every later read becomes misaligned.
            CompetitionCh19St48 = _reader.ReadBoolean();

            // Assigned after all setters so the in-memory state equals the serialized state,
            // whatever the SetState calls above left behind.
            RowState = rowState;
        }

        /// <summary>
        /// Builds a new instance from the stream rather than refilling this one, so this object
        /// serves only to create others.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new PreliminaryOrder(stream);
        }

        /// <summary>
        /// Must stay an exact mirror of Read: same fields, same order, same flag before each
        /// optional value or block.
        /// </summary>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            // Written from the backing field, while Read restores it through the RowState
            // property.
            _writer.Write((int)_rowState);

            _writer.Write(PreliminaryOrderId);

            #region Заказчик
            
            // The flag and the block depend only on CustId. Customer values set while CustId is
            // null are not written.
            _writer.Write(CustId.HasValue);

            if (CustId.HasValue)
            {
                _writer.Write(CustId.Value);
                // BinaryWriter cannot write a null string, so null is replaced with an empty one
                // and comes back from Read as "".
                _writer.Write(CustomerName ?? string.Empty);
                _writer.Write(CustomerOKTMO ?? string.Empty);
                _writer.Write(CustomerCanSendPlanKbk);
                _writer.Write(CustomerMunicipalType.HasValue);
                if (CustomerMunicipalType.HasValue)
                {
                    _writer.Write(CustomerMunicipalType.Value);
                }
            }

            #endregion

            // Flag-then-value: the Boolean is written even when false, so Read can tell whether an
            // Int32 follows.
            _writer.Write(CompetitionType.HasValue);
            if (CompetitionType.HasValue)
                _writer.Write(CompetitionType.Value);

            _writer.Write(PlacingWay.HasValue);
            if (PlacingWay.HasValue)
                _writer.Write(PlacingWay.Value);

            _writer.Write(DeliveryWorks.HasValue);

            if (DeliveryWorks.HasValue)
                _writer.Write(DeliveryWorks.Value);

            _writer.Write(TradePlatformId.HasValue);
            if (TradePlatformId.HasValue)
                _writer.Write(TradePlatformId.Value);

            _writer.Write(PurchaseMethodCode.HasValue);
            if (PurchaseMethodCode.HasValue)
                _writer.Write(PurchaseMethodCode.Value);

            _writer.Write(CreationDate.HasValue);
            if (CreationDate.HasValue)
                _writer.Write(CreationDate.Value);

            _writer.Write(PublicDate.HasValue);
            if (PublicDate.HasValue)
                _writer.Write(PublicDate.Value);

            _writer.Write(TradeDate.HasValue);
            if (TradeDate.HasValue)
                _writer.Write(TradeDate.Value);

            _writer.Write(EndContractDate.HasValue);
            if (EndContractDate.HasValue)
                _writer.Write(EndContractDate.Value);

            // Four strings written unconditionally, in the same order Read consumes them.
            _writer.Write(Name ?? string.Empty);

            _writer.Write(Status ?? string.Empty);
            _writer.Write(StatusText ?? string.Empty);

            _writer.Write(Owner ?? string.Empty);

            _writer.Write(IsCooperativeCompetiton);

            _writer.Write(HasNumericAmount);

            // The id, code and name are written together, so the two strings depend on the id
            // being set.
            _writer.Write(NationalProjectId.HasValue);
            if (NationalProjectId.HasValue)
            {
                _writer.Write(NationalProjectId.Value);
                _writer.Write(NationalProjectCode ?? string.Empty);
                _writer.Write(NationalProject ?? string.Empty);
            }

            _writer.Write(SignCount);

            _writer.Write(GroupId.HasValue);
            if (GroupId.HasValue)
            {
                _writer.Write(GroupId.Value);
                _writer.Write(GroupCode ?? string.Empty);
                _writer.Write(GroupName ?? string.Empty);
            }

            _writer.Write(ContactPersonId.HasValue);
            if (ContactPersonId.HasValue)
                _writer.Write(ContactPersonId.Value);

            _writer.Write(ContractServiceId.HasValue);
            if (ContractServiceId.HasValue)
                _writer.Write(ContractServiceId.Value);

            _writer.Write(BankingSupportId.HasValue);
            if (BankingSupportId.HasValue)
                _writer.Write(BankingSupportId.Value);

            _writer.Write(TreasurySupportTypeId.HasValue);
            if (TreasurySupportTypeId.HasValue)
                _writer.Write(TreasurySupportTypeId.Value);

            _writer.Write(AuthorizedAgency.HasValue);
            if (AuthorizedAgency.HasValue)
                _writer.Write(AuthorizedAgency.Value);

            _writer.Write(HeadAttribTemplateId.HasValue);
            if (HeadAttribTemplateId.HasValue)
                _writer.Write(HeadAttribTemplateId.Value);

            _writer.Write(DrugPurchase);

            _writer.Write(CentralizedPurchase);

            _writer.Write(SumIncludeNds);

            // Always written, so a zero Sum cannot be told apart from an unset one after a round
            // trip.
            _writer.Write(Sum);

            _writer.Write(CreatedFrom);

            _writer.Write(CoopCompTemplateId.HasValue);
            if (CoopCompTemplateId.HasValue)
                _writer.Write(CoopCompTemplateId.Value);

            _writer.Write(PlanRootId.HasValue);
            if (PlanRootId.HasValue)
                _writer.Write(PlanRootId.Value);

            _writer.Write(UnfixedRemarks);

            _writer.Write(Prepayment.HasValue);
            if (Prepayment.HasValue)
                _writer.Write(Prepayment.Value);

            _writer.Write(MedicalProduct);
            _writer.Write(RussianPurchaseRequired);
            _writer.Write(RepeatTrade);

            _writer.Write(PreviousPreliminaryOrderId.HasValue);
            if (PreviousPreliminaryOrderId.HasValue)
                _writer.Write(PreviousPreliminaryOrderId.Value);

            _writer.Write(OrganizerId.HasValue);
            if (this.OrganizerId.HasValue)
            {
                this._writer.Write(this.OrganizerId.Value);
                this._writer.Write(this.OrganizerName ?? string.Empty);
            }

            // Final value. Read expects nothing after it.
            _writer.Write(CompetitionCh19St48);
        }
    }
}
