/*
 * Holds one contract qualifier row, decides whether it is new or changed for saving, and carries
 * it both as a data contract and through a binary layout. A baseline copy from
 * CreateContractQualifierDataClone and an edit copy from CreateContractQualifiersEditingDataClone
 * support editing. Callers change the edit copy, and CommitChanges sets RowState through
 * SetRowStatus before copying the edited values back. Write and Read share one field order, placed
 * after the base class's fields.
 */
using Velvotra.Common;
using System.Data;
using System.IO;
using System.Runtime.Serialization;


namespace Velvotra.Messages.Entities.Contracts.WPF
{
    [DataContract]
    public class ContractQualifier : BaseDataClass
    {
        [DataMember(Name = "ContractsQualifiersYearId")]
        public int ContractsQualifiersYearId { get; set; }

        [DataMember(Name = "QualifierTypeId")]
        public int QualifierTypeId { get; set; }

        [DataMember(Name = "ContractStagesId")]
        public int ContractStagesId { get; set; }

        [DataMember(Name = "Code")]
        public string Code { get; set; }

        [DataMember(Name = "Comment")]
        public string Comment { get; set; }

        [DataMember(Name = "Month")]
        public int Month { get; set; }

        [DataMember(Name = "Year")]
        public int Year { get; set; }

        [DataMember(Name = "Summ")]
        public decimal Summ { get; set; }

        [DataMember(Name = "ReestrNumber")]
        public string ReestrNumber { get; set; }

        /// <summary>
        /// Baseline that SetRowStatus uses when it is called without an argument; it stays null
        /// until CreateContractQualifierDataClone runs.
        /// </summary>
        [DataMember(Name = "_contractQualifierDataClone")]
        ContractQualifier _contractQualifierDataClone;

        /// <summary>
        /// The empty private setter discards any value assigned on deserialization, so the edit
        /// copy travels only through its backing field below.
        /// </summary>
        [DataMember(Name = "ContractQualifierEditingDataClone")]
        public ContractQualifier ContractQualifierEditingDataClone
        {
            get
            {
                return _contractQualifierEditingDataClone;
            }

            private set { }
        }

        [DataMember(Name = "_contractQualifierEditingDataClone")]
        ContractQualifier _contractQualifierEditingDataClone;

        public ContractQualifier(Stream stream)
        {
            Read(stream);
        }

        public ContractQualifier()
        {

        }



        /// <summary>
        /// Replaces any earlier edit copy with a new one holding the current values and RowState,
        /// so this instance stays unchanged until CommitChanges.
        /// </summary>
        public void CreateContractQualifiersEditingDataClone()
        {
            _contractQualifierEditingDataClone = new ContractQualifier()
            {
                ContractsQualifiersYearId = this.ContractsQualifiersYearId,
                QualifierTypeId = this.QualifierTypeId,
                ContractStagesId = this.ContractStagesId,
                Code = this.Code,
                Comment = this.Comment,
                Month = this.Month,
                Year = this.Year,
                Summ = this.Summ,
                ReestrNumber = this.ReestrNumber,
                RowState = this.RowState
            };
        }

        /// <summary>
        /// Requires an edit copy, since it is dereferenced without a null check. RowState is set
        /// first, while this instance still holds the old values; copying first would make every
        /// field match the copy and hide the change. RowState itself is not copied back.
        /// </summary>
        public void CommitChanges()
        {
            SetRowStatus(_contractQualifierEditingDataClone);
            this.ContractsQualifiersYearId = this._contractQualifierEditingDataClone.ContractsQualifiersYearId;
            this.QualifierTypeId = this._contractQualifierEditingDataClone.QualifierTypeId;
            this.ContractStagesId = this._contractQualifierEditingDataClone.ContractStagesId;
            this.Code = this._contractQualifierEditingDataClone.Code;
            this.Comment = this._contractQualifierEditingDataClone.Comment;
            this.Month = this._contractQualifierEditingDataClone.Month;
            this.Year = this._contractQualifierEditingDataClone.Year;
            this.Summ = this._contractQualifierEditingDataClone.Summ;
            this.ReestrNumber = this._contractQualifierEditingDataClone.ReestrNumber;

        }

        public void CreateContractQualifierDataClone()
        {
            if (_contractQualifierDataClone == null)
            {
                _contractQualifierDataClone = new ContractQualifier();
            }
            this.CopyData(this, _contractQualifierDataClone);
        }


        /// <summary>
        /// A non-positive id marks the row Added whatever its current state and skips the
        /// comparison; otherwise the chosen copy must not be null. For example, id 0 gives Added,
        /// id 7 with a changed Summ gives Modified, and equal values leave RowState as it was.
        /// </summary>
        public void SetRowStatus(ContractQualifier contractQualifier = null)
        {
            contractQualifier = contractQualifier ?? _contractQualifierDataClone;

            if (ContractsQualifiersYearId <= 0)
            {
                this.RowState = System.Data.DataRowState.Added;
                return;
            }

            // Strings compare by value, so null against an empty string counts as a change; Read
            // turns stored nulls into empty strings.
            if (this.ContractsQualifiersYearId != contractQualifier.ContractsQualifiersYearId || this.QualifierTypeId != contractQualifier.QualifierTypeId || this.ContractStagesId != contractQualifier.ContractStagesId ||
                this.Code != contractQualifier.Code || this.Comment != contractQualifier.Comment || this.Month != contractQualifier.Month || this.Year != contractQualifier.Year ||
                this.Summ != contractQualifier.Summ || this.ReestrNumber != contractQualifier.ReestrNumber)
            {
                this.RowState = DataRowState.Modified;
            }
        }

        #region IPersist

        public override void Write(Stream stream)
        {
            base.Write(stream);
            _writer.Write(this.ContractsQualifiersYearId);
            _writer.Write(this.QualifierTypeId);
            _writer.Write(this.ContractStagesId);
            _writer.Write(this.Code ?? string.Empty);
            _writer.Write(this.Comment ?? string.Empty);
            _writer.Write(this.Month);
            _writer.Write(this.Year);
            _writer.Write(this.Summ);
            _writer.Write(this.ReestrNumber ?? string.Empty);
        }

        /// <summary>
        /// Reads in exactly Write's order; a change to one method needs the same change in the
        /// other, or later fields come from the wrong bytes.
        /// </summary>
        public override void Read(Stream stream)
        {
            base.Read(stream);
            this.ContractsQualifiersYearId = _reader.ReadInt32();
            this.QualifierTypeId = _reader.ReadInt32();
            this.ContractStagesId = _reader.ReadInt32();
            this.Code = _reader.ReadString();
            this.Comment = _reader.ReadString();
            this.Month = _reader.ReadInt32();
            this.Year = _reader.ReadInt32();
            this.Summ = _reader.ReadDecimal();
            this.ReestrNumber = _reader.ReadString();
        }
        #endregion
    }
}
