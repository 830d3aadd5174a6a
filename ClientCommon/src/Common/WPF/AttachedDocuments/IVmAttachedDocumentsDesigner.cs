using System.ComponentModel;
using System.Windows.Input;

// Интерфейс ViewModel диалога вложений
namespace Velvotra.Common.WPF.AttachedDocuments {
    /// <summary>
    /// Интерфейс ViewModel диалога вложений
    /// </summary>
    internal interface IVmAttachedDocumentsDesigner<TDocumentList, TDocument>: IVmAttachedDocumentsCommon where TDocumentList: BindingList<TDocument> where TDocument: IAttachedDocumentEntity {
        /// <summary>
        /// Контейнер с вложениями
        /// </summary>
        TDocumentList ItemsSource {
            // A BindingList, so grid bindings see row additions and removals as they happen.
            get;
        }
        /// <summary>
        /// Текущая строка
        /// </summary>
        TDocument CurrentItem {
            get; set;
        }
        /// <summary>
        /// Признак выбора всех строк
        /// </summary>
        bool IsSelectedAll {
            // Setting this is meant to update IsSelected on every row in ItemsSource.
            get; set;
        }
        /// <summary>
        /// Команда нажатия добавления нового вложения
        /// </summary>
        ICommand ClickAppendNew {
            get;
        }
        /// <summary>
        /// Команда нажатия редактирования текущего вложения
        /// </summary>
        ICommand ClickEditCurrent {
            get;
        }
        /// <summary>
        /// Команда нажатия удаления текущего вложения
        /// </summary>
        ICommand ClickDeleteCurrent {
            get;
        }
        /// <summary>
        /// Команда нажатия добавления информации о подписи документа
        /// </summary>
        ICommand ClickViewAllSignsForCurrent {
            get;
        }
        /// <summary>
        /// Команда нажатия подписи выделенных документов ("пакетная подпись")
        /// </summary>
        ICommand ClickAttachASignForSelected {
            // Batch commands act on rows whose IsSelected is set, not on CurrentItem.
            get;
        }
        /// <summary>
        /// Команда нажатия удаления подписи выделенных документов ("пакетное удаление подписи")
        /// </summary>
        ICommand ClickDetachASignForSelected {
            get;
        }
        /// <summary>
        /// Команда нажатия получения файла и сохранения
        /// </summary>
        ICommand ClickRecieveAndViewFileForCurrent {
            // Fetches the current file from the server and saves it for viewing.
            get;
        }
        /// <summary>
        /// Команда нажатия "ИДТИ"
        /// </summary>
        ICommand ClickGoToPlanPos {
            get;
        }
        /// <summary>
        /// Команда нажатия смены статуса выделенных документов
        /// </summary>
        ICommand ClickChangeStatusForSelected {
            get;
        }
        /// <summary>
        /// Команда нажатия установки признака действующего документа для выделенных документов
        /// </summary>
        ICommand ClickSetActualForSelected {
            get;
        }
        /// <summary>
        /// Открытие разбивки процедур для комиссионной сессии
        /// </summary>
        ICommand ClickViewComissionSessionForCurrent {
            get;
        }
        /// <summary>
        /// Команда нажатия добавления отчета по торгам
        /// </summary>
        ICommand ClickAppendReport {
            get;
        }
        /// <summary>
        /// Команда нажатия принятия всех изменений с закрытием окна
        /// </summary>
        ICommand ClickCommit {
            // Commit applies all changes and closes the window, Cancel discards them and restores
            // data, and CancelAll discards them without restoring data.
            get;
        }
        /// <summary>
        /// Команда нажатия отмены всех изменений с восстановлением данных
        /// </summary>
        ICommand ClickCancel {
            get;
        }
        /// <summary>
        /// Команда нажатия отмены изменений текущей строки
        /// </summary>
        ICommand ClickCancelCurrent {
            // Rolls back only the current row; other edited rows keep their changes.
            get;
        }
        /// <summary>
        /// Команда нажатия отмены всех изменений без восстановления данных
        /// </summary>
        ICommand ClickCancelAll {
            get;
        }
        /// <summary>
        /// Команда нажатия обновления данных
        /// </summary>
        ICommand ClickRefresh {
            get;
        }
        /// <summary>
        /// Команда нажатия отмены текущей операции и откат данных до последнего измения
        /// </summary>
        ICommand ClickAbort {
            // Stops the running operation and rolls the data back to the last change.
            get;
        }
    }
}
