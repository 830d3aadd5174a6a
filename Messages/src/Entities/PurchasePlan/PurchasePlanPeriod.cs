using System.IO;

namespace Velvotra.Messages.Entities.PurchasePlan
{
    /// <summary>
    /// Период плана закупки (те же поля и тот же поток, что у PlanPeriod)
    /// </summary>
    public class PurchasePlanPeriod : PlanPeriod
    {
        public PurchasePlanPeriod()
        {
        }

        public PurchasePlanPeriod(Stream stream) : base(stream)
        {
        }
    }
}
