/*
 * Bundles a contract's data with the lookup lists that go with it into one message. The binary
 * form is the ContractInfo section followed by the ContractData section on the same stream. The
 * stream constructor reads them in that same order, so swapping either side would misread every
 * value.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;
using Velvotra.Messages.MeasureUnits;
using static Velvotra.Messages.Entities.Candidate;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class ContractFullPackage : ISerializable
    {
        [DataMember(Name = "Data")]
        public ContractData Data
        {
            get { return _data; }
            set { _data = value; }
        }
        [DataMember(Name = "Info")]
        public ContractInfo Info
        {
            get { return _info; }
            set { _info = value; }
        }

        [DataMember(Name = "_data")]
        private ContractData _data = new ContractData();
        [DataMember(Name = "_info")]
        private ContractInfo _info = new ContractInfo();

        public ContractFullPackage(Stream stream)
        {
            _info = new ContractInfo(stream);
            _data = new ContractData(stream);
        }

        public ContractFullPackage()
        { }

        public void Write(Stream stream)
        {
            _info.Write(stream);
            _data.Write(stream);
        }
    }
}
