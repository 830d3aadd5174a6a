/*
 * Holds one prohibition directory entry and moves it through a binary stream: the stream
 * constructor reads Id, Code, Name and Visible in the order Write emits them, so the two must
 * change together.
 */
using System.IO;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Запрет (ограничение) допуска (элемент справочника): код, наименование, признак видимости.
    /// В потоке: Id, код, наименование с флагом наличия, видимость.
    /// </summary>
    public class Prohibition : ISerializable
    {
        public int Id { get; set; }

        public int Code { get; set; }

        public string Name { get; set; }

        public bool Visible { get; set; }

        public Prohibition()
        {
        }

        public Prohibition(Stream stream)
        {
            // The reader is never disposed, so the caller's stream stays open for whatever
            // follows.
            BinaryReader reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            Code = reader.ReadInt32();
            // Name uses paired nullable string helpers, which decide how absence is encoded.
            Name = reader.ReadNullableString();
            Visible = reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.Write(Code);
            writer.WriteNullable(Name);
            writer.Write(Visible);
        }
    }
}
