using System.IO;

namespace Velvotra.Common
{
    /// <summary>
    /// Строка финансирования размещения: позиция плана, код (КБК), год, сумма и тип бюджета.
    /// В потоке: PlanId с флагом наличия, код с флагом наличия, год с флагом наличия, сумма, тип бюджета.
    /// </summary>
    public class PlacingPlan : Velvotra.Serialization.ISerializable
    {
        public int? PlanId { get; set; }

        public string Code { get; set; }

        public int? Year { get; set; }

        public decimal Sum { get; set; }

        public int TypeBudget { get; set; }

        public PlacingPlan()
        {
        }

        public PlacingPlan(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            PlanId = reader.ReadNullableInt();
            Code = reader.ReadNullableString();
            Year = reader.ReadNullableInt();
            Sum = reader.ReadDecimal();
            TypeBudget = reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.WriteNullable(PlanId);
            writer.WriteNullable(Code);
            writer.WriteNullable(Year);
            writer.Write(Sum);
            writer.Write(TypeBudget);
        }
    }
}
