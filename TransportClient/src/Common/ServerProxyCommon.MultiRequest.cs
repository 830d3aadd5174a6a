using Velvotra.Messages;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        /// <summary>
        /// Все запросы за одно обращение; сервер возвращает тот же запрос с результатами по порядку.
        /// </summary>
        public ClientMultiRequest GetClientMultiRequsts(ClientMultiRequest request)
        {
            return (ClientMultiRequest)CallMethod("GetClientMultiRequsts", new object[] { request });
        }
    }
}
