using System.IO;
using Velvotra.Common;

namespace Velvotra.Messages
{
    /// <summary>
    /// Способ определения поставщика (справочник): Id, код, наименование, вид закупки
    /// (CompetitionType) и признаки. В потоке — в порядке объявления, строки с флагом наличия.
    /// </summary>
    public class PlacingWay : Velvotra.Serialization.ISerializable
    {
        public long Id { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }

        /// <summary>Вид закупки, к которому относится способ</summary>
        public int CompetitionType { get; set; }

        public bool Actual { get; set; }

        /// <summary>Способ для строительных работ (ведётся КОКС)</summary>
        public bool ConstructionWorks { get; set; }

        /// <summary>Способ для энергосервисного контракта (окно строки плана: обеспечение не пересчитывается)</summary>
        public bool EnergyService { get; set; }

        public PlacingWay()
        {
        }

        public PlacingWay(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Id = reader.ReadInt64();
            Code = reader.ReadNullableString();
            Name = reader.ReadNullableString();
            CompetitionType = reader.ReadInt32();
            Actual = reader.ReadBoolean();
            ConstructionWorks = reader.ReadBoolean();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.WriteNullable(Code);
            writer.WriteNullable(Name);
            writer.Write(CompetitionType);
            writer.Write(Actual);
            writer.Write(ConstructionWorks);
        }
    }
}
