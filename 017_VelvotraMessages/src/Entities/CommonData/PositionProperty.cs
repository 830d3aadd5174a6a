using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities.CommonData
{
    public class PositionProperty : BaseDataClass
    {
        /// <summary>
        /// Property ids are looked up by the small purchase position to fill the unit of measure
        /// and the characteristic.
        /// </summary>
        public static readonly int MEASURE_UNITS_PROPERTY_ID = 1;

        public static readonly int CHARACTERISTICS_PROPERTY_ID = 98;

        private string _value;

        /// <summary>
        /// Ид свойства
        /// </summary>
        public int PropertyId { get; set; }

        /// <summary>
        /// Ид позиции закупки
        /// </summary>
        public int PositionId { get; set; }

        /// <summary>
        /// Наименование свойства
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Значение свойства
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { this.SetState(_value, value); _value = value; }
        }

        /// <summary>
        /// Проверка на изменения
        /// </summary>
        /// <returns></returns>
        public bool HasChanged()
        {
            // An Added property counts as a change only when it has a value, so empty new
            // properties are not saved.
            return (!string.IsNullOrEmpty(this.Value) && this.RowState == DataRowState.Added) || this.RowState == DataRowState.Deleted || this.RowState == DataRowState.Modified;
        }

        #region constructors

        /// <summary>
        /// Конструктор для десериализации
        /// </summary>
        /// <param name="stream"></param>
        public PositionProperty(Stream stream)
            : base()
        {
            this.Read(stream);
        }

        public PositionProperty()
            : base()
        {
        }

        #endregion

        #region БД

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            Read(_reader);
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write((int)this.RowState);
            writer.Write(this.PropertyId);
            writer.Write(this.PositionId);
            writer.Write(this.Name ?? string.Empty);
            writer.Write(this.Value ?? string.Empty);
        }

        public override void Read(BinaryReader reader)
        {
            DataRowState rowState = (DataRowState)reader.ReadInt32();
            PropertyId = reader.ReadInt32();
            PositionId = reader.ReadInt32();
            Name = reader.ReadString();
            Value = reader.ReadString();
            // The stored state overrides whatever the Value setter set.
            RowState = rowState;
        }

        #endregion

        /// <summary>
        /// Установка признака изменения
        /// </summary>
        private void SetModified()
        {
            // Only an Unchanged row moves to Modified; Added and Deleted are kept.
            if (this.RowState == DataRowState.Unchanged)
                this.RowState = DataRowState.Modified;
        }

        /// <summary>
        /// Создание копии объекта
        /// </summary>
        /// <param name="asNew">Пометить как новый объект</param>
        /// <returns>Копия объекта</returns>
        public PositionProperty GetCopy(bool asNew = true)
        {
            return new PositionProperty()
            {
                Name = this.Name,
                PositionId = this.PositionId,
                PropertyId = this.PropertyId,
                _value = this._value,
                RowState = asNew ? DataRowState.Added : this.RowState
            };
        }
    }
}
