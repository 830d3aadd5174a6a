/*
 * Serializes a named, saved filter to a binary stream and back: Id, nullable name, then a presence
 * flag, followed by the FilterDictionary written to the same stream.
 */
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages
{
    /// <summary>
    /// Избранный фильтр по справочникам: под именем, которое задал пользователь, хранится набор
    /// условий FilterDictionary для объекта (списка).
    /// </summary>
    public class ElectFilterDictionary : Velvotra.Serialization.ISerializable
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public FilterDictionary Filter { get; set; }

        public ElectFilterDictionary()
        {
        }

        public ElectFilterDictionary(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            Name = reader.ReadNullableString();
            // The flag written by Write decides whether a FilterDictionary follows; when it is
            // false, nothing more is read and Filter stays null.
            Filter = reader.ReadBoolean() ? new FilterDictionary(stream) : null;
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.WriteNullable(Name);
            writer.Write(Filter != null);
            Filter?.Write(stream);
        }
    }
}
