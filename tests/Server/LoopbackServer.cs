using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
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
    /// Сервер в этом процессе, отвечающий на запрос функцией answer, и ServerProxyCommon.Instance, соединенный с ним;
    /// Dispose возвращает прежний Instance. Пока он открыт, формы не ставят потоку свой контекст синхронизации: под Mono вызов
    /// сервера из потока формы с WindowsFormsSynchronizationContext временами ждет ответа до таймаута.
    /// </summary>
    internal sealed class LoopbackServer : IDisposable
    {
        private static readonly FieldInfo Instance = typeof(ServerProxyTransport).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);

        private readonly object _previous = Instance.GetValue(null);
        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        private readonly ServiceHost _host;

        public LoopbackServer(Func<ServerRequest, object> answer)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            _host = new ServiceHost(new ServerDispatcher(new TestXorProvider(), r => new ServerReply(answer(r), DateTime.UtcNow)),
                new Uri("http://127.0.0.1:" + port + "/Ellelia"));
            _host.AddServiceEndpoint(typeof(ITransportService), new BasicHttpBinding { MaxReceivedMessageSize = 104857600 }, "Transport");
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
            WindowsFormsSynchronizationContext.AutoInstall = false;
            SynchronizationContext.SetSynchronizationContext(null);
        }

        private static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

        public void Dispose()
        {
            Instance.SetValue(null, _previous);
            WindowsFormsSynchronizationContext.AutoInstall = true;
            SynchronizationContext.SetSynchronizationContext(_context);
            _host.Close();
        }
    }
}
