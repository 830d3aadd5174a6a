using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Velvotra.Messages.Covers;
using Velvotra.Messages.Entities;

namespace CompetiotionOrdersLibrary.Tools
{
    /// <summary>
    /// Оценка предложения участника (заявки на лот) по критерию лота - строка таблицы UC_EvalutionCriteria.
    /// </summary>
    public class OfferCriteriaScore
    {
        public int LotNumber { get; set; }
        public int CriteriaId { get; set; }
        public string CriteriaName { get; set; }
        public int WeightingFactor { get; set; }
        public int OfferId { get; set; }
        public string RegistryNumber { get; set; }
        public string CandidateName { get; set; }

        /// <summary>
        /// Оценка; null - не выставлена.
        /// </summary>
        public decimal? Score { get; set; }

        /// <summary>
        /// Оценка, как она сохранена на сервере.
        /// </summary>
        public decimal? SavedScore { get; set; }
    }

    /// <summary>
    /// Оценки торгов: по каждому лоту каждый его критерий для каждой заявки с предложением по лоту.
    /// Сохранённые оценки приходят и уходят таблицей OfferId, CriteriaId, Score.
    /// </summary>
    public class OfferCriteriaScores : List<OfferCriteriaScore>
    {
        /// <param name="covers">заявки торгов с лотами</param>
        /// <param name="lotCriteria">критерии лота по его Id</param>
        /// <param name="savedScores">сохранённые оценки</param>
        public OfferCriteriaScores(CandidateCoversData covers, Func<int, IEnumerable<LotCriteria>> lotCriteria, DataTable savedScores)
        {
            foreach (var lot in covers.Competition.Lots)
                foreach (var criteria in lotCriteria(lot.Id))
                    foreach (var cover in covers.FullCoversCollection.Where(item => item[lot.Id] != null && item[lot.Id].HasOffer))
                    {
                        var offerId = cover[lot.Id].OfferId;
                        var saved = savedScores.Rows.Cast<DataRow>().FirstOrDefault(row => (int)row["OfferId"] == offerId && (int)row["CriteriaId"] == criteria.CriteriaId);
                        var score = saved != null ? saved["Score"] as decimal? : null;
                        Add(new OfferCriteriaScore
                        {
                            LotNumber = lot.Number,
                            CriteriaId = criteria.CriteriaId,
                            CriteriaName = criteria.CriteriaName,
                            WeightingFactor = criteria.Weighting_Factor,
                            OfferId = offerId,
                            RegistryNumber = cover.RegistryNumber,
                            CandidateName = cover.CandidateName,
                            Score = score,
                            SavedScore = score
                        });
                    }
        }

        /// <summary>
        /// Изменённые оценки для SaveOfferCriteriaScores (снятая оценка - пустой Score); null - изменений нет.
        /// </summary>
        public DataTable GetChanges()
        {
            var changes = new DataTable("OfferCriteriaScore");
            changes.Columns.Add("OfferId", typeof(int));
            changes.Columns.Add("CriteriaId", typeof(int));
            changes.Columns.Add("Score", typeof(decimal));
            foreach (var score in this.Where(item => item.Score != item.SavedScore))
                changes.Rows.Add(score.OfferId, score.CriteriaId, (object)score.Score ?? DBNull.Value);
            return changes.Rows.Count > 0 ? changes : null;
        }

        /// <summary>
        /// Оценки сохранены: выставленные становятся сохранёнными.
        /// </summary>
        public void AcceptChanges()
        {
            foreach (var score in this)
                score.SavedScore = score.Score;
        }
    }
}
