using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities.Votings.Voting2022
{
    /// <summary>
    /// Класс причин отмены{исключения} протокола голосования
    /// </summary>
    public class VoteRejectReason : BaseDataClass, ISerializableListItem
    {
        /// <summary>
        /// Создание экземпляра
        /// </summary>
        public VoteRejectReason()
        {
        }

        /// <summary>
        /// Создание экземпляра
        /// </summary>
        /// <param name="id">код причины</param>
        /// <param name="description">Описание причины</param>
        /// <param name="requiredComment">Требуется комментарий</param>
        /// <param name="comment">Комментарий</param>
        public VoteRejectReason(int id, string description, bool requiredComment, string comment)
        {
            Id = id;
            Description = description;
            RequiredComment = requiredComment;
            Comment = comment;
        }

        /// <summary>
        /// Создание экземпляра
        /// </summary>
        /// <param name="stream"></param>
        public VoteRejectReason(Stream stream)
        {

        }

        /// <summary>
        /// Код причины
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Описание причины
        /// </summary>
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Требуется комментарий
        /// </summary>
        public bool RequiredComment { get; set; }

        /// <summary>
        /// Комментарий
        /// </summary>
        public string Comment { get; set; } = string.Empty;

        /// <summary>
        /// Чтение из потока
        /// </summary>
        /// <param name="stream"></param>
        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        /// <summary>
        /// Чтение из потока
        /// </summary>
        /// <param name="reader"></param>
        public override void Read(BinaryReader reader)
        {
            // The read order must match Write: state, Id, Description, RequiredComment, Comment.
            var rowState = (DataRowState)reader.ReadInt32();
            Id = reader.ReadInt32();
            Description = reader.ReadString();
            RequiredComment = reader.ReadBoolean();
            Comment = reader.ReadString();
            RowState = rowState;
        }

        /// <summary>
        /// Запись в поток
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        /// <summary>
        /// Запись в поток
        /// </summary>
        /// <param name="writer"></param>
        public override void Write(BinaryWriter writer)
        {
            writer.Write((int)_rowState);
            writer.Write(Id);
            // Null texts are sent as empty strings, so the receiver never sees null for
            // Description or Comment.
            writer.Write(Description ?? string.Empty);
            writer.Write(RequiredComment);
            writer.Write(Comment ?? string.Empty);
        }

        /// <summary>
        /// Создание объекта из потока
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            // This creates a list item from the stream through the constructor that takes a
            // Stream.
            return new VoteRejectReason(stream);
        }
    }
}
