using System.Data;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        /// <summary>
        /// Импорт шаблонов из файла по образцу шаблона templateId (Wnd_CoopCompTemplateImport, открытый из карточки шаблона)
        /// </summary>
        public DataTable ImportCoopCompTemplates(byte[] fileBody, string extension, int templateId)
        {
            return (DataTable)CallMethod("ImportCoopCompTemplates", new object[] { fileBody, extension, templateId });
        }
    }
}
