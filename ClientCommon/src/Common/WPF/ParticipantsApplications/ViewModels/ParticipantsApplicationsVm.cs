/*
 * View model for a window that shows the participants' applications (covers) of one competition,
 * together with the documents attached to the selected cover. Loading, refreshing, saving and
 * setting results all run on background tasks through ICoversLoadService. Their continuations run
 * on the synchronization context captured when each task starts, so these calls must begin on the
 * UI thread. Each successful load passes through SetVM, which builds a new CandidateCoversDataVm,
 * subscribes to its events and then raises AfterLoad. IsDataLoaded stays false while any task runs
 * and becomes true again once SetVM finishes or an error is shown.
 */
using DevExpress.Mvvm;
using DevExpress.Xpf.Grid;
using Velvotra.Common.WPF.ParticipantsApplications.Services;
using Velvotra.Common.WPF.ParticipantsApplications.Services.Interfaces;
using Velvotra.Common.WPF.ParticipantsApplications.ViewModels.CandidateCoversVms;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.DXMessages;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Messages;
using Velvotra.Messages.Covers2022;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Velvotra.Common.WPF.ParticipantsApplications.ViewModels
{
    public class ParticipantsApplicationsVm : BaseViewModel
    {
        public int CompetitionId { get; }
        public ICoversLoadService LoadDataService { get; }

        private bool _isDataLoaded = false;
        private CandidateCoverDocument2022 _selectedDocument;

        public event Action AfterLoad;

        public bool IsReadOnly { get; }

        /// <summary>
        /// The suffix comes from the child view model, so the title is only the fixed prefix until
        /// the first load finishes.
        /// </summary>
        public virtual string Title => "Заявки участников" + (CandidateCoversDataVm?.AdditionalToTitle ?? string.Empty);
        /// <summary>
        /// -1 is returned when no data has been loaded yet.
        /// </summary>
        public int RequestChapterGroupIndex => CandidateCoversDataVm?.RequestChapterGroupIndex ?? -1;
        public bool AllowEdit => CandidateCoversDataVm?.AllowEdit ?? false;
        public bool AllowEditDocuments => CandidateCoversDataVm?.AllowEditDocuments ?? false;
        public bool AllowEditCovers => CandidateCoversDataVm?.AllowEditCovers ?? false;
        public bool IsFileButtonsVisible => CandidateCoversDataVm?.AllowEditDocuments ?? false;
        /// <summary>
        /// Edit and delete need document editing allowed as well; open and save-file checks below
        /// only require AllowEdit and a selection.
        /// </summary>
        public bool AllowDocumentAction => AllowEdit && AllowEditDocuments && SelectedDocument != null;
        public bool IsDataLoaded
        {
            get => _isDataLoaded;
            // The value is pushed down to the current child view model so both agree on the lock
            // state. A child created later gets its value when SetVM sets this property to true.
            set
            {
                _isDataLoaded = value;
                if (CandidateCoversDataVm != null)
                {
                    CandidateCoversDataVm.IsDataLoaded = value;
                }

                OnPropertyChanged(nameof(IsDataLoaded));
            }
        }

        public IMessageBoxService MessageBoxService { get; }

        public List<MyItems> RequestChapters => CandidateCoversDataVm?.CandidateCoverDirectories?.RequestChapters ?? new List<MyItems>();
        public CandidateCoversDataVm CandidateCoversDataVm { get; set; }
        /// <summary>
        /// No null check here, so commands using it depend on their CanExecute having confirmed
        /// that data is loaded.
        /// </summary>
        private ICandidateCoverDocumentManager CandidateCoverDocumentManager => CandidateCoversDataVm.CandidateCoverDocumentManager;
        public CandidateCoverDocument2022 SelectedDocument
        {
            get => _selectedDocument;
            set
            {
                _selectedDocument = value;
                OnPropertyChanged(nameof(SelectedDocument));
            }
        }
        /// <summary>
        /// This returns the selected cover's own collection, so Add and Remove below change the
        /// cover's data directly. The empty collection returned when no cover is selected is new on
        /// every read and is not kept.
        /// </summary>
        public ObservableCollection<CandidateCoverDocument2022> Documents => CandidateCoversDataVm?.SelectedCover?.Documents ?? new ObservableCollection<CandidateCoverDocument2022>();

        /// <summary>
        /// Background work calls LoadDataService without a null check, so callers that trigger
        /// loading must pass a service. A null message box service is replaced by a default one.
        /// </summary>
        public ParticipantsApplicationsVm(int competitionId, ICoversLoadService loadDataService = null, IMessageBoxService messageBoxService = null, bool isReadOnly = false)
        {
            CompetitionId = competitionId;
            LoadDataService = loadDataService;
            IsReadOnly = isReadOnly;

            MessageBoxService = messageBoxService ?? new CenterOwnerMessageBoxService();
        }


        ICommand _LoadedCommand;
        public ICommand LoadedCommand
        {
            get
            {
                if (_LoadedCommand == null)
                {
                    // Commands are created lazily and cached so bindings always get the same
                    // instance.
                    _LoadedCommand = new RelayCommand(OnLoadedCommandExecuted, CanLoadedCommandExecute);
                }
                return _LoadedCommand;
            }
        }
        bool CanLoadedCommandExecute(object arg)
        {
            return true;
        }
        void OnLoadedCommandExecuted(object obj)
        {
            Load();
        }
        ICommand _AddDocCommand;
        public ICommand AddDocCommand
        {
            get
            {
                if (_AddDocCommand == null)
                {
                    _AddDocCommand = new RelayCommand(OnAddDocCommandExecuted, CanAddDocCommandExecute);
                }
                return _AddDocCommand;
            }
        }
        bool CanAddDocCommandExecute(object arg)
        {
            // Requiring a selected cover keeps the unguarded SelectedCover.Cover access in the
            // execute handler from failing.
            return CandidateCoversDataVm?.SelectedCover != null;
        }
        void OnAddDocCommandExecuted(object obj)
        {
            // If the manager returns null, the list stays unchanged.
            var newDocument = CandidateCoverDocumentManager.AddDocument(CandidateCoversDataVm?.SelectedCover.Cover);
            if (newDocument != null)
                Documents.Add(newDocument);
        }

        ICommand _EditDocCommand;
        public ICommand EditDocCommand
        {
            get
            {
                if (_EditDocCommand == null)
                {
                    _EditDocCommand = new RelayCommand(OnEditDocCommandExecuted, CanEditDocCommandExecute);
                }
                return _EditDocCommand;
            }
        }
        bool CanEditDocCommandExecute(object arg)
        {
            return AllowDocumentAction;
        }
        void OnEditDocCommandExecuted(object obj)
        {
            // The dialog edits a copy so that cancelling leaves the original document as it was.
            // EditDocument's result is compared with true, so a false or null result discards the
            // copy.
            var copy = SelectedDocument.GetCopy();
            var res = CandidateCoverDocumentManager.EditDocument(copy);
            if (res == true)
            {
                CandidateCoverDocumentManager.ReplaceDocument(copy);

                // Removing the old item and appending the copy moves the edited document to the
                // end of the list. Selecting the copy keeps the selection on the edited document.
                Documents.Remove(SelectedDocument);
                Documents.Add(copy);
                SelectedDocument = copy;
            }
        }

        ICommand _DeleteDocCommand;
        public ICommand DeleteDocCommand
        {
            get
            {
                if (_DeleteDocCommand == null)
                {
                    _DeleteDocCommand = new RelayCommand(OnDeleteDocCommandExecuted, CanDeleteDocCommandExecute);
                }
                return _DeleteDocCommand;
            }
        }
        bool CanDeleteDocCommandExecute(object arg)
        {
            return AllowDocumentAction;
        }
        void OnDeleteDocCommandExecuted(object obj)
        {
            // The list changes only when the manager reports that the delete succeeded.
            if (CandidateCoverDocumentManager.DeleteDocument(SelectedDocument))
            {
                Documents.Remove(SelectedDocument);
            }
        }

        ICommand _OpenDocCommand;
        public ICommand OpenDocCommand
        {
            get
            {
                if (_OpenDocCommand == null)
                {
                    _OpenDocCommand = new RelayCommand(OnOpenDocCommandExecuted, CanOpenDocCommandExecute);
                }
                return _OpenDocCommand;
            }
        }
        bool CanOpenDocCommandExecute(object arg)
        {
            return AllowEdit && SelectedDocument != null;
        }
        void OnOpenDocCommandExecuted(object obj)
        {
            CandidateCoverDocumentManager.OpenDoc(SelectedDocument);
        }

        ICommand _OpenFileCommand;
        public ICommand OpenFileCommand
        {
            get
            {
                if (_OpenFileCommand == null)
                {
                    _OpenFileCommand = new RelayCommand(OnOpenFileCommandExecuted, CanOpenFileCommandExecute);
                }
                return _OpenFileCommand;
            }
        }
        bool CanOpenFileCommandExecute(object arg)
        {
            return AllowEdit && SelectedDocument != null;
        }
        void OnOpenFileCommandExecuted(object obj)
        {
            CandidateCoverDocumentManager.OpenFile(SelectedDocument);
        }

        ICommand _SaveFileCommand;
        public ICommand SaveFileCommand
        {
            get
            {
                if (_SaveFileCommand == null)
                {
                    _SaveFileCommand = new RelayCommand(OnSaveFileCommandExecuted, CanSaveFileCommandExecute);
                }
                return _SaveFileCommand;
            }
        }
        bool CanSaveFileCommandExecute(object arg)
        {
            return AllowEdit && SelectedDocument != null;
        }
        void OnSaveFileCommandExecuted(object obj)
        {
            CandidateCoverDocumentManager.SaveFile(SelectedDocument);
        }

        ICommand _SaveChangesCommand;
        public ICommand SaveChangesCommand
        {
            get
            {
                if (_SaveChangesCommand == null)
                {
                    _SaveChangesCommand = new RelayCommand(OnSaveChangesCommandExecuted, CanSaveChangesCommandExecute);
                }
                return _SaveChangesCommand;
            }
        }
        bool CanSaveChangesCommandExecute(object arg)
        {
            // Short-circuiting on AllowEditCovers, which is false with no child view model, keeps
            // HasChanges from being called on null.
            return AllowEditCovers && CandidateCoversDataVm.HasChanges();
        }
        void OnSaveChangesCommandExecuted(object obj)
        {
            SaveChanges();
        }

        /// <summary>
        /// Set once the window is closed, which disables CloseCommand so a second close cannot run.
        /// </summary>
        public bool IsClosed { get; set; }
        ICommand _CloseCommand;
        public ICommand CloseCommand
        {
            get
            {
                if (_CloseCommand == null)
                {
                    _CloseCommand = new RelayCommand(OnCloseCommandExecuted, CanCloseCommandExecute);
                }
                return _CloseCommand;
            }
        }
        bool CanCloseCommandExecute(object arg)
        {
            return !IsClosed;
        }
        void OnCloseCommandExecuted(object obj)
        {
            // The prompt appears only when covers can be edited and there are changes; on Yes the
            // window closes after the save has reloaded the data, otherwise it closes at once.
            if (AllowEditCovers && CandidateCoversDataVm?.HasChanges() == true)
            {
                if (MessageBoxService?.Show("Есть не сохраненные изменения. Сохранить?", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // CloseWindow runs from SetVM only after the save succeeds and Load finishes.
                    // If the check fails, the save fails, or nothing is saved, the window stays
                    // open.
                    AfterLoad += CloseWindow;
                    SaveChanges();
                    return;
                }
            }
            CloseWindow();
        }
        /// <summary>
        /// Unsubscribing keeps a later reload from closing the window again. Setting DialogResult
        /// closes a window that was opened with ShowDialog.
        /// </summary>
        void CloseWindow()
        {
            IsClosed = true;
            AfterLoad -= CloseWindow;
            if (ApplicationExstension.CurrentWindow != null)
                ApplicationExstension.CurrentWindow.DialogResult = false;
        }


        ICommand _SetItogCommand;
        public ICommand SetItogCommand
        {
            get
            {
                if (_SetItogCommand == null)
                {
                    _SetItogCommand = new RelayCommand(OnSetItogCommandExecuted, CanSetItogCommandExecute);
                }
                return _SetItogCommand;
            }
        }
        bool CanSetItogCommandExecute(object arg)
        {
            return AllowEdit;
        }
        void OnSetItogCommandExecuted(object obj)
        {
            // The same save-first flow as closing: on Yes, SetItog is chained through AfterLoad so
            // results are set only on freshly reloaded data. On No, or when there are no changes,
            // results are set immediately on the current data.
            if (AllowEditCovers && CandidateCoversDataVm.HasChanges())
            {
                if (MessageBoxService?.Show("Есть не сохраненные изменения. Сохранить?", "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    AfterLoad += SetItog;
                    SaveChanges();
                    return;
                }
            }
            SetItog();
        }

        /// <summary>
        /// Removes itself from AfterLoad so that it runs at most once per request. The service's
        /// boolean result chooses between the success message and the error message. In both cases
        /// the covers are then reloaded to show the new state, but a faulted task only shows its
        /// error.
        /// </summary>
        protected virtual void SetItog()
        {
            AfterLoad -= SetItog;
            IsDataLoaded = false;

            Task.Factory.StartNew(i => LoadDataService.SetItog((int)i), CompetitionId).ContinueWith(c =>
            {
                if (ShowLoadError(c))
                    return;
                if (c.Result)
                {
                    MessageBoxService?.Show("Подведение итогов выполнено!", "Извещение", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    MessageBoxService?.Show("Итоги не были подведены! Не все предложения по торгам были рассмотрены.", "Внимание!", MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
                RefreshOnlyCandidateCoversData();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        ICommand _CustomGroupDisplayTextCommand;
        public ICommand CustomGroupDisplayTextCommand
        {
            get
            {
                if (_CustomGroupDisplayTextCommand == null)
                {
                    _CustomGroupDisplayTextCommand = new RelayCommand(OnCustomGroupDisplayTextCommandExecuted, CanCustomGroupDisplayTextCommandExecute);
                }
                return _CustomGroupDisplayTextCommand;
            }
        }
        bool CanCustomGroupDisplayTextCommandExecute(object arg)
        {
            return true;
        }
        void OnCustomGroupDisplayTextCommandExecuted(object obj)
        {
            // DevExpress grid grouping sends its event args as the command parameter; any other
            // parameter is ignored.
            if (!(obj is CustomGroupDisplayTextEventArgs args))
                return;
            if (args.Column.FieldName == "RequestChapter")
            {
                // Replaces a numeric chapter id with its name from the directories, for example a
                // group value 3 shows the Value of the item with Id 3. If no item has that id, the
                // grid's default text is kept.
                if (args.Value is int value)
                {
                    args.DisplayText = RequestChapters.FirstOrDefault(x => x.Id == (int)args.Value)?.Value ?? args.DisplayText;
                }
            }
        }

        /// <summary>
        /// The child view model is replaced as a whole on every load, so all properties derived
        /// from it are raised again.
        /// </summary>
        private void RefreshVisible()
        {
            OnPropertyChanged(nameof(Title));
            OnPropertyChanged(nameof(CandidateCoversDataVm));
            OnPropertyChanged(nameof(IsFileButtonsVisible));
            OnPropertyChanged(nameof(RequestChapterGroupIndex));
            OnPropertyChanged(nameof(Documents));
        }

        /// <summary>
        /// Raised by the child view model. Unsaved edits are discarded only after the user
        /// confirms; any other answer, or a missing message box service, cancels the refresh.
        /// </summary>
        private void Refresh()
        {
            if (CandidateCoversDataVm.HasChanges())
            {
                if (MessageBoxService?.Show("В данные были внесены изменения. После обновления они будут утеряны. Обновить данные?", "Обновление",
                           MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            RefreshOnlyCandidateCoversData();
        }

        /// <summary>
        /// Reloads only the covers data and reuses the directories already held, so it needs a
        /// previous full Load. It is used after a refresh and after setting results, when the
        /// directories have not changed.
        /// </summary>
        private void RefreshOnlyCandidateCoversData()
        {
            IsDataLoaded = false;
            Task.Factory.StartNew(id => LoadDataService.GetCandidateCoversData((int)id), CompetitionId).ContinueWith(c =>
            {
                if (ShowLoadError(c))
                    return;
                SetVM(c.Result, CandidateCoversDataVm.CandidateCoverDirectories);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Covers data and directories are fetched in parallel inside one outer task. If either one
        /// throws, WaitAll throws, so the outer task faults and ShowLoadError reports the error
        /// instead of SetVM running.
        /// </summary>
        protected virtual void Load()
        {
            IsDataLoaded = false;
            Task.Factory.StartNew(id =>
            {
                var contenerV2 = Task.Factory.StartNew(i => LoadDataService.GetCandidateCoversData((int)i), id);
                var catalogs = Task.Factory.StartNew(i => LoadDataService.GetCandidateCoversDirectories((int)i), id);
                Task.WaitAll(contenerV2, catalogs);
                // Both results come back as one value because the continuation receives a single
                // task result.
                return new CandidateCoversCommonData(contenerV2.Result, catalogs.Result);
            }, CompetitionId).ContinueWith(c =>
            {
                if (ShowLoadError(c))
                    return;
                SetVM(c.Result.CandidateCoversData2022, c.Result.CandidateCoverDirectories);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Shows the error of a failed background task and unlocks the screen; true if it failed.
        /// </summary>
        private bool ShowLoadError(Task task)
        {
            if (!task.IsFaulted)
                return false;
            // The lock is released before the message is shown, so the screen can be used again
            // after a failed load.
            IsDataLoaded = true;
            // GetBaseException unwraps the AggregateException wrapping that Task and WaitAll add,
            // so the user sees the innermost message.
            MessageBoxService?.Show(task.Exception.GetBaseException().Message, "Ошибка",
                MessageBoxButton.OK, MessageBoxImage.Error);
            return true;
        }

        protected virtual void SaveChanges()
        {
            // Nothing is saved, and no AfterLoad handler runs, unless there are changes and the
            // service's pre-save check passes.
            if (CandidateCoversDataVm.HasChanges() && (LoadDataService.CheckBeforeSave()))
            {
                IsDataLoaded = false;
                Task.Factory.StartNew(i => LoadDataService.CheckAndSaveCandidateCoversData((CandidateCoversData2022)i), CandidateCoversDataVm.CandidateCoversData).ContinueWith(c =>
                {
                    var res = c.Result;
                    // A null result means the check itself failed. A non-empty result lists
                    // problems, which are shown, and no reload happens. Only an empty result
                    // counts as a successful save.
                    if (res == null)
                    {
                        MessageBoxService.Show("Произошла ошибка при проверке конвертов", "Ошибка");
                        IsDataLoaded = true;
                        return;
                    }
                    if (res.Any())
                    {
                        GeneralMethods.ShowCheckResults(ApplicationExstension.CurrentWindow, res, null, null, null);
                        IsDataLoaded = true;
                        return;
                    }

                    // A full reload rebuilds the child view model from the saved data, and SetVM
                    // then raises AfterLoad to run any chained close or results action.
                    Load();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private void SetVM(CandidateCoversData2022 c, CandidateCoverDirectories directories)
        {
            // A new child view model is created on every load, so handlers are subscribed on each
            // new instance.
            CandidateCoversDataVm = CandidateCoversDataVmFactory.CreateCandidateCoversDataVmInstance(c, directories, MessageBoxService);
            CandidateCoversDataVm.IsReadOnly = IsReadOnly;
            CandidateCoversDataVm.FillVm();
            CandidateCoversDataVm.Refresh += Refresh;
            CandidateCoversDataVm.Save += SaveChanges;
            CandidateCoversDataVm.SelectedCoverChanged += SelectedCoverChanged;
            // AfterLoad runs before the screen is unlocked and refreshed, so a chained CloseWindow
            // or SetItog starts while IsDataLoaded is still false.
            AfterLoad?.Invoke();
            IsDataLoaded = true;
            RefreshVisible();
        }

        /// <summary>
        /// Documents is bound to the selected cover's collection, so a change of cover must raise
        /// it again.
        /// </summary>
        protected virtual void SelectedCoverChanged()
        {
            OnPropertyChanged(nameof(Documents));
        }
    }

    /// <summary>
    /// Holds the two results of the parallel fetch in Load so they reach the UI continuation
    /// together.
    /// </summary>
    internal class CandidateCoversCommonData
    {
        public CandidateCoversData2022 CandidateCoversData2022 { get; set; }
        public CandidateCoverDirectories CandidateCoverDirectories { get; set; }

        public CandidateCoversCommonData(CandidateCoversData2022 candidateCoversData2022, CandidateCoverDirectories candidateCoverDirectories)
        {
            CandidateCoversData2022 = candidateCoversData2022;
            CandidateCoverDirectories = candidateCoverDirectories;
        }
    }
}
