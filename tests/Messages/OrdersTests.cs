/*
 * Validation and change-tracking tests for order entities. They cover offer guarantee ranges,
 * yearly qualifier totals, and edits to a position loaded from a data reader. They also check that
 * new positions stay separate after an editing copy of a delivery calendar is committed back.
 */
using System.Data;
using System.Linq;
using Velvotra.Common;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Orders;
using Velvotra.Messages.Tools;
using Xunit;

namespace Velvotra.Tests.Messages
{
    public class OrdersTests
    {
        private static FullOrderData Order(decimal sum, decimal guaranteePercent)
        {
            var order = new FullOrderData { OrderSum = sum };
            order.Guarantees.Add(new Guarantee { GuaranteeType = GuaranteeTypes.OfferGuarantee, Percent = guaranteePercent });
            return order;
        }

        [Fact]
        public void Offer_guarantee_range_depends_on_order_sum()
        {
            // 3 % is allowed from 20 mln. rub. (0,5-5 %), but not below it (0,5-1 %).
            Assert.Empty(CheckOrderGuarantee.CheckOfferGuarantee(Order(20000000m, 3m)));
            // One rouble below the threshold puts 3 % outside the narrower range, which yields
            // exactly one error message.
            Assert.Equal(MessageType.Error, CheckOrderGuarantee.CheckOfferGuarantee(Order(19999999m, 3m)).Single().Type);
        }

        [Fact]
        public void Qualifiers_by_year_must_cover_order_sum()
        {
            var order = new FullOrderData { OrderSum = 300m };
            order.Qualifiers.Add(new QualifierYear { Sum = 100m, Year = 2026 });
            order.Qualifiers.Add(new QualifierYear { Sum = 200m, Year = 2027 });
            Assert.Empty(CheckOrderQualifiersYear.CheckSum(order));

            // At first the yearly sums 100 + 200 cover the order sum of 300. Once the second year
            // is deleted only 100 counts, so a single error follows.
            order.Qualifiers[1].Delete();
            Assert.Equal(MessageType.Error, CheckOrderQualifiersYear.CheckSum(order).Single().Type);
        }

        [Fact]
        public void Editing_request_properties_of_a_loaded_position_marks_it_changed()
        {
            var table = new DataTable();
            // Thirteen unnamed columns and one empty row give the reader a row of DBNull values to
            // load the position from.
            for (int i = 0; i < 13; i++) table.Columns.Add();
            table.Rows.Add();
            using (var reader = table.CreateDataReader())
            {
                reader.Read();
                var position = new OrderPosition(reader);
                position.RequestProperties = "color: blue";
                Assert.True(position.HasChanges);
            }
        }

        [Fact]
        public void Positions_committed_into_two_delivery_stages_are_deleted_apart()
        {
            var calendar = new DeliveryCalendar();
            for (int id = 1; id <= 2; id++)
            {
                calendar.Stages.Add(new DeliveryStage { Id = id });
                calendar.Stages.Last().StagePositions.Add(new DeliveryStagePosition { Id = id + 4 });
            }
            // ApplyChanges commits the two stages and their positions 5 and 6 before the editing
            // copy is made.
            calendar.ApplyChanges();
            var editing = calendar.CreateEditingCopy();
            foreach (var stage in editing.Stages)
                stage.StagePositions.Add(editing.GetNewDeliveryStagePosition(stage.Id));

            calendar.CommitChanges(editing);
            // After the commit each stage holds one new position; deleting the one in stage 0 must
            // leave the new position in stage 1 in place.
            calendar.DeleteStagePosition(calendar.Stages[0].StagePositions.Single(p => p.IsNew));

            Assert.Single(calendar.Stages[1].StagePositions, p => p.IsNew);
        }
    }
}
