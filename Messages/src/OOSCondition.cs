using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;
using System.Collections.Generic;

namespace Velvotra.Messages
{
    /// <summary>
    /// Условия вывода текстового поля
    /// </summary>
    [DataContract]
    public class OOSCondition : ISerializable
    {

        /// <summary>
        /// Условия вывода текстового поля
        /// </summary>
        public OOSCondition() { }

        /// <summary>
        /// Условия вывода текстового поля
        /// </summary>
        /// <param name="e">англ. </param>
        /// <param name="r">рус. </param>
        public OOSCondition(string e, string r)
        {
            RusName = r;
            EngName = e;
        }
        #region raw OOSCondition Parammerters
        /// <summary>
        /// Название условия на русском
        /// </summary>
        [DataMember(Name = "RusName")]
        public string RusName { get; set; }
        /// <summary>
        /// Название условия на английском
        /// </summary>
        [DataMember(Name = "EngName")]
        public string EngName { get; set; }
        #endregion raw OOSCondition Parammerters
        /// <summary>
        /// при необходимости показать объект как строку.
        /// </summary>
        public override string ToString()
        {
            // The English name is the value shown when the condition is displayed as a string, and
            // it is also the key used for lookup in conditionsList.
            return this.EngName;
        }
        #region serialize methods

        /// <summary>
        /// Конструктор для чтения с потока
        /// </summary>
        /// <param name="stream">Поток, после использования должен быть закрыт</param>
        public OOSCondition(Stream stream)
        {
            // The Russian name is read first and then the English name, matching the order in
            // Write. Both are length-prefixed strings.
            var reader = new BinaryReader(stream);
            RusName = reader.ReadString();
            EngName = reader.ReadString();
        }

        /// <summary>
        /// Запись OOSCondition в поток данных
        /// </summary>
        /// <param name="stream">Поток, после использования должен быть закрыт</param>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            // Neither name may be null here, because BinaryWriter.Write(string) throws on null.
            writer.Write(RusName);
            writer.Write(EngName);
        }
        #endregion

        /// <summary>
        /// Существующие в базе условия
        /// </summary>
        public static List<OOSCondition> conditionsList;
    }
}
