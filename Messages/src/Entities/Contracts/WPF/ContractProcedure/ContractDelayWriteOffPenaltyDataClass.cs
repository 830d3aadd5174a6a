using Velvotra.Common;
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.Contracts.WPF.ContractProcedure
{
    /// <summary>
    /// Delay penalty record. It holds the penalty and its write-off as two nested records that are
    /// written into the same stream.
    /// </summary>
    [DataContract]
    public class ContractDelayWriteOffPenaltyDataClass : BaseDataClass
    {
        /// <summary>
        ///     گاد قالپ
        /// </summary>
        private ContractDelayWriteOffPenaltyDataClass _contractDelayWriteOffPenaltyDataClone;

        /// <summary>
        ///     شمارە شناسایی جریمه تاخير و بخشودگی
        /// </summary>
        [DataMember(Name = "DelayWriteOffPenaltyId")]
        public Int32? DelayWriteOffPenaltyId { get; set; }


        /// <summary>
        ///     مبلغ کل
        /// </summary>
        [DataMember(Name = "TotalAmoun")]
        public Decimal TotalAmoun { get; set; }

        /// <summary>
        ///     درصد
        /// </summary>
        [DataMember(Name = "Percent")]
        public Decimal Percent { get; set; }

        /// <summary>
        ///     اطلاعات مربوط بە جریمە تأخیر قرارداد
        /// </summary>
        [DataMember(Name = "ContractDelayPenaltyData")]
        public ContractExcusePenaltyDataClass ContractDelayPenaltyData { get; set; }

        /// <summary>
        ///     اطلاعات مربوط بە بخشودگی جریمە تأخیر قرارداد
        /// </summary>
        [DataMember(Name = "ContractWriteOffPenaltyData")]
        public ContractExcusePenaltyDataClass ContractWriteOffPenaltyData { get; set; }

        /// <summary>
        ///     گسازنده پیش فرض
        /// </summary>
        public ContractDelayWriteOffPenaltyDataClass()
        {

        }

        /// <summary>
        ///     گسازنده با حافظە
        /// </summary>
        /// <param name="stream">اطلاعات جریان</param>
        public ContractDelayWriteOffPenaltyDataClass(Stream stream)
        {
            // Fills every field from the stream. It expects data in the layout that Write
            // produces.
            Read(stream);
        }

        /// <summary>
        ///     خواندن داده
        /// </summary>
        /// <param name="stream">اطلاعات جریان</param>
        public override void Read(Stream stream)
        {
            // The nested records read directly from the same stream, after this record's own
            // fields. The delay penalty comes first and the write-off second, matching Write.
            base.Read(stream);
            DelayWriteOffPenaltyId = _reader.ReadBoolean() == false ? null : (Int32?)_reader.ReadInt32();
            TotalAmoun = _reader.ReadDecimal();
            Percent = _reader.ReadDecimal();
            // Both nested records are always created on read, so after loading from a stream they
            // are never null.
            ContractDelayPenaltyData = new ContractExcusePenaltyDataClass(stream);
            ContractWriteOffPenaltyData = new ContractExcusePenaltyDataClass(stream);
        }


        /// <summary>
        ///     نوشتن داده
        /// </summary>
        /// <param name="stream">اطلاعات جریان</param>
        public override void Write(Stream stream)
        {
            // Both nested records must be non-null here, because they are written with no presence
            // flag.
            base.Write(stream);
            _writer.Write(DelayWriteOffPenaltyId.HasValue);
            if (DelayWriteOffPenaltyId.HasValue)
                _writer.Write(DelayWriteOffPenaltyId.Value);
            _writer.Write(TotalAmoun);
            _writer.Write(Percent);
            ContractDelayPenaltyData.Write(stream);
            ContractWriteOffPenaltyData.Write(stream);
        }

        public void SetRowStatus()
        {
            // The nested records update their own RowState first, whatever this record's state
            // turns out to be.
            ContractDelayPenaltyData?.SetRowStatus();
            ContractWriteOffPenaltyData?.SetRowStatus();
            // A null or negative id means Added. Otherwise, a change in TotalAmoun or Percent from
            // the snapshot marks the row Modified.
            if (DelayWriteOffPenaltyId == null || DelayWriteOffPenaltyId < 0)
                RowState = DataRowState.Added;
            else if (_contractDelayWriteOffPenaltyDataClone != null)
            {
                // The nested-record checks read ContractDelayPenaltyData and
                // ContractWriteOffPenaltyData from this record. Each of them compares against its
                // own snapshot.
                if (_contractDelayWriteOffPenaltyDataClone.TotalAmoun != TotalAmoun|| _contractDelayWriteOffPenaltyDataClone.Percent != Percent || (ContractDelayPenaltyData?.IsChanged ?? false) || 
                    (ContractWriteOffPenaltyData?.IsChanged ?? false))
                    RowState = DataRowState.Modified;
            }
        }

        /// <summary>
        /// Sets the baseline for this record and for each nested record that is present.
        /// </summary>
        public void CreateDelayWriteOffPenaltyDataClone()
        {
            _contractDelayWriteOffPenaltyDataClone = new ContractDelayWriteOffPenaltyDataClass()
            { Percent = Percent, TotalAmoun = TotalAmoun };
            // Each nested record keeps its own snapshot, so changes to it are tracked inside that
            // record.
            ContractDelayPenaltyData?.CreateContractExcusePenaltyDataClone();
            ContractWriteOffPenaltyData?.CreateContractExcusePenaltyDataClone();
        }
    }
}
