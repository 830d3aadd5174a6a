using System.IO;
using System.Runtime.Serialization;
using Velvotra.Serialization;

namespace Velvotra.Messages
{
    /// <summary>
    /// Дополнительные характеристики
    /// </summary>
    [DataContract]
    public class AISAttrib : ISerializable
    {

        /// <summary>
        /// Дополнительные характеристики
        /// </summary>
        public AISAttrib() { }

        /// <summary>
        /// Дополнительные характеристики
        /// </summary>
        /// <param name="e">англ. </param>
        /// <param name="r">рус. </param>
        public AISAttrib(string e, string r)
        {
            RusName = r;
            EngName = e;
        }
        #region raw AISAttrib Parammerters
        /// <summary>
        /// Название на русском
        /// </summary>
        [DataMember(Name = "RusName")]
        public string RusName { get; set; }
        /// <summary>
        /// Название на английском
        /// </summary>
        [DataMember(Name = "EngName")]
        public string EngName { get; set; }
        #endregion raw AISAttrib Parammerters
        #region serialize methods

        /// <summary>
        /// Конструктор для чтения с потока
        /// </summary>
        /// <param name="stream">Поток, после использования должен быть закрыт</param>
        public AISAttrib(Stream stream)
        {
            // The layout is the Russian name followed by the English name. It matches Write and
            // must stay in that order.
            var reader = new BinaryReader(stream);
            RusName = reader.ReadString();
            EngName = reader.ReadString();
        }

        /// <summary>
        /// Запись AISAttrib в поток данных
        /// </summary>
        /// <param name="stream">Поток, после использования должен быть закрыт</param>
        public void Write(Stream stream)
        {
            var writer = new BinaryWriter(stream);
            // Both names must be non-null, because BinaryWriter.Write(string) throws on null.
            writer.Write(RusName);
            writer.Write(EngName);
        }
        #endregion
    }
}
