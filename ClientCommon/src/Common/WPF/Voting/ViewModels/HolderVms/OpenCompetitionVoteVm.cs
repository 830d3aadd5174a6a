/*
 * Holder view model for an open competition vote that shows a VoteVm and a CriteriaVoteVm side by
 * side. After each load or save, FillVM rebuilds both children. It also wires VoteVm result
 * changes to recompute whether the criteria panel is visible, and gives the criteria view model
 * the base Loaded method so it can reload everything after a calculation. The overridden setters
 * forward AllowEdit to VoteVm and IsDataLoaded to both children.
 */
#region using

using DevExpress.Mvvm;
using Velvotra.Common.WPF.Voting.Infrastructure.Services.Inerfaces;
using Velvotra.Common.WPF.Voting.ViewModels.VoteCriteriaVms;
using Velvotra.Common.WPF.Voting.ViewModels.VoteVms;
using Velvotra.Messages.Entities;
using Velvotra.Security;
using System.Linq;

#endregion

namespace Velvotra.Common.WPF.Voting.ViewModels.HolderVms
{
    public class OpenCompetitionVoteVm : BaseVoteVm
    {
        #region Bool Properties

        /// <summary>
        /// Starts from the local permission check; SetVM replaces it with !IsReadOnly after each
        /// successful load.
        /// </summary>
        private bool _allowEdit = PermissionSet.LocalPermissions["Competition", "Hold"];

        public override bool AllowEdit
        {
            get { return _allowEdit; }
            set
            {
                _allowEdit = value;
                OnPropertyChanged();
                if (VoteVm != null)
                {
                    VoteVm.AllowEdit = AllowEdit;
                }
            }
        }

        private bool _isDataLoaded;

        public override bool IsDataLoaded
        {
            get { return _isDataLoaded; }
            set
            {
                _isDataLoaded = value;
                OnPropertyChanged();
                if(VoteVm != null)
                {
                    VoteVm.IsDataLoaded = IsDataLoaded;
                }
                if (CriteriaVoteVm != null)
                {
                    CriteriaVoteVm.IsDataLoaded = IsDataLoaded;
                }
            }
        }

        /// <summary>
        /// Set to true by every SaveChanges call, including calls the vote checker rejects. Nothing
        /// in this class resets it.
        /// </summary>
        public bool AfterSave { get; set; }

        #endregion
        #region Properties

        /// <summary>
        /// Starts as a non-editable, not-loaded VoteVm so the property is not null before the first
        /// load completes.
        /// </summary>
        private VoteVm _voteVm = new VoteVm
        {
            IsDataLoaded = false,
            AllowEdit = false
        };

        public VoteVm VoteVm
        {
            get => _voteVm;
            set
            {
                _voteVm = value;
                OnPropertyChanged();
            }
        }

        private CriteriaVoteVm _criteriaVoteVm;

        public CriteriaVoteVm CriteriaVoteVm
        {
            get => _criteriaVoteVm;
            set
            {
                _criteriaVoteVm = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Visible until the first FillVM computes the real value.
        /// </summary>
        private bool _criteriaIsVisible = true;

        public bool CriteriaIsVisible
        {
            get => _criteriaIsVisible;
            set
            {
                _criteriaIsVisible = value;
                OnPropertyChanged();
            }
        }

        #endregion

        public OpenCompetitionVoteVm(int competitionId, int sessionTypeId, IMessageBoxService messageBoxService,
            IVotingService votingService, bool isReadOnly) : base(competitionId, sessionTypeId, messageBoxService,
            votingService, isReadOnly)
        {

        }

        protected override void FillVM()
        {
            // Each change of a voting result re-evaluates whether the criteria panel should be
            // shown.
            VoteVm = new VoteVm(VotingData, VotingDirectories, VotingService, AllowEdit, IsDataLoaded)
            {
                ResultChanged = RefreshCriteriaVisibility
            };
            // LoadedAction points at the base Loaded method, so a criteria calculation ends with a
            // full reload that calls FillVM again and replaces both children.
            CriteriaVoteVm = new CriteriaVoteVm(VotingData, VotingDirectories, AllowEdit, IsDataLoaded, VotingService, VoteChecker,MessageBoxService)
            {
                LoadedAction = Loaded
            };
            // Called explicitly because the CriteriaVoteVm constructor does not build its rows.
            CriteriaVoteVm.FillVm();
            RefreshCriteriaVisibility();
        }

        private void RefreshCriteriaVisibility()
        {
            // The panel is shown only when at least one criteria offer exists and at least one
            // voting source has Result true. For example, two offers and no source with Result
            // true means the panel is hidden.
            CriteriaIsVisible = VotingData.CriteriaVoteData?.CriteriaOffers?.Any() == true &&
                                VotingData.VotingSources.Any(x => x.Result == true);
        }

        /// <summary>
        /// Flags the save attempt before the base method validates and saves.
        /// </summary>
        protected override void SaveChanges()
        {
            AfterSave = true;
            base.SaveChanges();
        }
    }
}
