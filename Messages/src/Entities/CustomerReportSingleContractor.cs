/*
 * Carries the single-contractor section of a customer report: id, customer, purchase and contract
 * numbers, lot number, and a reason code and name. Write and Read handle the eight values in one
 * shared order, with the two nullable ints going through the base-class helpers.
 */
using System;
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class CustomerReportSingleContractor : BaseDataClass
    {
        public int Id { get; set; }

        public int? CustomerId { get; set; }

        public string CustomerName { get; set; } = String.Empty;

        public string PurchaseNumber { get; set; } = String.Empty;

        public string ContractRegNumber { get; set; } = String.Empty;

        public int? LotNumber { get; set; }

        public string ReasonCode { get; set; } = String.Empty;

        public string ReasonName { get; set; } = String.Empty;

        public CustomerReportSingleContractor(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// Lets CustomerReport.Read build this section from its own reader after a true presence
        /// marker, continuing at the reader's current position.
        /// </summary>
        public CustomerReportSingleContractor(BinaryReader reader)
        {
            Read(reader);
        }

        public CustomerReportSingleContractor()
        {
        }

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        /// <summary>
        /// Order: Id, nullable CustomerId, three strings, nullable LotNumber, then ReasonCode and
        /// ReasonName; Read below must keep the same order.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            writer.Write(Id);
            this.SetNullableToStream(CustomerId, writer);
            writer.Write(CustomerName);
            writer.Write(PurchaseNumber);
            writer.Write(ContractRegNumber);
            this.SetNullableToStream(LotNumber, writer);
            writer.Write(ReasonCode);
            writer.Write(ReasonName);
        }

        /// <summary>
        /// Nullable ints are read with int as the type argument, matching Write.
        /// </summary>
        public sealed override void Read(BinaryReader reader)
        {
            Id = reader.ReadInt32();
            CustomerId = this.GetNullableFromStream<int>(reader);
            CustomerName = reader.ReadString();
            PurchaseNumber = reader.ReadString();
            ContractRegNumber = reader.ReadString();
            LotNumber = this.GetNullableFromStream<int>(reader);
            ReasonCode = reader.ReadString();
            ReasonName = reader.ReadString();
        }
    }
}
