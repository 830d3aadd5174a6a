/*
 * Gives a plan position a list of plan position drugs and their change-reason details.
 */
using System.Collections.Generic;

namespace Velvotra.Messages.Entities
{
    using Velvotra.Messages.Entities.Plan;

    public interface IPlanPositionDrug
    {
        List<PlanPositionDrug> Medications { get; set; }
        PlanPositionDrugChangeReasonInfo DrugChangeReasonInfo { get; set; }
    }
}
