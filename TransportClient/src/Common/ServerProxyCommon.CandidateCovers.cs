/*
 * Loads the candidate-cover data for one competition id and saves a changed CandidateCoversData
 * object back, both through CallMethod; the save ignores whatever CallMethod returns.
 */
using Velvotra.Messages.Covers;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        #region Заявки конкурса (окно заявок расширений конкурсов)

        public CandidateCoversData GetCandidateCoversData(int competitionId)
        {
            return (CandidateCoversData)CallMethod("GetCandidateCoversData", new object[] { competitionId });
        }

        public void SaveCandidateCoversData(CandidateCoversData changes)
        {
            CallMethod("SaveCandidateCoversData", new object[] { changes });
        }

        #endregion
    }
}
