/*
 * Tests when PreliminaryOrderPositionVisibilityTools asks for the additional-info reason on a
 * position with TruId 5. It also tests that TruCharacteristic.Fill can be repeated from one source
 * without doubling the values.
 */
using System.Collections.Generic;
using Velvotra.Common.WPF.PreliminaryOrders.ViewModel;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.PreliminaryOrders;
using Xunit;

namespace Velvotra.Tests.PreliminaryOrders
{
    public class PreliminaryOrderPositionTests
    {
        [Fact]
        public void A_TRU_position_asks_for_the_additional_info_reason_only_with_a_manual_characteristic()
        {
            // The only characteristic has catalog id 7, so no reason is asked for.
            var position = new Position { TruId = 5, Characteristics = new List<TruCharacteristic> { new TruCharacteristic { CharacteristicId = 7 } } };
            var data = new PreliminaryOrderData();
            Assert.False(new PreliminaryOrderPositionVisibilityTools(new PreliminaryOrderPositionVM(position, data)).AddCharacteristicInfoReason);

            position.Characteristics.Add(new TruCharacteristic());  // не из каталога - ручная
            // New view-model and tools objects are built after the change and read the extended
            // list.
            Assert.True(new PreliminaryOrderPositionVisibilityTools(new PreliminaryOrderPositionVM(position, data)).AddCharacteristicInfoReason);
        }

        [Fact]
        public void Filling_a_characteristic_twice_from_the_same_source_keeps_the_values()
        {
            var source = new TruCharacteristic { Values = new List<TruCharacteristicValue> { new TruCharacteristicValue() } };
            var target = new TruCharacteristic();
            target.Fill(source);
            // The second fill from the same source is expected to leave one value in the target
            // and still one in the source.
            target.Fill(source);

            Assert.Single(source.Values);
            Assert.Single(target.Values);
        }
    }
}
