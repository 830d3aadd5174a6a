/*
 * Describes a plan edit summary (an id, text, a kind and two flags) that can be written alone or
 * as a list item. The stream constructor delegates to Read. OutRead builds a fresh instance from
 * the stream, so an existing instance can produce new ones without being changed itself.
 */
namespace Velvotra.Messages.Entities.Plan.Plan2014 {
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using ISerializable = Velvotra.Serialization.ISerializable;
    using Velvotra.Serialization;

    [DataContract]
    public class PlanEditRezume : ISerializableListItem, ISerializable {

        [DataMember(Name = "Id")]
        public int Id { get; set; }

        [DataMember(Name = "Text")]
        public string Text { get; set; }

        [DataMember(Name = "RezumeType")]
        public RezumeType Type { get; set; }

        [DataMember(Name = "Economy")]
        public bool Economy { get; set; }

        [DataMember(Name = "FailedCompetition")]
        public bool FailedCompetition { get; set; }


        /// <summary>
        /// A default instance has type Either (1) rather than the enum's zero value, Change.
        /// </summary>
        public PlanEditRezume() {
            Type = RezumeType.Either;
        }

        /// <summary>
        /// Economy and FailedCompetition stay false; only the id, text and type are set.
        /// </summary>
        public PlanEditRezume(int id, string text, RezumeType type = RezumeType.Either) {
            Id = id;
            Text = text;
            Type = type;
        }

        public PlanEditRezume(Stream stream) {
            Read(stream);
        }
        public void Write(Stream stream) {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            writer.Write(Text);
            // The type travels as its int value, so Cancel is written as 2. Read casts it back
            // without a range check, so an unknown number yields an unnamed enum value.
            writer.Write((int)Type);
            writer.Write(Economy);
            writer.Write(FailedCompetition);
        }
        
        public void Read(Stream stream) {
            BinaryReader reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            Text = reader.ReadString();
            Type = (RezumeType)reader.ReadInt32();
            Economy = reader.ReadBoolean();
            FailedCompetition = reader.ReadBoolean();
        }

        public ISerializableListItem OutRead(Stream stream) {
            return new PlanEditRezume(stream);
        }

        public enum RezumeType {
            Change = 0,
            Either = 1,
            Cancel = 2,
            // имена, под которыми окно строки плана (PlanPosEdit) читает те же типы
            ModifyingRezume = Change,
            CancellationApprovalRezume = Cancel
        }
    }
}
