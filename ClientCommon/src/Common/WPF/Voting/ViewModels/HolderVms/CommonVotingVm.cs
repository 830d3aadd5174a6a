/*
 * Holder view model that shows a single VoteVm and keeps that child's AllowEdit and IsDataLoaded
 * in step with its own. FillVM creates a new VoteVm after each successful load or save, and the
 * overridden setters forward any later flag changes to it.
 */
#region using

using DevExpress.Mvvm;
using Velvotra.Common.WPF.Voting.Infrastructure.Services.Inerfaces;
using Velvotra.Common.WPF.Voting.ViewModels.VoteVms;
using Velvotra.Security;

#endregion

namespace Velvotra.Common.WPF.Voting.ViewModels.HolderVms
{
    public class CommonVotingVm : BaseVoteVm
    {


        #region Bool Properties

        /// <summary>
        /// Starts from the local permission check, but SetVM overwrites it with !IsReadOnly after
        /// each successful load.
        /// </summary>
        private bool _allowEdit = PermissionSet.LocalPermissions["Competition", "Hold"];

        public override bool AllowEdit
        {
            get { return _allowEdit; }
            set
            {
                _allowEdit = value;
                OnPropertyChanged();
                // VoteVm is null until the first FillVM, so changes made before then are kept only
                // in this view model.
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
            }
        }

        #endregion

        #region Properties

        private VoteVm _voteVm;

        public VoteVm VoteVm
        {
            get => _voteVm;
            set
            {
                _voteVm = value;
                OnPropertyChanged();
            }
        }

        #endregion

        public CommonVotingVm(int competitionId, int sessionTypeId, IMessageBoxService messageBoxService, IVotingService votingService, bool isReadOnly) : base(competitionId, sessionTypeId, messageBoxService, votingService, isReadOnly)
        {

        }

        protected override void FillVM()
        {
            // SetVM has already set AllowEdit and IsDataLoaded to true or to their final values,
            // so the new VoteVm starts with the current flags.
            VoteVm = new VoteVm(VotingData, VotingDirectories,VotingService,AllowEdit, IsDataLoaded);
        }


    }
}
