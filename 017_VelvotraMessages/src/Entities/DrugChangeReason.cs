using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Причина изменения сведений о лекарственном препарате (элемент справочника).
    /// В потоке: Id, наименование с флагом наличия.
    /// </summary>
    public class DrugChangeReason : ISerializableListItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public DrugChangeReason()
        {
        }

        public DrugChangeReason(Stream stream)
        {
            Read(stream);
        }

        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            Name = reader.ReadNullableString();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new DrugChangeReason(stream);
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.WriteNullable(Name);
        }
    }
}
