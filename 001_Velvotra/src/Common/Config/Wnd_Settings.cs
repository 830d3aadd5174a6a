using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Velvotra.XmlConfig;

namespace Velvotra.Config
{
    /// <summary>
    /// Окно настроек: по вкладке на каждый раздел конфигурации (и вложенные разделы), для которого
    /// зарегистрирована страница. Изменения применяются по OK, затем вызывается SaveConfig.
    /// </summary>
    public class Wnd_Settings : Window
    {
        private static readonly Dictionary<Guid, UC_ConfigPage> _pages = new Dictionary<Guid, UC_ConfigPage>();
        private readonly List<UC_ConfigPage> _shown = new List<UC_ConfigPage>();

        public event EventHandler SaveConfig;

        public static void AddClientConfigGui(Guid configType, UC_ConfigPage page)
        {
            _pages[configType] = page;
        }

        public Wnd_Settings(XConfig config)
        {
            Title = "Настройки";
            Width = 500;
            Height = 450;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var tabs = new TabControl();
            AddPages(tabs, config);

            var ok = new Button { Content = "OK", Width = 80, Margin = new Thickness(5), IsDefault = true };
            var cancel = new Button { Content = "Отмена", Width = 80, Margin = new Thickness(5), IsCancel = true };
            ok.Click += ok_Click;

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            DockPanel.SetDock(buttons, Dock.Bottom);

            var root = new DockPanel();
            root.Children.Add(buttons);
            root.Children.Add(tabs);
            Content = root;
        }

        private void AddPages(TabControl tabs, XConfig config)
        {
            UC_ConfigPage page;
            if (_pages.TryGetValue(config.GetType().GUID, out page) && !_shown.Contains(page))
            {
                page.Fill(config);
                _shown.Add(page);
                tabs.Items.Add(new TabItem { Header = config.Name, Content = page });
            }

            // вложенные разделы - открытые свойства типа XConfig
            foreach (var property in config.GetType().GetProperties())
            {
                if (typeof(XConfig).IsAssignableFrom(property.PropertyType) && property.GetIndexParameters().Length == 0)
                {
                    var sub = property.GetValue(config, null) as XConfig;
                    if (sub != null)
                        AddPages(tabs, sub);
                }
            }
        }

        private void ok_Click(object sender, RoutedEventArgs e)
        {
            foreach (var page in _shown)
                page.Apply();

            SaveConfig?.Invoke(this, EventArgs.Empty);
            DialogResult = true;
        }
    }

    /// <summary>
    /// Страница раздела настроек: флажки и поля для открытых свойств раздела (bool, string, int).
    /// </summary>
    public class UC_ConfigPage : UserControl
    {
        private readonly List<BindingExpressionBase> _bindings = new List<BindingExpressionBase>();

        internal void Fill(XConfig config)
        {
            _bindings.Clear();
            var panel = new StackPanel { Margin = new Thickness(10) };
            foreach (var property in config.GetType().GetProperties())
            {
                if (!property.CanWrite || property.GetIndexParameters().Length > 0 || property.Name == "Name")
                    continue;

                var binding = new Binding(property.Name) { Source = config, UpdateSourceTrigger = UpdateSourceTrigger.Explicit };
                if (property.PropertyType == typeof(bool))
                {
                    var box = new CheckBox { Content = property.Name, Margin = new Thickness(0, 3, 0, 3) };
                    _bindings.Add(box.SetBinding(ToggleButton.IsCheckedProperty, binding));
                    panel.Children.Add(box);
                }
                else if (property.PropertyType == typeof(string) || property.PropertyType == typeof(int))
                {
                    var box = new TextBox();
                    _bindings.Add(box.SetBinding(TextBox.TextProperty, binding));
                    panel.Children.Add(new TextBlock { Text = property.Name, Margin = new Thickness(0, 3, 0, 0) });
                    panel.Children.Add(box);
                }
            }
            Content = new ScrollViewer { Content = panel };
        }

        internal void Apply()
        {
            foreach (var binding in _bindings)
                binding.UpdateSource();
        }
    }

    public class UC_ClientTransportSetting : UC_ConfigPage { }

    public class UC_ClientCommonSetting : UC_ConfigPage { }

    public class UC_CryptoSetting : UC_ConfigPage { }

    public class UC_ProxySetting : UC_ConfigPage { }

    public class UC_PopupSettings : UC_ConfigPage { }
}
