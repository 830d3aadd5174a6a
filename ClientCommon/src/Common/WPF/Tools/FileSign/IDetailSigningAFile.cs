using System.Security.Cryptography.X509Certificates;
using Velvotra.Common.WPF.Tools.TemplateMethods;

namespace Velvotra.Common.WPF.Tools.FileSign
{
    /// <summary>
    /// Интерфейс детальных настроек подписывания файла
    /// </summary>
    public interface IDetailSigningAFile : IOptionsSigningAFile, ITemplateMethodResult<byte[]>, ITemplateMethodMessage
    {
        /// <summary>
        /// Сертификат
        /// </summary>
        X509Certificate2 Certificate { get; }
    }
}
