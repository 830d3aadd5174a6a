/*
 * Actions on 2022 candidate covers: get, remove and assign-member report a bool; the three Show
 * calls return nothing, one taking a save callback.
 */
using Velvotra.Messages.Covers2022;

namespace Velvotra.Common.WPF.ParticipantsApplications.Services
{
    public interface ICandidateCoverManager
    {
        bool GetNewCover(CandidateCover2022 candidateCover);
        bool RemoveCover(CandidateCover2022 cover);
        bool AssignMember(CandidateCover2022 cover, bool allowEditCoversFromEtp);

        void ShowHistory(CandidateCover2022 candidateCover);

        void ShowDocumentsForSale(System.Action save);

        void ShowCompetitionParameters();
    }
}
