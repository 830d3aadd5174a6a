/*
 * Describes one execution entry of a preliminary order together with its own edit state, and can
 * be serialized both through data contract attributes and through a hand-written binary layout.
 * The stream constructor and Write mirror each other field for field, with a presence flag before
 * each of the two dates and State stored as its integer value. GetCopy and SaveChanges let a
 * detached copy be edited and then applied back, and SaveChanges marks this instance Changed
 * unless the copy is Added.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.PreliminaryOrders
{
    [DataContract]
    public class PreliminaryOrderExecution : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "ExecutionId")]
        public int ExecutionId { get; set; }

        [DataMember(Name = "PreliminaryOrderId")]
        public int PreliminaryOrderId { get; set; }

        [DataMember(Name = "ExecutionType")]
        public int ExecutionType { get; set; }

        [DataMember(Name = "Summ")]
        public decimal Summ { get; set; }

        [DataMember(Name = "StartDate")]
        public DateTime? StartDate { get; set; }

        [DataMember(Name = "EndDate")]
        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Outside this class, the state changes only through Delete, SetUnchanged and SetChanged.
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        public PreliminaryOrderExecution()
        { }

        /// <summary>
        /// New entries start as Added, with ExecutionId left at 0 and Summ at zero.
        /// </summary>
        public PreliminaryOrderExecution(int id, int type)
        {
            PreliminaryOrderId = id;
            ExecutionType = type;
            State = UnitState.Added;
        }

        /// <summary>
        /// Layout: three Int32 values, a decimal, two flagged dates, then State as an Int32. It
        /// must stay in step with Write.
        /// </summary>
        public PreliminaryOrderExecution(Stream stream)
        {
            BinaryReader _reader = new BinaryReader(stream);

            ExecutionId = _reader.ReadInt32();
            PreliminaryOrderId = _reader.ReadInt32();
            ExecutionType = _reader.ReadInt32();
            Summ = _reader.ReadDecimal();
            
            if (_reader.ReadBoolean())
                StartDate = _reader.ReadDateTime();
          
            if (_reader.ReadBoolean())
                EndDate = _reader.ReadDateTime();
          
            // The integer is cast to UnitState as it is, so it must be a value that Write
            // produced.
            State = (UnitState)_reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            BinaryWriter _writer = new BinaryWriter(stream);

            _writer.Write(ExecutionId);
            _writer.Write(PreliminaryOrderId);
            _writer.Write(ExecutionType);
            _writer.Write(Summ);
            // The flag is always written, so Read knows whether a date follows.
            _writer.Write(StartDate.HasValue);
            if (StartDate.HasValue)
                _writer.Write(StartDate.Value);
            _writer.Write(EndDate.HasValue);
            if (EndDate.HasValue)
                _writer.Write(EndDate.Value);
            // Stored as the enum's underlying integer, which the stream constructor casts back.
            _writer.Write((int)State);
        }

        /// <summary>
        /// The object initializer can set State despite its private setter because it runs inside
        /// this class.
        /// </summary>
        public PreliminaryOrderExecution GetCopy()
        {
            return new PreliminaryOrderExecution
                {
                    ExecutionId = this.ExecutionId,
                    PreliminaryOrderId = this.PreliminaryOrderId,
                    ExecutionType = this.ExecutionType,
                    Summ = this.Summ,
                    StartDate = this.StartDate,
                    EndDate = this.EndDate,
                    State = this.State
                };
        }

        /// <summary>
        /// Copies the editable fields back from an edited copy. State is handled separately below.
        /// </summary>
        public void SaveChanges(PreliminaryOrderExecution copy)
        {
            this.ExecutionId = copy.ExecutionId;
            this.PreliminaryOrderId = copy.PreliminaryOrderId;
            this.ExecutionType = copy.ExecutionType;
            this.Summ = copy.Summ;
            this.StartDate = copy.StartDate;
            this.EndDate = copy.EndDate;

            // An Added copy leaves this State untouched; any other copy state, even Deleted, sets
            // this to Changed. For example, a copy whose state is Unchanged still makes this entry
            // Changed.
            if (copy.State != UnitState.Added)
                this.State = UnitState.Changed;
        }
    }
}
