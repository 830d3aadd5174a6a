namespace Velvotra.Messages
{
    using System.IO;
    using Velvotra.Serialization;

    /// <summary>
    /// Интерфейс, содержащий объекты сериализации
    /// </summary>
    public interface ISerializableListItem : ISerializable
    {
        /// <summary>
        /// Чтение объекта из потока
        /// </summary>
        void Read(Stream stream);

        /// <summary>
        /// Чтение объекта из потока с возвратом
        /// </summary>
        /// <param name="stream">Поток на чтение</param>
        /// <returns>Прочитанный экземпляр класса</returns>
        ISerializableListItem OutRead(Stream stream);
    }
}
