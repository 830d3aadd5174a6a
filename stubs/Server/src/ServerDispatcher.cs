// Стоит за сервер приложений (не часть проекта, он много больше вызывающих его): транспорт сервера.
using System;
using System.Reflection;
using System.ServiceModel;
using Velvotra.Cryptography;
using Velvotra.Messages;
using Velvotra.Serialization;
using Velvotra.Transport.Contracts;

namespace Velvotra.ServerStub
{
    /// <summary>
    /// Серверная сторона транспорта: проверяет подписи запроса, расшифровывает ServerRequest, отдает
    /// его обработчику и возвращает ServerReply, зашифрованный и подписанный тем же криптопровайдером.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class ServerDispatcher : ITransportService
    {
        private readonly ICryptoProvider _crypto;
        private readonly Func<ServerRequest, ServerReply> _handler;

        public ServerDispatcher(ICryptoProvider crypto, Func<ServerRequest, ServerReply> handler)
        {
            _crypto = crypto;
            _handler = handler;
        }

        public EncryptedReply DispatchRequest(EncryptedRequest request)
        {
            bool plain = request.OnlySign || request.AnotherSignature;
            if (!plain && !_crypto.VerifySignature(request.Content, request.MessageSignature, null))
                return EncryptedReply.MakeError("Подпись запроса не верна.");

            byte[] buffer = plain ? request.Content : _crypto.DecryptData(request.Content, null);
            if (!_crypto.VerifySignature(buffer, request.DataSignature, null))
                return EncryptedReply.MakeError("Подпись запроса не верна.");

            byte[] replyBuffer = Serializer.Serialize(_handler((ServerRequest)Serializer.Deserialize(buffer)));
            return new EncryptedReply
            {
                Content = plain ? replyBuffer : _crypto.EncryptData(replyBuffer, null),
                Signature = _crypto.EvaluateSignature(replyBuffer)
            };
        }

        public EncryptedReply DispatchRequestDuplex(EncryptedRequest request)
        {
            return DispatchRequest(request);
        }

        /// <summary>
        /// Операция по имени: открытый метод operations с именем request.Method и параметром
        /// ServerRequest. Метод может сам вернуть ServerReply (отказ); исключение в нем - ответ с
        /// ошибкой сервера; операция, которой нет, - ответ с ошибкой, называющей ее.
        /// </summary>
        public static ServerReply Call(object operations, ServerRequest request)
        {
            MethodInfo method = operations.GetType().GetMethod(request.Method,
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, new[] { typeof(ServerRequest) }, null);
            if (method == null)
                return new ServerReply(ReplyHeader.ServerExecuteError,
                    string.Format("Операция '{0}' сервером не поддерживается.", request.Method), DateTime.UtcNow);

            try
            {
                object result = method.Invoke(operations, new object[] { request });
                return result as ServerReply ?? new ServerReply(result, DateTime.UtcNow);
            }
            catch (TargetInvocationException e)
            {
                return new ServerReply(ReplyHeader.ServerExecuteError, e.InnerException.Message, DateTime.UtcNow);
            }
        }
    }
}
