/*
 * Holds one damage payment of a contract (document name, number, date and amount) and supports
 * editing through copies. CreateDamagePaymentEditingDataClone makes an edit copy that callers
 * change. CommitChanges sets RowState by comparing that copy with the current values, then copies
 * it back. CreateOriginalCopy keeps a separate baseline, and Write and Read share a binary layout.
 */
using Velvotra.Common;
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization;


namespace Velvotra.Messages.Entities.Contracts.WPF
{
    [DataContract]
    public class DamagePayment : BaseDataClass
    {
        #region Properties

        [DataMember(Name = "ContractDamagePaymentId")]
        public int ContractDamagePaymentId { get; set; }

        [DataMember(Name = "DocumentName")]
        public string DocumentName { get; set; }

        [DataMember(Name = "DocumentNumber")]
        public string DocumentNumber { get; set; }

        [DataMember(Name = "DocumentDate")]
        public DateTime? DocumentDate { get; set; }

        [DataMember(Name = "Amount")]
        public decimal Amount { get; set; }

        [DataMember(Name = "_damagePaymentEditingDataClone")]
        DamagePayment _damagePaymentEditingDataClone;

        /// <summary>
        /// The empty private setter ignores any value assigned on deserialization, so the edit copy
        /// travels only through its backing field.
        /// </summary>
        [DataMember(Name = "DamagePaymentEditingDataClone")]
        public DamagePayment DamagePaymentEditingDataClone
        {
            get
            {
                return _damagePaymentEditingDataClone;
            }

            private set { }
        }

        /// <summary>
        /// Baseline filled by CreateOriginalCopy; it is serialized under the name given in the
        /// attribute, not under the field name.
        /// </summary>
        [DataMember(Name = "_damagePayment")]
        DamagePayment _damagePaymentDataClone;
        #endregion

        #region Constructors

        public DamagePayment(Stream stream)
        {
            Read(stream);
        }

        public DamagePayment()
        {

        }

        #endregion

        public void CreateOriginalCopy()
        {
            if (this._damagePaymentDataClone == null)
            {
                this._damagePaymentDataClone = new DamagePayment();
            }

            CopyData(this, _damagePaymentDataClone);
        }

        /// <summary>
        /// Always allocates a new edit copy, which discards earlier unsaved edits, and sets its
        /// RowState explicitly after CopyData.
        /// </summary>
        public void CreateDamagePaymentEditingDataClone()
        {
            _damagePaymentEditingDataClone = new DamagePayment();
            CopyData(this, _damagePaymentEditingDataClone);
            _damagePaymentEditingDataClone.RowState = this.RowState;
        }

        /// <summary>
        /// Requires an edit copy, since it is dereferenced without a null check. A non-positive id
        /// marks the row Added. Otherwise any difference in amount, date, name or number marks it
        /// Modified, and an unchanged row keeps its RowState. For example, id 5 with Amount 100 and
        /// an edit copy holding 120 becomes Modified and ends with Amount 120.
        /// </summary>
        public void CommitChanges()
        {
            if (this.ContractDamagePaymentId <= 0)
            {
                this.RowState = DataRowState.Added;
            }
            else
            {
                if (this.Amount != _damagePaymentEditingDataClone.Amount ||
                    this.DocumentDate != _damagePaymentEditingDataClone.DocumentDate ||
                    this.DocumentName != _damagePaymentEditingDataClone.DocumentName ||
                    this.DocumentNumber != _damagePaymentEditingDataClone.DocumentNumber)
                {
                    this.RowState = DataRowState.Modified;
                }
            }

            // These copies run after the status check so that the comparison sees the old values;
            // the id is copied back too, so an id changed on the copy replaces this one.
            this.ContractDamagePaymentId = _damagePaymentEditingDataClone.ContractDamagePaymentId;
            this.Amount = _damagePaymentEditingDataClone.Amount;
            this.DocumentDate = _damagePaymentEditingDataClone.DocumentDate;
            this.DocumentName = _damagePaymentEditingDataClone.DocumentName;
            this.DocumentNumber = _damagePaymentEditingDataClone.DocumentNumber;
        }

        #region IPersist

        #region Methods

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(ContractDamagePaymentId);
            // Both document strings are written with an empty-string fallback for null.
            _writer.Write(DocumentName ?? string.Empty);
            _writer.Write(DocumentNumber ?? string.Empty);
            _writer.Write(DocumentDate != null);

            if (DocumentDate != null)
            {
                _writer.Write(DocumentDate.Value);
            }
            _writer.Write(Amount);
        }

        public override void Read(Stream stream)
        {
            base.Read(stream);
            ContractDamagePaymentId = _reader.ReadInt32();
            DocumentName = _reader.ReadString();
            DocumentNumber = _reader.ReadString();
            // The date is read only when its flag is true, mirroring Write, and Amount follows it.
            DocumentDate = _reader.ReadBoolean() == false
                ? (DateTime?)null
                : _reader.ReadDateTime();

            Amount = _reader.ReadDecimal();
        }
        #endregion
        #endregion
    }
}
