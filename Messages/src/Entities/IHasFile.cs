using System;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Интерфейс, реализуемый классами, связанными с файлами
    /// </summary>
    public interface IHasFile
    {
        /// <summary>
        /// Уникальный идентификатор файла
        /// </summary>
        Guid? TempFileGuid { get; set; }

        /// <summary>
        /// Флаг, указывающий, загружен ли файл
        /// </summary>
        bool IsFileLoaded { get; set; }

        /// <summary>
        /// Источник данных
        /// </summary>
        string SourceAddress { get; set; }
    }
}
