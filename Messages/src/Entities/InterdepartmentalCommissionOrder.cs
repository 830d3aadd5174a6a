/*
 * Two binary-serialisable entities for an interdepartmental commission: an order that owns a list
 * of sessions, and a member with a vote and an approval result. Each type's stream constructor
 * reads fields in the exact order its Write writes them, so the two must change together. Nullable
 * dates travel as tick counts with 0 meaning null. Nullable numbers travel as a bool presence flag
 * followed by the value. Null strings are written as empty strings, so they come back as "" rather
 * than null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// The wire format for a member is the field sequence shared by Write and the stream
    /// constructor below.
    /// </summary>
    [DataContract]
    public class InterdepartmentalCommissionMember : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "MemberId")]
        public int MemberId { get; set; }

        [DataMember(Name = "MemberName")]
        public string MemberName { get; set; }

        [DataMember(Name = "Vote")]
        public bool Vote { get; set; }

        [DataMember(Name = "IsRequired")]
        public bool IsRequired { get; set; }

        [DataMember(Name = "HasResult")]
        public bool HasResult { get; set; }

        [DataMember(Name = "ApprovedText")]
        public string ApprovedText { get; set; }

        [DataMember(Name = "ApprovedDate")]
        public DateTime? ApprovedDate { get; set; }

        [DataMember(Name = "SessionId")]
        public int? SessionId { get; set; }


        public InterdepartmentalCommissionMember()
        {
        }

        /// <summary>
        /// Reads one member from the current stream position. A fresh BinaryReader is made per call
        /// and never disposed, so the stream stays open for the next item.
        /// </summary>
        public InterdepartmentalCommissionMember(Stream stream)
        {
            var binaryReader = new BinaryReader(stream);

            MemberId = binaryReader.ReadInt32();
            MemberName = binaryReader.ReadString();
            Vote = binaryReader.ReadBoolean();
            IsRequired = binaryReader.ReadBoolean();
            HasResult = binaryReader.ReadBoolean();
            ApprovedText = binaryReader.ReadString();
            var approvedDate = binaryReader.ReadInt64();
            // Zero ticks stand for null, so an ApprovedDate equal to DateTime.MinValue (also 0
            // ticks) comes back as null.
            ApprovedDate = approvedDate == 0 ? (DateTime?)null : new DateTime(approvedDate);
            // Presence flag: SessionId is read only when Write marked it as set; otherwise it
            // stays null.
            if(binaryReader.ReadBoolean())
                SessionId = binaryReader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(MemberId);
            writer.Write(MemberName ?? string.Empty);
            writer.Write(Vote);
            writer.Write(IsRequired);
            writer.Write(HasResult);
            writer.Write(ApprovedText ?? string.Empty);
            // Only Ticks are written, so the DateTimeKind of the value is not kept.
            writer.Write(ApprovedDate != null ? ApprovedDate.Value.Ticks : 0);
            writer.Write(SessionId != null);
            if (SessionId != null)
                writer.Write(SessionId.Value);
        }
    }

    [DataContract]
    public class InterdepartmentalCommissionOrder : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "OrderId")]
        public int OrderId { get; set; }

        [DataMember(Name = "ReestrNumber")]
        public string ReestrNumber { get; set; }

        [DataMember(Name = "OrderName")]
        public string OrderName { get; set; }

        [DataMember(Name = "CustId")]
        public int CustId { get; set; }

        [DataMember(Name = "CustomerName")]
        public string CustomerName { get; set; }

        [DataMember(Name = "Summ")]
        public decimal? Summ { get; set; }

        [DataMember(Name = "SentToMRGDate")]
        public DateTime? SentToMRGDate { get; set; }

        [DataMember(Name = "IsCooperativeCompetiton")]
        public bool IsCooperativeCompetiton { get; set; }

        /// <summary>
        /// Starts as an empty list, and the stream constructor replaces it with a new one. Write
        /// reads Sessions.Count, so it needs a non-null list.
        /// </summary>
        [DataMember(Name = "Sessions")]
        public List<InterdepartmentalComissionSession> Sessions { get; set; } = new List<InterdepartmentalComissionSession>();

        /// <summary>
        /// Flattens the members of every session in list order, evaluated lazily on each
        /// enumeration. It returns null when Sessions is null, and enumeration fails if any
        /// session's CommissionMembers is null.
        /// </summary>
        public IEnumerable<InterdepartmentalCommissionMember> CommissionMembers
            => Sessions?.SelectMany(x => x.CommissionMembers);

        public InterdepartmentalCommissionOrder()
        {
        }

        public InterdepartmentalCommissionOrder(Stream stream)
        {
            var binaryReader = new BinaryReader(stream);

            OrderId = binaryReader.ReadInt32();
            ReestrNumber = binaryReader.ReadString();
            OrderName = binaryReader.ReadString();
            CustId = binaryReader.ReadInt32();
            CustomerName = binaryReader.ReadString();
            // A bool flag followed by a decimal, matching the two writes in Write; when the flag
            // is false, no decimal bytes follow.
            Summ = binaryReader.ReadBoolean() ? binaryReader.ReadDecimal() : (decimal?)null;
            var sentToMrgDate = binaryReader.ReadInt64();
            // Zero ticks mean null here too, so DateTime.MinValue does not survive a round trip.
            SentToMRGDate = sentToMrgDate == 0 ? (DateTime?)null : new DateTime(sentToMrgDate);
            IsCooperativeCompetiton = binaryReader.ReadBoolean();

            // The stream holds an Int32 count followed by that many sessions. Each session is
            // parsed by its own stream constructor from the same position, so each must consume
            // exactly what its Write produced.
            Sessions = new List<InterdepartmentalComissionSession>();
            var sessionsCount = binaryReader.ReadInt32();
            for (var i = 0; i < sessionsCount; i++)
            {
                Sessions.Add(new InterdepartmentalComissionSession(stream));
            }
        }

        public void Write(Stream stream)
        {
            var binaryWriter = new BinaryWriter(stream);
            binaryWriter.Write(OrderId);
            binaryWriter.Write(ReestrNumber ?? string.Empty);
            binaryWriter.Write(OrderName ?? string.Empty);
            binaryWriter.Write(CustId);
            binaryWriter.Write(CustomerName ?? string.Empty);
            binaryWriter.Write(Summ != null);
            if (Summ != null)
                binaryWriter.Write(Summ.Value);
            binaryWriter.Write(SentToMRGDate != null ? SentToMRGDate.Value.Ticks : 0);
            binaryWriter.Write(IsCooperativeCompetiton);

            // The count goes first so the reader knows how many sessions follow.
            binaryWriter.Write(Sessions.Count);
            foreach (var session in Sessions)
            {
                session.Write(stream);
            }
        }
    }
}
