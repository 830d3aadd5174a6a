using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Статус выгрузки в ООС (элемент справочника): код статуса, его наименование и общее наименование.
    /// В потоке: Status, Name и CommonName с флагами наличия.
    /// </summary>
    public class OosIntegrationInterfaceStatus : ISerializableListItem
    {
        public int Status { get; set; }

        public string Name { get; set; }

        public string CommonName { get; set; }

        public OosIntegrationInterfaceStatus()
        {
        }

        public OosIntegrationInterfaceStatus(Stream stream)
        {
            Read(stream);
        }

        public void Read(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Status = reader.ReadInt32();
            Name = reader.ReadNullableString();
            CommonName = reader.ReadNullableString();
        }

        public ISerializableListItem OutRead(Stream stream)
        {
            return new OosIntegrationInterfaceStatus(stream);
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Status);
            writer.WriteNullable(Name);
            writer.WriteNullable(CommonName);
        }
    }
}
