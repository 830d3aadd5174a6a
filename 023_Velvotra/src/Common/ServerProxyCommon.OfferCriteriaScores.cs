using Velvotra.Messages.Entities.MEF;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        #region Оценки комиссии по критериям лотов (UC_EvalutionCriteria)

        /// <summary>
        /// Критерии лотов торгов с оценками членов комиссии по критериям предложений: на заседании sessionId
        /// (окно результатов голосования) либо в части заседания sessionPart на этапе stage (расширения конкурсов).
        /// </summary>
        public LotEvalutionCriteriasData GetLotEvalutionCriteriasData(int competitionId, int sessionId, int sessionPart, int stage)
        {
            return (LotEvalutionCriteriasData)CallMethod("GetLotEvalutionCriteriasData", new object[] { competitionId, sessionId, sessionPart, stage });
        }

        /// <summary>
        /// Сохраняет оценки членов комиссии (LotCriteriaMarkVotings, по State) того же заседания или части заседания и этапа.
        /// </summary>
        public void SaveLotEvalutionCriteriasData(int competitionId, int sessionId, int sessionPart, int stage, LotEvalutionCriteriasData data)
        {
            CallMethod("SaveLotEvalutionCriteriasData", new object[] { competitionId, sessionId, sessionPart, stage, data });
        }

        #endregion
    }
}
