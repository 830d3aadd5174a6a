/*
 * Models one ListGWS row together with its positions. It wraps a ListGWSTable source and keeps the
 * positions collection in step on clone, import, load, export, change checks and cancel. Cross
 * lookups for customers, catalogs and statuses are read from the top-most parent, so child
 * entities share the root's lists. CustomerName and StatusName resolve through the owning
 * control's entity. State is recomputed from the change count, which includes changed positions,
 * and Export turns an edited row in a finished status into a new row linked back by RootId.
 */
using System;

using Velvotra.Common.WPF.Tools;
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using System.Data;
using System.Linq;

namespace Velvotra.Common.WPF.ListGWS.DataModel
{
    public class ListGWSEntity : BaseClassEntity<ListGWSEntity, ListGWSTable>
    {
        #region .ctor

        public ListGWSEntity(IEntityCustom parent = default) : base(parent)
        {
            Positions = new ListGWSPositionsEntity(this);
        }

        public ListGWSEntity(int ownerRowId, IEntityCustom parent = default) : this(parent)
        {
            Id = ownerRowId;
        }

        #endregion .ctor

        //перекрываем работу NewSource за Model
        public override ListGWSTable NewSource()
        {
            var result = base.NewSource();
            // A new row takes the control's authorised id as its customer, or 0 when there is no
            // control. PlacerId is set to -1, and Added row state makes it export as a new row.
            result.CustomerId = Control?.AutorizideID ?? 0;
            result.PlacerId = -1;
            result.RowState = DataRowState.Added;
            return result;
        }

        #region cross

        protected CrossEntity<Velvotra.Messages.Customer> CrossCustomers = new CrossEntity<Velvotra.Messages.Customer>
        {
            GetId = s => s.Id,
            GetTitle = s => s.FullName
        };

        /// <summary>
        /// Recurses through Parent, so every entity in a tree returns the root's list. The same
        /// pattern holds for catalogs and statuses.
        /// </summary>
        public CrossEntity<Velvotra.Messages.Customer> GetCrossCustomers()
        {
            if (Parent == null)
            {
                return CrossCustomers;
            }
            return Parent.GetCrossCustomers();
        }

        protected CrossEntity<CatalogCrossLink> CrossCatalogs = new CrossEntity<CatalogCrossLink>
        {
            GetId = s => s.NodeId,
            GetTitle = s => s.DisplayName
        };

        public CrossEntity<CatalogCrossLink> GetCrossCatalogs()
        {
            if (Parent == null)
            {
                return CrossCatalogs;
            }
            return Parent.GetCrossCatalogs();
        }

        /// <summary>
        /// Status ids are the hash code of Status and serve only as lookup keys within this list.
        /// </summary>
        protected CrossEntity<ListGWSStatusesTable> CrossStatuses = new CrossEntity<ListGWSStatusesTable>
        {
            GetId = s => s.Status.GetHashCode(),
            GetTitle = s => s.StatusText
        };

        public CrossEntity<ListGWSStatusesTable> GetCrossStatuses()
        {
            if (Parent == null)
            {
                return CrossStatuses;
            }
            return Parent.GetCrossStatuses();
        }

        #endregion cross

        //подготовка новых полей
        public ListGWSControl Control => (base.Parent?.Control ?? base.Control) as ListGWSControl;

        //подготовка новых полей
        public ListGWSEntity Parent => base.Parent is ListGWSEntity ? base.Parent as ListGWSEntity : default;

        #region features

        public override object UniqueId { get => Id; }

        public override int Changes
        {
            get
            {
                // Adds one to the base count for each position whose HasChanges(ForSave) is true.
                // For example, a base of 0 with two changed positions gives 2.
                return base.Changes + Positions.Count(c => c.HasChanges(EntityDataCustomHelper.ForSave));
            }
        }

        public override EntityState State
        {
            get
            {
                var isChanged = Changes > 0;
                // Reconciles the base state with the change count. Modified with no changes reads
                // as Unmodified, and Unmodified with changes (say, a position edit) reads as
                // Modified. Other states, such as Added, pass through unchanged.
                return base.State == EntityState.Modified && !isChanged ? EntityState.Unmodified
                    : base.State == EntityState.Unmodified && isChanged ? EntityState.Modified
                    : base.State;
            }
        }

        #endregion features

        #region modify

        public int Id
        {
            get => Source.Id;
            // The setter is private and only the ownerRowId constructor uses it.
            private set => Source.Id = value;
        }

        public int? RootId => Source.RootId;

        public int CustomerId
        {
            get => Source.CustomerId;
            set => OnPropertyCached(value, Source, x => x.CustomerId);
        }

        public string UrlOos => Source.UrlOos;

        public int? Version => Source.Version;

        public string Status => Source.Status;

        public string Modification
        {
            get => Source.Modification;
            set => OnPropertyCached(value, Source, x => x.Modification);
        }

        /// <summary>
        /// Raised after each public Import and Load, once the base call has finished.
        /// </summary>
        public event EventHandler UpdateSource;

        protected void OnUpdateSource() => UpdateSource?.Invoke(this, EventArgs.Empty);

        public DateTime CreateDateTime => Source.CreateDateTime;

