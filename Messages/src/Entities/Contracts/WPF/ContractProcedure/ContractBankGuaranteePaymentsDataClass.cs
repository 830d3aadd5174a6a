/*
 * Holds one bank guarantee payment record as a data contract and carries it through a binary
 * stream, field by field, after the base class's own part. Write emits each nullable value as a
 * presence flag, followed by the value only when the flag is true, and Read consumes the same
 * sequence in the same order, so the two methods must change together. Change tracking depends on
 * call order: CreateContractBankGuaranteePaymentsDataClone snapshots the loaded values, the values
 * are edited, and SetRowStatus then compares them with that snapshot to mark the row Added or
 * Modified.
 */
using Velvotra.Common;
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
    /// <summary>
    /// Values travel two ways: by the DataMember names for contract serialization, and by position
    /// in the binary layout of Read and Write, which carries no names at all.
    /// </summary>
    [DataContract]
    public class ContractBankGuaranteePaymentsDataClass : BaseDataClass
    {
        /// <summary>
        ///     گاد قالپ
        /// </summary>
        private ContractBankGuaranteePaymentsDataClass _bankGuaranteePaymentsDataClone;

        /// <summary>
        ///     شمارە شناسایی تسویه گارانتی بانکی
        /// </summary>
        [DataMember(Name = "ContractBankGuaranteePaymentsId")]
        public Int32? ContractBankGuaranteePaymentsId { get; set; }

        /// <summary>
        ///     شماره ثبت گارانتی
        /// </summary>
        [DataMember(Name = "RegNumber")]
        public String RegNumber { get; set; }

        /// <summary>
        ///     شمارە سند گرانتى
        /// </summary>
        [DataMember(Name = "DocumentNumber")]
        public String DocumentNumber { get; set; }

        /// <summary>
        ///     شرح عدم اجراى تعهدات
        /// </summary>
        [DataMember(Name = "ImproperExecInfo")]
        public String ImproperExecInfo { get; set; }

        /// <summary>
        ///     تاريخ مطالبه ضوابط از بانک 
        /// </summary>
        [DataMember(Name = "RequirementsDate")]
        public DateTime? RequirementsDate { get; set; }

        /// <summary>
        ///     مبلغ مطالبه مصوابط از بانک 
        /// </summary>
        [DataMember(Name = "RequirementsAmount")]
        public Decimal RequirementsAmount { get; set; }

        /// <summary>
        ///     نوع سند پرداخت گارانتى توسط بانک
        /// </summary>
        [DataMember(Name = "PaidDocumentName")]
        public String PaidDocumentName { get; set; }

        /// <summary>
        ///     تاريخ سند پرداخت گارانتى توسط بانک
        /// </summary>
        [DataMember(Name = "PaidDocumentDate")]
        public DateTime? PaidDocumentDate { get; set; }

        /// <summary>
        ///     شماره سند پرداخت گارانتى توسط بانک
        /// </summary>
        [DataMember(Name = "PaidDocumentNumber")]
        public String PaidDocumentNumber { get; set; }

        /// <summary>
        ///     مبلغ پرداختى بانک  
        /// </summary>
        [DataMember(Name = "BankPaidAmount")]
        public Decimal BankPaidAmount { get; set; }

        /// <summary>
        ///     شرح ابطال گرانتى
        /// </summary>
        [DataMember(Name = "BankCancelDetails")]
        public String BankCancelDetails { get; set; }

        /// <summary>
        ///     شرح پرداخت غير متعارف
        /// </summary>
        [DataMember(Name = "ImproperPaymentInfo")]
        public String ImproperPaymentInfo { get; set; }

        /// <summary>
        ///     تاريخ بازنگرى روند و کند کردن(رسيدگى مجدد)  
        /// </summary>
        [DataMember(Name = "RestructureDate")]
        public DateTime? RestructureDate { get; set; }

        /// <summary>
        ///     مبلغ بازنگرى روند و کند کردن(رسيدگى مجدد) 
        /// </summary>
        [DataMember(Name = "RestructureAmount")]
        public Decimal RestructureAmount { get; set; }

        /// <summary>
        ///     نحوه تسویو
        /// </summary>
        [DataMember(Name = "RepaymentSchedule")]
        public String RepaymentSchedule { get; set; }

        /// <summary>
        ///     گسازنده پیش فرض
        /// </summary>
        public ContractBankGuaranteePaymentsDataClass()
        {
        }

        /// <summary>
        ///     گسازنده با تقلن
        /// </summary>
        /// <param name="stream">اطلاعات جریان</param>
        public ContractBankGuaranteePaymentsDataClass(Stream stream)
        {
            // Reads the whole record at once, so the stream must be positioned at the start of a
            // record produced by Write.
            Read(stream);
        }


        /// <summary>
        ///     خواندن
        /// </summary>
        /// <param name="stream">جریاین داده</param>
        public override void Read(Stream stream)
        {
            // The base part comes first in the stream, and the fields below follow in a fixed
            // order that matches Write exactly; reordering any one of them shifts every later
            // value.
            base.Read(stream);
            // A false flag means no identifier was written, so no Int32 is read. For example, an
            // identifier of 7 takes a true flag plus four bytes, and a missing one takes only the
            // false flag.
            ContractBankGuaranteePaymentsId = _reader.ReadBoolean() == false ? null : (Int32?) _reader.ReadInt32();
            // Write replaces a null string with an empty one, so a null text field comes back as
            // an empty string.
            RegNumber = _reader.ReadString();
            DocumentNumber = _reader.ReadString();
            ImproperExecInfo = _reader.ReadString();
            // Dates use the same flag-then-value pattern, and IOUtils.ReadDateTime decodes the
            // value to match IOUtils.Write.
            RequirementsDate = _reader.ReadBoolean() == false ? null : (DateTime?) IOUtils.ReadDateTime(_reader);
            // Amounts are non-nullable decimals, so they are always present and carry no flag.
            RequirementsAmount = _reader.ReadDecimal();
            PaidDocumentName = _reader.ReadString();
            PaidDocumentDate = _reader.ReadBoolean() == false ? null : (DateTime?) IOUtils.ReadDateTime(_reader);
            PaidDocumentNumber = _reader.ReadString();
            BankPaidAmount = _reader.ReadDecimal();
            BankCancelDetails = _reader.ReadString();
            ImproperPaymentInfo = _reader.ReadString();
            RestructureDate = _reader.ReadBoolean() == false ? null : (DateTime?) IOUtils.ReadDateTime(_reader);
            RestructureAmount = _reader.ReadDecimal();
            RepaymentSchedule = _reader.ReadString();
        }

        /// <summary>
        ///     نوشتن
        /// </summary>
        /// <param name="stream">جریان داده</param>
        public override void Write(Stream stream)
        {
            base.Write(stream);
            // The flag is written even when the value is absent, so the reader always knows
            // whether an Int32 follows.
            _writer.Write(ContractBankGuaranteePaymentsId.HasValue);
            if (ContractBankGuaranteePaymentsId.HasValue)
                _writer.Write(ContractBankGuaranteePaymentsId.Value);
            // Null is replaced with an empty string so that a string value is always written,
            // which means null and empty cannot be told apart after a round trip.
            _writer.Write(RegNumber ?? String.Empty);
            _writer.Write(DocumentNumber ?? String.Empty);
            _writer.Write(ImproperExecInfo ?? String.Empty);
            _writer.Write(RequirementsDate.HasValue);
            if (RequirementsDate.HasValue)
                IOUtils.Write(_writer, RequirementsDate.Value);
            _writer.Write(RequirementsAmount);
            _writer.Write(PaidDocumentName ?? String.Empty);
            _writer.Write(PaidDocumentDate.HasValue);
            if (PaidDocumentDate.HasValue)
                IOUtils.Write(_writer, PaidDocumentDate.Value);
            _writer.Write(PaidDocumentNumber ?? String.Empty);
            _writer.Write(BankPaidAmount);
            _writer.Write(BankCancelDetails ?? String.Empty);
            _writer.Write(ImproperPaymentInfo ?? String.Empty);
            _writer.Write(RestructureDate.HasValue);
            if (RestructureDate.HasValue)
                IOUtils.Write(_writer, RestructureDate.Value);
            _writer.Write(RestructureAmount);
            _writer.Write(RepaymentSchedule ?? String.Empty);
        }

        /// <summary>
        /// Sets RowState from the identifier and the snapshot. It only ever sets Added or Modified,
        /// and leaves the state as it was when nothing differs or no snapshot exists.
        /// </summary>
        public void SetRowStatus()
        {
            // A null or negative identifier marks the record as Added, whatever the snapshot
            // holds. For example, -1 gives Added, while 0 is not negative and goes on to the
            // comparison.
            if (ContractBankGuaranteePaymentsId == null || ContractBankGuaranteePaymentsId < 0)
                RowState = DataRowState.Added;
            else if (_bankGuaranteePaymentsDataClone != null)
            {
                // Compares every editable field with the snapshot, but not the identifier, which
                // the snapshot does not copy. Strings compare by value, so null against an empty
                // string counts as a change. For example, a snapshot BankPaidAmount of 100 against
                // a current 120 gives Modified. A new field must be added both here and in the
                // clone, or edits to it go unnoticed.
                if (_bankGuaranteePaymentsDataClone.RegNumber != RegNumber || _bankGuaranteePaymentsDataClone.DocumentNumber != DocumentNumber ||
                     _bankGuaranteePaymentsDataClone.ImproperExecInfo != ImproperExecInfo ||
                     _bankGuaranteePaymentsDataClone.RequirementsDate != RequirementsDate ||
                     _bankGuaranteePaymentsDataClone.RequirementsAmount != RequirementsAmount || _bankGuaranteePaymentsDataClone.PaidDocumentName != PaidDocumentName ||
                      _bankGuaranteePaymentsDataClone.PaidDocumentNumber != PaidDocumentNumber || _bankGuaranteePaymentsDataClone.PaidDocumentDate != PaidDocumentDate ||
                     _bankGuaranteePaymentsDataClone.BankPaidAmount != BankPaidAmount || _bankGuaranteePaymentsDataClone.BankCancelDetails != BankCancelDetails || _bankGuaranteePaymentsDataClone.ImproperPaymentInfo != ImproperPaymentInfo ||
                     _bankGuaranteePaymentsDataClone.RestructureDate != RestructureDate ||
                     _bankGuaranteePaymentsDataClone.RestructureAmount != RestructureAmount || _bankGuaranteePaymentsDataClone.RepaymentSchedule != RepaymentSchedule)
                    RowState = DataRowState.Modified;
            }
        }

        /// <summary>
        /// Call this after loading and before editing. Calling it again replaces the snapshot, so
        /// later comparisons use the newer values.
        /// </summary>
        public void CreateContractBankGuaranteePaymentsDataClone()
        {
            // The snapshot is a separate instance that copies only the value fields and leaves its
            // identifier null, so later edits to this record do not change it.
            _bankGuaranteePaymentsDataClone = new ContractBankGuaranteePaymentsDataClass()
            {DocumentNumber = DocumentNumber, RegNumber = RegNumber, RestructureDate = RestructureDate, BankCancelDetails = BankCancelDetails, BankPaidAmount = BankPaidAmount, ImproperExecInfo = ImproperExecInfo, ImproperPaymentInfo = ImproperPaymentInfo, PaidDocumentDate = PaidDocumentDate, PaidDocumentName = PaidDocumentName, PaidDocumentNumber = PaidDocumentNumber, RepaymentSchedule = RepaymentSchedule, RequirementsAmount = RequirementsAmount, RequirementsDate = RequirementsDate, RestructureAmount = RestructureAmount
           };
        }
    }
}
