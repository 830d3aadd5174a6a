/*
 * Holds one founder record tied to a candidate and carries it both as a data contract and in a
 * hand-written binary layout. The stream constructor and Write mirror each other: each nullable
 * field is sent as a presence flag, and its value follows only when present. Fields must be read
 * in exactly the order they are written. The Stream overloads wrap the stream in a BinaryReader or
 * BinaryWriter and hand off to the reader or writer overload.
 */
using System;
using System.Runtime.Serialization;
using Velvotra.Serialization;
using System.IO;

namespace Velvotra.Messages
{
    [DataContract]
    public class CandidateFounder : Velvotra.Serialization.ISerializable
    {
        [DataMember(Name = "_candidateFounderId")]
        private Nullable<int> _candidateFounderId = null;
        [DataMember(Name = "_candidateId")]
        private int _candidateId = 0;
        [DataMember(Name = "_inn")]
        private string _inn = null;
        [DataMember(Name = "_name")]
        private string _name = null;
        [DataMember(Name = "_active")]
        private bool _active;
        [DataMember(Name = "_createDate")]
        private Nullable<DateTime> _createDate = null;
        [DataMember(Name = "_inactiveDate")]
        private Nullable<DateTime> _inactiveDate = null;

        /// <summary>
        /// Sets only the identity and the creation date; Inn, Name, Active and InactiveDate keep
        /// their field defaults (null, null, false, null) until assigned through their setters.
        /// </summary>
        public CandidateFounder(Nullable<int> candidateFounderId, int candidateId, Nullable<DateTime> createDate)
        {
            _candidateFounderId = candidateFounderId;
            _candidateId = candidateId;
            _createDate = createDate;
        }

        /// <summary>
        /// The id, candidate id and creation date have private setters, so after construction they
        /// change only through the constructors or through deserialization.
        /// </summary>
        [DataMember(Name = "CandidateFounderId")]
        public Nullable<int> CandidateFounderId 
        {
            get { return _candidateFounderId; }
            private set { _candidateFounderId = value; }
        }

        [DataMember(Name = "CandidateId")]
        public int CandidateId
        {
            get { return _candidateId; }
            private set { _candidateId = value; }
        }

        [DataMember(Name = "Inn")]
        public string Inn
        { 
            get { return _inn; }
            set { _inn = value; }
        }

        [DataMember(Name = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        
        [DataMember(Name = "Active")]
        public bool Active 
        {
            get { return _active; }
            set { _active = value; }
        }

        [DataMember(Name = "CreateDate")]
        public Nullable<DateTime> CreateDate 
        {
            get { return _createDate; }
            private set { _createDate = value; }
        }

        [DataMember(Name = "InactiveDate")]
        public Nullable<DateTime> InactiveDate
        {
            get { return _inactiveDate; }
            set { _inactiveDate = value; }
        }

        #region Constructors

        public CandidateFounder(Stream stream)
            : this(new BinaryReader(stream))
        {
        }

        /// <summary>
        /// Reads in the order Write produces: optional id, candidate id, Inn, Name, Active,
        /// optional creation date, optional inactive date. A false presence flag leaves the
        /// matching field at its null initializer and consumes nothing more for it; for example, a
        /// false id flag means CandidateId is read next.
        /// </summary>
        public CandidateFounder(BinaryReader reader)
        {
            if (reader.ReadBoolean())
            {
                _candidateFounderId = reader.ReadInt32();
            }
            _candidateId = reader.ReadInt32();
            _inn = reader.ReadString();
            _name = reader.ReadString();
            _active = reader.ReadBoolean();
            if (reader.ReadBoolean())
            {
                // Dates travel as their 64-bit tick count, and new DateTime(ticks) restores the
                // value; the DateTime Kind is not written, so it is not restored.
                _createDate = new DateTime(reader.ReadInt64());
            }
            if (reader.ReadBoolean())
            {
                _inactiveDate = new DateTime(reader.ReadInt64());
            }
        }

        #endregion

        public void Write(Stream stream)
        {
            Write(new BinaryWriter(stream));
        }

        public void Write(BinaryWriter writer)
        {
            // The flag is written before the value so the reader knows whether to consume four
            // more bytes; a null id costs a single byte.
            writer.Write(_candidateFounderId.HasValue);
            if (_candidateFounderId.HasValue)
            {
                writer.Write(_candidateFounderId.Value);
            }
            writer.Write(_candidateId);
            writer.Write(_inn);
            writer.Write(_name);
            writer.Write(_active);
            writer.Write(_createDate.HasValue);
            if (_createDate.HasValue)
            {
                writer.Write(_createDate.Value.Ticks);
            }
            writer.Write(_inactiveDate.HasValue);
            if (_inactiveDate.HasValue)
            {
                writer.Write(_inactiveDate.Value.Ticks);
            }
        }
    }
}
