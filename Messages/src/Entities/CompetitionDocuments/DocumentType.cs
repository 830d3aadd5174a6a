/*
 * Holds a document type as an id, a name and an actuality flag, with the same binary layout as
 * CompetitionType, and also acts as a list item that can build new instances from a stream. It
 * exposes row-state helpers from its base class: SetStated turns a change flag into Modified or
 * Unchanged but leaves added, deleted and detached rows alone. The row state is not part of the
 * binary form, so it does not survive a Write followed by a Read.
 */
namespace Velvotra.Messages.Entities.CompetitionDocuments
{
    using System.IO;
    using System.Runtime.Serialization;

    [DataContract]
    public class DocumentType : BaseDataClass, ISerializableListItem
    {
        #region Свойства и переменные

        private int _id;

        /// <summary>
        /// Идентификатор
        /// </summary>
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

        /// <summary>
        /// Название
        /// </summary>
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

        /// <summary>
        /// Актуально ли
        /// </summary>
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
        /// Both flags read the inherited row state rather than a field of their own.
        /// </summary>
        public bool IsNew => IsAddedState();

        public bool IsDeleted => IsDeletedState();

        /// <summary>
        /// Состояние строки по признаку изменения; новая и удалённая строки своё состояние сохраняют
        /// </summary>
        public void SetStated(bool changed)
        {
            // For example, an added row stays added whether changed is true or false, an unchanged
            // row becomes Modified with true, and a modified row goes back to Unchanged with
            // false.
            if (IsDeletedOrDetachedState() || IsAddedState()) return;
            if (changed) SetModifiedState(); else SetUnchangedState();
        }

        /// <summary>
        /// Отмена удаления
        /// </summary>
        public void UnDelete()
        {
            SetUndeleteState();
        }

        /// <summary>
        /// Базовый конструктор
        /// </summary>
        public DocumentType()
        {
        }

        public DocumentType(int id, bool actual, string name)
        {
            _id = id;
            _actual = actual;
            _name = name;
        }

        /// <summary>
        /// Конструктор через поток
        /// </summary>
        /// <param name="stream"></param>
        public DocumentType(Stream stream)
        {
            _reader = new BinaryReader(stream);

            Read(_reader);
        }

        /// <summary>
        /// Конструктор через ридер
        /// </summary>
        /// <param name="reader"></param>
        public DocumentType(BinaryReader reader)
        {
            // Stores the caller's reader in _reader and reads the id, name and flag from its
            // current position.
            _reader = reader;

            Read(_reader);
        }

        /// <summary>
        /// Builds a new BinaryReader over the stream on each call instead of reusing _reader.
        /// </summary>
        public override void Read(Stream stream)
        {
            Read(new BinaryReader(stream));
        }

        /// <summary>
        /// Ignores the current instance and returns a new one read from the stream, so a caller
        /// holding only the interface can still obtain a new item.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new DocumentType(stream);
        }

        public override void Read(BinaryReader reader)
        {
            _id = reader.ReadInt32();
            _name = reader.ReadString();
            _actual = reader.ReadBoolean();
        }

        /// <summary>
        /// Name must be non-null before writing, because the parameterless constructor leaves it
        /// null.
        /// </summary>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);

            _writer.Write(_id);
            _writer.Write(_name);
            _writer.Write(_actual);
        }

        public override bool Equals(object obj)
        {
            // Like the hash below, equality rests on Id alone, so two entries with different names
            // but the same Id count as equal.
            return obj is DocumentType && Id == ((DocumentType)obj).Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
