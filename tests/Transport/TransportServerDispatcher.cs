// Серверная сторона транспорта (стоит за сервер приложений; позже переедет в stubs/Server):
// проверяет подписи запроса, расшифровывает ServerRequest, отдает его обработчику и возвращает
// ServerReply, зашифрованный и подписанный тем же криптопровайдером.
using System;
using Velvotra.Cryptography;
using Velvotra.Messages;
using Velvotra.Serialization;
using Velvotra.Transport.Contracts;

namespace Velvotra.Tests.Transport
{
    public class TransportServerDispatcher
    {
        private readonly ICryptoProvider _crypto;
        private readonly Func<ServerRequest, ServerReply> _handler;

        public TransportServerDispatcher(ICryptoProvider crypto, Func<ServerRequest, ServerReply> handler)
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
    }
}
