using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Обязательная позиция в обосновании НМЦ
    /// </summary>
    [DataContract]
    public class RationingMandatoryPosition : ISerializable
    {
        /// <summary>
        /// Идентификатор требования
        /// </summary>
        [DataMember(Name = "RequirementId")]
        public int RequirementId { get; set; }

        /// <summary>
        /// Идентификатор позиции обязательного среза ЕИС
        /// </summary>
        [DataMember(Name = "PositionId")]
        public int PositionId { get; set; }
        
        /// <summary>
        /// Свойство делается таблицей prTernType из прила 5 к приказу №683
        /// </summary>
        [DataMember(Name = "PropertyValue")]
        public string PropertyValue { get; set; }

        /// <summary>
        /// Наименование позиции обязательного среза ЕИС
        /// </summary>
        [DataMember(Name = "PositionName")]
        public string PositionName { get; set; }

        /// <summary>
        /// Состояние позиции (добавлен, удален, без изменений)
        /// </summary>
        public UnitState State { get; private set; }
        
        #region Методы

        /// <summary>
        /// Удаляет позицию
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
        public RationingMandatoryPosition()
        {
        }

        public RationingMandatoryPosition(int requirementId, int positionId, string positionName)
        {
            RequirementId = requirementId;
            PositionId = positionId;
            PositionName = positionName;
            State = UnitState.Added;
        }

        /// <summary>
        /// PositionName is read before PropertyValue, the same order Write uses.
        /// </summary>
        public RationingMandatoryPosition(Stream stream)
        {
            var reader = new BinaryReader(stream);

            RequirementId = reader.ReadInt32();

            PositionId = reader.ReadInt32();
            PositionName = reader.ReadString();
            PropertyValue = reader.ReadString();

            // State is not a DataMember, but it is kept in the binary stream.
            State = (UnitState)reader.ReadInt32();
        }

        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);

            writer.Write(RequirementId);
            writer.Write(PositionId);
            writer.Write(PositionName ?? string.Empty);
            writer.Write(PropertyValue ?? string.Empty);
            // State goes last so the read order matches.
            writer.Write((int)State);
        }
    }
}
