/*
 * Pairs a quantity agreed by contract with the executed quantity, each with a unit code and name,
 * and serializes the six values in declaration order.
 */
using System;
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class CustomerReportQuantityItem : BaseDataClass
    {
        public string OKEIByContractCode { get; set; } = String.Empty;
        public string OKEIByContractName { get; set; } = String.Empty;
        public decimal? QuantityByContract { get; set; }
        public string OKEIExecutionCode { get; set; } = String.Empty;
        public string OKEIExecutionName { get; set; } = String.Empty;
        public decimal? QuantityExecution { get; set; }
        /// <summary>
        /// Reads the item at the stream's current position through the sealed Read(Stream).
        /// </summary>
        public CustomerReportQuantityItem(Stream stream)
        {
            this.Read(stream);
        }

        public CustomerReportQuantityItem()
        {
        }

        public override void Write(Stream stream)
        {
            this._writer = new BinaryWriter(stream);
            this.Write(this._writer);
        }

        public sealed override void Read(Stream stream)
        {
            this._reader = new BinaryReader(stream);
            this.Read(this._reader);
        }

        /// <summary>
        /// Each side is written as code, then name, then the quantity as a nullable decimal through
        /// the base-class helper, with the contract side first and the execution side second.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            writer.Write(this.OKEIByContractCode);
            writer.Write(this.OKEIByContractName);
            this.SetNullableToStream(this.QuantityByContract, writer);
            writer.Write(this.OKEIExecutionCode);
            writer.Write(this.OKEIExecutionName);
            this.SetNullableToStream(this.QuantityExecution, writer);
        }

        /// <summary>
        /// Mirrors Write; the nullable quantities must be read as decimal, the type they were
        /// written with, or the remaining bytes are misread.
        /// </summary>
        public override void Read(BinaryReader reader)
        {
            this.OKEIByContractCode = reader.ReadString();
            this.OKEIByContractName = reader.ReadString();
            this.QuantityByContract = this.GetNullableFromStream<decimal>(reader);
            this.OKEIExecutionCode = reader.ReadString();
            this.OKEIExecutionName = reader.ReadString();
            this.QuantityExecution = this.GetNullableFromStream<decimal>(reader);
        }
    }
}
