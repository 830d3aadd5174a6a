using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Значение обеспечения по умолчанию: вид обеспечения (1 — контракта, 2 — заявки, 3 — аванс), процент,
    /// для вида закупки (-1 — для любого), преимущества (0 — без преимущества) и диапазона суммы (MimSum; MaxSum].
    /// В потоке: вид закупки, преимущество, вид обеспечения, процент, границы суммы.
    /// </summary>
    public class GuaranteeDefaultValue : ISerializable
    {
        public int CompetitionType { get; set; }

        public int PreferenceId { get; set; }

        public int GuaranteeType { get; set; }

        public decimal Percent { get; set; }

        public decimal MimSum { get; set; }

        public decimal MaxSum { get; set; }

        public GuaranteeDefaultValue()
        {
        }

        public GuaranteeDefaultValue(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            CompetitionType = reader.ReadInt32();
            PreferenceId = reader.ReadInt32();
            GuaranteeType = reader.ReadInt32();
            Percent = reader.ReadDecimal();
            MimSum = reader.ReadDecimal();
            MaxSum = reader.ReadDecimal();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(CompetitionType);
            writer.Write(PreferenceId);
            writer.Write(GuaranteeType);
            writer.Write(Percent);
            writer.Write(MimSum);
            writer.Write(MaxSum);
        }
    }
}
