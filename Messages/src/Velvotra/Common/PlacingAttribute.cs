using System.IO;
using Velvotra.Messages.Entities;

namespace Velvotra.Common
{
    /// <summary>
    /// Значение атрибута размещения (заявки, лота, закупки): атрибут и его текстовое значение.
    /// В потоке: флаг наличия атрибута, атрибут, затем значение с флагом наличия.
    /// </summary>
    public class PlacingAttribute : Velvotra.Serialization.ISerializable
    {
        public DocumentAttrib Attribute { get; set; }

        public string TextValue { get; set; }

        public PlacingAttribute()
        {
        }

        public PlacingAttribute(PlacingAttributeInfo info)
        {
            Attribute = info;
        }

        /// <summary>
        /// Атрибут, заданный своим именем (интеграция с 1С): имя хранится в поле атрибута.
        /// </summary>
        public string CustomName
        {
            get { return Attribute?.FieldName; }
            set { Attribute.FieldName = value; }
        }

        public PlacingAttribute(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Attribute = reader.ReadBoolean() ? new DocumentAttrib(stream) : null;
            TextValue = reader.ReadNullableString();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Attribute != null);
            Attribute?.Write(stream);
            writer.WriteNullable(TextValue);
        }
    }
}
