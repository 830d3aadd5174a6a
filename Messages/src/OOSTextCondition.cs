using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    /// <summary>
    /// Условия вывода текстового поля
    /// </summary>
    [DataContract]
    public class OOSTextCondition : ISerializable
    {
        #region raw OOSTextCondition Parammerters
        /// <summary>
        /// Id в таблице Order_FieldText_Condition
        /// </summary>
        [DataMember(Name = "Id")]
        public int? Id { get; private set; }

        /// <summary>
        /// Значение поля ENField_Name
        /// </summary>
        [DataMember(Name = "ConditionEngName")]
        public string ConditionEngName { get; set; }

        private OOSCondition _private_Condition = null;

        /// <summary>
        /// Объект-условие
        /// </summary>
        public OOSCondition private_Condition
        {
            get
            {
                // When nothing has been assigned, the condition is looked up by ConditionEngName
                // in the static OOSCondition.conditionsList. First throws if the list holds no
                // match, and the lookup fails if the list is null.
                if (_private_Condition == null)
                {//для создания нового объекта, без ссылку на мастер-объект
                    // The lookup result is not cached, so each read searches the list again and
                    // returns the shared object from the list.
                    return OOSCondition.conditionsList.First(x => x.EngName == this.ConditionEngName);
                }
                else
                { //для передачи ссылки на мастер-объект, с тем чтобы выставлялись
                    //флаги созранения в базу
                    return _private_Condition;
                }
            }
            set
            {
                // Assigning a condition also overwrites ConditionEngName, which keeps the name and
                // the stored object consistent.
                _private_Condition = value;
                this.ConditionEngName = _private_Condition.EngName;
            }
        }

        /// <summary>
        /// Владелец условия
        /// </summary>
        [DataMember(Name = "Owner")]
        public OOSFieldText Owner { get; set; }

        /// <summary>
        /// Значение этим условием
        /// </summary>
        [DataMember(Name = "Value")]
        public string Value { get; set; }

        /// <summary>
        /// является ли это условие "Не равно"?
        /// Да - нет
        /// </summary>
        [DataMember(Name = "IsNotValue")]
        public bool IsNotValue { get; set; }

        /// <summary>
        /// использовать ли AND при объединении условий?
        /// Да(true) - Or(true)
        /// </summary>
        [DataMember(Name = "IsAndMerge")]
        public bool IsAndMerge { get; set; }

        /// <summary>
        /// Установка флага удаленного условия
        /// </summary>
        [DataMember(Name = "MarkAsDel")]
        public bool MarkAsDel;
        #endregion raw OOSTextCondition Parammerters
        /// <summary>
        /// Условия вывода текстового поля
        /// </summary>
        public OOSTextCondition() { }

        /// <summary>
        /// Условия вывода текстового поля
        /// </summary>
        /// <param name="id">id (null для новых записей)</param>
        /// <param name="c">значение поля</param>
        /// <param name="o">OOSFieldText</param>
        /// <param name="v">Значение</param>
        /// <param name="isam">использовать ли AND при объединении</param>
        /// <param name="isnv">значение НЕ РАВНО</param>
        public OOSTextCondition(int? id, string c, OOSFieldText o, string v, bool isam, bool isnv)
        {
            Id = id;
            ConditionEngName = c;
            Owner = o;
            Value = v;
            IsNotValue = isnv;
            IsAndMerge = isam;
            // The constructor attaches the new condition to its owner right away. Passing a null
            // owner throws, and the owner's Conditions array must not be null.
            Owner.Conditions = Owner.Conditions.Union(new[] { this }).ToArray();
        }
        #region serialize methods

        /// <summary>
        /// Конструктор для чтения с потока
        /// </summary>
        /// <param name="stream">Поток, после использования должен быть закрыт</param>
        public OOSTextCondition(Stream stream)
        {
            // The stream is left open, because the owning OOSFieldText goes on reading from it
            // after this condition.
            var reader = new BinaryReader(stream);
            // A flag comes first and tells whether Id follows; when it is false, Id stays null.
            if (reader.ReadBoolean())
            {
                Id = reader.ReadInt32(); 
            }
            // The fields are read in Write's order: ConditionEngName, Value, IsNotValue,
            // IsAndMerge, MarkAsDel. Owner is not part of the stream and is set by the caller.
            ConditionEngName = reader.ReadString();
            Value = reader.ReadString();
            IsNotValue = reader.ReadBoolean();
            IsAndMerge = reader.ReadBoolean();
            MarkAsDel = reader.ReadBoolean();
        }

        /// <summary>
        /// Запись OOSTextCondition в поток данных
        /// </summary>
        /// <param name="stream">Поток, после использования должен быть закрыт</param>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(Id.HasValue);
            if (Id.HasValue)
                writer.Write(Id.Value);
            // BinaryWriter rejects null strings, so ConditionEngName and Value must not be null
            // when this is written.
            writer.Write(ConditionEngName);
            writer.Write(Value);
            writer.Write(IsNotValue);
            writer.Write(IsAndMerge);
            writer.Write(MarkAsDel);
        }
        #endregion
    }
}
