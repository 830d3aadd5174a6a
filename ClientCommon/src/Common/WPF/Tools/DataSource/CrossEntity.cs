/*
 * Wraps a source value whose id and title come from the GetId and GetTitle delegates; CreateNew
 * copies both delegates to each new item, so every item in the list resolves them the same way.
 */
using System;

namespace Velvotra.Common.WPF.Tools.DataSource
{
    /// <summary>
    /// Список справочных значений; идентификатор и наименование берутся функциями GetId и GetTitle
    /// </summary>
    public class CrossEntity<TSource> : EntityDataCustom<CrossEntity<TSource>, TSource>, ICrossEntity
    {
        public CrossEntity(IEntityCustom parent = null) : base(parent)
        {
        }

        public Func<TSource, int?> GetId { get; set; }
        public Func<TSource, string> GetTitle { get; set; }

        /// <summary>
        /// Null when there is no source or no GetId delegate, and likewise for Title.
        /// </summary>
        public int? Id => Source != null ? GetId?.Invoke(Source) : null;
        public string Title => Source != null ? GetTitle?.Invoke(Source) : null;

        /// <summary>
        /// A source whose GetId returns 5 is keyed by 5; a null Id falls back to the base key.
        /// </summary>
        public override object UniqueId => Id.HasValue ? Id.Value : base.UniqueId;

        /// <summary>
        /// Новые элементы получают функции списка
        /// </summary>
        public override CrossEntity<TSource> CreateNew(TSource source, EntityState? state = null)
        {
            var result = base.CreateNew(source, state);
            result.GetId = GetId;
            result.GetTitle = GetTitle;
            return result;
        }
    }
}
