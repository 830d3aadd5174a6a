using System;

// Направленность файла
namespace Velvotra.Common.WPF.AttachedDocuments {
    /// <summary>
    /// Направленность файла
    /// </summary>
    internal interface IAttachedDocumentEntity : IAttachedDocument {
        /// <summary>
        /// Тип документа
        /// </summary>
        String DocumentKindName {
            get;
        }
        /// <summary>
        /// Признак выделенного
        /// </summary>
        bool IsSelected {
            // The only writable member of this interface; batch commands act on rows with this
            // flag set.
            get; set;
        }
        /// <summary>
        /// Подписан ли документ
        /// </summary>
        bool IsSign {
            // Read-only; signing and detaching go through the server methods, not through this
            // property.
            get;
        }
        /// <summary>
        /// Описание последней ошибки
        /// </summary>
        String LastError {
            get;
        }
        /// <summary>
        /// Статус документа
        /// </summary>
        String DocumentStatusName {
            get;
        }
    }
}
