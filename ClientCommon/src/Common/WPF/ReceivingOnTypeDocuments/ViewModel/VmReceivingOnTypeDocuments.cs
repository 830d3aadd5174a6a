/*
 * Lets the user load a list of document types, choose a type and a target folder, and download
 * every document of that type into that folder in the background, with progress by document and by
 * part. All data access comes from the delegate properties the caller sets. Refresh and download
 * both go through ExecuteAsync on one shared worker, so only one operation runs at a time.
 * IsExecute reports that state and enables or disables the commands. Cancel raises the worker's
 * cancellation flag, which the download loop checks between documents and each receiver can poll.
 * After a download that receives at least one file, the folder is opened.
 */
using DevExpress.Xpf.Core;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.Behavior;
using Velvotra.Common.WPF.Tools.Command;
using Velvotra.Common.WPF.Tools.FileReceiving;
using Velvotra.Common.WPF.Tools.PropertyNotification;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace Velvotra.Common.WPF.ReceivingOnTypeDocuments.ViewModel
{
    /// <summary>
    /// Представляет модель представления получения документов по выбранному типу
    /// </summary>
    public class VmReceivingOnTypeDocuments<TDocument, TTypeDocument>
        : PropertyChangedNotification, IClosingBehavior
        where TTypeDocument : ITypeDocument
    {
        /// <summary>
        /// Представляет коллекцию-свойство для типов документов
        /// </summary>
        public BindingList<TTypeDocument> DocumentTypes { get; set; } = new BindingList<TTypeDocument>();

        /// <summary>
        /// Представляет фоновое выполенение
        /// </summary>
        private readonly MyBackgroundWorker _background;
        /// <summary>
        /// Создает экземпляр модели представления
        /// </summary>
        public VmReceivingOnTypeDocuments()
        {
            // The download loop relies on CancellationPending and reports progress, so
            // cancellation and progress reporting are switched on before any command can run.
            _background = new MyBackgroundWorker();
            _background.WorkerReportsProgress = true;
            _background.WorkerSupportsCancellation = true;
            // SetEvent is virtual and is called from the constructor, so an override runs before
            // the derived class's own constructor body.
            SetEvent();
        }
        /// <summary>
        /// Иницализирует новый экземпляр модели представления указанием уровня разрешений
        /// </summary>
        /// <param name="accesses">уровень разрешений</param>
        public VmReceivingOnTypeDocuments(AccessToMethod accesses = AccessToMethod.Default) : this()
        {
            // Accesses is set only here. A call with no arguments, as in "new Vm()", binds to the
            // parameterless constructor instead of this one, so Accesses then keeps the enum's
            // zero value.
            Accesses = accesses;
        }

        /// <summary>
        /// Представляет путь сохранения получаемых документов
        /// </summary>
        private string _dirPath;
        /// <summary>
        /// Представляет путь сохранения документов
        /// </summary>
        [DisplayName("Путь сохранения")]
        [Description("Путь сохранения получаемых документов")]
        [Required(ErrorMessage = "Необходимо заполнить поле")]
        public string DirPath
        {
            get { return OnGetValid(nameof(DirPath), _dirPath); }
            // The setter raises a change notification so the bound field updates after a folder is
            // picked in the dialog; the download code reads _dirPath directly.
            set { _dirPath = OnSetValid(nameof(DirPath), value); OnPropertyChanged(nameof(DirPath)); }
        }

        /// <summary>
        /// Представляет идентификатор получаемых типов документов
        /// </summary>
        public int? _currentTypeId;
        /// <summary>
        /// Представляет тип документов
        /// </summary>
        [DisplayName("Тип документа")]
        [Description("Тип получаемых документов")]
        [Required(ErrorMessage = "Необходимо заполнить поле")]
        public int? CurrentTypeId
        {
            get { return OnGetValid(nameof(CurrentTypeId), _currentTypeId); }
            // Unlike DirPath, this setter raises no change notification, and neither CurrentType
            // nor the Accept command's state is announced again; both are re-evaluated only when
            // they are next read.
            set { _currentTypeId = OnSetValid(nameof(CurrentTypeId), value); }
        }
        /// <summary>
        /// Представляет получаемый тип документов
        /// </summary>
        public TTypeDocument CurrentType => DocumentTypes.FirstOrDefault(w => w.Id == _currentTypeId);

        /// <summary>
        /// Представляет общее количество частей документированой информации
        /// </summary>
        private int _totalOfDocumentParts;
        /// <summary>
        /// Представляет общее количество частей документированой информации      
        /// </summary>
        public int TotalOfDocumentParts
        {
            get { return _totalOfDocumentParts; }
            set { _totalOfDocumentParts = value; OnPropertyChanged("TotalOfDocumentParts"); }
        }

        /// <summary>
        /// Представляет текущую часть документированой информации
        /// </summary>
        private int _currentOfDocumentPart;
        /// <summary>
        /// Представляет текущую часть документированой информации
        /// </summary>
        public int CurrentOfDocumentPart
        {
            get { return _currentOfDocumentPart; }
            set { _currentOfDocumentPart = value; OnPropertyChanged(nameof(CurrentOfDocumentPart)); }
        }

        /// <summary>
        /// Представляет общее количество документов
        /// </summary>
        private int _totalOfDocumentCount;
        /// <summary>
        /// Представляет общее количество документов      
        /// </summary>
        public int TotalOfDocumentCount
        {
            get { return _totalOfDocumentCount; }
            set { _totalOfDocumentCount = value; OnPropertyChanged("TotalOfDocumentCount"); }
        }

        /// <summary>
        /// Представляет текущий номер документа
        /// </summary>
        private int _currentOfDocumentNumber;
        /// <summary>
        /// Представляет текущий документ
        /// </summary>
        public int CurrentOfDocumentNumber
        {
            get { return _currentOfDocumentNumber; }
            set { _currentOfDocumentNumber = value; OnPropertyChanged(nameof(CurrentOfDocumentNumber)); }
        }

        /// <summary>
        /// Представляет доступы для выполнения операций модели представления
        /// </summary>
        public AccessToMethod Accesses { get; private set; }

        /// <summary>
        /// Представляет состоние выполнения операций модели представления
        /// </summary>
        private bool _isExecute;
        /// <summary>
        /// Представляет состоние выполнения операций модели представления
        /// </summary>
        public bool IsExecute
        {
            // True while the flag is set or while the worker is busy. This keeps the commands
            // disabled from the start of a background run until its completion handler has
            // finished.
            get { return _isExecute || _background.IsBusy; }
            protected set { _isExecute = value; OnPropertyChanged(nameof(IsExecute)); }
        }

        /// <summary>
        /// Получает окно вызываемого представления
        /// </summary>
        /// <param name="sender">контрол вызываемый окно</param>
        /// <returns>вызываемое окно</returns>
        protected Window GetWindow(object sender)
        {
            // Returns the window itself or the window that holds the element; any other sender
            // gives null, and the message box then has no owner.
            if (sender is Window)
                return sender as Window;
            if (sender is DependencyObject)
                return Window.GetWindow(sender as DependencyObject);
            return null;
        }

        /// <summary>
        /// Определяет действия закрытия для окна
        /// </summary>
        protected virtual void SetEvent()
        {
        }

        /// <summary>
        /// Проверяет отмену закрытия
        /// </summary>
        /// <param name="window">окно закрытия</param>
        /// <returns>да, если отмена закрытия окна, иначе нет</returns>
        public bool IsCancelClosing(Window window)
        {
            // If nothing is running, closing is allowed. If an operation is running and the user
            // confirms, cancellation is requested and closing is allowed even though the worker
            // may still be stopping. If the user declines, or the Cancel command cannot run, the
            // close is blocked.
            bool result = IsExecute;
            if (IsExecute && ClickCancel.CanExecute(window) &&
                HasConfirmAction(window, "закрыть"))
            {
                ClickCancel.Execute(window);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Выполняет сброс состояния текущей части документированной информации
        /// </summary>
        protected void ResetDocumentParts()
        {
            // Setting both part counters to zero raises notifications, so the part progress
            // display goes back to empty.
            CurrentOfDocumentPart = 0;
            TotalOfDocumentParts = 0;
        }

        /// <summary>
        /// Выполняет сброс состояния строки загрузки
        /// </summary>
        protected void ResetDocumentsCounter()
        {
            // Resets the document progress in the same way as the part progress above.
            CurrentOfDocumentNumber = 0;
            TotalOfDocumentCount = 0;
        }

        /// <summary>
        /// Представляет действие указания пути папки сохранения
        /// </summary>
        public ICommand ClickSelectedDirectory
        {
            get
            {
                // Each read of this property creates a new command. Its enabled state reads
                // IsExecute at the moment it is checked, so the folder cannot be changed during an
                // operation.
                return new DelegateCommand(
                    obj =>
                    {
                        using (var dialog = new FolderBrowserDialog())
                        {
                            // The dialog opens at the current folder; if the user closes it
                            // without OK, DirPath stays unchanged.
                            dialog.SelectedPath = DirPath;
                            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                                return;
                            DirPath = dialog.SelectedPath;
                        }
                    },
                    obj => !IsExecute);
            }
        }

        /// <summary>
        /// Представляет действие обновления состояния
        /// </summary>
        [DisplayName("Обновить")]
        public ICommand ClickRefresh
        {
            get
            {
                return new DelegateCommand(
                    obj =>
                    {
                        // RefreshAsync returns false only when the worker is already busy; errors
                        // that happen during the run are reported later by the completion handler.
                        if (!RefreshAsync())
                        {
                            DXMessageBox.Show("Обновление данных не удалось выполнить, т.к. уже выполняется другая операция.",
                                "Обновление",
                                MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                    },
                    obj => !IsExecute);
            }
        }
        
        /// <summary>
        /// Представляет действие принятия
        /// </summary>
        [DisplayName("Получить")]
        public ICommand ClickAccept
        {
            get
            {
                return new DelegateCommand(
                    obj =>
                    {
                        if (!DownloadAsync())
                        {
                            DXMessageBox.Show("Получение документов по типу не удалось выполнить, т.к. уже выполняется другая операция.", "Обновление", MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
                        }
                    },
                    obj => !IsExecute && CurrentType != null && !string.IsNullOrEmpty(DirPath));
            }
        }

        /// <summary>
        /// Представляет действие отмены
        /// </summary>
        [DisplayName("Отменить")]
        public ICommand ClickCancel
        {
            get
            {
                // Cancel is enabled only while an operation runs and only sends a stop request.
                return new DelegateCommand(
                    obj => { CancelAsync(); },
                    obj => IsExecute);
            }
        }

        /// <summary>
        /// Представляет выполняемый метод для получения списка типов документов
        /// </summary>
        public Func<TTypeDocument[]> GetTypeDocument { get; set; }

        /// <summary>
        /// Представляет выполняемый метод для получения списка документов по типу
        /// </summary>
        public Func<TTypeDocument, TDocument[]> GetOnTypeDocuments { get; set; }

        /// <summary>
        /// Задаёт метод получения документов
        /// </summary>
        public Func<TDocument, Func<bool>, TemplateMethodForFileReceiving> MakeReceiver { get; set; }

        /// <summary>
        /// Наполняет промежуточный путь документа
        /// </summary>
        public Func<TDocument, TTypeDocument, string> MakePartForFullName { get; set; }

        /// <summary>
        /// Проверяет принятие операции
        /// </summary>
        /// <param name="sender">контрол вызываемый операцию</param>
        /// <param name="action">операция</param>
        /// <returns>да, если принято, иначе нет</returns>
        public bool HasConfirmAction(object sender, string action)
        {
            // SkipConfirm is tested as a bit flag, so it also works when it is combined with other
            // access flags.
            if ((Accesses & AccessToMethod.SkipConfirm) == AccessToMethod.SkipConfirm)
                return true;
            // The action text is lower-cased and inserted into the question; only Yes counts as
            // confirmation.
            return DXMessageBox.Show(GetWindow(sender), "Вы уверены, что хотите " + action.ToLower() + "?",
                "Предупреждение", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Запускает фоновое выполнение задачи
        /// </summary>
        /// <param name="doWork">выполняемое действие в фоновом режиме </param>
        /// <param name="runWorkerCompleted">действие по результату работы задачи</param>
        /// <param name="progressChanged">действие по процессу выполнения</param>
        /// <param name="argument">передаваемый аргумент</param>
        /// <returns>да, если начато выполнение, иначе нет</returns>
        protected virtual bool ExecuteAsync(Action<object, DoWorkEventArgs> doWork,
            Action<object, RunWorkerCompletedEventArgs> runWorkerCompleted,
            Action<object, ProgressChangedEventArgs> progressChanged = null,
            object argument = null)
        {
            bool result = false;
            // If the worker is busy, nothing is queued and the method returns false, so callers
            // can tell the user.
            if (!_background.IsBusy)
            {
                _background.UseBackgroundWorker(
                    (s, e) =>
                    {
                        // The previous flag value is restored in finally, so an exception in
                        // doWork still resets it. IsExecute stays true until completion anyway,
                        // because the worker is still busy at that point.
                        var oldValue = _isExecute;
                        IsExecute = true;
                        try
                        {
                            doWork?.Invoke(s, e);
                        }
                        finally
                        {
                            IsExecute = oldValue;
                        }
                    },
                    (s, e) =>
                    {
                        try
                        {
                            runWorkerCompleted?.Invoke(s, e);
                        }
                        finally
                        {
                            // The completion handler raises the notification itself. Once the run
                            // ends, the IsBusy part of the getter changes without the setter being
                            // called, and the commands must re-check their state.
                            OnPropertyChanged(nameof(IsExecute));
                        }
                    }, progressChanged, argument);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Запускает фоновое выполнение операции обновления
        /// </summary>
        /// <returns>да, если начато выполнение, иначе нет</returns>
        protected bool RefreshAsync()
        {
            return ExecuteAsync(
                doWork: (s, e) =>
                {
                    // If GetTypeDocument is not set, the result is null, and the completion
                    // handler reports it as an unexpected result.
                    e.Result = GetTypeDocument?.Invoke();
                }, 
                runWorkerCompleted: (s, e) =>
                {
                    if (e.Error != null)
                    {
                        DXMessageBox.Show("Возникла ошибка в ходе выполнения операции для получения типов документов:"
                            + Environment.NewLine + e.Error.Message,
                            "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else if (e.Cancelled)
                        DXMessageBox.Show("Остановлен ход выполнения операции для получения типов документов.", 
                            "Внимание!", MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    else if (!(e.Result is TTypeDocument[]))
                        DXMessageBox.Show("Завершилась с неожиданным результатом выполнения операция для получения типов документов.", "Внимание!", MessageBoxButton.OK, MessageBoxImage.Error);
                    else
                    {
                        //Обновляем данные 
                        var oldState = DocumentTypes.RaiseListChangedEvents;
                        // Notifications are turned off while the list is cleared and refilled, and
                        // a single ResetBindings call then refreshes bound controls once instead
                        // of once per item.
                        DocumentTypes.RaiseListChangedEvents = false;
                        try
                        {
                            DocumentTypes.Clear();
                            foreach (var recordDir in (TTypeDocument[])e.Result)
                            {
                                DocumentTypes.Add(recordDir);
                            }
                        }
                        finally
                        {
                            // Runs in finally, so the earlier notification setting comes back and
                            // bound controls refresh even if adding an item throws.
                            DocumentTypes.RaiseListChangedEvents = oldState;
                            DocumentTypes.ResetBindings();
                        }
                    }
                });
        }

        /// <summary>
        /// Запускает фоновое выполнение операции принятия
        /// </summary>
        /// <returns>да, если начато выполнение, иначе нет</returns>
        protected bool DownloadAsync()
        {
            return ExecuteAsync(
                doWork: (s, e) =>
                {
                    try
                    {
                        // Progress from any earlier run is cleared before the new list is fetched.
                        ResetDocumentParts();
                        ResetDocumentsCounter();
                        // CurrentType is found by matching _currentTypeId against the types loaded
                        // at this moment.
                        var documents = GetOnTypeDocuments?.Invoke(this.CurrentType);
                        if (documents == null || !documents.Any())
                        {
                            // -1 means no documents were found, which is kept apart from 0,
                            // meaning documents existed but none were received.
                            e.Result = -1; return;
                        }
                        var count = 0;
                        TotalOfDocumentCount = documents.Count();
                        foreach (var document in documents)
                        {
                            try
                            {
                                // Cancellation is checked before each document. Returning here
                                // leaves e.Result unset, and the outer finally marks the run as
                                // cancelled.
                                if (_background.CancellationPending)
                                    return;
                                // The receiver gets a callback that reads the cancellation flag,
                                // so it can stop in the middle of a document.
                                var receiver = MakeReceiver?.Invoke(document, () => _background.CancellationPending);
                                // Each part report from the receiver updates the part counters,
                                // which drive the progress within the current document.
                                receiver.ExecutionMethod += (sender, inf) =>
                                {
                                    TotalOfDocumentParts = inf.Detail.PartsCount;
                                    CurrentOfDocumentPart = inf.Detail.CurrentPart;
                                };

                                // The file path is the chosen folder joined with the delegate's
                                // relative path, for example a folder "D:\Out" with
                                // "Актприёмки_15\Счёт(7).pdf". A receipt that returns false is not
                                // counted and does not stop the loop.
                                if (receiver.Execute(Path.Combine(_dirPath, MakePartForFullName?.Invoke(document, this.CurrentType)),
                                    receiver.MaxAttempts))
                                {
                                    // The counter counts successful receipts only. Example: with
                                    // three documents where the second fails, the number shows 1,
                                    // stays 1, then becomes 2, and the result is 2.
                                    CurrentOfDocumentNumber = ++count;
                                }
                            }
                            finally
                            {
                                // Part counters are cleared after every document, whether it
                                // succeeded, failed or threw.
                                ResetDocumentParts();
                            }
                        }
                        // The count of received files becomes the result; 0 means documents
                        // existed but none were received.
                        e.Result = count;
                    }
                    finally
                    {
                        // Set in finally, so any cancellation that was requested, including one
                        // that ended the loop early, makes the completion handler take the
                        // Cancelled branch.
                        e.Cancel = _background.CancellationPending;
                    }
                },
                runWorkerCompleted: (s, e) =>
                {
                    // Checks run in a fixed order: error, cancellation, result type, -1 for no
                    // documents, 0 for nothing received, and otherwise success.
                    if (e.Error != null)
                    {
                        DXMessageBox.Show("Возникла ошибка в ходе выполнения операции для получения документов по типу - " + CurrentType.Title + ":" + Environment.NewLine + e.Error.Message, "Ошибка!", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else if (e.Cancelled)
                        DXMessageBox.Show("Остановлен ход выполнения операции для получения документов по типу - " + CurrentType.Title + ".", "Внимание!", MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    else if (!(e.Result is int))
                        DXMessageBox.Show("Завершилась с неожиданным результатом выполнения операция для получения документов по типу - " + CurrentType.Title + ".", "Внимание!", MessageBoxButton.OK, MessageBoxImage.Error);
                    else if ((int)e.Result == -1)
                        DXMessageBox.Show("Не найдено документов для выполнения операции получения по выбранному типу - " + CurrentType.Title + ".", "Внимание!", MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    else if ((int)e.Result == 0)
                        DXMessageBox.Show("Операция для получения документов по типу - " + CurrentType.Title + " завершилась без результатов.",
                            "Внимание!", MessageBoxButton.OK, MessageBoxImage.Warning);
                    else
                    {
                        // The folder is opened only if it still exists; otherwise its path is
                        // shown in a warning.
                        if (!Directory.Exists(_dirPath))
                        {
                            DXMessageBox.Show("Директория для выгрузки файлов не найдена." + Environment.NewLine + _dirPath,
                                "Внимание!", MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                        }
                        else
                            System.Diagnostics.Process.Start(_dirPath);
                    }
                });
        }

        /// <summary>
        /// Отменяет выполнение запущенных операций
        /// </summary>
        public void CancelAsync()
        {
            // Only a stop request is sent. The work stops at the next cancellation check in the
            // loop or in the receiver, and IsExecute stays true until completion.
            _background.CancelAsync();
        }
    }
}
