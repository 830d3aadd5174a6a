using System.Data;
using System.Linq;
using CompetiotionOrdersLibrary.Tools;
using Velvotra.Messages.Common;
using Velvotra.Messages.Covers;
using Velvotra.Messages.Entities;
using Xunit;

namespace Velvotra.Tests.Plugins
{
    /// <summary>
    /// Оценки, которые UC_EvalutionCriteria показывает и сохраняет (SaveOfferCriteriaScores): таблица оценок
    /// OfferCriteriaScores из заявок торгов, критериев лота (GetLotCriteriaForEdit) и сохранённых оценок.
    /// </summary>
    public class OfferCriteriaScoresTests
    {
        [Fact]
        public void EachBidIsScoredPerLotCriterion_OnlyChangedScoresAreSaved()
        {
            var competition = new CompetitionInfo(1, "Поставка", "0301", "", 301, true, null, null);
            competition.AddLot(10, 1, "Лот 1", 0, 0, 0);
            var covers = new CandidateCoversData(competition);
            covers.AddLot(10, 1, "Лот 1");
            foreach (var offerId in new[] { 50, 51, 0 })
            {
                var cover = new CandidateCover(offerId, "0301-" + offerId, null, "", null, false, "", offerId, "Участник", "", true, 0, "", 0, "", 0, "", 0, null);
                covers.Add(cover);
                cover[10].HasOffer = offerId != 0;
                cover[10].OfferId = offerId;
            }
            var criteria = new[]
            {
                new LotCriteria { LotId = 10, CriteriaId = 1, CriteriaName = "Цена", Weighting_Factor = 60 },
                new LotCriteria { LotId = 10, CriteriaId = 2, CriteriaName = "Качество", Weighting_Factor = 40 }
            };
            var saved = new DataTable();
            saved.Columns.Add("OfferId", typeof(int));
            saved.Columns.Add("CriteriaId", typeof(int));
            saved.Columns.Add("Score", typeof(decimal));
            saved.Rows.Add(50, 2, 30m);
            saved.Rows.Add(51, 1, 80m);

            var scores = new OfferCriteriaScores(covers, lotId => criteria, saved);

            // заявка без предложения по лоту не оценивается
            Assert.Equal(new[] { "1:50:", "1:51:80", "2:50:30", "2:51:" }, scores.Select(score => score.CriteriaId + ":" + score.OfferId + ":" + score.Score));
            scores.Single(score => score.OfferId == 50 && score.CriteriaId == 1).Score = 95m;
            scores.Single(score => score.OfferId == 51 && score.CriteriaId == 1).Score = null;
            scores.Single(score => score.OfferId == 50 && score.CriteriaId == 2).Score = 30m;

            Assert.Equal(new[] { "50:1:95", "51:1:" },
                scores.GetChanges().Rows.Cast<DataRow>().Select(row => row["OfferId"] + ":" + row["CriteriaId"] + ":" + row["Score"]));
            scores.AcceptChanges();
            Assert.Null(scores.GetChanges());
        }
    }
}
