/*
 * Opens or saves a candidate cover document; both calls return nothing.
 */
using Velvotra.Messages.Covers2022;

namespace Velvotra.Common.WPF.ParticipantsApplications.Services.Interfaces
{
    public interface ICandidateCoverFileManager
    {
        void OpenDocument(ICandidateCoverDocument doc);
        void SaveDocument(ICandidateCoverDocument doc);
    }
}
