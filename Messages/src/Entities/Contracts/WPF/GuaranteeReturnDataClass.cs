/*
 * Holds one guarantee return record of a contract and tracks whether it is new or changed. The
 * return kind is kept as an integer code, which IsBankGuaranteeReturn maps to a flag.
 * CreateGuaranteeReturnDataClone stores a baseline that SetRowStatus compares field by field.
 * Write and Read carry the record through a binary layout with a presence flag for each nullable
 * value.
 */
using Velvotra.Common;
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization;


namespace Velvotra.Messages.Entities.Contracts.WPF
{
    [DataContract]
    public class GuaranteeReturnDataClass : BaseDataClass
    {
        #region Properties

        [DataMember(Name = "ContractGuaranteeReturnId")]
        public int? ContractGuaranteeReturnId { get; set; }

        [DataMember(Name = "GuaranteeReturnType")]
        public int GuaranteeReturnType { get; set; }

        [DataMember(Name = "RegNumber")]
        public string RegNumber { get; set; }

        [DataMember(Name = "DocNumber")]
        public string DocNumber { get; set; }

        [DataMember(Name = "PublishDate")]
        public DateTime? PublishDate { get; set; }

        [DataMember(Name = "ReturnDate")]
        public DateTime? ReturnDate { get; set; }

        [DataMember(Name = "NoticeNumber")]
        public string NoticeNumber { get; set; }

        [DataMember(Name = "Reason")]
        public string Reason { get; set; }

        /// <summary>
        /// Reads true only for code 1, and writes 1 for true and 2 for false. For example, a stored
        /// code of 3 reads as false, and setting false then replaces it with 2.
        /// </summary>
        [DataMember(Name = "IsBankGuaranteeReturn")]
        public bool IsBankGuaranteeReturn
        {
            get
            {
                return GuaranteeReturnType == 1;
            }
            set
            {
                GuaranteeReturnType = value == true ? 1 : 2;
            }
        }

        /// <summary>
        /// Baseline that SetRowStatus compares against; while it is null, changed rows are not
        /// detected.
        /// </summary>
        [DataMember(Name = "_guaranteeReturnDataClone")]
        private GuaranteeReturnDataClass _guaranteeReturnDataClone;
        #endregion

        #region Constructor

        public GuaranteeReturnDataClass(Stream stream)
        {
            Read(stream);
        }

        public GuaranteeReturnDataClass()
        {

        }
        #endregion

        #region IPersist

        /// <summary>
        /// Each nullable value (the id and both dates) is written as a presence flag followed by
        /// the value only when it is set, and null strings become empty strings; Read must consume
        /// the same sequence.
        /// </summary>
        public override void Write(Stream stream)
        {
            base.Write(stream);

            _writer.Write(ContractGuaranteeReturnId != null);
            if (ContractGuaranteeReturnId != null) _writer.Write(ContractGuaranteeReturnId.Value);

            _writer.Write(GuaranteeReturnType);
            _writer.Write(RegNumber ?? string.Empty);
            _writer.Write(DocNumber ?? string.Empty);

            _writer.Write(PublishDate != null);
            if (PublishDate != null) _writer.Write(PublishDate.Value);

            _writer.Write(ReturnDate != null);
            if (ReturnDate != null) _writer.Write(ReturnDate.Value);

            _writer.Write(NoticeNumber ?? string.Empty);
            _writer.Write(Reason ?? string.Empty);
        }

        /// <summary>
        /// Mirrors Write field for field; strings stored as null come back empty, so a round trip
        /// can turn null into an empty string.
        /// </summary>
        public override void Read(Stream stream)
        {
            base.Read(stream);

            ContractGuaranteeReturnId = _reader.ReadBoolean() == false
                ? (int?)null
                : _reader.ReadInt32();

            GuaranteeReturnType = _reader.ReadInt32();
            RegNumber = _reader.ReadString();
            DocNumber = _reader.ReadString();

            PublishDate = _reader.ReadBoolean() == false
                ? (DateTime?)null
                : _reader.ReadDateTime();

            ReturnDate = _reader.ReadBoolean() == false
                ? (DateTime?)null
                : _reader.ReadDateTime();

            NoticeNumber = _reader.ReadString();
            Reason = _reader.ReadString();
        }

        #endregion

        /// <summary>
        /// Reuses the baseline object across calls and passes it, together with this instance, to
        /// the base class's CopyData.
        /// </summary>
        public void CreateGuaranteeReturnDataClone()
        {
            if (_guaranteeReturnDataClone == null)
            {
                _guaranteeReturnDataClone = new GuaranteeReturnDataClass();
            }

            this.CopyData(this, _guaranteeReturnDataClone);
        }

        /// <summary>
        /// A Deleted row keeps its state. A null, zero or negative id marks the row Added.
        /// Otherwise a difference in any of the eight compared fields against the baseline marks it
        /// Modified; equal values, or no baseline, leave RowState unchanged.
        /// </summary>
        public void SetRowStatus()
        {
            if (RowState == DataRowState.Deleted)
            {
                return;
            }

            if (this.ContractGuaranteeReturnId == null || this.ContractGuaranteeReturnId <= 0)
            {
                RowState = DataRowState.Added;
                return;
            }

            if (this._guaranteeReturnDataClone != null)
            {
                if (this.ContractGuaranteeReturnId != _guaranteeReturnDataClone.ContractGuaranteeReturnId ||
                    this.DocNumber != _guaranteeReturnDataClone.DocNumber ||
                    this.GuaranteeReturnType != _guaranteeReturnDataClone.GuaranteeReturnType ||
                    this.NoticeNumber != _guaranteeReturnDataClone.NoticeNumber ||
                    this.PublishDate != _guaranteeReturnDataClone.PublishDate ||
                    this.Reason != _guaranteeReturnDataClone.Reason ||
                    this.RegNumber != _guaranteeReturnDataClone.RegNumber ||
                    this.ReturnDate != _guaranteeReturnDataClone.ReturnDate)
                {
                    RowState = DataRowState.Modified;
                    return;
                }
            }
        }
    }
}
