/*
 * Cover list for the OK20 procedure, built directly on the common base. It adds the OK20 document
 * permission, fixed session type ids for covers, offers and final offers, a title suffix and
 * voting-part flags. Two of those flags depend on whether any cover exists, so FillVm and
 * RefreshAfterAddOrder re-raise notifications for the flags they can change.
 */
using Velvotra.Common.WPF.ParticipantsApplications.Services;
using Velvotra.Common.WPF.ParticipantsApplications.Services.CandidateCoverVmFactories;
using Velvotra.Common.WPF.ParticipantsApplications.Services.Interfaces;
using Velvotra.Common.WPF.ParticipantsApplications.ViewModels.CandidateCoversVms.CoverVMs;
using Velvotra.Messages;
using Velvotra.Messages.Covers2022;
using Velvotra.Security;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm;

namespace Velvotra.Common.WPF.ParticipantsApplications.ViewModels.CandidateCoversVms
{
    public class OK20CoversVm : CandidateCoversDataVm
    {
        public OK20CoversVm(
            CandidateCoversData2022 candidateCoversData,
            CandidateCoverDirectories candidateCoverDirectories,
            CoverVmFactory coverVmFactory,
            IOpenVotingService openVotingService,
            ICandidateCoverManager candidateCoverManager,
            IMessageBoxService messageBoxService = null)
            : base(candidateCoversData, candidateCoverDirectories, coverVmFactory, openVotingService, candidateCoverManager, messageBoxService)
        {
        }

        public List<VoteRejectReason> OfferItogRejectReasons => CandidateCoverDirectories?.OfferItogRejectReasons;

        public override bool AllowEditDocuments =>
          AllowEdit && PermissionSet.LocalPermissions["OK20", "EditCoverDocuments"];

        public override int OfferSessionTypeId => 59;

        public override string AdditionalToTitle
        {
            get
            {
                // A null CandidateCoversData makes the condition false through ?? and gives an
                // empty suffix; otherwise the suffix appears only when CompetitionCh19St48 is
                // true.
                if (CandidateCoversData?.Competition.CompetitionCh19St48 ?? false)
                    return " (конкурс проводится в соответствии с ч. 19 ст. 48 Закона № 44-ФЗ)";

                return string.Empty;
            }
        }

        public int CoverSessionTypeId => 58;

        public int OfferItogSessionTypeId => 60;

        public override bool OfferDateIsVisible => true;

        

        public bool AllowVoteByFirstParts => Covers.Any();

        public bool AllowVoteBySecondParts => Covers.Any();

        public bool AllowVoteByThirdParts => true;

        /// <summary>
        /// Compares with false, so null data gives null == false, which is false and hides the
        /// first part. Only an explicit false shows it.
        /// </summary>
        public bool FirstPartIsVisible => CandidateCoversData?.Competition.CompetitionCh19St48 == false;

        public override void FillVm()
        {
            base.FillVm();
            OnPropertyChanged(nameof(FirstPartIsVisible));
        }

        /// <summary>
        /// Covers.Any() can turn from false to true after an add, so both voting flags are
        /// re-notified.
        /// </summary>
        public override void RefreshAfterAddOrder()
        {
            base.RefreshAfterAddOrder();
            OnPropertyChanged(nameof(AllowVoteByFirstParts));
            OnPropertyChanged(nameof(AllowVoteBySecondParts));
        }
    }
}
