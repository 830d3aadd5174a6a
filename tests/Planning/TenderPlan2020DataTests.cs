/*
 * Tests that a TenderPlan2020Data survives Serializer.Clone. The plan id and both positions should
 * come back in their original order, checked as ReestrNumber and Name joined by a space.
 */
using System.Linq;
using Velvotra.Messages.Entities.Plan.TenderPlan2020;
using Velvotra.Serialization;
using Xunit;

namespace Velvotra.Tests.Planning
{
    public class TenderPlan2020DataTests
    {
        [Fact]
        public void Plan_2020_comes_from_the_server_with_its_positions_for_the_plan_window()
        {
            var data = new TenderPlan2020Data { TenderPlan = new TenderPlan2020 { Id = 12 } };
            data.PlanPoses.Add(new PlanPos2020 { Id = 5, Name = "Поставка бумаги", ReestrNumber = "202000001" });
            data.PlanPoses.Add(new PlanPos2020 { Id = 6, Name = "Ремонт кровли", ReestrNumber = "202000002" });

            TenderPlan2020Data loaded = Serializer.Clone(data);

            Assert.Equal(12, loaded.TenderPlan.Id);
            Assert.Equal(new[] { "202000001 Поставка бумаги", "202000002 Ремонт кровли" },
                loaded.PlanPoses.Select(pos => pos.ReestrNumber + " " + pos.Name).ToArray());
        }
    }
}
