using Velvotra.Common.WPF.Voting.Infrastructure.Services;
using Velvotra.Common.WPF.Voting.ViewModels.HolderVms;
using Velvotra.Common.WPF.Voting.ViewModels.VoteVms;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Votings;
using Velvotra.Messages.Entities.Votings.Voting2022;
using Xunit;

namespace Velvotra.Tests.CRF
{
    public class VoteVmTests
    {
        [Fact]
        public void CommissionVotesDecideAdmissionByMajority()
        {
            var source = new VotingSource { VotingSourceType = VotingSourceType.Voiting, CandidateName = "ООО Ромашка" };
            for (int i = 0; i < 3; i++)
                source.Votings.Add(new VotingRow());
            var data = new VotingData2022();
            data.VotingSources.Add(source);
            int changed = 0;
            var vm = new VoteVm(data, new VotingDirectories(), new VotingService(null), true, true) { ResultChanged = () => changed++ };
            var sourceVm = Assert.Single(vm.VotingSources);

            sourceVm.SetVote(source.Votings[0], true);
            sourceVm.SetVote(source.Votings[1], true);
            sourceVm.SetVote(source.Votings[2], false);
            Assert.True(sourceVm.Result);

            sourceVm.SetVote(source.Votings[1], false);
            Assert.False(sourceVm.Result);
            Assert.Equal(4, changed);
        }
    }
}
