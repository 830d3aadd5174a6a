/*
 * Describes one dictionary entry that links a document name to a document type, a competition type
 * and an optional EIS document type, with a visibility flag. It travels either through
 * DataContract serialization or through a hand-written binary form, where Write and Read must list
 * the fields in the same order. The nested DocumentType, CompetitionType and EISDocType objects
 * write themselves to the same stream and are rebuilt from the same BinaryReader, so their bytes
 * sit inline between this object's own fields.
 */
namespace Velvotra.Messages.Entities.CompetitionDocuments
{
    using System.Data;
    using System.IO;
    using System.Runtime.Serialization;
    /// <summary>
    /// Both the private fields and their properties carry DataMember, so DataContract output holds
    /// each value twice under the two names, and renaming either one changes that contract.
    /// </summary>
    [DataContract]
    public class CompetitionDocType : BaseDataClass
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        [DataMember(Name = "_id")]
        private int _id = -1;

        /// <summary>
        /// Идентификатор
        /// </summary>
        [DataMember(Name = "Id")]
        public int Id
        {
            get
            {
                return _id;
            }

            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Тип проекта
        /// </summary>
        [DataMember(Name = "_compTypeCode")]
        private CompetitionType _compType;

        /// <summary>
        /// Тип проекта
        /// </summary>
        [DataMember(Name = "CompType")]
        public CompetitionType CompType
        {
            get
            {
                return _compType;
            }

            set
            {
                _compType = value;
            }
        }

        /// <summary>
        /// Имя документа
        /// </summary>
        [DataMember(Name = "_docName")]
        private string _docName = string.Empty;

        /// <summary>
        /// Имя документа
        /// </summary>
        [DataMember(Name = "DocName")]
        public string DocName
        {
            get
            {
                return _docName;
            }

            set
            {
                _docName = value;
            }
        }

        /// <summary>
        /// Тип документа
        /// </summary>
        [DataMember(Name = "_docType")]
        private DocumentType _docType;

        /// <summary>
        /// Тип документа
        /// </summary>
        [DataMember(Name = "DocType")]
        public DocumentType DocType
        {
            get
            {
                return _docType;
            }

            set
            {
                _docType = value;
            }
        }

        /// <summary>
        /// Тип ЕИС
        /// </summary>
        [DataMember(Name = "_eisDocType")]
        private EISDocType _eisDocType;

        /// <summary>
        /// Тип ЕИС
        /// </summary>
        [DataMember(Name = "EisDocType")]
        public EISDocType EISDocType
        {
            get
            {
                return _eisDocType;
            }

            set
            {
                _eisDocType = value;
            }
        }

        /// <summary>
        /// Отображать ли
        /// </summary>
        [DataMember(Name = "_visible")]
        private bool _visible = true;

        /// <summary>
        /// Отображать ли
        /// </summary>
        [DataMember(Name = "Visible")]
        public bool Visible
        {
            get
            {
                return _visible;
            }

            set
            {
                _visible = value;
            }
        }

        /// <summary>
        /// Базовый конструктор
        /// </summary>
        public CompetitionDocType()
        {
        }

        /// <summary>
        /// Конструктор через поток
        /// </summary>
        /// <param name="stream"></param>
        public CompetitionDocType(Stream stream)
        {
            // Wraps the caller's stream in a new reader kept in _reader and reads every field from
            // the stream's current position.
            _reader = new BinaryReader(stream);

            Read(_reader);
        }

        /// <summary>
        /// Конструктор через ридер
        /// </summary>
        /// <param name="reader"></param>
        public CompetitionDocType(BinaryReader reader)
        {
            // Reuses the caller's reader, so this object consumes bytes right where an enclosing
            // Read left off; CompetitionDocTypeDictionaryData relies on this when it reads its
            // list of entries.
            _reader = reader;

            Read(_reader);
        }

        /// <summary>
        /// The layout is an Int32 id, a length-prefixed name, the DocumentType, the
        /// CompetitionType, a bool presence flag with an EISDocType only when it is true, the
        /// visible bool and the row state as an Int32. DocType, CompType and DocName must be
        /// non-null here, because only the EIS type has a presence flag and BinaryWriter does not
        /// accept a null string.
        /// </summary>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);

            _writer.Write(_id);
            _writer.Write(_docName);

            // DocumentType comes before CompetitionType, which is the same order Read uses;
            // swapping these lines without changing Read would make Read parse the wrong object.
            DocType.Write(stream);
            CompType.Write(stream);

            // The presence flag tells Read whether an EISDocType follows; for example, a null EIS
            // type produces one false byte, followed directly by the visible flag.
            _writer.Write(_eisDocType != null);

            if (_eisDocType != null)
                _eisDocType.Write(stream);

            _writer.Write(_visible);
            _writer.Write((int)_rowState);
        }

        /// <summary>
        /// Mirrors Write field for field, and each nested constructor advances the shared reader
        /// past exactly the bytes its own Write produced.
        /// </summary>
        public override void Read(BinaryReader reader)
        {
            _id = reader.ReadInt32();
            _docName = reader.ReadString();

            _docType = new DocumentType(reader);
            _compType = new CompetitionType(reader);

            // When the flag is false, _eisDocType keeps whatever it held before, which is null for
            // a newly constructed object.
            if (reader.ReadBoolean())
                _eisDocType = new EISDocType(reader);

            _visible = reader.ReadBoolean();
            // The Int32 is cast straight to DataRowState without a range check.
            _rowState = (DataRowState)reader.ReadInt32();
        }

        public override bool Equals(object obj)
        {
            // Compares the id, the name, and the three nested type objects with ==; Visible and
            // the row state play no part.
            var cDocType = (CompetitionDocType)obj;

            return Id == cDocType.Id
                   && DocName.Equals(cDocType.DocName)
                   && EISDocType == cDocType.EISDocType
                   && CompType == cDocType.CompType
                   && DocType == cDocType.DocType;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The hash uses only Id and DocName, both of which Equals also compares, so equal
                // objects hash alike. unchecked lets Id * 397 wrap instead of throwing; for
                // example, Id 3 gives 1191 XORed with the name's hash, and a null name contributes
                // 0.
                return (Id * 397) ^ (DocName == null ? 0 : DocName.GetHashCode());
            }
        }
    }
}
