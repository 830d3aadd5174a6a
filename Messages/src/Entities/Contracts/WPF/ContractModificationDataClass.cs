/*
 * Holds one contract modification with its damage payments, decides its RowState from a snapshot,
 * and writes and reads it in binary form. CreateContractModificationDataClone copies the current
 * values into a private clone and has each DamagePayment take its own original copy. SetRowStatus
 * then compares the live fields with the clone and asks each payment whether it changed. Write
 * puts the modification fields first, then a payment count and each payment, all in the same
 * stream, and Read follows the same order.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Contracts.WPF {
    [DataContract]
    public class ContractModificationDataClass : BaseDataClass {
        [DataMember(Name = "_contractModificationDataClone")]
        private ContractModificationDataClass _contractModificationDataClone;

        [DataMember(Name = "ContractModificationId")]
        public int? ContractModificationId { get; set; }

        [DataMember(Name = "ModificationTypeId")]
        public int ModificationTypeId { get; set; }

        [DataMember(Name = "ChangeReasonCode")]
        public string ChangeReasonCode { get; set; }

        [DataMember(Name = "ChangeReasonDocCode")]
        public string ChangeReasonDocCode { get; set; }

        [DataMember(Name = "ChangeReasonDocBase")]
        public string ChangeReasonDocBase { get; set; }

        [DataMember(Name = "DamagePayments")]
        public IList<DamagePayment> DamagePayments { get; set; }

        [DataMember(Name = "ErrorCorrectionDescription")]
        public string ErrorCorrectionDescription { get; set; }

        [DataMember(Name = "IsContractChange")]
        public bool IsContractChange {
            // ModificationTypeId 1 means true; assigning false stores 2.
            get { return ModificationTypeId == 1; }
            set { ModificationTypeId = value ? 1 : 2; }
        }

        public ContractModificationDataClass(Stream stream) {
            Read(stream);
        }

        public ContractModificationDataClass() {
            // The stream constructor does not run this one, so Read creates the list itself.
            DamagePayments = new List<DamagePayment>();
        }



        public void CreateContractModificationDataClone() {
            if (_contractModificationDataClone == null)
                _contractModificationDataClone = new ContractModificationDataClass();
            this.CopyData(this, _contractModificationDataClone);
            // SetRowStatus relies on each payment's IsChanged, so each payment gets
            // CreateOriginalCopy here alongside the modification's own snapshot.
            foreach (var damagePayment in DamagePayments) {
                damagePayment.CreateOriginalCopy();
            }
        }

        public void SetRowStatus() {
            if (RowState == DataRowState.Deleted)
                return;
            // No id or a negative id means the modification is new, and the method returns before
            // any comparison; an id of 0 counts as existing.
            if (!ContractModificationId.HasValue || ContractModificationId < 0) {
                RowState = DataRowState.Added;
                return;
            }

            if (_contractModificationDataClone == null) {
                return;
            }

            // ContractModificationId is not part of this comparison. A change in any listed field,
            // or any payment reporting IsChanged, makes the row Modified, while an unchanged row
            // keeps its current RowState.
            if (_contractModificationDataClone.ChangeReasonCode == ChangeReasonCode &&
                _contractModificationDataClone.ChangeReasonDocBase == ChangeReasonDocBase &&
                _contractModificationDataClone.ChangeReasonDocCode == ChangeReasonDocCode &&
                _contractModificationDataClone.ErrorCorrectionDescription == ErrorCorrectionDescription &&
                _contractModificationDataClone.ModificationTypeId == ModificationTypeId &&
                !DamagePayments.Any(damagePayment => damagePayment.IsChanged)
                    ) { return; }

            RowState = DataRowState.Modified;

        }

        public override void Write(Stream stream) {
            base.Write(stream);
            _writer.Write(ContractModificationId.HasValue);
            if (ContractModificationId.HasValue)
                _writer.Write(ContractModificationId.Value);
            _writer.Write(ModificationTypeId);
            // BinaryWriter throws on a null string, so null strings are written as empty strings.
            _writer.Write(ChangeReasonCode ?? string.Empty);
            _writer.Write(ChangeReasonDocCode ?? string.Empty);
            _writer.Write(ChangeReasonDocBase ?? string.Empty);
            _writer.Write(ErrorCorrectionDescription ?? string.Empty);

            // The count lets Read know how many DamagePayment records follow; each payment writes
            // itself to the same stream.
            _writer.Write(DamagePayments.Count);
            foreach (var damagePayment in DamagePayments) {
                damagePayment.Write(stream);
            }
        }

        public override void Read(Stream stream) {
            // A fresh list replaces any earlier one, so reading again does not keep old payments.
            DamagePayments = new List<DamagePayment>();
            base.Read(stream);
            ContractModificationId = _reader.ReadBoolean() ? _reader.ReadInt32() : (int?)null;
            ModificationTypeId = _reader.ReadInt32();
            ChangeReasonCode = _reader.ReadString();
            ChangeReasonDocCode = _reader.ReadString();
            ChangeReasonDocBase = _reader.ReadString();
            ErrorCorrectionDescription = _reader.ReadString();
            // isNewValueCount is the number of damage payments that Write put in the stream.
            var isNewValueCount = _reader.ReadInt32();
            for (var i = 0; i < isNewValueCount; i++)
                DamagePayments.Add(new DamagePayment(stream));
        }
    }
}
