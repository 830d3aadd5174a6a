namespace Velvotra.Common.WPF.Tools.FileSign
{

    /// <summary>
    /// Интерфейс настроек подписывания файла
    /// </summary>
    public interface IOptionsSigningAFile
    {
        /// <summary>
        /// Содержимое файла
        /// </summary>
        byte[] FileData { get; }

        /// <summary>
        /// Полный путь к файлу
        /// </summary>
        string FilePath { get; }


        /// <summary>
        /// Контейнер закрытого ключа
        /// </summary>
        string Container { get; }
    }
}
