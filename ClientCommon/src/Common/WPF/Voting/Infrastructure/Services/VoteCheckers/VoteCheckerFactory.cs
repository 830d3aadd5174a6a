// Written from its callers: the vote data checker of the 2022 voting (BaseVoteVm, CriteriaVoteVm).
using DevExpress.Mvvm;
using Velvotra.Common.WPF.Voting.Infrastructure.Services.Inerfaces;
using Velvotra.Messages.Entities.Votings.Voting2022;

namespace Velvotra.Common.WPF.Voting.Infrastructure.Services.VoteCheckers
{
    /// <summary>
    /// Exposes the checker only through IVoteChecker; the implementing class stays private.
    /// </summary>
    public static class VoteCheckerFactory
    {
        /// <summary>
        /// Each call creates a new checker bound to the given service. A null service is accepted:
        /// Check then skips the message but still returns false.
        /// </summary>
        public static IVoteChecker GetVoteCheckerFactory(IMessageBoxService messageBoxService)
        {
            return new VoteChecker(messageBoxService);
        }

        private class VoteChecker : IVoteChecker
        {
            private readonly IMessageBoxService _messageBoxService;

            public VoteChecker(IMessageBoxService messageBoxService)
            {
                _messageBoxService = messageBoxService;
            }

            /// <summary>
            /// Any non-null data passes. Null data shows a message box, if a service was given, and
            /// returns false.
            /// </summary>
            public bool Check(VotingData2022 data)
            {
                if (data == null)
                {
                    _messageBoxService?.Show("Нет данных голосования.");
                    return false;
                }
                return true;
            }
        }
    }
}
