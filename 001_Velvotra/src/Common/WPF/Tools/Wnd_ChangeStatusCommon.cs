using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;

namespace Velvotra.Common.WPF.Tools
{
    /// <summary>
    /// Выбор нового статуса из доступных: ключ - код статуса, значение - наименование.
    /// ShowDialog() == true - статус выбран (SelectedStatusId).
    /// </summary>
    public class Wnd_ChangeStatusCommon : DXWindow
    {
        private readonly ListBox _statuses = new ListBox { DisplayMemberPath = "Value", Margin = new Thickness(6) };

        public Wnd_ChangeStatusCommon(IDictionary<string, string> statuses)
        {
            Title = "Смена статуса";
            Width = 350;
            Height = 300;
            _statuses.ItemsSource = statuses;
            _statuses.MouseDoubleClick += (s, e) => Accept();

            var okButton = new Button { Content = "Сменить", IsDefault = true, MinWidth = 80, Margin = new Thickness(3) };
            okButton.Click += (s, e) => Accept();
            var cancelButton = new Button { Content = "Отмена", IsCancel = true, MinWidth = 80, Margin = new Thickness(3) };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);

            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(_statuses);
            Content = panel;
        }

        /// <summary>
        /// Код выбранного статуса; null, если статус не выбран
        /// </summary>
        public string SelectedStatusId { get; private set; }

        private void Accept()
        {
            if (!(_statuses.SelectedItem is KeyValuePair<string, string>))
            {
                DXMessageBox.Show("Выберите статус.", "Смена статуса");
                return;
            }
            SelectedStatusId = ((KeyValuePair<string, string>)_statuses.SelectedItem).Key;
            DialogResult = true;
        }
    }
}
