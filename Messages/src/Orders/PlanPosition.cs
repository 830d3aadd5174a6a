using System.IO;
using Velvotra.Messages.Entities.Plan.Plan2014;

namespace Velvotra.Messages.Orders
{
    /// <summary>
    /// Строка плана-графика, не вошедшая в заявку (Order.UnusedPlan); в потоке пишется как строка плана.
    /// </summary>
    public class PlanPosition : PlanningPosition
    {
        public PlanPosition(Stream stream)
            : base(stream)
        {
        }
    }
}
