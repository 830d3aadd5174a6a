/*
 * Single check over candidate covers data that returns a bool result.
 */
namespace Velvotra.Common.WPF.ParticipantsApplications.Services.Interfaces
{
    public interface ICandidateCoversDataChecker
    {
        bool CheckCandidateCoversData();
    }
}
