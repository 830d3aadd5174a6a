/*
 * Holds one drug purchase position: nullable ids and names, packaging quantities with a derived
 * total and a mismatch warning, an OKPD catalog item, and a hand-written binary format. Write and
 * Read must stay in exact step, because the format has no field tags. Most nullable values are
 * sent as a presence flag followed by the value. Null strings are sent as empty, except the two
 * fields handled by IOUtils helpers. OutRead lets a list build new items straight from a stream.
 * Checker is the only member marked for data-contract serialization.
 */
using System.IO;
using System.ComponentModel;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Messages.Catalog;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class CommonDrugPurchasePosition : ISerializableListItem, ISerializable, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds only an explicitly assigned total. Null here means the property getter falls back
        /// to the computed product. Write stores this field rather than the property, so a computed
        /// total is never saved as if it were an override.
        /// </summary>
        private decimal? _packagingSummaryQuantity = null;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The auto-properties in this class do not call it.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public CommonDrugPurchasePosition()
        {
        }

        /// <summary>
        /// Fills the fields in the order Write emits them, so the stream must be positioned at the
        /// start of such a record.
        /// </summary>
        public CommonDrugPurchasePosition(Stream stream)
        {
            Read(stream);
        }

        public int? MnnId { get; set; }
        public string MnnName { get; set; }

        public int? MnnTradeNameId { get; set; }
        public string MnnDrugCode { get; set; }
        public string TradeName { get; set; }
        public string MedicamentalFormName { get; set; }
        public string DosageGrlsValue { get; set; }
        public string DosageUserName { get; set; }

        /// <summary>
        /// Упаковок в 1
        /// </summary>
        public decimal? PrimaryPackagingQuantity { get; set; }
        /// <summary>
        /// Первичных упаковок в потребительской
        /// </summary>
        public int? PackagingQuantity { get; set; }
        /// <summary>
        /// Предупреждение о том, что ФВ2 расходится с ФВ1
        /// </summary>
        public string PackagingSummaryQuantityOnlyCheckWarning
        {
            get
            {
                // Needs both Parameters flags on and a stored total that differs from the computed
                // one. Because the total getter falls back to the product, this happens only after
                // an explicit value is set. For example, 2 × 10 gives 20, and an override of 25
                // yields "(!) ". Two nulls compare equal, so they give no marker.
                return (Parameters.Is.UseCatalogMNNPackaging2Quantity &&
                        Parameters.Is.EditCatalogMNNPackaging1Quantity &&
                        this.PackagingSummaryQuantity_AutoSum != this.PackagingSummaryQuantity) ? "(!) " : null;
            }
        }
        /// <summary>
        /// Предупреждение о том, что ФВ2 расходится с ФВ1 + значение для колонки
        /// </summary>
        public string PackagingSummaryQuantityColumnWithCheckWarning
        {
            get
            {
                // Concatenating a null marker with a null total yields an empty string. Marker
                // "(!) " with a total of 25 gives "(!) 25.0000". The decimal separator follows the
                // current culture.
                return this.PackagingSummaryQuantityOnlyCheckWarning + this.PackagingSummaryQuantity?.ToString("0.0000");
            }
        }
        /// <summary>
        /// Авто-подсчёт поля "_packagingSummaryQuantity"
        /// </summary>
        public decimal? PackagingSummaryQuantity_AutoSum
        {
            get
            {
                // Returns null if either factor is missing; for example, 0.5 × 12 gives 6.0.
                return (this.PrimaryPackagingQuantity == null ||
                        this.PackagingQuantity == null) ? null :
                    (this.PrimaryPackagingQuantity * (decimal?)this.PackagingQuantity); 
            }
        }
        /// <summary>
        /// Общее количество первичных упаковок
        /// </summary>
        public decimal? PackagingSummaryQuantity
        {
            get
            {
                // An explicit value wins, and setting null restores the automatic product.
                return this._packagingSummaryQuantity ?? 
                    this.PackagingSummaryQuantity_AutoSum;
            }
            set
            {
                this._packagingSummaryQuantity = value;
            }
        }


        public int? EnumOkeuId { get; set; }
        public string EnumOkeuName { get; set; }

        public int? DosageEnumId { get; set; }
        public string DosageEnumName { get; set; }


        public CatalogItem Okpd { get; set; }

        public int? OkpdId
        {
            get
            {
                // Any negative id stands for "no id", so this returns null both then and when Okpd
                // is absent.
                return (this.Okpd?.Id < 0) ? null : this.Okpd?.Id;
            }
            set
            {
                // Assigning creates an empty CatalogItem when none exists. After assigning null,
                // Okpd is therefore non-null with Id -1, and Write will still emit it.
                if (this.Okpd == null) this.Okpd = new CatalogItem();
                this.Okpd.Id = value ?? -1;
            }
        }

        public string OkpdCode
        {
            get
            {
                return this.Okpd?.Code;
            }
        }
        public string OkpdName
        {
            get
            {
                return this.Okpd?.Name;
            }
        }

        /// <summary>
        /// Virtual, so derived types may override it.
        /// </summary>
        [DataMember(Name = "Checker")]
        public virtual bool Checker { get; set; }

        public int? MnnGroupId { get; set; }
        public string MnnGroupName { get; set; }


        public int? GroupElementId { get; set; }

        /// <summary>
        /// Масштабирующий множитель количества в заявке для препаратов или в номенклатурном списке
        /// Показывает, какое доолжно быть количество введено относительно типовой стоимости
        /// </summary>
        public decimal? QuantityMultiplier { get; set; }

        /// <summary>
        /// Обратный множитель.
        /// Показывает новую типовую стоимость, если вводится количество больше или меньше
        /// </summary>
        public decimal? DisplayQuantityMultiplier
        {
            get
            {
                const int ONE = 1;
                // A null, zero or negative multiplier gives null, which avoids division by zero.
                // For example, 0.25 gives 4. The int constant is promoted to decimal.
                if (!(this.QuantityMultiplier > 0)) return null;
                return (ONE / this.QuantityMultiplier);
            }
        }

        /// <summary>
        /// Код комбинации/тройки (для сложных препаратов)
        /// </summary>
        public string CombinationCode { get; set; }

        /// <summary>
        /// Является ли комбинацией
        /// </summary>
        public bool IsCombination { get; set; }

        #region ISerializable

        public void Write(Stream stream)
        {
            // The writer is not disposed, so the caller's stream is left open.
            BinaryWriter writer = new BinaryWriter(stream);
            // The flag comes first, and the value is written only when present; Read checks the
            // same flag before reading.
            writer.Write((this.MnnId != null));
            if (this.MnnId != null)
                writer.Write(this.MnnId.Value);
            // Null becomes an empty length-prefixed string, so after a round trip these fields
            // read back as "" rather than null.
            writer.Write((this.MnnName != null) ? this.MnnName : string.Empty);

            writer.Write((this.MnnTradeNameId != null));
            if (this.MnnTradeNameId != null)
                writer.Write(this.MnnTradeNameId.Value);
            writer.Write((this.TradeName != null) ? this.TradeName : string.Empty);
            writer.Write((this.MedicamentalFormName != null) ? this.MedicamentalFormName : string.Empty);
            writer.Write((this.DosageGrlsValue != null) ? this.DosageGrlsValue : string.Empty);

            // Uses the helper that Read pairs with ReadNullableString, so null survives the round
            // trip here.
            IOUtils.WriteNullable(writer, this.DosageUserName);

            writer.Write((this.PrimaryPackagingQuantity != null));
            if (this.PrimaryPackagingQuantity != null)
                writer.Write(this.PrimaryPackagingQuantity.Value);

            writer.Write((this.PackagingQuantity != null));
            if (this.PackagingQuantity != null)
                writer.Write(this.PackagingQuantity.Value);

            // Writing the backing field keeps whether an override existed, instead of freezing the
            // computed product.
            IOUtils.WriteNullable(writer, this._packagingSummaryQuantity);

            writer.Write((this.EnumOkeuId != null));
            if (this.EnumOkeuId != null)
                writer.Write(this.EnumOkeuId.Value);
            writer.Write((this.EnumOkeuName != null) ? this.EnumOkeuName : string.Empty);
            writer.Write((this.MnnDrugCode != null) ? this.MnnDrugCode : string.Empty);

            // The presence flag is followed by the item's own encoding, which Read rebuilds
            // through the CatalogItem(reader) constructor.
            writer.Write((this.Okpd != null));
            this.Okpd?.Write(writer);

            writer.Write((this.DosageEnumId != null));
            if (this.DosageEnumId != null)
                writer.Write(this.DosageEnumId.Value);
            writer.Write((this.DosageEnumName != null) ? this.DosageEnumName : string.Empty);

            // The group name is written only together with its id, so a name without an id is
            // lost.
            writer.Write((this.MnnGroupId != null));
            if (this.MnnGroupId != null)
            {
                writer.Write(this.MnnGroupId.Value);
                writer.Write(this.MnnGroupName ?? string.Empty);
            }

            writer.Write((this.GroupElementId != null));
            if (this.GroupElementId != null)
                writer.Write(this.GroupElementId.Value);

            writer.Write((this.QuantityMultiplier != null));
            if (this.QuantityMultiplier != null)
                writer.Write(this.QuantityMultiplier.Value);

            // Any new field must be added at the same position in both Write and Read, or every
            // later field is misread.
            writer.Write((this.CombinationCode ?? string.Empty));

            writer.Write(this.IsCombination);
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new CommonDrugPurchasePosition(stream);
        }

        /// <summary>
        /// A field whose flag is false is left untouched, so on a reused instance it keeps its old
        /// value.
        /// </summary>
        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);

            if (reader.ReadBoolean())
                this.MnnId = reader.ReadInt32();
            this.MnnName = reader.ReadString();

            if (reader.ReadBoolean())
                this.MnnTradeNameId = reader.ReadInt32();
            this.TradeName = reader.ReadString();
            this.MedicamentalFormName = reader.ReadString();
            this.DosageGrlsValue = reader.ReadString();

            this.DosageUserName = IOUtils.ReadNullableString(reader);

            if (reader.ReadBoolean())
                this.PrimaryPackagingQuantity = reader.ReadDecimal();
            if (reader.ReadBoolean())
                this.PackagingQuantity = reader.ReadInt32();

            // A null here lets the total fall back to the computed product again.
            this._packagingSummaryQuantity = IOUtils.ReadNullableDecimal(reader);

            if (reader.ReadBoolean())
                this.EnumOkeuId = reader.ReadInt32();
            this.EnumOkeuName = reader.ReadString();
            this.MnnDrugCode = reader.ReadString();

            // When the flag is false, Okpd is not cleared.
            if (reader.ReadBoolean())
                this.Okpd = new CatalogItem(reader);

            if (reader.ReadBoolean())
                this.DosageEnumId = reader.ReadInt32();
            this.DosageEnumName = reader.ReadString();

            if (reader.ReadBoolean())
            {
                this.MnnGroupId = reader.ReadInt32();
                this.MnnGroupName = reader.ReadString();
            }

            if (reader.ReadBoolean())
                this.GroupElementId = reader.ReadInt32();

            if (reader.ReadBoolean())
                this.QuantityMultiplier = reader.ReadDecimal();

            this.CombinationCode = reader.ReadString();

            // This is the last value in the record, and it has no presence flag.
            this.IsCombination = reader.ReadBoolean();
        }

        #endregion
    }
}
