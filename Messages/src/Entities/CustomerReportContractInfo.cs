/*
 * Holds one contract reference of a report and serializes it as an int id followed by five
 * strings, with Read mirroring Write's order.
 */
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class CustomerReportContractInfo : BaseDataClass
    {
        public int CustomerReportContractInfoId { get; set; }

        public string ContractRegNum { get; set; } = string.Empty;

        public string ContractType { get; set; } = string.Empty;

        public string ContractTypeFullName { get; set; } = string.Empty;

        public string Number { get; set; } = string.Empty;

        public string PurchaseCode { get; set; } = string.Empty;
       
        public CustomerReportContractInfo(Stream stream)
        {
            Read(stream);
        }

        public CustomerReportContractInfo()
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
        /// Layout: a four-byte int, then ContractRegNum, ContractType, ContractTypeFullName, Number
        /// and PurchaseCode as length-prefixed strings; none of the strings may be null.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            writer.Write(CustomerReportContractInfoId);
            writer.Write(ContractRegNum);
            writer.Write(ContractType);
            writer.Write(ContractTypeFullName);
            writer.Write(Number);
            writer.Write(PurchaseCode);
        }

        /// <summary>
        /// ReadInt32 must come first because the id was written first as four bytes. The five
        /// strings then follow in Write's order, and any reordering would pair text with the wrong
        /// property.
        /// </summary>
        public override void Read(BinaryReader reader)
        {
            CustomerReportContractInfoId = reader.ReadInt32();
            ContractRegNum = reader.ReadString();
            ContractType = reader.ReadString();
            ContractTypeFullName = reader.ReadString();
            Number = reader.ReadString();
            PurchaseCode = reader.ReadString();
        }
    }
}
