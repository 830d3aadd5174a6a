/*
 * Bundles a special group with its list of yearly qualifiers. The group is written to the stream
 * first and the qualifier collection after it, and Read rebuilds them in that order from the same
 * stream. ApplyChanges forwards to the group and to each qualifier without calling the base
 * implementation.
 */
using System.Collections.Generic;
using System.IO;

namespace Velvotra.Messages.Entities.Plan.TenderPlan2020
{
    public class TenderPlan2020SpecialGroupData : BaseDataClass
    {
        public TenderPlan2020SpecialGroup SpecialGroup { get; set; } = new TenderPlan2020SpecialGroup();

        public List<QualifierYear> SpecialGroupQualifiers { get; set; } = new List<QualifierYear>();

        #region ctor

        public TenderPlan2020SpecialGroupData(Stream stream)
        {
            Read(stream);
        }

        public TenderPlan2020SpecialGroupData()
        {
            SpecialGroupQualifiers = SpecialGroupQualifiers ?? new List<QualifierYear>();
        }
        #endregion

        public override void Write(Stream stream)
        {
            _writer = new BinaryWriter(stream);
            SpecialGroup.Write(stream);
            SetCollectionToStream(SpecialGroupQualifiers, stream);
        }

        public sealed override void Read(Stream stream)
        {
            _reader = new BinaryReader(stream);
            // Replaces the group and list created by the initializers with ones read from the
            // stream.
            SpecialGroup = new TenderPlan2020SpecialGroup(stream);
            SpecialGroupQualifiers = GetCollectionFromStream<QualifierYear>(stream);
        }

        public override void ApplyChanges()
        {
            SpecialGroup.ApplyChanges();

            foreach (QualifierYear qualifier in SpecialGroupQualifiers)
            {
                qualifier.ApplyChanges();
            }
        }
    }
}
