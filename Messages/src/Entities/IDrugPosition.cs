/*
 * Gives a position a list of drug purchase positions and their change-reason details.
 */
using System.Collections.Generic;
using Velvotra.Messages.Entities.Plan;

namespace Velvotra.Messages.Entities
{
    public interface IDrugPosition
    {
        List<DrugPurchasePosition> Medications { get; set; }
        DrugChangeReasonInfo DrugChangeReasonInfo { get; set; }

    }
}
