using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using Velvotra.Common;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages;
using Velvotra.ServerStub;
using Velvotra.Transport.Client;
using Xunit;

namespace Velvotra.Tests.Server
{
    /// <summary>
    /// Клиентская сторона (ClientTransportService, ServerProxyCommon, TestXor) против подмены сервера
    /// приложений stubs/Server с ее файлом data.xml.
    /// </summary>
    public class ServerStubTests : IDisposable
    {
        // Under Mono an open ServiceHost keeps thread-pool threads waiting in its listener loops:
        // each test closes its server, or the later WCF calls of the run wait for the pool to grow.
        private readonly ServiceHost _host;
        private readonly string _port;

        public ServerStubTests() => _host = StartServer(out _port);

        public void Dispose() => _host.Close();

        private static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

        private static ServiceHost StartServer(out string port)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();

            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml");
            return Program.Start(port, "Transport", new TestXorProvider(), new ServerOperations(data));
        }

        /// <summary>
        /// Транспорт клиента со своими настройками (сервер из host.xml: 127.0.0.1, порт, Transport)
        /// и ключом TestXor, как его выбирает InitCryptoSystem.
        /// </summary>
        private ClientTransportService Connect(ClientTransportService transport)
        {
            var config = new ClientTransportConfig { Timeout = 20, RepeatRequestMaxCount = 0 };
            ((HttpRemoteClientConfig)config.ProtocolConfig).AddServer("127.0.0.1", _port, "Transport");
            Set(transport, "_config", config);
            var provider = new TestXorProvider();
            Set(transport, "_cryptoProvider", provider);
            Set(transport, "_serverCertificate", provider.GetProviderCertificate());
            transport.Connect();
            return transport;
        }

        [Fact]
        public void RightPasswordIsAuthorized()
        {
            ServerReply reply = Connect(new ClientTransportService()).Send(new ServerRequest("operator", "operator", ServerRequest.AUTHORIZE_METHOD));

            Assert.Equal(ReplyHeader.OK, reply.Header);
        }

        [Fact]
        public void WrongPasswordIsRefusedWithServerMessage()
        {
            ServerReply reply = Connect(new ClientTransportService()).Send(new ServerRequest("operator", "wrong", ServerRequest.AUTHORIZE_METHOD));

            Assert.Equal(ReplyHeader.InvalidPassword, reply.Header);
            Assert.Equal("Неверный пароль.", reply.ErrorMessage);
        }

        [Fact]
        public void UnservedOperationReachesCallerNamed()
        {
            var proxy = new ServerProxyCommon();
            Connect((ClientTransportService)typeof(ServerProxyTransport)
                .GetField("_transport", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(proxy));

            var ex = Assert.Throws<ClientTransportException>(() => proxy.GetLastCoverRegNumber("01", "99"));
            Assert.Equal("Операция 'GetLastCoverRegNumber' сервером не поддерживается.", ex.Message);
        }
    }
}
