using System.Windows;
using System.Windows.Controls;
using Velvotra.Common.ExplanationRequests;

namespace Velvotra.Client.Operator.WPF.Competitions
{
    /// <summary>
    /// Запросы на разъяснения по одной закупке (открывается из реестра закупок, одно окно на закупку).
    /// </summary>
    public class Wnd_ExplanationRequestsWindow : Window
    {
        private readonly ExplanationRequestsManager _manager;
        private UserControl _ownerUC;

        public Wnd_ExplanationRequestsWindow(int competitionId, string reestrNumberOS)
        {
            _manager = new ExplanationRequestsManager(competitionId);
            Width = 900;
            Height = 500;

            var grid = new DataGrid { AutoGenerateColumns = false, ItemsSource = _manager.Requests };
            grid.Columns.Add(new DataGridTextColumn { Header = "Дата запроса", Binding = new System.Windows.Data.Binding("RequestDate"), IsReadOnly = true });
            grid.Columns.Add(new DataGridTextColumn { Header = "Запрос", Binding = new System.Windows.Data.Binding("RequestText"), IsReadOnly = true });
            grid.Columns.Add(new DataGridTextColumn { Header = "Дата ответа", Binding = new System.Windows.Data.Binding("AnswerDate"), IsReadOnly = true });
            grid.Columns.Add(new DataGridTextColumn { Header = "Ответ", Binding = new System.Windows.Data.Binding("AnswerText"), IsReadOnly = true });
            grid.Columns.Add(new DataGridCheckBoxColumn { Header = "Есть ответ", Binding = new System.Windows.Data.Binding("IsAnswered"), IsReadOnly = true });
            grid.Columns.Add(new DataGridCheckBoxColumn { Header = "Не учитывать", Binding = new System.Windows.Data.Binding("IsIgnored") });

            var btnSave = new Button { Content = "Сохранить", Margin = new Thickness(4), HorizontalAlignment = HorizontalAlignment.Right };
            btnSave.Click += (s, e) => _manager.Save();

            var panel = new DockPanel();
            var header = new TextBlock { Text = "Реестровый номер: " + reestrNumberOS, Margin = new Thickness(4) };
            DockPanel.SetDock(header, Dock.Top);
            DockPanel.SetDock(btnSave, Dock.Bottom);
            panel.Children.Add(header);
            panel.Children.Add(btnSave);
            panel.Children.Add(grid);
            Content = panel;
        }

        /// <summary>
        /// Реестр, из которого открыто окно: окно держится поверх его окна.
        /// </summary>
        public UserControl OwnerUC
        {
            get { return _ownerUC; }
            set
            {
                _ownerUC = value;
                Owner = value == null ? null : GetWindow(value);
            }
        }
    }
}
