/*
 * Holds one position of a small-volume purchase: name, quantity, price, classifier references and
 * a participant id, together with a row state. It can be built empty, from a plan position, or
 * from a stream. The Stream overloads of Read and Write delegate to the BinaryReader and
 * BinaryWriter overloads, which share one field order. Several setters clear the related code and
 * name fields, and assigning a negative Id forces the Added state, so the order of assignments in
 * the constructor, Read and CommitChanges matters. CreateEditingCopy and CommitChanges form an
 * edit cycle: edit a copy, then push its values back.
 */
using Velvotra.Messages.Entities.CommonData;
using Velvotra.Common;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities.Competition
{
    public class CompetitionSmallPurchasePosition : BaseDataClass, ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        private string _name;
        private decimal _quantity;
        private decimal _price;
        private string _characteristicProp;
        private int? _enumOkeuId;
        private int? _okpdId;
        private int? _okvedId;
        private int? _custId;

        private int _id;

        /// <summary>
        /// Ид позиции
        /// </summary>
        public int Id
        {
            get { return _id; }
            // A negative id switches RowState to Added. Zero or a positive id leaves RowState
            // unchanged, so a later assignment of a positive id does not undo Added.
            set
            {
                _id = value;

                if (_id < 0)
                {
                    RowState = DataRowState.Added;
                }
            }
        }

        /// <summary>
        /// Ид позиции закупки малого объема, к которой привязана позиции закупки
        /// </summary>
        public int LotId { get; set; }

        /// <summary>
        /// Ид закупки малого объема
        /// </summary>
        public int CompetitionId { get; set; }

        /// <summary>
        /// Наименование
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { this.SetState(_name, value); _name = value; }
        }

        /// <summary>
        /// Количество
        /// </summary>
        public decimal Quantity
        {
            get { return _quantity; }
            set { this.SetState(_quantity, value); _quantity = value; }
        }

        /// <summary>
        /// Цена
        /// </summary>
        public decimal Price
        {
            get { return _price; }
            set { this.SetState(_price, value); _price = value; }
        }

        /// <summary>
        /// Дополнительная характеристика (для лекарственных средств: "Фармацевтическая субстанция")
        /// </summary>
        public string CharacteristicProp
        {
            get { return _characteristicProp; }
            set { this.SetState(_characteristicProp, value); _characteristicProp = value; }
        }

        /// <summary>
        /// Ид ОКПД
        /// </summary>
        public int? OkpdId
        {
            get { return _okpdId; }
            // A null or negative id clears OkpdCode and OkpdName. Zero does not clear them, but
            // OkpdDisplayName still shows nothing for zero. Callers must therefore set the code
            // and name after the id, or the setter wipes them.
            set
            {
                this.SetState(_okpdId, value);
                _okpdId = value;

                if (!_okpdId.HasValue || _okpdId < 0)
                {
                    OkpdCode = string.Empty;
                    OkpdName = string.Empty;
                }
            }
        }

        /// <summary>
        /// Наименование ОКПД
        /// </summary>
        public string OkpdName { get; set; }

        /// <summary>
        /// Код ОКПД
        /// </summary>
        public string OkpdCode { get; set; }

        /// <summary>
        /// Код ОКПД (2 или 3)
        /// </summary>
        public int OkpdType { get; set; } = 2;

        /// <summary>
        /// Отображаемое наименование ОКПД
        /// </summary>
        public string OkpdDisplayName
        {
            get
            {
                // GetValueOrDefault turns null into 0, so null, zero and negative ids all give "".
                // For example, id 5 with code "A" and a null name gives "[A] ".
                if (_okpdId.GetValueOrDefault() <= 0)
                    return string.Empty;

                return $"[{OkpdCode ?? string.Empty}] {OkpdName ?? string.Empty}";
            }
        }

        /// <summary>
        /// Ид ОКВЭД
        /// </summary>
        public int? OkvedId
        {
            get { return _okvedId; }
            // Same rule as OkpdId: null or negative clears the code and name, and zero keeps them.
            set
            {
                this.SetState(_okvedId, value);
                _okvedId = value;

                if (!_okvedId.HasValue || _okvedId < 0)
                {
                    OkvedCode = string.Empty;
                    OkvedName = string.Empty;
                }
            }
        }

        /// <summary>
        /// Наименование ОКВЭД
        /// </summary>
        public string OkvedName { get; set; }

        /// <summary>
        /// Код ОКВЭД
        /// </summary>
        public string OkvedCode { get; set; }

        /// <summary>
        /// Отображаемое наименование ОКВЭД
        /// </summary>
        public string OkvedDisplayName
        {
            get
            {
                // Same rule as OkpdDisplayName: any id up to 0, or null, shows nothing.
                if (_okvedId.GetValueOrDefault() <= 0)
                    return string.Empty;

                return $"[{OkvedCode ?? string.Empty}] {OkvedName ?? string.Empty}";
            }
        }

        /// <summary>
        /// Ид ОКЕИ
        /// </summary>
        public int? EnumOkeuId
        {
            get { return _enumOkeuId; }
            set
            {
                this.SetState(_enumOkeuId, value);
                _enumOkeuId = value;

                // The clearing test here differs from OKPD and OKVED. Null or zero clears
                // EnumOkeuName, but a negative id keeps it.
                if (!value.HasValue || value == 0)
                {
                    EnumOkeuName = string.Empty;
                }
            }
        }

        /// <summary>
        /// Наименование ОКЕИ
        /// </summary>
        public string EnumOkeuName { get; set; }

        /// <summary>
        /// Ид участника (контрагента), заявившего в ходе закупки позицию лота
        /// </summary>
        public int? Cust_Id
        {
            get { return _custId; }
            set { this.SetState(_custId, value); _custId = value; }
        }

        /// <summary>
        /// Конструктор для де-сериализации
        /// </summary>
        /// <param name="stream"></param>
        public CompetitionSmallPurchasePosition(Stream stream)
            : base()
        {
            this.Read(stream);
        }

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public CompetitionSmallPurchasePosition()
            : base()
        {
            // A position built this way starts as Added, whatever Id is set later.
            RowState = DataRowState.Added;
        }

        /// <summary>
        /// Конструктор на основе позиции в плане закупок
        /// </summary>
        public CompetitionSmallPurchasePosition(Position position)
            : base()
        {
            // Setting Id first may switch the state to Added, and the last line then overwrites
            // the state with the plan position's RowState. A missing quantity or price becomes 0.
            this.Id = position.Id;
            this.LotId = position.ParentId;
            this.CompetitionId = -1;
            this.Name = position.Name;
            this.Quantity = position.Quantity ?? 0;
            this.Price = position.Price ?? 0;
            // Each classifier id is set before its name and code, so the setter's clearing of null
            // or negative ids runs before the real values are copied in.
            this.OkpdId = position.OkpdId;
            this.OkpdName = position.OkpdName;
            this.OkpdCode = position.OkpdCode;
            this.OkpdType = 2;
            this.OkvedId = position.OkvedId;
            this.OkvedName = position.OkvedName;
            this.OkvedCode = position.OkvedCode;
            this.EnumOkeuId = position.EnumOkeuId;
            this.EnumOkeuName = position.GetPropertyValue(PositionProperty.MEASURE_UNITS_PROPERTY_ID);
            this.CharacteristicProp = position.GetPropertyValue(PositionProperty.CHARACTERISTICS_PROPERTY_ID);
            this.Cust_Id = position.RecipientId;
            this.RowState = position.RowState;
        }

        #region interface ISerializableListItem

        public override void Write(Stream stream)
        {
            this._writer = new BinaryWriter(stream);
            Write(_writer);
        }

        public sealed override void Read(Stream stream)
        {
            this._reader = new BinaryReader(stream);
            Read(_reader);
        }

        /// <summary>
        /// Returns a new instance read from the stream and leaves this object unchanged.
        /// </summary>
        public ISerializableListItem OutRead(Stream stream)
        {
            return new CompetitionSmallPurchasePosition(stream);
        }

        #endregion

        #region interface ISerializable

        public override void Write(BinaryWriter writer)
        {
            // Layout: row state, Id, LotId, CompetitionId, Name, Quantity, Price and
            // CharacteristicProp, then four optional groups, each led by a presence flag. Read
            // must follow this exact order.
            writer.Write((int)this.RowState);
            writer.Write(this.Id);
            writer.Write(this.LotId);
            writer.Write(this.CompetitionId);
            writer.Write(this.Name ?? string.Empty);
            writer.Write(this.Quantity);
            writer.Write(this.Price);
            writer.Write(this.CharacteristicProp ?? string.Empty);
            writer.Write((this.OkpdId.HasValue));

            // OkpdType is written only inside the OKPD group. When OkpdId is null, a reader keeps
            // its own default of 2.
            if (this.OkpdId.HasValue)
            {
                writer.Write(this.OkpdId.Value);
                // OkpdName and OkpdCode fall back to an empty string when null.
                writer.Write(this.OkpdName ?? string.Empty);
                writer.Write(this.OkpdCode ?? string.Empty);
                writer.Write(this.OkpdType);
            }
            
            writer.Write((this.OkvedId.HasValue));

            if (this.OkvedId.HasValue)
            {
                writer.Write(this.OkvedId.Value);
                writer.Write(this.OkvedName ?? string.Empty);
                writer.Write(this.OkvedCode ?? string.Empty);
            }

            writer.Write((this.EnumOkeuId.HasValue));

            if (this.EnumOkeuId.HasValue)
            {
                writer.Write(this.EnumOkeuId.Value);
                // EnumOkeuName also falls back to an empty string when null.
                writer.Write(this.EnumOkeuName ?? string.Empty);
            }

            // Only the participant id is stored for this group, with no name.
            writer.Write((this.Cust_Id.HasValue));

            if (this.Cust_Id.HasValue)
            {
                writer.Write(this.Cust_Id.Value);
            }
        }

        /// <summary>
        /// Чтение данных объекта
        /// </summary>
        /// <param name="reader">Входной поток чтения</param>
        public override void Read(BinaryReader reader)
        {
            DataRowState dt = (DataRowState)reader.ReadInt32();
            // Id is read before the state is applied, so a negative stored id briefly sets Added.
            // The final assignment of dt replaces that.
            this.Id = reader.ReadInt32();
            this.LotId = reader.ReadInt32();
            this.CompetitionId = reader.ReadInt32();
            this.Name = reader.ReadString();
            this.Quantity = reader.ReadDecimal();
            this.Price = reader.ReadDecimal();
            this.CharacteristicProp = reader.ReadString();

            if (reader.ReadBoolean())
            {
                // The id is assigned before the name and code, so a negative id clears them first
                // and the values read from the stream survive.
                this.OkpdId = reader.ReadInt32();
                this.OkpdName = reader.ReadString();
                this.OkpdCode = reader.ReadString();
                this.OkpdType = reader.ReadInt32();
            }

            if (reader.ReadBoolean())
            {
                this.OkvedId = reader.ReadInt32();
                this.OkvedName = reader.ReadString();
                this.OkvedCode = reader.ReadString();
            }

            if (reader.ReadBoolean())
            {
                this.EnumOkeuId = reader.ReadInt32();
                this.EnumOkeuName = reader.ReadString();
            }

            if (reader.ReadBoolean())
            {
                this.Cust_Id = reader.ReadInt32();
            }

            // Applying the stored state last means the deserialized object reports the sender's
            // state rather than one produced by the setters.
            RowState = dt;
        }

        #endregion

        #region helper

        public bool IsAdded => RowState == DataRowState.Added;

        public bool IsDeleted => RowState == DataRowState.Deleted;

        /// <summary>
        /// Unlike IsAdded, this is also true for a negative Id in any state. An Id of 0 counts as
        /// new only when the state is Added.
        /// </summary>
        public bool IsNew => RowState == DataRowState.Added || Id < 0;

        /// <summary>
        /// Создание копии для редактирования
        /// </summary>
        /// <returns></returns>
        public CompetitionSmallPurchasePosition CreateEditingCopy()
        {
            // The default constructor marks the copy as Added. Assigning RowState after CopyData
            // makes the copy carry the original's state instead.
            CompetitionSmallPurchasePosition copy = new CompetitionSmallPurchasePosition();

            this.CopyData(this, copy);

            copy.RowState = this.RowState;

            return copy;
        }

        /// <summary>
        /// Сохранение изменений в данном объекте
        /// </summary>
        /// <param name="editingCopy">Редактируемая копия</param>
        public void CommitChanges(CompetitionSmallPurchasePosition editingCopy)
        {
            // Values go through the setters, so their side effects apply: a negative Id sets
            // Added, and OkpdId, OkvedId and EnumOkeuId are assigned before their names so the
            // incoming names are kept. The copy's RowState itself is not carried over.
            this.Id = editingCopy.Id;
            this.LotId = editingCopy.LotId;
            this.CompetitionId = editingCopy.CompetitionId;
            this.Name = editingCopy.Name;
            this.Quantity = editingCopy.Quantity;
            this.Price = editingCopy.Price;
            this.CharacteristicProp = editingCopy.CharacteristicProp;
            this.OkpdId = editingCopy.OkpdId;
            this.OkpdName = editingCopy.OkpdName;
            this.OkpdCode = editingCopy.OkpdCode;
            this.OkpdType = editingCopy.OkpdType;
            this.OkvedId = editingCopy.OkvedId;
            this.OkvedName = editingCopy.OkvedName;
            this.OkvedCode = editingCopy.OkvedCode;
            this.EnumOkeuId = editingCopy.EnumOkeuId;
            this.EnumOkeuName = editingCopy.EnumOkeuName;
            this.Cust_Id = editingCopy.Cust_Id;
        }

        #endregion
    }
}
