/*
 * Declares one yes-or-no check over a whole VotingData2022 object.
 */
using Velvotra.Messages.Entities.Votings.Voting2022;

namespace Velvotra.Common.WPF.Voting.Infrastructure.Services.Inerfaces
{
	public interface IVoteChecker
	{
		bool Check(VotingData2022 data);
	}
}
