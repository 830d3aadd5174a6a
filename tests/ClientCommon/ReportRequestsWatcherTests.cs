/*
 * Runs ReportRequestsWatcher end to end against a WCF service hosted in this process on a free
 * loopback port. The constructor sets up the process-wide transport config for the test crypto
 * system, opens the host, connects ServerProxyCommon and sets the polling timeout to zero. The
 * service answers FetchReportRequests with one report in progress and one ready report. The test
 * checks that ReportIsReady is raised only for the ready one. Dispose closes the host, restores
 * Parameters and clears the transport singleton.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using Velvotra.Common;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.ServerStub;
using Velvotra.Transport.Client;
using Velvotra.Transport.Contracts;
using Xunit;

namespace Velvotra.Tests.ClientCommon
{
    /// <summary>
    /// ReportRequestsWatcher → ServerProxyCommon.FetchReportRequests (through the transport, against a
    /// loopback server in this process) → ReportIsReady, the event MainForm turns into «Сформирован отчет».
    /// </summary>
    [Collection("ClientStarter")]  // sets ClientTransportConfig.Instance and ServerProxyCommon.Instance
    public class ReportRequestsWatcherTests : IDisposable
    {
        /// <summary>
        /// Single instance mode lets ServiceHost take the already-built LoopbackService object
        /// instead of creating its own.
        /// </summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private class LoopbackService : ITransportService
        {
            /// <summary>
            /// The dispatcher uses the same test XOR provider that the client selects below, so
            /// requests and replies decrypt on both sides. Methods other than FetchReportRequests
            /// get a null result.
            /// </summary>
            private readonly ServerDispatcher _dispatcher = new ServerDispatcher(new TestXorProvider(), r =>
                new ServerReply(r.Method == "FetchReportRequests" ? new[]
                {
                    new ReportRequestMessage { Id = 1, Status = "IN_PROGRESS", Description = "Реестр торгов" },
                    new ReportRequestMessage { Id = 2, Status = Constants.ReportRequestStatuses.READY, Description = "Реестр заявок", Format = "PDF" }
                } : null, DateTime.UtcNow));

            public EncryptedReply DispatchRequest(EncryptedRequest request) => _dispatcher.DispatchRequest(request);

            public EncryptedReply DispatchRequestDuplex(EncryptedRequest request) => DispatchRequest(request);
        }

        /// <summary>
        /// Clearing the private singleton field makes the next read of
        /// ClientTransportConfig.Instance build fresh settings.
        /// </summary>
        private static void ResetTransportConfig() =>
            typeof(ClientTransportConfig).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        private readonly ServiceHost _host;
        private readonly Parameters _savedParameters = Parameters.IsInitialized ? Parameters.Instance : null;

        public ReportRequestsWatcherTests()
        {
            // Binding to port 0 makes the OS pick a free port. The listener is stopped at once so
            // the service host can take that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            ResetTransportConfig();
            var config = ClientTransportConfig.Instance;
            config.UserId = "tester";
            config.Timeout = 20;
            // Zero repeats means a failed request is not retried.
            config.RepeatRequestMaxCount = 0;
            config.EncryptionConfig.ActiveSystem = Velvotra.XmlConfig.CommonConfigs.CryptoSystem.TestXor;
            ((HttpRemoteClientConfig)config.ProtocolConfig).AddServer("127.0.0.1", port.ToString(), "Test");

            // The base address plus the relative endpoint address "Test" must match the server
            // registered above with the same port and "Test".
            _host = new ServiceHost(new LoopbackService(), new Uri("http://127.0.0.1:" + port + "/Ellelia"));
            _host.AddServiceEndpoint(typeof(ITransportService), new BasicHttpBinding { MaxReceivedMessageSize = 104857600 }, "Test");
            _host.Open();

            // The transport config must be complete before these three calls, which create the
            // proxy, set up its crypto system and connect in that order.
            ServerProxyCommon.Instantiate();
            ServerProxyCommon.Instance.InitCryptoSystem();
            ServerProxyCommon.Instance.Connect();
            Parameters.Instance = new Parameters();
            // No wait before the first poll here (a zero-minute timeout); the main window's own wait is two minutes.
            Parameters.Instance.AddParameter("TimeoutFetchReportRequests", "0");
        }

        public void Dispose()
        {
            _host.Close();
            Parameters.Instance = _savedParameters;
            ResetTransportConfig();
        }

        [Fact]
        public void PendingRequest_RaisesReportIsReadyForTheReadyReportOnly()
        {
            var announced = new List<ReportRequestMessage>();
            var ready = new ManualResetEventSlim();
            // The handler can run on the watcher's thread, so the list is locked both here and in
            // the assertion.
            Action<ReportRequestMessage> handler = report =>
            {
                lock (announced) announced.Add(report);
                // On the watcher's thread, before its next wait: no later poll meets the closed server.
                typeof(ReportRequestsWatcher).GetField("_sleepTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, TimeSpan.FromHours(1));
                if (report.IsREADY) ready.Set();
            };
            // As at log-in: the request is counted before the main window subscribes.
            ReportRequestsWatcher.NewRequest();
            ReportRequestsWatcher.ReportIsReady += handler;
            try
            {

                // The wait is bounded, so a watcher that never reports fails the test instead of
                // hanging it.
                Assert.True(ready.Wait(TimeSpan.FromSeconds(30)));
                lock (announced)
                {
                    // Only the READY request is announced. The IN_PROGRESS one causes no event.
                    var report = Assert.Single(announced);
                    Assert.Equal(2, report.Id);
                    Assert.Equal("Реестр заявок", report.Description);
                }
            }
            finally
            {
                ReportRequestsWatcher.ReportIsReady -= handler;
                // The download that follows the popup marks the request handled: the watcher stops asking.
                ReportRequestsWatcher.RequestHandled();
            }
        }
    }
}
