/*
 * Links a plan position to a cross link by their ids and a name, and tracks edits in State.
 * Setters call SetChanged only when the value differs, a new instance starts as Added, and Delete
 * marks it Deleted. Write and the stream constructor exchange the fields in one fixed order.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Plan
{
    [DataContract]
    public class PlanPosCrossLink : ISerializable
    {
        /// <summary>
        /// Both ids start at -1 until they are set or read from a stream.
        /// </summary>
        [DataMember(Name = "_planPosId")]
        private int _planPosId = -1;

        [DataMember(Name = "_crossLinkId")]
        private int _crossLinkId = -1;

        [DataMember(Name = "_name")]
        private string _name = string.Empty;

        [DataMember(Name = "PlanPosId")]
        public int PlanPosId
        {
            get { return _planPosId; }
            set
            {
                // Because SetChanged guards only Added, editing a Deleted link through these
                // setters turns it into Changed.
                if (_planPosId != value)
                {
                    SetChanged();
                }
                _planPosId = value;
            }
        }

        [DataMember(Name = "CrossLinkId")]
        public int CrossLinkId
        {
            get { return _crossLinkId; }
            set
            {
                if (_crossLinkId != value)
                {
                    SetChanged();
                }
                _crossLinkId = value;
            }
        }

        [DataMember(Name = "Name")]
        public string Name
        {
            get => _name;
            set
            {
                if (!string.Equals(_name, value))
                {
                    SetChanged();
                }
                _name = value;
            }
        }

        [DataMember(Name = "State")]
        public UnitState State { get; set; }

        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void SetChanged()
        {
            if (State != UnitState.Added)
                State = UnitState.Changed;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        #region -- ISerializable --

        public PlanPosCrossLink()
        {
            State = UnitState.Added;
        }

        /// <summary>
        /// Reads the cross link id before the plan position id, matching Write rather than the
        /// field declaration order. The default constructor does not run, so State is taken from
        /// the stream.
        /// </summary>
        public PlanPosCrossLink(Stream stream)
        {
            var reader = new BinaryReader(stream);
            _crossLinkId = reader.ReadInt32();
            _planPosId = reader.ReadInt32();
            _name = reader.ReadString();
            State = (UnitState) reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(_crossLinkId);
            writer.Write(_planPosId);
            writer.Write(_name ?? string.Empty);
            writer.Write((int) State);
        }

        #endregion

        /// <summary>
        /// Copies through the backing fields, so no SetChanged runs; Undefined keeps this link's
        /// State, and any other value replaces it.
        /// </summary>
        public PlanPosCrossLink GetCopy(UnitState state = UnitState.Undefined)
        {
            return new PlanPosCrossLink
            {
                _crossLinkId = _crossLinkId,
                _name = _name,
                _planPosId = _planPosId,
                State = state == UnitState.Undefined ? State : state
            };
        }
    }
}
