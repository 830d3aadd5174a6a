/*
 * Wraps a source object as a calendar-rule entity whose Id, Title, Name and LongId come from
 * caller-supplied delegates, and lets a searcher list it. Each value is null while Source or its
 * delegate is unset. CreateNew passes the delegates on to new entities, and the explicit
 * IEntityCustom members forward to the base class.
 */
using Velvotra.Common.WPF.Tools.DataSource;
using Velvotra.Common.WPF.Tools.Searcher.ViewModel;
using System;
using System.Collections.Generic;

namespace Velvotra.Client.Common.WPF.Competition.DataModel
{
    public class CalendarRuleCrossEntity<TSource> : EntityDataCustom<CalendarRuleCrossEntity<TSource>, TSource>, ICalendarRuleCrossEntity, ISearcherContainer
    {
        public CalendarRuleCrossEntity(IEntityCustom parent = null) : base(parent)
        {

        }

        /// <summary>
        /// Uses Id when the delegate yields one (for example 42 returns boxed int 42); otherwise
        /// falls back to the base identity.
        /// </summary>
        public override object UniqueId
        {
            get
            {
                if (Id.HasValue)
                    return Id.GetValueOrDefault();
                return base.UniqueId;
            }
        }

        /// <summary>
        /// Null when Source is null, GetId is unset, or GetId returns null.
        /// </summary>
        public int? Id
        {
            get
            {
                if (Source != null)
                {
                    return GetId?.Invoke(Source);
                }
                else
                    return null;
            }
        }

        public string Title
        {
            get
            {
                if (Source != null)
                {
                    return GetTitle?.Invoke(Source);
                }
                else
                    return null;
            }
        }

        public string Name
        {
            get
            {
                if (Source != null)
                {
                    return GetName?.Invoke(Source);
                }
                else
                    return null;
            }
        }
        // В окне выбора (CalendarFactoryWnd.ShowCalendarRuleSearcher) показывается заголовок
        object ISearcherContainer.Tag => Source;
        /// <summary>
        /// The searcher's Name gets this entity's Title, and its Desc gets this entity's Name.
        /// </summary>
        string ISearcherContainer.Name => Title;
        string ISearcherContainer.Desc => Name;

        public Int64? LongId
        {
            get
            {
                if (Source != null)
                {
                    return GetLongId?.Invoke(Source);
                }
                else
                    return null;
            }
        }


        /// <summary>
        /// These must be assigned before the properties above are read, or those stay null.
        /// </summary>
        public Func<TSource, int?> GetId { get; set; }
        public Func<TSource, string> GetTitle { get; set; }
        public Func<TSource, string> GetName { get; set; }
        public Func<TSource, Int64?> GetLongId { get; set; }

        /// <summary>
        /// Copies the delegates so entities created from this one project Id, Title, Name and
        /// LongId the same way; without this they would all read null.
        /// </summary>
        public override CalendarRuleCrossEntity<TSource> CreateNew(TSource source, EntityState? state = null)
        {
            var result = base.CreateNew(source, state);
            result.GetId = GetId;
            result.GetTitle = GetTitle;
            result.GetName = GetName;
            result.GetLongId = GetLongId;
            return result;
        }

        public bool Remove(Func<ICalendarRuleCrossEntity, bool> predicate = null, bool affectChilds = true)
        {
            // A null predicate removes every entity; other entities reach the predicate as null
            // after the cast.
            return base.Remove(new Func<IEntityCustom, bool>(e => predicate == null || predicate(e as ICalendarRuleCrossEntity)), affectChilds);
        }

        bool IEntityCustom.AllowEdit => AllowEdit;

        bool IEntityCustom.AllowNew => AllowNew;

        bool IEntityCustom.AllowRemove => AllowRemove;

        bool IEntityCustom.RaiseListChangedEvents { get => RaiseListChangedEvents; set => RaiseListChangedEvents = value; }

        void IEntityCustom.ResetBindings()
        {
            ResetBindings();
        }
    }

    /// <summary>
    /// Passes a null parent from the parameterless constructor, and the given entity as parent from
    /// the other.
    /// </summary>
    internal class CalendarRuleCrossEntityEmpty<TSource> : CalendarRuleCrossEntity<TSource> where TSource : class
    {
        public CalendarRuleCrossEntityEmpty() : base(null)
        {
        }

        public CalendarRuleCrossEntityEmpty(CalendarRuleCrossEntityEmpty<TSource> entity) : base(entity)
        {
        }
    }
}
