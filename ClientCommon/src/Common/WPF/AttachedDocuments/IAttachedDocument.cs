using System;

// Направленность файла
namespace Velvotra.Common.WPF.AttachedDocuments {
    /// <summary>
    /// Направленность файла
    /// </summary>
    internal interface IAttachedDocument {
        /// <summary>
        /// Наименование файла
        /// </summary>
        String FileName {
            // File name of the attachment, distinct from the display name in DocumentName.
            get; set;
        }
        /// <summary>
        /// Название документа
        /// </summary>
        String DocumentName {
            get; set;
        }
        /// <summary>
        /// Описание документа
        /// </summary>
        String DocumentDesc {
            get; set;
        }
        /// <summary>
        /// Дата размещения
        /// </summary>
        DateTime TS {
            // Placement time is read-only; only the server side sets it.
            get;
        }
        /// <summary>
        /// Прикреплён актуальный документ
        /// </summary>
        bool Actual {
            // Read-only here; the actual flag is changed through the set-actual server method, not
            // by assignment.
            get;
        }
    }
}
