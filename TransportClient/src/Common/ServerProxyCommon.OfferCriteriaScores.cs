using Velvotra.Messages.Entities.MEF;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        #region Оценки комиссии по критериям лотов (UC_EvalutionCriteria)

        /// <summary>
        /// Критерии лотов торгов с голосами членов комиссии в ячейках заявок: на заседании sessionId
        /// (окно результатов голосования) либо в части заседания sessionPart на этапе stage (расширения конкурсов).
        /// </summary>
        public LotEvalutionCriteriasData GetLotEvalutionCriteriasData(int competitionId, int sessionId, int sessionPart, int stage)
        {
            return (LotEvalutionCriteriasData)CallMethod("GetLotEvalutionCriteriasData", new object[] { competitionId, sessionId, sessionPart, stage });
        }

        /// <summary>
        /// Сохраняет голоса членов комиссии в ячейках заявок (CriteriaMarkValues) того же заседания или части заседания и этапа.
        /// </summary>
        public void SaveLotEvalutionCriteriasData(int competitionId, int sessionId, int sessionPart, int stage, LotEvalutionCriteriasData data)
        {
            CallMethod("SaveLotEvalutionCriteriasData", new object[] { competitionId, sessionId, sessionPart, stage, data });
        }

        #endregion
    }
}
