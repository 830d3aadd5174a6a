/*
 * Holds a bank guarantee termination record and carries it through a binary stream after the base
 * class's part. Nullable fields use the flag-then-value scheme, and null strings are written as
 * empty strings. Read must consume exactly what Write produces, in the same order.
 * CreateContractBankGuaranteeTerminationDataClone must be called before edits so that SetRowStatus
 * has a snapshot to compare against when marking the row Modified.
 */
using Velvotra.Common;
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
    [DataContract]
    public class ContractBankGuaranteeTerminationDataClass : BaseDataClass
    {
        /// <summary>
        /// گاد قالپ
        /// </summary>
        private ContractBankGuaranteeTerminationDataClass _contractBankGuaranteeTerminationDataClone;

        /// <summary>
        /// گرٰش قشنزمثل قرددپ
        /// </summary>
        [DataMember(Name = nameof(BankGuaranteeTerminationId))]
        public Int32? BankGuaranteeTerminationId { get; set; }

        /// <summary>
        ///     شماره ثبت گارانتی
        /// </summary>
        [DataMember(Name = "RegNumber")]
        public String RegNumber { get; set; }

        /// <summary>
        ///     شماره سند گرانتى
        /// </summary>
        [DataMember(Name = nameof(DocumentNumber))]
        public String DocumentNumber { get; set; }

        /// <summary>
        /// تاريخ خاتمه پروژه
        /// </summary>
        [DataMember(Name = nameof(TerminationDate))]
        public DateTime? TerminationDate { get; set; }

        /// <summary>
        /// دلايل خاتمه پروژه
        /// </summary>
        [DataMember(Name = nameof(TerminationReason))]
        public String TerminationReason { get; set; }

        /// <summary>
        /// نمونه سازی کلاس اطلاعات گارانتی بانکی
        /// </summary>
        /// <param name="stream"> جریان داده</param>
        public ContractBankGuaranteeTerminationDataClass(Stream stream)
        {
            // Reads at once, so the stream must sit at the start of a record written by Write.
            Read(stream);
        }

        /// <summary>
        /// نمونه سازی کلاس اطلاعات گارانتی بانکی
        /// </summary>
        public ContractBankGuaranteeTerminationDataClass()
        {
        }


        /// <summary>
        ///     خواندن داده
        /// </summary>
        /// <param name="stream">اطلاعات جریان</param>
        public override void Read(Stream stream)
        {
            base.Read(stream);
            // With a false flag no Int32 follows, and the identifier stays null.
            BankGuaranteeTerminationId = _reader.ReadBoolean() == false ? null : (Int32?) _reader.ReadInt32();
            RegNumber = _reader.ReadString();
            DocumentNumber = _reader.ReadString();
            // The termination date is optional, so it has a presence flag, and IOUtils decodes its
            // value to match IOUtils.Write.
            TerminationDate = _reader.ReadBoolean() == false ? null : (DateTime?) IOUtils.ReadDateTime(_reader);
            TerminationReason = _reader.ReadString();
        }

        /// <summary>
        ///     نوشتن داده
        /// </summary>
        /// <param name="stream">اطلاعات جریان</param>
        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(BankGuaranteeTerminationId.HasValue);
            if (BankGuaranteeTerminationId.HasValue)
                _writer.Write(BankGuaranteeTerminationId.Value);
            // Null strings are written as empty strings, so they read back as empty.
            _writer.Write(RegNumber ?? String.Empty);
            _writer.Write(DocumentNumber ?? String.Empty);
            _writer.Write(TerminationDate.HasValue);
            if (TerminationDate.HasValue)
                IOUtils.Write(_writer, TerminationDate.Value);
            _writer.Write(TerminationReason ?? String.Empty);
        }

        /// <summary>
        /// Only ever sets RowState to Added or Modified. With a non-negative identifier and no
        /// snapshot, the state is left untouched.
        /// </summary>
        public void SetRowStatus()
        {
            // A null or negative identifier, such as -1, marks the record Added before any
            // comparison, while 0 counts as existing.
            if (BankGuaranteeTerminationId == null || BankGuaranteeTerminationId < 0)
                RowState = DataRowState.Added;
            else if (_contractBankGuaranteeTerminationDataClone != null)
            {
                // Compares the four value fields but not the identifier. A field left out of this
                // check would not trigger Modified when it changes.
                if (_contractBankGuaranteeTerminationDataClone.DocumentNumber != DocumentNumber || _contractBankGuaranteeTerminationDataClone.RegNumber != RegNumber ||
                    _contractBankGuaranteeTerminationDataClone.TerminationDate != TerminationDate || _contractBankGuaranteeTerminationDataClone.TerminationReason != TerminationReason)
                    RowState = DataRowState.Modified;
            }
        }

        public void CreateContractBankGuaranteeTerminationDataClone()
        {
            // Copies the four value fields into a separate instance and leaves its identifier
            // null. A second call overwrites the earlier snapshot.
            _contractBankGuaranteeTerminationDataClone = new ContractBankGuaranteeTerminationDataClass()
            {TerminationDate = TerminationDate, DocumentNumber = DocumentNumber, RegNumber = RegNumber, TerminationReason = TerminationReason };
        }
    }
}
