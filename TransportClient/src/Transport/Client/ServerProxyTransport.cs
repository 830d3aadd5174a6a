using System;
using Velvotra.Common;
using Velvotra.Messages;

namespace Velvotra.Transport.Client
{
    /// <summary>
    /// Базовый класс ServerProxyCommon: вызывает операцию сервера по имени через
    /// ClientTransportService и превращает ответ сервера в результат или в исключение.
    /// </summary>
    public class ServerProxyTransport
    {
        private static ServerProxyCommon _instance;

        /// <summary>
        /// Идентификатор клиентской сессии (для дуплексных запросов без дуплексного канала).
        /// </summary>
        internal static readonly Guid guid = Guid.NewGuid();

        private readonly ClientTransportService _transport;

        public ServerProxyTransport()
        {
            _transport = new ClientTransportService();
            _transport.ConnectionStatusChanged += e => ConnectionStatusChanged?.Invoke(e);
            _transport.ShowedMessage += e => TransportError?.Invoke(e);
            _transport.ServerDuplexReplied += e => ServerDuplexReplied?.Invoke(e);
        }

        public static ServerProxyCommon Instance
        {
            get { return _instance; }
        }

        public static bool Instantiated
        {
            get { return _instance != null; }
        }

        public static void Instantiate()
        {
            _instance = new ServerProxyCommon();
        }

        public event StatusChangedEventHandler ConnectionStatusChanged;
        public event TransportErrorEventHandler TransportError;
        public event ServerDuplexReplyEventHandler ServerDuplexReplied;

        public DateTime ServerUtcTime
        {
            get { return _transport.ServerUtcTime; }
        }

        /// <summary>
        /// Местное время сервера (в тиках) по последнему ответу; -1, если ответов еще не было.
        /// </summary>
        public long GetServerDateTime()
        {
            if (ServerUtcTime == DateTime.MinValue)
                return -1;

            return ServerUtcTime.ToLocalTime().Ticks;
        }

        /// <summary>
        /// Время сервера входит в срок действия сертификата; без времени сервера - нет.
        /// </summary>
        public bool SatisfyCertificateTimeAction(DateTime notBefore, DateTime notAfter)
        {
            long ticks = GetServerDateTime();
            if (ticks < 0)
                return false;
            DateTime now = new DateTime(ticks);
            return now >= notBefore && now <= notAfter;
        }

        public void Connect()
        {
            _transport.Connect();
        }

        /// <summary>
        /// Возвращает true, если ключ пользователя ГОСТ Р 34.10-2001.
        /// </summary>
        public bool InitCryptoSystem()
        {
            return _transport.InitCryptoSystem();
        }

        /// <summary>
        /// Авторизация пользователя на сервере. Отказ (неверный пароль, пользователь не найден или
        /// не активен) возвращает false с текстом сервера в error; прочие ошибки - исключение.
        /// </summary>
        public bool Authorize(out string error)
        {
            ServerReply reply = Send(_transport.Send, CreateRequest(ServerRequest.AUTHORIZE_METHOD, new object[0]));
            switch (reply.Header)
            {
                case ReplyHeader.OK:
                    error = null;
                    return true;
                case ReplyHeader.InvalidPassword:
                case ReplyHeader.UserNotFound:
                case ReplyHeader.UserNotActive:
                    error = reply.ErrorMessage;
                    return false;
                default:
                    throw new ClientTransportException(reply.ErrorMessage);
            }
        }

        protected object CallMethod(string method, params object[] args)
        {
            return GetResult(Send(_transport.Send, CreateRequest(method, args)));
        }

        protected object CallMethodDuplex(string method, params object[] args)
        {
            return GetResult(Send(_transport.SendDuplex, CreateRequest(method, args)));
        }

        /// <summary>
        /// На время обращения к серверу состояние Busy, по окончании (и при ошибке) - Normal.
        /// </summary>
        private ServerReply Send(Func<ServerRequest, ServerReply> send, ServerRequest request)
        {
            ConnectionStatusChanged?.Invoke(new StatusChangedEventArg(TransportServerStatus.Busy, "Обращение к серверу..."));
            try
            {
                return send(request);
            }
            finally
            {
                ConnectionStatusChanged?.Invoke(new StatusChangedEventArg(TransportServerStatus.Normal, "Готово"));
            }
        }

        private static ServerRequest CreateRequest(string method, object[] args)
        {
            return new ServerRequest(ClientTransportConfig.Instance.UserId, ClientTransportConfig.Instance.Password, method, args ?? new object[] { null });
        }

        /// <summary>
        /// Ответ с ошибкой доходит до вызывающего как ClientTransportException с текстом сервера.
        /// </summary>
        private static object GetResult(ServerReply reply)
        {
            if (reply.Header != ReplyHeader.OK)
            {
                throw new ClientTransportException(reply.ErrorMessage);
            }

            return reply.Value;
        }
    }
}
