using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Атрибут документа (реквизит шаблона): Id, наименование, тип и имя поля.
    /// В потоке: Id, наименование и имя поля с флагами наличия, тип.
    /// </summary>
    public class DocumentAttrib : Velvotra.Serialization.ISerializable
    {
        public int DocumentAttribId { get; set; }

        public string Name { get; set; }

        public int Type { get; set; }

        public string FieldName { get; set; }

        public DocumentAttrib()
        {
        }

        public DocumentAttrib(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            DocumentAttribId = reader.ReadInt32();
            Name = reader.ReadNullableString();
            FieldName = reader.ReadNullableString();
            Type = reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(DocumentAttribId);
            writer.WriteNullable(Name);
            writer.WriteNullable(FieldName);
            writer.Write(Type);
        }
    }
}
