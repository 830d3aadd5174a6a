using Velvotra.Messages.Entities.Plan;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// Окно строки плана-графика для Валватры (UC_Plan.GetPlanPosEdit при SystemUUID.IsValvatra): та же разметка, что у Wnd_PlanEdit.
    /// </summary>
    public class Wnd_PlanningEdit : Wnd_PlanEdit
    {
        public Wnd_PlanningEdit(int planPosId, bool isReadOnly) : base(planPosId, isReadOnly)
        {
        }

        public Wnd_PlanningEdit(SimplePlanPosFullPackage planData) : base(planData)
        {
        }
    }
}
