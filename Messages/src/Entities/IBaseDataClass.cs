using System.IO;
using System.Data;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Интерфейс, который реализует создание объектов, которые можно
    /// сериализовать - десериализовать для дальнейшего обмена с сервером
    /// </summary>
    public interface IBaseDataClass : Velvotra.Serialization.ISerializable
    {
        /// <summary>
        /// Свойство состояния строки
        /// </summary>
        DataRowState RowState { get; set; }

        /// <summary>
        /// Чтение из потока данных
        /// </summary>
        /// <param name="stream"> Поток </param>
        void Read(Stream stream);
    }
}
