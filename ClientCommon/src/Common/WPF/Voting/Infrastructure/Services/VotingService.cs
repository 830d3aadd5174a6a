// Written from its callers: the 2022 voting service (CandidateCoversDataVmFactory, BaseVoteVm, CriteriaVoteVm) over the TransportClient voting calls.
using System.Linq;
using DevExpress.Mvvm;
using Velvotra.Common.WPF.Voting.Infrastructure.Services.Inerfaces;
using Velvotra.Common.WPF.Voting.ViewModels.HolderVms;
using Velvotra.Common.WPF.Voting.ViewModels.VoteVms;
using Velvotra.Messages.Entities.Votings.Voting2022;

namespace Velvotra.Common.WPF.Voting.Infrastructure.Services
{
    /// <summary>
    /// Loading, saving and criteria calculation go straight to the ServerProxyCommon singleton;
    /// only SetCommonResult is computed on the client.
    /// </summary>
    public class VotingService : IVotingService
    {
        /// <summary>
        /// Held for callers; none of the methods here use it.
        /// </summary>
        public IMessageBoxService MessageBoxService { get; }

        public VotingService(IMessageBoxService messageBoxService)
        {
            MessageBoxService = messageBoxService;
        }

        /// <summary>
        /// Competition and session type from the load data select the voting, so data must not be
        /// null.
        /// </summary>
        public VotingData2022 LoadVotingData(VotingLoadData data)
        {
            return ServerProxyCommon.Instance.GetVotingData2022(data.CompetitionId, data.SessionTypeId);
        }

        /// <summary>
        /// Returns whatever the server sends back, not the instance passed in.
        /// </summary>
        public VotingData2022 SaveVotingData(VotingData2022 data)
        {
            return ServerProxyCommon.Instance.SaveVotingData2022(data);
        }

        public VotingDirectories LoadVotingDirectories(VotingLoadData data)
        {
            return ServerProxyCommon.Instance.GetVotingDirectories(data.CompetitionId, data.SessionTypeId);
        }

        /// <summary>
        /// Общий результат: допустить, если голосов "за" больше, чем "против"
        /// </summary>
        public void SetCommonResult(VotingSourceVm votingSource)
        {
            var votes = votingSource.Votings;
            // Null votes count on neither side, and a tie (including no votes at all) gives false.
            // Example: 3 for, 2 against and 1 null gives 3 > 2, so true; 2 for and 2 against gives
            // false.
            votingSource.Source.EnableComp = votes.Count(x => x.VoteResult == true) > votes.Count(x => x.VoteResult == false);
        }

        /// <summary>
        /// The calculation runs on the server and nothing comes back, so results are seen only
        /// through a later load.
        /// </summary>
        public void CalculateOfferCriteria(int competitionId, int sessionTypeId)
        {
            ServerProxyCommon.Instance.CalculateOfferCriteriaData2022(competitionId, sessionTypeId);
        }
    }
}
