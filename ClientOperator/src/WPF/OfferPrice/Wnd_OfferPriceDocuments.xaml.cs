/*
 * Lists one price offer's documents from the server and lets the user open, add or delete them,
 * with every change sent to the server at once. The constructor fills Documents before
 * InitializeComponent, so the collection exists when the markup is built. Adding uploads the file
 * bytes first, then saves a record carrying the returned server file name. Opening writes the
 * fetched body to the temp folder and starts it through the shell. Deleting marks the entity,
 * sends it to the server and removes it from the bound list.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using Velvotra.Messages.Entities;

namespace Velvotra.Client.Operator.WPF.OfferPrice
{
    /// <summary>
    /// Документы ценового предложения: просмотр, добавление и удаление (сразу на сервере).
    /// </summary>
    public partial class Wnd_OfferPriceDocuments
    {
        private readonly int _offerPriceId;

        public Wnd_OfferPriceDocuments(int offerPriceId)
        {
            _offerPriceId = offerPriceId;
            // A null reply from the server becomes an empty array, because the
            // ObservableCollection constructor throws on a null sequence.
            Documents = new ObservableCollection<OfferPriceDocument>(
                ServerProxyCommon.Instance.GetOfferPriceDocuments(offerPriceId) ?? new OfferPriceDocument[0]);
            InitializeComponent();
        }

        public ObservableCollection<OfferPriceDocument> Documents { get; private set; }

        private void btnAdd_OnClick(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog();
            if (dlg.ShowDialog(this) != true)
                return;
            // Файл загружается на сервер, затем сохраняется запись документа; в список идёт возвращённый сервером документ.
            var fileName = Path.GetFileName(dlg.FileName);
            // The document name drops the extension, while the file name keeps it. For example,
            // C:\docs\Spec.pdf gives the name Spec, the file name Spec.pdf and the extension .pdf
            // passed to the upload.
            var document = new OfferPriceDocument(_offerPriceId, Path.GetFileNameWithoutExtension(dlg.FileName), fileName)
            {
                ServerFileName = ServerProxyCommon.Instance.UploadOfferPriceDocument(File.ReadAllBytes(dlg.FileName),
                                                                                  Path.GetExtension(dlg.FileName), _offerPriceId)
            };
            // The list gains the record the server returns, not the local object. A null result
            // adds nothing.
            var saved = ServerProxyCommon.Instance.SaveOfferPriceDocument(document);
            if (saved != null)
                Documents.Add(saved);
        }

        private void btnOpen_OnClick(object sender, RoutedEventArgs e)
        {
            var document = gcDocuments.SelectedItem as OfferPriceDocument;
            if (document == null)
                return;
            var body = ServerProxyCommon.Instance.FetchOfferPriceDocFileBody(document.DocumentId);
            if (body == null)
            {
                DXMessageBox.Show(this, "Не удалось получить файл.", "Ошибка", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // The temp path depends only on FileName, so two documents with the same file name
            // share one temp copy, and opening the second overwrites the first.
            var path = Path.Combine(Path.GetTempPath(), document.FileName);
            File.WriteAllBytes(path, body);
            Process.Start(path);
        }

        private void btnDelete_OnClick(object sender, RoutedEventArgs e)
        {
            var document = gcDocuments.SelectedItem as OfferPriceDocument;
            if (document == null
                || DXMessageBox.Show(this, "Удалить документ " + document.DocName + "?", "Удаление", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;
            // The entity is changed first and only then sent to DeleteOfferPriceDocuments. After
            // that it leaves the grid's list.
            document.Delete();
            ServerProxyCommon.Instance.DeleteOfferPriceDocuments(document);
            Documents.Remove(document);
        }
    }
}
