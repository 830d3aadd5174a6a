using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
using Velvotra.Client.Operator;
using Velvotra.ClientOperator.Config;
using Velvotra.Common;
using Velvotra.Common.ExplanationRequests;
using Velvotra.Config;
using Velvotra.Cryptography.Providers;
using Velvotra.Messages;
using Velvotra.ServerStub;
using Velvotra.Transport.Client;
using Velvotra.Transport.Contracts;
using Velvotra.XmlConfig;
using Xunit;

namespace Velvotra.Tests.ClientCommon
{
    /// <summary>
    /// Запросы на разъяснения (ответ сервера - id торгов), меню печатных форм раздела, окно настроек.
    /// </summary>
    public class RequestsSettingsPrintFormsTests
    {
        private static readonly FieldInfo Instance = typeof(ServerProxyTransport).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);

        private static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

        [Fact]
        public void ExplanationRequestsWatcher_CallsBackWhenServerGivesTenderIds()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            var host = new ServiceHost(new ServerDispatcher(new TestXorProvider(), r => new ServerReply(new[] { 7, 12 }, DateTime.UtcNow)),
                new Uri("http://127.0.0.1:" + port + "/Ellelia"));
            host.AddServiceEndpoint(typeof(ITransportService), new BasicHttpBinding(), "Transport");
            host.Open();
            object previous = Instance.GetValue(null);
            try
            {
                var proxy = new ServerProxyCommon();
                var transport = typeof(ServerProxyTransport).GetField("_transport", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(proxy);
                var config = new ClientTransportConfig { Timeout = 20, RepeatRequestMaxCount = 0 };
                ((HttpRemoteClientConfig)config.ProtocolConfig).AddServer("127.0.0.1", port, "Transport");
                Set(transport, "_config", config);
                Set(transport, "_cryptoProvider", new TestXorProvider());
                Set(transport, "_serverCertificate", new TestXorProvider().GetProviderCertificate());
                proxy.Connect();
                Instance.SetValue(null, proxy);

                // MainForm.5 (InitializeExplanationRequestsNotifications): первый опрос - сразу, следующий - через сутки.
                var called = new ManualResetEvent(false);
                new ExplanationRequestsWatcher(() => called.Set(), 24 * 60);

                Assert.True(called.WaitOne(TimeSpan.FromSeconds(30)));
            }
            finally
            {
                Instance.SetValue(null, previous);
                host.Close();
            }
        }

        [Fact]
        public void ReportMenu_ShowsPrintFormsOfRegisterNotNamedAtLoad()
        {
            var list = typeof(ClientReport).GetField("_list", BindingFlags.NonPublic | BindingFlags.Static);
            list.SetValue(null, new ClientReport.ReportList(new[]
            {
                new Report(1, "orders1") { Title = "Заказы", MappingCatalog = "orders" },
                new Report(2, "zmo1") { Title = "Торги ЗМО", MappingCatalog = "ZMOcompetitions" },
            }));
            try
            {
                var menu = new ToolStripMenuItem();
                // MainForm.4: меню строится для этих разделов; вкладка торгов ЗМО (MainForm.8) спрашивает "ZMOcompetitions".
                var reportMenu = new ReportMenu(new[] { "orders", "competitions", "plan", "comp_doc", "coopcomptemplate", "purchase", "dogovors", "checklist", "standardtemplate", "preliminaryorder" });
                reportMenu.LoadReportMenu(menu);
                reportMenu.PopulateReportMenu("ZMOcompetitions", name => null, 1);

                Assert.Equal(new[] { "Торги ЗМО" }, menu.DropDownItems.Cast<ToolStripItem>().Where(i => i.Available).Select(i => i.Text));
            }
            finally
            {
                list.SetValue(null, null);
            }
        }

        /// <summary>
        /// Окно настроек раздела config со страницей page: правка editor, затем OK.
        /// </summary>
        private static void EditSettings(XConfig config, UC_ConfigPage page, Action<List<Control>> edit)
        {
            // под Mono Type.GUID у всех классов пуст: окно берет последнюю зарегистрированную страницу
            Wnd_Settings.AddClientConfigGui(config.GetType().GUID, page);
            using (var window = new Wnd_Settings(config))
            {
                window.Show();
                var editors = new List<Control>();
                var parents = new Queue<Control>(new[] { window });
                while (parents.Count > 0)
                    foreach (Control control in parents.Dequeue().Controls)
                    {
                        editors.Add(control);
                        parents.Enqueue(control);
                    }
                edit(editors);
                ((Button)window.AcceptButton).PerformClick();
            }
        }

        [Fact]
        public void SettingsWindow_SavesStartPageTabNameAndPopupSwitch()
        {
            string file = Path.Combine(Path.GetTempPath(), "popup-settings-" + Guid.NewGuid().ToString("N") + ".xml");
            var config = new OperatorConfig();
            var popup = new PopupConfig();
            try
            {
                EditSettings(config, new UC_ClientOperatorSettings(new Dictionary<string, string> { { "lastOpened", "Последняя открытая" }, { "tabCompetitions", "Торги" } }),
                    editors => editors.OfType<ComboBox>().Single().SelectedIndex = 1);
                EditSettings(popup, new UC_PopupSettings(), editors =>
                {
                    var switches = editors.OfType<CheckedListBox>().Single();
                    switches.SetItemChecked(switches.Items.Cast<PopupMessage>().ToList().FindIndex(m => m.Name == "NEW_EXPLANATION_REQUEST"), false);
                });
                popup.Write(file);
                var saved = new PopupConfig();
                saved.Load(file);

                Assert.Equal("tabCompetitions", config.StartupPage);
                Assert.False(saved.GetShowProperty("NEW_EXPLANATION_REQUEST"));
                Assert.True(saved.GetShowProperty("NEW_DOCUMENT"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SettingsWindow_EmptyStartPageKeepsLastOpenedTab()
        {
            var config = new OperatorConfig();
            EditSettings(config, new UC_ClientOperatorSettings(new Dictionary<string, string> { { "lastOpened", "Последняя открытая" }, { "tabCompetitions", "Торги" } }), editors => { });

            Assert.Equal("lastOpened", config.StartupPage);
        }
    }
}
