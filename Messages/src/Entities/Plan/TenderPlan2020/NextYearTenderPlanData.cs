/*
 * Bundles next-year plan data for binary transfer: qualifier-year entries, plan position service
 * data, error messages and a TenderPlan2020. Write emits the three collections and then the plan,
 * and the stream constructor reads them back in the same order.
 */
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities.Plan.TenderPlan2020
{
    public class NextYearTenderPlanData : BaseDirectories
    {
        public TenderPlan2020 TenderPlan { get; set; }

        public override void Write(Stream stream)
        {
            // Reuses a writer the instance already holds and creates one over this stream only
            // when there is none.
            _writer = _writer ?? new BinaryWriter(stream);

            SetCollectionToStream(Qualifiers, stream);
            SetCollectionToStream(PlanPoses, stream);
            SetCollectionToStream(Messages, stream);

            TenderPlan.Write(stream);
        }

        public List<QualifierYear> Qualifiers { get; set; } = new List<QualifierYear>();

        public List<PlanPos2020ServiceData> PlanPoses { get; set; } = new List<PlanPos2020ServiceData>();

        public List<ErrorMessage> Messages { get; set; } = new List<ErrorMessage>();

        /// <summary>
        /// Leaves every list empty and creates an empty TenderPlan, so a default instance has no
        /// null members.
        /// </summary>
        public NextYearTenderPlanData()
        {
            Qualifiers = Qualifiers ?? new List<QualifierYear>();
            PlanPoses = PlanPoses ?? new List<PlanPos2020ServiceData>();
            Messages = Messages ?? new List<ErrorMessage>();
            TenderPlan = TenderPlan ?? new TenderPlan2020();
        }

        public NextYearTenderPlanData(Stream stream)
        {
            _reader = _reader ?? new BinaryReader(stream);

            Qualifiers = GetCollectionFromStream<QualifierYear>(stream);
            PlanPoses = GetCollectionFromStream<PlanPos2020ServiceData>(stream);
            Messages = GetCollectionFromStream<ErrorMessage>(stream);

            // The plan is read last because Write stores it after the three collections.
            TenderPlan = new TenderPlan2020(stream);
        }
    }
}
