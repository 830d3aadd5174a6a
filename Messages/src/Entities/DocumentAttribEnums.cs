/*
 * Carries one selectable value of a document attribute and serializes the attribute Id, field
 * name, value and enabled flag in that order both ways.
 */
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Значение перечисления атрибута документа (выбор в шапке заявки): атрибут, его имя поля,
    /// значение и доступность выбора.
    /// </summary>
    public class DocumentAttribEnums : Velvotra.Serialization.ISerializable
    {
        public int Document_Attrib_Id { get; set; }

        public string Document_Attrib_FieldName { get; set; }

        public string DocumentAttribEnums_Value { get; set; }

        /// <summary>Значение можно выбрать или снять</summary>
        public bool IsEnabled { get; set; } = true;

        public DocumentAttribEnums()
        {
        }

        public DocumentAttribEnums(Stream stream)
        {
            // Each instance wraps the shared stream in its own reader without disposing it, so
            // several values can be read one after another from the same stream.
            BinaryReader reader = new BinaryReader(stream);
            Document_Attrib_Id = reader.ReadInt32();
            Document_Attrib_FieldName = reader.ReadNullableString();
            DocumentAttribEnums_Value = reader.ReadNullableString();
            // The enabled flag is part of the stream, so the default of true applies only to
            // instances built with the parameterless constructor.
            IsEnabled = reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Document_Attrib_Id);
            writer.WriteNullable(Document_Attrib_FieldName);
            writer.WriteNullable(DocumentAttribEnums_Value);
            writer.Write(IsEnabled);
        }
    }
}
