/*
 * Base view model for a voting window: it loads one competition session's voting data and
 * directories in the background, lets the user save or reload them, and closes the window with a
 * dialog result. The Loaded command or Refresh runs two service loads in parallel. A UI-thread
 * continuation then passes the results to SetVM, which sets the edit and loaded flags and calls
 * the subclass's FillVM. SaveChanges validates with the vote checker, saves on a worker task and
 * feeds the returned data back through SetVM. IsDataLoaded is false while a load or save is
 * running, and it gates the Refresh and Save commands.
 */
using DevExpress.Mvvm;
using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Common.WPF.Voting.Infrastructure.Services.Inerfaces;
using Velvotra.Common.WPF.Voting.Infrastructure.Services.VoteCheckers;
using Velvotra.Messages.Entities.Votings.Voting2022;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Velvotra.Common.WPF.Voting.ViewModels.HolderVms
{
    /// <summary>
    /// Subclasses build their child view models in FillVM, which runs on the UI thread after each
    /// successful load or save, once VotingData, VotingDirectories and both flags are already set.
    /// </summary>
    public abstract class BaseVoteVm : BaseViewModel

    {
        


        #region Bool Properties

        private bool _allowEdit;
        /// <summary>
        /// Virtual so subclasses can push the value down to their child view models. SetVM sets it
        /// from !IsReadOnly, and it gates both SaveCommand and the unsaved-changes prompt in Close.
        /// </summary>
        public virtual bool AllowEdit
        {
            get { return _allowEdit; }
            set
            {
                _allowEdit = value;
                OnPropertyChanged();
            }
        }

        private bool _isDataLoaded;
        /// <summary>
        /// False while a load or save is in progress. It is set back to true after success and also
        /// after failure, so the commands it gates become available again.
        /// </summary>
        public virtual bool IsDataLoaded
        {
            get { return _isDataLoaded; }
          set
            {
                _isDataLoaded = value;
                OnPropertyChanged();
            }
         }

        /// <summary>
        /// Becomes the window's DialogResult in CloseWindow. SaveChanges sets it before the save
        /// starts and restores the earlier value if the save fails, so it reports whether a save
        /// was started and not rolled back.
        /// </summary>
        protected bool WasSaved { get; set; }
        #endregion




        protected BaseVoteVm(int competitionId, int sessionTypeId, IMessageBoxService messageBoxService,
            IVotingService votingService, bool isReadOnly)
        {
            CompetitionId = competitionId;
            SessionTypeId = sessionTypeId;
            MessageBoxService = messageBoxService;
            // The checker gets the same message box service as this view model; SaveChanges
            // consults it before any save.
            VoteChecker = VoteCheckerFactory.GetVoteCheckerFactory(MessageBoxService);
            VotingService = votingService;
            IsReadOnly = isReadOnly;
        }

        #region Properties

        public int CompetitionId { get; }
        public int SessionTypeId { get; }

        /// <summary>
        /// Replaced on every successful load or save; its IsChanged flag decides whether Save,
        /// Close and Refresh act or prompt.
        /// </summary>
        public VotingData2022 VotingData { get; set; }

        public VotingDirectories VotingDirectories { get; set; }

        #endregion
        #region Services

        public IMessageBoxService MessageBoxService { get; }

        public IVoteChecker VoteChecker { get; }

        public IVotingService VotingService { get; }

        /// <summary>
        /// Fixed at construction. Each SetVM turns it into AllowEdit, so a read-only instance ends
        /// up with AllowEdit false after every load, whatever AllowEdit was before.
        /// </summary>
        public bool IsReadOnly{ get; }
        #endregion

        #region LoadedCommand

        /// <summary>
        /// Команда LoadedCommand.
        /// </summary>
        private ICommand _LoadedCommand { get; set; }

        /// <summary>
        /// Предоставляет команду LoadedCommand.
        /// </summary>
        public ICommand LoadedCommand
        {
            get
            {
                // Created on first read, so every binding gets the same command instance.
                if (_LoadedCommand == null)
                {
                    _LoadedCommand = new RelayCommand(OnLoadedCommandExecuted, CanLoadedCommandExecute);
                }
                return _LoadedCommand;
            }
        }

        /// <summary>
        /// Определяет доступность команды LoadedCommand.
        /// </summary>
        private bool CanLoadedCommandExecute(Object arg)
        {
            return true;
        }

        /// <summary>
        /// Определяет исполнение команды LoadedCommand.
        /// </summary>
        private void OnLoadedCommandExecuted(Object obj)
        {
            Loaded();
        }

        #endregion

        #region RefreshDataCommand

        /// <summary>
        /// Команда RefreshDataCommand.
        /// </summary>
        private ICommand _RefreshDataCommand { get; set; }

        /// <summary>
        /// Предоставляет команду RefreshDataCommand.
        /// </summary>
        public ICommand RefreshDataCommand
        {
            get
            {
                if (_RefreshDataCommand == null)
                {
                    _RefreshDataCommand = new RelayCommand(OnRefreshDataCommandExecuted, CanRefreshDataCommandExecute);
                }
                return _RefreshDataCommand;
            }
        }

        /// <summary>
        /// Определяет доступность команды RefreshDataCommand.
        /// </summary>
        private bool CanRefreshDataCommandExecute(Object arg)
        {
            // Refresh is offered only when no load or save is running. Because a failed load also
            // sets IsDataLoaded to true, the user can retry after an error.
            return IsDataLoaded;
        }

        /// <summary>
        /// Определяет исполнение команды RefreshDataCommand.
        /// </summary>
        private void OnRefreshDataCommandExecuted(Object obj)
        {
            Refresh();
        }

        #endregion

        #region SaveCommand

        /// <summary>
        /// Команда SaveCommand.
        /// </summary>
        private ICommand _SaveCommand { get; set; }

        /// <summary>
        /// Предоставляет команду SaveCommand.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_SaveCommand == null)
                {
                    _SaveCommand = new RelayCommand(OnSaveCommandExecuted, CanSaveCommandExecute);
                }
                return _SaveCommand;
            }
        }

        /// <summary>
        /// Определяет доступность команды SaveCommand.
        /// </summary>
        private bool CanSaveCommandExecute(Object arg)
        {
            // Saving needs both edit rights and no background operation in progress, which
            // prevents a second save from starting while one is pending.
            return AllowEdit && IsDataLoaded;
        }

        /// <summary>
        /// Определяет исполнение команды SaveCommand.
        /// </summary>
        private void OnSaveCommandExecuted(Object obj)
        {
            Save();
        }

        #endregion

        #region CloseCommand

        /// <summary>
        /// Указывает, отображено ли окно. True - если окно закрыто.
        /// </summary>
        public bool IsClosed { get; set; }

        /// <summary>
        /// Команда CloseCommand.
        /// </summary>
        private ICommand _CloseCommand { get; set; }

        /// <summary>
        /// Предоставляет команду CloseCommand.
        /// </summary>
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

        /// <summary>
        /// Определяет доступность команды CloseCommand.
        /// </summary>
        private bool CanCloseCommandExecute(Object arg)
        {
            // Once CloseWindow sets IsClosed, the command reports itself unavailable, so it cannot
            // run twice.
            return !IsClosed;
        }

        /// <summary>
        /// Определяет исполнение команды CloseCommand.
        /// </summary>
        private void OnCloseCommandExecuted(Object obj)
        {
            Close();
        }

        #endregion


        #region Methods

        /// <summary>
        /// Must be called on a thread with a synchronization context, because
        /// TaskScheduler.FromCurrentSynchronizationContext throws InvalidOperationException when
        /// there is none. The continuation then runs on that same thread.
        /// </summary>
        protected virtual void Loaded()
        {
            // Cleared first so that Save and Refresh are disabled for the whole load.
            IsDataLoaded = false;
            // The ids are wrapped in VotingLoadData and passed as task state, so the inner loads
            // use the values read at this moment.
            Task.Factory.StartNew(id =>
            {
                var votingDataTask = Task.Factory.StartNew(i => 
                    VotingService.LoadVotingData((VotingLoadData)i), id);
                var votingDirectoriesTask = Task.Factory.StartNew(i => 
                    VotingService.LoadVotingDirectories((VotingLoadData)i), id);
                // Both loads must finish before VotingCommonData is built; if either fails,
                // the continuation reports the error.
                Task.WaitAll(votingDataTask,votingDirectoriesTask);
                return new VotingCommonData(votingDataTask.Result,votingDirectoriesTask.Result);
            }, new VotingLoadData(CompetitionId, SessionTypeId)).ContinueWith(c =>
            {
                // If either load threw, the outer task is faulted. GetBaseException unwraps the
                // aggregate wrappers to the underlying exception, and its message is what the user
                // sees.
                if (c.IsFaulted)
                {
                    // On failure, the previous VotingData and VotingDirectories stay as they were
                    // (null on a first load), and only the flag is restored.
                    IsDataLoaded = true;
                    MessageBoxService?.Show(c.Exception.GetBaseException().Message, "Ошибка",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                // Successful results go through SetVM on the UI thread, which rebuilds the
                // subclass's child view models.
                SetVM(c.Result.VotingData,c.Result.VotingDirectories);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// The order matters: flags and data are set before FillVM, so the subclass reads the new
        /// VotingData and the final AllowEdit and IsDataLoaded values when building its children.
        /// </summary>
        protected void SetVM(VotingData2022 data, VotingDirectories directories)
        {
            AllowEdit = !IsReadOnly;
            VotingData = data;
            VotingDirectories = directories;
            IsDataLoaded = true;
            FillVM();
        }

        protected abstract void FillVM();

        protected void Save()
        {
            // Does nothing, and shows no message, when there is no data or IsChanged is not true.
            if(VotingData?.IsChanged == true)
            {
                SaveChanges();
            }
        }

        /// <summary>
        /// Virtual so subclasses can mark a save attempt before delegating here.
        /// </summary>
        protected virtual void SaveChanges()
        {
            // A rejected check leaves every flag and WasSaved untouched.
            if (!VoteChecker.Check(VotingData))
            {
                return;
            }
            // Remembers the old value for rollback. For example, if the first save fails, WasSaved
            // goes back to false and the window later closes with DialogResult false.
            var wasSaved = WasSaved;
            WasSaved = true;
            IsDataLoaded = false;
            // The current VotingData object is passed as task state, so the save works on the
            // instance held at this moment.
            Task.Factory.StartNew(i => VotingService.SaveVotingData((VotingData2022)i), VotingData)
                .ContinueWith(c =>
                {
                    if (c.IsFaulted)
                    {
                        WasSaved = wasSaved;
                        IsDataLoaded = true;
                        MessageBoxService?.Show(c.Exception.GetBaseException().Message, "Ошибка",
                            MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    // The data returned by the service replaces VotingData, while the directories
                    // are kept, and the children are rebuilt through SetVM.
                    SetVM(c.Result, VotingDirectories);
                }, TaskScheduler.FromCurrentSynchronizationContext());

        }

        protected void Close()
        {
            if (AllowEdit)
            {
                // The prompt appears only when editing is allowed and the data has changes. With a
                // null MessageBoxService the comparison is false and nothing is saved.
                if(VotingData?.IsChanged == true && MessageBoxService?.Show("Есть не сохраненные изменения. Сохранить?",
                       "Внимание", MessageBoxButton.YesNo, MessageBoxImage.Question) ==
                   MessageBoxResult.Yes)
                {
                    // SaveChanges sets WasSaved to true before starting its background task when
                    // the check passes, so the CloseWindow call below already reads it as true.
                    SaveChanges();
                }
            }
            CloseWindow();
        }

        /// <summary>
        /// Marks the view model closed, detaches its own handler from AfterLoad and, if a current
        /// window exists, hands it WasSaved as the dialog result.
        /// </summary>
        protected void CloseWindow()
        {
            IsClosed = true;
            AfterLoad -= CloseWindow;
            if (ApplicationExstension.CurrentWindow != null)
            {
                ApplicationExstension.CurrentWindow.DialogResult = WasSaved;
            }
        }

        protected void Refresh()
        {
            // With unsaved changes, anything but a Yes answer cancels the reload. This includes a
            // null MessageBoxService, because null is not equal to Yes.
            if(VotingData?.IsChanged == true &&
               MessageBoxService?.Show("Есть несохраненные изменения! Продолжить?", "Предупреждение",
                   MessageBoxButton.YesNo, MessageBoxImage.Question) !=
               MessageBoxResult.Yes)
            {
                return;
            }
            // A reload discards unsaved edits, since SetVM replaces VotingData with freshly loaded
            // data.
            Loaded();
        }

        #endregion

        public event Action AfterLoad;
    }

    /// <summary>
    /// Immutable pair of competition and session ids, passed as task state to both load calls.
    /// </summary>
    public class VotingLoadData
    {


        public VotingLoadData(int competitionId, int sessionTypeId)
        {
            CompetitionId = competitionId;
            SessionTypeId = sessionTypeId;
        }


        public int CompetitionId { get; }
        public int SessionTypeId { get; }

    }

    /// <summary>
    /// Carries both load results from the worker task to the UI-thread continuation in Loaded.
    /// </summary>
    class VotingCommonData{
        public VotingCommonData(VotingData2022 votingData, VotingDirectories votingDirectories)
        {
            VotingData = votingData;
            VotingDirectories = votingDirectories;
        }


        public VotingData2022 VotingData { get; set; }

        public VotingDirectories VotingDirectories { get; set; }
    }
}