        public DateTime? PublicationDate => Source.PublicationDate;

        public ListGWSPositionsEntity Positions { get; set; }

        #endregion modify

        #region notifypropertychange

        /// <summary>
        /// Raises notifications for the displayed properties, including the computed CustomerName
        /// and StatusName, which have no setters of their own to signal a change.
        /// </summary>
        public void NotifyPropertyChange()
        {
            OnPropertyChanged(nameof(CustomerId));
            OnPropertyChanged(nameof(Modification));
            OnPropertyChanged(nameof(Version));
            OnPropertyChanged(nameof(UrlOos));
            OnPropertyChanged(nameof(CreateDateTime));
            OnPropertyChanged(nameof(Positions));
            OnPropertyChanged(nameof(CustomerName));
            OnPropertyChanged(nameof(StatusName));
        }

        #endregion notifypropertychange

        #region clone

        protected override void OnCloneEx(IEntityCustom<ListGWSTable> entity)
        {
            // After the base clone, the copy gets a new positions collection owned by its parent,
            // or by this entity when it has none, and filled from this entity's positions.
            base.OnCloneEx(entity);

            (entity as ListGWSEntity).Positions = new ListGWSPositionsEntity(entity.Parent ?? this);
            (entity as ListGWSEntity).Positions.ReloadRange(Positions, EntitySettings.NotHasSettings);
        }

        #endregion clone

        #region import

        protected override void OnImportEx(ListGWSTable source)
        {
            base.OnImportEx(source);

            // Clearing first means only the source's positions remain after the refresh.
            Positions.Clear();
            Positions.RefreshRange(source.Positions, EntitySettings.NotHasSettings);

            NotifyPropertyChange();
        }

        public override void Import(ListGWSTable source, EntityState? state = null)
        {
            base.Import(source, state);

            OnUpdateSource();
        }

        #endregion import

        #region Load

        protected override void OnLoadEx(IEntityCustom<ListGWSTable> entity)
        {
            base.OnLoadEx(entity);

            // Clearing first means only the loaded entity's positions remain.
            Positions.Clear();
            Positions.ReloadRange((entity as ListGWSEntity).Positions, EntitySettings.NotHasSettings);

            NotifyPropertyChange();
        }

        public override void Load(IEntityCustom<ListGWSTable> entity)
        {
            base.Load(entity);

            OnUpdateSource();
        }

        #endregion Load

        #region export

        protected override ListGWSTable ExportEx()
        {
            var result = base.ExportEx();
            result.Positions = Positions.ToExports().ToList();
            // An edited row in a finished status is not updated in place. For example, a row with
            // Id 15 exports with RootId 15 and Added state, and every position is also marked
            // Added, so the whole set saves as new rows.
            if (result.RowState == DataRowState.Modified && IsFinishedStatus)
            {
                //Id переносится в RootId, строка сохраняется как новая
                result.RootId = result.Id;
                result.RowState = DataRowState.Added;
                result.Positions.ForEach(f => f.RowState = DataRowState.Added);
            }

            return result;
        }

        #endregion export

        #region change

        public override bool HasChanges(Func<EntityState, bool> predicate = null, bool affectChilds = true)
        {
            var result = base.HasChanges(predicate, affectChilds);
            // Positions are checked even when the base reports no changes, so a change in a single
            // position makes the row count as changed.
            result = result || Positions.HasChanges(predicate, affectChilds);

            return result;
        }

        public override bool Cancel(Func<IEntityCustom, bool> predicate = null, bool affectChilds = true)
        {
            bool result = false;
            // Positions are cancelled only after the base cancel succeeds, and the result is true
            // only when both succeed. The position predicate selects every position except an
            // Added one whose Deleted() is true.
            if (base.Cancel(predicate, affectChilds))
            {
                //NOTE: Удалить не модифицированные строки
                if (Positions.Cancel(e => e.State == EntityState.Added ? !e.Deleted() : true, true))
                {
                    result = true;
                    OnPropertyChanged(nameof(State));
                }
            }

            return result;
        }

        #endregion change

        #region converf

        /// <summary>
        /// Both status flags map the Status string through ListGWSStatusOrDefault and compare by
        /// equality.
        /// </summary>
        public bool IsFinishedStatus => Constants.IsFinished(Constants.ListGWSStatusOrDefault(Status), (c, s) => c == s);

        public bool IsProtectedStatus => Constants.IsProtected(Constants.ListGWSStatusOrDefault(Status), (c, s) => c == s);

        #endregion converf

        #region fv

        public string CustomerName => Control?.Entity?.GetCrossCustomers()?.
            FirstOrDefault(x => x.Source.Id == CustomerId)?.
             Title;

        /// <summary>
        /// Returns the title of the first cross status matching Status. An Unconfirm row also
        /// matches the Accepted entry, so list order decides which title wins.
        /// </summary>
        public string StatusName => Control?.Entity?.GetCrossStatuses()?
            .FirstOrDefault(x => x.Source.Status == Status
                                || (x.Source.Status == Constants.ListGWSStatus.Accepted.ToString()
                                && State == EntityState.Unconfirm))?
            .Title;

        #endregion fv
    }
}
