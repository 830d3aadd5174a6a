/*
 * Holds a competition type as an id, a name and an actuality flag, written to and read from a
 * binary stream as an Int32, a length-prefixed string and a bool, in that order. Equality and
 * hashing rest on Id alone.
 */
namespace Velvotra.Messages.Entities.CompetitionDocuments
{
    using System.IO;
    using System.Runtime.Serialization;
    [DataContract]
    public class CompetitionType : BaseDataClass
    {
        #region Свойства и переменные

        private int _id;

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

        private string _name;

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

        private bool _actual;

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

        #endregion

        /// <summary>
        /// Базовый конструктор
        /// </summary>
        public CompetitionType()
        {
        }

        /// <summary>
        /// The argument order is id, actual, name, unlike EISDocType's constructor, which takes the
        /// name second.
        /// </summary>
        public CompetitionType(int id, bool actual, string name)
        {
            _id = id;
            _actual = actual;
            _name = name;
        }

        /// <summary>
        /// Конструктор через поток
        /// </summary>
        /// <param name="stream"></param>
        public CompetitionType(Stream stream)
        {
            _reader = new BinaryReader(stream);

            Read(_reader);
        }

        /// <summary>
        /// Конструктор через ридер
        /// </summary>
        /// <param name="reader"></param>
        public CompetitionType(BinaryReader reader)
        {
            // Reads from the caller's reader without storing it in _reader, leaving the reader
            // positioned just after the bool.
            Read(reader);
        }

        /// <summary>
        /// Name must be set first, because the parameterless constructor leaves it null and
        /// BinaryWriter does not accept a null string.
        /// </summary>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);

            _writer.Write(_id);
            _writer.Write(_name);
            _writer.Write(_actual);
        }

        public override void Read(BinaryReader reader)
        {
            _id = reader.ReadInt32();
            _name = reader.ReadString();
            _actual = reader.ReadBoolean();
        }

        public override bool Equals(object obj)
        {
            // Only Id is compared, so Name and Actual may differ; null or any other type gives
            // false.
            return obj is CompetitionType && Id == ((CompetitionType)obj).Id;
        }

        public override int GetHashCode()
        {
            // Int32.GetHashCode returns the value itself, so the hash and Equals both rest on Id
            // alone.
            return Id.GetHashCode();
        }
    }
}
