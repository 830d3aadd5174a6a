/*
 * Tests the voting extensions' Calculate on vote arrays, where the test names read 1 as for, -1 as
 * against and 0 as abstaining. It also tests DynamicDictionary, the voting row that keeps its
 * column order and returns null for a cell that was never set.
 */
using System.Linq;
using CompetiotionOrdersLibrary.Tools;
using Velvotra.Messages.Votings;
using Xunit;

namespace Velvotra.Tests.Plugins
{
    /// <summary>
    /// Правила голосования комиссии, на которых стоят CalculateCurrentVoting* и UpdateVotingLotData* расширений 005-021
    /// (сами расширения под Mono не создаются: их поля - окна WPF).
    /// </summary>
    public class VotingRulesTests
    {
        [Fact]
        public void CandidateAccess_MajorityAgainst_RejectsWithDefaultReason()
        {
            var voting = new Voting { Extension = new CandidateAccessVotingExtension(1, 0, string.Empty, true) };
            voting.Results[10] = -1;
            voting.Results[11] = -1;
            voting.Results[12] = 1;

            // The votes are the Results values: -1, -1 and 1, which is two against and one for.
            voting.Extension.Calculate(voting.Results.Select(result => result.Value).ToArray());

            var extension = (CandidateAccessVotingExtension)voting.Extension;
            Assert.False(extension.Allowed);
            // After a majority against, RG3 is expected to be 10 and the text to be "Нет".
            Assert.Equal(10, extension.RG3);
            Assert.Equal("Нет", extension.Text);
        }

        [Fact]
        public void CandidateAccess_Tie_KeepsDecision()
        {
            var extension = new CandidateAccessVotingExtension(1, 7, "отказ", false);

            // One for, one against and one 0 make a tie, so Allowed and RG3 are expected to keep
            // their constructed values, false and 7.
            extension.Calculate(new[] { 1, -1, 0 });

            Assert.False(extension.Allowed);
            Assert.Equal(7, extension.RG3);
        }

        [Fact]
        public void Offer_MajorityFor_AcceptsAndClearsReason()
        {
            var extension = new OfferVotingExtension(1, 4, "отклонено", "REJECTED");

            // Two for and one against: the status becomes "ACCEPTED" and RG3 is cleared to 0.
            extension.Calculate(new[] { 1, 1, -1 });

            Assert.Equal("ACCEPTED", extension.Status);
            Assert.Equal(0, extension.RG3);
            Assert.Equal("Да", extension.Text);
        }

        [Fact]
        public void VotingRow_UnsetCell_IsNotVoted_ColumnsKeepOrder()
        {
            var row = new DynamicDictionary();
            row.SetValue("UserId", 5);
            row.SetValue("№1", true);
            // Setting UserId again replaces its value and does not add a second column.
            row.SetValue("UserId", 6);

            // Reading a key that was never set gives null rather than an error.
            Assert.Null(row.GetValue("№2"));
            Assert.Equal(new[] { "UserId", "№1" }, row.Columns);
            Assert.Equal(6, row["UserId"]);
        }
    }
}
