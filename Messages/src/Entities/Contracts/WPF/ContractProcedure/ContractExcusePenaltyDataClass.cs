/*
 * Holds a single penalty entry and carries it through a binary stream after the base class's part.
 * ContractDelayWriteOffPenaltyDataClass holds two of these, one for the delay penalty and one for
 * its write-off, and builds both directly from its own stream. So Read must consume exactly the
 * bytes Write emits, or the parent's following data is misread. Nullable fields use a presence
 * flag before the value. CreateContractExcusePenaltyDataClone snapshots the values so that
 * SetRowStatus can later flag changes.
 */
using Velvotra.Common;
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
    [DataContract]
    public class ContractExcusePenaltyDataClass : BaseDataClass
    {
        /// <summary>
        ///     گاد قالپ
        /// </summary>
        private ContractExcusePenaltyDataClass _contractExcusePenaltyDataClone;

        /// <summary>
        ///     شماره جریمه
        /// </summary>
        [DataMember(Name = "ExcusePenaltyId")]
        public Int32? ExcusePenaltyId { get; set; }

        /// <summary>
        ///     تاریخ جریمه
        /// </summary>
        [DataMember(Name = "Date")]
        public DateTime? Date { get; set; }

        /// <summary>
        ///     مبلغ جریمه
        /// </summary>
        [DataMember(Name = "Amount")]
        public Decimal Amount { get; set; }

        /// <summary>
        ///     دوره جریمه
        /// </summary>
        [DataMember(Name = "Period")]
        public DateTime? Period { get; set; }

        /// <summary>
        ///     شماره سند
        /// </summary>
        [DataMember(Name = "DocumentName")]
        public String DocumentName { get; set; }

        /// <summary>
        ///     تاریخ سند
        /// </summary>
        [DataMember(Name = "DocumentDate")]
        public DateTime? DocumentDate { get; set; }

        /// <summary>
        ///     گسازنده با تقلن
        /// </summary>
        /// <param name="stream">اطلاعات جریان</param>
        public ContractExcusePenaltyDataClass(Stream stream)
        {
            // Reads at once from the stream's current position, which lets a parent read this
            // entry in the middle of its own record.
            Read(stream);
        }

        /// <summary>
        ///     گسازنده پیش فرض
        /// </summary>
        public ContractExcusePenaltyDataClass()
        {

        }

        /// <summary>
        ///     خواندن داده
        /// </summary>
        /// <param name="stream">جریان</param>
        public override void Read(Stream stream)
        {
            base.Read(stream);
            // Each nullable field is preceded by a boolean, and false means nothing more was
            // written for that field.
            ExcusePenaltyId = _reader.ReadBoolean() == false ? null : (Int32?)_reader.ReadInt32();
            Date = _reader.ReadBoolean() == false ? null : (DateTime?)IOUtils.ReadDateTime(_reader);
            Amount = _reader.ReadDecimal();
            // Period is also a nullable date, so it follows the same flag-then-value layout as
            // Date.
            Period = _reader.ReadBoolean() == false ? null : (DateTime?)IOUtils.ReadDateTime(_reader);
            DocumentName = _reader.ReadString();
            DocumentDate = _reader.ReadBoolean() == false ? null : (DateTime?)IOUtils.ReadDateTime(_reader);
        }


        /// <summary>
        ///     نوشتن
        /// </summary>
        /// <param name="stream">جریان</param>
        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(ExcusePenaltyId.HasValue);
            if (ExcusePenaltyId.HasValue)
                _writer.Write(ExcusePenaltyId.Value);
            _writer.Write(Date.HasValue);
            if (Date.HasValue)
                IOUtils.Write(_writer, Date.Value);
            _writer.Write(Amount);
            _writer.Write(Period.HasValue);
            if (Period.HasValue)
                IOUtils.Write(_writer, Period.Value);
            // A null string is written as an empty one, so it reads back as empty.
            _writer.Write(DocumentName ?? String.Empty);
            _writer.Write(DocumentDate.HasValue);
            if (DocumentDate.HasValue)
                IOUtils.Write(_writer, DocumentDate.Value);
        }

        /// <summary>
        /// Leaves RowState unchanged when the identifier is non-negative and there is either no
        /// snapshot or no difference.
        /// </summary>
        public void SetRowStatus()
        {

            // A null or negative identifier, such as -1, means Added, while 0 goes on to the
            // comparison.
            if (ExcusePenaltyId == null || ExcusePenaltyId < 0)
                RowState = DataRowState.Added;
            else if (_contractExcusePenaltyDataClone != null)
            {
                // The identifier is not compared, because the snapshot does not copy it. For
                // example, a snapshot Amount of 50 against a current 75 gives Modified.
                if (_contractExcusePenaltyDataClone.Date != Date | _contractExcusePenaltyDataClone.Amount != Amount || _contractExcusePenaltyDataClone.Period != Period ||
                     _contractExcusePenaltyDataClone.DocumentName != DocumentName || _contractExcusePenaltyDataClone.DocumentDate != DocumentDate)
                    RowState = DataRowState.Modified;
            }


        }

        public void CreateContractExcusePenaltyDataClone()
        {
            // A second call replaces the snapshot with the current values, so earlier edits are no
            // longer detected.
            _contractExcusePenaltyDataClone = new ContractExcusePenaltyDataClass()
            { Amount = Amount, Date = Date, DocumentDate = DocumentDate,DocumentName = DocumentName,Period = Period};

        }
    }
}
