/*
 * Holds the in-memory list of documents attached to one order and lets callers add, delete and
 * commit them. The list is loaded from the server proxy in the constructor and on each Refresh.
 * Every OrderDocument is created with this manager as its owner. Adding from a file reads the
 * whole file and uploads it. The string-typed overload only builds a local message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Velvotra.Security;

namespace Velvotra.Common.OrderDoc {
    public sealed class OrderDocumentsManager
    {
        private int _orderId;
        private string _orderStatus;
        private int _compType;
        private readonly bool _isViewMode;
        private bool _readOnly;

        public int OrderId
        {
            get { return _orderId; }
        }

        public string OrderStatus
        {
            get { return _orderStatus; }
        }

        public int CompType
        {
            get { return _compType; }
        }

        private readonly List<OrderDocument> _documents = new List<OrderDocument>();

        public OrderDocumentsManager(int orderId, bool readOnly, string orderStatus, int compType, bool isViewMode = false)
        {
            _orderId = orderId;
            _orderStatus = orderStatus;
            _compType = compType;
            _readOnly = readOnly;
            _isViewMode = isViewMode;
            Refresh();
        }

        public void Refresh()
        {
			// Clearing first makes a repeated Refresh replace the entries instead of appending
			// duplicates.
			_documents.Clear();
			// In view mode only messages with TypeId 8 or 12 are kept; otherwise every fetched
			// message passes the filter.
			var list = from message in ServerProxyCommon.Instance.FetchOrderDocList(_orderId) where message.TypeId == 8 || message.TypeId == 12 || !this._isViewMode select new OrderDocument(message, this);
            _documents.AddRange(list);
        }

        public OrderDocument AddNewDocument(string documentName, string documentFilePath, int documentTypeId)
        {
            try
            {
                Velvotra.Messages.Orders.OrderDocument m;
                using (var fs = new FileStream(documentFilePath, FileMode.Open, FileAccess.Read))
                {
                    // The buffer is sized to the full file length so the whole body is sent in one
                    // upload call.
                    byte[] fileBody = new byte[fs.Length];
                    fs.Read(fileBody, 0, (Int32)fs.Length);
                    m = ServerProxyCommon.Instance.AddOrderDocument(_orderId, documentName, Path.GetExtension(documentFilePath), null, fileBody, _readOnly, documentTypeId);
                }
                var doc = new OrderDocument(m, this);
                _documents.Add(doc);
                return doc;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Ошибка работы с файлом \"" + documentFilePath + "\"\r\n" + ex.Message);
                return null;
            }
        }

        public OrderDocument AddNewDocument(string documentName, string documentFilePath, string documentType)
        {
            // No file is read and the server is not called here; the document exists only locally.
            OrderDocument doc = new OrderDocument(new Velvotra.Messages.Orders.OrderDocument(documentName, documentFilePath, documentType, _readOnly, _orderId), this);
            _documents.Add(doc);
            return doc;
        }

        public void DeleteDocument(OrderDocument document)
        {
            // Documents whose CanDelete is false are left in place without any message.
            if (!document.CanDelete) return;
            // Delete runs before removal, so if it throws the document stays in the list.
            document.Delete();
            _documents.Remove(document);
        }

        public List<OrderDocument> Documents
        {
            // Returns the live list, not a copy, so caller changes alter the manager's state.
            get { return _documents; }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
        }

        public void CommitNewDocuments()
        {
            // A commit is sent only for a read-only manager holding at least one new document;
            // otherwise nothing happens.
            if (_readOnly)
            {
                if (_documents.Any(doc => doc.IsNew))
                    ServerProxyCommon.Instance.CommitNewDocuments(_orderId);
            }
        }

        public static bool CanTransgerSignedDocFromMail
        {
            get { return PermissionSet.LocalPermissions["OrderDoc", "TransferSignDocumentFromMail"]; }
        }

        public static bool CanLockDocuments
        {
            get { return PermissionSet.LocalPermissions["Order", "LockDocuments"]; }
        }

    }
}
