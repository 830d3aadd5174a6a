/*
 * Checks the guarantee recalculation. A prepayment guarantee under treasury support is counted
 * from the sum left after prepayment. Other guarantee types use the whole order sum. A zero order
 * sum leaves the percent unchanged.
 */
using Velvotra.Common;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;
using Xunit;

namespace Velvotra.Tests.ClientCommon
{
    public class GuaranteeExtensionTests
    {
        [Fact]
        public void PrepaymentGuaranteeWithTreasurySupportIsCountedFromTheRestOfTheSum()
        {
            var guarantee = new Guarantee { GuaranteeType = GuaranteeTypes.Prepayment };

            // The sum left is 1000 minus 30% prepayment = 700, and 10% of 700 = 70.
            guarantee.RecalcGuaranteeByPercent(10, 1000, prepayment: 30, isTreasureSupport: true);

            Assert.Equal(70.00m, guarantee.Sum);
        }

        [Fact]
        public void OtherGuaranteesKeepTheWholeSum()
        {
            var guarantee = new Guarantee { GuaranteeType = GuaranteeTypes.ContractGuarantee };

            // A contract guarantee ignores the prepayment: 70 / 1000 = 7%.
            guarantee.RecalcGuaranteeBySum(70, 1000, prepayment: 30, isTreasureSupport: true);

            Assert.Equal(7m, guarantee.Percent);
        }

        [Fact]
        public void ZeroOrderSumLeavesThePercentAsItWas()
        {
            var guarantee = new Guarantee { GuaranteeType = GuaranteeTypes.OfferGuarantee, Percent = 5 };

            // With an order sum of 0 the sum is set to 70, but the percent is left at 5 instead of
            // being divided by zero.
            guarantee.RecalcGuaranteeBySum(70, 0);

            Assert.Equal(70m, guarantee.Sum);
            Assert.Equal(5m, guarantee.Percent);
        }
    }
}
