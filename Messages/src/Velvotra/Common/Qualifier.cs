using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using Velvotra.Messages;
using Velvotra.Serialization;

namespace Velvotra.Common
{
    /// <summary>
    /// Представляет класс квалификатора.
    /// </summary>
    [DataContract]
    public class Qualifier : ISerializableListItem, Velvotra.Serialization.ISerializable
    {
        // ==================== ПОЛЯ ====================

        /// <summary>
        /// Идентификатор.
        /// </summary>
        [DataMember(Name = "_id")]
        private int _id;

        /// <summary>
        /// Тип.
        /// </summary>
        [DataMember(Name = "_type")]
        private QualifierType _type;

        /// <summary>
        /// Код.
        /// </summary>
        [DataMember(Name = "_code")]
        private string _code;

        /// <summary>
        /// Наименование.
        /// </summary>
        [DataMember(Name = "_name")]
        private string _name;

        /// <summary>
        /// Дата.
        /// </summary>
        [DataMember(Name = "_date")]
        private DateTime? _date;

        /// <summary>
        /// Идентификатор типа.
        /// </summary>
        [DataMember(Name = "_qualifierTypeId")]
        private int? _qualifierTypeId;

        // ==================== КОНСТРУКТОРЫ ====================

        /// <summary>
        /// Конструктор. Создает экземпляр класса <see cref="Qualifier"/>.
        /// </summary>
        public Qualifier()
        { }

        /// <summary>
        /// Конструктор. Создает экземпляр класса <see cref="Qualifier"/>.
        /// </summary>
        /// <param name="id">Идентификатор.</param>
        /// <param name="code">Код.</param>
        /// <param name="name">Наименование.</param>
        /// <param name="type">Тип.</param>
        public Qualifier(int id, string code, string name, QualifierType type)
        {
            this._id = id;
            this._code = code;
            this._name = name;
            this._type = type;
        }

        /// <summary>
        /// Конструктор. Создает экземпляр класса <see cref="Qualifier"/>.
        /// </summary>
        /// <param name="qualifier">Строка отчета по квалификаторам.</param>
        public Qualifier(DataRow qualifier)
        {
            // Date and QualifierTypeId are not taken from the row and stay null.
            _id = Convert.ToInt32(qualifier["Qualifier_Id"]);
            // This is a direct unboxing cast. The column must hold a boxed value of the enum's
            // underlying type, or the cast throws InvalidCastException.
            _type = (QualifierType) qualifier["QualifierType_Id"];
            _code = Convert.ToString(qualifier["QualifierCode"]);
            _name = Convert.ToString(qualifier["Name"]);
        }

        /// <summary>
        /// Конструктор. Создает экземпляр класса <see cref="Qualifier"/>.
        /// </summary>
        /// <param name="stream">Входящий поток, из которого можно считать информацию.</param>
        public Qualifier(Stream stream)
        {
            Read(stream);
        }

        /// <summary>
        /// Считывает информацию об объекте, который был записан в поток методом Write.
        /// </summary>
        /// <param name="stream">Входящий поток, из которого можно считать информацию, записанную методом Write.</param>
        public void Read(Stream stream)
        {
            // Fields are read in exactly the order Write puts them. Any change on one side must be
            // mirrored on the other, or existing streams will be misread.
            BinaryReader reader = new BinaryReader(stream);
            _id = reader.ReadInt32();
            // The type is stored as its integer value. Any integer is accepted here, even one with
            // no named member in QualifierType.
            _type = (QualifierType)reader.ReadInt32();
            _code = reader.ReadString();
            _name = reader.ReadString();
            // Zero ticks stands for no date. A date equal to DateTime.MinValue has zero ticks too,
            // so it reads back as null.
            long val = reader.ReadInt64();
            if (val == 0)
                _date = null;
            else
                _date = new DateTime(val);
            // A flag precedes the optional type id, and the integer is present only when the flag
            // is true.
            _qualifierTypeId = reader.ReadBoolean() ? reader.ReadInt32() : ((int?) null);
        }
        /// <summary>
        /// Создает объект из потока, в котором записано состояние пакета
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public ISerializableListItem OutRead(Stream stream)
        {
            // This is a factory for list items. It builds a new instance from the stream and
            // leaves the current one unchanged.
            return new Qualifier(stream);
        }
        // ==================== СВОЙСТВА ====================

        /// <summary>
        /// Идентификатор.
        /// </summary>
        [DataMember(Name = "ID")]
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Код.
        /// </summary>
        [DataMember(Name = "Code")]
        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// Наименоване.
        /// </summary>
        [DataMember(Name = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Тип.
        /// </summary>
        [DataMember(Name = "Type")]
        public QualifierType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Дата.
        /// </summary>
        [DataMember(Name = "Date")]
        public DateTime? Date
        {
            get { return _date; }
            set { _date = value; }
        }

        /// <summary>
        /// Идентификатор типа.
        /// </summary>
        [DataMember(Name = "QualifierTypeId")]
        public int? QualifierTypeId
        {
            get { return _qualifierTypeId; }
            set { _qualifierTypeId = value; }
        }

        // ==================== МЕТОДЫ ====================

        /// <summary>
        /// Записывает состояние объекта в поток.
        /// </summary>
        /// <param name="stream">Выходящий поток, в который записывается состояние объекта.</param>
        public void Write(Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(_id);
            writer.Write((int)_type);
            writer.Write(_code);
            // A null name is written as an empty string, so after reading it comes back as empty,
            // not null.
            writer.Write(_name ?? String.Empty);
            // The date is written as ticks, with 0 standing for no date. This matches the check in
            // Read.
            writer.Write(_date.HasValue ? _date.Value.Ticks : 0);
            // The flag is written before the value so that Read knows whether an integer follows.
            writer.Write(_qualifierTypeId.HasValue);
            if (_qualifierTypeId.HasValue)
                writer.Write((int) _qualifierTypeId);
        }
    }
}
