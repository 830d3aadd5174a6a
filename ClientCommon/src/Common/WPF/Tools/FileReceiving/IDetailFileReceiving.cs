using Velvotra.Common.WPF.Tools.TemplateMethods;

namespace Velvotra.Common.WPF.Tools.FileReceiving
{

    /// <summary>
    /// Интерфейс детальных настроек загрузки файла
    /// </summary>
    public interface IDetailFileReceiving : IOptionsFileReceiving, ITemplateMethodResult<bool>, ITemplateMethodMessage
    {
        /// <summary>
        /// Количество частей файла
        /// </summary>
        int PartsCount { get; }
        /// <summary>
        /// Текущая часть файла
        /// </summary>
        int CurrentPart { get; }

        /// <summary>
        /// Текущее количество попыток отправки файла
        /// </summary>
        int CurrentAttempts { get; }
    }
}
