// Piece of Wnd_VotingLotEditor written from the plug-ins' calls (CompetitionLimitedParticipationWelteTroExtension passes a third flag): the offers status window that also shows the list of reasons;
// and from the voting results windows' calls, which pass the voting's extension alone.
using System.Windows;
using Velvotra.Messages.Votings;

namespace Velvotra.Common
{
    public partial class Wnd_VotingLotEditor
    {
        /// <summary>
        /// Окно настройки статуса предложения; showReasons - показать выбор нескольких причин отклонения (не только для OffDuty).
        /// </summary>
        public Wnd_VotingLotEditor(OffersReasonsData reasonsData, Voting currVoting, bool showReasons) : this(reasonsData, currVoting)
        {
            if (showReasons)
                cbReasons.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Окна итогов голосования (Wnd_VoitingResults, Wnd_VoitingResultsEdit) передают сам итог голосования, без голосования.
        /// </summary>
        public Wnd_VotingLotEditor(CandidateAccessReasonsData reasonsData, VotingExtensionBase extension) : this(reasonsData, new Voting { Extension = extension })
        {
        }

        /// <summary>
        /// Итог по предложению без голосования: тип процедуры не задан, значит не OffDuty.
        /// </summary>
        public Wnd_VotingLotEditor(OffersReasonsData reasonsData, VotingExtensionBase extension) : this(reasonsData, new Voting { Extension = extension, Type = new VotingType() })
        {
        }
    }
}
