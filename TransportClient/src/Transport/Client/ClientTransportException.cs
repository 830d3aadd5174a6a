using System;

namespace Velvotra.Transport.Client
{
    /// <summary>
    /// Ошибка транспортной системы клиента: соединение, криптография, ответ сервера с ошибкой.
    /// </summary>
    public class ClientTransportException : Exception
    {
        public ClientTransportException(string message)
            : base(message)
        {
        }
    }
}
