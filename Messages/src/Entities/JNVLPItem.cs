/*
 * Carries one record of the essential-drugs price list through a binary stream. The stream
 * constructor reads the fields in exactly the order Write emits them, so a new field must go at
 * the same position in both methods.
 */
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Запись справочника ЖНВЛП (предельные цены). Поля — как в SubstantiationJnvlpItem, в том же порядке в потоке.
    /// </summary>
    public class JNVLPItem : Velvotra.Serialization.ISerializable
    {
        public int Id { get; set; }
        public string MNN { get; set; }
        public string Name { get; set; }
        public string Dosage { get; set; }
        public string Producer { get; set; }
        public decimal? Quantity { get; set; }
        public decimal? MaxPrice { get; set; }
        public string ReestrNumber { get; set; }
        /// <summary>
        /// The registration date is kept as text, so it is read and written as a nullable string
        /// and never parsed as a date.
        /// </summary>
        public string DateReg { get; set; }
        public decimal? ProducerPrice { get; set; }
        public decimal? WholesalePrice { get; set; }
        public decimal? RetailPrice { get; set; }

        public JNVLPItem()
        {
        }

        public JNVLPItem(Stream stream)
        {
            // The reader is not disposed here, which leaves the caller's stream open for the data
            // that follows this record.
            BinaryReader reader = new BinaryReader(stream);
            // Id is the only field read as a plain int; every other field goes through a nullable
            // reader, so a null price or name survives the round trip.
            Id = reader.ReadInt32();
            MNN = reader.ReadNullableString();
            Name = reader.ReadNullableString();
            Dosage = reader.ReadNullableString();
            Producer = reader.ReadNullableString();
            Quantity = reader.ReadNullableDecimal();
            MaxPrice = reader.ReadNullableDecimal();
            ReestrNumber = reader.ReadNullableString();
            DateReg = reader.ReadNullableString();
            ProducerPrice = reader.ReadNullableDecimal();
            WholesalePrice = reader.ReadNullableDecimal();
            RetailPrice = reader.ReadNullableDecimal();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // The write order must match the constructor's read order field for field, or every
            // later field is read from the wrong bytes.
            writer.Write(Id);
            writer.WriteNullable(MNN);
            writer.WriteNullable(Name);
            writer.WriteNullable(Dosage);
            writer.WriteNullable(Producer);
            writer.WriteNullable(Quantity);
            writer.WriteNullable(MaxPrice);
            writer.WriteNullable(ReestrNumber);
            writer.WriteNullable(DateReg);
            writer.WriteNullable(ProducerPrice);
            writer.WriteNullable(WholesalePrice);
            writer.WriteNullable(RetailPrice);
        }
    }
}
