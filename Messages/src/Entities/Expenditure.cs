/*
 * Holds one expenditure item with an optional id, a name, template file details, file bytes and a
 * UnitState change marker, and converts it to and from a flat binary record. Write and the Stream
 * constructor must keep the same field order: id flag and id, name, actual flag, server path,
 * extension, state as an int, then body length and bytes. State has a private setter, so after
 * construction it changes only through Delete, SetUnchanged and SetChanged.
 */
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class Expenditure : ISerializable
    {
        /// <summary>
        /// Уникальный идентификатор
        /// </summary>
        [DataMember(Name = "Id")]
        public int? Id { get; set; }

        /// <summary>
        /// Наименование статьи расходов
        /// </summary>
        [DataMember(Name = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Актуальность
        /// </summary>
        [DataMember(Name = "Actual")]
        public bool Actual { get; set; }

        /// <summary>
        /// Имя файла с шаблоном на сервере
        /// </summary>
        [DataMember(Name = "ServerFilePath")]
        public string ServerFilePath { get; set; }

        /// <summary>
        /// Расширение файла с шаблоном
        /// </summary>
        [DataMember(Name = "Extension")]
        public string Extension { get; set; }

        /// <summary>
        /// Бинарное содержимое загруженного файла шаблона
        /// </summary>
        [DataMember(Name = "FileBody")]
        public byte[] FileBody { get; set; }

        /// <summary>
        /// Состояние статьи расходов (добавлен, удален, без изменений)
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get; private set; }

        #region Методы

        /// <summary>
        /// Удаляет статью расходов
        /// </summary>
        public void Delete()
        {
            State = UnitState.Deleted;
        }

        /// <summary>
        /// Устанавливает состояние Unchanged
        /// </summary>
        public void SetUnchanged()
        {
            State = UnitState.Unchanged;
        }

        /// <summary>
        /// Устанавливает состояние Changed
        /// </summary>
        public void SetChanged()
        {
            State = UnitState.Changed;
        }
        #endregion

        #region Вычисляемые свойства
        /// <summary>
        /// True when Id has no value, which is also the case after a stream read whose leading flag
        /// was false.
        /// </summary>
        public bool IsManual
        {
            get
            {
                return !Id.HasValue;
            }
        }
        #endregion

        public Expenditure()
        {
        }

        /// <summary>
        /// Marks the new item as Added; the parameterless constructor leaves State at the default
        /// UnitState value.
        /// </summary>
        public Expenditure(string name, bool actual)
        {
            Name = name;
            Actual = actual;
            State = UnitState.Added;
        }

        public Expenditure(Stream stream)
        {
            var reader = new BinaryReader(stream);

            // A false flag leaves Id null, so IsManual reads true for the result.
            if (reader.ReadBoolean())
            {
                Id = reader.ReadInt32();
            }
            // Null strings were stored as empty strings, so they read back as empty, not null.
            Name = reader.ReadString();
            Actual = reader.ReadBoolean();
            ServerFilePath = reader.ReadString();
            Extension = reader.ReadString();
            State = (UnitState)reader.ReadInt32();

            int bodyLength = reader.ReadInt32();
            // A zero length leaves FileBody null, so an empty array written by Write reads back as
            // null.
            if (bodyLength > 0)
            {
                FileBody = reader.ReadBytes(bodyLength);
            }
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(Id.HasValue);
            if (Id.HasValue)
            {
                writer.Write(Id.Value);
            }
            writer.Write(Name ?? string.Empty);
            writer.Write(Actual);
            writer.Write(ServerFilePath ?? string.Empty);
            writer.Write(Extension ?? string.Empty);
            writer.Write((int)State);

            // The length prefix tells the reader how many bytes follow; null and empty bodies both
            // write 0.
            writer.Write(FileBody != null ? FileBody.Length : 0);
            if (FileBody != null) writer.Write(FileBody);
        }
    }
}
