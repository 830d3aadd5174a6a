/*
 * Models one drug line of a plan position: catalog ids and names, dosage and packaging data, four
 * yearly quantities, an OKPD catalog item and two change-reason records, plus a row state for
 * editing. Setters hand the old and new value to SetState from the base class, and many also raise
 * PropertyChanged for bound views. An object is filled from a purchase position, from a binary
 * stream through Read, or by copying, and Write emits fields in exactly the order Read consumes
 * them. CommitChanges copies an edited copy back onto the original, while SaveState and
 * CheckAndSate save and restore the row state around such edits.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using Velvotra.Messages.Catalog;

namespace Velvotra.Messages.Entities.Plan
{
    /// <summary>
    /// The _rowState, _previousRowState, _reader and _writer fields and the RowState, SetState and
    /// CopyData members used below are inherited from BaseDataClass.
    /// </summary>
    public class PlanPositionDrug : BaseDataClass, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every parameterless call passes a null name, and by the INotifyPropertyChanged
        /// convention a null PropertyName means all properties may have changed, so bound views
        /// refresh everything, including computed properties such as
        /// PackagingSummaryQuantity_AutoSum.
        /// </summary>
        private void OnPropertyChanged(string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public int Id { get; set; }

        public int ParentId { get; set; }

        private bool _basicUnit;

        /// <summary>
        /// BasicUnit, MnnId, MnnName, MnnTradeNameId, TradeName, EnumOkeuId and DosageEnumId only
        /// call SetState and store the value; their setters raise no PropertyChanged event.
        /// </summary>
        public bool BasicUnit
        {
            get => _basicUnit;

            set
            {
                SetState(_basicUnit, value);
                _basicUnit = value;
            }
        }

        private int? _mnnId;

        public int? MnnId
        {
            get => _mnnId;
            set
            {
                SetState(_mnnId, value);
                _mnnId = value;
            }
        }

        /// <summary>
        /// True when no catalog id is set for the MNN; IsManualTrade makes the same test on
        /// MnnTradeNameId.
        /// </summary>
        public bool IsManualMnn => MnnId == null;
        public bool IsManualTrade => MnnTradeNameId == null;

        private string _mnnName;

        public string MnnName
        {
            get => _mnnName;

            set
            {
                SetState(_mnnName, value);
                _mnnName = value;
            }
        }

        private int? _mnnTradeNameId;

        public int? MnnTradeNameId
        {
            get => _mnnTradeNameId;

            set
            {
                SetState(_mnnTradeNameId, value);
                _mnnTradeNameId = value;
            }
        }

        private string _tradeName;

        public string TradeName
        {
            get => _tradeName;

            set
            {
                SetState(_tradeName, value);
                _tradeName = value;

            }
        }

        private string _medicamentalFormName;

        public string MedicamentalFormName
        {
            get => _medicamentalFormName;

            // SetState gets the old and new value first; the field is then updated and the event
            // raised only when the value really differs, so assigning the same string again fires
            // nothing.
            set
            {
                SetState(_medicamentalFormName, value);
                if (!string.Equals(_medicamentalFormName, value))
                {
                    _medicamentalFormName = value;
                    OnPropertyChanged();
                }
            }
        }

        private string _dosageGrlsValue;

        public string DosageGrlsValue
        {
            get => _dosageGrlsValue;

            set
            {
                SetState(_dosageGrlsValue, value);
                if (!string.Equals(_dosageGrlsValue, value))
                {
                    _dosageGrlsValue = value;
                    OnPropertyChanged();
                }
            }
        }

        private decimal? _quantityMultiplier;

        public decimal? QuantityMultiplier
        {
            get => _quantityMultiplier;

            set
            {
                SetState(_quantityMultiplier, value);
                if (_quantityMultiplier != value)
                {
                    _quantityMultiplier = value;
                    OnPropertyChanged();
                }
            }
        }

        private decimal? _primaryPackagingQuantity;

        public decimal? PrimaryPackagingQuantity
        {
            get => _primaryPackagingQuantity;

            set
            {
                SetState(_primaryPackagingQuantity, value);
                if (_primaryPackagingQuantity != value)
                {
                    _primaryPackagingQuantity = value;
                    OnPropertyChanged();
                }
            }
        }

        private int? _packagingQuantity;

        /// <summary>
        /// A stored total that overrides the computed product. Write and Read do not carry this
        /// field, so an object built from a stream starts with it null and shows the product.
        /// </summary>
        private decimal? _packagingSummaryQuantity;

        /// <summary>
        /// PrimaryPackagingQuantity 10 times PackagingQuantity 3 gives 30; if either factor is null
        /// the lifted multiplication gives null.
        /// </summary>
        public decimal? PackagingSummaryQuantity_AutoSum => this.PrimaryPackagingQuantity * PackagingQuantity;

        /// <summary>
        /// With factors 10 and 3, a stored total of 25 yields "(!)" and a stored 30 yields an empty
        /// string. With no stored total the getter returns the product itself, so the check passes,
        /// and two nulls also compare equal.
        /// </summary>
        public string PackagingSummaryQuantityColumnWithCheckWarning
        {
            get
            {
                if (this.PackagingSummaryQuantity == this.PrimaryPackagingQuantity * PackagingQuantity)
                {
                    return "";
                }
                return "(!)";
            }
        }

        public decimal? PackagingSummaryQuantity
        {
            // A stored value wins even when it disagrees with the factors; the result follows the
            // factors only while the stored value is null, so setting null restores the computed
            // product.
            get => _packagingSummaryQuantity ?? this.PackagingSummaryQuantity_AutoSum;

            set
            {
                SetState(_packagingSummaryQuantity, value);
                if (_packagingSummaryQuantity != value)
                {
                    _packagingSummaryQuantity = value;
                    OnPropertyChanged();
                }
            }
        }

        public int? PackagingQuantity
        {
            get => _packagingQuantity;

            set
            {
                SetState(_packagingQuantity, value);
                if (_packagingQuantity != value)
                {
                    _packagingQuantity = value;
                    OnPropertyChanged();
                }
            }
        }

        private int? _enumOkeuId;

        public int? EnumOkeuId
        {
            get => _enumOkeuId;

            set
            {
                SetState(_enumOkeuId, value);
                _enumOkeuId = value;
            }
        }

        private string _enumOkeuName;

        public string EnumOkeuName
        {
            get => _enumOkeuName;

            // Unlike the other setters, this one does not call SetState; it only compares, stores
            // and raises the event.
            set
            {
                if (!string.Equals(_enumOkeuName, value))
                {
                    _enumOkeuName = value;
                    OnPropertyChanged();
                }
            }
        }

        private int? _dosageEnumId;

        public int? DosageEnumId
        {
            get => _dosageEnumId;

            // Clearing the id also sets DosageEnumName to an empty string. The constructor and
            // CommitChanges assign the id before the name, so a name copied afterwards is not
            // wiped.
            set
            {
                SetState(_dosageEnumId, value);
                _dosageEnumId = value;
                if (!_dosageEnumId.HasValue)
                {
                    DosageEnumName = string.Empty;
                }
            }
        }

        public string DosageEnumName { get; set; }

        public string MnnDrugCode { get; set; }

        /// <summary>
        /// Computed only, with no field: 5 + 3 + 2 + 0 gives 10. Each yearly setter therefore
        /// raises an extra "Quantity" event after its own.
        /// </summary>
        public decimal Quantity => CurrentYearQuantity + FirstYearQuantity + SecondYearQuantity + NextYearsQuantity;

        private decimal _currentYearQuantity;

        public decimal CurrentYearQuantity
        {
            get => _currentYearQuantity;

            set
            {
                SetState(_currentYearQuantity, value);
                if (_currentYearQuantity != value)
                {
                    _currentYearQuantity = value;
                    OnPropertyChanged();
                    OnPropertyChanged("Quantity");
                }
            }
        }

        private decimal _firstYearQuantity;

        public decimal FirstYearQuantity
        {
            get => _firstYearQuantity;

            set
            {
                SetState(_firstYearQuantity, value);
                if (_firstYearQuantity != value)
                {
                    _firstYearQuantity = value;
                    OnPropertyChanged();
                    OnPropertyChanged("Quantity");
                }
            }
        }

        private decimal _secondYearQuantity;

        public decimal SecondYearQuantity
        {
            get => _secondYearQuantity;

            set
            {
                SetState(_secondYearQuantity, value);
                if (_secondYearQuantity != value)
                {
                    _secondYearQuantity = value;
                    OnPropertyChanged();
                    OnPropertyChanged("Quantity");
                }
            }
        }

        private decimal _nextYearsQuantity;

        public decimal NextYearsQuantity
        {
            get => _nextYearsQuantity;

            set
            {
                SetState(_nextYearsQuantity, value);
                if (_nextYearsQuantity != value)
                {
                    _nextYearsQuantity = value;
                    OnPropertyChanged();
                    OnPropertyChanged("Quantity");
                }
            }
        }

        public CatalogItem Okpd { get; set; }

        public int? OkpdId
        {
            // A lifted comparison against a null Okpd is false, so both a missing item and an Id
            // below zero read as null.
            get => Okpd?.Id >= 0 ? Okpd?.Id : default(int?);

            set
            {
                // Assigning creates the catalog item on demand and stores null as -1, which the
                // getter then reads back as null.
                if (Okpd == null)
                    Okpd = new CatalogItem();
                Okpd.Id = value ?? -1;
            }
        }

        public string OkpdCode => Okpd?.Code;

        public string OkpdName => Okpd?.Name;

        public int? ChangeReasonInfoId
        {
            // Reads null while the reason record is marked deleted, even though its Id is kept;
            // the setter stores null as -1.
            get => DrugChangeReasonInfo.IsDeleted ? default(int?) : DrugChangeReasonInfo.Id;

            set
            {
                SetState(value, this.DrugChangeReasonInfo.Id);
                this.DrugChangeReasonInfo.Id = value ?? -1;
            }
        }

        /// <summary>
        /// These pass straight through to DrugChangeReasonInfo, which is created together with the
        /// object and is replaced only by Read or by assignment.
        /// </summary>
        public string CommentOrRequestNumber
        {
            get => this.DrugChangeReasonInfo.CommentOrRequestNumber;
            set => this.DrugChangeReasonInfo.CommentOrRequestNumber = value;
        }

        public string GrlsRef
        {
            get => this.DrugChangeReasonInfo.GrlsRef;
            set => this.DrugChangeReasonInfo.GrlsRef = value;
        }
        public string ChangeReasonName => this.DrugChangeReasonInfo.ChangeReasonName;

        public int? ChangeReasonId
        {
            get => this.DrugChangeReasonInfo.ChangeReasonId;
            set => this.DrugChangeReasonInfo.ChangeReasonId = value;
        }

        public bool HasChangeReason => ChangeReasonId != null;

        public PlanPositionDrugChangeReasonInfo DrugChangeReasonInfo { get; set; } =
            new PlanPositionDrugChangeReasonInfo();

        public string DrugChangeReasonInfoText => this.DrugChangeReasonInfo.ToString();

        /// <summary>
        /// Same pattern as ChangeReasonInfoId, applied to the separate reason record for the trade
        /// name.
        /// </summary>
        public int? TradeNameChangeReasonInfoId
        {
            get => TradeNameChangeReasonInfo.IsDeleted ? default(int?) : TradeNameChangeReasonInfo.Id;

            set
            {
                SetState(value, TradeNameChangeReasonInfo.Id);
                TradeNameChangeReasonInfo.Id = value ?? -1;
            }
        }

        public string TradeNameCommentOrRequestNumber
        {
            get => TradeNameChangeReasonInfo.CommentOrRequestNumber;
            set => TradeNameChangeReasonInfo.CommentOrRequestNumber = value;
        }

        public string TradeNameGrlsRef
        {
            get => TradeNameChangeReasonInfo.GrlsRef;
            set => TradeNameChangeReasonInfo.GrlsRef = value;
        }

        public string TradeNameChangeReasonName => TradeNameChangeReasonInfo.ChangeReasonName;

        public int? TradeNameChangeReasonId
        {
            get => TradeNameChangeReasonInfo.ChangeReasonId;
            set => TradeNameChangeReasonInfo.ChangeReasonId = value;
        }

        public bool HasTradeNameChangeReason => TradeNameChangeReasonId != null;

        public PlanPositionDrugChangeReasonInfo TradeNameChangeReasonInfo { get; set; } =
            new PlanPositionDrugChangeReasonInfo();

        public string TradeNameChangeReasonInfoText => TradeNameChangeReasonInfo.ToString();

        /// <summary>
        /// Reads every field in Write's layout; the BinaryReader created for the stream is kept in
        /// _reader.
        /// </summary>
        public PlanPositionDrug(Stream stream)
        {
            Read(stream);
        }

        public PlanPositionDrug(BinaryReader br)
        {
            Read(br);
        }

        public PlanPositionDrug()
        {
        }

        /// <summary>
        /// When mustSpecifyDrugPackage is false, the trade name, its id and both packaging counts
        /// start empty, and the rest is taken from the purchase position. The row is marked Added.
        /// </summary>
        public PlanPositionDrug(CommonDrugPurchasePosition item, bool mustSpecifyDrugPackage)
        {
            MnnTradeNameId = mustSpecifyDrugPackage ? item.MnnTradeNameId : default(int?);
            MnnId = item.MnnId;
            DosageGrlsValue = item.DosageGrlsValue;
            EnumOkeuId = item.EnumOkeuId;
            EnumOkeuName = item.EnumOkeuName;
            MedicamentalFormName = item.MedicamentalFormName;
            MnnName = item.MnnName;
            TradeName = mustSpecifyDrugPackage ? item.TradeName : null;
            PackagingQuantity = mustSpecifyDrugPackage ? item.PackagingQuantity : default(int?);
            PrimaryPackagingQuantity =
                mustSpecifyDrugPackage ? item.PrimaryPackagingQuantity : default(decimal?);
            Okpd = item.Okpd;
            DosageEnumId = item.DosageEnumId;
            DosageEnumName = item.DosageEnumName;
            MnnDrugCode = item.MnnDrugCode;
            RowState = DataRowState.Added;
        }

        /// <summary>
        /// The BinaryWriter created for the stream is kept in _writer and then used for the full
        /// layout.
        /// </summary>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        /// <summary>
        /// Layout: both row states, Id, ParentId, the basic-unit flag, and then each nullable value
        /// as a presence flag followed by the value only when present. Null strings are written as
        /// empty strings.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            writer.Write((int)_rowState);
            writer.Write((int)_previousRowState);
            writer.Write(Id);
            writer.Write(ParentId);
            writer.Write(_basicUnit);
            writer.Write(_mnnId != null);
            if (_mnnId != null)
                writer.Write(_mnnId.Value);
            writer.Write(_mnnName ?? string.Empty);
            writer.Write(_mnnTradeNameId != null);
            if (_mnnTradeNameId != null)
                writer.Write(_mnnTradeNameId.Value);
            writer.Write(_tradeName ?? string.Empty);
            writer.Write(_medicamentalFormName ?? string.Empty);
            writer.Write(_dosageGrlsValue ?? string.Empty);
            writer.Write(_primaryPackagingQuantity != null);
            if (_primaryPackagingQuantity != null)
                writer.Write(_primaryPackagingQuantity.Value);
            writer.Write(_packagingQuantity != null);
            if (_packagingQuantity != null)
                writer.Write(_packagingQuantity.Value);
            writer.Write(_enumOkeuId != null);
            if (_enumOkeuId != null)
                writer.Write(_enumOkeuId.Value);
            // This value is written through the property, and Read assigns it back through the
            // property, so reading raises PropertyChanged when the name differs.
            writer.Write(EnumOkeuName ?? string.Empty);
            writer.Write(_dosageEnumId != null);
            if (_dosageEnumId != null)
                writer.Write(_dosageEnumId.Value);
            // QuantityMultiplier follows the dosage id here and in Read; both methods must keep
            // every item in the same order, or all later fields are read from the wrong bytes.
            writer.Write(_quantityMultiplier != null);
            if (_quantityMultiplier != null)
                writer.Write(_quantityMultiplier.Value);
            writer.Write(DosageEnumName ?? string.Empty);
            writer.Write(MnnDrugCode ?? string.Empty);
            writer.Write(_currentYearQuantity);
            writer.Write(_firstYearQuantity);
            writer.Write(_secondYearQuantity);
            writer.Write(_nextYearsQuantity);
            // Okpd and both reason records each carry a presence flag and then serialize
            // themselves.
            writer.Write(Okpd != null);
            Okpd?.Write(writer);
            writer.Write(this.DrugChangeReasonInfo != null);
            this.DrugChangeReasonInfo?.Write(writer);
            writer.Write(TradeNameChangeReasonInfo != null);
            TradeNameChangeReasonInfo?.Write(writer);
        }

        /// <summary>
        /// Being sealed, this cannot be overridden, so the constructors that call Read always run
        /// this body.
        /// </summary>
        public override sealed void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        /// <summary>
        /// Fields are set directly, bypassing SetState and most events. A false presence flag
        /// leaves the nullable field as it was, which is null on a new object, and strings written
        /// as empty for null come back empty, not null.
        /// </summary>
        public override sealed void Read(BinaryReader reader)
        {
            _rowState = (DataRowState)reader.ReadInt32();
            _previousRowState = (DataRowState)reader.ReadInt32();
            Id = reader.ReadInt32();
            ParentId = reader.ReadInt32();
            _basicUnit = reader.ReadBoolean();
            if (reader.ReadBoolean())
                _mnnId = reader.ReadInt32();
            _mnnName = reader.ReadString();
            if (reader.ReadBoolean())
                _mnnTradeNameId = reader.ReadInt32();
            _tradeName = reader.ReadString();
            _medicamentalFormName = reader.ReadString();
            _dosageGrlsValue = reader.ReadString();
            if (reader.ReadBoolean())
                _primaryPackagingQuantity = reader.ReadDecimal();
            if (reader.ReadBoolean())
                _packagingQuantity = reader.ReadInt32();
            if (reader.ReadBoolean())
                _enumOkeuId = reader.ReadInt32();
            EnumOkeuName = reader.ReadString();
            if (reader.ReadBoolean())
                _dosageEnumId = reader.ReadInt32();
            if (reader.ReadBoolean())
                _quantityMultiplier = reader.ReadDecimal();
            DosageEnumName = reader.ReadString();
            MnnDrugCode = reader.ReadString();
            _currentYearQuantity = reader.ReadDecimal();
            _firstYearQuantity = reader.ReadDecimal();
            _secondYearQuantity = reader.ReadDecimal();
            _nextYearsQuantity = reader.ReadDecimal();
            // Each nested object is replaced only when its flag is set; otherwise the reason
            // records keep the instances created with the object.
            if (reader.ReadBoolean())
                Okpd = new CatalogItem(reader);
            if (reader.ReadBoolean())
                this.DrugChangeReasonInfo = new PlanPositionDrugChangeReasonInfo(reader);
            if (reader.ReadBoolean())
                TradeNameChangeReasonInfo = new PlanPositionDrugChangeReasonInfo(reader);
        }

        /// <summary>
        /// Snapshots the current state into _previousRowState, for CheckAndSate to use later.
        /// </summary>
        public void SaveState()
        {
            _previousRowState = _rowState;
        }

        /// <summary>
        /// Marks the row Deleted, deletes the drug change-reason record, and clears BasicUnit
        /// through its setter so SetState sees the change.
        /// </summary>
        public override void Delete()
        {
            _rowState = DataRowState.Deleted;
            this.DrugChangeReasonInfo.Delete();
            BasicUnit = false;
        }

        /// <summary>
        /// An Id of zero or below means the row was never stored, so it stays Added instead of
        /// Modified.
        /// </summary>
        public void Modified()
        {
            _rowState = Id > 0 ? DataRowState.Modified : DataRowState.Added;
        }

        /// <summary>
        /// Rows with Id &lt;= 0 become Added. Otherwise the saved state is restored unless it was
        /// Unchanged: with Id 12, a saved Modified and a current Deleted, the result is Modified;
        /// with a saved Unchanged, the current state stays.
        /// </summary>
        public void CheckAndSate()
        {
            _rowState = Id <= 0 ? DataRowState.Added :
                _previousRowState == DataRowState.Unchanged ? _rowState : _previousRowState;
        }

        /// <summary>
        /// CopyData fills the new object first. With asNew it becomes an Added row with Id -1 and
        /// the given parent (default -1); otherwise it keeps the source's state, Id and ParentId.
        /// </summary>
        public PlanPositionDrug GetCopy(bool asNew = true, int parentId = -1)
        {
            PlanPositionDrug dest = new PlanPositionDrug();
            this.CopyData(this, dest);
            dest._rowState = asNew ? DataRowState.Added : _rowState;
            dest.Id = asNew ? -1 : dest.Id;
            dest.ParentId = asNew ? parentId : dest.ParentId;
            return dest;
        }

        /// <summary>
        /// This copies from this instance into drug.
        /// </summary>
        public void GetCopyTo(PlanPositionDrug drug) => this.CopyData(this, drug);

        /// <summary>
        /// The reason records are checked too, so editing only a comment or reference marks the
        /// drug changed even while its own state is Unchanged.
        /// </summary>
        public override bool IsChanged =>
            RowState != DataRowState.Unchanged ||
            this.DrugChangeReasonInfo.IsChanged ||
            TradeNameChangeReasonInfo.IsChanged;

        public bool IsDeleted => RowState == DataRowState.Deleted;

        /// <summary>
        /// An Id below zero counts as new whatever the state; GetCopy and the grouping both give
        /// new rows Id -1.
        /// </summary>
        public bool IsNew => Id < 0 || RowState == DataRowState.Added;

        /// <summary>
        /// Applies changes on the base first and then on both reason records.
        /// </summary>
        public override void ApplyChanges()
        {
            base.ApplyChanges();
            this.DrugChangeReasonInfo.ApplyChanges();
            TradeNameChangeReasonInfo.ApplyChanges();
        }

        /// <summary>
        /// A null editing copy means the line was removed, so the row is deleted. Otherwise each
        /// editable value goes through its setter, so SetState runs and events fire for values that
        /// differ.
        /// </summary>
        public void CommitChanges(PlanPositionDrug editingCopy)
        {
            if (editingCopy == null)
            {
                Delete();
                return;
            }
            BasicUnit = editingCopy.BasicUnit;
            MnnId = editingCopy.MnnId;
            MnnName = editingCopy.MnnName;
            MnnTradeNameId = editingCopy.MnnTradeNameId;
            TradeName = editingCopy.TradeName;
            MedicamentalFormName = editingCopy.MedicamentalFormName;
            DosageGrlsValue = editingCopy.DosageGrlsValue;
            PrimaryPackagingQuantity = editingCopy.PrimaryPackagingQuantity;
            PackagingQuantity = editingCopy.PackagingQuantity;
            EnumOkeuId = editingCopy.EnumOkeuId;
            EnumOkeuName = editingCopy.EnumOkeuName;
            DosageEnumId = editingCopy.DosageEnumId;
            DosageEnumName = editingCopy.DosageEnumName;
            QuantityMultiplier = editingCopy.QuantityMultiplier;
            MnnDrugCode = editingCopy.MnnDrugCode;
            CurrentYearQuantity = editingCopy.CurrentYearQuantity;
            FirstYearQuantity = editingCopy.FirstYearQuantity;
            SecondYearQuantity = editingCopy.SecondYearQuantity;
            NextYearsQuantity = editingCopy.NextYearsQuantity;
            // The reason ids pass through the wrapper setters, which store null as -1, before each
            // record merges the rest of the edited record.
            ChangeReasonInfoId = editingCopy.DrugChangeReasonInfo.Id;
            this.DrugChangeReasonInfo.CommitChanges(editingCopy.DrugChangeReasonInfo);
            TradeNameChangeReasonInfoId = editingCopy.TradeNameChangeReasonInfo.Id;
            TradeNameChangeReasonInfo.CommitChanges(editingCopy.TradeNameChangeReasonInfo);
        }

        /// <summary>
        /// Clears both packaging counts through their setters; PackagingSummaryQuantity then reads
        /// null unless a total was stored.
        /// </summary>
        public void ResetMustSpecifyDrugPackage()
        {
            PackagingQuantity = default(int?);
            PrimaryPackagingQuantity = default(decimal?);
        }

        /// <summary>
        /// Builds one Added row from a group: BasicUnit is true if any member has it, trade-level
        /// and packaging fields are empty, and the rest comes from the first member. Groups
        /// produced by GroupBy are never empty, so First() has an element.
        /// </summary>
        public static PlanPositionDrug DrugPurchasePositionGrouping(
            IGrouping<int?, PlanPositionDrug> gr)
        {
            return new PlanPositionDrug
            {
                Id = -1,
                BasicUnit = gr.Any(i => i.BasicUnit),
                MnnTradeNameId = default(int?),
                MnnId = gr.First().MnnId,
                MnnName = gr.First().MnnName,
                TradeName = null,
                PrimaryPackagingQuantity = default(decimal?),
                PackagingQuantity = default(int?),
                ParentId = gr.First().ParentId,
                DosageGrlsValue = gr.First().DosageGrlsValue,
                MedicamentalFormName = gr.First().MedicamentalFormName,
                EnumOkeuId = gr.First().EnumOkeuId,
                EnumOkeuName = gr.First().EnumOkeuName,
                DosageEnumId = gr.First().DosageEnumId,
                DosageEnumName = gr.First().DosageEnumName,
                QuantityMultiplier = gr.First().QuantityMultiplier,
                MnnDrugCode = gr.First().MnnDrugCode,
                Okpd = gr.First().Okpd,
                DrugChangeReasonInfo = gr.First().DrugChangeReasonInfo,
                //так как у обобщённых позиций нет причин отмены назначений по отдельным аптекам.
                TradeNameChangeReasonInfo =
                    new PlanPositionDrugChangeReasonInfo {Id = -1, OwnInfo = false},

                RowState = DataRowState.Added
            };
        }

        // вставит код и наименование ОКПД из окпд-кросса, если есть
        public void FillOkpd(CatalogCrossLink okpd)
        {
            // An existing Okpd is left untouched. If both Okpd and the cross link are null, the
            // new item gets an Id of -1, which OkpdId reads as null.
            Okpd = Okpd ?? new CatalogItem
            {
                Code = okpd?.Code,
                Name = okpd?.Name,
                Id = okpd?.NodeId ?? -1
            };
        }

        /// <summary>
        /// Marks the row Added through RowState, whatever its Id.
        /// </summary>
        public void New()
        {
            RowState = DataRowState.Added;
        }

        /// <summary>
        /// Both wrapper ids take the given record's Id, with null stored as -1, before each local
        /// record copies owner information from the same source.
        /// </summary>
        public void CopyChangeReason(PlanPositionDrugChangeReasonInfo drugChangeReasonInfo)
        {
            TradeNameChangeReasonInfoId = drugChangeReasonInfo.Id;
            ChangeReasonInfoId = drugChangeReasonInfo.Id;
            this.DrugChangeReasonInfo.CopyOwnerInfo(drugChangeReasonInfo);
            TradeNameChangeReasonInfo.CopyOwnerInfo(drugChangeReasonInfo);
        }
    }
}
