/*
 * Holds one purchase plan row with its child positions, volumes, budget finance rows, qualifiers,
 * documents and two integer id lists, and moves all of it through a binary stream with Write and
 * Read, which must keep the same field order. Change tracking uses two states: RowState from the
 * base class and the serialized DataRowState. CreateOriginalCopy stores a snapshot of the scalar
 * fields and has each child take its own snapshot. SetRowStatus later compares the current fields
 * with that snapshot, or with a row passed in, and marks the row and its children. ApplyChanges
 * accepts the current values and takes a new snapshot. New children get negative temporary ids
 * from the Get…Id helpers, and positions are renumbered after every add and delete.
 */
using Velvotra.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Velvotra.Messages.Entities.PurchasePlan223
{
    public class PurchasePlan223RowData : BaseDataClass
    {
        /// <summary>
        /// Snapshot taken by CreateOriginalCopy and used by SetRowStatus as the default row to
        /// compare against; it stays null until CreateOriginalCopy or ApplyChanges runs.
        /// </summary>
        private PurchasePlan223RowData _originalCopy;

        /// <summary>
        /// State of this row's own fields, separate from the inherited RowState. SetRowStatus sets
        /// it only from field comparisons, while RowState also reflects changes in the children.
        /// Write and Read carry it as an int.
        /// </summary>
        public DataRowState DataRowState { get; set; }

        public int Id { get; set; }

        public int RootId { get; set; }

        public int ParentId { get; set; }

        public int Level { get; set; }

        public string Status { get; set; }

        public string StatusText { get; set; }

        public string Name { get; set; }

        public int? OrdinalNumber { get; set; }

        public int? CustomerId { get; set; }

        public string CustomerName { get; set; }

        public bool IsSmp { get; set; }

        public bool IsElectronic { get; set; }

        public bool IsCompetitive { get; set; }

        public bool IsInnovation { get; set; }

        public int? OkatoId { get; set; }

        public string OkatoCode { get; set; }

        public string OkatoRegion { get; set; }

        public string AdditionalInfo { get; set; }

        public string MinRequirements { get; set; }

        public bool ChangedGWSAndDates { get; set; }

        public bool ChangedNMSKMoreTenPercent { get; set; }

        public bool ChangedOther { get; set; }

        public string ModificationDescription { get; set; }

        public DateTime? ContractEnd { get; set; }

        public DateTime? PlannedDate { get; set; }

        public decimal ContractPrice { get; set; }

        public bool IsGeneralAddress { get; set; }

        public int? PurchaseMethodId { get; set; }

        public long? PurchaseMethodCode { get; set; }

        public string PurchaseMethodName { get; set; }

        public int? CompetitionType { get; set; }

        public long? PurchaseCategoryId { get; set; }

        public string PurchaseCategoryName { get; set; }

        public bool InnovationEquivalent { get; set; }

        public bool IsPurchaseIgnored { get; set; }

        public string PlanName { get; set; }

        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Gives the date as day.month.year, or a fixed placeholder string when StartDate is null;
        /// EndDateText below follows the same rule.
        /// </summary>
        public string StartDateText => StartDate?.ToString("dd.MM.yyyy") ?? "не указано";

        public DateTime? EndDate { get; set; }

        public string EndDateText => EndDate?.ToString("dd.MM.yyyy") ?? "не указано";

        /// <summary>
        /// Write and Read handle these lists in a fixed order: Positions, Volumes, BudgetFinance,
        /// Documents, Preferences, Constraint, Qualifiers.
        /// </summary>
        public List<PurchasePlan223Position> Positions { get; set; }
 
        public bool NeedModificationDescription { get; set; }

        public int? TradePlatformId { get; set; }

        public string Currency { get; set; }

        public decimal? ExchangeRate { get; set; }

        public DateTime? ExchangeRateDate { get; set; }

        public decimal? ContractPriceRub { get; set; }

        public string OrderPricing { get; set; }

        public bool UseFullPurchasePlannedDate { get; set; }

        public bool UseFullContractEnd { get; set; }

        public bool IsLongTerm { get; set; }

        public int? LongTermVolumeId { get; set; }

        public int? SmpVolumeId { get; set; }

        public bool IsPublic { get; set; }

        public bool Canceled { get; set; }

        public int? EditRezumeId { get; set; }

        public int? CoopCompTemplateId { get; set; }

        public string TemplateDisplayName { get; set; }

        public int CreatedFrom { get; set; }

        /// <summary>
        /// Holds boxed ints. Write casts each item to int, and Read adds the values as ints;
        /// Constraint is handled the same way.
        /// </summary>
        public List<object> Preferences { get; set; }

        public List<object> Constraint { get; set; }

        public List<PurchasePlan223Volume> Volumes { get; set; }

        public List<PurchasePlan223DocumentTable> Documents { get; set; }

        public List<PurchasePositionQualifier223> Qualifiers { get; set; }

        /// <summary>
        /// False when Currency is null and true for any other value except "643". After a round
        /// trip through the stream a null Currency comes back as an empty string, so it then reads
        /// as true.
        /// </summary>
        public bool ISValut => Currency == null ? false : !Currency.Equals("643");

        public string CompTypeJustification { get; set; }

        public int? CompTypeJustificationId { get; set; }
 
        /// <summary>
        /// The initializer also runs before the stream constructor calls Read, so this is never
        /// null until Read replaces it with an instance built from the stream.
        /// </summary>
        public PlanReadOnlyFields ReadOnlyFields { get; set; } = new PlanReadOnlyFields();

        public bool IsContractPriceFromBudget { get; set; }

        public bool IsPlannedAfterSecondYear { get; set; }

        public List<PurchasePlan223RowBudgetFinance> BudgetFinance { get; set; }

        /// <summary>
        /// True when either state is not Unchanged. For example, a row whose children changed has
        /// RowState Modified while DataRowState is Unchanged, and this still returns true.
        /// </summary>
        public override bool IsChanged => RowState != DataRowState.Unchanged || DataRowState != DataRowState.Unchanged;

        /// <summary>
        /// Counts a row as new when its RowState is Added or its id is a negative temporary one.
        /// SetRowStatus uses Id &lt;= 0 instead, so an id of 0 is marked Added there but is not
        /// caught here by the id check.
        /// </summary>
        public bool IsNew => RowState == DataRowState.Added || Id < 0;

        /// <summary>
        /// Fills every field from the stream. The collection lists are not created up front because
        /// Read assigns each of them.
        /// </summary>
        public PurchasePlan223RowData(Stream stream)
        {
            // Read is sealed, so this constructor always runs this class's version and no derived
            // override.
            Read(stream);
        }

        /// <summary>
        /// Starts with empty child lists so the Add/Delete/Get…Id helpers and the loops in
        /// SetRowStatus and ApplyChanges can run without null checks.
        /// </summary>
        public PurchasePlan223RowData()
        {
            Positions = new List<PurchasePlan223Position>();
            Preferences = new List<object>();
            Constraint = new List<object>();
            Volumes = new List<PurchasePlan223Volume>();
            Documents = new List<PurchasePlan223DocumentTable>();
            Qualifiers = new List<PurchasePositionQualifier223>();
            BudgetFinance = new List<PurchasePlan223RowBudgetFinance>();
            // The property initializer has already set ReadOnlyFields, so this keeps that
            // instance.
            ReadOnlyFields = ReadOnlyFields ?? new PlanReadOnlyFields();
        }

        /// <summary>
        /// Nullable values are written as a presence flag followed by the value only when the flag
        /// is true. Null strings are written as empty strings, so they come back as "" after Read.
        /// Any change to the order or types here must be matched in Read.
        /// </summary>
        public override void Write(Stream stream)
        {
            // The base class writes its own fields first and sets up _writer over this stream,
            // which the lines below use.
            base.Write(stream);
            _writer.Write(Id);
            _writer.Write(RootId);
            _writer.Write(ParentId);
            _writer.Write(Level);
            _writer.Write(Status ?? string.Empty);
            _writer.Write(StatusText ?? string.Empty);
            _writer.Write(Name ?? string.Empty);
            _writer.Write(CustomerId.HasValue);
            if (CustomerId.HasValue) _writer.Write(CustomerId.Value);
            _writer.Write(CustomerName ?? string.Empty);
            _writer.Write(IsSmp);
            _writer.Write(IsInnovation);
            _writer.Write(AdditionalInfo ?? string.Empty);
            _writer.Write(MinRequirements ?? string.Empty);
            _writer.Write(ChangedGWSAndDates);
            _writer.Write(ChangedNMSKMoreTenPercent);
            _writer.Write(ChangedOther);
            _writer.Write(ModificationDescription ?? string.Empty);
            // Pattern for nullables: for example, a null ContractEnd writes only false, and a set
            // one writes true followed by the DateTime.
            _writer.Write(ContractEnd.HasValue);
            if (ContractEnd.HasValue) _writer.Write(ContractEnd.Value);
            _writer.Write(PlannedDate.HasValue);
            if (PlannedDate.HasValue) _writer.Write(PlannedDate.Value);
            _writer.Write(ContractPrice);
            _writer.Write(IsGeneralAddress);
            _writer.Write(InnovationEquivalent);
            _writer.Write(IsPurchaseIgnored);
            _writer.Write(PurchaseCategoryId.HasValue);
            if (PurchaseCategoryId.HasValue) _writer.Write(PurchaseCategoryId.Value);
            _writer.Write(PurchaseCategoryName ?? string.Empty);
            _writer.Write(PurchaseMethodId.HasValue);
            if (PurchaseMethodId.HasValue) _writer.Write(PurchaseMethodId.Value);
            _writer.Write(PurchaseMethodCode.HasValue);
            if (PurchaseMethodCode.HasValue) _writer.Write(PurchaseMethodCode.Value);
            _writer.Write(PurchaseMethodName ?? string.Empty);
            _writer.Write(OrdinalNumber.HasValue);
            if (OrdinalNumber.HasValue) _writer.Write(OrdinalNumber.Value);
            _writer.Write(PlanName ?? string.Empty);
            _writer.Write(StartDate.HasValue);
            if (StartDate.HasValue) _writer.Write(StartDate.Value);
            _writer.Write(EndDate.HasValue);
            if (EndDate.HasValue) _writer.Write(EndDate.Value);
            _writer.Write(NeedModificationDescription);
            // The enum goes out as its int value, and Read casts it back.
            _writer.Write((int) DataRowState);
            _writer.Write(OkatoId.HasValue);
            if (OkatoId.HasValue) _writer.Write(OkatoId.Value);
            _writer.Write(OkatoCode ?? string.Empty);
            _writer.Write(OkatoRegion ?? string.Empty);
            _writer.Write(IsElectronic);
            _writer.Write(IsCompetitive);
            _writer.Write(TradePlatformId.HasValue);
            if (TradePlatformId.HasValue) _writer.Write(TradePlatformId.Value);
            _writer.Write(Currency ?? string.Empty);
            _writer.Write(ExchangeRate.HasValue);
            if (ExchangeRate.HasValue) _writer.Write(ExchangeRate.Value);
            _writer.Write(ExchangeRateDate.HasValue);
            if (ExchangeRateDate.HasValue) _writer.Write(ExchangeRateDate.Value);
            _writer.Write(ContractPriceRub.HasValue);
            if (ContractPriceRub.HasValue) _writer.Write(ContractPriceRub.Value);
            _writer.Write(LongTermVolumeId.HasValue);
            if (LongTermVolumeId.HasValue) _writer.Write(LongTermVolumeId.Value);
            _writer.Write(SmpVolumeId.HasValue);
            if (SmpVolumeId.HasValue) _writer.Write(SmpVolumeId.Value);
            _writer.Write(OrderPricing ?? string.Empty);
            _writer.Write(UseFullPurchasePlannedDate);
            _writer.Write(UseFullContractEnd);
            _writer.Write(IsLongTerm);
            _writer.Write(IsPublic);
            _writer.Write(Canceled);
            _writer.Write(EditRezumeId.HasValue);
            if (EditRezumeId.HasValue) _writer.Write(EditRezumeId.Value);
            _writer.Write(CoopCompTemplateId.HasValue);
            // The display name is written only when a template id is present. Read reads it under
            // the same flag, so both sides must keep this pairing.
            if (CoopCompTemplateId.HasValue)
            {
                _writer.Write(CoopCompTemplateId.Value);
                _writer.Write(TemplateDisplayName ?? string.Empty);
            }

            _writer.Write(CreatedFrom);
            _writer.Write(IsContractPriceFromBudget);
            _writer.Write(IsPlannedAfterSecondYear);
            // Child collections are written after all scalar fields, in the order Positions,
            // Volumes, BudgetFinance, then Documents, Preferences, Constraint and Qualifiers,
            // followed by the justification fields and ReadOnlyFields.
            SetCollectionToStream(Positions, stream);
            SetCollectionToStream(Volumes, stream);
            SetCollectionToStream(BudgetFinance, stream);
            // Each of the next three lists is written as a count and then its items; a null list
            // writes a count of 0 and no items.
            _writer.Write(Documents?.Count ?? 0);
            if (Documents != null)
                foreach (var purchasePlan223DocumentTable in Documents)
                    purchasePlan223DocumentTable.Write(stream);
            _writer.Write(Preferences?.Count ?? 0);
            // Each item is unboxed as int, so the list must hold only ints for this loop to work.
            if (Preferences != null)
                foreach (int preference in Preferences)
                    _writer.Write(preference);
            _writer.Write(Constraint?.Count ?? 0);
            if (Constraint != null)
                foreach (int constraint in Constraint)
                    _writer.Write(constraint);
            SetCollectionToStream(Qualifiers, stream);
            _writer.Write(CompTypeJustification ?? string.Empty);
            _writer.Write(CompTypeJustificationId.HasValue);
            if (CompTypeJustificationId.HasValue)
                _writer.Write(CompTypeJustificationId.Value);
            ReadOnlyFields.Write(stream);
        }

        /// <summary>
        /// Mirrors Write field for field. When a presence flag is false, the nullable is left
        /// untouched rather than reset. On a fresh instance it stays null, but a second Read on the
        /// same object keeps the earlier value.
        /// </summary>
        public sealed override void Read(Stream stream)
        {
            // Consumes the base fields and prepares _reader, which must happen before any field of
            // this class is read.
            base.Read(stream);
            Id = _reader.ReadInt32();
            RootId = _reader.ReadInt32();
            ParentId = _reader.ReadInt32();
            Level = _reader.ReadInt32();
            Status = _reader.ReadString();
            StatusText = _reader.ReadString();
            Name = _reader.ReadString();
            if (_reader.ReadBoolean())
                CustomerId = _reader.ReadInt32();
            CustomerName = _reader.ReadString();
            IsSmp = _reader.ReadBoolean();
            IsInnovation = _reader.ReadBoolean();
            AdditionalInfo = _reader.ReadString();
            MinRequirements = _reader.ReadString();
            ChangedGWSAndDates = _reader.ReadBoolean();
            ChangedNMSKMoreTenPercent = _reader.ReadBoolean();
            ChangedOther = _reader.ReadBoolean();
            ModificationDescription = _reader.ReadString();
            if (_reader.ReadBoolean())
                ContractEnd = _reader.ReadDateTime();
            if (_reader.ReadBoolean())
                PlannedDate = _reader.ReadDateTime();
            ContractPrice = _reader.ReadDecimal();
            IsGeneralAddress = _reader.ReadBoolean();
            InnovationEquivalent = _reader.ReadBoolean();
            IsPurchaseIgnored = _reader.ReadBoolean();
            if (_reader.ReadBoolean())
                PurchaseCategoryId = _reader.ReadInt64();
            PurchaseCategoryName = _reader.ReadString();
            if (_reader.ReadBoolean())
                PurchaseMethodId = _reader.ReadInt32();
            if (_reader.ReadBoolean())
                PurchaseMethodCode = _reader.ReadInt64();
            PurchaseMethodName = _reader.ReadString();
            if (_reader.ReadBoolean())
                OrdinalNumber = _reader.ReadInt32();
            PlanName = _reader.ReadString();
            if (_reader.ReadBoolean())
                StartDate = _reader.ReadDateTime();
            if (_reader.ReadBoolean())
                EndDate = _reader.ReadDateTime();
            NeedModificationDescription = _reader.ReadBoolean();
            // Casts the stored int back to the enum. The value is not checked against the defined
            // members.
            DataRowState = (DataRowState) _reader.ReadInt32();
            if (_reader.ReadBoolean())
                OkatoId = _reader.ReadInt32();
            OkatoCode = _reader.ReadString();
            OkatoRegion = _reader.ReadString();
            IsElectronic = _reader.ReadBoolean();
            IsCompetitive = _reader.ReadBoolean();
            if (_reader.ReadBoolean())
                TradePlatformId = _reader.ReadInt32();
            Currency = _reader.ReadString();
            if (_reader.ReadBoolean())
                ExchangeRate = _reader.ReadDecimal();
            if (_reader.ReadBoolean())
                ExchangeRateDate = _reader.ReadDateTime();
            if (_reader.ReadBoolean())
                ContractPriceRub = _reader.ReadDecimal();
            if (_reader.ReadBoolean())
                LongTermVolumeId = _reader.ReadInt32();
            if (_reader.ReadBoolean())
                SmpVolumeId = _reader.ReadInt32();
            OrderPricing = _reader.ReadString();
            UseFullPurchasePlannedDate = _reader.ReadBoolean();
            UseFullContractEnd = _reader.ReadBoolean();
            IsLongTerm = _reader.ReadBoolean();
            IsPublic = _reader.ReadBoolean();
            Canceled = _reader.ReadBoolean();
            if (_reader.ReadBoolean())
                EditRezumeId = _reader.ReadInt32();
            // The flag covers both the template id and the display name, matching the paired
            // write.
            if (_reader.ReadBoolean())
            {
                CoopCompTemplateId = _reader.ReadInt32();
                TemplateDisplayName = _reader.ReadString();
            }

            CreatedFrom = _reader.ReadInt32();
            IsContractPriceFromBudget = _reader.ReadBoolean();
            IsPlannedAfterSecondYear = _reader.ReadBoolean();
            Positions = GetCollectionFromStream<PurchasePlan223Position>(stream);
            Volumes = GetCollectionFromStream<PurchasePlan223Volume>(stream);
            BudgetFinance = GetCollectionFromStream<PurchasePlan223RowBudgetFinance>(stream);
            // Documents, Preferences and Constraint are rebuilt from a leading count. A count of 0
            // leaves an empty list, never null.
            var count = 0;
            Documents = new List<PurchasePlan223DocumentTable>();
            count = _reader.ReadInt32();
            for (var index = 0; index < count; ++index)
                Documents.Add(new PurchasePlan223DocumentTable(stream));
            Preferences = new List<object>();
            count = _reader.ReadInt32();
            for (var index = 0; index < count; ++index)
                Preferences.Add(_reader.ReadInt32());
            Constraint = new List<object>();
            count = _reader.ReadInt32();
            for (var index = 0; index < count; ++index)
                Constraint.Add(_reader.ReadInt32());
            Qualifiers = GetCollectionFromStream<PurchasePositionQualifier223>(stream);
            CompTypeJustification = _reader.ReadString();
            if (_reader.ReadBoolean())
                CompTypeJustificationId = _reader.ReadInt32();
            // ReadOnlyFields comes last, so it reads whatever follows the justification id, just
            // as Write placed it.
            ReadOnlyFields = new PlanReadOnlyFields(stream);
        }

        /// <summary>
        /// Takes the baseline that SetRowStatus compares against. The scalar fields come from
        /// GetCopy. Positions, volumes, qualifiers and budget finance rows each take their own
        /// snapshot. Documents get no snapshot, and SetRowStatus checks them through their State
        /// instead.
        /// </summary>
        public void CreateOriginalCopy()
        {
            _originalCopy = GetCopy();
            foreach (var position in Positions)
                position.CreateOriginalCopy();
            foreach (var volume in Volumes)
                volume.CreateOriginalCopy();
            // GetCopy leaves the snapshot's Qualifiers as an empty list, so copies of each current
            // qualifier are placed in it here.
            _originalCopy.Qualifiers =
                new List<PurchasePositionQualifier223>(Qualifiers.Select(p => p.GetCopy()));
            foreach (var purchasePositionQualifier in Qualifiers)
                purchasePositionQualifier.CreateOriginalCopy();
            foreach (var budgetFinan in BudgetFinance)
                budgetFinan.CreateOriginalCopy();
        }

        /// <summary>
        /// Builds the snapshot with the parameterless constructor, so the child lists start empty
        /// and are not copied here. Preferences, Constraint and ReadOnlyFields are assigned by
        /// reference, so the snapshot shares those objects with this row.
        /// </summary>
        private PurchasePlan223RowData GetCopy()
        {
            return new PurchasePlan223RowData
            {
                Id = Id,
                RootId = RootId,
                Name = Name,
                AdditionalInfo = AdditionalInfo,
                PurchaseMethodId = PurchaseMethodId,
                ContractEnd = ContractEnd,
                ContractPrice = ContractPrice,
                CustomerId = CustomerId,
                CustomerName = CustomerName,
                InnovationEquivalent = InnovationEquivalent,
                IsGeneralAddress = IsGeneralAddress,
                IsInnovation = IsInnovation,
                IsPurchaseIgnored = IsPurchaseIgnored,
                IsSmp = IsSmp,
                Level = Level,
                MinRequirements = MinRequirements,
                ChangedGWSAndDates = ChangedGWSAndDates,
                ChangedNMSKMoreTenPercent = ChangedNMSKMoreTenPercent,
                ChangedOther = ChangedOther,
                ModificationDescription = ModificationDescription,
                ParentId = ParentId,
                PlannedDate = PlannedDate,
                PurchaseCategoryId = PurchaseCategoryId,
                Status = Status,
                StatusText = StatusText,
                PurchaseMethodCode = PurchaseMethodCode,
                PurchaseMethodName = PurchaseMethodName,
                PurchaseCategoryName = PurchaseCategoryName,
                EndDate = EndDate,
                OrdinalNumber = OrdinalNumber,
                StartDate = StartDate,
                NeedModificationDescription = NeedModificationDescription,
                RowState = RowState,
                DataRowState = DataRowState,
                OkatoId = OkatoId,
                OkatoCode = OkatoCode,
                OkatoRegion = OkatoRegion,
                IsElectronic = IsElectronic,
                IsCompetitive = IsCompetitive,
                TradePlatformId = TradePlatformId,
                Currency = Currency,
                ExchangeRate = ExchangeRate,
                ExchangeRateDate = ExchangeRateDate,
                ContractPriceRub = ContractPriceRub,
                LongTermVolumeId = LongTermVolumeId,
                SmpVolumeId = SmpVolumeId,
                OrderPricing = OrderPricing,
                UseFullPurchasePlannedDate = UseFullPurchasePlannedDate,
                UseFullContractEnd = UseFullContractEnd,
                IsLongTerm = IsLongTerm,
                IsPublic = IsPublic,
                Canceled = Canceled,
                EditRezumeId = EditRezumeId,
                CoopCompTemplateId = CoopCompTemplateId,
                TemplateDisplayName = TemplateDisplayName,
                CreatedFrom = CreatedFrom,
                CompTypeJustification = CompTypeJustification,
                CompTypeJustificationId = CompTypeJustificationId,
                IsContractPriceFromBudget = IsContractPriceFromBudget,
                IsPlannedAfterSecondYear = IsPlannedAfterSecondYear,
                Preferences = Preferences,
                Constraint = Constraint,
                ReadOnlyFields = ReadOnlyFields
            };
        }

        /// <summary>
        /// Accepts the current values of this row and all tracked children, then takes a new
        /// snapshot. After that, SetRowStatus reports changes only against the accepted state.
        /// </summary>
        public override void ApplyChanges()
        {
            base.ApplyChanges();
            foreach (var purchasePlan223Position in Positions)
                purchasePlan223Position.ApplyChanges();
            foreach (var purchasePlan223Volume in Volumes)
                purchasePlan223Volume.ApplyChanges();
            foreach (var purchasePositionQualifier in Qualifiers)
                purchasePositionQualifier.ApplyChanges();
            foreach (var budgetFinan in BudgetFinance)
                budgetFinan.ApplyChanges();
            // Must run after the children have applied their changes, so that their snapshots
            // match their accepted values.
            CreateOriginalCopy();
        }

        /// <summary>
        /// Recomputes the states of the row and its children. It compares against the given row, or
        /// against the stored snapshot when none is given. For a row with a positive id, a snapshot
        /// must exist or a row must be passed in, because standard is dereferenced in the
        /// comparison.
        /// </summary>
        public void SetRowStatus(PurchasePlan223RowData standard = null)
        {
            standard = standard ?? _originalCopy;
            // Children are updated first, so their IsChanged values are current when the row's
            // RowState is decided below.
            foreach (var purchasePlan223Position in Positions)
                purchasePlan223Position.SetRowStatus();
            foreach (var purchasePlan223Volume in Volumes)
                purchasePlan223Volume.SetRowStatus();
            if (Qualifiers != null)
                foreach (var positionQualifier in Qualifiers)
                    positionQualifier.SetRowStatus();
            foreach (var budgetFinan in BudgetFinance)
                budgetFinan.SetRowStatus();
            // A zero or negative id means the row has never been stored, so both states become
            // Added whatever the field values are.
            if (Id <= 0)
            {
                DataRowState = RowState = DataRowState.Added;
            }
            else
            {
                // Compares the tracked fields one by one. Fields left out of this expression, such
                // as Status, OkatoCode, IsPublic, Preferences or Constraint, do not mark the row
                // as modified.
                var fieldsChanged = Id != standard.Id || !string.Equals(Name, standard.Name) ||
                           !string.Equals(AdditionalInfo, standard.AdditionalInfo) ||
                           !string.Equals(MinRequirements, standard.MinRequirements) ||
                           ChangedGWSAndDates != standard.ChangedGWSAndDates ||
                           ChangedNMSKMoreTenPercent != standard.ChangedNMSKMoreTenPercent ||
                           ChangedOther != standard.ChangedOther ||
                           !string.Equals(ModificationDescription, standard.ModificationDescription) ||
                           ParentId != standard.ParentId || CustomerId != standard.CustomerId ||
                           IsSmp != standard.IsSmp || IsInnovation != standard.IsInnovation ||
                           ContractEnd != standard.ContractEnd || PlannedDate != standard.PlannedDate ||
                           ContractPrice != standard.ContractPrice || IsGeneralAddress != standard.IsGeneralAddress ||
                           PurchaseCategoryId != standard.PurchaseCategoryId ||
                           InnovationEquivalent != standard.InnovationEquivalent ||
                           IsPurchaseIgnored != standard.IsPurchaseIgnored ||
                           PurchaseMethodId != standard.PurchaseMethodId ||
                           PurchaseMethodCode != standard.PurchaseMethodCode ||
                           OkatoId != standard.OkatoId ||
                           IsElectronic != standard.IsElectronic ||
                           IsCompetitive != standard.IsCompetitive ||
                           TradePlatformId != standard.TradePlatformId ||
                           Currency !=
                           standard.Currency ||
                           ExchangeRate != standard.ExchangeRate ||
                           ExchangeRateDate != standard.ExchangeRateDate ||
                           ContractPriceRub != standard.ContractPriceRub ||
                           OrderPricing != standard.OrderPricing ||
                           UseFullPurchasePlannedDate != standard.UseFullPurchasePlannedDate ||
                           UseFullContractEnd != standard.UseFullContractEnd ||
                           IsLongTerm != standard.IsLongTerm ||
                           LongTermVolumeId != standard.LongTermVolumeId ||
                           SmpVolumeId != standard.SmpVolumeId || Canceled != standard.Canceled ||
                           EditRezumeId != standard.EditRezumeId ||
                           CoopCompTemplateId != standard.CoopCompTemplateId ||
                           !string.Equals(CompTypeJustification, standard.CompTypeJustification) ||
                           CompTypeJustificationId != standard.CompTypeJustificationId ||
                           IsContractPriceFromBudget != standard.IsContractPriceFromBudget ||
                           IsPlannedAfterSecondYear != standard.IsPlannedAfterSecondYear;
                // A Deleted DataRowState is kept. Otherwise it becomes Modified or Unchanged from
                // the field comparison alone.
                if (DataRowState != DataRowState.Deleted)
                    DataRowState = fieldsChanged ? DataRowState.Modified : DataRowState.Unchanged;
                // A deleted row keeps its RowState and skips the child checks.
                if (RowState == DataRowState.Deleted)
                    return;
                // RowState becomes Modified if any field, position, volume or budget finance row
                // changed, or any document's State is not its default. It is never set back to
                // Unchanged here.
                if (fieldsChanged || Positions?.Any(p => p.IsChanged) == true || Volumes?.Any(p => p.IsChanged) == true ||
                    Documents?.Any(a => a.State != default) == true ||
                    BudgetFinance?.Any(p => p.IsChanged) == true)
                {
                    RowState = DataRowState.Modified;
                }
            }
        }

        /// <summary>
        /// Returns the next temporary id for a new qualifier: -1 when no negative id exists,
        /// otherwise one below the smallest. For example, ids 4, -1 and -3 give -4.
        /// </summary>
        public int GetQualifierId()
        {
            if (Qualifiers.Count(p => p.Id < 0) <= 0)
                return -1;
            return Qualifiers.Min(p => p.Id) - 1;
        }

        /// <summary>
        /// Refreshes the states against the stored snapshot before reading IsChanged, so it needs a
        /// snapshot to exist for rows with a positive id.
        /// </summary>
        public bool CheckChanges()
        {
            SetRowStatus();
            return IsChanged;
        }

        /// <summary>
        /// Same scheme as GetQualifierId. Deleted positions still in the list also count, so their
        /// ids are not reused.
        /// </summary>
        public int GetPositionId()
        {
            if (Positions.Count(p => p.Id < 0) <= 0)
                return -1;
            return Positions.Min(p => p.Id) - 1;
        }

        /// <summary>
        /// Sorting and renumbering after each add gives the new position its ordinal number right
        /// away.
        /// </summary>
        public void AddPosition(PurchasePlan223Position position)
        {
            Positions.Add(position);
            SortPosition();
        }

        /// <summary>
        /// Sorts saved positions (positive ids) first in ascending order, then unsaved ones in
        /// order of creation, and numbers the positions that are not deleted from 1. For example,
        /// ids 3, 7 (deleted), -2 and -1 sort to 3, 7, -1, -2 and are numbered 1, -, 2, 3. The
        /// deleted position keeps its old number.
        /// </summary>
        private void SortPosition()
        {
            Positions.Sort(ComparePosition);
            int ordinalNumber = 0;
            // Positions with no number get a temporary 1. The next loop then overwrites it along
            // with every other position that is not deleted.
            foreach (var unnumbered in Positions.Where(p =>
                p.RowState != DataRowState.Deleted && !p.OrdinalNumber.HasValue))
                unnumbered.OrdinalNumber = 1;
            foreach (var position in Positions.Where(p => p.RowState != DataRowState.Deleted))
                position.OrdinalNumber = ++ordinalNumber;
        }

        private static int ComparePosition(PurchasePlan223Position x, PurchasePlan223Position y)
        {
            return CompareId(x.Id, y.Id);
        }

        /// <summary>
        /// Both positive: ascending. Both negative: the result is negated, so -1 comes before -2,
        /// which is creation order. Mixed signs: the positive id comes first.
        /// </summary>
        private static int CompareId(int a, int b)
        {
            if (a == b)
                return 0;
            if (a > 0 && b > 0)
                return a.CompareTo(b);
            if (a < 0 && b < 0)
                return -a.CompareTo(b);
            return a <= 0 ? 1 : -1;
        }

        /// <summary>
        /// A position that was never saved is removed from the list outright. A stored one is only
        /// marked deleted, so it stays in the list and is still serialized. Either way the
        /// remaining positions are renumbered.
        /// </summary>
        public void DeletePosition(PurchasePlan223Position position)
        {
            if (position.RowState == DataRowState.Added)
                Positions.RemoveAll(p => p.Id == position.Id);
            else
                position.Delete();
            SortPosition();
        }

        /// <summary>
        /// Temporary ids for volumes are taken from VolumeId, not Id; -1 when none is negative,
        /// otherwise the minimum minus one.
        /// </summary>
        public int GetVolumeId()
        {
            if (Volumes.Count(p => p.VolumeId < 0) <= 0)
                return -1;
            return Volumes.Min(p => p.VolumeId) - 1;
        }

        /// <summary>
        /// Volumes have no ordinal number, so unlike AddPosition nothing is sorted.
        /// </summary>
        public void AddVolume(PurchasePlan223Volume volume)
        {
            Volumes.Add(volume);
        }

        /// <summary>
        /// Matches on VolumeId, so every added volume sharing that temporary id is removed. A
        /// stored volume is marked deleted instead.
        /// </summary>
        public void DeleteVolume(PurchasePlan223Volume volume)
        {
            if (volume.RowState == DataRowState.Added)
                Volumes.RemoveAll(p => p.VolumeId == volume.VolumeId);
            else
                volume.Delete();
        }


        /// <summary>
        /// Same temporary id scheme as positions: for example, budget finance ids 10 and -2 give
        /// -3.
        /// </summary>
        public int GetBudgetFinanceId()
        {
            if (BudgetFinance.Count(p => p.Id < 0) <= 0)
                return -1;
            return BudgetFinance.Min(p => p.Id) - 1;
        }

        public void AddBudgetFinance(PurchasePlan223RowBudgetFinance position)
        {
            BudgetFinance.Add(position);
        }

        /// <summary>
        /// Unsaved rows are removed by Id. Stored ones stay in the list and are marked deleted.
        /// </summary>
        public void DeleteBudgetFinance(PurchasePlan223RowBudgetFinance position)
        {
            if (position.RowState == DataRowState.Added)
                BudgetFinance.RemoveAll(p => p.Id == position.Id);
            else
                position.Delete();
        }

        /// <summary>
        /// Clears the region selection on the row and zeroes quantity and price on every position,
        /// including deleted ones, and removes their unit id and name.
        /// </summary>
        public void SetInnovation()
        {
            OkatoCode = null;
            OkatoId = null;
            OkatoRegion = null;
            foreach (var position in Positions)
            {
                position.Quantity = 0M;
                position.Price = 0M;
                position.EnumOkeuId = null;
                position.EnumOkeuName = null;
            }
        }

        /// <summary>
        /// Returns the value of IsChanged: when it is false the method returns false, and when it
        /// is true the final expression is true as well.
        /// </summary>
        public bool HasUnsavedShanges()
        {
            if (!IsChanged)
                return false;
            return IsNew || IsChanged;
        }
    }
}
