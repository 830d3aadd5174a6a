/*
 * Describes one dogovor status by name, description and visibility, with setters closed to other
 * classes. It is filled either from the current row of a database reader or from a binary stream.
 * Write emits Name, Description and Visible in the order the stream constructor reads them.
 */
namespace Velvotra.Messages.Entities
{
    using Serialization;
    using System.Data.Common;
    using System.IO;
    using System.Runtime.Serialization;
    using ISerializable = Velvotra.Serialization.ISerializable;

    [DataContract]
    public class DogovorStatus : ISerializable
    {
        public DogovorStatus(DbDataReader reader)
        {
            // Columns are found by name, so the query may return them in any order, but it must
            // include all three.
            Name = reader.GetString(reader.GetOrdinal("Name"));
            Description = reader.GetString(reader.GetOrdinal("Description"));
            Visible = reader.GetBoolean(reader.GetOrdinal("Visible"));
        }

        public DogovorStatus(Stream stream)
        {
            var reader = new BinaryReader(stream);

            Name = reader.ReadString();
            Description = reader.ReadString();
            Visible = reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(Name);
            writer.Write(Description);
            writer.Write(Visible);
        }

        [DataMember(Name = "Name")]
        public string Name
        {
            get; private set;
        }

        [DataMember(Name = "Description")]
        public string Description
        {
            get; private set;
        }

        [DataMember(Name = "Visible")]
        public bool Visible
        {
            get; private set;
        }
    }
}
