using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities.UserTasks
{
    /// <summary>
    /// Дополнительные данные для реестра задач
    /// </summary>
    public class UserTaskRegistryAdditionalData : BaseDirectories
    {
        /// <summary>
        /// Цветофор
        /// </summary>
        [MessageGroup("Цветофор", 1)]
        public List<UserTaskColor> Colors { get; set; }

        /// <summary>
        /// Создает экземпляр
        /// </summary>
        public UserTaskRegistryAdditionalData()
        {
            Colors = new List<UserTaskColor>();
        }

        /// <summary>
        /// Создает экземпляр
        /// </summary>
        /// <param name="stream"></param>
        public UserTaskRegistryAdditionalData(Stream stream)
        {
            _reader = _reader ?? new BinaryReader(stream);
            // The colours are read directly from the stream. Write must produce the same
            // collection layout.
            Colors = GetCollectionFromStream<UserTaskColor>(stream);
        }

        /// <summary>
        /// Запись в поток
        /// </summary>
        /// <param name="stream"></param>
        public override void Write(Stream stream)
        {
            _writer = _writer ?? new BinaryWriter(stream);
            // The collection is written straight to the stream, mirroring the stream constructor.
            SetCollectionToStream(Colors, stream);
        }
    }
}
