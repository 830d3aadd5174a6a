/*
 * Covers three client features: the explanation request watcher, the print form menu and the
 * settings window. The watcher is run against an in-process answering server. The print form menu
 * is built from a report list placed in ClientReport's static field by reflection. The settings
 * window is opened with a registered config page, a callback edits its controls, and OK is
 * pressed. The settings tests check what ends up in OperatorConfig, and what PopupConfig keeps
 * after being written to a file and loaded back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Velvotra.Client.Operator;
using Velvotra.ClientOperator.Config;
using Velvotra.Common;
using Velvotra.Common.ExplanationRequests;
using Velvotra.Config;
using Velvotra.Tests.Server;
using Velvotra.XmlConfig;
using Xunit;

namespace Velvotra.Tests.ClientCommon
{
    /// <summary>
    /// Запросы на разъяснения (ответ сервера - id торгов), меню печатных форм раздела, окно настроек.
    /// </summary>
    public class RequestsSettingsPrintFormsTests
    {
        [Fact]
        public void ExplanationRequestsWatcher_CallsBackWhenServerGivesTenderIds()
        {
            // Every request gets the array of tender ids 7 and 12, so the watcher sees a non-empty
            // answer.
            using (new AnsweringServer(r => new[] { 7, 12 }))
            {
                // MainForm.Notifications (InitializeExplanationRequestsNotifications): первый опрос - сразу, следующий - через сутки.
                var called = new ManualResetEvent(false);
                // The second argument is the polling interval in minutes: 24 * 60 = one day.
                new ExplanationRequestsWatcher(() => called.Set(), 24 * 60);

                Assert.True(called.WaitOne(TimeSpan.FromSeconds(30)));
            }
        }

        [Fact]
        public void ReportMenu_ShowsPrintFormsOfRegisterNotNamedAtLoad()
        {
            // The static report list is swapped by reflection and set back to null in finally, so
            // no other test sees these reports.
            var list = typeof(ClientReport).GetField("_list", BindingFlags.NonPublic | BindingFlags.Static);
            list.SetValue(null, new ClientReport.ReportList(new[]
            {
                new Report(1, "orders1") { Title = "Заказы", MappingCatalog = "orders" },
                new Report(2, "zmo1") { Title = "Торги ЗМО", MappingCatalog = "ZMOcompetitions" },
            }));
            try
            {
                var menu = new ToolStripMenuItem();
                // MainForm.RationingTabsAndMenu: меню строится для этих разделов; вкладка торгов ЗМО (MainForm.MenuHandlers) спрашивает "ZMOcompetitions".
                var reportMenu = new ReportMenu(new[] { "orders", "competitions", "plan", "comp_doc", "coopcomptemplate", "purchase", "dogovors", "checklist", "standardtemplate", "preliminaryorder" });
                reportMenu.LoadReportMenu(menu);
                reportMenu.PopulateReportMenu("ZMOcompetitions", name => null, 1);

                // Only items left Available count, so the orders report, which belongs to another
                // register, must be hidden.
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
                // A breadth-first walk collects every nested control, so the edit callback can
                // find editors at any depth.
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
                // Index 1 is the second entry of the dictionary, which the assertion expects to be
                // "tabCompetitions".
                EditSettings(config, new UC_ClientOperatorSettings(new Dictionary<string, string> { { "lastOpened", "Последняя открытая" }, { "tabCompetitions", "Торги" } }),
                    editors => editors.OfType<ComboBox>().Single().SelectedIndex = 1);
                EditSettings(popup, new UC_PopupSettings(), editors =>
                {
                    var switches = editors.OfType<CheckedListBox>().Single();
                    // Only NEW_EXPLANATION_REQUEST is unchecked, found by name rather than by
                    // position in the list.
                    switches.SetItemChecked(switches.Items.Cast<PopupMessage>().ToList().FindIndex(m => m.Name == "NEW_EXPLANATION_REQUEST"), false);
                });
                // Writing the file and loading it into a new PopupConfig checks that the switch
                // persists, not just the in-memory object.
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
            // No editor is changed, so the start page falls back to "lastOpened".
            EditSettings(config, new UC_ClientOperatorSettings(new Dictionary<string, string> { { "lastOpened", "Последняя открытая" }, { "tabCompetitions", "Торги" } }), editors => { });

            Assert.Equal("lastOpened", config.StartupPage);
        }
    }
}
