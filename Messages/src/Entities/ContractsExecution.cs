/*
 * Records the execution of a contract: the execution date, a ground, a supporting document's
 * number, date and details, the amount and an optional second amount, plus an edit status in
 * State. The contract-id constructor stamps the current local time and marks the record Added, and
 * Delete, SetChanged and SetUnchanged move State later. The stream constructor and Write form one
 * binary layout. Both dates travel as ticks with zero for null, and SummOOS is preceded by a flag
 * telling whether it is present.
 */
using System;
using System.Runtime.Serialization;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class ContractsExecution : ISerializable
    {
        [DataMember] 
        int _id = -1;

        [DataMember] 
        int _contractsId = -1;

        [DataMember] 
        DateTime? _dateExecution = null;

        [DataMember] 
        string _ground = string.Empty;

        [DataMember]
        string _executionDocumentNumber = string.Empty;

        [DataMember]
        DateTime? _executionDocumentDate;

        [DataMember] 
        decimal _summ;

        /// <summary>
        /// Null means no value; in the binary form only the presence flag is written then.
        /// </summary>
        [DataMember]
        decimal? _summOOS;

        [DataMember]
        string _documentDetails;
                
        [DataMember(Name = "Id")]
        public int Id { get { return _id; } set { _id = value; } }

        [DataMember(Name = "ContractsId")]
        public int ContractsId
        {
            get { return _contractsId; }
            set { _contractsId = value; }
        }

        [DataMember(Name = "DateExecution")]
        public DateTime? DateExecution
        {
            get { return _dateExecution; }
            set { _dateExecution = value; }
        }

        [DataMember(Name = "Ground")]
        public string Ground
        {
            get { return _ground; }
            set { _ground = value; }
        }
        
        [DataMember(Name = "ExecutionDocumentNumber")]
        public string ExecutionDocumentNumber
        {
            get { return _executionDocumentNumber; }
            set { _executionDocumentNumber = value; }
        }

        [DataMember(Name = "ExecutionDocumentDate")]
        public DateTime? ExecutionDocumentDate
        {
            get { return _executionDocumentDate; }
            set { _executionDocumentDate = value; }
        }

        [DataMember(Name = "Summ")]
        public decimal Summ
        {
            get { return _summ; }
            set { _summ = value;  }
        }

        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        [DataMember(Name = "SummOOS")]
        public decimal? SummOOS
        {
            get { return _summOOS; }
            set { _summOOS = value; }
        }

        [DataMember(Name = "DocumentDetails")]
        public string DocumentDetails 
        { 
            get { return _documentDetails; }
            set { _documentDetails = value; }
        }

        public ContractsExecution() { }

        public ContractsExecution(int contractsId)
        {
            _contractsId    = contractsId;
            // DateTime.Now gives local time, but only ticks are stored, so the value reads back
            // with DateTimeKind.Unspecified.
            _dateExecution  = DateTime.Now;
            State           = UnitState.Added;
        }


        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        public ContractsExecution(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            _id             = reader.ReadInt32();
            _contractsId    = reader.ReadInt32();
            // This variable is reused for both dates below. Zero ticks give null, so a stored
            // DateTime.MinValue also reads back as null.
            long dateCloseTicks = reader.ReadInt64();
            if (dateCloseTicks == 0)
            {
                _dateExecution = null;
            }
            else
            {
                _dateExecution = new DateTime(dateCloseTicks);
            }
            _ground = reader.ReadString();
            _executionDocumentNumber = reader.ReadString();
            dateCloseTicks = reader.ReadInt64();
            if (dateCloseTicks == 0)
            {
                _executionDocumentDate = null;
            }
            else
            {
                _executionDocumentDate = new DateTime(dateCloseTicks);
            }
            _summ   = reader.ReadDecimal();
            // Write uses an empty-string fallback here, so a null DocumentDetails reads back as
            // empty.
            _documentDetails = reader.ReadString();
            bool hasSummOOS = reader.ReadBoolean();
            // When the flag is false no decimal follows, and _summOOS keeps its default of null.
            if (hasSummOOS)
            {
                _summOOS = reader.ReadDecimal();
            }
            // State is read after the optional decimal, so the presence flag must match what Write
            // did or State is taken from the wrong bytes.
            State           = (UnitState)reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_id);
            writer.Write(_contractsId);
            writer.Write(_dateExecution.HasValue ? _dateExecution.Value.Ticks : 0);
            writer.Write(_ground);
            writer.Write(_executionDocumentNumber);
            writer.Write(_executionDocumentDate.HasValue ? _executionDocumentDate.Value.Ticks : 0);
            writer.Write(_summ);
            writer.Write(_documentDetails ?? string.Empty);
            // Example: a SummOOS of 150.00 writes true and then the decimal, while null writes
            // only false, keeping the layout one value shorter.
            writer.Write(_summOOS.HasValue);
            if (_summOOS.HasValue)
            {
                writer.Write(_summOOS.Value);
            }
            writer.Write((int)State);
        }
    }
}
