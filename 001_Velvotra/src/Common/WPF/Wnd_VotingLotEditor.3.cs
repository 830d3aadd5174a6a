// Piece of Wnd_VotingLotEditor written from the plug-ins' calls (005 passes a third flag): the offers status window that also shows the list of reasons.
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
    }
}
