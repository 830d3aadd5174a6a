/*
 * Pairs per-lot amounts and a guarantee type with one nested Guarantee, and serializes them to a
 * binary stream. Seven fixed-width fields are written with no presence flags, followed immediately
 * by the Guarantee's own flagged record. The stream constructor must read them in the same order
 * and then pass the same stream to Guarantee. The DataRow constructor fills only the lot fields
 * and leaves Guarantee null.
 */
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Common {
    [DataContract]
    public class LotGuarantee : Velvotra.Serialization.ISerializable
    {
        #region Свойства
        [DataMember(Name = "ItemId")]
        public int ItemId { get; set; }
        
        [DataMember(Name = "LotNumber")]
        public int LotNumber { get; set; }
        
        [DataMember(Name = "LotSum")]
        public decimal LotSum { get; set; }
        
        [DataMember(Name = "LotPosSum")]
        public decimal LotPosSum { get; set; }
        
        [DataMember(Name = "QualifiersSumm")]
        public decimal QualifiersSumm { get; set; }
        
        [DataMember(Name = "CustomerId")]
        public int CustomerId { get; set; }
        
        [DataMember(Name = "GuaranteeType")]
        public GuaranteeTypes GuaranteeType { get; set; }
        
        [DataMember(Name = "Guarantee")]
        public Guarantee Guarantee { get; set; }
        #endregion

        #region Конструкторы
        public LotGuarantee() { }

        /// <summary>
        /// Every column is cast directly, so a DBNull or differently typed value throws
        /// InvalidCastException. The guarantee type comes from the caller, not from the row.
        /// </summary>
        public LotGuarantee(DataRow lotGuaranteeRow, GuaranteeTypes guaranteeType)
        {
            this.ItemId = (int)lotGuaranteeRow["Lot_Id"];
            this.CustomerId = (int)lotGuaranteeRow["Cust_Id"];
            this.LotNumber = (int)lotGuaranteeRow["Lot_Numer"];
            this.LotSum = (decimal)lotGuaranteeRow["Lot_Sum"];
            this.LotPosSum = (decimal)lotGuaranteeRow["Lot_Pos_Sum"];
            this.QualifiersSumm = (decimal)lotGuaranteeRow["QualifiersSumm"];
            this.GuaranteeType = guaranteeType;
        }

        /// <summary>
        /// The stream order is ItemId, CustomerId, LotNumber, which differs from the property
        /// declaration order but matches Write.
        /// </summary>
        public LotGuarantee(Stream stream)
        {
            var _reader = new BinaryReader(stream);
            this.ItemId = _reader.ReadInt32();
            this.CustomerId = _reader.ReadInt32();
            this.LotNumber = _reader.ReadInt32();
            this.LotSum = _reader.ReadDecimal();
            this.LotPosSum = _reader.ReadDecimal();
            this.QualifiersSumm = _reader.ReadDecimal();
            this.GuaranteeType = (GuaranteeTypes)_reader.ReadInt32();
            // Continues on the same stream, so the nested record starts right after GuaranteeType.
            // This GuaranteeType and the nested one are stored separately.
            this.Guarantee = new Guarantee(stream);
        }
        #endregion

        #region Методы
        public void Write(Stream stream)
        {
            var _writer = new BinaryWriter(stream);
            _writer.Write(this.ItemId);
            _writer.Write(this.CustomerId);
            _writer.Write(this.LotNumber);
            _writer.Write(this.LotSum);
            _writer.Write(this.LotPosSum);
            _writer.Write(this.QualifiersSumm);
            _writer.Write((int)this.GuaranteeType);
            // Guarantee must be set before writing, because its Write is called with no null
            // check.
            this.Guarantee.Write(stream);
        }
        #endregion
    }
}
