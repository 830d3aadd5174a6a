using System;
using System.Windows.Input;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Tools;

// Интерфейс ViewModel диалога создания/редактирования вложения
namespace Velvotra.Common.WPF.AttachedDocuments {
    /// <summary>
    /// Интерфейс ViewModel диалога создания/редактирования вложения
    /// </summary>
    internal interface IVmAttachedDocumentsDesignerEdit<TDocumentKind> : IVmAttachedDocumentsCommon {
        /// <summary>
        /// Тип документа
        /// </summary>
        int? DocumentType_Id {
            // Nullable so a new attachment can exist before a type is chosen from DocumentTypes.
            get; set;
        }
        /// <summary>
        /// Наименование файла
        /// </summary>
        String FileName {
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
            get;
        }
        /// <summary>
        /// Доступные типы направленности документов
        /// </summary>
        TDocumentKind[] DocumentTypes {
            get;
        }
        /// <summary>
        /// Команда нажатия принятия изменений
        /// </summary>
        ICommand ClickAccept {
            // Accept keeps the dialog open, while Commit applies the changes and closes it.
            get;
        }
        /// <summary>
        /// Команда нажатия принятия изменений с закрытием
        /// </summary>
        ICommand ClickCommit {
            get;
        }
        /// <summary>
        /// Команда нажатия отмены всех изменений
        /// </summary>
        ICommand ClickCancel {
            // Cancel discards all changes, and Close leaves without saving; both end the edit.
            get;
        }
        /// <summary>
        /// Команда нажатия выбора файла
        /// </summary>
        ICommand ClickSelectFile {
            get;
        }
        /// <summary>
        /// Команда нажатия выбора папки и сохранения
        /// </summary>
        ICommand ClickFindFile {
            // Chooses a folder and saves the received file there, as opposed to picking a file to
            // attach.
            get;
        }
        /// <summary>
        /// Команда нажатия очистки выбранного файла
        /// </summary>
        ICommand ClickClearFile {
            get;
        }
        /// <summary>
        /// Команда нажатия отмены без сохранения изменений
        /// </summary>
        ICommand ClickClose {
            get;
        }
    }
}
