/*
 * Cover list for quotation queries in electronic form, and the parent of the electronic-auction
 * list. Construction marks every cover in the data as Allowed before any view models exist.
 * Deletion and member assignment also require a selected cover, the offer date is hidden, and the
 * second-voting flag starts true. It adds a command that opens the competition parameters through
 * the cover manager, and it re-notifies IsPrintVoucherVisible whenever visibility is refreshed.
 */
using System.Windows.Input;
using Velvotra.Common.WPF.ParticipantsApplications.Services;
using Velvotra.Common.WPF.ParticipantsApplications.Services.CandidateCoverVmFactories;
using Velvotra.Common.WPF.ParticipantsApplications.Services.Interfaces;
using Velvotra.Common.WPF.Tools.ViewModels;
using Velvotra.Security;
using Velvotra.Messages;
using Velvotra.Messages.Covers2022;
using DevExpress.Mvvm;

namespace Velvotra.Common.WPF.ParticipantsApplications.ViewModels.CandidateCoversVms
{
    public class QuotationQueryInElectronicFormCoversVm : CandidateCoversDataVm
    {

        public override bool AllowEditDocuments =>
            AllowEdit &&
            PermissionSet.LocalPermissions["QuotationQueryInElectronicForm", "EditCoverDocuments"];

        /// <summary>
        /// Also requires a selection. Example: not read-only, Hold permission granted, no selected
        /// cover gives false.
        /// </summary>
        public override bool AllowDeleteOrder => AllowEditCovers && AllowSendCovers && AllowEdit && SelectedCover != null;

        public override bool AllowAssignMember => AllowEditCovers && AllowEdit && SelectedCover != null;

        /// <summary>
        /// A get-only auto-property set once; ElectronicAuctionCoversVm overrides it with its own
        /// constant.
        /// </summary>
        public override int OfferSessionTypeId { get; } = 55;

        public override bool OfferDateIsVisible => false;

        private bool _isSecondVotingChecked = true;
        public override bool IsSecondVotingChecked
        {
            get => _isSecondVotingChecked;
            set
            {
                _isSecondVotingChecked = value;
                OnPropertyChanged();
            }
        }

        private double _widthVoting;
        /// <summary>
        /// The setter raises the notification on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public double WidthVoting
        {
            get => _widthVoting;
            set
            {
                _widthVoting = value;
                OnPropertyChanged(nameof(WidthVoting));
            }
        }

        private ICommand _ShowCompetitionCardCommand;

        public ICommand ShowCompetitionCardCommand
        {
            get
            {
                if (_ShowCompetitionCardCommand != null)
                    return _ShowCompetitionCardCommand;

                return _ShowCompetitionCardCommand = new RelayCommand(OnShowCompetitionCardCommandExecuted, CanShowCompetitionCardCommandExecute);
            }
        }

        private bool CanShowCompetitionCardCommandExecute(object arg)
        {
            return true;
        }

        private void OnShowCompetitionCardCommandExecuted(object obj)
        {
            CandidateCoverManager.ShowCompetitionParameters();
        }

        private ICommand _DiscardHistoryCommand;

        public ICommand DiscardHistoryCommand
        {
            get
            {
                if (_DiscardHistoryCommand != null)
                    return _DiscardHistoryCommand;

                return _DiscardHistoryCommand = new RelayCommand(OnDiscardHistoryCommandExecuted, CanDiscardHistoryCommandExecute);
            }
        }

        private bool CanDiscardHistoryCommandExecute(object arg)
        {
            return true;
        }

        private void OnDiscardHistoryCommandExecuted(object obj)
        {
        }

        public QuotationQueryInElectronicFormCoversVm(CandidateCoversData2022 candidateCoversData, CandidateCoverDirectories candidateCoverDirectories,
            CoverVmFactory coverVmFactory, IOpenVotingService openVotingService, ICandidateCoverManager candidateCoverManager, IMessageBoxService messageBoxService = null)
            : base(candidateCoversData, candidateCoverDirectories, coverVmFactory, openVotingService, candidateCoverManager, messageBoxService)
        {
            // Runs after the base constructor has stored the data, so CandidateCoversData is
            // already set. Each cover message gets Allowed = true before FillVm builds view models
            // from them.
            CandidateCoversData.Covers.ForEach(x => x.Allowed = true);
        }

        public override void RefreshVisibilityAndAvailability()
        {
            base.RefreshVisibilityAndAvailability();

            // The base method does not raise IsPrintVoucherVisible, so this override adds it.
            OnPropertyChanged(nameof(IsPrintVoucherVisible));
        }

    }
}
