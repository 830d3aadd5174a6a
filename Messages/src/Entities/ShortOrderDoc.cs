/*
 * Serialises an order document that can be carried into procurement documentation. It writes the
 * Id, then the name and file name through the nullable string helpers, then the upload time, and
 * the stream constructor reads them back in the same order.
 */
using System;
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Документ заявки, который можно перенести в документацию закупки: Id, наименование, файл и
    /// время загрузки.
    /// </summary>
    public class ShortOrderDoc : Velvotra.Serialization.ISerializable
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string FileName { get; set; }

        public DateTime TimeStamp { get; set; }

        public ShortOrderDoc()
        {
        }

        public ShortOrderDoc(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            Name = reader.ReadNullableString();
            FileName = reader.ReadNullableString();
            // TimeStamp is a non-nullable DateTime, so it uses the plain DateTime read and write
            // rather than the nullable pair used for the names.
            TimeStamp = reader.ReadDateTime();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.WriteNullable(Name);
            writer.WriteNullable(FileName);
            writer.Write(TimeStamp);
        }
    }
}
