using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Доступность данных по индикатору (элемент справочника; на него ссылается UniformLotCriteria.CriteriaCharacteristicAvail_Id).
    /// В потоке: Id, наименование с флагом наличия.
    /// </summary>
    public class CriteriaCharacteristicAvail : ISerializableListItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public CriteriaCharacteristicAvail()
        {
        }

        public CriteriaCharacteristicAvail(Stream stream)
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
            return new CriteriaCharacteristicAvail(stream);
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.WriteNullable(Name);
        }
    }
}
