/*
 * Serializes a task as a flat binary record: row state, id, creation date, an optional planned
 * close date, then the task type and two entity sources, each written by its own Write into the
 * same writer. Read takes the fields back in exactly this order. It passes its reader to the
 * nested constructors so they continue from the current position, and it restores the row state
 * last.
 */
using System;
using System.IO;

namespace Velvotra.Messages.Entities.UserTasks
{
    /// <summary>
    /// Задача
    /// </summary>
    public class UserTask : BaseDataClass
    {
        /// <summary>
        /// Код
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Создает экземпляр
        /// </summary>
        public UserTask() { }

        /// <summary>
        /// Создает экземпляр
        /// </summary>
        public UserTask(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// Дата создания
        /// </summary>
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Плановая дата окончания
        /// </summary>
        public DateTime? PlannedCloseDate { get; set; }

        /// <summary>
        /// Тип
        /// </summary>
        public UserTaskType TaskType { get; set; } = new UserTaskType();

        /// <summary>
        /// onameObj
        /// </summary>
        public EntitySource EntitySource { get; set; } = new EntitySource();

        /// <summary>
        /// obname
        /// </summary>
        public EntitySource NavigationEntity { get; set; } = new EntitySource();

        /// <summary>
        /// Запись
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            _writer.Write((int)_rowState);
            _writer.Write(Id);
            // Only the ticks are stored, so the date's Kind is lost; reading back gives a DateTime
            // of unspecified kind.
            _writer.Write(CreationDate.Ticks);
            // A presence flag comes before the optional date; for a null date only false is
            // written.
            _writer.Write(PlannedCloseDate.HasValue);
            if (PlannedCloseDate.HasValue)
                _writer.Write(PlannedCloseDate.Value.Ticks);
            TaskType.Write(_writer);
            EntitySource.Write(_writer);
            NavigationEntity.Write(_writer);
        }

        /// <summary>
        /// Чтение из потока
        /// </summary>
        /// <param name="stream"></param>
        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            var _rowState = (System.Data.DataRowState)_reader.ReadInt32();
            Id = _reader.ReadInt32();
            CreationDate = new DateTime(_reader.ReadInt64());
            // When the flag is false nothing is assigned, so an instance reused for reading keeps
            // its earlier planned date.
            if (_reader.ReadBoolean())
                PlannedCloseDate = new DateTime(_reader.ReadInt64());
            TaskType = new UserTaskType(_reader);
            EntitySource = new EntitySource(_reader);
            NavigationEntity = new EntitySource(_reader);

            // The row state read at the start is applied only after every property is set, so it
            // is the value that remains.
            RowState = _rowState;
        }
    }
}
