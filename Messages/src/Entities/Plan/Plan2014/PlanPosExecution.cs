/*
 * Models one execution stage of a plan position (stage number, date range, sum, quantity, price, a
 * unit id, text and a type number) with change tracking. Most setters compare the new value with
 * the stored one and call SetChanged before storing it. State moves to Changed unless the item is
 * Added, and SetUnchanged resets it. The stream constructor and GetCopy fill the backing fields
 * directly, so they never trigger tracking. Write and the stream constructor share one field
 * order, with a presence flag before each nullable value.
 */
namespace Velvotra.Messages.Entities.Plan.Plan2014 {
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using ISerializable = Velvotra.Serialization.ISerializable;
    using Velvotra.Common;
    using Velvotra.Serialization;

    /// <summary>
    /// Этапы исполнения
    /// </summary>
    [DataContract]
    public class PlanPosExecution : ISerializable {

        [DataMember(Name = "_id")]
        private int _id;

        [DataMember(Name = "_planPosId")]
        private int? _planPosId;

        [DataMember(Name = "_stagesNumber")]
        private int? _stagesNumber;

        [DataMember(Name = "_startDate")]
        private DateTime? _startDate;

        [DataMember(Name = "_endDate")]
        private DateTime? _endDate;

        [DataMember(Name = "_summ")]
        private decimal _summ;

        [DataMember(Name = "_quantity")]
        private decimal _quantity;

        [DataMember(Name = "_price")]
        private decimal _price;

        [DataMember(Name = "_enumOKEUId")]
        private int? _enumOKEUId;

        [DataMember(Name = "_text")]
        private string _text;

        [DataMember(Name = "_executionType")]
        private int _executionType;


        /// <summary>
        /// ID and PlanPosId are set without change tracking, so assigning them never alters State.
        /// </summary>
        [DataMember(Name = "ID")]
        public int ID {
            get { return _id; }
            set {  _id = value; }
        }

        [DataMember(Name = "PlanPosId")]
        public int? PlanPosId {
            get { return _planPosId; }
            set { _planPosId = value; }
        }

        [DataMember(Name = "StagesNumber")]
        public int? StagesNumber {
            get { return _stagesNumber; }
            set {
                // Lifted comparison treats two nulls as equal, so setting null over null flags
                // nothing, while null versus 3 counts as a change.
                if (_stagesNumber != value) SetChanged();
                _stagesNumber = value;
            }
        }

        [DataMember(Name = "StartDate")]
        public DateTime? StartDate {
            get { return _startDate; }
            set {
                if (_startDate != value) SetChanged();
                _startDate = value;
            }
        }

        [DataMember(Name = "EndDate")]
        public DateTime? EndDate {
            get { return _endDate; }
            set {
                if (_endDate != value) SetChanged();
                _endDate = value;
            }
        }

        [DataMember(Name = "Text")]
        public string Text {
            get { return _text; }
            // String inequality compares content, so assigning an equal string built elsewhere
            // does not mark the item changed.
            set { if (_text != value ) SetChanged();_text = value; }
        }

        [DataMember(Name = "State")]
        public UnitState State { get; set; }

        /// <summary>
        /// An Added item stays Added; any other state, Deleted included, becomes Changed.
        /// </summary>
        public void SetChanged() {
            if (State == UnitState.Added) return;
            State = UnitState.Changed;
        }

        public void SetUnchanged() {
            State = UnitState.Unchanged;
        }

        [DataMember(Name = "FullName")]
        public string FullName {
            get {
                // Without a stage number the text is empty. A missing date leaves its slot blank,
                // so stage 2 with no end date ends in "до " followed by nothing. Dates use the
                // current culture's short format.
                if (!_stagesNumber.HasValue) return string.Empty;
                return string.Format("Этап № {0}, срок исполнения от {1} до {2}", _stagesNumber.Value, _startDate?.ToShortDateString() ?? string.Empty, _endDate?.ToShortDateString() ?? string.Empty);
            }
        }

        [DataMember(Name = "Summ")]
        public decimal Summ {
            get { return _summ; }
            set
            {
                // Negative sums are clamped to zero before the comparison, so setting -5 when the
                // sum is already 0 stores 0 and flags no change.
                if (value < 0) value = 0;
                if (_summ != value) SetChanged();
                _summ = value;
            }
        }

        [DataMember(Name = "Quantity")]
        public decimal Quantity {
            get { return _quantity; }
            set { if (_quantity != value) SetChanged(); _quantity = value; }
        }

        [DataMember(Name = "Price")]
        public decimal Price {
            get { return _price; }
            set { if (_price != value) SetChanged();  _price = value; }
        }

