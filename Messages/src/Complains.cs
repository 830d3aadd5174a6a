/*
 * Models a complaint with its attached documents and moves it through a custom binary stream
 * format alongside DataContract serialization. Complain holds fields behind pass-through
 * properties; its stream constructor and Write walk every field in one fixed order. Midway
 * through, both hand the stream to Entities.Candidate and to each ComplainDocument, so the nested
 * layouts must line up byte for byte. Nullable numbers and dates travel as a bool presence flag
 * followed by the value, dates as raw ticks, and the two object lists as a count followed by ints.
 * ComplainDocument follows the same pattern for one document.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Velvotra.Messages.Common;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    /// <summary>
    /// Each backing field and its property both carry [DataMember] under different names, so a
    /// DataContract serialization carries each value twice. Apart from ChangeState, members only
    /// store and return values, with no validation.
    /// </summary>
    [DataContract]
    public class Complain : ISerializable
    {
        /// <summary>
        /// Null means no id yet. The binary format keeps that null through its presence flag.
        /// </summary>
        [DataMember(Name = "_complainId")]
        private int? _complainId;

        /// <summary>
        /// Starts empty rather than null, as do _responsible, _complainComission,
        /// _descissionNumber, _secretary and _note. The string fields without an initializer start
        /// null.
        /// </summary>
        [DataMember(Name = "_complainNumber")]
        private string _complainNumber = string.Empty;

        /// <summary>
        /// Its bytes come from its own Write and are read by its own stream constructor, placed
        /// between the complaint number and the lot id.
        /// </summary>
        [DataMember(Name = "_candidate")]
        private Entities.Candidate _candidate;

        [DataMember(Name = "_lotId")]
        private int? _lotId;

        [DataMember(Name = "_lotData")]
        private string _lotData;

        [DataMember(Name = "_dateView")]
        private DateTime? _dateView;

        /// <summary>
        /// Starts at -1, as _descission does. Both are plain ints in the binary format, so -1
        /// round-trips unchanged.
        /// </summary>
        [DataMember(Name = "_viewStage")]
        private int _viewStage = -1;

        [DataMember(Name = "_status")]
        private int _status;

        [DataMember(Name = "_complainText")]
        private string _complainText;

        [DataMember(Name = "_complainComment")]
        private string _complainComment;

        [DataMember(Name = "_descission")]
        private int _descission = -1;

        /// <summary>
        /// Typed as object, but the stream constructor fills it with boxed ints and Write unboxes
        /// each element as int. It must hold only int values for Write to succeed; the same holds
        /// for _complainResult.
        /// </summary>
        [DataMember(Name = "_offenders")]
        private List<object> _offenders = new List<object>();

        [DataMember(Name = "_offender")]
        private string _offender;

        /// <summary>
        /// Not part of the binary format, so a copy read from a stream starts false.
        /// </summary>
        [DataMember(Name = "_stateChanged")]
        private bool _stateChanged;

        /// <summary>
        /// Each document writes and reads its own block on the same stream, nested inside the
        /// complaint's layout.
        /// </summary>
        [DataMember(Name = "_documents")]
        private List<ComplainDocument> _documents = new List<ComplainDocument>();

        [DataMember(Name = "_complainResult")]
        private List<object> _complainResult = new List<object>();

        [DataMember(Name = "_responsible")]
        private string _responsible = string.Empty;

        [DataMember(Name = "_complainComission")]
        private string _complainComission = string.Empty;

        [DataMember(Name = "_descissionDate")]
        private DateTime? _descissionDate;

        [DataMember(Name = "_dateEexecutionOrder")]
        private DateTime? _dateEexecutionOrder;

        /// <summary>
        ///  Номер решения. 
        /// </summary>
        [DataMember(Name = "_descissionNumber")]
        private string _descissionNumber = string.Empty;

        /// <summary>
        /// Секретарь 
        /// </summary>
        [DataMember(Name = "_secretary")]
        private string _secretary = string.Empty;

        /// <summary>
        /// Номер 
        /// </summary>
        [DataMember(Name = "_number")]
        private int _number;

        /// <summary>
        /// Дата поступления в ЦГЗ 
        /// </summary>
        [DataMember(Name = "_incomeDateToCGZ")]
        private DateTime? _incomeDateToCGZ;

        /// <summary>
        /// Дата по которую является обязательным выполнение приказа 
        /// </summary>
        [DataMember(Name = "_mustExecuteOrderToDate")]
        private DateTime? _mustExecuteOrderToDate;

        /// <summary>
        /// Last value in the binary layout.
        /// </summary>
        [DataMember(Name = "_note")]
        private string _note = string.Empty;

        /// <summary>
        /// Every field keeps its initializer: empty lists, -1 for view stage and decision, and
        /// empty strings where one is given.
        /// </summary>
        public Complain()
        {
        }

        /// <summary>
        /// Only raises the flag; clearing it takes the StateChanged setter.
        /// </summary>
        public void ChangeState()
        {
            this.StateChanged = true;
        }

        #region public property
        [DataMember(Name = "ComplainId")]
        public int? ComplainId
        {
            get
            {
                return this._complainId;
            }
            set
            {
                this._complainId = value;
            }
        }

        [DataMember(Name = "ComplainNumber")]
        public string ComplainNumber
        {
            get
            {
                return this._complainNumber;
            }
            set
            {
                this._complainNumber = value;
            }
        }

        [DataMember(Name = "Candidate")]
        public Entities.Candidate Candidate
        {
            get
            {
                return this._candidate;
            }
            set
            {
                this._candidate = value;
            }
        }

        [DataMember(Name = "LotId")]
        public int? LotId
        {
            get
            {
                return this._lotId;
            }
            set
            {
                this._lotId = value;
            }
        }
        [DataMember(Name = "LotData")]
        public string LotData
        {
            get
            {
                return this._lotData;
            }
            set
            {
                this._lotData = value;
            }
        }
        [DataMember(Name = "DateView")]
        public DateTime? DateView
        {
            get
            {
                return this._dateView;
            }
            set
            {
                this._dateView = value;
            }
        }
        [DataMember(Name = "ViewStage")]
        public int ViewStage
        {
            get
            {
                return this._viewStage;
            }
            set
            {
                this._viewStage = value;
            }
        }
        [DataMember(Name = "Status")]
        public int Status
        {
            get
            {
                return this._status;
            }
            set
            {
                this._status = value;
            }
        }
        [DataMember(Name = "ComplainText")]
        public string ComplainText
        {
            get
            {
                return this._complainText;
            }
            set
            {
                this._complainText = value;
            }
        }
        [DataMember(Name = "ComplainComment")]
        public string ComplainComment
        {
            get
            {
                return this._complainComment;
            }

            set
            {
                this._complainComment = value;
            }
        }
        [DataMember(Name = "Descission")]
        public int Descission
        {
            get
            {
                return this._descission;
            }
            set
            {
                this._descission = value;
            }
        }
        /// <summary>
        /// The setter stores the caller's list itself, so later changes the caller makes to it show
        /// up here and in Write.
        /// </summary>
        [DataMember(Name = "Offenders")]
        public List<object> Offenders
        {
            get
            {
                return this._offenders;
            }
            set
            {
                this._offenders = value;
            }
        }
        [DataMember(Name = "Offender")]
        public string Offender
        {
            get
            {
                return this._offender;
            }
            set
            {
                this._offender = value;
            }
        }
        [DataMember(Name = "StateChanged")]
        public bool StateChanged
        {
            get
            {
                return this._stateChanged;
            }
            set
            {
                this._stateChanged = value;
            }
        }
        /// <summary>
        /// Like Offenders, the setter keeps the given list by reference.
        /// </summary>
        [DataMember(Name = "Documents")]
        public List<ComplainDocument> Documents
        {
            get
            {
                return this._documents;
            }
            set
            {
                this._documents = value;
            }
        }
        [DataMember(Name = "ComplainResult")]
        public List<object> ComplainResult
        {
            get
            {
                return this._complainResult;
            }
            set
            {
                this._complainResult = value;
            }
        }
        [DataMember(Name = "Responsible")]
        public string Responsible
        {
            get
            {
                return this._responsible;
            }
            set
            {
                this._responsible = value;
            }
        }
        [DataMember(Name = "ComplainComission")]
        public string ComplainComission
        {
            get
            {
                return this._complainComission;
            }
            set
            {
                this._complainComission = value;
            }
        }
        /// <summary>
        /// Дата решения.
        /// </summary>
        [DataMember(Name = "DescissionDate")]
        public DateTime? DescissionDate
        {
            get
            {
                return this._descissionDate;
            }
            set
            {
                this._descissionDate = value;
            }
        }

        [DataMember(Name = "DateEexecutionOrder")]
        public DateTime? DateEexecutionOrder
        {
            get
            {
                return this._dateEexecutionOrder;
            }
            set
            {
                this._dateEexecutionOrder = value;
            }
        }

        /// <summary>
        /// Номер решения.
        /// </summary>
        [DataMember(Name = "DescissionNumber")]
        public string DescissionNumber
        {
            get
            {
                return this._descissionNumber;
            }
            set
            {
                this._descissionNumber = value;
            }
        }

        /// <summary>
        ///Секретарь
        /// </summary>

        [DataMember(Name = "Secretary")]
        public string Secretary
        {
            get
            {
                return this._secretary;
            }
            set
            {
                this._secretary = value;
            }
        }

        /// <summary>
        /// Номер
        /// </summary>

        [DataMember(Name = "Number")]
        public int Number
        {
            get
            {
                return this._number;
            }
            set
            {
                this._number = value;
            }
        }
        /// <summary>
        /// Дата поступления в ЦГЗ 
        /// </summary>

        [DataMember(Name = "IncomeDateToCGZ")]
        public DateTime? IncomeDateToCGZ
        {
            get
            {
                return this._incomeDateToCGZ;
            }
            set
            {
                this._incomeDateToCGZ = value;
            }
        }
        /// <summary>
        /// Дата по которую является обязательным выполнение приказа
        /// </summary>

        [DataMember(Name = "MustExecuteOrderToDate")]
        public DateTime? MustExecuteOrderToDate
        {
            get
            {
                return this._mustExecuteOrderToDate;
            }
            set
            {
                this._mustExecuteOrderToDate = value;
            }
        }

        /// <summary>
        /// Примечание
        /// </summary>

        [DataMember(Name = "Note")]
        public string Note
        {
            get
            {
                return this._note;
            }
            set
            {
                this._note = value;
            }
        }
        #endregion


        #region Serializable
        /// <summary>
        /// Reads the layout Write produces, in the same order. A false presence flag leaves the
        /// field at its null default. Dates are rebuilt from raw ticks, so their DateTimeKind comes
        /// back as Unspecified whatever it was when written.
        /// </summary>
        public Complain(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            bool tIsntNull;
            tIsntNull = reader.ReadBoolean();
            if (tIsntNull)
            {
                _complainId = reader.ReadInt32();
            }

            _complainNumber = reader.ReadString();
            // The candidate consumes its own bytes here before the lot fields follow, so its
            // layout must stay in step with this sequence.
            _candidate = new Entities.Candidate(stream);
            tIsntNull = reader.ReadBoolean();
            if (tIsntNull)
            {
                _lotId = reader.ReadInt32();
            }
            _lotData = reader.ReadString();
            tIsntNull = reader.ReadBoolean();
            if (tIsntNull)
            {
                _dateView = new DateTime(reader.ReadInt64());
            }
            _viewStage = reader.ReadInt32();
            _status = reader.ReadInt32();
            _complainText = reader.ReadString();
            _complainComment = reader.ReadString();
            _descission = reader.ReadInt32();

            // A count followed by that many ints, each boxed into the object list so that Write
            // can unbox it again. A count of 0 leaves the list empty.
            var tOffendersCount = reader.ReadInt32();
            for (int i = 0; i < tOffendersCount; i++)
            {
                _offenders.Add(reader.ReadInt32());
            }

            _offender = reader.ReadString();

            var tDocumentsCount = reader.ReadInt32();
            for (int i = 0; i < tDocumentsCount; i++)
            {
                // Each document reads its own variable-length block. The count comes from the
                // writer's _documents.Count.
                _documents.Add(new ComplainDocument(stream));
            }

            var tComplainResultCount = reader.ReadInt32();
            for (int i = 0; i < tComplainResultCount; i++)
            {
                _complainResult.Add(reader.ReadInt32());
            }

            _responsible = reader.ReadString();
            _complainComission = reader.ReadString();
            tIsntNull = reader.ReadBoolean();
            if (tIsntNull)
            {
                _descissionDate = new DateTime(reader.ReadInt64());
            }
            tIsntNull = reader.ReadBoolean();
            if (tIsntNull)
            {
                _dateEexecutionOrder = new DateTime(reader.ReadInt64());
            }
            _descissionNumber = reader.ReadString();
            _secretary = reader.ReadString();
            _number = reader.ReadInt32();
            tIsntNull = reader.ReadBoolean();
            if (tIsntNull)
            {
                _incomeDateToCGZ = new DateTime(reader.ReadInt64());
            }
            tIsntNull = reader.ReadBoolean();
            if (tIsntNull)
            {
                _mustExecuteOrderToDate = new DateTime(reader.ReadInt64());
            }
            _note = reader.ReadString();
        }

        /// <summary>
        /// Emits fields in the order the stream constructor reads them; reordering, adding or
        /// dropping a field on one side shifts every later value. BinaryWriter.Write(string) throws
        /// ArgumentNullException on null, and no string here has an empty fallback, so each string
        /// field must be set before this runs. _candidate must be non-null too.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_complainId.HasValue);
            if (_complainId.HasValue)
            {
                writer.Write(_complainId.Value);
            }

            writer.Write(_complainNumber);
            _candidate.Write(stream);
            writer.Write(_lotId.HasValue);
            if (_lotId.HasValue)
            {
                writer.Write(_lotId.Value);
            }
            writer.Write(_lotData);
            writer.Write(_dateView.HasValue);
            if (_dateView.HasValue)
            {
                // Only the ticks are stored, not the DateTimeKind.
                writer.Write(_dateView.Value.Ticks);
            }
            writer.Write(_viewStage);
            writer.Write(_status);
            writer.Write(_complainText);
            writer.Write(_complainComment);
            writer.Write(_descission);
            writer.Write(_offenders.Count);
            // Declaring the loop variable as int unboxes each object, and a non-int element throws
            // InvalidCastException.
            foreach (int tOffender in _offenders)
            {
                writer.Write(tOffender);
            }
            writer.Write(_offender);
            writer.Write(_documents.Count);
            foreach (var t in _documents)
            {
                t.Write(stream);
            }
            writer.Write(_complainResult.Count);
            foreach (int tComplainResult in _complainResult)
            {
                writer.Write((Int32)tComplainResult);
            }

            writer.Write(_responsible);
            writer.Write(_complainComission);
            writer.Write(_descissionDate.HasValue);
            if (_descissionDate.HasValue)
            {
                writer.Write(_descissionDate.Value.Ticks);
            }

            writer.Write(_dateEexecutionOrder.HasValue);
            if (_dateEexecutionOrder.HasValue)
            {
                writer.Write(_dateEexecutionOrder.Value.Ticks);
            }

            writer.Write(this._descissionNumber);
            writer.Write(this._secretary);
            writer.Write(this._number);
            writer.Write(this._incomeDateToCGZ.HasValue);

            if (_incomeDateToCGZ.HasValue)
            {
                writer.Write(_incomeDateToCGZ.Value.Ticks);
            }

            writer.Write(_mustExecuteOrderToDate.HasValue);
            if (_mustExecuteOrderToDate.HasValue)
            {
                writer.Write(_mustExecuteOrderToDate.Value.Ticks);
            }
            writer.Write(_note);
        }

        #endregion
    }



    /// <summary>
    /// Every field is in the binary block except _documentLocalPath, so the local path is lost on a
    /// round trip through Write and the stream constructor, while DataContract serialization keeps
    /// it.
    /// </summary>
    [DataContract]
    public class ComplainDocument : ISerializable
    {
        [DataMember(Name = "_documentId")]
        private int? _documentId;

        [DataMember(Name = "_complainId")]
        private int? _complainId;

        [DataMember(Name = "_outputNumber")]
        private string _outputNumber;

        [DataMember(Name = "_documentName")]
        private string _documentName;

        [DataMember(Name = "_documentLocalPath")]
        private string _documentLocalPath;

        [DataMember(Name = "_documentType")]
        private int _documentType;

        [DataMember(Name = "_dateSent")]
        private DateTime? _dateSent;

        /// <summary>
        /// -1 until a temporary file id is assigned. It travels as a plain int.
        /// </summary>
        [DataMember(Name = "_tempFileId")]
        private int _tempFileId = -1;

        [DataMember(Name = "_tempFileGuid")]
        private Guid? _tempFileGuid;

        /// <summary>
        /// A new document starts in state "NEW". The state is an open string, written and read as
        /// is.
        /// </summary>
        [DataMember(Name = "_documentState")]
        private string _documentState = "NEW";

        public ComplainDocument()
        {
        }

        /// <summary>
        /// Добавление отсканаированного документа
        /// </summary>
        /// <param name="complainId"></param>
        /// <param name="filename"></param>
        /// <param name="document"></param>
        public ComplainDocument(int complainId, string filename, ComplainDocument document)
        {
            // Copies name, outgoing number, sent date and type from the template, which must be
            // non-null, and the path from filename. DocumentId, TempFileId, TempFileGuid and
            // DocumentState keep their initializers: null, -1, null and "NEW".
            this.ComplainId = complainId;
            this.DocumentLocalPath = filename;
            this.DocumentName = document.DocumentName;
            this.OutputNumber = document.OutputNumber;
            this.DateSent = document.DateSent;
            this.DocumentType = document.DocumentType;
        }

        [DataMember(Name = "DocumentId")]
        public int? DocumentId
        {
            get
            {
                return this._documentId;
            }
            set
            {
                this._documentId = value;
            }
        }


        [DataMember(Name = "ComplainId")]
        public int? ComplainId
        {
            get
            {
                return this._complainId;
            }
            set
            {
                this._complainId = value;
            }
        }


        [DataMember(Name = "OutputNumber")]
        public string OutputNumber
        {
            get
            {
                return this._outputNumber;
            }
            set
            {
                // Assigns only when the value differs; string != compares contents. The setter has
                // no other effect, so the outcome matches a plain assignment.
                if (value != this._outputNumber)
                {
                    this._outputNumber = value;
                }
            }
        }


        [DataMember(Name = "DocumentName")]
        public string DocumentName
        {
            get
            {
                return this._documentName;
            }
            set
            {
                if (value != this._documentName)
                {
                    this._documentName = value;
                }
            }
        }


        [DataMember(Name = "DocumentLocalPath")]
        public string DocumentLocalPath
        {
            get
            {
                return this._documentLocalPath;
            }
            set
            {
                this._documentLocalPath = value;
            }
        }


        [DataMember(Name = "DocumentType")]
        public int DocumentType
        {
            get
            {
                return this._documentType;
            }
            set
            {
                if (value != this._documentType)
                {
                    this._documentType = value;
                }
            }
        }


        [DataMember(Name = "DateSent")]
        public DateTime? DateSent
        {
            get
            {
                return this._dateSent;
            }
            set
            {
                // Lifted != on nullable DateTime treats two nulls as equal and compares values by
                // ticks alone, ignoring DateTimeKind. A value with the same ticks but another kind
                // is therefore not stored.
                if (value != this._dateSent)
                {
                    this._dateSent = value;
                }
            }
        }

        [DataMember(Name = "DocumentState")]
        public string DocumentState
        {
            get
            {
                return this._documentState;
            }
            set
            {
                this._documentState = value;
            }
        }

        [DataMember(Name = "TempFileId")]
        public int TempFileId
        {
            get
            {
                return this._tempFileId;
            }
            set
            {
                this._tempFileId = value;
            }
        }

        [DataMember(Name = "TempFileGuid")]
        public Guid? TempFileGuid
        {
            get
            {
                return this._tempFileGuid;
            }
            set
            {
                this._tempFileGuid = value;
            }
        }

        #region Sirializable

        /// <summary>
        /// Reads the block Write produces: the id and complaint id each behind a presence flag,
        /// then output number, name and type. After those come the sent date (behind a flag, as
        /// ticks), the temp file id, the state, and the guid (behind a flag, as text).
        /// DocumentLocalPath stays null.
        /// </summary>
        public ComplainDocument(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            bool tIsntNull;
            tIsntNull = reader.ReadBoolean();
            if (tIsntNull)
            {
                _documentId = reader.ReadInt32();
            }
            tIsntNull = reader.ReadBoolean();
            if (tIsntNull)
            {
                _complainId = reader.ReadInt32();
            }
            _outputNumber = reader.ReadString();
            _documentName = reader.ReadString();
            _documentType = reader.ReadInt32();
            tIsntNull = reader.ReadBoolean();
            if (tIsntNull)
            {
                _dateSent = new DateTime(reader.ReadInt64());
            }

            _tempFileId = reader.ReadInt32();
            _documentState = reader.ReadString();
            tIsntNull = reader.ReadBoolean();
            if (tIsntNull)
            {
                // The guid travels as its string form and is parsed back here.
                _tempFileGuid = new Guid(reader.ReadString());
            }
        }

        /// <summary>
        /// Must mirror the stream constructor field for field. _outputNumber, _documentName and
        /// _documentState have no empty fallback, so they must be non-null here. A document from
        /// the parameterless constructor has a null name and number until they are set.
        /// </summary>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_documentId.HasValue);
            if (_documentId.HasValue)
            {
                writer.Write(_documentId.Value);
            }
            writer.Write(_complainId.HasValue);
            if (_complainId.HasValue)
            {
                writer.Write(_complainId.Value);
            }
            writer.Write(_outputNumber);
            writer.Write(_documentName);
            writer.Write(_documentType);
            writer.Write(_dateSent.HasValue);
            if (_dateSent.HasValue)
            {
                writer.Write(_dateSent.Value.Ticks);
            }

            writer.Write(_tempFileId);
            writer.Write(_documentState);
            writer.Write(_tempFileGuid.HasValue);
            if (_tempFileGuid.HasValue)
            {
                // Guid.ToString() gives the hyphenated 32-digit form that new Guid(string)
                // accepts.
                writer.Write(_tempFileGuid.Value.ToString());
            }
        }
        #endregion
    }
}
