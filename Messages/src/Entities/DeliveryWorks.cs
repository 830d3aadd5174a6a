/*
 * Serializes a delivery or works type on its own, without BaseDataClass and so without a row
 * state. The stream constructor delegates to Read, and OutRead creates a new instance from the
 * stream's current position when a list is read.
 */
using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Вид поставки/работ (элемент справочника в версии со структурой): код, наименование, признак актуальности.
    /// В потоке: DeliveryWorks_Id, наименование с флагом наличия, Actual.
    /// </summary>
    public class DeliveryWorks : ISerializableListItem
    {
        public int DeliveryWorks_Id { get; set; }

        public string Name { get; set; }

        public bool Actual { get; set; }

        public DeliveryWorks()
        {
        }

        public DeliveryWorks(Stream stream)
        {
            Read(stream);
        }

        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            DeliveryWorks_Id = reader.ReadInt32();
            Name = reader.ReadNullableString();
            Actual = reader.ReadBoolean();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new DeliveryWorks(stream);
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            // Fields must stay in the order Read expects, as nothing in the stream names them.
            writer.Write(DeliveryWorks_Id);
            writer.WriteNullable(Name);
            writer.Write(Actual);
        }
    }
}
