/*
 * Represents a counterparty record that travels by data-contract serialization or by a binary
 * stream. Write and Read first hand the stream to the base class, then use its writer and reader
 * for their own fields. CreateContractCandidateDataClone stores a snapshot of the current values
 * in a private copy. SetRowStatus compares the record against that snapshot to mark the row Added
 * or Modified.
 */
using System.Data;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.Contracts.WPF
{
    /// <summary>
    /// Класс контрагенты на основании DTO Velvotra.
    /// </summary>
    [DataContract]
    public class ContractCandiddate : BaseDataClass
    {
        /// <summary>
        /// Snapshot used by SetRowStatus; it stays null until CreateContractCandidateDataClone is
        /// called and is serialized along with the record.
        /// </summary>
        [DataMember(Name = "_contractCandiddate")]
        private ContractCandiddate _contractCandiddate = null;

        [DataMember(Name = "CandidateId")]
        public int CandidateId { get; set; }
        [DataMember(Name = "CandidateName")]
        public string CandidateName { get; set; }
        [DataMember(Name = "CandidateAddress")]
        public string CandidateAddress { get; set; }
        [DataMember(Name = "INN")]
        public string INN { get; set; }
        [DataMember(Name = "KPP")]
        public string KPP { get; set; }
        [DataMember(Name = "Phone")]
        public string Phone { get; set; }

        /// <summary>
        /// Runs the parameterless constructor first, then fills the base and own fields from the
        /// stream.
        /// </summary>
        protected ContractCandiddate(Stream stream) : this()
        {
            Read(stream);
        }
        public ContractCandiddate()
        {
        }

        /// <summary>
        /// Запись данных
        /// </summary>
        public override void Write(Stream stream)
        {
            // Base fields go first, so Read must consume the same sequence in the same order.
            base.Write(stream);
            _writer.Write(this.CandidateId);
            _writer.Write(this.CandidateName);
            _writer.Write(this.CandidateAddress);
            _writer.Write(this.INN);
            _writer.Write(this.KPP);
            _writer.Write(this.Phone);
           
        }
        /// <summary>
        /// Чтение данных
        /// </summary>
        public override void Read(Stream stream)
        {
            base.Read(stream);
            // Order mirrors Write exactly; changing one without the other misaligns every later
            // field.
            CandidateId= _reader.ReadInt32();
            CandidateName = _reader.ReadString();
            CandidateAddress = _reader.ReadString();
            INN = _reader.ReadString();
            KPP = _reader.ReadString();
            Phone = _reader.ReadString();
        }

        /// <summary>
        /// Метод для создания для нового Клона контрагента из Договора
        /// </summary>
        public void CreateContractCandidateDataClone()
        {
            // An existing snapshot is reused, so repeated calls overwrite it instead of allocating
            // a new one.
            if (_contractCandiddate == null)
            {
                _contractCandiddate = new ContractCandiddate();
            }
            // Passes this instance and the snapshot to the base CopyData to refresh the snapshot
            // with current values.
            this.CopyData(this, _contractCandiddate);
        }
        public void SetRowStatus()
        {
            // Deleted rows keep their state no matter what changed.
            if (this.RowState != DataRowState.Deleted)
            {
                // A non-positive id means the record was never stored, so CandidateId 0 gives
                // Added even when a snapshot exists.
                if (this.CandidateId <= 0)
                {
                    this.RowState = DataRowState.Added;
                   
                }
                else if (_contractCandiddate != null)
                {
                    // Any differing field gives Modified, e.g. only Phone changed. With no
                    // differences or no snapshot, RowState keeps its previous value.
                    if (this.CandidateAddress != _contractCandiddate.CandidateAddress ||
                        this.CandidateId != _contractCandiddate.CandidateId ||
                        this.CandidateName != _contractCandiddate.CandidateName ||
                        this.INN != _contractCandiddate.INN ||
                        this.KPP != _contractCandiddate.KPP ||
                        this.Phone != _contractCandiddate.Phone)
                        this.RowState = DataRowState.Modified;
                }
            }
        }
    }
}
