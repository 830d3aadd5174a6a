/*
 * Criteria scoring view model that lists a CriteriaVoteByOfferVm for every non-deleted voting
 * source whose Result is true. Each entry is built from that offer's criteria vote and the shared
 * list of criteria offers. FillVm rebuilds the list from VotingData, and the Loaded command calls
 * it. Calculate may first save pending changes, then asks the voting service on a worker task to
 * compute offer criteria for the competition and session. Afterwards it calls LoadedAction on the
 * UI thread so the owner can reload the data.
 */
#region using

using DevExpress.Mvvm;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Common.WPF.Voting.Infrastructure.Services.Inerfaces;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Votings.Voting2022;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

#endregion

namespace Velvotra.Common.WPF.Voting.ViewModels.VoteCriteriaVms
{
    public class CriteriaVoteVm : BaseViewModel
    {
        #region Bool Properties

        private bool _allowEdit;
        public bool AllowEdit
        {
            get { return _allowEdit; }
            set
            {
                _allowEdit = value;
                OnPropertyChanged();
            }
        }

        private bool _isDataLoaded;
        public bool IsDataLoaded
        {
            get { return _isDataLoaded; }
            set
            {
                _isDataLoaded = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Properties

        public VotingData2022 VotingData { get; set; }
        public VotingDirectories VotingDirectories { get; set; }


        /// <summary>
        /// Called after every calculation, whether it succeeded or failed. When it is null, nothing
        /// follows the calculation.
        /// </summary>
        public Action LoadedAction { get; set; }

        #endregion

        #region Services

        public IVotingService VotingService { get; }

        public IVoteChecker VoteChecker { get; }

        public IMessageBoxService MessageBoxService { get; }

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
            FillVm();
        }

        #endregion

        #region CalculateCommand

        /// <summary>
        /// Команда CalculateCommand.
        /// </summary>
        private ICommand _CalculateCommand { get; set; }

        /// <summary>
        /// Предоставляет команду CalculateCommand.
        /// </summary>
        public ICommand CalculateCommand
        {
            get
            {
                if (_CalculateCommand == null)
                {
                    _CalculateCommand = new RelayCommand(OnCalculateCommandExecuted,
                        CanCalculateCommandExecute);
                }
                return _CalculateCommand;
            }
        }

        /// <summary>
        /// Определяет доступность команды CalculateCommand.
        /// </summary>
        private bool CanCalculateCommandExecute(Object arg)
        {
            // Depends only on AllowEdit, not on IsDataLoaded, so the command stays available while
            // a calculation is running.
            return AllowEdit;
        }

        /// <summary>
        /// Определяет исполнение команды CalculateCommand.
        /// </summary>
        private void OnCalculateCommandExecuted(Object obj)
        {
            Calculate();
        }

        #endregion

        #region Enumerable Properties

        public ObservableCollection<CriteriaVoteByOfferVm> Criteias { get; set; } =
            new ObservableCollection<CriteriaVoteByOfferVm>();

        #endregion

        #region Constructors

        /// <summary>
        /// Builds a single empty offer entry with no data and no services.
        /// </summary>
        public CriteriaVoteVm()
        {
            Criteias.Add(new CriteriaVoteByOfferVm());
        }

        public CriteriaVoteVm(VotingData2022 data, VotingDirectories directories, bool allowEdit,
            bool isDataLoaded, IVotingService votingService, IVoteChecker voteChecker, IMessageBoxService messageBoxService)
        {
            AllowEdit = allowEdit;
            IsDataLoaded = isDataLoaded;
            VotingService = votingService;
            VoteChecker = voteChecker;
            MessageBoxService = messageBoxService;
            VotingData = data;
            VotingDirectories = directories;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Requires VotingData and its CriteriaVoteData to be set, since both are dereferenced
        /// without null checks.
        /// </summary>
        public void FillVm()
        {
            Criteias.Clear();
            var offerCriterias = VotingData.CriteriaVoteData.CriteriaOffers;
            foreach (
                var successVoting in
                    VotingData.VotingSources.Where(x => !x.IsDeleted && x.Result == true)
                )
            {
                // Uses the first non-deleted vote for the offer. When none exists, a new
                // CriteriaVote is built from the source's offer id and names.
                var criteriaVote = VotingData.CriteriaVoteData.CriteriaVotes.FirstOrDefault(
                        x => !x.IsDeleted && x.OfferId == successVoting.OfferId) ?? new CriteriaVote
                {
                    OfferId = successVoting.OfferId,
                    CandidateName = successVoting.CandidateName,
                    CoverName = successVoting.CoverName
                };

                // Every offer gets the same criteria list, so each one shows one row per
                // criterion.
                Criteias.Add(new CriteriaVoteByOfferVm(criteriaVote, offerCriterias, AllowEdit));
            }
        }

        private void Calculate()
        {
            // needSave is true only when the data has changes and the user answers Yes. Answering
            // No, or having no message box service, runs the calculation without saving.
            var needSave = (VotingData?.IsChanged ?? false) && MessageBoxService?.Show("Есть несохраненные изменения. Сохранить?", "Внимание!",
                               MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
            // Validation applies only when saving; a failed check cancels the whole calculation.
            if (needSave && !VoteChecker.Check(VotingData))
            {
                return;
            }
            // The continuation does not set this flag back; LoadedAction is the only follow-up.
            IsDataLoaded = false;
            Task.Factory.StartNew(i =>
            {
                var data = (VotingData2022)i;
                // Save and calculation run in sequence on the same worker, so if the save throws,
                // the calculation is skipped and the task faults.
                if (needSave)
                {
                    VotingService.SaveVotingData(data);
                }
                // The ids come from the data object passed as task state, not from the holder view
                // model.
                VotingService.CalculateOfferCriteria(data.CompId, data.SessionTypeId);
            }, VotingData).ContinueWith(c =>
            {
                if (c.IsFaulted)
                {
                    MessageBoxService?.Show(c.Exception?.GetBaseException().Message, "Ошибка",
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
                // Runs after a failure too, so the owner reloads even when the save or calculation
                // failed.
                LoadedAction?.Invoke();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        #endregion
    }
}
