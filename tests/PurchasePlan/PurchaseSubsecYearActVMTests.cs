/*
 * Sets Number through the view model on a subsection act marked unchanged and expects the owning
 * purchase position data to report changes afterwards. The shared Parameters singleton is replaced
 * with a fresh one for the test and put back at the end.
 */
using Velvotra.Client.Operator.WPF.PurchasePlan;
using Velvotra.Common;
using Velvotra.Messages.Entities.PurchasePlan;
using Xunit;

namespace Velvotra.Tests.PurchasePlan
{
    [Collection("Parameters")]
    public class PurchaseSubsecYearActVMTests
    {
        [Fact]
        public void Editing_a_saved_subsection_act_makes_the_purchase_plan_line_changed()
        {
            // The previous instance is kept, or null when none was set, so the finally block
            // restores it for the other tests of the "Parameters" collection.
            var saved = Parameters.IsInitialized ? Parameters.Instance : null;
            try
            {
                Parameters.Instance = new Parameters();
                var act = new PurchaseSubsecYearAct { Id = 1, Name = "Акт", CurrentYear = 2026 };
                act.SetUnchangedState();
                var data = new PurchasePositionData { Id = 5 };
                data.PurchaseSubsecYearActs.Add(act);
                data.SetUnchangedState();
                // The baseline is taken only after both objects are marked unchanged, so the false
                // check below shows that nothing counts as changed yet.
                data.CreateOriginalCopy();
                Assert.False(data.CheckChanges());

                new PurchaseSubsecYearActVM(act).Number = "12";

                Assert.True(data.CheckChanges());
            }
            finally
            {
                Parameters.Instance = saved;
            }
        }
    }
}
