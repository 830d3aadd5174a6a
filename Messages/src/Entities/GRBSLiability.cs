using System;
using System.Data;
using System.IO;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Бюджетное обязательство ГРБС, загружаемое из листа Excel: колонки 0–6 — наименование, код ГРБС,
    /// код функциональной классификации, целевая статья, вид расходов, КОСГУ, сумма; дата и год задаются при загрузке.
    /// В потоке: строки с флагами наличия, сумма, дата, год.
    /// </summary>
    public class GRBSLiability : ISerializable
    {
        public string Name { get; set; }
        public string GrbsCode { get; set; }
        public string FunctionalCode { get; set; }
        public string TargetCode { get; set; }
        public string ExpenseTypeCode { get; set; }
        public string KosguCode { get; set; }
        public decimal Sum { get; set; }
        public DateTime Date { get; set; }
        public int Year { get; set; }

        public GRBSLiability()
        {
        }

        /// <summary>
        /// Из строки листа (колонки 0–6 заполнены, сумма — число)
        /// </summary>
        public GRBSLiability(DataRow row)
        {
            Name = row[0].ToString();
            GrbsCode = row[1].ToString();
            FunctionalCode = row[2].ToString();
            TargetCode = row[3].ToString();
            ExpenseTypeCode = row[4].ToString();
            KosguCode = row[5].ToString();
            Sum = decimal.Parse(row[6].ToString());
        }

        public GRBSLiability(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Name = reader.ReadNullableString();
            GrbsCode = reader.ReadNullableString();
            FunctionalCode = reader.ReadNullableString();
            TargetCode = reader.ReadNullableString();
            ExpenseTypeCode = reader.ReadNullableString();
            KosguCode = reader.ReadNullableString();
            Sum = reader.ReadDecimal();
            Date = reader.ReadDateTime();
            Year = reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.WriteNullable(Name);
            writer.WriteNullable(GrbsCode);
            writer.WriteNullable(FunctionalCode);
            writer.WriteNullable(TargetCode);
            writer.WriteNullable(ExpenseTypeCode);
            writer.WriteNullable(KosguCode);
            writer.Write(Sum);
            writer.Write(Date);
            writer.Write(Year);
        }
    }
}
