using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Windows.Forms;
using Velvotra.Common;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages;
using Velvotra.ServerStub;
using Velvotra.Transport.Client;
using Velvotra.Transport.Contracts;

namespace Velvotra.Tests.Server
{
    /// <summary>
    /// На время теста ServerProxyCommon.Instance ходит к серверу в этом процессе, который отвечает на каждый запрос
    /// значением answer.
    /// </summary>
    internal sealed class AnsweringServer : IDisposable
    {
        private static readonly FieldInfo Instance = typeof(ServerProxyTransport).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);

        private readonly object _previous = Instance.GetValue(null);
        private readonly ServiceHost _host;
        // Under Mono, HttpWebRequest resumes a response on the synchronization context of the thread that
        // sent the request, while WCF's synchronous call blocks that very thread. A control installs a
        // WindowsFormsSynchronizationContext on the test's thread, and a call made then waits for a message
        // loop that never runs, until its timeout (and ChannelPoolKeeper's retry). While the server
        // answers, controls leave the test's own context in place.
        private readonly bool _autoInstall = WindowsFormsSynchronizationContext.AutoInstall;

        private static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

        public AnsweringServer(Func<ServerRequest, object> answer)
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            _host = new ServiceHost(new ServerDispatcher(new TestXorProvider(), r => new ServerReply(answer(r), DateTime.UtcNow)),
                new Uri("http://127.0.0.1:" + port + "/Ellelia"));
            _host.AddServiceEndpoint(typeof(ITransportService), new BasicHttpBinding(), "Transport");
            _host.Open();

            var proxy = new ServerProxyCommon();
            var transport = typeof(ServerProxyTransport).GetField("_transport", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(proxy);
            var config = new ClientTransportConfig { Timeout = 20, RepeatRequestMaxCount = 0 };
            ((HttpRemoteClientConfig)config.ProtocolConfig).AddServer("127.0.0.1", port, "Transport");
            Set(transport, "_config", config);
            Set(transport, "_cryptoProvider", new TestXorProvider());
            Set(transport, "_serverCertificate", new TestXorProvider().GetProviderCertificate());
            proxy.Connect();
            Instance.SetValue(null, proxy);
        }

        public void Dispose()
        {
            Instance.SetValue(null, _previous);
            _host.Close();
            WindowsFormsSynchronizationContext.AutoInstall = _autoInstall;
        }
    }
}
