/*
 * Tests DirectoryChanges, which tracks a user's edits to a directory, in two forms. One is a
 * DataTable whose changed rows are sent to a live save operation; the other is a list of objects
 * marked for their own save operation. ConnectedProxy starts a ServerStub host on a free port over
 * a temp copy of data.xml and wires a ServerProxyCommon to it. Dispose closes that host after each
 * test.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Velvotra.Common;
using Velvotra.Common.WPF;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.ServerStub;
using Velvotra.Transport.Client;
using Xunit;

namespace Velvotra.Tests.Directories
{
    /// <summary>
    /// Правка справочника в окне справочника (DirectoryChanges): что изменил пользователь, уходит в операцию
    /// сохранения справочника в том виде, который она берет.
    /// </summary>
    public class DirectoryEditingTests : IDisposable
    {
        // An open ServiceHost keeps thread-pool threads waiting under Mono: the test's server is closed after it.
        private System.ServiceModel.ServiceHost _host;

        public void Dispose() => _host?.Close();

        /// <summary>
        /// ServerProxyCommon, соединенный с подменой сервера над своей копией data.xml (сервер пишет ее при сохранении)
        /// </summary>
        private ServerProxyCommon ConnectedProxy()
        {
            // Binding to port 0 lets the system pick a free port; the listener is stopped so the
            // server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            // A temp copy keeps the server's writes on save away from the data.xml next to the
            // tests.
            string data = Path.GetTempFileName();
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"), data, true);
            _host = Program.Start(port, "Transport", new TestXorProvider(), new ServerOperations(data));

            var proxy = new ServerProxyCommon();
            // The proxy's private transport is set up by reflection with the server address, the
            // same XOR provider as the server and that provider's certificate, and then connected.
            var transport = (ClientTransportService)typeof(ServerProxyTransport).GetField("_transport", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(proxy);
            var config = new ClientTransportConfig { Timeout = 20, RepeatRequestMaxCount = 0 };
            ((HttpRemoteClientConfig)config.ProtocolConfig).AddServer("127.0.0.1", port, "Transport");
            var provider = new TestXorProvider();
            Set(transport, "_config", config);
            Set(transport, "_cryptoProvider", provider);
            Set(transport, "_serverCertificate", provider.GetProviderCertificate());
            transport.Connect();
            return proxy;
        }

        private static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

        /// <summary>
        /// Каталог поддоменов, как его держит сервер (data.xml)
        /// </summary>
        private static DataTable Subdomains()
        {
            var table = new DataTable("RegionSubdomain");
            table.Columns.Add("Subdomain_Id", typeof(int));
            table.Columns.Add("TerritoryName", typeof(string));
            table.Columns.Add("Subdomain", typeof(string));
            table.Rows.Add(1, "Республика Адыгея", "adygea");
            table.Rows.Add(2, "Москва", "moscow");
            table.Rows.Add(3, "Санкт-Петербург", "spb");
            // Accepting makes all three rows Unchanged, so only the test's edits count as changes.
            table.AcceptChanges();
            return table;
        }

        [Fact]
        public void ChangedAddedAndDeletedRowsReachTheSaveOperation()
        {
            var changes = new DirectoryChanges(Subdomains());
            DataRowView[] rows = changes.Rows.Cast<DataRowView>().ToArray();

            rows[0]["Subdomain"] = "adygheya";
            // EndEdit commits the edit made through the view so that the row becomes modified.
            rows[0].EndEdit();
            changes.Delete(rows[1]);
            // On a table-backed directory, Add with null yields a new DataRowView.
            var added = (DataRowView)changes.Add(null);
            added["TerritoryName"] = "Севастополь";
            added["Subdomain"] = "sevastopol";
            added.EndEdit();

            DataTable saved = ConnectedProxy().SaveCatalogRegionSubdomains(changes.ChangedRows);

            // Row 2 is gone, row 1 carries the new subdomain, and the server gave the added row id
            // 4.
            Assert.Equal(new[] { "1 adygheya", "3 spb", "4 sevastopol" },
                saved.Rows.Cast<DataRow>().Select(row => row["Subdomain_Id"] + " " + row["Subdomain"]).ToArray());
        }

        [Fact]
        public void ListDirectoryMarksEachChangedObjectForItsSaveOperation()
        {
            TypeBudget[] types = { new TypeBudget(1, "Бюджет", 1, true), new TypeBudget(2, "ОМС", 2, true), new TypeBudget(3, "Внебюджет", 3, true) };
            var changes = new DirectoryChanges(types);

            types[0].Text = "Бюджет субъекта";
            changes.Delete(types[1]);
            // New items come from the factory passed to Add.
            changes.Add(() => new TypeBudget(string.Empty, "Новый 1", 1, null, null, null, null));
            changes.Add(() => new TypeBudget(string.Empty, "Новый 2", 1, null, null, null, null));

            // The two actions mark the objects. In the result, the added items come first in
            // creation order, then the changed one, then the deleted one.
            TypeBudget[] sent = changes.Marked<TypeBudget>(type => type.SetChanged(), type => type.Delete());

            Assert.Equal(new[] { Tuple.Create("Новый 1", UnitState.Added), Tuple.Create("Новый 2", UnitState.Added), Tuple.Create("Бюджет субъекта", UnitState.Changed), Tuple.Create("ОМС", UnitState.Deleted) },
                sent.Select(type => Tuple.Create(type.Text, type.State)).ToArray());
        }
    }
}
