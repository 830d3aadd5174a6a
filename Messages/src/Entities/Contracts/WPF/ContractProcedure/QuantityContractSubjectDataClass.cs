/*
 * Holds a quantity for a contract subject with two optional identifiers, and serializes it as a
 * data contract and as a binary record that follows the base part. Write and Read go through the
 * fields in the same order, so they must change together.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
    [DataContract]
    public class QuantityContractSubjectDataClass : BaseDataClass
    {
        #region Properties

        [DataMember(Name = "Id")] 
        public int? Id { get; set; }

        [DataMember(Name = "ContractsPosOosId")]
        public int? ContractsPosOosId { get; set; }

        [DataMember(Name = "Quantity")] 
        public double Quantity { get; set; }

        #endregion

        #region Constructors

        public QuantityContractSubjectDataClass(Stream stream) 
        {
            Read(stream);
        }

        public QuantityContractSubjectDataClass() 
        {
        }

        #endregion

        public override void Read(Stream stream) 
        {
            base.Read(stream);
            // Both identifiers use a presence flag. When the flag is false, nothing more is read
            // for that field and it stays null.
            Id = _reader.ReadBoolean() ? (int?)_reader.ReadInt32() : null;
            ContractsPosOosId = _reader.ReadBoolean() ? (int?)_reader.ReadInt32() : null;
            Quantity = _reader.ReadDouble();
        }

        public override void Write(Stream stream) 
        {
            base.Write(stream);
            _writer.Write(Id.HasValue);
            if (Id.HasValue) 
            {
                _writer.Write(Id.Value);
            }

            _writer.Write(ContractsPosOosId.HasValue);
            if (ContractsPosOosId.HasValue)
            {
                _writer.Write(ContractsPosOosId.Value);
            }

            // Quantity has no flag and is always present as an eight-byte double, so Read needs no
            // test for it.
            _writer.Write(Quantity);
        }
    }
}
