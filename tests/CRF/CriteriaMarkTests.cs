using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Velvotra.Common.WPF;
using Velvotra.Messages.Entities.MEF;
using Xunit;

namespace Velvotra.Tests.CRF
{
    public class CriteriaMarkTests
    {
        [Fact]
        public void CommissionMarksOnlyLeafCriteriaOfMarkableTypes()
        {
            var lot = new LotCriteriasData { LotNumber = 1, LotName = "Лот 1" };
            foreach (var criteria in new[] { "1:0:Quality", "2:1:Quality", "3:0:Price", "4:0:Description" }.Select(item => item.Split(':')))
            {
                var row = new CriteriasCollection { LotCriteriaMarkVotings = new ObservableCollection<LotCriteriaMarkVoting>() };
                row.SetValue("CriteriaId", criteria[0]);
                row.SetValue("Parent", criteria[1]);
                row.SetValue("CriteriaType", criteria[2]);
                row.LotCriteriaMarkVotings.Add(new LotCriteriaMarkVoting(new MemoryStream(new byte[28])) { CompetitionWorkGroupId = 3, OfferCriteriaId = int.Parse(criteria[0]) * 10 });
                lot.CriteriaCollection.Add(row);
            }
            var data = new LotEvalutionCriteriasData { lot };

            // критерий 1 имеет дочерний, критерий 3 (цена) комиссия не оценивает
            Assert.Equal(new[] { 20, 40 }, CriteriaMark.Create(data, null).Select(mark => mark.Voting.OfferCriteriaId));
        }
    }
}
