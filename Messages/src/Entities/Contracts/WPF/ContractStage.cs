/*
 * Holds a contract stage, identified by an id with an optional end date, and derives display text
 * from that date. It keeps a baseline copy for change detection through SetRowStatus, and Write
 * and Read share a binary layout.
 */
using Velvotra.Common;
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.Contracts.WPF
{
    [DataContract]
    public class ContractStage : BaseDataClass
    {
        #region Properties

        [DataMember(Name = "_contractStageDataClone")]
        ContractStage _contractStageDataClone;

        [DataMember(Name = "ContractStageId")]
        public int ContractStageId { get; set; }

        [DataMember(Name = "ContractEndDate")]
        public DateTime? ContractEndDate { get; set; }

        /// <summary>
        /// Derived text only: the empty private setter discards any value assigned during
        /// deserialization, and a missing end date yields an empty string. The date format follows
        /// the current culture.
        /// </summary>
        [DataMember(Name = "GetShortContractEndDate")]
        public string GetShortContractEndDate
        {
            get
            {
                return ContractEndDate?.ToShortDateString() ?? string.Empty;
            }

            private set { }
        }

        /// <summary>
        /// Label text built from the end date, with a fixed label when the date is null; as with
        /// the property above, assigning to it has no effect.
        /// </summary>
        [DataMember(Name = "ContractStageName")]
        public string ContractStageName
        {
            get
            {
                if (ContractEndDate == null) return "Этап :";

                return "Этап до " + ContractEndDate.Value.ToShortDateString() + ":";
            }

            private set { }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Protected, so only this class and its subclasses can build a stage from a stream.
        /// </summary>
        protected ContractStage(Stream stream)
        {
            Read(stream);
        }

        public ContractStage()
        {

        }
        #endregion

        #region IPersist

        #region Methods

        /// <summary>
        /// The end date is written as a presence flag and, only when it is set, as the value
        /// itself.
        /// </summary>
        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(ContractStageId);
            _writer.Write(ContractEndDate != null);

            if (ContractEndDate != null)
            {
                _writer.Write(ContractEndDate.Value);
            }
        }
        public override void Read(Stream stream)
        {
            base.Read(stream);
            ContractStageId = _reader.ReadInt32();

            ContractEndDate = _reader.ReadBoolean() == false
                ? (DateTime?)null
                : _reader.ReadDateTime();
        }
        #endregion
        #endregion

        public void CreateContractStageDataClone()
        {
            if (_contractStageDataClone == null)
            {
                _contractStageDataClone = new ContractStage();
            }
            this.CopyData(this, _contractStageDataClone);
        }
        /// <summary>
        /// A Deleted row keeps its state, and a non-positive id marks the row Added. Otherwise only
        /// a change in the end date or id against the baseline marks it Modified; without a
        /// baseline, RowState stays as it was.
        /// </summary>
        public void SetRowStatus()
        {
            if (RowState == DataRowState.Deleted)
            {
                return;
            }

            if (this.ContractStageId <= 0)
            {
                RowState = DataRowState.Added;
                return;
            }

            if (this._contractStageDataClone != null)
            {
                if (this.ContractEndDate != _contractStageDataClone.ContractEndDate ||
                    this.ContractStageId != _contractStageDataClone.ContractStageId)
                {
                    this.RowState = DataRowState.Modified;
                }
            }
        }
    }
}
