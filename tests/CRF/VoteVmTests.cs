/*
 * Tests the voting view models over VotingData2022. VoteVm is expected to decide admission by a
 * majority of member votes and to call ResultChanged on each vote. A view model loaded the way the
 * window loads it is expected to show member names, write the result back to the source, reveal
 * the criteria and leave the data marked as changed.
 */
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common.WPF.Voting.Infrastructure.Services;
using Velvotra.Common.WPF.Voting.ViewModels.HolderVms;
using Velvotra.Common.WPF.Voting.ViewModels.VoteVms;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Votings;
using Velvotra.Messages.Entities.Votings.Voting2022;
using Velvotra.Messages.Votings;
using Velvotra.Security;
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
            // ResultChanged only counts calls, and the four SetVote calls below are expected to
            // raise it four times.
            var vm = new VoteVm(data, new VotingDirectories(), new VotingService(null), true, true) { ResultChanged = () => changed++ };
            var sourceVm = Assert.Single(vm.VotingSources);

            sourceVm.SetVote(source.Votings[0], true);
            sourceVm.SetVote(source.Votings[1], true);
            sourceVm.SetVote(source.Votings[2], false);
            // Two yes votes against one no make a majority, so the candidate is admitted.
            Assert.True(sourceVm.Result);

            sourceVm.SetVote(source.Votings[1], false);
            // With the second vote switched to no, the count is one yes against two no, and the
            // result becomes false.
            Assert.False(sourceVm.Result);
            Assert.Equal(4, changed);
        }

        [Fact]
        public void MemberVoteInWindowAdmitsOfferShowsCriteriaAndLeavesChangesToSave()
        {
            // Sets the static permission set to an empty one before the view model is built; it is
            // not restored afterwards.
            PermissionSet.LocalPermissions = new PermissionSet(new KeyValuePair<string, string>[0]);
            var source = new VotingSource { VotingSourceType = VotingSourceType.Voiting };
            source.Votings.Add(new VotingRow { CompetitionWorkGroupId = 3 });
            var data = new VotingData2022();
            data.VotingSources.Add(source);
            data.ComissionMembers.Add(new ComissionMember(3) { Name = "Иванов" });
            data.CriteriaVoteData.CriteriaOffers.Add(new OfferCriteria());
            // The built data is accepted first, so the IsChanged check at the end is about the
            // vote alone.
            data.ApplyChanges();
            var vm = new LoadedVoteVm(data);
            Assert.False(vm.CriteriaIsVisible);

            var vote = vm.VoteVm.VotingSources.Single().MemberVotes.Single();
            Assert.Equal("Иванов", vote.MemberName);
            vote.Vote = true;

            // One member voting yes is a majority of one, so the source itself is marked admitted.
            Assert.True(source.Result);
            Assert.True(vm.CriteriaIsVisible);
            Assert.True(vm.VotingData.IsChanged);
        }

        // данные ставятся, как их ставит загрузка окна (BaseVoteVm.Loaded вызывает SetVM из задачи)
        private class LoadedVoteVm : OpenCompetitionVoteVm
        {
            public LoadedVoteVm(VotingData2022 data) : base(1, 2, null, new VotingService(null), false)
            {
                SetVM(data, new VotingDirectories());
            }
        }
    }
}
