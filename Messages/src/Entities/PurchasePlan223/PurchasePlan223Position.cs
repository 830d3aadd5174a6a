/*
 * Holds one purchase plan position, writes it to and reads it from a stream field by field through
 * the base class writer and reader, and tracks edits with two snapshot copies. ApplyChanges stores
 * a snapshot of the applied values as the original copy. The EditingCopy getter lazily clones the
 * current values for editing, and CommitChanges copies them back and recomputes the row state.
 * SetRowStatus compares the current values with the original snapshot, or with a supplied one, to
 * mark the row Added or Modified. Write and Read must keep the same field order, because the
 * stream carries no field names or tags.
 */
using Velvotra.Common;
using System;
using System.IO;

namespace Velvotra.Messages.Entities.PurchasePlan223
{
    public class PurchasePlan223Position : BaseDataClass
    {
        /// <summary>
        /// Snapshot made by CreateOriginalCopy. SetRowStatus uses it as the default baseline.
        /// Copies made by GetCopyInternal share this same instance rather than cloning it.
        /// </summary>
        private PurchasePlan223Position _originalCopy;
        /// <summary>
        /// Filled on first access to EditingCopy or by CreateEditingCopy. CommitChanges reads it,
        /// so it must be set before a commit.
        /// </summary>
        private PurchasePlan223Position _editingCopy;

        public int Id { get; set; }

        public int? OrdinalNumber { get; set; }

        /// <summary>
        /// Pads to at least three digits: 7 gives "007" and 1234 gives "1234". A null number gives
        /// an empty string.
        /// </summary>
        public string OrdinalNumberText => OrdinalNumber != null ? OrdinalNumber.Value.ToString("000") : String.Empty;

        public string AdditionalInfo { get; set; }

        public int? EnumOkeuId { get; set; }

        public string EnumOkeuName { get; set; }

        public int? OkpdId { get; set; }

        public string OkpdName { get; set; }

        public string PositionName { get; set; }

        public string Name => PositionName;

        public int? OkvedId { get; set; }

        public string OkvedName { get; set; }

        public int? OkatoId { get; set; }

        public string OkatoName { get; set; }

        public decimal Quantity { get; set; }

        public decimal? Price { get; set; }

        public bool HasNumericAmount { get; set; }

        public string MinRequirements { get; set; }

        public int? TemplatePosId { get; set; }

        /// <summary>
        /// A missing price counts as zero, so Quantity 5 with no Price gives 0. Quantity 2 with
        /// Price 10.125 gives 20.25 before MathUtils.Round is applied with 2 digits.
        /// </summary>
        public decimal Sum => MathUtils.Round(Quantity * (Price ?? 0), 2);

        public int? DeliveryWorksId { get; set; }

        /// <summary>
        /// Later reads return the same instance until CreateEditingCopy replaces it with a fresh
        /// clone of the current values.
        /// </summary>
        public PurchasePlan223Position EditingCopy
        {
            get
            {
                if (_editingCopy == null)
                    CreateEditingCopy();
                return _editingCopy;
            }
        }

        public PurchasePlan223Position(Stream stream)
        {
            Read(stream);
        }

        public PurchasePlan223Position()
        {
        }

        /// <summary>
        /// Each nullable number is written as a presence flag, followed by its value only when the
        /// flag is true. Null strings are written as empty, so after Read they come back as "" and
        /// not as null.
        /// </summary>
        public override void Write(Stream stream)
        {
            base.Write(stream);

            _writer.Write(Id);

            _writer.Write(OrdinalNumber.HasValue);
            if (OrdinalNumber.HasValue)
                _writer.Write(OrdinalNumber.Value);

            _writer.Write(AdditionalInfo ?? String.Empty);

            _writer.Write(EnumOkeuId.HasValue);
            if (EnumOkeuId.HasValue)
                _writer.Write(EnumOkeuId.Value);

            _writer.Write(EnumOkeuName ?? String.Empty);


            _writer.Write(OkpdId.HasValue);
            if (OkpdId.HasValue)
                _writer.Write(OkpdId.Value);

            _writer.Write(OkpdName ?? String.Empty);

            _writer.Write(OkvedId.HasValue);
            if (OkvedId.HasValue)
                _writer.Write(OkvedId.Value);

            _writer.Write(OkvedName ?? String.Empty);

            _writer.Write(Quantity);

            _writer.Write(PositionName ?? String.Empty);

            _writer.Write(OkatoId.HasValue);
            if (OkatoId.HasValue)
                _writer.Write(OkatoId.Value);

            _writer.Write(OkatoName ?? String.Empty);

            _writer.Write(Price.HasValue);
            if (Price.HasValue)
                _writer.Write(Price.Value);

            _writer.Write(HasNumericAmount);
            _writer.Write(MinRequirements ?? String.Empty);

            _writer.Write(TemplatePosId.HasValue);
            if (TemplatePosId.HasValue)
                _writer.Write(TemplatePosId.Value);

            _writer.Write(DeliveryWorksId.HasValue);
            if (DeliveryWorksId.HasValue)
                _writer.Write(DeliveryWorksId.Value);
        }

