/*
 * Holds one catalog entry with its code, name, characteristics text and an optional node id, code
 * and name, and reads or writes it in a fixed binary layout. Reading and writing each have a
 * stream entry point, which wraps the stream in a new BinaryReader or BinaryWriter. They also have
 * a reader or writer entry point that does the actual work, so callers that already hold one can
 * reuse it.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class TRUCatalogItem : ISerializable
    {
        [DataMember(Name = "Id")]
        public int Id
        {
            get;
            set;
        }

        [DataMember(Name = "TRUCode")]
        public string TRUCode
        {
            get;
            set;
        }

        [DataMember(Name = "TRUName")]
        public string TRUName
        {
            get;
            set;
        }

        [DataMember(Name = "Characteristics")]
        public string Characteristics
        {
            get;
            set;
        }

        [DataMember(Name = "NodeId")]
        public int? NodeId
        {
            get;
            set;
        }

        [DataMember(Name = "NodeCode")]
        public string NodeCode
        {
            get;
            set;
        }

        [DataMember(Name = "NodeName")]
        public string NodeName
        {
            get;
            set;
        }

        public TRUCatalogItem()
        {
        }

        public TRUCatalogItem(Stream stream) : this(new BinaryReader(stream))
        {

        }

        public TRUCatalogItem(BinaryReader reader)
        {
            Id = reader.ReadInt32();
            TRUCode = reader.ReadString();
            TRUName = reader.ReadString();
            Characteristics = reader.ReadString();
            // NodeId is stored as a presence flag, followed by an Int32 only when present. A value
            // of 7 becomes true then 7, while null becomes just false. When the flag is false the
            // property stays null.
            var nodeIdFlag = reader.ReadBoolean();
            if (nodeIdFlag)
            {
                NodeId = reader.ReadInt32();
            }
            NodeCode = reader.ReadString();
            NodeName = reader.ReadString();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            Write(writer);
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(Id);
            // Null strings are written as empty strings, so they return as "" rather than null.
            writer.Write(TRUCode ?? string.Empty);
            writer.Write(TRUName ?? string.Empty);
            writer.Write(Characteristics ?? string.Empty);
            writer.Write(NodeId.HasValue);
            if (NodeId.HasValue)
            {
                writer.Write(NodeId.Value);
            }
            writer.Write(NodeCode ?? string.Empty);
            writer.Write(NodeName ?? string.Empty);
        }
    }
}
