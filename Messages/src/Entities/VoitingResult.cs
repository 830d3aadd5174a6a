/*
 * Holds one vote record: the Yes, No and Ignore flags, a comment, optional cover, candidate and
 * lot ids, bid details, attached documents and a UnitState edit marker. Delete and Add only change
 * the marker and flags, and the record stays wherever it is held. The record moves as binary
 * through Write and the Stream constructor, which must keep one field order. Nullable numbers are
 * written as a presence flag plus the value, strings with null written as empty, and documents as
 * a count followed by each document through the same writer.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Velvotra.Serialization;
using Velvotra.Messages.Covers;
using Velvotra.Messages.Votings;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// One commission member's vote on a single candidate or bid, plus bid details and the attached
    /// documents.
    /// </summary>
    [DataContract]
    public class VoitingResult : Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// VoitingResultData's indexers treat a record whose id is 0 or below as having no vote.
        /// </summary>
        [DataMember(Name = "VoitingId")]
        public int VoitingId { get; set; }
        /// <summary>
        /// Yes, No and Ignore are separate flags and nothing here keeps them exclusive.
        /// VoitingResultData reads a record with Yes equal to No, for example both false, as
        /// undecided.
        /// </summary>
        [DataMember(Name = "Yes")]
        public bool Yes { get; set; }
        [DataMember(Name = "No")]
        public bool No { get; set; }
        [DataMember(Name = "Ignore")]
        public bool Ignore { get; set; }
        [DataMember(Name = "Comment")]
        public string Comment { get; set; }

        [DataMember(Name = "CoverId")]
        public int? CoverId { get; set; }
        [DataMember(Name = "CandidateId")]
        public int? CandidateId { get; set; }
        [DataMember(Name = "LotId")]
        public int? LotId { get; set; }
        [DataMember(Name = "CandidateName")]
        public string CandidateName { get; set; }
        [DataMember(Name = "RegNumber")]
        public string RegNumber { get; set; }
        [DataMember(Name = "LotNumber")]
        public string LotNumber { get; set; }
        [DataMember(Name = "RussianProduct")]
        public decimal? RussianProduct { get; set; }
        [DataMember(Name = "CandidateAddressLegal")]
        public string CandidateAddressLegal { get; set; }
        [DataMember(Name = "OfferPrice")]
        public decimal? OfferPrice { get; set; }
        [DataMember(Name = "OfferPriceWithRuling")]
        public decimal? OfferPriceWithRuling { get; set; }

        [DataMember(Name = "Rating")]
        public int? Rating { get; set; }

        /// <summary>
        /// Starts as an empty list so the stream constructor can add to it directly. It must not be
        /// null when Write runs, because its Count is written first.
        /// </summary>
        [DataMember(Name = "_documents")]
        private List<CandidateCoverDocument> _documents = new List<CandidateCoverDocument>();

        [DataMember(Name = "Documents")]
        public List<CandidateCoverDocument> Documents
        {
            get { return _documents; }
            set { _documents = value; }
        }

        [DataMember(Name = "State")]
        public UnitState State { get; set; }

        public void Delete()
        {
            // Only marks the record. VoitingResultData's lookups skip Deleted rows, but Write
            // still serializes this one with its state, so the deletion travels with the data.
            State = UnitState.Deleted;
        }

        /// <summary>
        /// A new vote starts as Yes with an empty comment.
        /// </summary>
        public void Add()
        {
            State = UnitState.Added;
            Yes = true;
            No = false;
            Ignore = false;
            Comment = string.Empty;
        }

        public VoitingResult()
        {
        }

        public VoitingResult(Stream stream)
        {
            // The reader is not disposed, so the stream stays open for the records that
            // VoitingResultData reads after this one.
            var reader = new BinaryReader(stream);
            // The read order must match Write exactly. State is stored as its integer value.
            State = (UnitState)reader.ReadInt32();
            VoitingId = reader.ReadInt32();
            Yes = reader.ReadBoolean();
            No = reader.ReadBoolean();
            Ignore = reader.ReadBoolean();
            // Null strings are written as empty strings, so after a round trip they come back as
            // "" rather than null.
            Comment = reader.ReadString();
            // Each nullable number is written as a presence flag followed by the value only when
            // present.
            if (reader.ReadBoolean()) CoverId = reader.ReadInt32();
            if (reader.ReadBoolean()) CandidateId = reader.ReadInt32();
            if (reader.ReadBoolean()) LotId = reader.ReadInt32();
            RegNumber = reader.ReadString();
            CandidateName = reader.ReadString();
            LotNumber = reader.ReadString();
            if (reader.ReadBoolean()) RussianProduct = reader.ReadDecimal();
            CandidateAddressLegal = reader.ReadString();
            if (reader.ReadBoolean()) OfferPrice = reader.ReadDecimal();
            if (reader.ReadBoolean()) OfferPriceWithRuling = reader.ReadDecimal();
            if (reader.ReadBoolean()) Rating = reader.ReadInt32();
            // Read as a plain Int32, so a count of 0 adds no documents and the list stays empty.
            var documentCount = reader.ReadInt32();
            for (var i = 0; i < documentCount; i++)
            {
                // Documents are read through the shared reader, and Write passes its writer to
                // them, so their stream position stays in step with this record.
                _documents.Add(new CandidateCoverDocument(reader));
            }
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            // Writes the enum's underlying integer, which the stream constructor casts back to
            // UnitState.
            writer.Write(Convert.ToInt32(State));
            writer.Write(VoitingId);
            writer.Write(Yes);
            writer.Write(No);
            writer.Write(Ignore);
            // Substitutes an empty string because BinaryWriter cannot write a null string.
            writer.Write(Comment ?? string.Empty);
            writer.Write(CoverId != null);
            if (CoverId != null) writer.Write(CoverId.Value);
            writer.Write(CandidateId != null);
            if (CandidateId != null) writer.Write(CandidateId.Value);
            writer.Write(LotId != null);
            if (LotId != null) writer.Write(LotId.Value);
            writer.Write(RegNumber ?? string.Empty);
            writer.Write(CandidateName ?? string.Empty);
            writer.Write(LotNumber ?? string.Empty);
            writer.Write(RussianProduct != null);
            if (RussianProduct != null) writer.Write(RussianProduct.Value);
            writer.Write(CandidateAddressLegal ?? string.Empty);
            writer.Write(OfferPrice != null);
            if (OfferPrice != null) writer.Write(OfferPrice.Value);
            writer.Write(OfferPriceWithRuling != null);
            if (OfferPriceWithRuling != null) writer.Write(OfferPriceWithRuling.Value);
            writer.Write(Rating != null);
            if (Rating != null) writer.Write(Rating.Value);
            // The count goes before the documents so the reader knows how many to read. For
            // example, 2 writes the number 2 followed by two documents.
            writer.Write(_documents.Count);
            foreach (var doc in _documents)
                doc.Write(writer);
        }
    }
}
