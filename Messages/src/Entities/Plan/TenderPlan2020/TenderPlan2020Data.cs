/*
 * Carries one plan together with its positions. The plan's own stream form (row state and Id)
 * comes first, then the counted position list. This data object writes no row state of its own,
 * and Read must follow the same order as Write.
 */
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities.Plan.TenderPlan2020
{
    /// <summary>
    /// Данные плана-графика 2020: сам план и его позиции (строки плана).
    /// В потоке: план, число позиций, позиции.
    /// </summary>
    public class TenderPlan2020Data : BaseDataClass
    {
        public TenderPlan2020 TenderPlan { get; set; } = new TenderPlan2020();

        public List<PlanPos2020> PlanPoses { get; set; } = new List<PlanPos2020>();

        public TenderPlan2020Data()
        {
        }

        public TenderPlan2020Data(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            // The plan is written through its own Write, so its fields come before the position
            // count.
            TenderPlan.Write(stream);
            _writer = new BinaryWriter(stream);
            SetCollectionToStream(PlanPoses, stream);
        }

        public override void Read(Stream stream)
        {
            // Reads the plan with its stream constructor, then reads the positions from the same
            // stream position.
            TenderPlan = new TenderPlan2020(stream);
            _reader = new BinaryReader(stream);
            PlanPoses = GetCollectionFromStream<PlanPos2020>(stream);
        }
    }
}
