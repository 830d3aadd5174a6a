/*
 * Carries the catalog window's criteria and their CriteriaOosCode items as one binary message, and
 * rebuilds the criteria tree after each Read.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Serialization;

namespace Velvotra.Messages.Entities
{
    [DataContract]
    public class Wnd_CatalogCriteriaContext : BaseDataClass
    {
        [DataMember]
        public List<Criteria> Criterias { get; set; } = new List<Criteria>();
        [DataMember]
        public List<CriteriaOosCode> CriteriaOosCodes { get; set; } = new List<CriteriaOosCode>();

        public Wnd_CatalogCriteriaContext()
        {
            SetUnchangedState();
        }
        public Wnd_CatalogCriteriaContext(System.IO.Stream stream) : base(stream)
        { }

        public void RefreshLinks()
        {
            Criteria.SetUpLinks_SetCriteriaParent(Criterias.ToArray());
        }

        public void RemoveNonModified()
        {
            HasChanges(true);
            // Loops over a copy, because removing items from the list while enumerating it would
            // throw.
            var temp = Criterias.ToArray();
            // Afterwards, only criteria that are neither unchanged nor detached remain, and the
            // code list is emptied.
            foreach (var c in temp)
                if (c.HasChanges(false) == DataRowState.Unchanged || c.IsDetachedState())
                    Criterias.Remove(c);
            CriteriaOosCodes.Clear();
        }

        public override void Read(System.IO.Stream stream)
        {
            base.Read(stream);
            Criterias = this.GetCollectionFromStream<Criteria>(stream);
            CriteriaOosCodes = this.GetCollectionFromStream<CriteriaOosCode>(stream);
            // The binary layout carries only numeric ids, not object references, so the parent
            // links are rebuilt after every read.
            RefreshLinks();
        }

        public override void Write(System.IO.Stream stream)
        {
            base.Write(stream);
            // The order must match Read: criteria first, then codes.
            this.SetCollectionToStream<Criteria>(Criterias, _writer);
            this.SetCollectionToStream<CriteriaOosCode>(CriteriaOosCodes, _writer);
        }
    }
}
