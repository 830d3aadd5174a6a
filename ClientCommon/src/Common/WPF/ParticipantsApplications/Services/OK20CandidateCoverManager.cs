/*
 * Cover manager for the _OK20 competition type: a new cover's default Allowed value comes from the
 * competition's CompetitionCh19St48 flag instead of true.
 */
using Velvotra.Messages.Covers2022;
using DevExpress.Mvvm;

namespace Velvotra.Common.WPF.ParticipantsApplications.Services
{
    public class OK20CandidateCoverManager : CandidateCoverManager
    {
        protected override bool DefaultAllowValue => CandidateCoversData.Competition.CompetitionCh19St48;

        public OK20CandidateCoverManager(CandidateCoversData2022 candidateCoversData, IMessageBoxService messageBoxService = null) : base(candidateCoversData, messageBoxService)
        {
        }
    }
}
