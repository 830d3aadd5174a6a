/*
 * Models one commission session of a checklist document, with a voting result per work group
 * member, and tracks its edit state through UnitState. A session is created new from a document id
 * and a work group, loaded from a database row, or read from a stream. Write and Read share one
 * binary layout in which the voting results follow the session fields as nested records. Clone and
 * AcceptChanges form an edit cycle: edits happen on a clone padded with every work group member,
 * then are copied back, which sets the state to Changed unless it is Added.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using Velvotra.Common;
using Velvotra.Serialization;
using System.Runtime.Serialization;

namespace Velvotra.Messages
{
    public class CheckListDocumentComissionSession : Velvotra.Serialization.ISerializable, IEquatable<CheckListDocumentComissionSession>
    {
        [DataMember(Name = "State")]
        public UnitState State { get; set; }

        [DataMember(Name = "_results")]
        private List<CheckListDocumentVoitingResult> _results = new List<CheckListDocumentVoitingResult>();

        public CheckListDocumentComissionSession()
        {

        }

        /// <summary>
        /// Starts a new session: state Added, date set to the current local time, and one voting
        /// result per work group member, in the order given.
        /// </summary>
        public CheckListDocumentComissionSession(int docId, List<CheckListWorkGroup> workGroup)
        {
            CheckListDoc_Id = docId;
            Date = DateTime.Now;
            State = UnitState.Added;
            foreach (var w in workGroup)
            {
                VoitingResults.Add(new CheckListDocumentVoitingResult(w));
            }
        }

        public CheckListDocumentComissionSession(Stream stream)
        {
            Read(stream);
        }

        public CheckListDocumentComissionSession(DbDataReader reader)
        {
            Reader(reader);
        }

        

        public static string TableName
        {
            get { return "CheckListDocComissionSession"; }
        }

        [DataMember(Name = "CheckListDocComissionSession_Id")]
        public int CheckListDocComissionSession_Id { get; set; }

        [DataMember(Name = "CheckListDoc_Id")]
        public int CheckListDoc_Id { get; set; }

        [DataMember(Name = "Date")]
        public DateTime? Date { get; set; }

        [DataMember(Name = "Place")]
        public string Place { get; set; }

        [DataMember(Name = "VoitingResults")]
        public List<CheckListDocumentVoitingResult> VoitingResults
        {
            get { return _results; }
            set { _results = value; }
        }

        public bool HasVoitingResults
        {
            // False when the result list is empty.
            get { return _results.Count() > 0; }
        }

        /// <summary>
        /// Marks the session Deleted rather than removing it, and clears IsPresent on every voting
        /// result.
        /// </summary>
        public void Delete()
        {
            State = UnitState.Deleted;
            _results.ForEach(delegate (CheckListDocumentVoitingResult r) { r.IsPresent = false; });
        }

        /// <summary>
        /// Layout: state as an int, session id, document id, a date presence flag followed by the
        /// date when set, place (null written as empty), result count, then each result written to
        /// the same stream in list order.
        /// </summary>
        public virtual void Write(Stream stream)
        {
            var bw = new BinaryWriter(stream);
            bw.Write(Convert.ToInt32(State));
            bw.Write(CheckListDocComissionSession_Id);
            bw.Write(CheckListDoc_Id);
            bw.Write(Date.HasValue);
            if (Date.HasValue) IOUtils.Write(bw, Date.Value);
            bw.Write(Place ?? string.Empty);
            bw.Write(_results.Count);
            foreach (var o in _results)
                o.Write(stream);
        }

        /// <summary>
        /// Appends to the existing result list, which is empty when called from the stream
        /// constructor; each of the count results is built from the stream in turn and consumes its
        /// own bytes.
        /// </summary>
        public virtual void Read(Stream stream)
        {
            var br = new BinaryReader(stream);
            State = (UnitState)br.ReadInt32();
            CheckListDocComissionSession_Id = br.ReadInt32();
            CheckListDoc_Id = br.ReadInt32();
            if (br.ReadBoolean())
            {
                Date = IOUtils.ReadDateTime(br);
            }
            Place = br.ReadString();
            int count = br.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                _results.Add(new CheckListDocumentVoitingResult(stream));
            }
        }
        public void Reader(DbDataReader reader)
        {
            // Only the ids, date and place come from the row; State keeps its default and no
            // voting results are loaded. A NULL date becomes DateTime.MinValue through
            // default(DateTime), not null.
            CheckListDocComissionSession_Id = Convert.IsDBNull(reader["CheckListDocComissionSession_Id"]) ? 0 : Convert.ToInt32(reader["CheckListDocComissionSession_Id"]);
            CheckListDoc_Id = Convert.IsDBNull(reader["CheckListDoc_Id"]) ? 0 : Convert.ToInt32(reader["CheckListDoc_Id"]);
            Date = Convert.IsDBNull(reader["Date"]) ? default(DateTime) : Convert.ToDateTime(reader["Date"]);
            Place = Convert.IsDBNull(reader["Place"]) ? string.Empty : Convert.ToString(reader["Place"]);
        }

        /// <summary>
        /// Equality rests on the session id alone, so two sessions with the same id but different
        /// places or results compare equal, and so do two sessions that both hold id 0.
        /// </summary>
        public bool Equals(CheckListDocumentComissionSession other)
        {
            if (other == null) return false;
            if (CheckListDocComissionSession_Id == other.CheckListDocComissionSession_Id)
                return true;

            return false;
        }

        /// <summary>
        /// The clone gets its own copies of the results, so adding missing members or editing votes
        /// on it leaves the original untouched.
        /// </summary>
        public CheckListDocumentComissionSession Clone(List<CheckListWorkGroup> workGroup)
        {
            CheckListDocumentComissionSession clonedModel = new CheckListDocumentComissionSession
            {
                CheckListDocComissionSession_Id = this.CheckListDocComissionSession_Id,
                CheckListDoc_Id = this.CheckListDoc_Id,
                Date = this.Date,
                Place = this.Place,
                State = this.State,
                VoitingResults = this.VoitingResults.Select(r => new CheckListDocumentVoitingResult
                {
                    State = r.State, CheckListWorkGroup_Id = r.CheckListWorkGroup_Id, WorkGroupName = r.WorkGroupName,
                    IsPresent = r.IsPresent, Yes = r.Yes, No = r.No, Ignore = r.Ignore, Comment = r.Comment
                }).ToList()
            };

            // Pads the clone so every work group member has a result. A member whose id has no
            // matching result gets a new entry with IsPresent false and an empty comment; for
            // example, id 7 is added when the results cover only ids 3 and 5.
            foreach (var member in workGroup)
            {
                if (clonedModel.VoitingResults.Find(r => r.CheckListWorkGroup_Id == member.CheckListWorkGroup_Id) == null)
                {
                    clonedModel.VoitingResults.Add(new CheckListDocumentVoitingResult
                    {
                        CheckListWorkGroup_Id = member.CheckListWorkGroup_Id,
                        WorkGroupName = member.WorkGroupName,
                        Comment = string.Empty,
                        IsPresent = false
                    });
                }
            }

            return clonedModel;
        }

        /// <summary>
        /// Copies the edited fields in and takes the other session's result list itself rather than
        /// a copy. State moves to Changed from any value except Added, including Deleted, while an
        /// Added session stays Added.
        /// </summary>
        public void AcceptChanges(CheckListDocumentComissionSession data)
        {
            CheckListDocComissionSession_Id = data.CheckListDocComissionSession_Id;
            CheckListDoc_Id = data.CheckListDoc_Id;
            Date = data.Date;
            Place = data.Place;
            VoitingResults = data.VoitingResults;
            
            if (State != UnitState.Added)
                State = UnitState.Changed;
        }
    }
}
