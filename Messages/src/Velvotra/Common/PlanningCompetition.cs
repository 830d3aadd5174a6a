/*
 * PlanningCompetition carries one planned competition both as a data contract and as a
 * hand-written binary record. The Stream constructor must read fields in exactly the order Write
 * emits them. Optional values go behind a boolean presence flag, and TradeDate is stored as ticks,
 * with 0 meaning no date.
 */
using Velvotra.Serialization;
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Common
{
    [DataContract]
    public class PlanningCompetition : Velvotra.Serialization.ISerializable
    {
        public PlanningCompetition() { }
        [DataMember (Name = "ID")]
        public int ID { get; set; }
        [DataMember (Name="CustomerId")]
        public int CustomerId { get; set; }
        [DataMember (Name = "CustomerName")]
        public string CustomerName { get; set; }
        [DataMember (Name = "CodeGRBS")]
        public string CodeGRBS { get; set; }
        [DataMember (Name = "RecipientId")]
        public int? RecipientId { get; set; }
        [DataMember (Name = "RecipientName")]
        public string RecipientName { get; set; }
        [DataMember (Name = "Year")]
        public int? Year { get; set; }
        /// <summary>
        /// With no DataMember attribute, the data contract serializer leaves TradeDate out, but the
        /// binary format still carries it.
        /// </summary>
        public DateTime? TradeDate { get; set; }
        [DataMember (Name = "Name")]
        public string Name { get; set; }
        [DataMember (Name = "CompetitionType")]
        public int CompetitionType { get; set; }
        [DataMember (Name = "CompetitionTypeName")]
        public string CompetitionTypeName { get; set; }
        [DataMember (Name = "Sum")]
        public decimal Sum { get; set; }
        [DataMember(Name = "PlanPosNumber")]
        public string PlanPosNumber { get; set; }
        /// <summary>
        /// The read order mirrors Write field by field, so a field added to one method must be
        /// added at the same position in the other. The reader is not disposed, so the stream stays
        /// open for the caller.
        /// </summary>
        public PlanningCompetition(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            ID = reader.ReadInt32();
            CustomerId = reader.ReadInt32();
            CustomerName = reader.ReadString();
            CodeGRBS = reader.ReadString();
            // A false flag skips the value and leaves RecipientId null.
            if (reader.ReadBoolean())
            {
                RecipientId = reader.ReadInt32();
            }
            if (reader.ReadBoolean())
            {
                RecipientName = reader.ReadString();
            }
            if (reader.ReadBoolean())
            {
                Year = reader.ReadInt32();
            }
            // Write emits Name only when it is non-empty, so an empty Name comes back as null.
            if (reader.ReadBoolean())
            {
                Name = reader.ReadString();
            }
            CompetitionType = reader.ReadInt32();
            CompetitionTypeName = reader.ReadString();
            Sum = reader.ReadDecimal();

            // Zero ticks stand for no date. A TradeDate of DateTime.MinValue is also written as 0,
            // so it reads back as null.
            long val = reader.ReadInt64();
            if (val == 0)
                TradeDate = null;
            else
                TradeDate = new DateTime(val);

            PlanPosNumber = reader.ReadString();
        }
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(ID);
            writer.Write(CustomerId);
            // BinaryWriter.Write(string) throws on null, so CustomerName, CodeGRBS and
            // CompetitionTypeName must be set before calling Write.
            writer.Write(CustomerName);
            writer.Write(CodeGRBS);

            writer.Write(RecipientId.HasValue);
            if (RecipientId.HasValue)
            {
                writer.Write(RecipientId.Value);
            }

            // An empty RecipientName is treated as absent: for example, "" writes false and reads
            // back as null.
            writer.Write(!String.IsNullOrEmpty(RecipientName));
            if (!String.IsNullOrEmpty(RecipientName))
            {
                writer.Write(RecipientName);
            }

            writer.Write(Year.HasValue);
            if (Year.HasValue)
            {
                writer.Write(Year.Value);
            }

            writer.Write(!String.IsNullOrEmpty(Name));
            if (!String.IsNullOrEmpty(Name))
            {
                writer.Write(Name);
            }

            writer.Write(CompetitionType);
            writer.Write(CompetitionTypeName);
            writer.Write(Sum);
            writer.Write(TradeDate.HasValue ? TradeDate.Value.Ticks : 0);
            // A null PlanPosNumber is written as an empty string and reads back as "".
            writer.Write(PlanPosNumber??string.Empty);
        }
    }
}
