namespace Velvotra.Common.WPF.Tools.FileSending
{
    /// <summary>
    /// Интерфейс настроек отправки файла
    /// </summary>
    public interface IOptionsFileSending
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
        /// Размер части файла<br />
        /// По умолчанию = 1024 * 1024 (1 MB)
        /// </summary>
        int PartSize { get; }

        /// <summary>
        /// Максимальное количество попыток при отправке файла<br />
        /// По умолчанию <para/>
        /// (количество частей / 10 и округление до наибольшего целого) * 10 (наибольшее целое)
        /// </summary>
        int MaxAttempts { get; }
    }
}
