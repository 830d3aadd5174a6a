/*
 * Carries one lot's criteria rows, the criteria they refer to, the lot id and a ResearchWorks
 * flag, and rebuilds all object links after each Read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class Wnd_UniformLotCriteriaContext : BaseDataClass
    {
        [DataMember]
        public int UniformLotId { get; set; }
        [DataMember]
        public bool ResearchWorks { get; set; }
        [DataMember]
        public List<UniformLotCriteria> UniformLotCriterias { get; set; } = new List<UniformLotCriteria>();
        [DataMember]
        public List<Criteria> Criterias { get; set; } = new List<Criteria>();
       
        public Wnd_UniformLotCriteriaContext()
        {
            SetUnchangedState();
        }
        public Wnd_UniformLotCriteriaContext(System.IO.Stream stream) : base(stream)
        {}

        public void RefreshLinks()
        {
            // Order matters: the criteria tree comes first, then each row is tied to its
            // criterion, then the row tree is built. Last, the context's ResearchWorks overwrites
            // each row's own value.
            Criteria.SetUpLinks_SetCriteriaParent(Criterias.ToArray());
            UniformLotCriteria.SetUpLinks_SetCriteria(UniformLotCriterias.ToArray(), Criterias.ToArray());
            UniformLotCriteria.SetUpLinks_SetUniformLotCriteriaParent(UniformLotCriterias.ToArray());          
            UniformLotCriterias.ForEach(c => c.ResearchWorks = ResearchWorks);
        }

        public override void Read(System.IO.Stream stream)
        {
            base.Read(stream);
            UniformLotCriterias = this.GetCollectionFromStream<UniformLotCriteria>(stream);
            Criterias = this.GetCollectionFromStream<Criteria>(stream);
            // Both here and in Write, the scalar values come after both lists. RefreshLinks runs
            // last because it copies ResearchWorks into the rows.
            UniformLotId = _reader.ReadInt32();
            ResearchWorks = _reader.ReadBoolean();
            RefreshLinks();
        }

        public override void Write(System.IO.Stream stream)
        {
            base.Write(stream);
            // Same order as Read: rows, criteria, lot id, then ResearchWorks.
            this.SetCollectionToStream<UniformLotCriteria>(UniformLotCriterias, _writer);
            this.SetCollectionToStream<Criteria>(Criterias, _writer);
            _writer.Write(UniformLotId);
            _writer.Write(ResearchWorks);
        }
    }
}
