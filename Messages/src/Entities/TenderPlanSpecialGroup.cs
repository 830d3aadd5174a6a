using System.IO;
using Velvotra.Messages.Entities.PurchasePlan;

namespace Velvotra.Messages.Entities
{
    /// <summary>
    /// Особая группа закупок плана-графика (те же поля и тот же поток, что у PurchasePlanSpecialGroup)
    /// </summary>
    public class TenderPlanSpecialGroup : PurchasePlanSpecialGroup
    {
        public TenderPlanSpecialGroup()
        {
        }

        public TenderPlanSpecialGroup(Stream stream) : base(stream)
        {
        }
    }
}
