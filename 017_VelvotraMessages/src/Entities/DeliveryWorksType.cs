using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Вид поставки (работ) (элемент справочника).
    /// В потоке: Id, наименование с флагом наличия.
    /// </summary>
    public class DeliveryWorksType : ISerializableListItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public DeliveryWorksType()
        {
        }

        public DeliveryWorksType(Stream stream)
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
            return new DeliveryWorksType(stream);
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.WriteNullable(Name);
        }
    }
}
