namespace Velvotra.Common.WPF.Tools.FileReceiving
{
    /// <summary>
    /// Интерфейс настроек загрузки файла
    /// </summary>
    public interface IOptionsFileReceiving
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
        /// Максимальное количество попыток при отправке файла<br />
        /// По умолчанию <para/>
        /// (количество частей / 10 и округление до наибольшего целого) * 10 (наибольшее целое)
        /// </summary>
        int MaxAttempts { get; }
    }
}