        /// <summary>
        /// Sealed so that the call from the stream constructor cannot reach a derived override.
        /// When a presence flag is false, the nullable property is not assigned and keeps its
        /// current value, which is null in a new instance.
        /// </summary>
        public override sealed void Read(Stream stream)
        {
            base.Read(stream);

            Id = _reader.ReadInt32();

            var hasOrdinalNumber = _reader.ReadBoolean();
            if (hasOrdinalNumber)
                OrdinalNumber = _reader.ReadInt32();

            AdditionalInfo = _reader.ReadString();

            var hasEnumOkeu = _reader.ReadBoolean();
            if (hasEnumOkeu)
                EnumOkeuId = _reader.ReadInt32();

            EnumOkeuName = _reader.ReadString();

            var hasOkpd = _reader.ReadBoolean();
            if (hasOkpd)
                OkpdId = _reader.ReadInt32();

            OkpdName = _reader.ReadString();

            var hasOkved = _reader.ReadBoolean();
            if (hasOkved)
                OkvedId = _reader.ReadInt32();

            OkvedName = _reader.ReadString();

            Quantity = _reader.ReadDecimal();

            PositionName = _reader.ReadString();

            var hasOkato = _reader.ReadBoolean();
            if (hasOkato)
                OkatoId = _reader.ReadInt32();

            OkatoName = _reader.ReadString();

            var hasPrice = _reader.ReadBoolean();
            if (hasPrice)
                Price = _reader.ReadDecimal();

            HasNumericAmount = _reader.ReadBoolean();
            MinRequirements = _reader.ReadString();

            var hasTemplatePosId = _reader.ReadBoolean();
            if (hasTemplatePosId)
                TemplatePosId = _reader.ReadInt32();

            var hasDeliveryWorksId = _reader.ReadBoolean();
            if (hasDeliveryWorksId)
                DeliveryWorksId = _reader.ReadInt32();
        }

        public void CreateOriginalCopy()
        {
            _originalCopy = GetCopyInternal();
        }

        public void CreateEditingCopy()
        {
            _editingCopy = GetCopyInternal();
        }

        private PurchasePlan223Position GetCopyInternal()
        {
            // The clone gets no editing copy of its own, so its EditingCopy getter builds a fresh
            // one on first access.
            return new PurchasePlan223Position
            {
                _originalCopy = _originalCopy,
                Id = Id,
                AdditionalInfo = AdditionalInfo,
                OrdinalNumber = OrdinalNumber,
                EnumOkeuId = EnumOkeuId,
                EnumOkeuName = EnumOkeuName,
                OkpdId = OkpdId,
                OkpdName = OkpdName,
                OkvedId = OkvedId,
                OkvedName = OkvedName,
                Quantity = Quantity,
                Price = Price,
                PositionName = PositionName,
                OkatoId = OkatoId,
                OkatoName = OkatoName,
                HasNumericAmount = HasNumericAmount,
                MinRequirements = MinRequirements,
                TemplatePosId = TemplatePosId,
                DeliveryWorksId = DeliveryWorksId,
                RowState = RowState
            };
        }

        /// <summary>
        /// GetCopy(-3) returns a clone with Id -3 and RowState Added. GetCopy() keeps the Id but
        /// still marks the clone Added.
        /// </summary>
        public PurchasePlan223Position GetCopy(int? id = null)
        {
            var standard = GetCopyInternal();
            standard.RowState = System.Data.DataRowState.Added;
            standard.Id = id ?? standard.Id;
            return standard;
        }

