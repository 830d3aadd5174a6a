// Written from its caller: "Документы" of the purchase template editor
// (new Wnd_CoopCompTemplateDocumentsList(templateId) { IsReadOnly }); the server calls are the ones TransportClient names for template documents.
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Velvotra.Common;
using Velvotra.Messages.Entities.CoopCompTemplate;

namespace Velvotra.Client.Operator.WPF.CoopCompTemplate
{
    /// <summary>
    /// Документы шаблона закупки: список, просмотр файла; если не только чтение - добавление файла и удаление.
    /// </summary>
    public class Wnd_CoopCompTemplateDocumentsList : Window
    {
        private readonly int _templateId;
        private CoopCompTemplateDocumentsData _data;
        private readonly DataGrid _grid = new DataGrid { AutoGenerateColumns = true, IsReadOnly = true };
        private readonly StackPanel _editButtons = new StackPanel { Orientation = Orientation.Horizontal };

        public Wnd_CoopCompTemplateDocumentsList(int templateId)
        {
            _templateId = templateId;
            Title = "Документы шаблона";
            Width = 700;
            Height = 450;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(_editButtons);
            _editButtons.Children.Add(NewButton("Добавить", Add));
            _editButtons.Children.Add(NewButton("Удалить", Delete));
            buttons.Children.Add(NewButton("Открыть", Open));
            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Top);
            panel.Children.Add(buttons);
            panel.Children.Add(_grid);
            Content = panel;
            LoadDocuments();
        }

        /// <summary>
        /// Только просмотр: добавлять и удалять нельзя
        /// </summary>
        public bool IsReadOnly
        {
            get { return _editButtons.Visibility != Visibility.Visible; }
            set { _editButtons.Visibility = value ? Visibility.Collapsed : Visibility.Visible; }
        }

        private static Button NewButton(string text, RoutedEventHandler click)
        {
            var button = new Button { Content = text, Margin = new Thickness(2), Padding = new Thickness(8, 2, 8, 2) };
            button.Click += click;
            return button;
        }

        private void LoadDocuments()
        {
            _data = ServerProxyCommon.Instance.GetCoopCompTemplateDocumentsData(_templateId);
            _grid.ItemsSource = _data?.Documents.Where(d => d.RowState != DataRowState.Deleted).ToList();
        }

        private void Add(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            if (dialog.ShowDialog(this) != true)
                return;
            // Файл загружается на сервер сразу к шаблону
            ServerProxyCommon.Instance.UploadCoopCompTemplateDocument(File.ReadAllBytes(dialog.FileName), Path.GetExtension(dialog.FileName), _templateId);
            LoadDocuments();
        }

        private void Delete(object sender, RoutedEventArgs e)
        {
            var document = _grid.SelectedItem as CoopCompTemplateDocument;
            if (document == null || _data == null ||
                MessageBox.Show(this, "Удалить документ?", Title, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;
            document.RowState = DataRowState.Deleted;
            ServerProxyCommon.Instance.SaveCoopCompTemplateDocuments(_data);
            LoadDocuments();
        }

        private void Open(object sender, RoutedEventArgs e)
        {
            var document = _grid.SelectedItem as CoopCompTemplateDocument;
            if (document == null)
                return;
            var body = ServerProxyCommon.Instance.FetchCoopCompTemplateDocFileBody(document.Id);
            if (body == null)
                return;
            var path = Path.Combine(Path.GetTempPath(), document.FileName ?? document.Id.ToString());
            File.WriteAllBytes(path, body);
            Process.Start(path);
        }
    }
}
