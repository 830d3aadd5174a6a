using System;

namespace Velvotra.Common.WPF.Tools.DataSource
{
    /// <summary>
    /// Сущность с точками расширения после импорта, загрузки и клонирования и с созданием нового источника
    /// </summary>
    public class BaseClassEntity<TEntity, TSource> : EntityDataCustom<TEntity, TSource>
        where TEntity : BaseClassEntity<TEntity, TSource>
    {
        public BaseClassEntity(IEntityCustom parent) : base(parent)
        {
        }

        /// <summary>
        /// Новый пустой источник
        /// </summary>
        public virtual TSource NewSource()
        {
            return Activator.CreateInstance<TSource>();
        }

        /// <summary>
        /// Подписка на события сущности
        /// </summary>
        protected virtual void SetEvent()
        {
        }

        protected virtual void OnImportEx(TSource source)
        {
        }

        protected virtual void OnLoadEx(IEntityCustom<TSource> entity)
        {
        }

        /// <summary>
        /// Вызывается для готовой копии
        /// </summary>
        protected virtual void OnCloneEx(IEntityCustom<TSource> entity)
        {
        }

        protected override bool ImportEx(TSource source)
        {
            var result = base.ImportEx(source);
            OnImportEx(source);
            return result;
        }

        protected override bool LoadEx(IEntityCustom<TSource> entity)
        {
            var result = base.LoadEx(entity);
            OnLoadEx(entity);
            return result;
        }

        protected override object CloneEx()
        {
            var clone = (IEntityCustom<TSource>)base.CloneEx();
            OnCloneEx(clone);
            return clone;
        }
    }
}
