/*
 * Holds one contract enforcement record, tracks whether it was added or modified, and writes and
 * reads it in binary form. CreateContractEnforcementDataClone snapshots the current values into a
 * private clone, and SetRowStatus later compares the live values with that snapshot to choose the
 * RowState. The snapshot must be taken before editing for changes to be detected.
 */
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Contracts.WPF {
    [DataContract]
    public class ContractEnforcementDataClass : BaseDataClass {
        [DataMember(Name = "_contractEnforcementDataClone")]
        private ContractEnforcementDataClass _contractEnforcementDataClone;

        [DataMember(Name = "ContractEnforcementsId")]
        public int? ContractEnforcementsId { get; set; }

        [DataMember(Name = "EnforcementType")]
        public int EnforcementType { get; set; }

        [DataMember(Name = "DocNumber")]
        public string DocNumber { get; set; }

        [DataMember(Name = "RegNumber")]
        public string RegNumber { get; set; }

        [DataMember(Name = "Amount")]
        public double Amount { get; set; }

        [DataMember(Name = "IsBankGuarantee")]
        public bool IsBankGuarantee {
            // Only EnforcementType 1 reads as true; setting false stores 2, so a stored 3 reads
            // false and becomes 2 once false is assigned.
            get { return EnforcementType == 1; }
            set { EnforcementType = value ? 1 : 2; }
        }

        public ContractEnforcementDataClass(Stream stream) {
            Read(stream);
        }

        public ContractEnforcementDataClass() {
        }

        public void CreateContractEnforcementDataClone() {
            // The existing clone object is reused, so repeated calls refresh the same snapshot.
            if (_contractEnforcementDataClone == null)
                _contractEnforcementDataClone = new ContractEnforcementDataClass();
            this.CopyData(this, _contractEnforcementDataClone);
        }

        public void SetRowStatus() {
            if (RowState == DataRowState.Deleted)
                return;
            // A missing or negative id marks a record that is not yet saved; an id of 0 is not
            // treated as new here.
            if (!ContractEnforcementsId.HasValue || ContractEnforcementsId < 0) {
                RowState = DataRowState.Added;
                return;
            }

            if (_contractEnforcementDataClone == null) {
                return;
            }

            // Equal values leave RowState as it is, so a record that is already Modified stays
            // Modified even when its edits are reverted.
            if (_contractEnforcementDataClone.Amount == Amount && _contractEnforcementDataClone.ContractEnforcementsId == ContractEnforcementsId && _contractEnforcementDataClone.DocNumber == DocNumber && _contractEnforcementDataClone.EnforcementType == EnforcementType && _contractEnforcementDataClone.RegNumber == RegNumber) {
                return;
            }
            RowState = DataRowState.Modified;

        }

        public override void Write(Stream stream) {
            base.Write(stream);
            _writer.Write(ContractEnforcementsId.HasValue);
            if (ContractEnforcementsId.HasValue)
                _writer.Write(ContractEnforcementsId.Value);
            _writer.Write(EnforcementType);
            // Unlike the other classes, these strings are written without a null flag, so a null
            // string is written as empty because BinaryWriter throws on a null string.
            _writer.Write(DocNumber ?? string.Empty);
            // Amount sits between DocNumber and RegNumber in the stream, and Read must keep this
            // order.
            _writer.Write(Amount);
            _writer.Write(RegNumber ?? string.Empty);
        }

        public override void Read(Stream stream) {
            base.Read(stream);
            ContractEnforcementsId = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
            EnforcementType = _reader.ReadInt32();
            DocNumber = _reader.ReadString();
            Amount = _reader.ReadDouble();
            RegNumber = _reader.ReadString();
        }

    }
}
