/*
 * Stores a plan status name, a value and two boolean flags. It writes them to, or reads them from,
 * a binary stream in one fixed order: name, value, then AvailableForChanges and
 * AvailableForChangesInDogovor.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Plan.Plan2014 {
    [DataContract]
    public class PlanStatus : ISerializable {

        [DataMember(Name = "_name")]
        private string _name;

        [DataMember(Name = "_value")]
        private string _value;

        [DataMember(Name = "_availableForChanges")]
        private bool _availableForChanges;

        [DataMember(Name = "_availableForChangesInDogovor")]
        private bool _availableForChangesInDogovor;

        /// <summary>
        /// There is no parameterless constructor, so code must create a status either with all four
        /// values or from a stream.
        /// </summary>
        public PlanStatus(string name, string value, bool availableForChanges, bool availableForChangesInDogovor) {
            _name = name;
            _value = value;
            _availableForChanges = availableForChanges;
            _availableForChangesInDogovor = availableForChangesInDogovor;
        }

        /// <summary>
        /// Reads two length-prefixed strings and two one-byte bools, and stores the values straight
        /// into the fields.
        /// </summary>
        public PlanStatus(Stream stream) {
            BinaryReader reader = new BinaryReader(stream);
            _name = reader.ReadString();
            _value = reader.ReadString();
            _availableForChanges = reader.ReadBoolean();
            _availableForChangesInDogovor = reader.ReadBoolean();
        }

        /// <summary>
        /// These setters store values directly; unlike the plan-position entities, a status keeps
        /// no change state.
        /// </summary>
        [DataMember(Name = "Name")]
        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        [DataMember(Name = "Value")]
        public string Value {
            get { return _value; }
            set { _value = value; }
        }

        [DataMember(Name = "AvailableForChanges")]
        public bool AvailableForChanges {
            get { return _availableForChanges; }
            set { _availableForChanges = value; }
        }

        [DataMember(Name = "AvailableForChangesInDogovor")]
        public bool AvailableForChangesInDogovor {
            get { return _availableForChangesInDogovor; }
            set { _availableForChangesInDogovor = value; }
        }

        public void Write(Stream stream) {
            BinaryWriter writer = new BinaryWriter(stream);
            // Name and value must be non-null, because BinaryWriter.Write(string) throws on null;
            // the other entities substitute empty strings instead.
            writer.Write(this._name);
            writer.Write(this._value);
            writer.Write(_availableForChanges);
            writer.Write(_availableForChangesInDogovor);
        }
    }
}
