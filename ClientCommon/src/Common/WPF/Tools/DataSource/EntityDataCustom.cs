/*
 * Wraps a source object in an editable record that is itself a bindable list of child records, so
 * a root holds a tree in which each node has a state, a change count and a snapshot taken before
 * its first edit. Setters go through OnPropertyCached, which calls Cached to snapshot once, count
 * the change and turn Unstate or Unmodified into Modified; ModifiedIgnore suspends this during
 * import, load and cancel. Unstate, Deleted, Cancel and Remove walk the tree under an optional
 * predicate. Children are built by reflection from a constructor taking the parent, and
 * RefreshItem, RefreshRange and CommitDef merge incoming sources by UniqueId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Velvotra.Common.WPF.Tools.DataSource
{
    /// <summary>
    /// Пользовательская сущность над источником <typeparamref name="TSource"/> со списком дочерних сущностей <typeparamref name="TEntity"/>:
    /// ведёт состояние записи, счётчик изменений и копию до изменения для отмены
    /// </summary>
    public class EntityDataCustom<TEntity, TSource> : BindingList<TEntity>, IEntityCustom<TSource>, IEntityCache<TSource>
        where TEntity : EntityDataCustom<TEntity, TSource>
    {
        /// <summary>
        /// Fallback key for records without a source: each instance has its own object, so two
        /// source-less records never match each other in RefreshItem.
        /// </summary>
        private readonly object _uniqueId = new object();
        private EntityState _state = EntityState.Unstate;
        private IEntityControlCustom _control;
        /// <summary>
        /// A counter rather than a flag, so nested ModifiedIgnore calls keep change tracking off
        /// until the outermost one returns.
        /// </summary>
        private int _ignore;
        /// <summary>
        /// Batch stored by SetDef and consumed once by CommitDef; null means nothing is pending.
        /// </summary>
        private TSource[] _deferred;

        /// <summary>
        /// NewInstance builds records through a constructor with exactly one parameter compatible
        /// with IEntityCustom, so derived records need one for CreateNew and Clone to work.
        /// </summary>
        public EntityDataCustom(IEntityCustom parent)
        {
            Parent = parent;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event StateChangedEventHandler StateChanged;

        public IEntityCustom Parent { get; private set; }

        /// <summary>
        /// Дочерняя сущность без своего элемента управления работает через элемент управления родителя
        /// </summary>
        public IEntityControlCustom Control
        {
            // The fallback repeats up the Parent chain, so a deeply nested child uses the nearest
            // ancestor's own control, or gets null if no ancestor has one.
            get { return _control ?? Parent?.Control; }
            set { _control = value; }
        }

        public TSource Source { get; protected set; }
        object IEntityCustom.Source => Source;

        /// <summary>
        /// Без переопределения ключом служит источник (общий с копиями), без источника — сам экземпляр
        /// </summary>
        public virtual object UniqueId => (object)Source ?? _uniqueId;

        /// <summary>
        /// Counts calls that got past the guards in Cached, not distinct properties: changing one
        /// property three times to three different values gives 3.
        /// </summary>
        public virtual int Changes { get; protected set; }

        public virtual EntityState State
        {
            get { return _state; }
            protected set { SetState(value); }
        }

        /// <summary>
        /// Копия сущности до первого изменения; по ней Cancel возвращает значения
        /// </summary>
        public IEntityCustom<TSource> Cache { get; private set; }

        public bool IsCachedActionEvents { get; set; }
        public bool IsBindingIgnoreEvents { get; set; }

        /// <summary>
        /// Pre-order walk: this record's source first, skipped when null, then each child's
        /// flattened list; a root A with children B and C, where C holds D, yields A, B, C, D.
        /// </summary>
        public IEnumerable<TSource> AsSources => new[] { Source }.Where(s => s != null).Concat(this.SelectMany(c => c.AsSources));
        /// <summary>
        /// Same walk over Export results, so ExportEx overrides decide what each level contributes;
        /// a null export is dropped but its children are still visited.
        /// </summary>
        public IEnumerable<TSource> AsExports => new[] { Export() }.Where(s => s != null).Concat(this.SelectMany(c => c.AsExports));
        /// <summary>
        /// A record without a source is left out, but its children are still walked.
        /// </summary>
        public IEnumerable<IEntityCustom<TSource>> AsCustomers => new IEntityCustom<TSource>[] { this }.Where(s => s.Source != null).Concat(this.SelectMany(c => c.AsCustomers));

        #region State

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void SetState(EntityState state)
        {
            // Setting the current state again raises neither StateChanged nor PropertyChanged.
            if (_state == state) return;
            _state = state;
            StateChanged?.Invoke(this, new StateChangedEventArgs(state));
            OnPropertyChanged(nameof(State));
        }

        /// <summary>
        /// Выполняет действие, не отмечая сущность изменённой
        /// </summary>
        public void ModifiedIgnore(Action action)
        {
            // The decrement sits in finally so an exception from action does not leave change
            // tracking switched off.
            _ignore++;
            try
            {
                action();
            }
            finally
            {
                _ignore--;
            }
        }

        /// <summary>
        /// Отмечает изменение: запоминает копию до первого изменения, считает изменения, Unstate/Unmodified становится Modified
        /// </summary>
        protected void Cached()
        {
            // Inside ModifiedIgnore an assignment is neither snapshotted, counted nor reflected in
            // the state.
            if (_ignore > 0) return;
            // The snapshot is taken once and only from Unstate or Unmodified, before the caller
            // assigns the new value, so it holds the values as they were before the first edit; an
            // Added record gets no snapshot, and Cancel removes such records from the parent
            // instead.
            if (Cache == null && (_state == EntityState.Unstate || _state == EntityState.Unmodified))
                Cache = (IEntityCustom<TSource>)Clone();
            Changes++;
            // Added, Deleted, Ignore and Unconfirm records keep their state while their changes
            // are still counted.
            if (_state == EntityState.Unstate || _state == EntityState.Unmodified)
                SetState(EntityState.Modified);
        }

        /// <summary>
        /// Пишет значение в свойство источника, отмечая изменение, если оно другое
        /// </summary>
        protected void OnPropertyCached<TValue>(TValue value, TSource source, Expression<Func<TSource, TValue>> property, [CallerMemberName] string propertyName = "")
        {
            // The expression must be a plain property access such as s => s.Name; any other body
            // makes one of the casts throw.
            var info = (PropertyInfo)((MemberExpression)property.Body).Member;
            // object.Equals handles nulls and compares boxed values by value, so writing an equal
            // value marks nothing and raises no event.
            if (Equals(info.GetValue(source), value)) return;
            // Cached runs before SetValue so the snapshot still sees the previous value.
            Cached();
            info.SetValue(source, value);
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Пишет значение в поле, отмечая изменение, если оно другое
        /// </summary>
        protected void OnPropertyCached<TValue>(ref TValue field, TValue value, [CallerMemberName] string propertyName = "")
        {
            if (Equals(field, value)) return;
            Cached();
            field = value;
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Возвращает новое значение, отмечая изменение, если оно отличается от прежнего
        /// </summary>
        protected TValue OnPropertyCached<TValue>(TValue oldValue, TValue newValue, [CallerMemberName] string propertyName = "")
        {
            // Stores nothing itself: the caller assigns the result, as in Name =
            // OnPropertyCached(Name, value), and the change is marked before that assignment so
            // the snapshot holds the old value.
            if (Equals(oldValue, newValue)) return newValue;
            Cached();
            OnPropertyChanged(propertyName);
            return newValue;
        }

        #endregion

        #region Changes

        public virtual bool HasChanges(Func<EntityState, bool> predicate = null, bool affectChilds = true)
        {
            predicate = predicate ?? EntityDataCustomHelper.ForSave;
            // Children are asked with affectChilds true, so a match at any depth counts; Any stops
            // at the first one.
            return predicate(State) || (affectChilds && this.Any(c => c.HasChanges(predicate, true)));
        }

        public virtual bool Unstate(Func<IEntityCustom, bool> predicate = null, bool affectChilds = true)
        {
            // Children go first: deleted ones the predicate accepts are taken out with the list's
            // own removal, then every survivor is reset recursively; ToArray keeps the removal
            // from disturbing the enumeration.
            if (affectChilds)
            {
                foreach (var child in this.Where(c => c.State == EntityState.Deleted && (predicate?.Invoke(c) ?? true)).ToArray())
                    base.Remove(child);
                foreach (var child in this)
                    child.Unstate(predicate, true);
            }
            // The predicate is applied to this record on its own; with no predicate the whole tree
            // ends in Unstate with no snapshot and zero changes.
            if (predicate?.Invoke(this) ?? true)
            {
                Changes = 0;
                Cache = null;
                SetState(EntityState.Unstate);
            }
            return true;
        }

        public virtual bool Deleted(Func<IEntityCustom, bool> predicate = null, bool affectChilds = true)
        {
            var result = false;
            if (affectChilds)
            {
                // Each child the predicate accepts counts as a hit; an unsaved Added child is
                // dropped from the list, any other is marked Deleted with its whole subtree, since
                // null is passed down instead of the predicate.
                foreach (var child in this.Where(c => predicate?.Invoke(c) ?? true).ToArray())
                {
                    // Новая, ещё не сохранённая запись просто убирается из списка
                    if (child.State == EntityState.Added)
                        base.Remove(child);
                    else
                        child.Deleted(null, true);
                    result = true;
                }
            }
            // A root record (no Parent) is marked whatever the predicate says; a child record only
            // when the predicate accepts it.
            if (Parent == null || (predicate?.Invoke(this) ?? true))
            {
                // An Ignore record keeps its state, yet the call still reports a hit.
                if (State != EntityState.Ignore) SetState(EntityState.Deleted);
                result = true;
            }
            return result;
        }

        public virtual bool Cancel(Func<IEntityCustom, bool> predicate = null, bool affectChilds = true)
        {
            var result = false;
            if (affectChilds)
            {
                // Unlike Deleted, the same predicate is passed down, so deeper levels are filtered
                // too; Added children are removed rather than reverted.
                foreach (var child in this.Where(c => predicate?.Invoke(c) ?? true).ToArray())
                {
                    if (child.State == EntityState.Added)
                        base.Remove(child);
                    else
                        child.Cancel(predicate, true);
                    result = true;
                }
            }
            if (predicate?.Invoke(this) ?? true)
            {
                // Values come back from the snapshot inside ModifiedIgnore, so restoring them does
                // not mark the record modified again.
                if (Cache != null)
                    ModifiedIgnore(() => LoadEx(Cache));
                // The state returns to the snapshot's, which is Unstate or Unmodified since Cached
                // snapshots only those, or to Unmodified without a snapshot; an Unmodified record
                // edited to Modified and then cancelled is Unmodified again, while Added and
                // Ignore records keep their state.
                if (State == EntityState.Modified || State == EntityState.Deleted || State == EntityState.Unconfirm)
                    SetState(Cache?.State ?? EntityState.Unmodified);
                Cache = null;
                Changes = 0;
                result = true;
            }
            return result;
        }

        public virtual bool Remove(Func<IEntityCustom, bool> predicate = null, bool affectChilds = true)
        {
            var result = false;
            // Only takes records out of lists without marking them Deleted: direct children are
            // matched first, then survivors are searched when affectChilds is set, and |= makes
            // the result true if anything was removed at any level.
            foreach (var child in this.Where(c => predicate?.Invoke(c) ?? true).ToArray())
                result |= base.Remove(child);
            if (affectChilds)
                foreach (var child in this)
                    result |= child.Remove(predicate, true);
            return result;
        }

        #endregion

        #region Items

        /// <summary>
        /// Создаёт дочернюю сущность над источником, не добавляя её в список
        /// </summary>
        public virtual TEntity CreateNew(TSource source, EntityState? state = null)
        {
            // The new record's parent is this one, so its Control falls back to this record's
            // control.
            var entity = (TEntity)NewInstance(typeof(TEntity), this);
            // Import sets Added unless a state is given; the refresh methods bring server data in
            // as Unmodified.
            entity.Import(source, state);
            return entity;
        }

        /// <summary>
        /// Новая пустая сущность того же вида
        /// </summary>
        public TEntity CreateNew()
        {
            return CreateNew(default(TSource));
        }

        public TEntity AppendNew(TSource source, EntityState? state = null)
        {
            var entity = CreateNew(source, state);
            Add(entity);
            return entity;
        }

        public TEntity ContainsEntity(TSource item)
        {
            // Direct children only: the first child whose source equals the item, or null.
            return this.FirstOrDefault(x => Equals(x.Source, item));
        }

        public bool ContainsSource(TSource source)
        {
            // Searches this record and its whole subtree.
            return Equals(Source, source) || this.Any(c => c.ContainsSource(source));
        }

        public void RefreshItem(TSource source, EntitySettings settings = EntitySettings.Append | EntitySettings.Update)
        {
            // The temporary record only carries the source; the entity overload builds its own
            // child when it appends.
            RefreshItem(CreateNew(source, EntityState.Unmodified), settings);
        }

        public void RefreshRange(IEnumerable<TSource> items, EntitySettings settings = EntitySettings.Append | EntitySettings.Update)
        {
            // A null sequence counts as empty, so with Clear set the list is just emptied.
            RefreshRange((items ?? new TSource[0]).Select(s => (IEntityCustom<TSource>)CreateNew(s, EntityState.Unmodified)).ToArray(), settings);
        }

        /// <summary>
        /// Обновляет найденную по UniqueId запись (Update) или добавляет недостающую (Append);
        /// без Append и Update запись добавляется без поиска
        /// </summary>
        public void RefreshItem(IEntityCustom<TSource> entity, EntitySettings settings = EntitySettings.Append | EntitySettings.Update)
        {
            // Matching uses UniqueId, by default the source itself, among direct children only;
            // when the Def bits of settings equal NotHasSettings the lookup is skipped and the
            // record is appended as new.
            var found = (settings & EntitySettings.Def) == EntitySettings.NotHasSettings ? null : this.FirstOrDefault(x => Equals(x.UniqueId, entity.UniqueId));
            if (found != null)
            {
                // UpdateSource wins over Update: it only swaps the source reference and leaves
                // state and Changes alone, while Update copies values, state and change count
                // through Load.
                if ((settings & EntitySettings.UpdateSource) == EntitySettings.UpdateSource)
                    found.Source = entity.Source;
                else if ((settings & EntitySettings.Update) == EntitySettings.Update)
                    found.Load(entity);
            }
            else if ((settings & EntitySettings.Def) != EntitySettings.Update)
            {
                // A fresh child is built and loaded from the incoming record, which is never added
                // itself; this branch runs whenever the Def bits are anything other than Update
                // alone.
                var item = CreateNew(entity.Source, entity.State);
                item.Load(entity);
                Add(item);
            }
        }

        public void RefreshRange(IEnumerable<IEntityCustom<TSource>> items, EntitySettings settings = EntitySettings.Append | EntitySettings.Update)
        {
            // Read into an array first so a lazy sequence is consumed before Clear changes this
            // list.
            var list = items.ToArray();
            // Per-item ListChanged notifications are muted and replaced by one ResetBindings; the
            // earlier setting returns in finally, and if notifications were already off no reset
            // is raised, so an outer batch stays in control.
            var raise = RaiseListChangedEvents;
            RaiseListChangedEvents = false;
            try
            {
                if ((settings & EntitySettings.Clear) == EntitySettings.Clear)
                    Clear();
                foreach (var item in list)
                    RefreshItem(item, settings);
            }
            finally
            {
                RaiseListChangedEvents = raise;
            }
            if (raise) ResetBindings();
            // The batch from SetDef is applied after the merge, with default settings rather than
            // the ones passed here.
            if ((settings & EntitySettings.CommitDef) == EntitySettings.CommitDef)
                CommitDef();
        }

        public void ReloadItem(TSource source, EntitySettings settings = EntitySettings.Append | EntitySettings.Update)
        {
            ReloadRange(new[] { source }, settings);
        }

        /// <summary>
        /// Вносит записи по settings, как RefreshRange; прежние записи не убираются (для перестройки вызывающие очищают список сами)
        /// </summary>
        public void ReloadRange(IEnumerable<TSource> items, EntitySettings settings = EntitySettings.Append | EntitySettings.Update)
        {
            RefreshRange(items, settings);
        }

        public void ReloadItem(IEntityCustom<TSource> entity, EntitySettings settings = EntitySettings.Append | EntitySettings.Update)
        {
            ReloadRange(new[] { entity }, settings);
        }

        public void ReloadRange(IEnumerable<IEntityCustom<TSource>> items, EntitySettings settings = EntitySettings.Append | EntitySettings.Update)
        {
            RefreshRange(items, settings);
        }

        /// <summary>
        /// Откладывает источники до CommitDef
        /// </summary>
        public bool SetDef(IEnumerable<TSource> items)
        {
            // A null sequence keeps any earlier batch; a new one replaces it rather than adding to
            // it.
            if (items == null) return false;
            // ToArray fixes the batch, so later changes to the caller's sequence do not affect it.
            _deferred = items.ToArray();
            return true;
        }

        /// <summary>
        /// Вносит отложенные источники в список как неизменённые записи
        /// </summary>
        public bool CommitDef()
        {
            if (_deferred == null) return false;
            var items = _deferred;
            // Cleared before the merge, so the batch applies only once even if the merge reaches
            // CommitDef again.
            _deferred = null;
            RefreshRange(items);
            return true;
        }

        public void ClearDef()
        {
            _deferred = null;
        }

        #endregion

        #region Import, export, load, clone

        public virtual void Import(TSource source, EntityState? state = null)
        {
            // Values enter under ModifiedIgnore and the snapshot and counter are reset afterwards,
            // so an imported record starts clean in the given state.
            ModifiedIgnore(() => ImportEx(source));
            Cache = null;
            Changes = 0;
            SetState(state ?? EntityState.Added);
        }

        protected virtual bool ImportEx(TSource source)
        {
            // Overrides copy fields from the source; the return value is not used by the callers
            // here.
            Source = source;
            return true;
        }

        public TSource Export()
        {
            return ExportEx();
        }

        protected virtual TSource ExportEx()
        {
            // Overrides build the object that AsExports and ToExports hand on; the base returns
            // the source unchanged.
            return Source;
        }

        /// <summary>
        /// Принимает значения, состояние и число изменений переданной сущности (например, правленой копии)
        /// </summary>
        public virtual void Load(IEntityCustom<TSource> entity)
        {
            // Values, then change count and state come from the other record, but Cache stays as
            // it was, so a record loaded from an edited copy keeps its own snapshot.
            ModifiedIgnore(() => LoadEx(entity));
            Changes = entity.Changes;
            SetState(entity.State);
        }

        protected virtual bool LoadEx(IEntityCustom<TSource> entity)
        {
            Source = entity.Source;
            return true;
        }

        public object Clone()
        {
            return CloneEx();
        }

        /// <summary>
        /// Новая сущность того же типа и родителя с тем же источником, состоянием и копиями дочерних
        /// </summary>
        protected virtual object CloneEx()
        {
            // The runtime type is used so derived records clone as themselves; the clone shares
            // the Parent but is not placed in the parent's list.
            var clone = (TEntity)NewInstance(GetType(), Parent);
            clone.Source = Source;
            // The field, not the Control property, is copied, so a clone without its own control
            // keeps resolving through Parent.
            clone._control = _control;
            // Assigned directly so creating the clone raises no StateChanged.
            clone._state = _state;
            clone.Changes = Changes;
            // The snapshot object is shared with the clone, not copied.
            clone.Cache = Cache;
            foreach (var child in this)
                clone.Add((TEntity)child.Clone());
            return clone;
        }

        /// <summary>
        /// Сущности строятся конструктором с единственным параметром родителя
        /// </summary>
        private static object NewInstance(Type type, IEntityCustom parent)
        {
            // The requested type is tried first; without a fitting constructor TEntity's is used
            // and the result is a TEntity, and with neither ctor is null and Invoke throws.
            var ctor = FindParentConstructor(type, parent) ?? FindParentConstructor(typeof(TEntity), parent);
            return ctor.Invoke(new object[] { parent });
        }

        private static ConstructorInfo FindParentConstructor(Type type, IEntityCustom parent)
        {
            // Candidates are public and non-public instance constructors with one parameter
            // assignable to IEntityCustom that accepts the given parent (any, when parent is
            // null); a parameter typed IEntityCustom itself is preferred over a narrower one.
            return type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Select(c => new { Ctor = c, Parameters = c.GetParameters() })
                .Where(c => c.Parameters.Length == 1 && typeof(IEntityCustom).IsAssignableFrom(c.Parameters[0].ParameterType)
                    && (parent == null || c.Parameters[0].ParameterType.IsInstanceOfType(parent)))
                .OrderBy(c => c.Parameters[0].ParameterType == typeof(IEntityCustom) ? 0 : 1)
                .Select(c => c.Ctor)
                .FirstOrDefault();
        }

        #endregion
    }
}