        /// <summary>
        /// Throws NullReferenceException if no editing copy exists yet. After copying the values
        /// back, it recomputes RowState against the original snapshot.
        /// </summary>
        public void CommitChanges()
        {
            Id = _editingCopy.Id;

            OrdinalNumber = _editingCopy.OrdinalNumber;
            AdditionalInfo = _editingCopy.AdditionalInfo;
            EnumOkeuId = _editingCopy.EnumOkeuId;
            EnumOkeuName = _editingCopy.EnumOkeuName;
            OkpdId = _editingCopy.OkpdId;
            OkpdName = _editingCopy.OkpdName;
            OkvedId = _editingCopy.OkvedId;
            OkvedName = _editingCopy.OkvedName;
            Quantity = _editingCopy.Quantity;
            Price = _editingCopy.Price;
            PositionName = _editingCopy.PositionName;
            OkatoId = _editingCopy.OkatoId;
            OkatoName = _editingCopy.OkatoName;
            HasNumericAmount = _editingCopy.HasNumericAmount;
            MinRequirements = _editingCopy.MinRequirements;
            TemplatePosId = _editingCopy.TemplatePosId;
            DeliveryWorksId = _editingCopy.DeliveryWorksId;

            SetRowStatus();
        }

        /// <summary>
        /// The base step runs first, so the new snapshot holds the values as they stand after the
        /// base class has applied its changes.
        /// </summary>
        public override void ApplyChanges()
        {
            base.ApplyChanges();
            CreateOriginalCopy();
        }

        /// <summary>
        /// An Id of 0 or less always forces Added. A Deleted row keeps its state. Otherwise the
        /// state becomes Modified only when Compare finds a difference, and this method never sets
        /// it back to Unchanged. If no baseline is supplied or snapshotted, Compare throws for an
        /// Id above 0.
        /// </summary>
        public void SetRowStatus(PurchasePlan223Position standard = null)
        {
            standard = standard ?? _originalCopy;

            if (Id <= 0)
            {
                RowState = System.Data.DataRowState.Added;
                return;
            }

            if (RowState != System.Data.DataRowState.Deleted && Compare(standard))
                RowState = System.Data.DataRowState.Modified;
        }

        /// <summary>
        /// Runs SetRowStatus first, so IsChanged from the base class reflects the recomputed
        /// RowState. Before that, ApplyChanges or CreateOriginalCopy must have set the baseline.
        /// </summary>
        public bool CheckChanges()
        {
            SetRowStatus();
            return IsChanged;
        }

        /// <summary>
        /// Returns true when any listed field differs. Id, TemplatePosId and the four name fields
        /// are not compared, so changing only OkpdName returns false. Strings compare by value, but
        /// null and "" count as different.
        /// </summary>
        private bool Compare(PurchasePlan223Position standard)
        {
            return
                OrdinalNumber != standard.OrdinalNumber ||
                AdditionalInfo != standard.AdditionalInfo ||
                EnumOkeuId != standard.EnumOkeuId ||
                OkpdId != standard.OkpdId ||
                OkvedId != standard.OkvedId ||
                PositionName != standard.PositionName ||
                Quantity != standard.Quantity ||
                Price != standard.Price ||
                OkatoId != standard.OkatoId ||
                HasNumericAmount != standard.HasNumericAmount ||
                MinRequirements != standard.MinRequirements ||
                DeliveryWorksId != standard.DeliveryWorksId;
        }

        /// <summary>
        /// Also true before any editing copy exists, not only when the edited values differ from
        /// the current ones.
        /// </summary>
        public bool IsEditing => _editingCopy == null || Compare(_editingCopy);

        public bool IsDeleted => RowState == System.Data.DataRowState.Deleted;

        /// <summary>
        /// Uses a stricter test than SetRowStatus: an Id of 0 is not new here, yet SetRowStatus
        /// marks it Added.
        /// </summary>
        public bool IsNew => Id < 0;

        #region Устаревший функционал для работы с позициями, разработанными до формирования позиционного закона

        /// <summary>
        /// These members hold no state and return fixed values: false, null or an empty string.
        /// Code that reads them always gets the same result, whatever the position data.
        /// </summary>
        public bool HasMedicalDevice => false;

        public bool HasJnvlp => false;

        public decimal? MedicalDevicePrice => null;

        public string JnvlpName => String.Empty;

        public string MedicamentalFormName => String.Empty;

        public string DosageGrlsValue => String.Empty;

        public decimal? JnvlpWholesalePrice => null;

        public decimal? JnvlpRetailPrice => null;

        public string JnvlpRequestProperties => String.Empty;

        public string MedicalDeviceDisplayName => String.Empty;

        #endregion Устаревший функционал для работы с позициями, разработанными до формирования позиционного закона
    }
}
