/*
 * Holds one document attached to a contract: ids, names, a status code with its display text, an
 * optional candidate and signature dates, a type code with text, an actuality flag and temporary
 * file data. It is serialized in two ways: through data-contract members, and through a
 * hand-written binary layout read by the Stream constructor and produced by Write. These two must
 * list fields in the same order, and each nullable value is preceded by a presence flag. The
 * constructors that take a contract id mark the object Added. After that, Delete, SetChanged and
 * SetUnchanged are the only ways to change State, which is written into the binary layout with
 * everything else.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Common;
using Velvotra.Messages.Entities.Plan.Plan2014;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class DogovorDocument : ISerializable
    {
        [DataMember(Name = "_documentId")]
        private int _documentId = -1;
        [DataMember(Name = "_dogovorId")]
        private int _dogovorId = -1;
        [DataMember(Name = "_docName")]
        private string _docName = string.Empty;
        [DataMember(Name = "_fileName")]
        private string _fileName = string.Empty;
        [DataMember(Name = "_serverFileName")]
        private string _serverFileName = string.Empty;
        /// <summary>
        /// A new document starts with status code NEW and its matching display text;
        /// ChangeDocumentStatus replaces both together.
        /// </summary>
        [DataMember(Name = "_dogovorDocumentsStatus")]
        private string _dogovorDocumentsStatus = "NEW";
        [DataMember(Name = "_dogovorDocumentsStatusText")]
        private string _dogovorDocumentsStatusText = "Черновик";
        /// <summary>
        /// _candidateId decides Public: while it is null the document isn't tied to a candidate and
        /// Public returns true.
        /// </summary>
        [DataMember(Name = "_candidateId")]
        private int? _candidateId;
        [DataMember(Name = "_candidateSignDate")]
        private DateTime? _candidateSignDate;
        [DataMember(Name = "_customerSignDate")]
        private DateTime? _customerSignDate;
        [DataMember(Name = "_dogovorDocumentsType")]
        private int _dogovorDocumentsType;
        [DataMember(Name = "_dogovorDocumentsTypeText")]
        private string _dogovorDocumentsTypeText = string.Empty;
        /// <summary>
        /// _actual starts true; only its setter and the stream constructor change it.
        /// </summary>
        [DataMember(Name = "_actual")]
        private bool _actual = true;

        [DataMember(Name = "DocumentId")]
        public int DocumentId
        {
            get { return _documentId; }
            set { _documentId = value; }
        }

        [DataMember(Name = "DogovorId")]
        public int DogovorId
        {
            get { return _dogovorId; }
            set { _dogovorId = value; }
        }

        [DataMember(Name = "DocName")]
        public string DocName
        {
            get { return _docName; }
            set { _docName = value; }
        }

        [DataMember(Name = "FileName")]
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        [DataMember(Name = "ServerFileName")]
        public string ServerFileName
        {
            get { return _serverFileName; }
            set { _serverFileName = value; }
        }

        [DataMember(Name = "DogovorDocumentsStatus")]
        public string DogovorDocumentsStatus
        {
            get { return _dogovorDocumentsStatus; }
            set { _dogovorDocumentsStatus = value; }
        }

        [DataMember(Name = "DogovorDocumentsStatusText")]
        public string DogovorDocumentsStatusText
        {
            get { return _dogovorDocumentsStatusText; }
            set { _dogovorDocumentsStatusText = value; }
        }

        [DataMember(Name = "CandidateId")]
        public int? CandidateId
        {
            get { return _candidateId; }
            set { _candidateId = value; }
        }

        [DataMember(Name = "CandidateSignDate")]
        public DateTime? CandidateSignDate
        {
            get { return _candidateSignDate; }
            set { _candidateSignDate = value; }
        }

        [DataMember(Name = "CustomerSignDate")]
        public DateTime? CustomerSignDate
        {
            get { return _customerSignDate; }
            set { _customerSignDate = value; }
        }

        [DataMember(Name = "DogovorDocumentsType")]
        public int DogovorDocumentsType
        {
            get { return _dogovorDocumentsType; }
            set { _dogovorDocumentsType = value; }
        }

        [DataMember(Name = "DogovorDocumentsTypeText")]
        public string DogovorDocumentsTypeText
        {
            get { return _dogovorDocumentsTypeText; }
            set { _dogovorDocumentsTypeText = value; }
        }

        [DataMember(Name = "Actual")]
        public bool Actual
        {
            get { return _actual; }
            set { _actual = value; }
        }

        /// <summary>
        /// Public is computed from _candidateId, and its private setter has an empty body, so a
        /// value supplied during deserialization is discarded and the property is always
        /// recomputed; e.g. CandidateId = 7 gives false, null gives true.
        /// </summary>
        [DataMember(Name = "Public")]
        public bool Public
        {
            get { return !_candidateId.HasValue; }
            private set { }
        }

        /// <summary>
        /// TempFilePath is written to the stream only when it holds non-whitespace text; otherwise
        /// it reads back as null, so an empty or blank path comes back as null after a round trip.
        /// </summary>
        [DataMember(Name = "TempFilePath")]
        public string TempFilePath
        {
            get;
            set;
        }

        [DataMember(Name = "TempFileGuid")]
        public Guid? TempFileGuid
        {
            get;
            set;
        }

        /// <summary>
        /// The setter is private; outside the constructors State changes only through Delete,
        /// SetUnchanged and SetChanged.
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State
        {
            get;
            private set;
        }

        /// <summary>
        /// Only marks the document as Deleted; it removes nothing and leaves every other field as
        /// it was.
        /// </summary>
        public void Delete()
        {
            State = UnitState.Deleted;
        }

        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        public void SetChanged()
        {
            State = UnitState.Changed;
        }

        /// <summary>
        /// Keeps the field defaults and leaves State at the default value of UnitState, unlike the
        /// constructors below, which set Added.
        /// </summary>
        public DogovorDocument()
            : base()
        {
        }

        /// <summary>
        /// Builds a new document with no candidate, so Public is true; the file name also becomes
        /// TempFilePath, so it is included when the document is written to a stream.
        /// </summary>
        public DogovorDocument(int dogovorId, string docName, string fileName)
        {
            _dogovorId = dogovorId;
            _docName = docName;
            _fileName = fileName;
            TempFilePath = fileName;
            State = UnitState.Added;
        }

        /// <summary>
        /// Конструктор добавления нового документа контракта/договора для кандидата
        /// </summary>
        public DogovorDocument(int dogovorId, int? candidateId, string docName, string fileName, DogovorDocumentsType docType)
        {
            // Type code and text are copied out of docType, which must not be null; as in the
            // shorter constructor, fileName doubles as TempFilePath and State becomes Added.
            _dogovorId = dogovorId;
            _candidateId = candidateId;
            _docName = docName;
            _fileName = fileName;
            _dogovorDocumentsType = docType.Type;
            _dogovorDocumentsTypeText = docType.Text;
            TempFilePath = fileName;
            State = UnitState.Added;
        }

        /// <summary>
        /// Changes code and text together but does not touch State; a caller that wants the
        /// document marked Changed has to call SetChanged separately.
        /// </summary>
        public void ChangeDocumentStatus(string status, string statusText)
        {
            _dogovorDocumentsStatus = status;
            _dogovorDocumentsStatusText = statusText;
        }

        /// <summary>
        /// Reads fields in exactly the order Write emits them. The reader is not disposed, because
        /// disposing a BinaryReader closes the underlying stream, and DogovorDocumentData goes on
        /// reading that stream after each document.
        /// </summary>
        public DogovorDocument(Stream stream)
        {
            BinaryReader sr = new BinaryReader(stream);
            _documentId = sr.ReadInt32();
            _dogovorId = sr.ReadInt32();
            _docName = sr.ReadString();
            _fileName = sr.ReadString();
            _serverFileName = sr.ReadString();
            _dogovorDocumentsStatus = sr.ReadString();
            _dogovorDocumentsStatusText = sr.ReadString();
            // Each nullable field is preceded by a boolean presence flag; when the flag is false
            // no value bytes follow and the field stays null.
            if (sr.ReadBoolean())
            {
                _candidateId = sr.ReadInt32();
            }
            if (sr.ReadBoolean())
            {
                _candidateSignDate = IOUtils.ReadDateTime(sr);
            }
            if (sr.ReadBoolean())
            {
                _customerSignDate = IOUtils.ReadDateTime(sr);
            }

            _dogovorDocumentsType = sr.ReadInt32();
            _dogovorDocumentsTypeText = sr.ReadString();
            _actual = sr.ReadBoolean();

            // TempFilePath and TempFileGuid use the same flag-then-value scheme; the GUID travels
            // as text and is parsed back by the Guid string constructor.
            if (sr.ReadBoolean())
            {
                TempFilePath = sr.ReadString();
            }

            if (sr.ReadBoolean())
            {
                TempFileGuid = new Guid(sr.ReadString());
            }

            // State is stored as its integer value and cast back without a range check, so any int
            // read becomes a UnitState.
            State = (UnitState)sr.ReadInt32();
        }

        /// <summary>
        /// Every non-nullable string below goes through BinaryWriter.Write(string), which throws on
        /// null, so these fields must not be null when writing. The writer is left undisposed so
        /// the caller's stream stays open.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter sw = new BinaryWriter(stream);
            sw.Write(_documentId);
            sw.Write(_dogovorId);
            sw.Write(_docName);
            sw.Write(_fileName);
            sw.Write(_serverFileName);
            sw.Write(_dogovorDocumentsStatus);
            sw.Write(_dogovorDocumentsStatusText);

            // A presence flag comes first, then the value only when present: _candidateId = 7
            // writes true followed by 7, while null writes just false.
            sw.Write(_candidateId.HasValue);
            if (_candidateId.HasValue)
            {
                sw.Write(_candidateId.Value);
            }
            sw.Write(_candidateSignDate.HasValue);
            if (_candidateSignDate.HasValue)
            {
                IOUtils.Write(sw, _candidateSignDate.Value);
            }
            sw.Write(_customerSignDate.HasValue);
            if (_customerSignDate.HasValue)
            {
                IOUtils.Write(sw, _customerSignDate.Value);
            }

            sw.Write(_dogovorDocumentsType);
            sw.Write(_dogovorDocumentsTypeText);
            sw.Write(_actual);
            // The flag uses the same test as the following if, so a blank path writes false and no
            // string, which matches what the constructor expects.
            sw.Write(!string.IsNullOrWhiteSpace(TempFilePath));

            if (!string.IsNullOrWhiteSpace(TempFilePath))
            {
                sw.Write(TempFilePath);
            }

            sw.Write(TempFileGuid.HasValue);

            if (TempFileGuid.HasValue)
            {
                // Guid.ToString() gives the default hyphenated form, which new Guid(string) in the
                // reading constructor accepts.
                sw.Write(TempFileGuid.Value.ToString());
            }

            sw.Write((int)State);
        }
    }
}
