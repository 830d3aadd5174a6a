/*
 * Links a plan position to a preference, holding the preference text, a type and a comment, and
 * tracks a lifecycle state. Only the Comment setter feeds SetState, which marks the link Changed
 * when the value really differs and the link is neither Added nor Deleted. The other properties
 * change without tracking. The comment is not a data-contract member, yet the binary Write and the
 * stream constructor carry it.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities.Plan.Plan2014 {
    [DataContract]
    public class PlanPreferenceCrossLink : ISerializable {

        private string _comment;

        [DataMember(Name = "PlanPosId")]
        public int PlanPosId { get; set; }

        [DataMember(Name = "PreferenceId")]
        public int PreferenceId { get; set; }

        [DataMember(Name = "PreferenceText")]
        public string PreferenceText { get; set; }

        [DataMember(Name = "Type")]
        public PreferenceType Type { get; set; }

        [DataMember(Name = "State")]
        public UnitState State { get; set; }

        public string Comment {
            get { return _comment; }
            set {
                SetState(_comment, value);
                _comment = value;
            }
        }

        public bool IsDeleted {
            get { return State == UnitState.Deleted; }
        }

        public bool IsNew {
            get { return State == UnitState.Added; }
        }

        /// <summary>
        /// object.Equals treats two nulls as equal and compares strings by content, so setting "a"
        /// over "a", or null over null, leaves State alone.
        /// </summary>
        private void SetState<T>(T oldValue, T newValue) {
            if (!object.Equals(oldValue, newValue) && this.State != UnitState.Added && this.State != UnitState.Deleted) {
                this.State = UnitState.Changed;
            }
        }

        public void Delete() {
            this.State = UnitState.Deleted;
        }

        public void SetUnchanged() {
            this.State = UnitState.Unchanged;
        }


        public PlanPreferenceCrossLink() { }


        public PlanPreferenceCrossLink(int planPosId, int preferenceId, string preferenceText, PreferenceType type) {
            this.PlanPosId = planPosId;
            this.PreferenceId = preferenceId;
            this.PreferenceText = preferenceText;
            this.Type = type;
            this.State = UnitState.Added;
        }

        /// <summary>
        /// The comment is assigned to the field rather than the property, so reading from a stream
        /// never marks the link Changed.
        /// </summary>
        public PlanPreferenceCrossLink(Stream stream) {
            BinaryReader reader = new BinaryReader(stream);
            this.PlanPosId = reader.ReadInt32();
            this.PreferenceId = reader.ReadInt32();
            this.PreferenceText = reader.ReadString();
            this._comment = reader.ReadString();
            this.Type = (PreferenceType)reader.ReadInt32();
            this.State = (UnitState)reader.ReadInt32();
        }

        public void Write(Stream stream) {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(this.PlanPosId);
            writer.Write(this.PreferenceId);
            // Null PreferenceText and a null comment are written as empty strings. After a round
            // trip they read back as "", so setting Comment to "" then flags no change.
            writer.Write(this.PreferenceText ?? string.Empty);
            writer.Write(this._comment ?? string.Empty);
            writer.Write((int)this.Type);
            writer.Write((int)this.State);
        }

        /// <summary>
        /// The comment is copied through its field, bypassing SetState.
        /// </summary>
        public PlanPreferenceCrossLink GetCopy() {
            PlanPreferenceCrossLink copy = new PlanPreferenceCrossLink() {
                PlanPosId = this.PlanPosId,
                PreferenceId = this.PreferenceId,
                PreferenceText = this.PreferenceText,
                _comment = this._comment,
                Type = this.Type,
                State = this.State,
            };
            return copy;
        }
    }
}
