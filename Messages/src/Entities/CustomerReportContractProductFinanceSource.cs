/*
 * Converts a record of an integer Id and the strings Code and Name to and from binary, with the
 * Stream overloads wrapping the stream in a BinaryWriter or BinaryReader and passing it to the
 * field-by-field overloads.
 */
using System.IO;

namespace Velvotra.Messages.Entities
{
    public class CustomerReportContractProductFinanceSource : BaseDataClass
    {
        public int Id { get; set; }
        public string Code { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// The stream must already be at the start of a record, since reading begins as soon as the
        /// object is built.
        /// </summary>
        public CustomerReportContractProductFinanceSource(Stream stream)
        {
            Read(stream);
        }

        public CustomerReportContractProductFinanceSource()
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
        /// The order Id, Code, Name must match Read.
        /// </summary>
        public override void Write(BinaryWriter writer)
        {
            writer.Write(Id);
            writer.Write(Code);
            writer.Write(Name);
        }

        public override void Read(BinaryReader reader)
        {
            Id = reader.ReadInt32();
            Code = reader.ReadString();
            Name = reader.ReadString();
        }
    }
}
