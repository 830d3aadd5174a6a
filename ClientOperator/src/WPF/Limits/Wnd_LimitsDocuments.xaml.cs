// Written from its caller: UC_Limits opens the documents of a limit's customer
// (new Wnd_LimitsDocuments(custId)); the server calls GetLimitDocuments, UploadLimitDocument... are the ones TransportClient names.
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using DevExpress.Xpf.Core;
using Microsoft.Win32;
using Velvotra.Common;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator.WPF.Limits
{
    /// <summary>
    /// Документы лимитов заказчика: список, добавление файла, просмотр, отметка актуального, удаление.
    /// </summary>
    public partial class Wnd_LimitsDocuments : DXWindow
    {
        /// <summary>
        /// The customer whose document list, uploads and new records this window works with.
        /// </summary>
        private readonly int _custId;

        /// <summary>
        /// Created once at declaration and only refilled in place, so the grid stays bound to the
        /// same collection.
        /// </summary>
        public ObservableCollection<LimitDocument> Documents { get; } = new ObservableCollection<LimitDocument>();

        public Wnd_LimitsDocuments(int custId)
        {
            _custId = custId;
            InitializeComponent();
            LoadDocuments();
        }

        /// <summary>
        /// The list is cleared first so that a reload never duplicates entries. A null reply leaves
        /// it empty.
        /// </summary>
        private void LoadDocuments()
        {
            Documents.Clear();
            foreach (var document in ServerProxyCommon.Instance.GetLimitDocuments(_custId) ?? new LimitDocument[0])
            {
                Documents.Add(document);
            }
        }

        private void BtnAdd_OnClick(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog();
            if (dialog.ShowDialog(this) != true)
            {
                return;
            }
            // Файл сначала загружается на сервер, затем сохраняется запись о документе с именем файла на сервере.
            var serverFileName = ServerProxyCommon.Instance.UploadLimitDocument(File.ReadAllBytes(dialog.FileName), Path.GetExtension(dialog.FileName), _custId);
            // The new record carries the server file name returned by the upload just before.
            var document = new LimitDocument(_custId, Path.GetFileNameWithoutExtension(dialog.FileName), Path.GetFileName(dialog.FileName)) { ServerFileName = serverFileName };
            ServerProxyCommon.Instance.SaveLimitDocument(document);
            // After a save the whole list is fetched again, so it shows whatever the server
            // stored.
            LoadDocuments();
        }

        private void BtnOpen_OnClick(object sender, RoutedEventArgs e)
        {
            var document = gcDocuments.CurrentItem as LimitDocument;
            if (document == null)
            {
                return;
            }
            var body = ServerProxyCommon.Instance.FetchLimitDocumentFileBody(document.DocumentId);
            if (body == null)
            {
                // A null file body ends the click without any message.
                return;
            }
            // Without a FileName the temp file is named by DocumentId, for example id 42 gives a
            // file "42" with no extension.
            var path = Path.Combine(Path.GetTempPath(), document.FileName ?? document.DocumentId.ToString());
            File.WriteAllBytes(path, body);
            Process.Start(path);
        }

        private void BtnActual_OnClick(object sender, RoutedEventArgs e)
        {
            var document = gcDocuments.CurrentItem as LimitDocument;
            if (document == null)
            {
                return;
            }
            ServerProxyCommon.Instance.SetActualLimitDocument(document);
            // The list is reloaded so that every document's flags match the server after one is
            // marked.
            LoadDocuments();
        }

        private void BtnDelete_OnClick(object sender, RoutedEventArgs e)
        {
            var document = gcDocuments.CurrentItem as LimitDocument;
            if (document == null || DXMessageBox.Show(this, "Удалить документ?", "Удаление", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }
            document.Delete();
            ServerProxyCommon.Instance.DeleteLimitDocument(document);
            // Only the deleted entry is removed locally, with no reload.
            Documents.Remove(document);
        }
    }
}
