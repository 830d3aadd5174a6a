/*
 * Describes a purchase object that data-contract serialization can map through its DataMember
 * names, and that can also be written to a compact binary stream. Write and Read use the same
 * fixed field order. OutRead builds a fresh instance from a stream for code that reads lists of
 * these items.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1720:Имена параметров не должны содержать тип", Justification = "<Ожидание>")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell", "S101:Types should be named in PascalCase", Justification = "<Ожидание>")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S1939:Inheritance list should not be redundant", Justification = "<Ожидание>")]
    public class PurchaseObject : ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        public PurchaseObject()
        {
        }

        public PurchaseObject(Stream stream)
        {
            Read(stream);
        }

        #region Properties
        [DataMember(Name = "Id")]
        public int Id { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "EisCode")]
        public string EisCode { get; set; }

        [DataMember(Name = "AisCode")]
        public string AisCode { get; set; }

        [DataMember(Name = "IsSpecialPurchase")]
        public bool IsSpecialPurchase { get; set; }

        [DataMember(Name = "DrugPurchase")]
        public bool DrugPurchase { get; set; }
        #endregion Properties

        #region ISerializable
        public void Write(Stream stream)
        {
            // The writer is left undisposed, because disposing a BinaryWriter built this way would
            // also close the caller's stream.
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            // Null strings are written as empty, so they read back as empty strings.
            writer.Write(Name ?? string.Empty);
            writer.Write(EisCode ?? string.Empty);
            writer.Write(AisCode ?? string.Empty);
            writer.Write(IsSpecialPurchase);
            writer.Write(DrugPurchase);
        }

        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            Name = reader.ReadString();
            EisCode = reader.ReadString();
            AisCode = reader.ReadString();
            IsSpecialPurchase = reader.ReadBoolean();
            DrugPurchase = reader.ReadBoolean();
        }
        #endregion ISerializable

        /// <summary>
        /// Ignores this instance's values and returns a new object read from the stream.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new PurchaseObject(stream);
        }
    }
}
