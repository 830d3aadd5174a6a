using System;
using System.Collections.Generic;
using System.Linq;

namespace Velvotra.Common.WPF.Tools.DataSource
{
    /// <summary>
    /// Отборы состояний записей для сохранения и отмены
    /// </summary>
    public static class EntityDataCustomHelper
    {
        /// <summary>
        /// Записи, которые нужно сохранить: добавленные, удалённые, изменённые
        /// </summary>
        public static readonly Func<EntityState, bool> ForSave = s => s == EntityState.Added || s == EntityState.Deleted || s == EntityState.Modified;

        /// <summary>
        /// Записи, изменения которых можно отменить: те же и неподтверждённые
        /// </summary>
        public static readonly Func<EntityState, bool> ForCancel = s => ForSave(s) || s == EntityState.Unconfirm;

        /// <summary>
        /// Источники записей (с отбором)
        /// </summary>
        public static IEnumerable<TSource> ToSources<TSource>(this IEnumerable<IEntityCustom<TSource>> items, Func<IEntityCustom<TSource>, bool> predicate = null)
        {
            return items.Where(x => predicate?.Invoke(x) ?? true).Select(x => x.Source);
        }

        /// <summary>
        /// Выгруженные для сервера источники записей (с отбором)
        /// </summary>
        public static IEnumerable<TSource> ToExports<TSource>(this IEnumerable<IEntityCustom<TSource>> items, Func<IEntityCustom<TSource>, bool> predicate = null)
        {
            return items.Where(x => predicate?.Invoke(x) ?? true).Select(x => x.Export());
        }
    }
}
