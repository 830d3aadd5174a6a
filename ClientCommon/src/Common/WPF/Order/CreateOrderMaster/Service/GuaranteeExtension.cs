/*
 * Keeps a guarantee's sum and percent consistent with an order sum in three ways: from a new sum,
 * from a new percent, or from a changed order sum with the stored percent. For a prepayment
 * guarantee with the treasure-support flag and a positive prepayment, the base first shrinks to
 * the non-prepaid share. For example, order 1000 with prepayment 30 gives a base of 700.
 */
using Velvotra.Common.WPF.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Service
{
    public static class GuaranteeExtension
    {
        public static void RecalcGuaranteeBySum(this Guarantee guarantee, decimal guaranteeSum, decimal orderSum, decimal prepayment = 0, bool isTreasureSupport = false)
        {
            if (guarantee == null)
            {
                return;
            }

            guarantee.Sum = guaranteeSum;

            if (guarantee?.GuaranteeType == GuaranteeTypes.PrepaymentGuarantee && isTreasureSupport && prepayment > 0)
            {
                orderSum = (100 - prepayment) * orderSum / 100;
            }

            // A zero base would divide by zero, so the new sum is stored and the percent keeps its
            // old value.
            if (orderSum == 0)
            {
                return;
            }

            decimal newPercent = guaranteeSum * 100 / orderSum;
            // A percent outside 0 to 1000 is not stored: sum 50 over base 2 gives 2500, and the
            // old percent stays.
            if (newPercent <= 1000 && newPercent >= decimal.Zero)
            {
                guarantee.Percent = newPercent;
            }
        }

        public static void RecalcGuaranteeByPercent(this Guarantee guarantee, decimal guaranteePercent, decimal orderSum, decimal prepayment = 0, bool isTreasureSupport = false)
        {
            if (guarantee == null)
            {
                return;
            }

            guarantee.Percent = guaranteePercent;

            if (guarantee?.GuaranteeType == GuaranteeTypes.PrepaymentGuarantee && isTreasureSupport && prepayment > 0)
            {
                orderSum = (100 - prepayment) * orderSum / 100;
            }

            // Rounded to two decimals: 10.5 percent of base 700 gives 73.5.
            guarantee.Sum = MathUtils.Round(orderSum * guarantee.Percent.Value / 100, 2);

        }

        public static void RecalcGuaranteeByorderSum(this Guarantee guarantee, decimal orderSum, decimal prepayment = 0, bool isTreasureSupport = false)
        {
            if (guarantee == null)
            {
                return;
            }

            // A missing percent becomes 0, so the sum recalculates to 0.
            guarantee.Percent = guarantee.Percent ?? 0;

            if (guarantee?.GuaranteeType == GuaranteeTypes.PrepaymentGuarantee && isTreasureSupport && prepayment > 0)
            {
                orderSum = (100 - prepayment) * orderSum / 100;
            }

            guarantee.Sum = MathUtils.Round(orderSum * guarantee.Percent.Value / 100, 2);
        }
    }
}
