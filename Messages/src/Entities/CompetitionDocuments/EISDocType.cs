/*
 * Holds an EIS document type: an id, a name, an actuality flag and the integer id of the
 * competition type it belongs to. The binary form is an Int32 id, a length-prefixed name, a bool
 * flag and an Int32 competition type id, and Read must take them in that order. CompetitionDocType
 * writes one of these inline after a presence flag, so this layout also fixes part of that class's
 * layout.
 */
namespace Velvotra.Messages.Entities.CompetitionDocuments
{
    using System.IO;
    using System.Runtime.Serialization;

    [DataContract]
    public class EISDocType : BaseDataClass
    {
        #region Свойства и переменные

        /// <summary>
        /// Идентификатор
        /// </summary>
        [DataMember(Name = "_id")]
        private int _id;

        /// <summary>
        /// Название
        /// </summary>
        [DataMember(Name = "_name")]
        private string _name;

        /// <summary>
        /// Актуален ли
        /// </summary>
        [DataMember(Name = "_actual")]
        private bool _actual;

        /// <summary>
        /// Тип закупки
        /// </summary>
        [DataMember(Name = "_compTypeId")]
        private int _compTypeId;

        /// <summary>
        /// Название
        /// </summary>
        [DataMember(Name = "Name")]
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                _name = value;
            }
        }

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
        /// Актуален ли
        /// </summary>
        [DataMember(Name = "Actual")]
        public bool Actual
        {
            get
            {
                return _actual;
            }

            set
            {
                _actual = value;
            }
        }

        /// <summary>
        /// Тип закупки
        /// </summary>
        [DataMember(Name = "CompTypeId")]
        public int CompTypeId
        {
            get
            {
                return _compTypeId;
            }

            set
            {
                _compTypeId = value;
            }
        }

        #endregion

        /// <summary>
        /// Базовый конструктор
        /// </summary>
        public EISDocType()
        {
        }

        /// <summary>
        /// The parameter order is id, name, actual, compTypeId, which differs from CompetitionType
        /// and DocumentType, where actual comes before name.
        /// </summary>
        public EISDocType(int id, string name, bool actual, int compTypeId)
        {
            _id = id;
            _name = name;
            _actual = actual;
            _compTypeId = compTypeId;
        }

        /// <summary>
        /// Конструктор через поток
        /// </summary>
        /// <param name="stream"></param>
        public EISDocType(Stream stream)
        {
            // Keeps the new reader in _reader, unlike the reader constructor below.
            _reader = new BinaryReader(stream);

            Read(_reader);
        }

        /// <summary>
        /// Конструктор через ридер
        /// </summary>
        /// <param name="reader"></param>
        public EISDocType(BinaryReader reader)
        {
            // Reads through the caller's reader without keeping it, so the reader ends just past
            // the competition type id.
            Read(reader);
        }

        /// <summary>
        /// Name must be non-null before writing, because an instance built by the parameterless
        /// constructor has a null name.
        /// </summary>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);

            _writer.Write(_id);
            _writer.Write(_name);
            _writer.Write(_actual);
            // The competition type travels as a plain id rather than as a nested CompetitionType
            // object, so it adds a fixed four bytes.
            _writer.Write(_compTypeId);
        }

        public override void Read(BinaryReader reader)
        {
            _id = reader.ReadInt32();
            _name = reader.ReadString();
            _actual = reader.ReadBoolean();
            _compTypeId = reader.ReadInt32();
        }

        public override bool Equals(object obj)
        {
            // Two entries with the same Id are equal even when CompTypeId, Name or Actual differ;
            // for example, id 5 under competition type 1 equals id 5 under type 2.
            return obj is EISDocType && Id == ((EISDocType)obj).Id;
        }

        public override int GetHashCode()
        {
            // The hash follows Equals and uses Id alone.
            return Id.GetHashCode();
        }
    }
}
