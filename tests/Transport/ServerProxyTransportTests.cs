/*
 * Each test starts its own WCF host on a free loopback port, serving a single LoopbackService that
 * decrypts requests through ServerDispatcher with TestXor and hands them to the test's answer
 * function. Connect resets the shared ClientTransportConfig, points it at that port, then builds
 * the ServerProxyCommon singleton, so calls from the proxy cross real HTTP and encryption both
 * ways. The static fields are the channel between a test and the service instance: the test sets
 * the answer and the signature switch, and the service records the last request for the test's
 * assertions. Dispose closes the host after each test.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using Velvotra.Common;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages;
using Velvotra.ServerStub;
using Velvotra.Transport.Client;
using Velvotra.Transport.Contracts;
using Xunit;

namespace Velvotra.Tests.Transport
{
    /// <summary>
    /// ServerProxyCommon → ServerProxyTransport → ClientTransportService (WCF BasicHttpBinding, TestXor)
    /// против петлевого ITransportService в этом же процессе.
    /// </summary>
    [Collection("ClientStarter")]  // shares ClientTransportConfig.Instance with the starter tests
    public class ServerProxyTransportTests : IDisposable
    {
        // One test's server: under Mono an open ServiceHost keeps thread-pool threads waiting in its
        // listener loops, so the host is closed after the test (Dispose) and the next one gets its own.
        private static ServiceHost _host;
        /// <summary>
        /// Set by Connect before any call, and read by the service's dispatcher lambda on every
        /// request.
        /// </summary>
        private static Func<ServerRequest, ServerReply> _answer;
        /// <summary>
        /// Assigned inside the argument to _answer, so it already holds the request when the answer
        /// runs, and the test can read it after the call returns.
        /// </summary>
        private static ServerRequest _lastRequest;
        private static bool _changeReplySignature;

        /// <summary>
        /// WCF requires Single for a service whose instance is passed to the ServiceHost
        /// constructor, as StartHost does.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private class LoopbackService : ITransportService
        {
            private readonly ServerDispatcher _dispatcher =
                new ServerDispatcher(new TestXorProvider(), r => _answer(_lastRequest = r));

            public EncryptedReply DispatchRequest(EncryptedRequest request)
            {
                EncryptedReply reply = _dispatcher.DispatchRequest(request);
                // Flipping the low bit of the first signature byte leaves the reply otherwise
                // intact, so the client fails only its signature check.
                if (_changeReplySignature)
                    reply.Signature[0] ^= 1;
                return reply;
            }

            /// <summary>
            /// Both contract operations take the same path, whichever one the client transport
            /// uses.
            /// </summary>
            public EncryptedReply DispatchRequestDuplex(EncryptedRequest request) => DispatchRequest(request);
        }

        private static ServiceHost StartHost()
        {
            // Binding port 0 lets the OS choose a free port; the listener is stopped so the host
            // can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            // a fresh config: AddServer would keep the closed hosts' ports before this one
            typeof(ClientTransportConfig).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Instance is read after its field is cleared, so the settings below go onto a new
            // config.
            var config = ClientTransportConfig.Instance;
            config.UserId = "tester";
            config.Timeout = 20;
            config.RepeatRequestMaxCount = 0;
            // Matches the TestXorProvider the dispatcher uses, so InitCryptoSystem selects
            // compatible keys.
            config.EncryptionConfig.ActiveSystem = Velvotra.XmlConfig.CommonConfigs.CryptoSystem.TestXor;
            ((HttpRemoteClientConfig)config.ProtocolConfig).AddServer("127.0.0.1", port.ToString(), "Test");

            var host = new ServiceHost(new LoopbackService(), new Uri("http://127.0.0.1:" + port + "/Ellelia"));
            // 104857600 bytes is 100 × 1024 × 1024, or 100 MiB.
            host.AddServiceEndpoint(typeof(ITransportService), new BasicHttpBinding { MaxReceivedMessageSize = 104857600 }, "Test");
            host.Open();
            return host;
        }

        private static ServerProxyCommon Connect(Func<ServerRequest, ServerReply> answer, bool changeReplySignature = false)
        {
            // The host, and with it the fresh config, must exist before Instantiate, so the proxy
            // sees this test's port.
            _host = StartHost();
            _answer = answer;
            _changeReplySignature = changeReplySignature;

            ServerProxyCommon.Instantiate();
            ServerProxyCommon.Instance.InitCryptoSystem();
            ServerProxyCommon.Instance.Connect();
            return ServerProxyCommon.Instance;
        }

        public void Dispose() => _host.Close();

        /// <summary>
        /// For GetLastCoverRegNumber("01", "99") this yields "GetLastCoverRegNumber:01,99", showing
        /// the method name and arguments arrived in order.
        /// </summary>
        private static ServerReply Echo(ServerRequest r) =>
            new ServerReply(r.Method + ":" + string.Join(",", r.Arguments), DateTime.UtcNow);

        [Fact]
        public void CallGoesOutAndReplyComesBack()
        {
            ServerProxyCommon proxy = Connect(Echo);

            Assert.Equal("GetLastCoverRegNumber:01,99", proxy.GetLastCoverRegNumber("01", "99"));
            // Comes from config.UserId set in StartHost.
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
        public void ServerExceptionIsNotSentAgain()
        {
            int calls = 0;
            // With RepeatRequestMaxCount 0, the counter shows the request reached the server
            // exactly once.
            ServerProxyCommon proxy = Connect(r => { calls++; throw new InvalidOperationException("Сбой операции"); });

            Assert.ThrowsAny<Exception>(() => proxy.GetLastCoverRegNumber("01", "99"));
            Assert.Equal(1, calls);
        }

        [Fact]
        public void AuthorizeRefusalReturnsServerText()
        {
            ServerProxyCommon proxy = Connect(r => new ServerReply(ReplyHeader.InvalidPassword, "Неверный пароль", DateTime.UtcNow));
            // Set after Connect, and the test expects the value to arrive in PasswordHash
            // unchanged.
            ClientTransportConfig.Instance.Password = "secret";

            Assert.False(proxy.Authorize(out string error));
            Assert.Equal("Неверный пароль", error);
            Assert.Equal(ServerRequest.AUTHORIZE_METHOD, _lastRequest.Method);
            Assert.Equal("secret", _lastRequest.PasswordHash);
        }

        [Fact]
        public void CertificateTimeIsCheckedAgainstServerTime()
        {
            // The reply fixes the server time; the first certificate period contains it and the
            // second begins after it.
            ServerProxyCommon proxy = Connect(r => new ServerReply(null, new DateTime(2020, 6, 1, 0, 0, 0, DateTimeKind.Utc)));
            proxy.GetLastCoverRegNumber("01", "99");

            Assert.True(proxy.SatisfyCertificateTimeAction(new DateTime(2020, 1, 1), new DateTime(2021, 1, 1)));
            Assert.False(proxy.SatisfyCertificateTimeAction(new DateTime(2020, 7, 1), new DateTime(2021, 1, 1)));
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
