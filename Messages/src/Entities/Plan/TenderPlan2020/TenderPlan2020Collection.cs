/*
 * Wraps a list of plans for transfer as a counted collection of items. Unlike TenderPlan2020,
 * Write and Read skip the base calls, so the collection writes no row state of its own.
 */
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities.Plan.TenderPlan2020
{
    /// <summary>
    /// Планы-графики 2020 (заказчика).
    /// В потоке: число планов, планы.
    /// </summary>
    public class TenderPlan2020Collection : BaseDataClass
    {
        public List<TenderPlan2020> TenderPlans { get; set; } = new List<TenderPlan2020>();

        public TenderPlan2020Collection()
        {
        }

        public TenderPlan2020Collection(Stream stream)
        {
            Read(stream);
        }

        public override void Write(Stream stream)
        {
            // The writer over the stream is set before the collection is written, and Read does
            // the same with the reader.
            _writer = new BinaryWriter(stream);
            SetCollectionToStream(TenderPlans, stream);
        }

        public override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            // Replaces the list rather than adding to it.
            TenderPlans = GetCollectionFromStream<TenderPlan2020>(stream);
        }
    }
}
