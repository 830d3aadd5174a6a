/*
 * Holds one system document type, an id and a name, together with an edit state. It moves between
 * a database row, a binary stream and DataContract serialization. Write and Read use the same
 * field order, State then Id then Name, so an instance written by one is restored by the other.
 */
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.CandidateDocuments
{
    [DataContract]
    public class DocumentSystemType : ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        [DataMember(Name = "Id")]
        public int Id { get; private set; }

        [DataMember(Name = "Name")]
        public string Name { get; private set; }

        public DocumentSystemType()
        {
            State = UnitState.Added;
        }

        /// <summary>
        /// A row read from the database counts as Unchanged; GetOrdinal throws if either column is
        /// missing from the result set.
        /// </summary>
        public DocumentSystemType(DbDataReader reader)
        {
            State = UnitState.Unchanged;
            Id = reader.GetInt32(reader.GetOrdinal("CandidateDocSystemTypes_Id"));
            Name = reader.GetString(reader.GetOrdinal("DocName"));
        }

        public DocumentSystemType(int id, string name)
        {
            State = UnitState.Added;
            Id = id;
            Name = name;
        }

        public DocumentSystemType(Stream stream)
        {
            Read(stream);
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Name must not be null here, because BinaryWriter rejects a null string.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write((int)State);
            writer.Write(Id);
            writer.Write(Name);
        }

        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            State = (UnitState)reader.ReadInt32();
            Id = reader.ReadInt32();
            Name = reader.ReadString();
        }

        /// <summary>
        /// Returns a new instance read from the stream and leaves this one untouched.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new DocumentSystemType(stream);
        }
    }
}
