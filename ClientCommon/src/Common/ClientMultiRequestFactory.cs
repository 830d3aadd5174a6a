using Velvotra.Messages;

namespace Velvotra.Common
{
    /// <summary>
    /// Собирает запросы для ServerProxyCommon.GetClientMultiRequsts и выдаёт результаты
    /// по одному в порядке добавления запросов.
    /// </summary>
    public class ClientMultiRequestFactory
    {
        private int _next;

        public ClientMultiRequest Request { get; set; } = new ClientMultiRequest();

        public void AddRequest(string method, params object[] args)
        {
            Request.Methods.Add(method);
            Request.Arguments.Add(args);
        }

        public T GetRequestNextValue<T>()
        {
            return (T)Request.Results[_next++];
        }
    }
}
