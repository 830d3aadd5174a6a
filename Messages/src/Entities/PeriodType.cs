using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Периодичность закупки (элемент справочника): значение, наименование, признак значения по умолчанию
    /// и признак "требует текстового пояснения".
    /// В потоке: значение, наименование с флагом наличия, два признака.
    /// </summary>
    public class PeriodType : ISerializableListItem
    {
        public int Value { get; set; }

        public string Name { get; set; }

        public bool Default { get; set; }

        public bool ToComment { get; set; }

        public PeriodType()
        {
        }

        public PeriodType(Stream stream)
        {
            Read(stream);
        }

        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Value = reader.ReadInt32();
            Name = reader.ReadNullableString();
            Default = reader.ReadBoolean();
            ToComment = reader.ReadBoolean();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new PeriodType(stream);
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Value);
            writer.WriteNullable(Name);
            writer.Write(Default);
            writer.Write(ToComment);
        }
    }
}
