/*
 * Holds the single-candidate reason data of a contract and decides whether it is new or changed
 * for saving. CreateContractSingleCandidateDataClone records a baseline, and SetRowStatus later
 * compares the live values with it. Write and Read move the record through a binary layout whose
 * field order they share.
 */
using Velvotra.Common;
using System.Data;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.Contracts.WPF
{
    [DataContract]
    public class ContractSingleCandidateDataClass : BaseDataClass
    {
        #region Properties

        [DataMember(Name = "ContractSingleCandidateId")]
        public int? ContractSingleCandidateId { get; set; }

        [DataMember(Name = "ContractsSingleCandidateReasonId")]
        public int ContractsSingleCandidateReasonId { get; set; }

        [DataMember(Name = "ReasonDocCode")]
        public string ReasonDocCode { get; set; }

        [DataMember(Name = "ReportBase")]
        public string ReportBase { get; set; }

        [DataMember(Name = "ReportCode")]
        public string ReportCode { get; set; }

        /// <summary>
        /// Baseline that SetRowStatus compares against; while it is null, SetRowStatus can only
        /// mark rows Added.
        /// </summary>
        [DataMember(Name = "_contractSingleCandidateDataClone")]
        ContractSingleCandidateDataClass _contractSingleCandidateDataClone;
        #endregion

        #region Constructor

        public ContractSingleCandidateDataClass(Stream stream)
        {
            Read(stream);
        }

        public ContractSingleCandidateDataClass()
        {

        }
        #endregion

        #region Methods

        /// <summary>
        /// Reuses the baseline object across calls and passes it, together with this instance, to
        /// the base class's CopyData.
        /// </summary>
        public void CreateContractSingleCandidateDataClone()
        {
            if (_contractSingleCandidateDataClone == null)
            {
                _contractSingleCandidateDataClone = new ContractSingleCandidateDataClass();
            }

            this.CopyData(this, _contractSingleCandidateDataClone);
        }

        /// <summary>
        /// A Deleted row keeps its state. A null or negative id marks the row Added; an id of 0 is
        /// not treated as new here and falls through to the comparison. For example, id 4 with a
        /// changed ReportCode becomes Modified, while matching values leave RowState unchanged.
        /// </summary>
        public void SetRowStatus()
        {
            if (RowState == DataRowState.Deleted)
            {
                return;
            }

            if (this.ContractSingleCandidateId == null || this.ContractSingleCandidateId < 0)
            {
                RowState = DataRowState.Added;
                return;
            }


            if (_contractSingleCandidateDataClone != null)
            {
                // Only the four data fields are compared; the id itself is not.
                if (_contractSingleCandidateDataClone.ContractsSingleCandidateReasonId != this.ContractsSingleCandidateReasonId ||
                    _contractSingleCandidateDataClone.ReasonDocCode != this.ReasonDocCode ||
                    _contractSingleCandidateDataClone.ReportBase != this.ReportBase ||
                    _contractSingleCandidateDataClone.ReportCode != this.ReportCode)
                {
                    RowState = DataRowState.Modified;
                    return;
                }
            }
        }
        #endregion

        public override void Write(Stream stream)
        {
            base.Write(stream);
            // The nullable id is written as a presence flag, followed by the value only when it
            // has one.
            _writer.Write(ContractSingleCandidateId != null);

            if (ContractSingleCandidateId != null)
            {
                _writer.Write(ContractSingleCandidateId.Value);
            }

            _writer.Write(ContractsSingleCandidateReasonId);
            // These strings are written with an empty-string fallback for null values.
            _writer.Write(ReasonDocCode ?? string.Empty);
            _writer.Write(ReportBase ?? string.Empty);
            _writer.Write(ReportCode ?? string.Empty);
        }
        public override void Read(Stream stream)
        {
            base.Read(stream);
            // Reads the flag and, only if it is true, the id, matching Write's layout; the strings
            // follow in the order they were written.
            ContractSingleCandidateId = _reader.ReadBoolean() == false
                ? (int?)null
                : _reader.ReadInt32();

            ContractsSingleCandidateReasonId = _reader.ReadInt32();
            ReasonDocCode = _reader.ReadString();
            ReportBase = _reader.ReadString();
            ReportCode = _reader.ReadString();
        }
    }
}
