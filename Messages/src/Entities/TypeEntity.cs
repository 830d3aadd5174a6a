using System;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Binary form: id, name, Russian name. Both strings must be non-null when writing.
    /// </summary>
    public class TypeEntity : ISerializableListItem
    {

        public int EntityTypeId { get; set; }

        public string EntityTypeName { get; set; }

        public string EntityTypeRusName { get; set; }

        public TypeEntity()
        {
            EntityTypeName = String.Empty;
            EntityTypeRusName = String.Empty;
        }

        public TypeEntity(Stream stream)
        {
            Read(stream);
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new TypeEntity(stream);
        }

        public void Read(Stream stream)
        {
            var reader = new BinaryReader(stream);
            EntityTypeId = reader.ReadInt32();
            EntityTypeName = reader.ReadString();
            EntityTypeRusName = reader.ReadString();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(EntityTypeId);
            writer.Write(EntityTypeName);
            writer.Write(EntityTypeRusName);
        }


    }
}
