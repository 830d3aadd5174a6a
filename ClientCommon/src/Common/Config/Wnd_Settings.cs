/*
 * Builds a settings dialog from a tree of XConfig sections. AddPages walks the root config and,
 * recursively, every public XConfig-typed property; for each section whose type GUID has a page
 * registered through AddClientConfigGui, it fills that page and adds a tab. UC_ConfigPage uses
 * reflection to turn public writable bool, string and int properties into checkboxes and text
 * boxes, and UC_PopupSettings adds a checked list for the popup dictionary. Edits stay in the
 * controls until OK, which applies every shown page to its section and then raises SaveConfig;
 * Cancel leaves the sections untouched. Pages must be registered before the window is constructed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Velvotra.XmlConfig;

namespace Velvotra.Config
{
    /// <summary>
    /// Окно настроек: по вкладке на каждый раздел конфигурации (и вложенные разделы), для которого
    /// зарегистрирована страница. Изменения применяются по OK, затем вызывается SaveConfig.
    /// Окно и страницы - WinForms, чтобы настройки и запуск не зависели от WPF.
    /// </summary>
    public class Wnd_Settings : Form
    {
        /// <summary>
        /// Static, so one page instance per config type serves every window; registering the same
        /// type again replaces the page.
        /// </summary>
        private static readonly Dictionary<Guid, UC_ConfigPage> _pages = new Dictionary<Guid, UC_ConfigPage>();
        private readonly List<UC_ConfigPage> _shown = new List<UC_ConfigPage>();
        /// <summary>
        /// Each section is walked once per window, however many properties lead to it.
        /// </summary>
        private readonly HashSet<XConfig> _visited = new HashSet<XConfig>();
        private readonly TabControl _tabs = new TabControl { Dock = DockStyle.Fill };

        public event EventHandler SaveConfig;

        public static void AddClientConfigGui(Guid configType, UC_ConfigPage page)
        {
            _pages[configType] = page;
        }

        public Wnd_Settings(XConfig config)
        {
            Text = "Настройки";
            ClientSize = new Size(500, 450);
            StartPosition = FormStartPosition.CenterScreen;

            AddPages(config);

            var ok = new Button { Text = "OK", Dock = DockStyle.Right };
            var cancel = new Button { Text = "Отмена", Dock = DockStyle.Right, DialogResult = DialogResult.Cancel };
            ok.Click += ok_Click;
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;

            // The tab control is added before the bottom panel, so docking lays out the panel
            // first and Fill takes the remaining area.
            Controls.Add(_tabs);
            Controls.Add(buttons);
        }

        private void AddPages(XConfig config)
        {
            // разделы могут ссылаться друг на друга (например, активный раздел криптосистемы)
            if (!_visited.Add(config))
                return;

            UC_ConfigPage page;
            // A page is shown once per window: if two sections have the same type, only the first
            // one met gets a tab and is applied on OK.
            if (_pages.TryGetValue(config.GetType().GUID, out page) && !_shown.Contains(page))
            {
                page.Fill(config);
                _shown.Add(page);
                var tab = new TabPage(config.Name);
                page.Dock = DockStyle.Fill;
                tab.Controls.Add(page);
                _tabs.TabPages.Add(tab);
            }

            // вложенные разделы - открытые свойства типа XConfig
            foreach (var property in config.GetType().GetProperties())
            {
                // Indexers are skipped because GetValue with a null index fails for them;
                // sub-sections that are null are skipped as well.
                if (typeof(XConfig).IsAssignableFrom(property.PropertyType) && property.GetIndexParameters().Length == 0)
                {
                    var sub = property.GetValue(config, null) as XConfig;
                    if (sub != null)
                        AddPages(sub);
                }
            }
        }

        private void ok_Click(object sender, EventArgs e)
        {
            foreach (var page in _shown)
                page.Apply();

            // Pages are applied before SaveConfig, so handlers save values already written into
            // the sections.
            SaveConfig?.Invoke(this, EventArgs.Empty);
            DialogResult = DialogResult.OK;
        }
    }

    /// <summary>
    /// Страница раздела настроек: флажки и поля для открытых свойств раздела (bool, string, int);
    /// страницы-наследники дают свои редакторы другим свойствам.
    /// </summary>
    public class UC_ConfigPage : UserControl
    {
        private readonly Dictionary<PropertyInfo, Control> _editors = new Dictionary<PropertyInfo, Control>();
        private XConfig _config;

        internal void Fill(XConfig config)
        {
            _config = config;
            // Clearing both collections lets the shared page be filled again by a later window
            // without keeping editors bound to an earlier section.
            _editors.Clear();
            Controls.Clear();
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            foreach (var property in config.GetType().GetProperties())
            {
                // Name is left out; it is already the tab caption.
                if (property.GetIndexParameters().Length > 0 || property.Name == "Name")
                    continue;

                Control editor = CreateEditor(property, property.GetValue(config, null));
                if (editor == null)
                    continue;
                // A checkbox carries the property name as its own text; other editors get a label
                // above.
                if (!(editor is CheckBox))
                    panel.Controls.Add(new Label { Text = property.Name, AutoSize = true });
                _editors.Add(property, editor);
                panel.Controls.Add(editor);
            }
            Controls.Add(panel);
        }

        /// <summary>
        /// Редактор свойства раздела со значением value; null - свойство на странице не выводится.
        /// </summary>
        protected virtual Control CreateEditor(PropertyInfo property, object value)
        {
            // Read-only properties get no editor, so Apply never meets one.
            if (!property.CanWrite)
                return null;
            if (property.PropertyType == typeof(bool))
                return new CheckBox { Text = property.Name, AutoSize = true, Checked = (bool)value };
            if (property.PropertyType == typeof(string) || property.PropertyType == typeof(int))
                return new TextBox { Width = 300, Text = Convert.ToString(value) };
            return null;
        }

        internal void Apply()
        {
            foreach (var pair in _editors)
                ApplyEditor(_config, pair.Key, pair.Value);
        }

        /// <summary>
        /// Переносит значение редактора в свойство раздела.
        /// </summary>
        protected virtual void ApplyEditor(XConfig config, PropertyInfo property, Control editor)
        {
            var checkBox = editor as CheckBox;
            object value = checkBox != null ? (object)checkBox.Checked : editor.Text;
            if (property.PropertyType == typeof(int))
            {
                int number;
                // Text that is not an int, such as "12a" or an empty box, leaves the int property
                // as it was; "42" sets 42.
                if (!int.TryParse(editor.Text, out number))
                    return;
                value = number;
            }
            // Strings are written as typed, so an emptied box stores an empty string.
            property.SetValue(config, value, null);
        }
    }

    public class UC_ClientTransportSetting : UC_ConfigPage { }

    public class UC_ClientCommonSetting : UC_ConfigPage { }

    public class UC_CryptoSetting : UC_ConfigPage { }

    public class UC_ProxySetting : UC_ConfigPage { }

    /// <summary>
    /// Страница всплывающих сообщений: флажок показа для каждого типа сообщения (PopupConfig.PopupShow).
    /// </summary>
    public class UC_PopupSettings : UC_ConfigPage
    {
        protected override Control CreateEditor(PropertyInfo property, object value)
        {
            // Only a Dictionary<PopupMessage, bool> value gets the checked list; every other
            // property falls back to the base editors.
            var popupShow = value as Dictionary<PopupMessage, bool>;
            if (popupShow == null)
                return base.CreateEditor(property, value);

            var list = new CheckedListBox { Width = 300, Height = 300, CheckOnClick = true, DisplayMember = "Description" };
            foreach (var pair in popupShow)
                list.Items.Add(pair.Key, pair.Value);
            return list;
        }

        protected override void ApplyEditor(XConfig config, PropertyInfo property, Control editor)
        {
            var list = editor as CheckedListBox;
            if (list == null)
            {
                base.ApplyEditor(config, property, editor);
                return;
            }

            // The section's own dictionary is updated in place, key by key, with each item's
            // checked state; the items are the keys added in CreateEditor.
            var popupShow = (Dictionary<PopupMessage, bool>)property.GetValue(config, null);
            for (int i = 0; i < list.Items.Count; i++)
                popupShow[(PopupMessage)list.Items[i]] = list.GetItemChecked(i);
        }
    }
}
