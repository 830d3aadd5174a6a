using Velvotra.Messages.Entities.Plan;
using Velvotra.Messages.Entities.Plan.Plan2014;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// Позиция строки плана-графика с лекарственными препаратами: та же разметка, что у Wnd_TruPlanPositionEdit; добавление открывается с правкой.
    /// </summary>
    public class Wnd_DrugPlanPositionEdit : Wnd_TruPlanPositionEdit
    {
        public Wnd_DrugPlanPositionEdit(PlanningPosition position, PlanningInfo info) : base(position, null)
        {
            Dictionaries = info;
            AllowEdit = true;
        }

        public SimplePlanPosData Data { get => PlanData; set => PlanData = value; }
    }
}
