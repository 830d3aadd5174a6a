/*
 * Carries three lookup lists (budget types, qualifiers, plan qualifier codes) across a binary
 * stream. Write sends them in that fixed order, and the stream constructor reads them back in the
 * same order, so the two must change together.
 */
namespace Velvotra.Messages.Entities.Plan
{
    using System.Collections.Generic;
    using System.IO;
    using Velvotra.Common;

    public class PlanQualifiersDirectories : BaseDirectories
    {
        public List<TypeBudget> BudgetTypes { get; set; }

        public List<Qualifier> Qualifiers { get; set; }

        public List<PlanQualifierCode> PlanQualifierCodes { get; set; }

        public override void Write(Stream stream)
        {
            // A writer is created only if none exists yet; otherwise the existing one is reused
            // for all three collections.
            _writer = _writer ?? new BinaryWriter(stream);

            SetCollectionToStream(BudgetTypes, stream);

            SetCollectionToStream(Qualifiers, stream);

            SetCollectionToStream(PlanQualifierCodes, stream);
        }

        public PlanQualifiersDirectories()
        {
            BudgetTypes = new List<TypeBudget>();
            Qualifiers = new List<Qualifier>();
        }

        public PlanQualifiersDirectories(Stream stream)
        {
            _reader = _reader ?? new BinaryReader(stream);

            BudgetTypes = GetCollectionFromStream<TypeBudget>(stream);

            Qualifiers = GetCollectionFromStream<Qualifier>(stream);

            PlanQualifierCodes = GetCollectionFromStream<PlanQualifierCode>(stream);
        }
    }
}
