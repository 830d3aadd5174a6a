/*
 * Carries a competition record with its attributes and lots through data-contract serialization
 * and a binary form written by Write and read by the Stream constructor. In the binary form each
 * nullable or optional value is preceded by a boolean presence flag and written only when present,
 * while Id and Type are always written and Status is always written with a fallback. The attribute
 * and lot lists follow, each as a count and then its items, each item serialized by its own type
 * directly onto the same stream, so reader and writer must keep exactly the same field order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class Competition1c : ISerializable
    {
        [DataMember(Name = "Id")]
        public int Id { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "CompCode")]
        public string CompCode { get; set; }

        [DataMember(Name = "ReestrNumberOS")]
        public string ReestrNumberOS { get; set; }

        [DataMember(Name = "Type")]
        public int Type { get; set; }

        [DataMember(Name = "Status")]
        public string Status { get; set; }

        [DataMember(Name = "CustomerId")]
        public int? CustomerId { get; set; }

        [DataMember(Name = "DatePublic")]
        public DateTime? DatePublic { get; set; }

        [DataMember(Name = "BiddingStartDate")]
        public DateTime? BiddingStartDate { get; set; }

        [DataMember(Name = "BiddingEndDate")]
        public DateTime? BiddingEndDate { get; set; }

        [DataMember(Name = "CoversOpeningDate")]
        public DateTime? CoversOpeningDate { get; set; }

        [DataMember(Name = "OfferConsideringDate")]
        public DateTime? OfferConsideringDate { get; set; }

        [DataMember(Name = "FinishDate")]
        public DateTime? FinishDate { get; set; }

        [DataMember(Name = "AuctionStartDate")]
        public DateTime? AuctionStartDate { get; set; }

        [DataMember(Name = "OfferEstimatingDate")]
        public DateTime? OfferEstimatingDate { get; set; }

        [DataMember(Name = "DocProvidingStartDate")]
        public DateTime? DocProvidingStartDate { get; set; }

        [DataMember(Name = "DocProvidingEndDate")]
        public DateTime? DocProvidingEndDate { get; set; }

        [DataMember(Name = "PublicationChangeDate")]
        public DateTime? PublicationChangeDate { get; set; }

        [DataMember(Name = "TradePlatformCode")]
        public string TradePlatformCode { get; set; }

        /// <summary>
        /// Must be non-null when Write runs, as Write reads Count; both constructors supply an
        /// empty list, and Lots has the same requirement.
        /// </summary>
        [DataMember(Name = "Attributes")]
        public List<PlacingAttribute> Attributes { get; set; }

        [DataMember(Name = "Lots")]
        public List<Lot1c> Lots { get; set; }

        /// <summary>
        /// Ensures both lists exist so a new instance can be written at once. Data-contract
        /// deserialization does not run this constructor, so lists absent from that input remain
        /// null.
        /// </summary>
        public Competition1c()
        {
            if (Attributes == null)
                Attributes = new List<PlacingAttribute>();
            if (Lots == null)
                Lots = new List<Lot1c>();
        }

        /// <summary>
        /// Reads the flag-then-value layout from Write. A false flag leaves the property null; e.g.
        /// a false CustomerId flag yields CustomerId == null and the next byte is read as the
        /// DatePublic flag.
        /// </summary>
        public Competition1c(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            Id = reader.ReadInt32();
            if (reader.ReadBoolean())
                Name = reader.ReadString();
            if (reader.ReadBoolean())
                CompCode = reader.ReadString();
            if (reader.ReadBoolean())
                ReestrNumberOS = reader.ReadString();
            Type = reader.ReadInt32();
            // Status has no presence flag: Write substitutes "NEW" for null, so a null Status
            // comes back as "NEW", not null.
            Status = reader.ReadString();
            if (reader.ReadBoolean())
                CustomerId = reader.ReadInt32();
            // Dates travel as Ticks only; new DateTime(ticks) yields Kind Unspecified, so a Utc or
            // Local kind is not preserved across the round trip.
            if (reader.ReadBoolean())
                DatePublic = new DateTime(reader.ReadInt64());
            if (reader.ReadBoolean())
                BiddingStartDate = new DateTime(reader.ReadInt64());
            if (reader.ReadBoolean())
                BiddingEndDate = new DateTime(reader.ReadInt64());
            if (reader.ReadBoolean())
                CoversOpeningDate = new DateTime(reader.ReadInt64());
            if (reader.ReadBoolean())
                OfferConsideringDate = new DateTime(reader.ReadInt64());
            if (reader.ReadBoolean())
                FinishDate = new DateTime(reader.ReadInt64());
            if (reader.ReadBoolean())
                AuctionStartDate = new DateTime(reader.ReadInt64());
            if (reader.ReadBoolean())
                OfferEstimatingDate = new DateTime(reader.ReadInt64());
            if (reader.ReadBoolean())
                DocProvidingStartDate = new DateTime(reader.ReadInt64());
            if (reader.ReadBoolean())
                DocProvidingEndDate = new DateTime(reader.ReadInt64());
            if (reader.ReadBoolean())
                PublicationChangeDate = new DateTime(reader.ReadInt64());
            if (reader.ReadBoolean())
                TradePlatformCode = reader.ReadString();

            if (Attributes == null)
                Attributes = new List<PlacingAttribute>();
            // The count is read once and counted down, so zero or a negative count adds nothing.
            // Each PlacingAttribute reads itself from the stream, which must sit right after the
            // count.
            for (int i = reader.ReadInt32(); i > 0; i--)
                Attributes.Add(new PlacingAttribute(stream));

            if (Lots == null)
                Lots = new List<Lot1c>();
            // Lots follow the attributes in the stream, so the two lists must be read in this
            // order.
            for (int i = reader.ReadInt32(); i > 0; i--)
                Lots.Add(new Lot1c(stream));
        }

        /// <summary>
        /// The writer is not disposed, because disposing a BinaryWriter closes the underlying
        /// stream that the nested items still write to.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Id);
            // Presence flag first, value only when non-null: a null Name costs one byte, a present
            // one the flag plus the length-prefixed string.
            writer.Write(Name != null);
            if (Name != null)
                writer.Write(Name);
            writer.Write(CompCode != null);
            if (CompCode != null)
                writer.Write(CompCode);
            writer.Write(ReestrNumberOS != null);
            if (ReestrNumberOS != null)
                writer.Write(ReestrNumberOS);
            writer.Write(Type);
            // The fallback keeps BinaryWriter.Write(string) from receiving null, since Status has
            // no flag of its own.
            writer.Write(Status ?? "NEW");
            writer.Write(CustomerId != null);
            // Example: CustomerId 42 writes true followed by the four bytes of 42; null writes
            // only false.
            if (CustomerId != null)
                writer.Write((int)CustomerId);
            writer.Write(DatePublic != null);
            // Each date is eight bytes of Ticks after its flag, matching ReadInt64 on the read
            // side.
            if (DatePublic != null)
                writer.Write(((DateTime)DatePublic).Ticks);
            writer.Write(BiddingStartDate != null);
            if (BiddingStartDate != null)
                writer.Write(((DateTime)BiddingStartDate).Ticks);
            writer.Write(BiddingEndDate != null);
            if (BiddingEndDate != null)
                writer.Write(((DateTime)BiddingEndDate).Ticks);
            writer.Write(CoversOpeningDate != null);
            if (CoversOpeningDate != null)
                writer.Write(((DateTime)CoversOpeningDate).Ticks);
            writer.Write(OfferConsideringDate != null);
            if (OfferConsideringDate != null)
                writer.Write(((DateTime)OfferConsideringDate).Ticks);
            writer.Write(FinishDate != null);
            if (FinishDate != null)
                writer.Write(((DateTime)FinishDate).Ticks);
            writer.Write(AuctionStartDate != null);
            if (AuctionStartDate != null)
                writer.Write(((DateTime)AuctionStartDate).Ticks);
            writer.Write(OfferEstimatingDate != null);
            if (OfferEstimatingDate != null)
                writer.Write(((DateTime)OfferEstimatingDate).Ticks);
            writer.Write(DocProvidingStartDate != null);
            if (DocProvidingStartDate != null)
                writer.Write(((DateTime)DocProvidingStartDate).Ticks);
            writer.Write(DocProvidingEndDate != null);
            if (DocProvidingEndDate != null)
                writer.Write(((DateTime)DocProvidingEndDate).Ticks);
            writer.Write(PublicationChangeDate != null);
            if (PublicationChangeDate != null)
                writer.Write(((DateTime)PublicationChangeDate).Ticks);
            writer.Write(TradePlatformCode != null);
            if (TradePlatformCode != null)
                writer.Write(TradePlatformCode);

            // Each count precedes its items so the reader knows how many to construct.
            writer.Write(Attributes.Count);
            for (int i = 0; i < Attributes.Count; i++)
                Attributes[i].Write(stream);

            writer.Write(Lots.Count);
            for (int i = 0; i < Lots.Count; i++)
                Lots[i].Write(stream);
        }
    }
}
