/*
 * Holds one commission work-group member's voting results for a session: member details, session
 * details, a protocol and a list of per-voting results. The two indexers give a yes/no/none view
 * and a text view over the first non-deleted result with a given voting id. Writing through them
 * updates that result's flags and comment in place. The stream constructor reads the same sequence
 * that Write produces: scalar fields, then the protocol, then a count followed by that many
 * results.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Velvotra.Serialization;
using Velvotra.Messages.Votings;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class VoitingResultData : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "CompetitionWorkGroupId")]
        public int CompetitionWorkGroupId { get; set; }
        [DataMember(Name = "CompetitionWorkGroupName")]
        public string CompetitionWorkGroupName { get; set; }
        [DataMember(Name = "CompetitionWorkGroupVote")]
        public bool CompetitionWorkGroupVote { get; set; }
        [DataMember(Name = "CompetitionWorkGroupIsPresent")]
        public bool CompetitionWorkGroupIsPresent { get; set; }

        [DataMember(Name = "ProtocolSigned")]
        public bool ProtocolSigned { get; set; }

        [DataMember(Name = "CompetitiveComissionSessionId")]
        public int CompetitiveComissionSessionId { get; set; }
        [DataMember(Name = "CompetitiveComissionSessionName")]
        public string CompetitiveComissionSessionName { get; set; }
        [DataMember(Name = "SessionTypeId")]
        public int SessionTypeId { get; set; }
        [DataMember(Name = "HasVoitings")]
        public bool HasVoitings { get; set; }

        [DataMember(Name = "VoitingTypeId")]
        public int VoitingTypeId { get; set; }

        /// <summary>
        /// Initialized so that an instance made with the default constructor starts with an empty
        /// list.
        /// </summary>
        [DataMember(Name = "_results")]
        private List<VoitingResult> _results = new List<VoitingResult>();

        [DataMember(Name = "Protocol")]
        public VoitingProtocolInfo Protocol
        {
            get { return _protocol; }
            set { _protocol = value; }
        }

        /// <summary>
        /// Initialized so that an instance made with the default constructor has a protocol that
        /// Write can call into.
        /// </summary>
        [DataMember(Name = "_protocol")]
        private VoitingProtocolInfo _protocol = new VoitingProtocolInfo();

        [DataMember(Name = "VoitingResults")]
        public List<VoitingResult> VoitingResults
        {
            get { return _results; }
            set { _results = value; }
        }

        /// <summary>
        /// Returns Yes only when exactly one of Yes and No is set: Yes true with No false gives
        /// true, Yes false with No true gives false, and both set or both clear gives null. A
        /// deleted or missing entry, or a VoitingId of 0 or less, also gives null.
        /// </summary>
        public bool? this[int voitingId]
        {
            get
            {
                var result = VoitingResults.Where(r => r.State != UnitState.Deleted).FirstOrDefault(r => r.VoitingId == voitingId);
                if (result != null && result.VoitingId > 0 && result.Yes != result.No)
                    return result.Yes;
                return null;
            }
            // true sets Yes and clears No, Ignore and the comment; false sets No and clears Yes
            // and Ignore but keeps the comment; null clears Yes and No and leaves Ignore and the
            // comment alone. With no matching non-deleted result nothing changes.
            set
            {
                var result = VoitingResults.Where(r => r.State != UnitState.Deleted).FirstOrDefault(r => r.VoitingId == voitingId);
                if (result != null && result.VoitingId > 0)
                {
                    if (value == true)
                    {
                        result.Yes = true;
                        result.No = false;
                        result.Ignore = false;
                        result.Comment = String.Empty;
                    }
                    else if (value == false)
                    {
                        result.No = true;
                        result.Yes = false;
                        result.Ignore = false;
                    }
                    else
                    {
                        result.Yes = false;
                        result.No = false;
                    }
                }
            }
        }

        /// <summary>
        /// For type "Comment" returns the comment only while No is set; any other type returns one
        /// fixed label for Yes and another for No. The empty string is returned in every other
        /// case, including when no result matches.
        /// </summary>
        public string this[int voitingId, string type]
        {
            get
            {
                var res = VoitingResults.Where(r => r.State != UnitState.Deleted).FirstOrDefault(r => r.VoitingId == voitingId);
                if (res != null && res.VoitingId > 0)
                {

                    // type.Equals throws NullReferenceException when type is null.
                    if (type.Equals("Comment"))
                    {
                        if (res.No)
                            return res.Comment;
                    }
                    else
                    {
                        if (res.Yes)
                            return "Допустить";
                        if (res.No)
                            return "Отклонить";
                    }
                }
                return String.Empty;
            }

            // Only type "Comment" has an effect: with Yes set the comment is cleared whatever the
            // value, with No set it takes the value, and with neither set nothing changes.
            set
            {
                var result = VoitingResults.Where(r => r.State != UnitState.Deleted).FirstOrDefault(r => r.VoitingId == voitingId);
                if (result != null && result.VoitingId > 0)
                {
                    if (type.Equals("Comment"))
                    {
                        if (result.Yes)
                            result.Comment = String.Empty;
                        if (result.No)
                            result.Comment = value;
                    }
                }
            }
        }

        /// <summary>
        /// Carries the work-group id, name, presence and vote into a new ComissionMember.
        /// </summary>
        public ComissionMember GetComissionMember()
        {
            return new ComissionMember(CompetitionWorkGroupId) { Name = CompetitionWorkGroupName, Present = CompetitionWorkGroupIsPresent, HasVote = CompetitionWorkGroupVote };
        }

        public VoitingResultData()
        {
        }

        /// <summary>
        /// A null work group gives id 0, an empty name and no vote, and a null session gives
        /// session type 0, an empty name and HasVoitings false. Presence starts true, while
        /// ProtocolSigned stays false and the result list stays empty.
        /// </summary>
        public VoitingResultData(MyItems competitionWorkGroup, int competitiveComissionSessionId, MyItems session, int voitingTypeId)
        {
            CompetitionWorkGroupId = competitionWorkGroup != null ? competitionWorkGroup.Id : 0;
            CompetitionWorkGroupName = competitionWorkGroup != null ? competitionWorkGroup.Value : String.Empty;
            CompetitionWorkGroupVote = competitionWorkGroup != null ? competitionWorkGroup.BoolValue.Value : false;
            CompetitiveComissionSessionId = competitiveComissionSessionId;
            SessionTypeId = session != null ? session.Id : 0;
            CompetitiveComissionSessionName = session != null ? session.Value : String.Empty;
            VoitingTypeId = voitingTypeId;
            CompetitionWorkGroupIsPresent = true;
            HasVoitings = session != null ? session.BoolValue.Value : false;
        }

        /// <summary>
        /// Reads in the order Write uses. The protocol and every result read themselves from the
        /// same stream, so each must consume exactly what its own Write produced.
        /// </summary>
        public VoitingResultData(Stream stream)
        {
            var reader = new BinaryReader(stream);

            CompetitionWorkGroupId = reader.ReadInt32();
            CompetitionWorkGroupName = reader.ReadString();
            CompetitionWorkGroupVote = reader.ReadBoolean();
            CompetitionWorkGroupIsPresent = reader.ReadBoolean();

            ProtocolSigned = reader.ReadBoolean();

            CompetitiveComissionSessionId = reader.ReadInt32();
            SessionTypeId = reader.ReadInt32();
            CompetitiveComissionSessionName = reader.ReadString();
            VoitingTypeId = reader.ReadInt32();
            HasVoitings = reader.ReadBoolean();

            _protocol = new VoitingProtocolInfo(stream);
            var resultCount = reader.ReadInt32();
            for (var i = 0; i < resultCount; i++)
            {
                _results.Add(new VoitingResult(stream));
            }
        }

        /// <summary>
        /// Null names are written as empty strings, so after a round trip they come back as ""
        /// rather than null. The result count is written before the results so that the reader
        /// knows how many to read.
        /// </summary>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(CompetitionWorkGroupId);
            writer.Write(CompetitionWorkGroupName ?? string.Empty);
            writer.Write(CompetitionWorkGroupVote);
            writer.Write(CompetitionWorkGroupIsPresent);

            writer.Write(ProtocolSigned);

            writer.Write(CompetitiveComissionSessionId);
            writer.Write(SessionTypeId);
            writer.Write(CompetitiveComissionSessionName ?? string.Empty);
            writer.Write(VoitingTypeId);
            writer.Write(HasVoitings);

            _protocol.Write(stream);
            writer.Write(_results.Count);
            foreach (var itm in _results)
                itm.Write(stream);
        }
    }
}
