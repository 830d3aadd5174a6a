using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Позиция в нормировании
    /// </summary>
    public class PositionInRationing : ISerializable
    {
        /// <summary>
        /// Уникальный идентификатор
        /// </summary>
        [DataMember(Name = "Id")]
        public int Id { get; set; }

        /// <summary>
        /// Наименование позиции в нормировании
        /// </summary>
        [DataMember(Name = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Актуальность
        /// </summary>
        [DataMember(Name = "Actual")]
        public bool Actual { get; set; }

        /// <summary>
        /// Свойство для проверки значения позиции в нормировании после расчетов
        /// </summary>
        [DataMember(Name = "PropertyValue")]
        public string PropertyValue { get; set; }

        /// <summary>
        /// Состояние позиции в нормировании (добавлен, удален, без изменений)
        /// </summary>
        [DataMember(Name = "State")]
        public UnitState State { get; private set; }
        
        #region Методы

        /// <summary>
        /// Удаляет позицию в нормировании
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
        public PositionInRationing()
        {
        }

        public PositionInRationing(string name, bool actual)
        {
            Name = name;
            Actual = actual;
            State = UnitState.Added;
        }
        
        public PositionInRationing(Stream stream)
        {
            var reader = new BinaryReader(stream);

            // Id, Name, Actual, PropertyValue and State must be read in the same order Write uses.
            Id = reader.ReadInt32();
            Name = reader.ReadString();
            Actual = reader.ReadBoolean();
            PropertyValue = reader.ReadString();
            State = (UnitState)reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(Id);
            writer.Write(Name ?? string.Empty);
            writer.Write(Actual);
            writer.Write(PropertyValue ?? string.Empty);
            writer.Write((int)State);
        }
    }
}
