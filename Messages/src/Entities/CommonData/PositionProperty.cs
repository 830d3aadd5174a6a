using System.Collections.Generic;
using System.Data;
using System.IO;
using Velvotra.Messages.Entities;

// One class for the plan, order and lot positions' properties (the orders and 1C code name it Velvotra.Common.PositionProperty).
namespace Velvotra.Common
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
        /// Ид свойства (как его называют заявки и лоты)
        /// </summary>
        public int ID
        {
            get { return PropertyId; }
            set { PropertyId = value; }
        }

        /// <summary>
        /// Тип свойства: "E" — перечисление, "S" — текст
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Значения перечисления
        /// </summary>
        public List<PropertyEnum> Enums { get; } = new List<PropertyEnum>();

        public bool HasChanges
        {
            get { return HasChanged(); }
        }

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

        public PositionProperty(int id, string name, string type, string value = null)
            : base()
        {
            PropertyId = id;
            Name = name;
            Type = type;
            _value = value;
        }

        public PositionProperty(Velvotra.DataSets.CatalogDS.PropertiesRow row, bool isNew) : this(row.Prop_Id, row.Prop_Name, row.Prop_Type) { if (!isNew) SetUnchangedState(); }  // свойство узла каталога; не новое — без изменений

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
            writer.Write(this.Type ?? string.Empty);
            writer.Write(this.Enums.Count);
            foreach (PropertyEnum propertyEnum in this.Enums)
                writer.Write(propertyEnum.Value ?? string.Empty);
        }

        public override void Read(BinaryReader reader)
        {
            DataRowState rowState = (DataRowState)reader.ReadInt32();
            PropertyId = reader.ReadInt32();
            PositionId = reader.ReadInt32();
            Name = reader.ReadString();
            Value = reader.ReadString();
            Type = reader.ReadString();
            Enums.Clear();
            for (int count = reader.ReadInt32(); count > 0; count--)
                Enums.Add(new PropertyEnum { Value = reader.ReadString() });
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
                Type = this.Type,
                _value = this._value,
                RowState = asNew ? DataRowState.Added : this.RowState
            };
        }
    }
}
