using Velvotra.Common.WPF.Tools.TemplateMethods;
using System;

namespace Velvotra.Common.WPF.Tools.FileSending
{
    /// <summary>
    /// Интерфейс детальных настроек отправки файла
    /// </summary>
    public interface IDetailFileSending : IOptionsFileSending, ITemplateMethodResult<Guid>, ITemplateMethodMessage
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
