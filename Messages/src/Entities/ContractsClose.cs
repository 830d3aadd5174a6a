/*
 * Records the closing of a contract (date, ground and two amounts) together with an edit status in
 * State, and copies itself to and from a binary stream. The contract-id constructor stamps the
 * current local time and marks the record Added. The stream constructor and Write must agree field
 * for field, and an absent close date is carried as zero ticks.
 */
using System;
using System.Runtime.Serialization;
using System.IO;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class ContractsClose : ISerializable
    {
        [DataMember]
        int _id = -1;

        [DataMember]
        int _contractsId = -1;

        [DataMember]
        DateTime? _dateClose = null;

        [DataMember]
        string _ground = string.Empty;

        [DataMember]
        decimal _summ;

        [DataMember]
        decimal _terminationSumm;
                
        [DataMember(Name = "Id")]
        public int Id { get { return _id; } set { _id = value; } }

        [DataMember(Name = "ContractsId")]
        public int ContractsId
        {
            get { return _contractsId; }
            set { _contractsId = value; }
        }

        [DataMember(Name = "DateClose")]
        public DateTime? DateClose
        {
            get { return _dateClose; }
            set { _dateClose = value; }
        }

        [DataMember(Name = "Ground")]
        public string Ground
        {
            get { return _ground; }
            set { _ground = value; }
        }

        [DataMember(Name = "Summ")]
        public decimal Summ
        {
            get { return _summ; }
            set { _summ = value;  }
        }

        [DataMember(Name = "TerminationSumm")]
        public decimal TerminationSumm
        {
            get { return _terminationSumm; }
            set { _terminationSumm = value; }
        }

        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        public ContractsClose() { }

        public ContractsClose(int contractsId)
        {
            _contractsId    = contractsId;
            // DateTime.Now gives local time, but only ticks are stored, so after a binary round
            // trip the date comes back with DateTimeKind.Unspecified.
            _dateClose      = DateTime.Now;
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

        public ContractsClose(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            _id             = reader.ReadInt32();
            _contractsId    = reader.ReadInt32();
            long dateCloseTicks = reader.ReadInt64();
            // Zero ticks stand for null, so a stored DateTime.MinValue would also come back as
            // null.
            if (dateCloseTicks == 0)
            {
                _dateClose = null;
            }
            else
            {
                _dateClose = new DateTime(dateCloseTicks);
            }

            _ground = reader.ReadString();
            _summ   = reader.ReadDecimal();
            _terminationSumm = reader.ReadDecimal();
            // State is the last value in the layout, and the cast applies to whatever integer was
            // written without any range check.
            State           = (UnitState)reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_id);
            writer.Write(_contractsId);
            writer.Write(_dateClose.HasValue ? _dateClose.Value.Ticks : 0);
            // A null ground is stored as empty, so it reads back as an empty string.
            writer.Write(_ground ?? string.Empty);
            writer.Write(_summ);
            writer.Write(_terminationSumm);
            writer.Write((int)State);
        }
    }
}
