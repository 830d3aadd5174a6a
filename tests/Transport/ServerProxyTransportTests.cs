using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using Velvotra.Common;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages;
using Velvotra.Transport.Client;
using Velvotra.Transport.Contracts;
using Xunit;

namespace Velvotra.Tests.Transport
{
    /// <summary>
    /// ServerProxyCommon → ServerProxyTransport → ClientTransportService (WCF BasicHttpBinding, TestXor)
    /// против петлевого ITransportService в этом же процессе.
    /// </summary>
    public class ServerProxyTransportTests
    {
        // Ключ и сертификат TestXor (ресурсов Resources.testXorKey/testXorCertificate в репозитории нет).
        private static readonly byte[] XorKey = { 0x5A, 0x13, 0xC7, 0x01, 0xEE, 0x42 };
        private static readonly X509Certificate2 XorCertificate = new X509Certificate2(Convert.FromBase64String(
            "MIIBazCCARWgAwIBAgICflcwDQYJKoZIhvcNAQELBQAwEjEQMA4GA1UEAwwHVGVzdFhvcjAgFw0yNjEyMTMyMTMwNTdaGA8yMTI2MTExOTIxMzA1N1owEjEQMA4GA1UEAwwHVGVzdFhvcjBcMA0GCSqGSIb3DQEBAQUAA0sAMEgCQQDMIYr9pZw8EJxG1oxVzx17SdrZ4kMnbTpzPop86rixQKeDSqyByzzwYDvn37KQ0e1gTuOw53LkMZ/v1YkpvjfxAgMBAAGjUzBRMB0GA1UdDgQWBBShz73WrPUEF2XuSBMG3I5oFIgqwTAfBgNVHSMEGDAWgBShz73WrPUEF2XuSBMG3I5oFIgqwTAPBgNVHRMBAf8EBTADAQH/MA0GCSqGSIb3DQEBCwUAA0EAIXjIAiKasGTUTu2KyrxfCbuBuD0JAWgeTKlDlqmwMltP8YglvVQsLDE0lPkOkYelpg/QUv/Wu52+gtwPxkfY2w=="));

        private static readonly Lazy<ServiceHost> Host = new Lazy<ServiceHost>(StartHost);
        private static Func<ServerRequest, ServerReply> _answer;
        private static ServerRequest _lastRequest;
        private static bool _changeReplySignature;

        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private class LoopbackService : ITransportService
        {
            private readonly TransportServerDispatcher _dispatcher =
                new TransportServerDispatcher(CreateXor(), r => _answer(_lastRequest = r));

            public EncryptedReply DispatchRequest(EncryptedRequest request)
            {
                EncryptedReply reply = _dispatcher.DispatchRequest(request);
                if (_changeReplySignature)
                    reply.Signature[0] ^= 1;
                return reply;
            }

            public EncryptedReply DispatchRequestDuplex(EncryptedRequest request) => DispatchRequest(request);
        }

        private static TestXorProvider CreateXor()
        {
            var provider = new TestXorProvider();
            Set(provider, "_testXorKey", XorKey);
            Set(provider, "_localCertificate", XorCertificate);
            return provider;
        }

        private static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

        private static ServiceHost StartHost()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var config = ClientTransportConfig.Instance;
            config.UserId = "tester";
            config.Timeout = 20;
            config.RepeatRequestMaxCount = 0;
            ((HttpRemoteClientConfig)config.ProtocolConfig).AddServer("127.0.0.1", port.ToString(), "Test");

            var host = new ServiceHost(new LoopbackService(), new Uri("http://127.0.0.1:" + port + "/Ellelia"));
            host.AddServiceEndpoint(typeof(ITransportService), new BasicHttpBinding { MaxReceivedMessageSize = 104857600 }, "Test");
            host.Open();
            return host;
        }

        private static ServerProxyCommon Connect(Func<ServerRequest, ServerReply> answer, bool changeReplySignature = false)
        {
            _ = Host.Value;
            _answer = answer;
            _changeReplySignature = changeReplySignature;

            ServerProxyCommon.Instantiate();
            // То, что InitCryptoSystem делает для TestXor, но с ключом и сертификатом теста.
            object transport = typeof(ServerProxyTransport).GetField("_transport", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(ServerProxyCommon.Instance);
            Set(transport, "_cryptoProvider", CreateXor());
            Set(transport, "_serverCertificate", XorCertificate);
            ServerProxyCommon.Instance.Connect();
            return ServerProxyCommon.Instance;
        }

        private static ServerReply Echo(ServerRequest r) =>
            new ServerReply(r.Method + ":" + string.Join(",", r.Arguments), DateTime.UtcNow);

        [Fact]
        public void CallGoesOutAndReplyComesBack()
        {
            ServerProxyCommon proxy = Connect(Echo);

            Assert.Equal("GetLastCoverRegNumber:01,99", proxy.GetLastCoverRegNumber("01", "99"));
            Assert.Equal("tester", _lastRequest.UserId);
            Assert.NotEqual(DateTime.MinValue, proxy.ServerUtcTime);
        }

        [Fact]
        public void ErrorReplyReachesCallerAsException()
        {
            ServerProxyCommon proxy = Connect(r => new ServerReply(ReplyHeader.UserExecuteError, "Документ уже подписан", DateTime.UtcNow));

            var ex = Assert.Throws<ClientTransportException>(() => proxy.GetLastCoverRegNumber("01", "99"));
            Assert.Equal("Документ уже подписан", ex.Message);
        }

        [Fact]
        public void AuthorizeRefusalReturnsServerText()
        {
            ServerProxyCommon proxy = Connect(r => new ServerReply(ReplyHeader.InvalidPassword, "Неверный пароль", DateTime.UtcNow));

            Assert.False(proxy.Authorize(out string error));
            Assert.Equal("Неверный пароль", error);
            Assert.Equal(ServerRequest.AUTHORIZE_METHOD, _lastRequest.Method);
        }

        [Fact]
        public void ChangedReplySignatureIsRefused()
        {
            ServerProxyCommon proxy = Connect(Echo, changeReplySignature: true);

            var ex = Assert.Throws<ClientTransportException>(() => proxy.GetLastCoverRegNumber("01", "99"));
            Assert.Equal("Подпись ответа сервера не верна.", ex.Message);
        }
    }
}
