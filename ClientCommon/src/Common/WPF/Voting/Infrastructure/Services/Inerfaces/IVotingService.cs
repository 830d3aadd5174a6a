/*
 * Declares voting data access: load and save VotingData2022, load directories from the same
 * VotingLoadData, plus result calculations.
 */
using Velvotra.Common.WPF.Voting.ViewModels.VoteVms;
using Velvotra.Messages.Entities.Votings.Voting2022;
using Velvotra.Common.WPF.Voting.ViewModels.HolderVms;

namespace Velvotra.Common.WPF.Voting.Infrastructure.Services.Inerfaces
{
    public interface IVotingService
    {
        VotingData2022 LoadVotingData(VotingLoadData data);
        /// <summary>
        /// Returns a VotingData2022, so callers get back the object produced by the save.
        /// </summary>
        VotingData2022 SaveVotingData(VotingData2022 data);
        VotingDirectories LoadVotingDirectories(VotingLoadData data);
        void SetCommonResult(VotingSourceVm votingSource);
        void CalculateOfferCriteria(int competitionId, int sessionTypeId);
    }
}
