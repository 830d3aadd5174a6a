/*
 * Holds one document attached to a candidate cover: its id, name, extension, request chapter,
 * priority, optional type, optional file bytes, a unit state and a snapshot of the editable
 * fields. The constructor and AcceptChanges take the snapshot, and HasChanges compares the current
 * values and the state against it. Callers edit the properties and then accept to reset the
 * baseline. LoadFile fills the body from disk, and AcceptChanges drops it again. Write and the
 * BinaryReader constructor form a matched binary format and must handle the fields in the same
 * order; the data contract attributes serve a separate serializer.
 */
using System;
using Velvotra.Messages.Covers2022;
using System.IO;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Covers
{
    [DataContract]
    public class CandidateCoverDocument : ICandidateCoverDocument
    {
        [DataMember(Name = "_id")]
        private int _id;
        public enum UnitState
        {
            Unmodified,
            Added,
            Deleted
        }
        [DataMember(Name = "_customName")]
        private string _customName;

        [DataMember(Name = "_extension")]
        private string _extension;

        /// <summary>
        /// Both shown constructors overwrite the initial values 3 and 2. The data contract
        /// serializer does not run field initializers when it creates an instance.
        /// </summary>
        [DataMember(Name = "_priority")]
        private int _priority = 3;

        [DataMember(Name = "_requestChapter")]
        private int _requestChapter = 2;

        [DataMember(Name = "_candidateDocType")]
        private int? _candidateDocType;

        [DataMember(Name = "_fileBody")]
        private byte[] _fileBody;

        [DataMember(Name = "_state")]
        private UnitState _state;

        /// <summary>
        /// Snapshot fields, set by AcceptChanges or read from the binary stream. The id, extension
        /// and body have no snapshot, so changing only them does not make HasChanges true.
        /// </summary>
        [DataMember(Name = "_originalCustomName")]
        private string _originalCustomName;
        [DataMember(Name = "_originalRequestChapter")]
        private int _originalRequestChapter;
        [DataMember(Name = "_originalPriority")]
        private int _originalPriority;
        [DataMember(Name = "_originalCandidateDocType")]
        private int? _originalCandidateDocType;


        /// <summary>
        /// Assigns the fields directly, which bypasses the range checks of Priority and
        /// RequestChapter and the null handling of FileExtension. AcceptChanges then makes the
        /// given values the baseline, and the state stays at its default, Unmodified.
        /// </summary>
        public CandidateCoverDocument(int id, string name, string extension, int requestChapter, int priority, int? candidateDocType)
        {
            _id = id;
            _customName = name;
            _extension = extension;
            _requestChapter = requestChapter;
            _priority = priority;
            _candidateDocType = candidateDocType;

            AcceptChanges();
        }

        [DataMember(Name = "Id")]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [DataMember(Name = "CustomName")]
        public string CustomName
        {
            get { return _customName; }
            set { _customName = value; }
        }

        [DataMember(Name = "FileExtension")]
        public string FileExtension
        {
            get { return _extension; }
            // A null extension is stored as an empty string, so a value assigned through this
            // property is never null.
            set
            {
                // HACK для последующей сохранности старых (нпргодных) данных.
                if (value == null)
                {
                    value = string.Empty;
                }
                _extension = value;
            }
        }

        [DataMember(Name = "CandidateDocType")]
        public int? CandidateDocType
        {
            get
            { return _candidateDocType; }
            set
            {
                _candidateDocType = value;
            }
        }

        [DataMember(Name = "Priority")]
        public int Priority
        {
            get { return _priority; }
            // Any value other than 1, 2 or 3 throws and leaves the stored priority unchanged.
            set
            {
                if (value != 1 && value != 2 && value != 3)
                {
                    throw new ApplicationException("приоритет документа может иметь только значения 1, 2 или 3");
                }
                _priority = value;
            }
        }

        [DataMember(Name = "RequestChapter")]
        public int RequestChapter
        {
            get { return _requestChapter; }
            // Any value other than 1 or 2 throws, for example 3, and leaves the stored chapter
            // unchanged.
            set
            {
                if (value != 1 && value != 2)
                {
                    throw new ApplicationException("часть заявки может быть только 1-ая или 2-ая");
                }
                _requestChapter = value;
            }
        }


        /// <summary>
        /// The constructor's AcceptChanges runs before the initializer sets State. The new document
        /// therefore has an empty name and extension, chapter 1, priority 3, no type and state
        /// Added, and HasChanges is true from the state alone.
        /// </summary>
        public static CandidateCoverDocument CreateNew()
        {
            return new CandidateCoverDocument(0, string.Empty, string.Empty, 1, 3, null)
            {
                State = UnitState.Added
            };
        }

        /// <summary>
        /// The setter ignores its value, so only LoadFile or the binary reader can fill the body,
        /// and a Body value met during deserialization is discarded.
        /// </summary>
        [DataMember(Name = "Body")]
        public byte[] Body { 
            get{ return _fileBody; }
            private set{}
        }

        public bool IsNew
        {
            get
            {
                return State == UnitState.Added;
            }
        }

        /// <summary>
        /// When File.Exists reports the path missing, returns false and leaves the body untouched.
        /// Otherwise the whole file replaces the body, and read errors from File.ReadAllBytes
        /// propagate.
        /// </summary>
        public bool LoadFile(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return false;
            }
            _fileBody = File.ReadAllBytes(filePath);
            return true;
        }
        /// <summary>
        /// An empty array counts as having a body.
        /// </summary>
        [DataMember(Name = "HasBody")]
        public bool HasBody
        {
            get { return _fileBody != null; }
            private set { } // NOTE: вместо всего массива данных пока только признак, есть ли данные
        }
        [DataMember(Name = "State")]
        public UnitState State
        {
            get { return _state; }
            internal set { _state = value; }
        }

        /// <summary>
        /// Only an Unmodified document becomes Deleted; an Added document stays Added.
        /// </summary>
        internal void SetDeleted()
        {
            if (_state == UnitState.Unmodified)
            {
                _state = UnitState.Deleted;
            }
        }
        public bool HasChanges()
        {
            return  _state != UnitState.Unmodified 
                    || _originalCustomName != _customName
                    || _originalRequestChapter != _requestChapter 
                    || _originalPriority != _priority
                    || _originalCandidateDocType != _candidateDocType;
        }


        /// <summary>
        /// Discards any loaded body, so the bytes must be written or sent before this call if they
        /// are needed. The state is not reset here.
        /// </summary>
        public void AcceptChanges()
        {
            _originalCustomName = _customName;
            _originalRequestChapter = _requestChapter;
            _originalPriority = _priority;
            _originalCandidateDocType = _candidateDocType;

            _fileBody = null;
        }

        /// <summary>
        /// Reads the fields in the order Write emits them. A presence flag comes before the name,
        /// the type and their snapshots, but the extension is read without one. AcceptChanges is
        /// not called, so the snapshot comes from the stream.
        /// </summary>
        internal CandidateCoverDocument(BinaryReader br)
        {
            _id = br.ReadInt32();
            if (br.ReadBoolean())
            {
                _customName = br.ReadString();
            }
            _extension = br.ReadString();
            _requestChapter = br.ReadInt32();
            _priority = br.ReadInt32();
            if (br.ReadBoolean())
            {
                _candidateDocType = br.ReadInt32();
            }
            if (br.ReadBoolean())
            {
                _originalCustomName = br.ReadString();
            }
            _originalRequestChapter = br.ReadInt32();
            _originalPriority = br.ReadInt32();
            if (br.ReadBoolean())
            {
                _originalCandidateDocType = br.ReadInt32();
            }
            // A length of 0 leaves the body null, so a body that was an empty array reads back as
            // no body: HasBody changes from true to false.
            int bodyLength = br.ReadInt32();
            if (bodyLength > 0)
            {
                _fileBody = new byte[bodyLength];
                // A single Read call can return fewer bytes than requested, so reading repeats
                // until the whole body is filled or the stream ends.
                int offset = 0;
                while (offset < bodyLength)
                {
                    int read = br.Read(_fileBody, offset, bodyLength - offset);
                    if (read == 0)
                    {
                        break;
                    }
                    offset += read;
                }
            }

            _state = (UnitState)br.ReadInt32();
        }

        internal void Write(BinaryWriter bw)
        {
            bw.Write(_id);
            bw.Write(_customName != null);
            if (_customName != null)
            {
                bw.Write(_customName);
            }
            bw.Write(_extension);
            bw.Write(_requestChapter);
            bw.Write(_priority);
            bw.Write(_candidateDocType.HasValue);
            if (_candidateDocType.HasValue)
            {
                bw.Write(_candidateDocType.Value);
            }
            bw.Write(_originalCustomName != null);
            if (_originalCustomName != null)
            {
                bw.Write(_originalCustomName);
            }
            bw.Write(_originalRequestChapter);
            bw.Write(_originalPriority);
            bw.Write(_originalCandidateDocType.HasValue);
            if (_originalCandidateDocType.HasValue)
            {
                bw.Write(_originalCandidateDocType.Value);
            }
            // A missing body is written as length 0, which the reader treats as no body.
            if (HasBody)
            {
                bw.Write(_fileBody.Length);
                bw.Write(_fileBody, 0, _fileBody.Length);
            }
            else
            {
                bw.Write((int)0);
            }


            bw.Write((int)_state);
        }
    }
}
