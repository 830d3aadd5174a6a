/*
 * Bundles a list of commission sessions with the work group list and moves both through one
 * stream. Write emits the session count and each session, then the work group count and each
 * member. Read consumes them in that same order, building each record with its type's stream
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    [DataContract]
    public class CheckListDocumentComissionSessionData : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "_sessions")]
        private List<CheckListDocumentComissionSession> _sessions = new List<CheckListDocumentComissionSession>();

        [DataMember(Name = "_workGroup")]
        private List<CheckListWorkGroup> _workGroup = new List<CheckListWorkGroup>();

        public CheckListDocumentComissionSessionData()
        {

        }

        /// <summary>
        /// Keeps the caller's lists rather than copying them, so later changes to either list are
        /// visible through this object.
        /// </summary>
        public CheckListDocumentComissionSessionData(List<CheckListDocumentComissionSession> sessions, List<CheckListWorkGroup> workGroup)
        {
            this._sessions = sessions;
            this._workGroup = workGroup;
        }

        public CheckListDocumentComissionSessionData(Stream stream)
        {
            Read(stream);
        }

        [DataMember(Name = "Sessions")]
        public List<CheckListDocumentComissionSession> Sessions
        {
            get { return _sessions; }
            set { _sessions = value; }
        }

        [DataMember(Name = "WorkGroup")]
        public List<CheckListWorkGroup> WorkGroup
        {
            get { return _workGroup; }
            set { _workGroup = value; }
        }
        /// <summary>
        /// Both nested writers append to the same stream right after each count, which is why Read
        /// can rebuild the records straight from the stream between its two count reads.
        /// </summary>
        public virtual void Write(Stream stream)
        {
            BinaryWriter bw = new BinaryWriter(stream);
            bw.Write(_sessions.Count);
            foreach (var o in _sessions)
                o.Write(stream);

            bw.Write(_workGroup.Count);
            foreach (var o in _workGroup)
                o.Write(stream);
        }

        public virtual void Read(Stream stream)
        {
            BinaryReader br = new BinaryReader(stream);
            // Each count prefix says how many nested records follow; a count of 0 reads none and
            // leaves that list empty.
            int count = br.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                _sessions.Add(new CheckListDocumentComissionSession(stream));
            }
            count = br.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                _workGroup.Add(new CheckListWorkGroup(stream));
            }
        }
    }
}
