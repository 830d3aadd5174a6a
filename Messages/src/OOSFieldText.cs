using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    /// <summary>
    /// Текстовое поле ООС
    /// </summary>
    [DataContract]
    public class OOSFieldText : ISerializable
    {
        #region raw OOSFieldText Parammerters
        /// <summary>
        /// Id в таблице Order_FieldText
        /// </summary>
        [DataMember(Name = "Id")]
        public int? Id { get; private set; }

        /// <summary>
        /// Значение поля EnField_Name
        /// </summary>
        [DataMember(Name = "fieldEngName")]
        public string fieldEngName { get; set; }

        /// <summary>
        /// Код вывода поля
        /// [0;1;2]
        /// [Числовой код; Не отображать поле; Отображать SelectList]
        /// </summary>
        [DataMember(Name = "fieldCompType")]
        public int fieldCompType { get; set; }

        /// <summary>
        /// Условия вывода текстового поля
        /// </summary>
        [DataMember(Name = "Conditions")]
        public OOSTextCondition[] Conditions { get; set; }

        /// <summary>
        /// Значение поля
        /// </summary>
        [DataMember(Name = "Text")]
        public string Text { get; set; }

        /// <summary>
        /// Номер в InnerHTML
        /// </summary>
        [DataMember(Name = "Sort")]
        public int Sort { get; set; }

        /// <summary>
        /// Значение поля
        /// </summary>
        [DataMember(Name = "IsReturn")]
        public bool IsReturn { get; set; }

        /// <summary>
        /// Глобальный список Text в текущей StateForm
        /// Когда необходимо проверить удалять ли условие
        /// или ей владеет другое текстовое поле
        /// </summary>
        public static List<OOSFieldText> fieldTextList;

        /// <summary>
        /// Установка флага удаленного условия
        /// </summary>
        [DataMember(Name = "MarkAsDel")]
        public bool MarkAsDel;
        #endregion raw OOSFieldText Parammerters
        /// <summary>
        /// Текстовое поле ООС
        /// </summary>
        public OOSFieldText() { }

        /// <summary>
        /// Текстовое поле ООС
        /// </summary>
        /// <param name="id">id (null для новых записей)</param>
        /// <param name="fen">значение поля</param>
        /// <param name="fct">номер вывода тестового поля</param>
        /// <param name="t">текст</param>
        /// <param name="sort">Номер сортировки</param>
        /// <param name="isret">Было возвращено на доработку в СМСП</param>
        public OOSFieldText(int? id, string fen, int fct, string t, int sort, bool isret)
        {
            // Every instance built by this constructor is added to the shared static list while
            // that list is set, so later code can see which text field owns a condition. The
            // parameterless constructor and the stream constructor never register. Contains uses
            // reference equality, so the check only stops the same object being added twice.
            if (fieldTextList != null)
                if (fieldTextList.Contains(this)!= true)
                    fieldTextList.Add(this);

            Id = id;
            fieldEngName = fen;
            fieldCompType = fct;
            Text = t;
            // This starts as an empty array, never null, so Union in the OOSTextCondition
            // constructor and Count in Write can run before any condition exists.
            Conditions = new OOSTextCondition[0];
            IsReturn = isret;
            Sort = sort;
        }
        #region serialize methods

        /// <summary>
        /// Конструктор для чтения с потока
        /// </summary>
        /// <param name="stream">Поток, после использования должен быть закрыт</param>
        public OOSFieldText(Stream stream)
        {
            // The reader is not disposed here because disposing it would close the caller's
            // stream, and the conditions that follow are read from the same stream.
            var reader = new BinaryReader(stream);
            // The flag written by Write tells whether Id follows; when it is false, Id stays null.
            if (reader.ReadBoolean())
            {
                Id = reader.ReadInt32(); 
            }
            // The read order must match Write exactly: Text, fieldEngName, fieldCompType, Sort,
            // IsReturn, MarkAsDel, then the conditions.
            Text = reader.ReadString();
            fieldEngName = reader.ReadString();
            fieldCompType = reader.ReadInt32();
            Sort = reader.ReadInt32();
            IsReturn = reader.ReadBoolean();
            MarkAsDel = reader.ReadBoolean();
            Conditions = new OOSTextCondition[0];

            // A 32-bit count comes first, followed by that many conditions. A count of 0 leaves
            // Conditions as an empty array.
            int conLength = reader.ReadInt32();
            for (int i = 0; i < conLength; i++)
            {
                OOSTextCondition oosCon = new OOSTextCondition(stream);
                // Each condition is linked back to this field, because the stream form of a
                // condition does not store its owner.
                oosCon.Owner = this;
                // Union removes duplicates by reference, so every new object is appended. Each
                // call rebuilds the array, so the cost grows with the square of the count.
                Conditions = Conditions.Union(new[] { oosCon }).ToArray();
            }
        }

        /// <summary>
        /// Запись OOSFieldText в поток данных
        /// </summary>
        /// <param name="stream">Поток, после использования должен быть закрыт</param>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            writer.Write(Id.HasValue);
            if (Id.HasValue)
                writer.Write(Id.Value);
            // BinaryWriter.Write(string) throws on null, so Text and fieldEngName must be set
            // before writing.
            writer.Write(Text);
            writer.Write(fieldEngName);
            writer.Write(fieldCompType);
            writer.Write(Sort);
            writer.Write(IsReturn);
            writer.Write(MarkAsDel);
            // The count must be written before the conditions so that the stream constructor knows
            // how many to read.
            writer.Write(Conditions.Count());
            foreach (OOSTextCondition oosCon in Conditions)
            {
                oosCon.Write(stream);
            }
        }
        #endregion
    }
}
