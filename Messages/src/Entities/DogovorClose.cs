/*
 * Holds one closing record for a contract id: its own id, the contract id, an optional close date,
 * a Ground text, two sums and a UnitState. The record travels either as data-contract members or
 * in a hand-written binary form, and the stream constructor must read fields in exactly the order
 * Write emits them. The setters only store values and never touch State, so callers change State
 * through Delete, SetChanged, SetUnchanged or direct assignment.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class DogovorClose : ISerializable
    {
        /// <summary>
        /// Stays -1 until it is assigned or read from a stream; the dogovorId constructor leaves it
        /// at -1.
        /// </summary>
        [DataMember(Name = "_id")]
        private int _id = -1;
        [DataMember(Name = "_dogovorId")]
        private int _dogovorId = -1;
        [DataMember(Name = "_dateClose")]
        private DateTime? _dateClose = null;
        [DataMember(Name = "_ground")]
        private string _ground = string.Empty;
        [DataMember(Name = "_summ")]
        private decimal _summ = 0M;
        [DataMember(Name = "_terminationSumm")]
        private decimal _terminationSumm = 0M;

        [DataMember(Name = "Id")]
        public int Id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                }
            }
        }
        [DataMember(Name = "DogovorId")]
        public int DogovorId
        {
            get { return _dogovorId; }
            set
            {
                if (_dogovorId != value)
                {
                    _dogovorId = value;
                }
            }
        }
        [DataMember(Name = "DateClose")]
        public DateTime? DateClose
        {
            get { return _dateClose; }
            set
            {
                if (_dateClose != value)
                {
                    _dateClose = value;
                }
            }
        }
        [DataMember(Name = "Ground")]
        public string Ground
        {
            get { return _ground; }
            set
            {
                if (_ground != value)
                {
                    _ground = value;
                }
            }
        }
        [DataMember(Name = "Summ")]
        public decimal Summ
        {
            get { return _summ; }
            set
            {
                if (_summ != value)
                {
                    _summ = value;
                }
            }
        }
        [DataMember(Name = "TerminationSumm")]
        public decimal TerminationSumm
        {
            get { return _terminationSumm; }
            set
            {
                if (_terminationSumm != value)
                {
                    _terminationSumm = value;
                }
            }
        }
        /// <summary>
        /// No setter in this class updates it; it is written last, as an Int32.
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get; set; }

        public DogovorClose()
        {
        }

        /// <summary>
        /// Starts a new record for the given contract: the close date is set to local DateTime.Now,
        /// State becomes Added, and Id keeps its -1 default.
        /// </summary>
        public DogovorClose(int dogovorId)
        {
            _dogovorId = dogovorId;
            _dateClose = DateTime.Now;
            State = UnitState.Added;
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

        /// <summary>
        /// Reads an Int32 id, an Int32 contract id, Int64 ticks, a string, two decimals and an
        /// Int32 state, matching Write field for field; a change to either side must be mirrored in
        /// the other.
        /// </summary>
        public DogovorClose(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            this._id = reader.ReadInt32();
            this._dogovorId = reader.ReadInt32();
            long l = reader.ReadInt64();
            // Zero ticks stands for a missing date, so a DateClose equal to DateTime.MinValue
            // reads back as null; restored dates have DateTimeKind.Unspecified because only ticks
            // are stored.
            if (l == 0L)
                this._dateClose = null;
            else
                this._dateClose = new DateTime(l);
            this._ground = reader.ReadString();
            this._summ = reader.ReadDecimal();
            this._terminationSumm = reader.ReadDecimal();
            this.State = (UnitState)reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(this._id);
            writer.Write(this._dogovorId);
            writer.Write(this._dateClose.HasValue ? this._dateClose.Value.Ticks : 0L);
            // BinaryWriter cannot write a null string, so a null Ground is stored as empty and
            // reads back as empty.
            writer.Write(this._ground ?? string.Empty);
            writer.Write(this._summ);
            writer.Write(this._terminationSumm);
            writer.Write((int)State);
        }
    }
}
