/*
 * Holds a rejection reason for votings that can travel both by data-contract serialization and by
 * a hand-written binary format. Write emits the fields in a fixed order, and the Stream
 * constructor reads them back in that same order, so the two must change together. The
 * law-of-reject norm comes last and is read through a BinaryFormatter whose binder admits only the
 * norm and nullable int types. TradePlatformName is not part of the binary format and is null
 * after a round trip.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Velvotra.Serialization;

namespace Velvotra.Messages.Votings
{
    [DataContract]
    public class RejectReason : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = nameof(Id))]
        public int? Id { get; private set; }
        [DataMember(Name = nameof(Description))]
        public string Description { get; set; }
        [DataMember(Name = nameof(Comment))]
        public string Comment { get; set; }
        [DataMember(Name = nameof(Actual))]
        public bool Actual { get; set; }
        [DataMember(Name = nameof(CompetitionTypeId))]
        public int CompetitionTypeId { get; set; }

        [DataMember(Name = nameof(RejectReasonType))]
        public RejectReasonType RejectReasonType { get; set; }

        [DataMember(Name = nameof(LawOfReject))]
        public LawOfReject LawOfReject { get; set; }

        [DataMember(Name = nameof(TradePlatformId))]
        public int TradePlatformId { get; set; }

        [DataMember(Name = nameof(CompetitionTypeName))]
        public string CompetitionTypeName { get; set; }

        [DataMember(Name = nameof(TradePlatformName))]
        public string TradePlatformName { get; set; }

        /// <summary>
        /// The defaults are no Id, empty texts, CompetitionTypeId -1, TradePlatformId 0, the
        /// CandidateAccess type and the empty norm.
        /// </summary>
        public RejectReason() : this(null, string.Empty, string.Empty, false, -1, RejectReasonType.CandidateAccess, 0, LawOfReject.Empty)
        {
        }

        public RejectReason(int? id, string description, string comment, bool actual, int competitionTypeId,
            RejectReasonType rejectReasonType, int tradePlatformId, LawOfReject lawOfReject = null)
        {
            Id = id;
            Description = description;
            Comment = comment;
            Actual = actual;
            CompetitionTypeId = competitionTypeId;
            RejectReasonType = rejectReasonType;
            // A null norm becomes LawOfReject.Empty, so a freshly built instance can always reach
            // LawOfReject.Write in Write.
            LawOfReject = lawOfReject ?? LawOfReject.Empty;
            TradePlatformId = tradePlatformId;
        }

        public RejectReason(Stream stream)
        {
            var br = new BinaryReader(stream);
            var formatter = new BinaryFormatter { Binder = new LawOfRejectBinder() };

            Id = null;

            // A true flag means Id was null; otherwise the four bytes of Id follow, as Write lays
            // them out.
            if (!br.ReadBoolean())
                Id = br.ReadInt32();

            Description = br.ReadString();
            Comment = br.ReadString();
            Actual = br.ReadBoolean();
            CompetitionTypeId = br.ReadInt32();
            TradePlatformId = br.ReadInt32();
            // The type travels as its enum name, so renaming a member breaks stored data while
            // reordering does not; an unknown name makes Enum.Parse throw.
            RejectReasonType = (RejectReasonType)Enum.Parse(typeof(RejectReasonType), br.ReadString());
            CompetitionTypeName = br.ReadString();
            // The binder makes this throw SerializationException if the stream names any type
            // other than the norm or int?.
            LawOfReject = (LawOfReject)formatter.Deserialize(stream);
        }

        public void Write(Stream stream)
        {
            var bw = new BinaryWriter(stream);

            var isNull = Id == null;
            bw.Write(isNull);

            if (!isNull)
                bw.Write(Id.Value);

            // BinaryWriter.Write throws on a null string, so Description and Comment must be set,
            // whereas a null CompetitionTypeName is written as empty.
            bw.Write(Description);
            bw.Write(Comment);
            bw.Write(Actual);
            bw.Write(CompetitionTypeId);
            bw.Write(TradePlatformId);
            bw.Write(RejectReasonType.ToString());
            bw.Write(CompetitionTypeName ?? string.Empty);

            LawOfReject.Write(stream);

            // Disposing the BinaryWriter also closes the underlying stream, so nothing more can be
            // written to it after this record.
            bw.Dispose();
        }

        // Норму LawOfReject.Write пишет BinaryFormatter'ом: из потока создаются только она и её Id.
        private sealed class LawOfRejectBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Only the type name is matched; assemblyName is ignored.
                if (typeName == typeof(LawOfReject).FullName)
                    return typeof(LawOfReject);
                if (typeName == typeof(int?).FullName)
                    return typeof(int?);
                throw new SerializationException("Тип " + typeName + " не является нормой закона причины отклонения");
            }
        }
    }
}
