/*
 * Tests OrderVM built over an OrderData holding the given positions, with a new Parameters for
 * each test that Dispose swaps back. It covers three behaviours. Switching off numeric amount
 * resets live positions and leaves deleted ones alone. The manual characteristic is found and
 * removed by its property id. The price substantiation rows are rebuilt from the methods that were
 * not deleted.
 */
using System.Data;
using System.Linq;
using Velvotra.Client.Operator.WPF.Orders;
using Velvotra.Common;
using Velvotra.Messages.Entities;
using Xunit;

namespace Velvotra.Tests.Orders
{
    [Collection("Parameters")]
    public class OrderVMTests : System.IDisposable
    {
        private readonly Parameters _saved = Parameters.IsInitialized ? Parameters.Instance : null;

        public OrderVMTests()
        {
            Parameters.Instance = new Parameters();
        }

        public void Dispose()
        {
            Parameters.Instance = _saved;
        }

        private static OrderVM WithPositions(params Position[] positions)
        {
            var data = new OrderData();
            data.Positions.AddRange(positions);
            return new OrderVM(data, null, false, new PlanReadOnlyFields());
        }

        [Fact]
        public void Cancelling_numeric_amount_sets_every_live_position_to_quantity_one()
        {
            // A deleted position with quantity 7 is expected to keep its quantity when numeric
            // amount is switched off.
            var deleted = new Position { Quantity = 7m, RowState = DataRowState.Deleted };
            var vm = WithPositions(new Position { Quantity = 5m, HasNumericAmount = true }, deleted);

            // True while a live position still has numeric amount set.
            Assert.True(vm.NeedRestQuantity());
            vm.SetHasNumericAmount(false);

            Assert.Equal(1m, vm.Data.Positions[0].Quantity);
            Assert.False(vm.Data.Positions[0].HasNumericAmount);
            Assert.Equal(7m, deleted.Quantity);
            // Once every live position has quantity 1 and no numeric amount, the check turns
            // false.
            Assert.False(vm.NeedRestQuantity());
        }

        [Fact]
        public void Manual_characteristic_is_the_characteristics_property_and_is_removed_from_positions()
        {
            var position = new Position();
            // The property id CHARACTERISTICS_PROPERTY_ID is what marks the manual characteristic.
            position.Properties.Add(new PositionProperty(PositionProperty.CHARACTERISTICS_PROPERTY_ID, "Характеристики", "string", "красный"));
            var vm = WithPositions(position);

            Assert.True(vm.HasManualCharacteristic());
            vm.DeleteManualCharacteristic();
            Assert.False(vm.HasManualCharacteristic());
        }

        [Fact]
        public void Loaded_price_substantiation_shows_a_row_per_live_method()
        {
            var vm = WithPositions();
            vm.Substantiation.AddMethod(1, SubstantiationMethodType.ComparableMarketPrice, "Метод сопоставимых рыночных цен");
            vm.Substantiation.AddMethod(2, SubstantiationMethodType.Tariff, "Тарифный метод");
            // Deleting the tariff method leaves method 1 as the only live one.
            vm.Substantiation.DeleteMethod(SubstantiationMethodType.Tariff);

            vm.RefreshSubstantiation();

            // The rows are read after RefreshSubstantiation, and one row is expected per live
            // method: here only id 1.
            Assert.Equal(new[] { 1 }, vm.SubstantiationMethods.Select(row => row.Method.Id));
        }
    }
}