        [DataMember(Name = "EnumOKEUId")]
        public int? EnumOKEUId {
            get { return _enumOKEUId; }
            set { if (_enumOKEUId != value) SetChanged(); _enumOKEUId = value; }
        }

        [DataMember(Name = "ExecutionType")]
        public int ExecutionType {
            get { return _executionType; }
            set { if (_executionType != value) SetChanged();_executionType = value; }
        }


        public PlanPosExecution() { }

        /// <summary>
        /// StartDate and EndDate go through their setters, which may call SetChanged. State is
        /// assigned last, so the item ends up Added whatever those calls did.
        /// </summary>
        public PlanPosExecution(int id, int planPosId, int stagesNumber, DateTime? start, DateTime? end) {
            _id = id;
            _planPosId = planPosId;
            _stagesNumber = stagesNumber;
            StartDate = start;
            EndDate = end;
            this.State = UnitState.Added;
        }

        /// <summary>
        /// Same as the constructor above, but leaves ID at 0.
        /// </summary>
        public PlanPosExecution(int planPosId, int stagesNumber, DateTime? start, DateTime? end) {
            _planPosId = planPosId;
            _stagesNumber = stagesNumber;
            StartDate = start;
            EndDate = end;
            this.State = UnitState.Added;
        }

        /// <summary>
        /// Creates an Added stage with only the position set; all other values keep their defaults.
        /// </summary>
        public PlanPosExecution(int planPosId) {
            _planPosId = planPosId;
            this.State = UnitState.Added;
        }

        /// <summary>
        /// Each nullable is preceded by a bool that says whether a value follows. The decimals come
        /// as sum, price, quantity, which differs from their declaration order. ReadDateTime must
        /// stay paired with the Write(DateTime) call used in Write.
        /// </summary>
        public PlanPosExecution(Stream stream) {
            BinaryReader reader = new BinaryReader(stream);
            this._id = reader.ReadInt32();
            if (reader.ReadBoolean()) {
                _planPosId = reader.ReadInt32();
            }
            if (reader.ReadBoolean()) {
                this._stagesNumber = reader.ReadInt32();
            }
            if (reader.ReadBoolean()) {
                this._startDate = reader.ReadDateTime();
            }
            if (reader.ReadBoolean()) {
                this._endDate = reader.ReadDateTime();
            }
            _summ = reader.ReadDecimal();
            _price = reader.ReadDecimal();
            _quantity = reader.ReadDecimal();
            if (reader.ReadBoolean()) {
                _enumOKEUId = reader.ReadInt32();
            }
            _executionType = reader.ReadInt32();
            _text = reader.ReadString();
            // State is taken from the stream as written, so a stage keeps its tracked state across
            // the round trip.
            this.State = (UnitState)reader.ReadInt32();
        }

        public void Write(Stream stream) {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(this._id);
            writer.Write(_planPosId.HasValue);
            if (_planPosId.HasValue) {
                writer.Write(_planPosId.Value);
            }
            writer.Write(_stagesNumber.HasValue);
            if (_stagesNumber.HasValue) {
                writer.Write(_stagesNumber.Value);
            }
            writer.Write(_startDate.HasValue);
            if (_startDate.HasValue) {
                writer.Write(_startDate.Value);
            }
            writer.Write(_endDate.HasValue);
            if (_endDate.HasValue) {
                writer.Write(_endDate.Value);
            }
            writer.Write(_summ);
            writer.Write(_price);
            writer.Write(_quantity);
            writer.Write(_enumOKEUId.HasValue);
            if (_enumOKEUId.HasValue) {
                writer.Write(_enumOKEUId.Value);
            }
            writer.Write(_executionType);
            // Null text is written as an empty string, so it reads back as "" rather than null.
            writer.Write(_text ?? string.Empty);
            writer.Write((int)this.State);
        }

        /// <summary>
        /// Assigning the backing fields in the initializer skips the setters, so the copy's State
        /// is exactly the original's. Every copied value is a value type or an immutable string.
        /// </summary>
        public PlanPosExecution GetCopy() {
            PlanPosExecution copy = new PlanPosExecution() {
                _id = this._id,
                _price = this._price,
                _planPosId = this._planPosId,
                _quantity = this._quantity,
                _summ = this._summ,
                _endDate = this._endDate,
                _enumOKEUId = this._enumOKEUId,
                _stagesNumber = this._stagesNumber,
                _startDate = this._startDate,
                _executionType = this._executionType,
                _text = this._text,
                State = this.State
            };
            return copy;
        }
    }
}
