/*
 * Lets the order wizard attach and open order documents. SelectOrderDocument builds a table of
 * document types, either the one requested type or the full list minus the excluded types. It then
 * shows the selection window, wraps the choice in an OrderDocument tied to OrderId, and copies the
 * chosen file into a per-user application-data folder. ViewDocument opens a new document from a
 * copy of its local file and a saved one after downloading it part by part from the server, then
 * deletes the opened file when the viewer process exits. RefreshOrderId changes the id used by
 * later selections.
 */
using Velvotra.Common.WPF.Commission;
using Velvotra.Common.WPF.OrderDoc;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.DXMessages;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Orders;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Service
{
    public class OrderDocumentService : IOrderDocumentService
    {
        #region Поля

        /// <summary>
        /// Filled on the first read of ExclusionDocTypes and reused afterwards.
        /// </summary>
        private string[] _exclusionDocTypes;

        #endregion

        #region Свойства

        /// <summary>Идентификатор заказа</summary>
        public int OrderId { get; private set; }

        /// <summary>Полный список типов документов</summary>
        public List<MyItems> DocTypes { get; }

        /// <summary>Предоставляет отфильтрованный список типов документов</summary>
        public List<MyItems> FilteredDocTypes => DocTypes?.Where(x => !ExclusionDocTypes.Contains(x.Name)).ToList() ?? Enumerable.Empty<MyItems>().ToList();

        /// <summary>
        /// Типы документов, которые надо исключить
        /// </summary>
        private string[] ExclusionDocTypes
        {
            get
            {
                return _exclusionDocTypes ?? (_exclusionDocTypes = new string[] {
                    Constants.OrderDocTypes.TechnicalTask,
                    Constants.OrderDocTypes.ContractDraft,
                    Constants.OrderDocTypes.PriceJustification
                });
            }
        }

        #endregion

        #region Конструктор

        public OrderDocumentService(int orderId, List<MyItems> docTypes)
        {
            OrderId = orderId;
            DocTypes = docTypes;
        }
        #endregion

        #region Методы

        /// <summary>
        /// Возвращает тип выбранного документа, ссылку на файл во временном каталоге. Если
        /// пользователь отменил действия, то возвращается NULL.
        /// </summary>
        /// <returns>Тип документа. Если NULL, но документ не выбран.</returns>
        public OrderDocument SelectOrderDocument(int? orderDocTypeId = null, string reportName = "", bool useReport = true, bool useFileSelection = true)
        {
            var selectedDoc = OpenSelectDocumentForm(reportName, useReport, useFileSelection, GetOrderTypes(orderDocTypeId));
            // A cancelled dialog and a document without a file path both give null, so callers
            // only get a document that has a file to copy.
            if (string.IsNullOrEmpty(selectedDoc?.SourceAddress))
            {
                return null;
            }

            // The document now points at the copy; if copying failed, CreateTmpFile returns the
            // original path, and the document keeps it.
            selectedDoc.SourceAddress = CreateTmpFile(selectedDoc.SourceAddress);
            return selectedDoc;
        }

        private DataTable GetOrderTypes(int? orderDocTypeId)
        {
            // A given id bypasses the exclusion list, so an excluded type can still be offered by
            // id; an unknown id gives an empty table.
            var docTypes = orderDocTypeId != null ? GetOrderDocTypesById(orderDocTypeId.Value) : FilteredDocTypes;
            return GetDataTableOrderDocTypes(docTypes);
        }

        private OrderDocument FillDocument(Wnd_OrderDocSelectFile selectForm)
        {
            var document = new OrderDocument(selectForm.DocumentName, selectForm.DocumentFilePath, selectForm.DocumentType) {
                SourceAddress = selectForm.DocumentFilePath,
                IsFileLoaded = false,
                FromMaster = true
            };

            // The document takes the OrderId current at selection time, so selections made after
            // RefreshOrderId use the new id.
            document.SetOrderId(OrderId);
            document.SetOrderType(selectForm.DocumentTypeId);

            return document;
        }

        private OrderDocument OpenSelectDocumentForm(string reportName, bool useReport, bool useFileSelection, DataTable types)
        {
            var selectForm = new Wnd_OrderDocSelectFile(types) {
                OrderId = OrderId,
                ReportName = reportName,
                UseFileSelection = useFileSelection,
                UseReport = useReport
            };

            // ShowDialog returns bool?; only true counts as a choice, while false and null mean
            // cancel.
            return selectForm.ShowDialog() == true ? FillDocument(selectForm) : null;
        }

        private static string CreateTmpFile(string sourceAddress, bool isCopy = false)
        {
            try
            {
                string newFileAddress = GetTempFilePath(sourceAddress, isCopy);
                // Overwrite is on, so an earlier copy with the same file name is replaced; two
                // sources with equal file names share one temporary path.
                File.Copy(sourceAddress, newFileAddress, true);
                return newFileAddress;
            }
            catch (Exception)
            {
                ErrorMessages.ShowDialog(@"Произошла ошибка при открытии документа. Убедитесь, что документ не открыт другими приложениями.", @"Прикрепление документа", null);
                // On any failure the user is told, and the source path itself is returned;
                // ViewDocument checks for this equality to detect a failed copy.
                return sourceAddress;
            }
        }

        private static string GetTempFilePath(string sourceAddress, bool isCopy = false)
        {
            // Files go under the current user's application data in an ellelia/docs folder, and
            // copies made for viewing go into a further copy subfolder, so they don't overwrite
            // attached copies with the same name.
            var currentUserFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var fileName = Path.GetFileName(sourceAddress);
            var tmpFolderPath = Path.Combine(currentUserFolder, "ellelia", "docs");

            if (isCopy)
            {
                tmpFolderPath = Path.Combine(tmpFolderPath, "copy");
            }

            string newFileAddress = Path.Combine(tmpFolderPath, fileName);

            // CreateDirectory creates any missing parent folders and does nothing when the folder
            // already exists.
            Directory.CreateDirectory(tmpFolderPath);
            return newFileAddress;
        }
        #endregion

        #region Методы работы с типами и файлами документов

        /// <summary>
        /// Each item becomes one row: Id, Name and Value fill the id, type name and displayed name
        /// columns.
        /// </summary>
        private DataTable GetDataTableOrderDocTypes(List<MyItems> orderDocTypes)
        {
            System.Data.DataTable docTypesTable = new System.Data.DataTable();
            docTypesTable.Columns.Add("OrderDocType_Id", typeof(int));
            docTypesTable.Columns.Add("OrderDocType_Name", typeof(string));
            docTypesTable.Columns.Add("DisplayedName", typeof(string));

            foreach (var orderDocType in orderDocTypes)
            {
                var dataRow = docTypesTable.NewRow();
                dataRow["OrderDocType_Id"] = orderDocType.Id;
                dataRow["OrderDocType_Name"] = orderDocType.Name;
                dataRow["DisplayedName"] = orderDocType.Value;
                docTypesTable.Rows.Add(dataRow);
            }

            return docTypesTable;
        }

        private List<MyItems> GetOrderDocTypesById(int orderDocTypeId)
        {
            return DocTypes.Where(x => x.Id == orderDocTypeId).ToList();
        }

        /// <summary>
        /// Загрузить документ
        /// </summary>
        /// <param name="document"></param>
        public string DownloadDocument(OrderDocument document, string path)
        {
            // Parts only sets how many parts are fetched; each part's bytes come from a separate
            // call by zero-based index, so part 0 comes first.
            var fileInfo = ServerProxyCommon.Instance.GetOrderDocumentFileInfo(document.Id);
            if (fileInfo != null)
            {
                if (!Directory.Exists(Path.GetDirectoryName(path)))
                {
                    System.IO.Directory.CreateDirectory(Path.GetDirectoryName(path));
                }

                // Create a FileStream.
                var count = 0;
                // FileMode.Create truncates any existing file at path before writing.
                using (FileStream fs = new FileStream(path, FileMode.Create))
                {
                    // The number of parts comes from Parts; a null part stops the download,
                    // removes the partial file and returns an empty string.
                    foreach (var part in fileInfo.Parts)
                    {
                        var fileList = ServerProxyCommon.Instance.GetOrderDocumentFilePart(document.Id, count++);
                        if (fileList == null)
                        {
                            fs.Close();
                            File.Delete(path);
                            return string.Empty;
                        }

                        // Write contents.
                        fs.Write(fileList, 0, fileList.Length);
                    }

                    // Close the stream.
                    fs.Close();
                }

                // Returns the given path on success; when the server has no file info, nothing is
                // written and an empty string is returned.
                return path;


            }

            return string.Empty;
        }

        public void RefreshOrderId(int orderId)
        {
            OrderId = orderId;
        }

        public void ViewDocument(OrderDocument doc)
        {
            // A new document has no server copy, so its local source is copied into the copy
            // subfolder; a saved one is downloaded into the docs folder under its file name.
            string path = doc.IsNew ? CreateTmpFile(doc.SourceAddress, true) : DownloadOrderDoc(doc);

            // An empty path means the download failed. A new document whose path equals its source
            // means the copy failed, and opening it would let the exit handler delete the user's
            // own file.
            if (string.IsNullOrEmpty(path) || (doc.IsNew && path == doc.SourceAddress))
            {
                return;
            }


            // Opens the file with the application associated with it; Start can return null when
            // no new process is started, and the file is then left on disk.
            var proc = Process.Start(path);
            if (proc == null)
            {
                return;
            }

            // Exited is only raised when EnableRaisingEvents is set. The handler deletes the
            // temporary file and ignores errors, such as the file still being locked.
            proc.EnableRaisingEvents = true;
            proc.Exited += delegate {
                try
                {
                    File.Delete(path);
                }
                catch (Exception)
                {
                }
            };
        }

        private string DownloadOrderDoc(OrderDocument doc)
        {
            // Holds the full target file path in the docs folder, and the download below writes to
            // it.
            var currentUserFolder = GetTempFilePath(doc.FileName);

            var fileInfo = ServerProxyCommon.Instance.GetOrderDocumentFileInfo(doc.Id);
            if (fileInfo == null)
            {
                return String.Empty;
            }

            if (!Directory.Exists(Path.GetDirectoryName(currentUserFolder)))
            {
                System.IO.Directory.CreateDirectory(Path.GetDirectoryName(currentUserFolder));
            }

            // Create a FileStream.
            var count = 0;
            // The same part-by-part download as DownloadDocument: a null part closes and deletes
            // the partial file and returns an empty string.
            using (FileStream fs = new FileStream(currentUserFolder, FileMode.Create))
            {
                foreach (var part in fileInfo.Parts)
                {
                    var fileList = ServerProxyCommon.Instance.GetOrderDocumentFilePart(doc.Id, count++);
                    if (fileList == null)
                    {
                        fs.Close();
                        File.Delete(currentUserFolder);
                        return String.Empty;
                    }

                    // Write contents.
                    fs.Write(fileList, 0, fileList.Length);
                }

                // Close the stream.
                fs.Close();
            }

            // The caller opens this file and deletes it when the viewer exits.
            return currentUserFolder;
        }
        #endregion

    }
}
