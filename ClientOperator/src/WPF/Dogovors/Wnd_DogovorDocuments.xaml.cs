// Written from its callers: the documents of a contract (договор),
// opened from the contract register with the contract id and its supplier.
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Dogovors
{
    /// <summary>
    /// Документы договора: просмотр, добавление и удаление (сразу на сервере).
    /// Добавленный документ относится к поставщику договора, если он задан.
    /// </summary>
    public partial class Wnd_DogovorDocuments : DXWindow
    {
        /// <summary>
        /// The id each uploaded file and each new document record is saved under.
        /// </summary>
        private readonly int _dogovorId;
        /// <summary>
        /// Copied into CandidateId of each document added here. It stays null when the contract has
        /// no supplier.
        /// </summary>
        private readonly int? _candidateId;

        public Wnd_DogovorDocuments(int dogovorId, int? candidateId)
        {
            _dogovorId = dogovorId;
            _candidateId = candidateId;
            // Filled before InitializeComponent because the property raises no change notice, so
            // the XAML bindings must find the list already set. A null reply gives an empty list.
            Documents = new ObservableCollection<DogovorDocument>(
                ServerProxyCommon.Instance.GetDogovorDocuments(dogovorId) ?? new DogovorDocument[0]);
            InitializeComponent();
        }

        public ObservableCollection<DogovorDocument> Documents { get; private set; }

        private void btnAdd_OnClick(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog();
            // ShowDialog returns bool?, and both cancel (false) and null stop here.
            if (dlg.ShowDialog(this) != true)
                return;
            // Файл загружается на сервер, затем сохраняется запись документа; в список идёт возвращённый сервером документ.
            var document = new DogovorDocument(_dogovorId, Path.GetFileNameWithoutExtension(dlg.FileName), Path.GetFileName(dlg.FileName))
            {
                CandidateId = _candidateId,
                ServerFileName = ServerProxyCommon.Instance.UploadDogovorDocument(File.ReadAllBytes(dlg.FileName),
                                                                                Path.GetExtension(dlg.FileName), _dogovorId)
            };
            var saved = ServerProxyCommon.Instance.SaveDogovorDocument(document);
            // Only the record returned by the server is listed. A null reply leaves the list
            // unchanged.
            if (saved != null)
                Documents.Add(saved);
        }

        private void btnOpen_OnClick(object sender, RoutedEventArgs e)
        {
            var document = gcDocuments.SelectedItem as DogovorDocument;
            if (document == null)
                return;
            var body = ServerProxyCommon.Instance.FetchDogovorDocFileBody(document.DocumentId);
            if (body == null)
            {
                DXMessageBox.Show(this, "Не удалось получить файл.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // The temp copy is named after the document's FileName, so opening another document
            // with the same name writes over the earlier copy.
            var path = Path.Combine(Path.GetTempPath(), document.FileName);
            File.WriteAllBytes(path, body);
            Process.Start(path);
        }

        private void btnDelete_OnClick(object sender, RoutedEventArgs e)
        {
            var document = gcDocuments.SelectedItem as DogovorDocument;
            // The confirmation only appears when a document is selected. Any answer other than Yes
            // leaves everything as it is.
            if (document == null
                || DXMessageBox.Show(this, "Удалить документ " + document.DocName + "?", "Удаление", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;
            // The local object is changed first, then sent for deletion, and only then removed
            // from the list.
            document.Delete();
            ServerProxyCommon.Instance.DeleteDogovorDocument(document);
            Documents.Remove(document);
        }
    }
}
