/*
 * Records one execution entry of a contract: a date, ground text, a sum, a qualifier code and a
 * payment order, plus ids and a State telling whether the entry was added, changed, deleted or
 * left unchanged. New entries come from the contract-id constructor or from Copy, and both are
 * marked Added. Other State changes go through Delete, SetChanged and SetUnchanged. The binary
 * layout stores the nullable date as ticks, with 0 meaning no date, and the Stream constructor
 * must read the same sequence Write produces.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class DogovorExecution : ISerializable
    {
        [DataMember(Name = "_id")]
        private int _id = -1;

        [DataMember(Name = "_dogovorId")]
        private int _dogovorId = -1;

        [DataMember(Name = "_dateExecution")]
        private DateTime? _dateExecution = null;

        [DataMember(Name = "_ground")]
        private string _ground = string.Empty;

        [DataMember(Name = "_summ")]
        private decimal _summ = 0;

        [DataMember(Name = "_qualifierCode")]
        private string _qualifierCode = string.Empty;

        /// <summary>
        /// Unlike the other strings, _paymentOrder has no default; Write turns null into an empty
        /// string, so a null value reads back as empty.
        /// </summary>
        private string _paymentOrder;

        [DataMember(Name = "Id")]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [DataMember(Name = "DogovorId")]
        public int DogovorId
        {
            get { return _dogovorId; }
            set { _dogovorId = value; }
        }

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

        [DataMember(Name = "Summ")]
        public decimal Summ
        {
            get { return _summ; }
            set { _summ = value; }
        }

        [DataMember(Name = "QualifierCode")]
        public string QualifierCode
        {
            get { return _qualifierCode; }
            set { _qualifierCode = value; }
        }

        [DataMember(Name = "PaymentOrder")]
        public string PaymentOrder
        {
            get { return _paymentOrder; }
            set { _paymentOrder = value; }
        }

        [DataMember(Name = "State")]
        public UnitState State
        {
            get;
            private set;
        }

        public DogovorExecution()
        {
            
        }

        /// <summary>
        /// Starts a new entry for the given contract, dated with the current local time and marked
        /// Added; Id stays at -1.
        /// </summary>
        public DogovorExecution(int dogovorId)
        {
            _dogovorId = dogovorId;
            _dateExecution = DateTime.Now;
            State = UnitState.Added;
        }

        /// <summary>
        /// Copies the content fields but not Id, which stays at its -1 default, and marks the copy
        /// Added, so it counts as a new entry rather than an edit of the original; State can be set
        /// in the initializer because the private setter is visible inside the class.
        /// </summary>
        public DogovorExecution Copy()
        {
            return
                new DogovorExecution()
                {
                    DogovorId = DogovorId,
                    DateExecution = DateExecution,
                    Ground = Ground,
                    Summ = Summ,
                    QualifierCode = QualifierCode,
                    PaymentOrder = PaymentOrder,
                    State = UnitState.Added
                };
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
        /// A stored tick count of 0 means no date. DateTime.MinValue also has 0 ticks, so it reads
        /// back as null. The DateTime kind is not stored, so a value taken from DateTime.Now comes
        /// back with Unspecified kind.
        /// </summary>
        public DogovorExecution(Stream stream)
        {
            BinaryReader sr = new BinaryReader(stream);
            _id = sr.ReadInt32();
            _dogovorId = sr.ReadInt32();
            long ticks = sr.ReadInt64();
            if (ticks == 0)
            {
                _dateExecution = null;
            }
            else
            {
                _dateExecution = new DateTime(ticks);
            }

            _ground = sr.ReadString();
            _summ = sr.ReadDecimal();
            _qualifierCode = sr.ReadString();
            _paymentOrder = sr.ReadString();

            State = (UnitState)sr.ReadInt32();
        }

        public void Write(Stream stream)
        {
            BinaryWriter sw = new BinaryWriter(stream);
            sw.Write(_id);
            sw.Write(_dogovorId);
            // Encodes the date as its tick count, or 0 when there is none; e.g. no date writes 0L,
            // and the reader turns that back into null.
            sw.Write(_dateExecution != null ? _dateExecution.Value.Ticks : 0);
            sw.Write(_ground);
            sw.Write(_summ);
            sw.Write(_qualifierCode);
            sw.Write(_paymentOrder ?? string.Empty);
            // State goes last as an int, and the reader casts it back in the same position.
            sw.Write((int)State);
        }

    }
}
