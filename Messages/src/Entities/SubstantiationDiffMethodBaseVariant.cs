/*
 * Describes one base variant for a substantiation method. Data-contract serialization maps it by
 * its DataMember names, and the binary stream holds the id, the method type as an int, then the
 * name. OutRead creates a new instance from a stream for list readers.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Minor Code Smell", "S101:Types should be named in PascalCase", Justification = "<Ожидание>")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S1939:Inheritance list should not be redundant", Justification = "<Ожидание>")]
    public class SubstantiationDiffMethodBaseVariant : ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        #region Properties
        [DataMember(Name = "Id")]
        public int Id { get; set; }

        [DataMember(Name = "MethodType")]
        public SubstantiationMethodType MethodType { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }
        #endregion Properties

        #region ISerializable
        public SubstantiationDiffMethodBaseVariant()
        {
        }

        public SubstantiationDiffMethodBaseVariant(Stream stream)
        {
            Read(stream);
        }
        public void Write(Stream stream)
        {
            // The writer is left undisposed so the caller's stream stays open.
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            // The enum travels as its int value and Read casts it straight back, so the numeric
            // values of SubstantiationMethodType must stay stable.
            writer.Write((int)MethodType);
            // A null name is written as empty and reads back as empty.
            writer.Write(Name ?? string.Empty);
        }
        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);

            Id = reader.ReadInt32();
            MethodType = (SubstantiationMethodType)reader.ReadInt32();
            Name = reader.ReadString();
        }
        #endregion ISerializable

        public ISerializableListItem OutRead(Stream stream)
        {
            return new SubstantiationDiffMethodBaseVariant(stream);
        }
    }
}
