/*
 * Holds one template record: its scalar fields, child collections and two calendars, plus the
 * editing helpers that keep them consistent. Write and Read carry the same fields in one fixed
 * order, with each nullable value behind a presence flag, and OutRead builds a new instance from a
 * stream when a list is deserialized. Change tracking rests on a snapshot. CreateOriginalCopy,
 * which also runs at the end of ApplyChanges, stores a copy in _originalCopy, and SetRowStatus
 * compares current values and the children's IsChanged flags against it to set RowState.
 * GroupingValue, PurchaseCode and ReestrNumber either return stored values or build them from the
 * department code, trade date, territory, position OkpdCode values and group code, depending on
 * IsFixIdentifier. The substantiation helpers need FillSubstantiation to load the method types
 * first, and the position and stage helpers hand out negative temporary ids and keep display
 * numbers in sequence.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Velvotra.Common;
using Velvotra.Messages.CandidateDocuments;
using Velvotra.Messages.Entities.Plan;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.CoopCompTemplate
{
    /// <summary>
    /// Only the parameterless constructor creates the child lists and calendars. The stream
    /// constructor relies on Read to assign every one of them, so code that adds a new list must
    /// set it in both places.
    /// </summary>
    public class CoopCompTemplateData : BaseDataClass, ISerializableListItem
    {
        #region Fields

        /// <summary>
        /// Snapshot taken by CreateOriginalCopy. SetRowStatus uses it as its default baseline, so
        /// it stays null until CreateOriginalCopy or ApplyChanges has run.
        /// </summary>
        private CoopCompTemplateData _originalCopy;
        /// <summary>
        /// Raw value behind DefaultAuthorizedAgency. Write, Read and GetCopy carry this field
        /// rather than the property, so an AuthorizedAgencyId fallback is never stored here.
        /// </summary>
        private int? _defaultAuthorizedAgency;
        /// <summary>
        /// Stored identifier values. They are returned only while IsFixIdentifier is true, but
        /// Write, Read, GetCopy and SetRowStatus always work with these fields and never with the
        /// computed forms.
        /// </summary>
        private string _reestrNumber;
        private string _purchaseCode;
        private string _groupingValue;
        /// <summary>
        /// Read once for the whole class and shared by every instance. When false, IsFixIdentifier
        /// is always true and the computed identifier branches are never used.
        /// </summary>
        private static readonly bool IsKemerovo = SystemUUID.IsKemerovo;
        /// <summary>
        /// Normalized only when assigned through CodeDepartment. Read and GetCopy write this field
        /// directly, so loaded values keep whatever form was serialized.
        /// </summary>
        private string _codeDepartment;
        /// <summary>
        /// Backing for Owner. Read assigns it directly so that loading a record does not raise
        /// IsChangeOwner.
        /// </summary>
        private string _owner;

        #endregion

        #region Properties

        /// <summary>
        ///     ИД
        /// </summary>
        public int Id { get; set; }

        public string Name { get; set; }

        public int? GrbsId { get; set; }

        public string GrbsName { get; set; }

        public string CodeDepartment
        {
            get => _codeDepartment;
            // Keeps at most the first six characters and then removes dashes. For example,
            // "12-345678" gives "12-345" and then "12345". Null or anything shorter than six
            // characters becomes an empty string rather than null.
            set =>
                _codeDepartment = value == null || value.Length < 6
                    ? string.Empty
                    : value.Substring(0, 6).Replace("-", "");
        }

        /// <summary>
        /// Read-only alias, so it follows the same fixed-or-computed rule as GroupingValue.
        /// </summary>
        public string Cipher => GroupingValue;

        public int? DefaultAuthorizedAgency
        {
            // AuthorizedAgencyId wins whenever it has a value, and the setter only changes the
            // fallback. So assigning this property can appear to have no effect while
            // AuthorizedAgencyId is set.
            get => AuthorizedAgencyId ?? _defaultAuthorizedAgency;
            set => _defaultAuthorizedAgency = value;
        }

        public long? PlacingWayId { get; set; }

        public int? DeliveryWorksId { get; set; }

        public int? GroupId { get; set; }

        /// <summary>
        /// Produces "[code] name", for example "[A1] Office" for code "A1" and name "Office". It
        /// returns an empty string whenever GroupId is null, even if the code and name are filled
        /// in.
        /// </summary>
        public string GroupDisplayName =>
            !GroupId.HasValue ? string.Empty : string.Concat("[", GroupCode, "] ", GroupName);

        public string GroupName { get; set; }

        public string GroupCode { get; set; }

        public DateTime? TradeDate { get; set; }

        /// <summary>
        /// Two-digit month followed by two-digit year. It is null when TradeDate is null, which
        /// GroupingValue treats as absent and joins with no dash.
        /// </summary>
        public string TradeDateByIdentifier => TradeDate?.ToString("MMyy");

        public string AisCode { get; set; }

        public DateTime? ContractDate { get; set; }

        public DateTime? EndContractDate { get; set; }

        public DateTime? OrderDate { get; set; }

        public DateTime? DeliveryDate { get; set; }

        public string Status { get; set; }

        public string StatusText { get; set; }

        public decimal? PrepaymentPercentage { get; set; }

        public decimal? OfferPercentage { get; set; }

        public decimal? ContractPercentage { get; set; }

        public decimal? WarrantyPercentage { get; set; }

        public string GroupingValue
        {
            get
            {
                // In computed mode the parts are joined with a dash only when the next part is
                // present. Department "12345" with trade date text and territory "07" gives
                // "12345-<MMyy>-07", with territory only it gives "12345-07", and with neither it
                // gives "12345". A null department code concatenates as empty.
                return IsFixIdentifier
                    ? _groupingValue
                    : _codeDepartment + (string.IsNullOrWhiteSpace(TradeDateByIdentifier) ? "" : "-") +
                    TradeDateByIdentifier +
                    (string.IsNullOrWhiteSpace(TerritoryCode) ? "" : "-") + TerritoryCode;
            }
            set => _groupingValue = value;
        }

        public string TerritoryCode { get; set; }

        public string ProhibitionText
        {
            get;
            set;
        }

        public string ReestrNumber
        {
            get
            {
                // Computed mode appends PurchaseCode to GroupingValue with a dash, and the dash is
                // skipped when PurchaseCode is blank. The setter only fills the stored field,
                // which the getter ignores until IsFixIdentifier is true.
                return IsFixIdentifier
                    ? _reestrNumber
                    : GroupingValue + (string.IsNullOrWhiteSpace(PurchaseCode) ? string.Empty : "-") + PurchaseCode;
            }
            set => _reestrNumber = value;
        }
        public int? PlanTemplateId { get; set; }
        public int? OrderTemplateId { get; set; }

        public int? PlanPeriodId { get; set; }

        public int? PeriodTypeId { get; set; }

        public string PeriodTypeText { get; set; }

        public string PlannedExecution { get; set; }

        public int? TradeYear { get; set; }

        public int? FirstYear { get; set; }

        public bool Interdepartmental { get; set; }

        public bool CentralizedPurchase { get; set; }

        public int? AuthorizedAgencyId { get; set; }

        public string ReturnOnReworkRemark { get; set; }

        public List<Position> Positions { get; set; }

        public List<CatalogCrossLink> CatalogOkved { get; set; }

        public List<CatalogCrossLink> CatalogOkpd { get; set; }

        public string OkpdsGroup { get; set; }

        public List<Uniform_Head> Order_Head { get; set; }

        public List<Uniform_Head> Order_HeadContractProject { get; set; }

        public List<ExecutionStage> DeliveryStages { get; set; }

        public List<ExecutionStage> PaymentStages { get; set; }

        public bool IsCooperativeCompetiton { get; set; }

        /// <summary>
        /// Falls back to the current clock year when there is no TradeDate, so the result can
        /// change between calls on an unsaved record.
        /// </summary>
        public int CurrentYear => TradeDate?.Year ?? DateTime.Now.Year;

        /// <summary>
        /// Rows marked Deleted stay in the list until saved, so they are filtered out here.
        /// HasDeliveryStages applies the same rule to DeliveryStages.
        /// </summary>
        public bool HasPaymentStages => PaymentStages.Any(p => p.RowState != DataRowState.Deleted);

        public bool HasDeliveryStages => DeliveryStages.Any(p => p.RowState != DataRowState.Deleted);

        public bool PublicDiscussion
        {
            get;
            set;
        }

        public bool PublicDiscussionInEis { get; set; }
        /// <summary>
        /// Starts at 0, not null. Read assigns it only when the presence flag is set, so a stream
        /// without a value leaves it at 0.
        /// </summary>
        public int? CompType { get; set; } = 0;

        public string CompTypeJustification { get; set; } = string.Empty;

        public List<PlanSubstantiation> Substantiation { get; set; }

        public string PurchaseCode
        {
            get
            {
                // Computed mode joins the common OkpdCode prefix from OkpdByCodeList with
                // GroupCode, adding a dash only if GroupCode is not blank. For example, prefix
                // "2620" with group "A1" gives "2620-A1".
                return IsFixIdentifier
                    ? _purchaseCode
                    : OkpdByCodeList() + (string.IsNullOrWhiteSpace(GroupCode) ? "" : "-") + GroupCode;
            }
            set => _purchaseCode = value;
        }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public bool HasPurchase { get; set; }

        /// <summary>
        /// Any record with HasPurchase uses its stored identifiers. Computed identifiers appear
        /// only when HasPurchase is false and IsKemerovo is true.
        /// </summary>
        public bool IsFixIdentifier => HasPurchase || !IsKemerovo;

        public int? OrganizerId { get; set; }

        public string OrganizerName { get; set; }

        public List<object> CustomerNotifications { get; set; }

        public bool DrugPurchase { get; set; }

        public int? BankingSupportId { get; set; }

        public int? TreasurySupportTypeId { get; set; }

        public DateTime? CreationPlanEndDate { get; set; }

        public int? TradePlatformId { get; set; }

        /// <summary>
        /// Maps method type to display name. It is filled only by FillSubstantiation, and
        /// AddSubstantiation does nothing while it is empty.
        /// </summary>
        public Dictionary<SubstantiationMethodType, string> SubstantiationTypes = new Dictionary<SubstantiationMethodType, string>();

        public bool HasNumericAmount { get; set; }

        public List<Uniform_RestrictionSection> RestrictionSection { get; set; }

        public int? NationalProjectId { get; set; }

        public string NationalProject { get; set; }

        public string NationalProjectCode { get; set; }

        public bool IsDeliveryCalendarRequired { get; set; }

        public bool MedicalProduct { get; set; }

        public int? PurchaseObjectId { get; set; }

        public bool IsSpecialPurchase { get; set; }

        public bool EnergyServiceContract { get; set; }

        public bool CreditServices { get; set; }       

        public bool ConstructionWorks { get; set; }

        public bool CompetitionCh19St48 { get; set; }

        public string Owner
        {
            get => _owner;
            set
            {
                // Only a real change raises IsChangeOwner, and the flag is never cleared here.
                // Assigning the same value twice leaves it as it was.
                if (_owner != value)
                {
                    IsChangeOwner = true;
                    _owner = value;
                }
            }
        }

        public bool IsChangeOwner { get; set; }

        public string OwnerName { get; set; }


        public List<Uniform_CustomerRequirement> Uniform_CustomerRequirement { get; set; }

        public List<Uniform_Preference> Uniform_Preference { get; set; }

        public DeliveryCalendar DeliveryCalendar { get; set; }

        public PaymentCalendar PaymentCalendar { get; set; }

        public List<RequiredDocument> RequiredDocuments { get; set; }

        /// <summary>
        /// Lazily evaluated on every enumeration, so it reflects deletions made after it was
        /// obtained.
        /// </summary>
        public IEnumerable<Position> PositionsView => Positions.Where(p => !p.IsDeleted);

        #endregion

        #region Constructors

        /// <summary>
        /// Read assigns every list, both calendars and all the fields in stream order. The lists
        /// are never created here.
        /// </summary>
        public CoopCompTemplateData(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// All collections and both calendars start empty so the other methods can enumerate them
        /// without null checks. SubstantiationTypes is created by its field initializer in both
        /// constructors.
        /// </summary>
        public CoopCompTemplateData()
        {
            Positions = new List<Position>();
            CatalogOkved = new List<CatalogCrossLink>();
            CatalogOkpd = new List<CatalogCrossLink>();
            Order_Head = new List<Uniform_Head>();
            Order_HeadContractProject = new List<Uniform_Head>();
            DeliveryStages = new List<ExecutionStage>();
            PaymentStages = new List<ExecutionStage>();
            Substantiation = new List<PlanSubstantiation>();
            RestrictionSection = new List<Uniform_RestrictionSection>();
            Uniform_CustomerRequirement = new List<Uniform_CustomerRequirement>();
            Uniform_Preference = new List<Uniform_Preference>();
            RequiredDocuments = new List<RequiredDocument>();
            CustomerNotifications = new List<object>();
            DeliveryCalendar = new DeliveryCalendar();
            PaymentCalendar = new PaymentCalendar();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Read must consume exactly this sequence. Adding, removing or reordering a field here
        /// without the same change in Read shifts every later value. The base data goes first so
        /// base.Read consumes it first.
        /// </summary>
        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(Id);
            // Null strings are written as empty strings, so after a round trip these properties
            // read back as "" instead of null.
            _writer.Write(Name ?? string.Empty);
            _writer.Write(GrbsId.HasValue);
            if (GrbsId.HasValue)
            {
                _writer.Write(GrbsId.Value);
            }

            _writer.Write(GrbsName ?? string.Empty);
            _writer.Write(_codeDepartment ?? string.Empty);
            _writer.Write(_defaultAuthorizedAgency.HasValue);
            if (_defaultAuthorizedAgency.HasValue)
            {
                _writer.Write(_defaultAuthorizedAgency.Value);
            }

            _writer.Write(CompType.HasValue);
            if (CompType.HasValue)
            {
                _writer.Write(CompType.Value);
            }

            _writer.Write(PlacingWayId.HasValue);
            if (PlacingWayId.HasValue)
            {
                _writer.Write(PlacingWayId.Value);
            }

            _writer.Write(DeliveryWorksId.HasValue);
            if (DeliveryWorksId.HasValue)
            {
                _writer.Write(DeliveryWorksId.Value);
            }

            _writer.Write(GroupId.HasValue);
            if (GroupId.HasValue)
            {
                _writer.Write(GroupId.Value);
            }

            _writer.Write(GroupName ?? string.Empty);
            _writer.Write(GroupCode ?? string.Empty);
            // Dates go through IOUtils, and Read uses the matching IOUtils.ReadDateTime at the
            // same position.
            _writer.Write(TradeDate.HasValue);
            if (TradeDate.HasValue)
            {
                IOUtils.Write(_writer, TradeDate.Value);
            }

            _writer.Write(ContractDate.HasValue);
            if (ContractDate.HasValue)
            {
                IOUtils.Write(_writer, ContractDate.Value);
            }

            _writer.Write(EndContractDate.HasValue);
            if (EndContractDate.HasValue)
            {
                IOUtils.Write(_writer, EndContractDate.Value);
            }

            _writer.Write(OrderDate.HasValue);
            if (OrderDate.HasValue)
            {
                IOUtils.Write(_writer, OrderDate.Value);
            }

            _writer.Write(DeliveryDate.HasValue);
            if (DeliveryDate.HasValue)
            {
                IOUtils.Write(_writer, DeliveryDate.Value);
            }

            _writer.Write(Status ?? string.Empty);
            _writer.Write(StatusText ?? string.Empty);
            _writer.Write(PrepaymentPercentage.HasValue);
            if (PrepaymentPercentage.HasValue)
            {
                _writer.Write(PrepaymentPercentage.Value);
            }

            _writer.Write(OfferPercentage.HasValue);
            if (OfferPercentage.HasValue)
            {
                _writer.Write(OfferPercentage.Value);
            }

            _writer.Write(ContractPercentage.HasValue);
            if (ContractPercentage.HasValue)
            {
                _writer.Write(ContractPercentage.Value);
            }

            _writer.Write(WarrantyPercentage.HasValue);
            if (WarrantyPercentage.HasValue)
            {
                _writer.Write(WarrantyPercentage.Value);
            }

            // The backing fields are stored, not the computed GroupingValue, ReestrNumber and
            // PurchaseCode, so computed identifiers are rebuilt from their parts after loading.
            _writer.Write(_groupingValue ?? string.Empty);
            _writer.Write(TerritoryCode ?? string.Empty);
            _writer.Write(ProhibitionText ?? string.Empty);
            _writer.Write(_reestrNumber ?? string.Empty);
            _writer.Write(PlanTemplateId.HasValue);
            if (PlanTemplateId.HasValue)
            {
                _writer.Write(PlanTemplateId.Value);
            }
            _writer.Write(OrderTemplateId.HasValue);
            if (OrderTemplateId.HasValue)
            {
                _writer.Write(OrderTemplateId.Value);
            }

            _writer.Write(PlanPeriodId.HasValue);
            if (PlanPeriodId.HasValue)
            {
                _writer.Write(PlanPeriodId.Value);
            }

            _writer.Write(PeriodTypeId.HasValue);
            if (PeriodTypeId.HasValue)
            {
                _writer.Write(PeriodTypeId.Value);
            }

            _writer.Write(PeriodTypeText ?? string.Empty);
            _writer.Write(PlannedExecution ?? string.Empty);
            _writer.Write(TradeYear.HasValue);
            if (TradeYear.HasValue)
            {
                _writer.Write(TradeYear.Value);
            }

            _writer.Write(FirstYear.HasValue);
            if (FirstYear.HasValue)
            {
                _writer.Write(FirstYear.Value);
            }

            _writer.Write(Interdepartmental);
            _writer.Write(PublicDiscussion);
            _writer.Write(PublicDiscussionInEis);
            _writer.Write(CompTypeJustification);
            _writer.Write(OkpdsGroup ?? string.Empty);
            _writer.Write(_purchaseCode ?? string.Empty);
            _writer.Write(StartDate.HasValue);
            if (StartDate.HasValue)
            {
                IOUtils.Write(_writer, StartDate.Value);
            }

            _writer.Write(EndDate.HasValue);
            if (EndDate.HasValue)
            {
                IOUtils.Write(_writer, EndDate.Value);
            }

            _writer.Write(HasPurchase);
            _writer.Write(AisCode ?? string.Empty);
            // OrganizerName is written only together with an id, so a name without an id is lost
            // on a round trip. The NationalProjectId block below works the same way for its code
            // and name.
            _writer.Write(OrganizerId.HasValue);
            if (OrganizerId.HasValue)
            {
                _writer.Write(OrganizerId.Value);
                _writer.Write(OrganizerName ?? string.Empty);
            }

            _writer.Write(CentralizedPurchase);
            _writer.Write(AuthorizedAgencyId.HasValue);
            if (AuthorizedAgencyId.HasValue)
            {
                _writer.Write(AuthorizedAgencyId.Value);
            }

            _writer.Write(DrugPurchase);
            _writer.Write(BankingSupportId.HasValue);
            if (BankingSupportId.HasValue)
            {
                _writer.Write(BankingSupportId.Value);
            }

            _writer.Write(TreasurySupportTypeId.HasValue);
            if (TreasurySupportTypeId.HasValue)
            {
                _writer.Write(TreasurySupportTypeId.Value);
            }

            _writer.Write(CreationPlanEndDate.HasValue);
            if (CreationPlanEndDate.HasValue)
            {
                IOUtils.Write(_writer, CreationPlanEndDate.Value);
            }

            _writer.Write(TradePlatformId.HasValue);
            if (TradePlatformId.HasValue)
            {
                _writer.Write(TradePlatformId.Value);
            }

            _writer.Write(IsCooperativeCompetiton);
            _writer.Write(NationalProjectId.HasValue);
            if (NationalProjectId.HasValue)
            {
                _writer.Write(NationalProjectId.Value);
                _writer.Write(NationalProjectCode ?? string.Empty);
                _writer.Write(NationalProject ?? string.Empty);
            }

            _writer.Write(IsDeliveryCalendarRequired);
            _writer.Write(MedicalProduct);
            _writer.Write(PurchaseObjectId.HasValue);
            if (PurchaseObjectId.HasValue)
            {
                _writer.Write(PurchaseObjectId.Value);
            }

            _writer.Write(IsSpecialPurchase);
            _writer.Write(EnergyServiceContract);
            _writer.Write(CreditServices);
            _writer.Write(ConstructionWorks);
            _writer.Write(ReturnOnReworkRemark ?? string.Empty);
            // Each calendar writes itself into the same stream here, and Read rebuilds them at
            // this point through the stream constructors.
            DeliveryCalendar.Write(stream);
            PaymentCalendar.Write(stream);
            SetCollectionToStream(Positions, stream);
            SetCollectionToStream(CatalogOkved, stream);
            SetCollectionToStream(CatalogOkpd, stream);
            SetCollectionToStream(Order_Head, stream);
            SetCollectionToStream(Order_HeadContractProject, stream);
            SetCollectionToStream(DeliveryStages, stream);
            SetCollectionToStream(PaymentStages, stream);
            SetCollectionToStream(Substantiation, stream);
            SetCollectionToStream(RestrictionSection, stream);
            SetCollectionToStream(Uniform_CustomerRequirement, stream);
            SetCollectionToStream(Uniform_Preference, stream);
            // Written as a count followed by each document's own Write, and Read rebuilds them
            // with the same count loop.
            _writer.Write(RequiredDocuments.Count);
            foreach (var doc in RequiredDocuments)
            {
                doc.Write(stream);
            }

            // Items are written with the element type int. Read passes the same type back to
            // GetCollectionFromStream.
            SetCollectionToStream(CustomerNotifications, stream, typeof(int));
            _writer.Write(HasNumericAmount);
            _writer.Write(CompetitionCh19St48);
            // A presence flag is used here instead of an empty-string default, so a null Owner or
            // OwnerName survives a round trip.
            _writer.Write(Owner != null);
            if (Owner != null)
            {
                _writer.Write(Owner);
            }
            _writer.Write(IsChangeOwner);
            _writer.Write(OwnerName != null);
            if (OwnerName != null)
            {
                _writer.Write(OwnerName);
            }
        }

        /// <summary>
        /// Factory for list deserialization. It lets a caller holding any ISerializableListItem
        /// produce a new CoopCompTemplateData from the stream.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new CoopCompTemplateData(stream);
        }

        /// <summary>
        /// Sealed because the stream constructor calls it, so no subclass can override a method
        /// that runs before construction finishes. Each conditional read mirrors a presence flag
        /// from Write.
        /// </summary>
        public sealed override void Read(Stream stream)
        {
            base.Read(stream);
            Id = _reader.ReadInt32();
            Name = _reader.ReadString();
            if (_reader.ReadBoolean())
            {
                GrbsId = _reader.ReadInt32();
            }

            GrbsName = _reader.ReadString();
            _codeDepartment = _reader.ReadString();
            if (_reader.ReadBoolean())
            {
                _defaultAuthorizedAgency = _reader.ReadInt32();
            }

            // When the flag is false, CompType keeps its initializer value 0.
            if (_reader.ReadBoolean())
            {
                CompType = _reader.ReadInt32();
            }

            if (_reader.ReadBoolean())
            {
                PlacingWayId = _reader.ReadInt64();
            }

            if (_reader.ReadBoolean())
            {
                DeliveryWorksId = _reader.ReadInt32();
            }

            if (_reader.ReadBoolean())
            {
                GroupId = _reader.ReadInt32();
            }

            GroupName = _reader.ReadString();
            GroupCode = _reader.ReadString();
            if (_reader.ReadBoolean())
            {
                TradeDate = IOUtils.ReadDateTime(_reader);
            }

            if (_reader.ReadBoolean())
            {
                ContractDate = IOUtils.ReadDateTime(_reader);
            }

            if (_reader.ReadBoolean())
            {
                EndContractDate = IOUtils.ReadDateTime(_reader);
            }

            if (_reader.ReadBoolean())
            {
                OrderDate = IOUtils.ReadDateTime(_reader);
            }

            if (_reader.ReadBoolean())
            {
                DeliveryDate = IOUtils.ReadDateTime(_reader);
            }

            Status = _reader.ReadString();
            StatusText = _reader.ReadString();
            if (_reader.ReadBoolean())
            {
                PrepaymentPercentage = _reader.ReadDecimal();
            }

            if (_reader.ReadBoolean())
            {
                OfferPercentage = _reader.ReadDecimal();
            }

            if (_reader.ReadBoolean())
            {
                ContractPercentage = _reader.ReadDecimal();
            }

            if (_reader.ReadBoolean())
            {
                WarrantyPercentage = _reader.ReadDecimal();
            }

            // Stored identifier fields go straight into the backing fields, bypassing the property
            // setters and the CodeDepartment normalization.
            _groupingValue = _reader.ReadString();
            TerritoryCode = _reader.ReadString();
            ProhibitionText = _reader.ReadString();
            _reestrNumber = _reader.ReadString();
            if (_reader.ReadBoolean())
            {
                PlanTemplateId = _reader.ReadInt32();
            }
            if (_reader.ReadBoolean())
            {
                OrderTemplateId = _reader.ReadInt32();
            }

            if (_reader.ReadBoolean())
            {
                PlanPeriodId = _reader.ReadInt32();
            }

            if (_reader.ReadBoolean())
            {
                PeriodTypeId = _reader.ReadInt32();
            }

            PeriodTypeText = _reader.ReadString();
            PlannedExecution = _reader.ReadString();
            if (_reader.ReadBoolean())
            {
                TradeYear = _reader.ReadInt32();
            }

            if (_reader.ReadBoolean())
            {
                FirstYear = _reader.ReadInt32();
            }

            Interdepartmental = _reader.ReadBoolean();
            PublicDiscussion = _reader.ReadBoolean();
            PublicDiscussionInEis = _reader.ReadBoolean();
            CompTypeJustification = _reader.ReadString();
            OkpdsGroup = _reader.ReadString();
            _purchaseCode = _reader.ReadString();
            if (_reader.ReadBoolean())
            {
                StartDate = IOUtils.ReadDateTime(_reader);
            }

            if (_reader.ReadBoolean())
            {
                EndDate = IOUtils.ReadDateTime(_reader);
            }

            HasPurchase = _reader.ReadBoolean();
            AisCode = _reader.ReadString();
            if (_reader.ReadBoolean())
            {
                OrganizerId = _reader.ReadInt32();
                OrganizerName = _reader.ReadString();
            }

            CentralizedPurchase = _reader.ReadBoolean();
            if (_reader.ReadBoolean())
            {
                AuthorizedAgencyId = _reader.ReadInt32();
            }

            DrugPurchase = _reader.ReadBoolean();
            if (_reader.ReadBoolean())
            {
                BankingSupportId = _reader.ReadInt32();
            }

            if (_reader.ReadBoolean())
            {
                TreasurySupportTypeId = _reader.ReadInt32();
            }

            if (_reader.ReadBoolean())
            {
                CreationPlanEndDate = IOUtils.ReadDateTime(_reader);
            }

            if (_reader.ReadBoolean())
            {
                TradePlatformId = _reader.ReadInt32();
            }

            IsCooperativeCompetiton = _reader.ReadBoolean();

            if (_reader.ReadBoolean())
            {
                NationalProjectId = _reader.ReadInt32();
                NationalProjectCode = _reader.ReadString();
                NationalProject = _reader.ReadString();
            }

            IsDeliveryCalendarRequired = _reader.ReadBoolean();
            MedicalProduct = _reader.ReadBoolean();

            if (_reader.ReadBoolean())
            {
                PurchaseObjectId = _reader.ReadInt32();
            }

            IsSpecialPurchase = _reader.ReadBoolean();
            EnergyServiceContract = _reader.ReadBoolean();       
            CreditServices = _reader.ReadBoolean();
            
            ConstructionWorks = _reader.ReadBoolean();
            ReturnOnReworkRemark=_reader.ReadString();
            // Each calendar reads its own part of the shared stream, so these calls must stay at
            // this position in the sequence.
            DeliveryCalendar = new DeliveryCalendar(stream);
            PaymentCalendar = new PaymentCalendar(stream);
            Positions = GetCollectionFromStream<Position>(stream);
            CatalogOkved = GetCollectionFromStream<CatalogCrossLink>(stream);
            CatalogOkpd = GetCollectionFromStream<CatalogCrossLink>(stream);
            Order_Head = GetCollectionFromStream<Uniform_Head>(stream);
            Order_HeadContractProject = GetCollectionFromStream<Uniform_Head>(stream);
            DeliveryStages = GetCollectionFromStream<ExecutionStage>(stream);
            PaymentStages = GetCollectionFromStream<ExecutionStage>(stream);
            Substantiation = GetCollectionFromStream<PlanSubstantiation>(stream);
            RestrictionSection = GetCollectionFromStream<Uniform_RestrictionSection>(stream);
            Uniform_CustomerRequirement = GetCollectionFromStream<Uniform_CustomerRequirement>(stream);
            Uniform_Preference = GetCollectionFromStream<Uniform_Preference>(stream);
            // In the stream constructor the list is still null at this point, so a fresh one is
            // created and then filled from the count-prefixed block.
            RequiredDocuments = RequiredDocuments ?? new List<RequiredDocument>();
            var cnt = _reader.ReadInt32();
            for (int i = 0; i < cnt; i++)
            {
                RequiredDocuments.Add(new RequiredDocument(stream));
            }

            CustomerNotifications = GetCollectionFromStream(stream, typeof(int));
            HasNumericAmount = _reader.ReadBoolean();
            CompetitionCh19St48 = _reader.ReadBoolean();
            if (_reader.ReadBoolean())
            {
                // Assigned to the field rather than to Owner, so loading does not set
                // IsChangeOwner. The next read restores the serialized flag.
                _owner = _reader.ReadString();
            }
            IsChangeOwner = _reader.ReadBoolean();
            if (_reader.ReadBoolean())
            {
                OwnerName = _reader.ReadString();
            }
        }

        /// <summary>
        /// Refreshes the baseline for SetRowStatus and asks each execution stage to keep its own
        /// baseline as well.
        /// </summary>
        public void CreateOriginalCopy()
        {
            _originalCopy = GetCopy();
            foreach (var execution in DeliveryStages)
            {
                execution.CreateOriginalCopy();
            }

            foreach (var execution in PaymentStages)
            {
                execution.CreateOriginalCopy();
            }
        }

        /// <summary>
        /// Builds the snapshot for change tracking. Positions, both stage lists and
        /// RequiredDocuments are not copied: the snapshot keeps the empty lists from the
        /// parameterless constructor. SetRowStatus judges those lists by their own IsChanged flags
        /// instead.
        /// </summary>
        private CoopCompTemplateData GetCopy()
        {
            // Object-initializer assignments run in order, so Owner is set before IsChangeOwner.
            // The Owner setter raises the flag on the copy, and the later IsChangeOwner assignment
            // overwrites it with the source value.
            return new CoopCompTemplateData
               {
                   Id = Id,
                   Name = Name,
                   GrbsId = GrbsId,
                   GrbsName = GrbsName,
                   _codeDepartment = _codeDepartment,
                   _defaultAuthorizedAgency = _defaultAuthorizedAgency,
                   GroupId = GroupId,
                   GroupName = GroupName,
                   GroupCode = GroupCode,
                   CompType = CompType,
                   PlacingWayId = PlacingWayId,
                   DeliveryWorksId = DeliveryWorksId,
                   Status = Status,
                   StatusText = StatusText,
                   TradeDate = TradeDate,
                   ContractDate = ContractDate,
                   OrderDate = OrderDate,
                   DeliveryDate = DeliveryDate,
                   EndContractDate = EndContractDate,
                   PrepaymentPercentage = PrepaymentPercentage,
                   ContractPercentage = ContractPercentage,
                   WarrantyPercentage = WarrantyPercentage,
                   OfferPercentage = OfferPercentage,
                   _groupingValue = _groupingValue,
                   TerritoryCode = TerritoryCode,
                   ProhibitionText = ProhibitionText,
                   _reestrNumber = _reestrNumber,
                   PlanTemplateId=PlanTemplateId,
                   OrderTemplateId=OrderTemplateId,
                   PlanPeriodId = PlanPeriodId,
                   PeriodTypeId = PeriodTypeId,
                   PlannedExecution = PlannedExecution,
                   PeriodTypeText = PeriodTypeText,
                   TradeYear = TradeYear,
                   FirstYear = FirstYear, 
                   Interdepartmental = Interdepartmental,
                   PublicDiscussion = PublicDiscussion,
                   PublicDiscussionInEis = PublicDiscussionInEis,
                   CompTypeJustification = CompTypeJustification,
                   DrugPurchase = DrugPurchase,
                   BankingSupportId = BankingSupportId,
                   TreasurySupportTypeId = TreasurySupportTypeId,
                   CreationPlanEndDate = CreationPlanEndDate,
                   TradePlatformId = TradePlatformId,
                   NationalProjectId = NationalProjectId,
                   NationalProjectCode = NationalProjectCode,
                   NationalProject = NationalProject,
                   IsDeliveryCalendarRequired = IsDeliveryCalendarRequired,
                   OkpdsGroup = OkpdsGroup,
                   EndDate = EndDate,
                   _purchaseCode=_purchaseCode,
                   HasPurchase = HasPurchase,
                   StartDate = StartDate,
                   AisCode = AisCode,
                   OrganizerId = OrganizerId,
                   OrganizerName = OrganizerName,                   
                   CentralizedPurchase = CentralizedPurchase,
                   IsCooperativeCompetiton = IsCooperativeCompetiton,
                   AuthorizedAgencyId = AuthorizedAgencyId,
                   MedicalProduct = MedicalProduct,
                   PurchaseObjectId = PurchaseObjectId,
                   IsSpecialPurchase = IsSpecialPurchase,
                   EnergyServiceContract = EnergyServiceContract,                   
                   CreditServices = CreditServices, 
                   ConstructionWorks = ConstructionWorks,
                   RowState = RowState,
                   ReturnOnReworkRemark=ReturnOnReworkRemark,
                   DeliveryCalendar = DeliveryCalendar.GetCopy(),
                   PaymentCalendar = PaymentCalendar.GetCopy(),
                   CatalogOkved = new List<CatalogCrossLink>(CatalogOkved.Select(p => p.GetCopy(false))),
                   CatalogOkpd = new List<CatalogCrossLink>(CatalogOkpd.Select(p => p.GetCopy(false))),
                   Order_Head = new List<Uniform_Head>(Order_Head.Select(p => p.GetCopy(true))),
                   Order_HeadContractProject = new List<Uniform_Head>(Order_HeadContractProject.Select(p => p.GetCopy(true))),
                   Substantiation = new List<PlanSubstantiation>(Substantiation.Select(p => p.CopyData())),
                   RestrictionSection = new List<Uniform_RestrictionSection>(RestrictionSection.Select(p => p.GetCopy(true))),
                   Uniform_CustomerRequirement = Uniform_CustomerRequirement.Select(p => p.GetCopy(true)).ToList(), 
                   Uniform_Preference = Uniform_Preference.Select(p => p.GetCopy(true)).ToList(),
                   CustomerNotifications = new List<object>(CustomerNotifications),
                   HasNumericAmount = HasNumericAmount,
                   CompetitionCh19St48 = CompetitionCh19St48,
                   Owner = Owner,
                   IsChangeOwner = IsChangeOwner,
                   OwnerName = OwnerName
               };
        }

        /// <summary>
        /// Accepts the current state of the whole tree: the base row, both calendars and every
        /// child list. It then takes a fresh snapshot so that later SetRowStatus calls compare
        /// against what was just accepted. CustomerNotifications holds plain objects and is not
        /// part of this.
        /// </summary>
        public override void ApplyChanges()
        {
            base.ApplyChanges();
            DeliveryCalendar.ApplyChanges();
            PaymentCalendar.ApplyChanges();
            foreach (var position in Positions)
            {
                position.ApplyChanges();
            }

            foreach (var catalogCrossLink in CatalogOkved)
            {
                catalogCrossLink.ApplyChanges();
            }

            foreach (var catalogCrossLink in CatalogOkpd)
            {
                catalogCrossLink.ApplyChanges();
            }

            foreach (var head in Order_Head)
            {
                head.ApplyChanges();
            }

            foreach (var head in Order_HeadContractProject)
            {
                head.ApplyChanges();
            }

            foreach (var execution in DeliveryStages)
            {
                execution.ApplyChanges();
            }

            foreach (var execution in PaymentStages)
            {
                execution.ApplyChanges();
            }

            foreach (var substantiation in Substantiation)
            {
                substantiation.ApplyChanges();
            }

            foreach (var restriction in RestrictionSection)
            {
                restriction.ApplyChanges();
            }
            foreach (var customerRequirement in Uniform_CustomerRequirement)
            {
                customerRequirement.ApplyChanges();
            }
            foreach (var preference in Uniform_Preference)
            {
                preference.ApplyChanges();
            }

            foreach (var doc in RequiredDocuments)
            {
                doc.ApplyChanges();
            }
            // Must come last, after every child has accepted its changes, or the snapshot would
            // hold pre-acceptance values.
            CreateOriginalCopy();
            
        }

        /// <summary>
        /// Returns a detached calendar with Id -1 for the given entity. It does not replace
        /// PaymentCalendar, so the caller decides whether to assign it.
        /// </summary>
        public PaymentCalendar GetNewPaymentCalendar(int entityId)
        {
            return new PaymentCalendar() { Id = -1, EntityId = entityId };
        }

        /// <summary>
        /// Derives RowState: Added for unsaved ids, unchanged for Deleted rows, and Modified when
        /// any compared value differs from the baseline.
        /// </summary>
        public void SetRowStatus(CoopCompTemplateData standard = null)
        {
            // Without an argument the snapshot is used. If no snapshot exists yet and the record
            // has a positive id and is not Deleted, the comparison below dereferences null.
            standard = standard ?? _originalCopy;
            // Stages update their own row states first, before any early return, so they are
            // refreshed even for new or deleted records.
            foreach (var execution in DeliveryStages)
            {
                execution.SetRowStatus();
            }

            foreach (var execution in PaymentStages)
            {
                execution.SetRowStatus();
            }

            // Zero or negative ids mean the record has never been saved, so it is Added whatever
            // its contents.
            if (Id <= 0)
            {
                RowState = DataRowState.Added;
                return;
            }

            // A Deleted row keeps that state. Only live rows can be promoted to Modified.
            if (RowState != DataRowState.Deleted)
            {
                // Only the fields named here, plus the IsChanged flags of the calendars and child
                // lists, count as edits. Fields left out, such as GroupName, Status, AisCode or
                // the stored grouping value, never mark the record modified on their own.
                if (Id == standard.Id && string.Equals(Name, standard.Name) && GrbsId == standard.GrbsId &&
                    GroupId == standard.GroupId && CompType == standard.CompType &&
                    PlacingWayId == standard.PlacingWayId && DeliveryWorksId == standard.DeliveryWorksId &&
                    TradeDate == standard.TradeDate && ContractDate == standard.ContractDate &&
                    OrderDate == standard.OrderDate && DeliveryDate == standard.DeliveryDate &&
                    EndContractDate == standard.EndContractDate &&
                    PrepaymentPercentage == standard.PrepaymentPercentage &&
                    ContractPercentage == standard.ContractPercentage &&
                    WarrantyPercentage == standard.WarrantyPercentage &&
                    OfferPercentage == standard.OfferPercentage &&
                    PlanPeriodId == standard.PlanPeriodId && PeriodTypeId == standard.PeriodTypeId &&
                    string.Equals(PeriodTypeText, standard.PeriodTypeText) &&
                    string.Equals(PlannedExecution, standard.PlannedExecution) &&
                    FirstYear == standard.FirstYear && Interdepartmental == standard.Interdepartmental &&
                    PublicDiscussion == standard.PublicDiscussion &&
                    PublicDiscussionInEis == standard.PublicDiscussionInEis &&
                    DrugPurchase == standard.DrugPurchase && BankingSupportId == standard.BankingSupportId &&
                    TreasurySupportTypeId == standard.TreasurySupportTypeId &&
                    TradePlatformId == standard.TradePlatformId && NationalProjectId == standard.NationalProjectId &&
                    IsDeliveryCalendarRequired == standard.IsDeliveryCalendarRequired &&
                    CreationPlanEndDate == standard.CreationPlanEndDate &&
                    CompTypeJustification == standard.CompTypeJustification &&
                    string.Equals(TerritoryCode, standard.TerritoryCode) &&
                    string.Equals(ProhibitionText, standard.ProhibitionText) &&
                    string.Equals(_reestrNumber, standard._reestrNumber) && !(DeliveryCalendar?.IsChanged ?? false) &&
                    !(PaymentCalendar?.IsChanged ?? false) && !(Positions?.Any(p => p.IsChanged) ?? false) &&
                    !(RestrictionSection?.Any(p => p.IsChanged) ?? false) &&
                    !(Uniform_CustomerRequirement?.Any(p => p.IsChanged) ?? false) &&
                    !(Uniform_Preference?.Any(p => p.IsChanged) ?? false) &&
                    !(RequiredDocuments?.Any(p => p.IsChanged) ?? false) &&
                    !(CatalogOkved?.Any(p => p.IsChanged) ?? false) &&
                    !(Order_Head?.Any(p => p.IsChanged) ?? false) &&
                    !(Order_HeadContractProject?.Any(p => p.IsChanged) ?? false) &&
                    !(DeliveryStages?.Any(p => p.IsChanged) ?? false) &&
                    !(PaymentStages?.Any(p => p.IsChanged) ?? false) &&
                    !(Substantiation?.Any(p => p.IsChanged) ?? false) &&
                    string.Equals(_purchaseCode, standard._purchaseCode) && EndDate == standard.EndDate &&
                    StartDate == standard.StartDate && OrganizerId == standard.OrganizerId &&
                    AuthorizedAgencyId == standard.AuthorizedAgencyId &&
                    CentralizedPurchase == standard.CentralizedPurchase &&
                    IsCooperativeCompetiton == standard.IsCooperativeCompetiton &&
                    MedicalProduct == standard.MedicalProduct && HasNumericAmount == standard.HasNumericAmount &&
                    PurchaseObjectId == standard.PurchaseObjectId && IsSpecialPurchase == standard.IsSpecialPurchase &&
                    EnergyServiceContract == standard.EnergyServiceContract &&                    
                    CreditServices == standard.CreditServices &&
                    ConstructionWorks == standard.ConstructionWorks && CompetitionCh19St48 == standard.CompetitionCh19St48 &&
                    ReturnOnReworkRemark == standard.ReturnOnReworkRemark &&
                    Owner == standard.Owner &&
                    IsChangeOwner == standard.IsChangeOwner
                    )
                {
                    // A match leaves RowState untouched, so an earlier Modified state is not reset
                    // to Unchanged.
                    return;
                }

                RowState = DataRowState.Modified;
            }
        }

        /// <summary>
        /// Merges directory method types into SubstantiationTypes, adds one placeholder row for
        /// each type not yet present, and then fills every row's list of selectable foundations.
        /// </summary>
        public void FillSubstantiation(CoopCompTemplateDirectories directories)
        {

            // Directory ids are cast straight to SubstantiationMethodType. Types already in the
            // dictionary keep their existing names, so repeated calls add nothing new.
            foreach (var type in directories.SubstantiationMethodTypes.Where(type => !SubstantiationTypes.ContainsKey((SubstantiationMethodType)type.Id)))
            {
                SubstantiationTypes.Add((SubstantiationMethodType)type.Id, type.Name);
            }

            // Placeholders get Id -1 and RowState Deleted, so they exist for the UI but do not
            // count as live rows until AddSubstantiation revives them. The Different type gets an
            // empty name instead of its directory name.
            foreach (var type in SubstantiationTypes.Where(type => Substantiation.All(p => p.Type != type.Key)))
            {
                Substantiation.Add(new PlanSubstantiation
                {
                    Id = -1,
                    Type = type.Key,
                    ParentId = Id,
                    Name = type.Key == SubstantiationMethodType.Different ? string.Empty : type.Value,
                    RowState = DataRowState.Deleted
                });
            }

            // Foundations are taken from the directory entries whose MethodType matches the row's
            // type.
            foreach (var s in Substantiation)
            {
                s.Foundations = s.Foundations ?? new List<string>();
                s.Foundations.AddRange(directories.SubstantiationFoundations.Where(p => p.MethodType == s.Type).Select(x => x.Name));
                // A stored FoundationText missing from a non-empty list is added, so an existing
                // selection stays visible even if the directory no longer offers it.
                if (s.Foundations.Any() && !string.IsNullOrEmpty(s.FoundationText) &&
                    !s.Foundations.Contains(s.FoundationText))
                {
                    s.Foundations.Add(s.FoundationText);
                }
            }
        }

        /// <summary>
        /// With except false, only rows of the given type are marked deleted. With except true,
        /// every other type is. The cleared texts and IsSelected make a later revival start blank.
        /// </summary>
        private void DeleteSubstantiation(SubstantiationMethodType type, bool except = false)
        {
            // The && operators bind tighter than ||, so each side of the predicate handles one
            // mode.
            foreach (var s in Substantiation.Where(p => !except && p.Type == type || except && p.Type != type))
            {
                s.FoundationText = string.Empty;
                s.InabilityFoundationText = string.Empty;
                s.IsSelected = false;
                s.Delete();
            }
        }

        /// <summary>
        /// Ensures one live row of the given type: it creates a row with Id -1 if none exists, or
        /// revives a Deleted one.
        /// </summary>
        private void AddSubstantiation(SubstantiationMethodType type)
        {
            // Nothing happens before FillSubstantiation has filled the types. Once filled, a type
            // missing from the dictionary makes the indexer below throw KeyNotFoundException.
            if (!SubstantiationTypes.Any())
            {
                return;
            }

            var substantiation = Substantiation.FirstOrDefault(p => p.Type == type);
            if (substantiation == null)
            {
                Substantiation.Add(new PlanSubstantiation
                {
                    Id = -1,
                    Type = type,
                    ParentId = Id,
                    Name = SubstantiationTypes[type]
                });
            }
            else if (substantiation.RowState == DataRowState.Deleted)
            {
                // Revives a row that is Deleted rather than adding a duplicate of the same type.
                substantiation.Changed();
            }
        }

        /// <summary>
        /// Switches between the Different method alone and the full set of other methods, then
        /// adjusts the drug-purchase row to match DrugPurchase.
        /// </summary>
        public void SetSubstantiationMethod(bool substantiationMethodNotCheck)
        {
            Substantiation = Substantiation ?? new List<PlanSubstantiation>();

            // When true, only the Different row stays live. Otherwise Different is deleted and
            // every other known type, DrugPurchase included, is made live before the drug rules
            // narrow the set.
            if (substantiationMethodNotCheck)
            {
                DeleteSubstantiation(SubstantiationMethodType.Different, true);
                AddSubstantiation(SubstantiationMethodType.Different);
            }
            else
            {
                DeleteSubstantiation(SubstantiationMethodType.Different, false);

                foreach (var type in SubstantiationTypes.Where(p => p.Key != SubstantiationMethodType.Different))
                {
                    AddSubstantiation(type.Key);
                }
            }

            // With DrugPurchase set and not in Different mode, the record switches to the drug row
            // alone, but only if no other live row already has a FoundationText. Filled-in rows
            // are never discarded.
            if (DrugPurchase)
            {
                if (!substantiationMethodNotCheck)
                {
                    if (!Substantiation.Any(p => p.RowState != DataRowState.Deleted && p.Type != SubstantiationMethodType.DrugPurchase && !string.IsNullOrEmpty(p.FoundationText)))
                    {
                        SetDrugSubstantiation();
                    }
                }
            }
            else
            {
                // Without DrugPurchase, the drug row is dropped and the others restored, unless a
                // live drug row already carries a FoundationText.
                if (!Substantiation.Any(p => p.RowState != DataRowState.Deleted && p.Type == SubstantiationMethodType.DrugPurchase && !string.IsNullOrEmpty(p.FoundationText))) 
                {
                    ResetDrugSubstantiation();
                }
            }
        }

        /// <summary>
        /// Deletes the drug row and makes every type other than DrugPurchase and Different live
        /// again.
        /// </summary>
        public void ResetDrugSubstantiation()
        {
            DeleteSubstantiation(SubstantiationMethodType.DrugPurchase, false);
            foreach (var type in SubstantiationTypes.Where(p => p.Key != SubstantiationMethodType.DrugPurchase && p.Key != SubstantiationMethodType.Different))
            {
                AddSubstantiation(type.Key);
            }
        }

        /// <summary>
        /// Adds the drug row first and then deletes every other type, leaving DrugPurchase as the
        /// only live row. In the reverse order AddSubstantiation would still work, but the
        /// intermediate state would briefly have no live row.
        /// </summary>
        public void SetDrugSubstantiation()
        {
            AddSubstantiation(SubstantiationMethodType.DrugPurchase);   
            DeleteSubstantiation(SubstantiationMethodType.DrugPurchase, true);
        }

        /// <summary>
        /// Recomputes RowState against the snapshot and then reports the base IsChanged. It needs
        /// the same baseline precondition as SetRowStatus.
        /// </summary>
        public bool CheckChanges()
        {
            SetRowStatus();
            return IsChanged;
        }

        /// <summary>
        /// True when there is no list at all, or when a live Different row is selected.
        /// SetSubstantiationMethod takes this as its argument in the UI flow.
        /// </summary>
        public bool SubstantiationMethodNotCheck =>
            Substantiation == null || Substantiation.Any(p => p.RowState != DataRowState.Deleted &&
                                                              p.Type == SubstantiationMethodType.Different &&
                                                              p.IsSelected);

        public PlanSubstantiation DifferentMethod
        {
            // Returns the existing Different row even if it is marked Deleted. When none exists, a
            // new detached row is returned that is not added to Substantiation, so edits to it are
            // not kept.
            get => Substantiation.FirstOrDefault(p => p.Type == SubstantiationMethodType.Different) ?? new PlanSubstantiation { Id = -1, Type = SubstantiationMethodType.Different };
            // Assignments through this setter are discarded.
            private set { }
        }

        /// <summary>
        /// CompType starts at 0, so this is false until a matching type is assigned or read.
        /// </summary>
        public bool SingleSupplier => CompType == 307;

        /// <summary>
        /// Adds a catalog link only once per node. Calling it again for a node already present,
        /// including one marked Deleted, resets that row to Unchanged instead.
        /// </summary>
        public void AddOkved(int nodeId, string code, string name, string catalogName)

        {
            var existed = CatalogOkved.FirstOrDefault(p => p.MetaType == CatalogMetaType.OKVED && p.NodeId == nodeId);
            if (existed == null)
            {
                CatalogOkved.Add(new CatalogCrossLink
                {
                    MetaType = CatalogMetaType.OKVED,
                    NodeId = nodeId,
                    ParentId = Id,
                    Name = name,
                    Code = code,
                    CatalogName = catalogName
                });
            }
            else
            {
                // Resetting to Unchanged revives a deleted row, but it also discards a pending
                // Added or Modified state on that row.
                existed.RowState = DataRowState.Unchanged;
            }
        }

        /// <summary>
        /// Links added since the last save are removed outright, because there is nothing stored to
        /// delete. A link that was already saved stays in the list and is marked deleted so the
        /// deletion can be persisted.
        /// </summary>
        public void DeleteOkved(int nodeId)
        {
            CatalogOkved.RemoveAll(p => p.RowState == DataRowState.Added && p.NodeId == nodeId && p.ParentId == Id);
            CatalogOkved.FirstOrDefault(p => p.NodeId == nodeId)?.Delete();
        }

        public void AddOkpd(int nodeId, string code, string name, string catalogName)
        {
            // New rows get OKDP, so re-adding a node finds its existing OKDP row.
            var existed = CatalogOkpd.FirstOrDefault(p => p.MetaType == CatalogMetaType.OKDP && p.NodeId == nodeId);
            if (existed == null)
            {
                CatalogOkpd.Add(new CatalogCrossLink
                {
                    MetaType = CatalogMetaType.OKDP,
                    NodeId = nodeId,
                    ParentId = Id,
                    Name = name,
                    Code = code,
                    CatalogName = catalogName
                });
            }
            else
            {
                // Same revive rule as AddOkved: the existing row is set back to Unchanged.
                existed.RowState = DataRowState.Unchanged;
            }
        }

        public void DeleteOkpd(int nodeId)
        {
            // Unlike DeleteOkved, this removes matching links physically even if they were saved,
            // so no Deleted row remains and SetRowStatus does not see the removal through
            // IsChanged.
            CatalogOkpd.RemoveAll(p => p.NodeId == nodeId && p.ParentId == Id);
        }

        /// <summary>
        /// Orders saved positive ids first in ascending order, then temporary negative ids from -1
        /// downward. For example, 5, -2, 3 and -1 sort as 3, 5, -1, -2, which keeps newly added
        /// items at the end in the order they were added.
        /// </summary>
        private static int CompareId(int a, int b)
        {
            if (a == b)
            {
                return 0;
            }

            if (a > 0 && b > 0)
            {
                return a.CompareTo(b);
            }
            if (a < 0 && b < 0)
            {
                // Negating the comparison reverses it, so -1 comes before -2.
                return -a.CompareTo(b);
            }

            if (a > 0)
            {
                return -1;
            }

            return 1;
        }

        public int GetPositionId()
        {
            // The next temporary id is one below the lowest current id. Ids 5, -1 and -3 give -4,
            // and a list with no negative ids gives -1, so temporary ids never collide with each
            // other.
            return Positions.Count(p => p.Id < 0) > 0 ? (Positions.Min(p => p.Id) - 1) : -1;
        }

        public int GetExecutionId(int type)
        {
            // Type 0 selects PaymentStages and any other value selects DeliveryStages.
            // SortExecutions uses the same rule.
            var stages = type == 0 ? PaymentStages : DeliveryStages;
            return stages.Count(p => p.Id < 0) > 0 ? (stages.Min(p => p.Id) - 1) : -1;
        }

        public Position AddPosition(Position position)
        {
            // The new position joins the list before sorting, so it receives its Number from
            // SortPosition.
            Positions.Add(position);
            SortPosition();
            return position;
        }

        public void DeletePosition(Position position)
        {
            // An unsaved position is dropped from the list, matching by Id. A saved one is only
            // marked deleted so the deletion can be persisted.
            if (position.RowState == DataRowState.Added)
            {

                Positions.RemoveAll(p => p.Id == position.Id);
            }
            else
            {
                position.Delete();
            }
            // Calendar entries created from this position go with it. Positions are then
            // renumbered and the calendar re-sorted, so the numbers shown have no gaps.
            DeliveryCalendar.DeletePositionByCreatedFrom(position.Id);
            SortPosition();
            DeliveryCalendar.SortStagePositions();

        }
        /// <summary>
        /// Passes the edited position to the delivery calendar so that stage entries built from it
        /// can be updated.
        /// </summary>
        public void UpdateDeliaryCalendarByPosition(Position position)
        {
            DeliveryCalendar.UpdateDeliveryStagePositionsByTemplatePos(position);
        }



        /// <summary>
        /// Both comparers delegate to CompareId, so positions and stages follow the same
        /// saved-then-new order.
        /// </summary>
        private static int ComparePosition(Position x, Position y)
        {
            return CompareId(x.Id, y.Id);
        }

        private static int CompareExecution(ExecutionStage x, ExecutionStage y)
        {
            return CompareId(x.Id, y.Id);
        }

        private void SortPosition()
        {
            // List.Sort is not stable, but ids are expected to be distinct, so the order is still
            // fully determined.
            Positions.Sort(ComparePosition);
            var i = 0;
            // Only live positions are numbered. With positions 3, 5 (Deleted) and -1, the numbers
            // become 1 and 2, and the deleted one keeps its old Number.
            foreach (var position in Positions.Where(p => p.RowState != DataRowState.Deleted))
            {
                position.Number = ++i;
            }
        }

        public void SortExecutions(int type)
        {
            // Same ordering and numbering rule as SortPosition, applied to the chosen stage list,
            // with StagesNumber filled on live stages only.
            var stages = type == 0 ? PaymentStages : DeliveryStages;
            stages.Sort(CompareExecution);
            var i = 0;
            foreach (var position in stages.Where(p => p.RowState != DataRowState.Deleted))
            {
                position.StagesNumber = ++i;
            }
        }

        /// <summary>
        /// Once a saved id is assigned, every child has to point to it. RequiredDocuments and
        /// CustomerNotifications are not updated here.
        /// </summary>
        public void ChangeId(int newId)
        {
            Id = newId;
            foreach (var position in Positions)
            {
                position.ParentId = Id;
            }

            foreach (var catalogCrossLink in CatalogOkved)
            {
                catalogCrossLink.ParentId = Id;
            }

            foreach (var catalogCrossLink in CatalogOkpd)
            {
                catalogCrossLink.ParentId = Id;
            }

            // The Uniform lists use their own foreign-key properties instead of ParentId. All
            // these lists are assumed non-null, while the calendars below are checked.
            foreach (var catalogCrossLink in Order_Head)
            {
                catalogCrossLink.UniformEntity_Id = Id;
            }

            foreach (var catalogCrossLink in Order_HeadContractProject)
            {
                catalogCrossLink.UniformEntity_Id = Id;
            }

            foreach (var execution in DeliveryStages)
            {
                execution.ParentId = Id;
            }

            foreach (var execution in PaymentStages)
            {
                execution.ParentId = Id;
            }

            foreach (var s in Substantiation)
            {
                s.ParentId = Id;
            }

            foreach (var s in RestrictionSection)
            {
                s.Uniform_Id = Id;
            }
            foreach (var s in Uniform_CustomerRequirement)
            {
                s.Uniform_Id = Id;
            }
            foreach (var s in Uniform_Preference)
            {
                s.UniformEntity_Id = Id;
            }

            // The calendars' stages carry their own EntityId, so each stage has to be updated
            // together with the calendar.
            if (DeliveryCalendar != null)
            {
                DeliveryCalendar.EntityId = Id;
                DeliveryCalendar?.Stages?.ForEach((x) => { x.EntityId = Id; });
            }

            if (PaymentCalendar != null)
            {
                PaymentCalendar.EntityId = Id;
                PaymentCalendar?.Stages?.ForEach((x) => { x.EntityId = Id; });
            }

        }

        public string OkpdByCodeList()
        {
            // Returns the fallback code when there is no live position, or when any position,
            // deleted ones included, has an OkpdCode shorter than five characters.
            if (Positions.Count(p => p.RowState != DataRowState.Deleted) == 0 || Positions.Any(p => p.OkpdCode.Length < 5))
            {
                return "0000";
            }
            // The first five characters of the first live position's code act as the shared
            // prefix. If every live code starts with it, the dots are removed, so "26.20.1" and
            // "26.20.4" give "2620". Any mismatch gives the fallback.
            var okpd = Positions.FirstOrDefault(p => p.RowState != DataRowState.Deleted)?.OkpdCode.Substring(0, 5);
            return okpd != null && !Positions.Any(p => p.RowState != DataRowState.Deleted && !p.OkpdCode.StartsWith(okpd)) ? okpd.Replace(".", string.Empty) : "0000";
        }

        /// <summary>
        /// Only live positions are converted. Deleted ones keep their old state.
        /// </summary>
        public void DrugPurchaseCovert(bool value)
        {
            foreach (var p in Positions.Where(p => !p.IsDeleted))
            {
                p.CovertTo(value);
            }
        }

        public Position GetCopyPosition(int positionId)
        {
            // The copy gets an id below every current id and never above -1. Ids 3 and 7 give -1,
            // and ids 3 and -2 give -3. An unknown positionId returns null, and the copy is not
            // added to Positions.
            return Positions.FirstOrDefault(p => p.Id == positionId)?.GetCopy(Positions.Any() ? Math.Min(-1, Positions.Min(p => p.Id) - 1) : -1);
        }

        /// <summary>
        /// Removes live positions whose MedicalProduct differs from the new value, but only those
        /// with no medical-product children. Each removal goes through DeletePosition so the
        /// calendar stays in step.
        /// </summary>
        public void AfterSetMediclaProduct(bool value)
        {
            // Materialized first because DeletePosition removes and sorts items in Positions,
            // which would break enumeration of a live query.
            var removePositions = Positions.Where(p => !p.IsDeleted && p.MedicalProduct != value && p.CountMedicalProductChild == 0).ToList();
            foreach (var position in removePositions)
            {
                DeletePosition(position);
            }
        }

        /// <summary>
        /// For editing, each document is copied and the copies accept their state, so edits can be
        /// tracked from a clean baseline without touching the originals. Without toEdit, the live
        /// list itself is returned.
        /// </summary>
        public List<RequiredDocument> GetRequiredDocuments(bool toEdit)
        {
            var result = toEdit
                ? RequiredDocuments.Select(p => p.CreateEditingCopy()).ToList()
                : RequiredDocuments;
            if (toEdit)
            {
                foreach (var doc in result)
                {
                    doc.ApplyChanges();
                }
            }

            return result;
        }

        /// <summary>
        /// Replaces the contents but keeps the same list instance. The argument must not be
        /// RequiredDocuments itself, because Clear would empty it before AddRange copies anything.
        /// </summary>
        public void CommitChanges(List<RequiredDocument> documents)
        {
            RequiredDocuments.Clear();
            RequiredDocuments.AddRange(documents);
        }
        #endregion
    }
}
