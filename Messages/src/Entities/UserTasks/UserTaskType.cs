/*
 * Holds a task type and converts it to and from a binary form that UserTask embeds inside its own
 * record. Name, Actual, DaysQuantity, UseWorkday and IndefiniteTerm pass every assignment through
 * SetState with the new and old values; the remaining properties are plain. The stream overloads
 * create a reader or writer and delegate to the BinaryReader/BinaryWriter overloads, which lets a
 * parent object share its own reader or writer. Equals compares a subset of the fields, and Clone
 * makes a shallow copy.
 */
using System;
using System.Data;
using System.IO;

namespace Velvotra.Messages.Entities.UserTasks
{
    /// <summary>
    /// Тип задачи
    /// </summary>
    public class UserTaskType : BaseDataClass, IEquatable<UserTaskType>, ICloneable
    {
        /// <summary>
        /// Код
        /// </summary>
        public int Id { get; set; }

        private string _name;
        /// <summary>
        /// Наименование
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                // SetState is called before the field is overwritten, so its second argument is
                // still the previous value; swapping these two lines would pass the new value
                // twice.
                SetState(value, _name);
                _name = value;
            }
        }

        private bool _actual;
        /// <summary>
        /// Действующая
        /// </summary>
        public bool Actual
        {
            get => _actual;
            set
            {
                SetState(value, _actual);
                _actual = value;
            }
        }

        private int? _daysQuantity;
        /// <summary>
        /// Количество дней
        /// </summary>
        public int? DaysQuantity
        {
            get => _daysQuantity;
            set
            {
                SetState(value, _daysQuantity);
                _daysQuantity = value;
            }
        }

        private bool _useWorkday;
        /// <summary>
        /// Использовать рабочие дни
        /// </summary>
        public bool UseWorkday
        {
            get => _useWorkday;
            set
            {
                SetState(value, _useWorkday);
                _useWorkday = value;
            }
        }

        private bool _indefiniteTerm;
        /// <summary>
        /// Бессрочная
        /// </summary>
        public bool IndefiniteTerm
        {
            get => _indefiniteTerm;
            set
            {
                SetState(value, _indefiniteTerm);
                _indefiniteTerm = value;
            }
        }

        /// <summary>
        /// Является кастомизацией для плана?
        /// </summary>
        public bool IsCustomization { get; set; }

        /// <summary>
        /// ID предприятия
        /// </summary>
        public int CustomerId { get; set; }

        /// <summary>
        /// Имя предприятия
        /// </summary>
        public string CustomerName { get; set; }

        /// <summary>
        /// Признак реального типа
        /// </summary>
        public bool IsReal { get; set; }

        /// <summary>
        /// Создаввт экземпляр
        /// </summary>
        public UserTaskType()
        {
            // Going through the Name setter means SetState already runs during construction;
            // CustomerName is a plain property.
            Name = string.Empty;
            CustomerName = string.Empty;
        }

        /// <summary>
        /// Создаввт экземпляр
        /// </summary>
        /// <param name="stream"></param>
        public UserTaskType(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// Создаввт экземпляр
        /// </summary>
        /// <param name="reader"></param>
        public UserTaskType(BinaryReader reader)
        {
            Read(reader);
        }

        /// <summary>
        /// Создает экземпляр
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="indefiniteTerm"></param>
        public UserTaskType(int id, string name, bool indefiniteTerm)
        {
            // This constructor leaves CustomerName null; Write still emits an empty string for it.
            Id = id;
            Name = name;
            IndefiniteTerm = indefiniteTerm;
        }

        /// <summary>
        /// Удалена
        /// </summary>
        public bool IsDeleted => RowState == DataRowState.Deleted;

        /// <summary>
        /// Новая
        /// </summary>
        public bool IsNew => RowState == DataRowState.Added || Id < 0;

        /// <summary>
        /// Запись
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            Write(_writer);
        }

        /// <summary>
        /// Запись
        /// </summary>
        /// <param name="writer"></param>
        public override void Write(BinaryWriter writer)
        {
            // The order here is the wire format and must match Read exactly: row state, id, name,
            // Actual, a has-value flag with DaysQuantity only when present, then UseWorkday,
            // IndefiniteTerm, IsCustomization, CustomerId, CustomerName, IsReal.
            writer.Write((int)_rowState);
            writer.Write(Id);
            writer.Write(Name ?? string.Empty);
            writer.Write(Actual);
            // For DaysQuantity = 5 this writes true and then 5; for null it writes only false, so
            // the record is four bytes shorter.
            writer.Write(DaysQuantity.HasValue);
            if (DaysQuantity.HasValue)
                writer.Write(DaysQuantity.Value);
            writer.Write(UseWorkday);
            writer.Write(IndefiniteTerm);
            writer.Write(IsCustomization);
            writer.Write(CustomerId);
            writer.Write(CustomerName ?? string.Empty);
            writer.Write(IsReal);
        }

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
            // The row state is kept in a local because the setters below call SetState; it is
            // assigned to RowState at the end, so the value from the stream is the one that
            // remains.
            var _rowState = (DataRowState)reader.ReadInt32();
            Id = reader.ReadInt32();
            Name = reader.ReadString();
            Actual = reader.ReadBoolean();
            // If the flag is false, DaysQuantity is not touched, so reading into an existing
            // instance keeps its previous count.
            if (reader.ReadBoolean())
                DaysQuantity = reader.ReadInt32();
            UseWorkday = reader.ReadBoolean();
            IndefiniteTerm = reader.ReadBoolean();

            IsCustomization = reader.ReadBoolean();
            CustomerId = reader.ReadInt32();
            CustomerName = reader.ReadString();

            IsReal = reader.ReadBoolean();

            RowState = _rowState;
        }

        /// <summary>
        /// Проверяет равенство с другим типом
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(UserTaskType other)
        {
            // Only id, name, day count, workday use, indefinite term and Actual are compared; two
            // types that differ only in customer data, IsCustomization, IsReal or row state count
            // as equal.
            return other != null
                && Id == other.Id
                && Name == other.Name
                && DaysQuantity == other.DaysQuantity
                && UseWorkday == other.UseWorkday
                && IndefiniteTerm == other.IndefiniteTerm
                && Actual == other.Actual;
        }

        /// <summary>
        /// Получить копию
        /// </summary>
        public UserTaskType GetCopy()
        {
            return (UserTaskType)Clone();
        }

        /// <summary>
        /// Клонировать
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies every field shallowly, including those declared in the base
            // class; object references held by those fields are shared between the original and
            // the copy.
            return MemberwiseClone();
        }
    }
}
