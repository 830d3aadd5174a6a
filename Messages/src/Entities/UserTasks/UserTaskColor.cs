using Velvotra.Messages;
using System.IO;

namespace Velvotra.Messages.Entities.UserTasks
{
    /// <summary>
    /// Цветофор
    /// </summary>
    public class UserTaskColor : BaseDataClass, ISerializableListItem
    {
        /// <summary>
        /// Создает экземпляр
        /// </summary>
        public UserTaskColor() { }

        /// <summary>
        /// Создает экземпляр
        /// </summary>
        public UserTaskColor(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// Цвет
        /// </summary>
        public string Color { get; set; }

        /// <summary>
        /// Процент окончания
        /// </summary>
        public int StartPercent { get; set; }

        /// <summary>
        /// Создает экземпляр
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new UserTaskColor(stream);
        }

        /// <summary>
        /// Чтение из потока
        /// </summary>
        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            // The state is assigned after both fields are read.
            var _rowState = (System.Data.DataRowState)_reader.ReadInt32();
            Color = _reader.ReadString();
            StartPercent = _reader.ReadInt32();

            RowState = _rowState;
        }

        /// <summary>
        /// Запись в поток
        /// </summary>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            // Layout: state, colour string, then StartPercent. Read uses the same order.
            _writer.Write((int)_rowState);
            _writer.Write(Color ?? string.Empty);
            _writer.Write(StartPercent);

        }
    }
}
