/*
 * Tests PlanStaticMethod.IsSingleSupplier against the subtype list "5, 12" held in the
 * CompSubTypeForSingleSupplierConstraint parameter. The test swaps Parameters.Instance in a try
 * block and restores it in finally.
 */
using Velvotra.Client.Operator.WPF.Planning;
using Velvotra.Common;
using Velvotra.Messages.Entities.Plan;
using Xunit;

namespace Velvotra.Tests.Planning
{
    [Collection("Parameters")]
    public class PlanStaticMethodTests
    {
        [Fact]
        public void Single_supplier_is_a_typed_purchase_whose_subtype_is_listed_in_CompSubTypeForSingleSupplierConstraint()
        {
            var saved = Parameters.IsInitialized ? Parameters.Instance : null;
            try
            {
                var parameters = new Parameters();
                parameters.AddParameter("CompSubTypeForSingleSupplierConstraint", "5, 12");
                Parameters.Instance = parameters;

                // Subtype 12 is in the list; 7 is not.
                Assert.True(PlanStaticMethod.IsSingleSupplier(12));
                Assert.False(PlanStaticMethod.IsSingleSupplier(7));
                // The position overload also needs CompType: subtype 5 with CompType 300 passes,
                // while the same subtype with CompType left unset fails.
                Assert.True(PlanStaticMethod.IsSingleSupplier(new SimplePlanPos { CompType = 300, CompSubType = 5 }));
                Assert.False(PlanStaticMethod.IsSingleSupplier(new SimplePlanPos { CompSubType = 5 }));
            }
            finally
            {
                Parameters.Instance = saved;
            }
        }
    }
}
