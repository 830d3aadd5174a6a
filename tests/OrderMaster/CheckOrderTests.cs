/*
 * Checks order validators on a FullOrderData built around single positions. They cover
 * penal-system positions against the head advantage flag, partial use of the disabled-unions list,
 * and positions without a substantiated price. Each check returns messages whose Type or Text the
 * tests inspect.
 */
using System.Linq;
using Velvotra;
using Velvotra.Common;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Tools;
using Xunit;

namespace Velvotra.Tests.OrderMaster
{
    public class CheckOrderTests
    {
        private static FullOrderData OrderWith(Position position)
        {
            var order = new FullOrderData();
            order.Positions.Add(position);
            return order;
        }

        [Fact]
        public void Penal_system_positions_need_the_advantage_set_in_the_order_head()
        {
            var order = OrderWith(new Position { Id = 1, Name = "Рукавицы", CriminalExecution = true });

            Assert.Equal(MessageType.Error, CheckOrderOKPD.CheckCriminalExecutionWithPreference(order).Single().Type);

            // Setting the PenalSystemAdvantages head attribute to true clears the error, and the
            // check without preference finds nothing either.
            order.Order_Head.Add(new Uniform_Head { Document_Attrib_FieldName = "PenalSystemAdvantages", Attrib_BoolValue = true });
            Assert.Empty(CheckOrderOKPD.CheckCriminalExecutionWithPreference(order));
            Assert.Empty(CheckOrderOKPD.CheckCriminalExecutionWithoutPreference(order));
        }

        [Fact]
        public void Only_some_positions_from_the_disabled_unions_list_give_a_warning()
        {
            var order = OrderWith(new Position { Id = 1, DisabledsUnions = true });
            Assert.Empty(CheckOrderOKPD.CheckPartiallyForDisabledsUnions(order));

            // One flagged position alone gives nothing. Adding a second, unflagged position makes
            // the list partial and gives a single warning.
            order.Positions.Add(new Position { Id = 2 });
            Assert.Equal(MessageType.Warning, CheckOrderOKPD.CheckPartiallyForDisabledsUnions(order).Single().Type);
        }

        [Fact]
        public void A_position_without_a_substantiated_price_is_an_error()
        {
            var order = OrderWith(new Position { Id = 1, Name = "Бумага", Sum = 100m, Quantity = 1 });

            Assert.Contains("цена не обоснована", CheckOrderSubstantiation.CheckSubstantiationSum(order).Single().Text);
        }
    }
}
