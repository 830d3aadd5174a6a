/*
 * Describes one candidate's outcome in a competition and carries it two ways: as data-contract
 * members and as a positional binary record. The stream constructor and Write walk the fields in
 * the same order: int, two strings, date ticks, two booleans, four strings. The layout is defined
 * only by that shared order, so both must change together.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities.ForAuxiliaryMethods
{
    [DataContract]
    public class CandidateRejectionsEnt : ISerializable
    {
        [DataMember(Name = "CompId")]
        public int CompId {  get; set; }

        [DataMember(Name = "CompName")]
        public string CompName { get; set; }

        [DataMember(Name = "CandidateName")]
        public string CandidateName { get; set; }

        [DataMember(Name = "CompDatePublic")]
        public System.DateTime CompDatePublic { get; set; }

        [DataMember(Name = "Participant")]
        public bool Participant { get; set; }

        [DataMember(Name = "OfferAccepted")]
        public bool OfferAccepted { get; set;}
        
        [DataMember(Name = "Rg3_result_offer")]
        public string Rg3_result_offer { get; set; }

        [DataMember(Name = "Resume_offer")]
        public string Resume_offer { get; set; }

        [DataMember(Name = "Rg3_result_participation")]
        public string Rg3_result_participation { get; set; }

        [DataMember(Name = "Comment")]
        public string Comment { get; set; }

        public CandidateRejectionsEnt() { }

        public CandidateRejectionsEnt(Stream stream) : this()
        {
            var reader = new BinaryReader(stream);

            this.CompId = reader.ReadInt32();
            this.CompName = reader.ReadString();
            this.CandidateName = reader.ReadString();
            // The date travels as its raw tick count, so the value read back has
            // DateTimeKind.Unspecified whatever kind was written.
            this.CompDatePublic = new DateTime(reader.ReadInt64());
            this.Participant = reader.ReadBoolean();
            this.OfferAccepted = reader.ReadBoolean();
            this.Rg3_result_offer = reader.ReadString();
            this.Resume_offer = reader.ReadString();
            this.Rg3_result_participation = reader.ReadString();
            this.Comment = reader.ReadString();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(this.CompId);
            // BinaryWriter rejects a null string, so every string property must be set before
            // Write is called.
            writer.Write(this.CompName);
            writer.Write(this.CandidateName);
            // Ticks is an Int64, matching the ReadInt64 in the stream constructor.
            writer.Write(this.CompDatePublic.Ticks);
            writer.Write(this.Participant);
            writer.Write(this.OfferAccepted);
            writer.Write(this.Rg3_result_offer);
            writer.Write(this.Resume_offer);
            writer.Write(this.Rg3_result_participation);
            writer.Write(this.Comment);
        }
    }
}
