/*
 * Represents one drug line of a contract position, with catalogue ids, trade and form names,
 * certificate and manufacturer data, and packaging quantities. It keeps an optional private
 * snapshot of itself, made by CreateContractsPosDrugClone, and SetRowStatus compares the current
 * values with that snapshot, or with a copy passed in, to mark the row added or modified. The
 * binary form starts with whatever the base class writes, then lists the properties in a fixed
 * order, with each nullable number preceded by a bool presence flag and each null string written
 * as empty. Read must consume exactly that sequence.
 */
namespace Velvotra.Messages.Entities.Contracts.WPF
{
    using System.Data;
    using System.IO;
    using System.Runtime.Serialization;
    using Velvotra.Serialization;

    [DataContract]
    public class ContractsPosDrug : BaseDataClass, ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        #region Свойства и переменные

        [DataMember(Name = "ContractsPosDrugId")]
        public int ContractsPosDrugId { get; set; }

        [DataMember(Name = "ContractsPositionId")]
        public int ContractsPositionId { get; set; }

        [DataMember(Name = "CatalogMNN_Id")]
        public int? CatalogMNN_Id { get; set; }

        [DataMember(Name = "CatalogMNNName")]
        public string CatalogMNNName { get; set; }

        [DataMember(Name = "CatalogMNNTradeNames_Id")]
        public int? CatalogMNNTradeNames_Id { get; set; }

        [DataMember(Name = "TradeName")]
        public string TradeName { get; set; }

        [DataMember(Name = "MedicamentalFormName")]
        public string MedicamentalFormName { get; set; }

        [DataMember(Name = "DosageName")]
        public string DosageName { get; set; }

        [DataMember(Name = "CertificateNumber")]
        public string CertificateNumber { get; set; }

        [DataMember(Name = "CertificateKeeperName")]
        public string CertificateKeeperName { get; set; }

        [DataMember(Name = "ManufacturerName")]
        public string ManufacturerName { get; set; }

        [DataMember(Name = "ManufacturerCountry")]
        public string ManufacturerCountry { get; set; }

        [DataMember(Name = "PackagingPrimaryName")]
        public string PackagingPrimaryName { get; set; }

        [DataMember(Name = "Packaging1Quantity")]
        public decimal? Packaging1Quantity { get; set; }

        [DataMember(Name = "Packaging2Quantity")]
        public int? Packaging2Quantity { get; set; }

        [DataMember(Name = "PackagingSummaryQuantity")]
        public decimal? PackagingSummaryQuantity { get; set; }

        [DataMember(Name = "PackagingCompleteness")]
        public string PackagingCompleteness { get; set; }

        [DataMember(Name = "PackagingDrugQuantity")]
        public decimal? PackagingDrugQuantity { get; set; }

        /// <summary>
        /// The snapshot is a DataMember, so DataContract serialization carries it along with the
        /// object, but the binary Write below does not include it.
        /// </summary>
        [DataMember(Name = "_contractPosDrugClone")]
        private ContractsPosDrug _contractPosDrugClone;

        #endregion

        public ContractsPosDrug()
        {
        }

