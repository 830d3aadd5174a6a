using Velvotra.Common.WPF.AttachedDocuments.DataModel;

// Набор методов клиент - сервер модуля ClientAttachedDocuments
namespace Velvotra.Common.WPF.AttachedDocuments {
    /// <summary>
    /// Набор методов клиент - сервер модуля ClientAttachedDocuments
    /// </summary>
    public interface IContractServerProxyMethods : IContractServerMethodForFileReceiving {
        /// <summary>
        /// Получение строки вложения по номеру строки
        /// </summary>
        MethodOfDocumentFetch DocumentFetch {
            // Each member is a delegate the host supplies; the view model calls it to reach the
            // server.
            get;
        }
        /// <summary>
        /// Получение подписей к вложению
        /// </summary>
        MethodOfDocumentSignFetch DocumentSignFetch {
            get;
        }
        /// <summary>
        /// Получение списка типов направленности файлов
        /// </summary>
        MethodOfDocumentTypeFetch DocumentTypeFetch {
            get;
        }
        /// <summary>
        /// Получение списка статусов направленности файлов
        /// </summary>
        MethodOfDocumentStatusFetch DocumentStatusFetch {
            get;
        }
        /// <summary>
        /// Открепление подписи за указанным документом
        /// </summary>
        MethodOfDocumentSignDetach DocumentSignDetach {
            // Detach takes whole documents rather than row ids, unlike the status and actual
            // methods.
            get;
        }
        /// <summary>
        /// Передача списка новых/измненённых документов на сервер
        /// </summary>
        MethodOfFilesDocumentSave FilesDocumentSave {
            // Each document is paired with the Guid of a file already sent, so the upload has to
            // finish before this call.
            get;
        }
        /// <summary>
        /// Передача списка новых/измненённых подписей на сервер
        /// </summary>
        MethodOfFilesDocumentSignSave FilesDocumentSignSave {
            // Same pairing as the document save, for signatures: each sign maps to the Guid of its
            // transferred file.
            get;
        }
        /// <summary>
        /// Изменение указанного статуса для всех документов
        /// </summary>
        MethodOfDocumentChangeStatus DocumentChangeStatus {
            // Takes row ids and a status name, and returns error messages instead of throwing.
            get;
        }
        /// <summary>
        /// Изменения статуса документов на действующие
        /// </summary>
        MethodOfDocumentSetActual DocumentSetActual {
            get;
        }
    }
}
