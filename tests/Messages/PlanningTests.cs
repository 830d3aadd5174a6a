/*
 * Tests for planning entities. They cover a drug position surviving Serializer, choosing a
 * reference price interval by quantity and MNN id, a deleted state that holds under later edits,
 * and SystemUUID flags read from the global Parameters instance. The class belongs to the xUnit
 * collection Parameters, so it does not run in parallel with other tests in that collection while
 * Parameters.Instance is swapped.
 */
using System.Collections.Generic;
using System.Data;
using Velvotra.Common;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Plan;
using Velvotra.Messages.Entities.Plan.Plan2014;
using Velvotra.Serialization;
using Xunit;

namespace Velvotra.Tests.Messages
{
    [Collection("Parameters")]
    public class PlanningTests
    {
        [Fact]
        public void PlanningPosition_with_drug_survives_Serializer_round_trip()
        {
            var position = new PlanningPosition(-1, 10, null, 0m) { Name = "Парацетамол", Price = 12.5m, Quantity = 4m, DrugPurchase = true, IsJnvlp = true };
            position.Medications.Add(new PlanPositionDrug { Id = -1, ParentId = -1, BasicUnit = true, MnnName = "Парацетамол" });
            position.DrugChangeReasonInfo.GrlsRef = "ЛП-000001";
            // FillReferencePriceInterval copies the interval's Id and Price into ReferencePriceId
            // and ReferencePrice, which are checked after the trip.
            position.FillReferencePriceInterval(new ReferencePriceInterval { Id = 3, Price = 11m });

            var copy = (PlanningPosition)Serializer.Deserialize(Serializer.Serialize(position));

            Assert.Equal(new object[] { "Парацетамол", 12.5m, 4m, true, true, 3, 11m },
                new object[] { copy.Name, copy.Price, copy.Quantity, copy.DrugPurchase, copy.IsJnvlp, copy.ReferencePriceId, copy.ReferencePrice });
            // The medication is flagged BasicUnit, which is expected to make HasBaseMedication
            // true on the copy.
            Assert.True(copy.HasBaseMedication);
            Assert.Equal("Парацетамол", copy.Medications[0].MnnName);
            Assert.Equal("ЛП-000001", copy.DrugChangeReasonInfo.GrlsRef);
        }

        [Fact]
        public void GetReferencePriceInterval_takes_exact_quantity_then_narrowest_limited_interval()
        {
            var intervals = new List<ReferencePriceInterval>
            {
                new ReferencePriceInterval { Id = 1, MnnId = 5 },
                new ReferencePriceInterval { Id = 2, MnnId = 5, MinQuantity = 1, MaxQuantity = 100 },
                new ReferencePriceInterval { Id = 3, MnnId = 5, MinQuantity = 10, MaxQuantity = 20 },
                new ReferencePriceInterval { Id = 4, MnnId = 5, MinQuantity = 50, MaxQuantity = 50 },
                new ReferencePriceInterval { Id = 5, MnnId = 6, MinQuantity = 10, MaxQuantity = 20 },
            };

            // Quantity 50 fits both interval 2 (1–100) and interval 4 (50–50), and the exact one
            // wins.
            Assert.Equal(4, SimplePlanPosData.GetReferencePriceInterval(50, 5, intervals).Id);
            // Quantity 15 fits intervals 2 and 3, and the narrower range 10–20 wins; interval 5 is
            // skipped because its MnnId is 6.
            Assert.Equal(3, SimplePlanPosData.GetReferencePriceInterval(15, 5, intervals).Id);
            // Quantity 500 fits no limited interval, so the unlimited interval 1 is returned.
            Assert.Equal(1, SimplePlanPosData.GetReferencePriceInterval(500, 5, intervals).Id);
            Assert.Null(SimplePlanPosData.GetReferencePriceInterval(15, null, intervals));
        }

        [Fact]
        public void A_deleted_plan_head_attribute_stays_deleted_when_its_template_position_changes()
        {
            var attrib = new PlanHeadAttrib { TemplatePosId = 1 };
            attrib.Delete();

            // Changing a field on a deleted attribute must not move its state back to modified.
            attrib.TemplatePosId = 2;

            Assert.Equal(UnitState.Deleted, attrib.State);
        }

        [Fact]
        public void SystemUUID_flags_follow_the_SystemUUID_parameter()
        {
            // Parameters.Instance is global, so the current one is kept here and restored in
            // finally, leaving it unchanged for other tests.
            var saved = Parameters.IsInitialized ? Parameters.Instance : null;
            try
            {
                var parameters = new Parameters();
                // The value is lowercased, so the IsKemerovo check is expected to ignore case.
                parameters.AddParameter("SystemUUID", SystemUUID.Kemerovo.ToLower());
                parameters.AddParameter("Is223FZ", "true");
                Parameters.Instance = parameters;

                Assert.True(SystemUUID.IsKemerovo);
                Assert.False(SystemUUID.IsBuriatRepublic);
                Assert.True(SystemUUID.Is223);
                Assert.False(SystemUUID.Is44);
            }
            finally
            {
                Parameters.Instance = saved;
            }
        }
    }
}
