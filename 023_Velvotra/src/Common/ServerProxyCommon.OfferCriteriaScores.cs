using System.Data;

namespace Velvotra.Common
{
    public partial class ServerProxyCommon
    {
        #region Оценки предложений участников по критериям лотов (UC_EvalutionCriteria)

        /// <summary>
        /// Оценки предложений участников торгов по критериям лотов, выставленные в части заседания
        /// (EvalutionCriteriaMode) на этапе торгов: таблица OfferId, CriteriaId, Score.
        /// </summary>
        public DataTable GetOfferCriteriaScores(int competitionId, int sessionPart, int stage)
        {
            return (DataTable)CallMethod("GetOfferCriteriaScores", new object[] { competitionId, sessionPart, stage });
        }

        /// <summary>
        /// Сохраняет изменённые оценки той же части заседания и этапа (строки OfferId, CriteriaId, Score;
        /// пустая оценка снимает выставленную).
        /// </summary>
        public void SaveOfferCriteriaScores(int competitionId, int sessionPart, int stage, DataTable scores)
        {
            CallMethod("SaveOfferCriteriaScores", new object[] { competitionId, sessionPart, stage, scores });
        }

        #endregion
    }
}
