/*
 * Wraps one ListGWSPositionsTable row as a bindable entity under a ListGWS entity. Construction
 * and CreateNew copy the owning list's Id into the row's ListGWSId. Import and load raise change
 * notifications for the node and ordinal values. The node name and code are read from the owning
 * control entity's cross catalogs by matching node id.
 */
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System.Linq;

namespace Velvotra.Common.WPF.ListGWS.DataModel
{
    public class ListGWSPositionsEntity : BaseClassEntity<ListGWSPositionsEntity, ListGWSPositionsTable>
    {
        public ListGWSPositionsEntity(IEntityCustom parent = null) : base(parent)
        {
            UpdateSource();
        }

        /// <summary>
        /// When the parent is another position entity, the lookup recurses through it. Otherwise it
        /// takes the parent's Control, then this entity's own, and yields null if the result isn't
        /// a ListGWSControl.
        /// </summary>
        public ListGWSControl Control { get => ((base.Parent is ListGWSPositionsEntity ? (base.Parent as ListGWSPositionsEntity)?.Control : base.Parent?.Control) ?? base.Control) as ListGWSControl; }
        /// <summary>
        /// Nested position parents are skipped until a non-position parent is reached, which is
        /// cast to ListGWSEntity.
        /// </summary>
        public new ListGWSEntity Parent { get => base.Parent is ListGWSPositionsEntity ? (base.Parent as ListGWSPositionsEntity).Parent : base.Parent as ListGWSEntity; }
        public override object UniqueId => Id;
        public int Id => Source.Id;
        public int ListGWSId => Source.ListGWSId;
        public int Node_Id { get => Source.Node_Id; set => OnPropertyCached(value, Source, (x) => x.Node_Id); }
        public int OrdinalNumber => Source.OrdinalNumber;

        private void NotifyPropertyChange()
        {
            OnPropertyChanged(nameof(Node_Id));
            OnPropertyChanged(nameof(OrdinalNumber));
        }
        private void UpdateSource()
        {
            // Stays 0 when no ListGWSEntity parent is found.
            Source.ListGWSId = Parent?.Id ?? 0;
        }
        public override ListGWSPositionsEntity CreateNew(ListGWSPositionsTable source, EntityState? state = null)
        {
            var res = base.CreateNew(source, state);
            // The new instance gets the parent's list id as well.
            res.UpdateSource();
            return res;
        }

        protected override void OnImportEx(ListGWSPositionsTable source)
        {
            base.OnImportEx(source);
            NotifyPropertyChange();
        }
        protected override void OnLoadEx(IEntityCustom<ListGWSPositionsTable> entity)
        {
            base.OnLoadEx(entity);
            NotifyPropertyChange();   
        }
        #region Props
        /// <summary>
        /// Both lookups give null when the control, entity, catalogs or a matching node is missing,
        /// and the first match wins on duplicates.
        /// </summary>
        public string NodeName => Control?.Entity?.GetCrossCatalogs()?.FirstOrDefault(x => x.Source.NodeId == Node_Id)?.Source.DisplayName;
        public string NodeCode => Control?.Entity?.GetCrossCatalogs()?.FirstOrDefault(x => x.Source.NodeId == Node_Id)?.Source.Code;
        #endregion
    }
}