        /// <summary>
        /// Protected, so outside code obtains instances from a stream through OutRead; it calls the
        /// virtual Read(Stream) overload below.
        /// </summary>
        protected ContractsPosDrug(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// A copy passed in takes precedence; the snapshot stored by CreateContractsPosDrugClone is
        /// used only when the argument is null.
        /// </summary>
        public void SetRowStatus(ContractsPosDrug contractPositionDataClone = null)
        {
            var original = contractPositionDataClone ?? _contractPosDrugClone;
            // A deleted row keeps its state, whatever its values.
            if (RowState == DataRowState.Deleted)
                return;
            // An Id of zero or less marks the row Added without any comparison, so a line with Id
            // 0 becomes Added even if nothing differs from the snapshot.
            if (ContractsPosDrugId <= 0)
                RowState = DataRowState.Added;
            else
            {
                // With no snapshot to compare against, the state stays as it is.
                if (original == null)
                    return;
                // All 18 public properties are compared. Nullable values use lifted equality, so
                // null equals null but null never equals a number, and strings compare by value.
                // When everything matches, the method returns without touching RowState, so an
                // earlier Modified is not reset.
                if (ContractsPosDrugId == original.ContractsPosDrugId && ContractsPositionId == original.ContractsPositionId &&
                    CatalogMNN_Id == original.CatalogMNN_Id && CatalogMNNName == original.CatalogMNNName
                    && CatalogMNNTradeNames_Id == original.CatalogMNNTradeNames_Id && TradeName == original.TradeName
                    && MedicamentalFormName == original.MedicamentalFormName && DosageName == original.DosageName
                    && CertificateNumber == original.CertificateNumber && CertificateKeeperName == original.CertificateKeeperName
                    && ManufacturerName == original.ManufacturerName && ManufacturerCountry == original.ManufacturerCountry
                    && PackagingPrimaryName == original.PackagingPrimaryName && Packaging1Quantity == original.Packaging1Quantity
                    && Packaging2Quantity == original.Packaging2Quantity && PackagingSummaryQuantity == original.PackagingSummaryQuantity
                    && PackagingCompleteness == original.PackagingCompleteness && PackagingDrugQuantity == original.PackagingDrugQuantity)
                    return;

                // For example, Id 15 with TradeName changed from A to B gets here and becomes
                // Modified.
                RowState = DataRowState.Modified;
            }
        }

        public void CreateContractsPosDrugClone()
        {
            // The same snapshot object is reused on later calls and handed to CopyData again.
            if (_contractPosDrugClone == null)
                _contractPosDrugClone = new ContractsPosDrug();

            this.CopyData(this, _contractPosDrugClone);
        }

        public override void Write(Stream stream)
        {
            // The base call runs first, and the following lines use _writer without creating one,
            // so they rely on base.Write having prepared it; Read follows the same pattern with
            // _reader.
            base.Write(stream);

            _writer.Write(ContractsPosDrugId);
            _writer.Write(ContractsPositionId);
            // Each nullable value is a bool flag followed by the value only when it is present;
            // for example, a null CatalogMNN_Id costs one false byte, and Read then skips the
            // Int32.
            _writer.Write(CatalogMNN_Id != null);

            if (CatalogMNN_Id != null)
                _writer.Write((int)CatalogMNN_Id);

            // A null string is written as empty, so after Write and Read a null name comes back as
            // an empty string.
            _writer.Write(CatalogMNNName ?? string.Empty);
            _writer.Write(CatalogMNNTradeNames_Id != null);

            if (CatalogMNNTradeNames_Id != null)
                _writer.Write((int)CatalogMNNTradeNames_Id);

            _writer.Write(TradeName ?? string.Empty);
            _writer.Write(MedicamentalFormName ?? string.Empty);
            _writer.Write(DosageName ?? string.Empty);
            _writer.Write(CertificateNumber ?? string.Empty);
            _writer.Write(CertificateKeeperName ?? string.Empty);
            _writer.Write(ManufacturerName ?? string.Empty);
            _writer.Write(ManufacturerCountry ?? string.Empty);
            _writer.Write(PackagingPrimaryName ?? string.Empty);
            _writer.Write(Packaging1Quantity != null);

            // Decimals are written in BinaryWriter's fixed 16-byte form, which ReadDecimal reads
            // back.
            if (Packaging1Quantity != null)
                _writer.Write((decimal)Packaging1Quantity);

            _writer.Write(Packaging2Quantity != null);

            if (Packaging2Quantity != null)
                _writer.Write((int)Packaging2Quantity);

            _writer.Write(PackagingSummaryQuantity != null);

            if (PackagingSummaryQuantity != null)
                _writer.Write((decimal)PackagingSummaryQuantity);

            _writer.Write(PackagingCompleteness ?? string.Empty);
            _writer.Write(PackagingDrugQuantity != null);

            if (PackagingDrugQuantity != null)
                _writer.Write((decimal)PackagingDrugQuantity);
        }

        /// <summary>
        /// Must read in exactly the order Write uses, because adding a field to one method only
        /// would shift every later value.
        /// </summary>
        public override void Read(Stream stream)
        {
            base.Read(stream);

            ContractsPosDrugId = _reader.ReadInt32();
            ContractsPositionId = _reader.ReadInt32();
            // The bool decides whether an Int32 follows, and the cast to int? lets both branches
            // of the conditional share one type.
            CatalogMNN_Id = _reader.ReadBoolean() ? (int?)_reader.ReadInt32() : null;
            CatalogMNNName = _reader.ReadString();
            CatalogMNNTradeNames_Id = _reader.ReadBoolean() ? (int?)_reader.ReadInt32() : null;
            TradeName = _reader.ReadString();
            MedicamentalFormName = _reader.ReadString();
            DosageName = _reader.ReadString();
            CertificateNumber = _reader.ReadString();
            CertificateKeeperName = _reader.ReadString();
            ManufacturerName = _reader.ReadString();
            ManufacturerCountry = _reader.ReadString();
            PackagingPrimaryName = _reader.ReadString();
            Packaging1Quantity = _reader.ReadBoolean() ? (decimal?)_reader.ReadDecimal() : null;
            Packaging2Quantity = _reader.ReadBoolean() ? (int?)_reader.ReadInt32() : null;
            PackagingSummaryQuantity = _reader.ReadBoolean() ? (decimal?)_reader.ReadDecimal() : null;
            PackagingCompleteness = _reader.ReadString();
            PackagingDrugQuantity = _reader.ReadBoolean() ? (decimal?)_reader.ReadDecimal() : null;
        }

        /// <summary>
        /// Returns a new item read from the stream and leaves this instance unchanged.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new ContractsPosDrug(stream);
        }
    }
}
