using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Velvotra.Common.WPF.Tools.DataSource
{
    /// <summary>
    /// Представляет интерфейс пользовательской сущности с идентификатором <see cref="ICrossEntity"/>
    /// </summary>
    public interface ICrossEntity : IEntityCustom, INotifyPropertyChanged, System.ICloneable
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        int? Id { get; }

        /// <summary>
        /// Наименование сущности
        /// </summary>
        string Title { get; }
    }

    /// <summary>
    /// Представляет интерфейс пользовательской сущности
    /// </summary>
    public interface IEntityCustom : INotifyPropertyChanged, System.ICloneable
    {
        /// <summary>
        /// Родитель <see cref="IEntityCustom"/>
        /// </summary>
        IEntityCustom Parent { get; }

        /// <summary>
        /// Элемент управления <see cref="IEntityControlCustom"/>
        /// </summary>
        IEntityControlCustom Control { get; set; }

        /// <summary>
        /// Источник <see cref="IEntityCustom"/>
        /// </summary>
        object Source { get; }

        /// <summary>
        /// Уникальный идентификатор сущности
        /// </summary>
        object UniqueId { get; }

        /// <summary>
        /// Счётчик изменений
        /// </summary>
        /// <remarks>
        /// При создании 0. Если >0 значит есть новые изменения
        /// </remarks>
        int Changes { get; }

        /// <summary>
        /// Возвращает статус записи
        /// </summary>
        EntityState State { get; }

        /// <summary>
        /// When true, action events are held back and not raised at once.
        /// </summary>
        bool IsCachedActionEvents { get; set; }
        /// <summary>
        /// When true, events coming from data binding are ignored.
        /// </summary>
        bool IsBindingIgnoreEvents { get; set; }

        /// <summary>
        /// Событие смены состояния
        /// </summary>
        event StateChangedEventHandler StateChanged;

        /// <summary>
        /// Возвращает количество дочерних сущностей
        /// </summary>
        int Count{ get; }

        /// <summary>
        /// Указывает, можно ли изменять сущность
        /// </summary>
        bool AllowEdit { get; }


        /// <summary>
        /// Указывает, можно ли добавить дочернюю сущность
        /// </summary>
        bool AllowNew { get; }

        

        /// <summary>
        /// Указывает, можно ли удалить сущность
        /// </summary>
        bool AllowRemove { get; }

        /// <summary>
        /// When false, list-change notifications are not raised, so many items can change without
        /// updating the view each time.
        /// </summary>
        bool RaiseListChangedEvents { get; set; }

        /// <summary>
        /// Сбрасывает связанные с привязкой данных ссылки в переданном объекте
        /// </summary>
        void ResetBindings();

        /// <summary>
        /// Возвращает признак, указывает, имеются ли в <see cref="IEntityCustom"/> и дочерних записях несохраненные изменения
        /// </summary>
        /// <param name="predicate">Функция проверки</param>
        /// <param name="affectChilds">При истине проверяются дочерние записи</param>
        /// <returns>True если есть несохранённые изменения</returns>
        bool HasChanges(Func<EntityState, bool> predicate = null, bool affectChilds = true);


        /// <summary>
        /// Устанавливает состояния записи <see cref="IEntityCustom"/> в <see cref="EntityState.Unstate"/> и перерасчитывает состояния
        /// дочерних записей, включая к сбору записи состояния которых не соответствуют дочерним записям.
        /// </summary>
        /// <param name="predicate">Функция фильтрации предназначена для поиска записей</param>
        /// <param name="affectChilds">При истине  обработает и удовлетворяющие дочерние записи</param>
        /// <returns>True, если сбор состоялся</returns>
        bool Unstate(Func<IEntityCustom, bool> predicate = null, bool affectChilds = true);

        /// <summary>
        /// Устанавливает состояния записи <see cref="IEntityCustom"/> в <see cref="EntityState.Deleted"/> и перерасчитывает состояния
        /// дочерних записей, включая к удалению записи состояния которых не соответствуют дочерним записям.
        /// </summary>
        /// <param name="predicate">Функция фильтрации предназначена для поиска записей</param>
        /// <param name="affectChilds">При истине  обработает и удовлетворяющие дочерние записи</param>
        /// <returns>True, если перерасчет состоялся</returns>
        bool Deleted(Func<IEntityCustom, bool> predicate = null, bool affectChilds = true);

        /// <summary>
        /// Отменяет изменения сущности и всех подчиненных сущностей выполняет перерасчет состояния.
        /// </summary>
        /// <param name="predicate">Функция фильтрации предназначена для поиска удаленных записей</param>
        /// <param name="affectChilds">При истине  обработает и удовлетворяющие дочерние записи</param>
        /// <returns>True, если перерасчет состоялся</returns>
        bool Cancel(Func<IEntityCustom, bool> predicate = null, bool affectChilds = true);

        /// <summary>
        /// Удаляет сущности по условию предиката преобразованного в состояния дочерних записей
        /// </summary>
        /// <param name="predicate">Функция фильтрации</param>
        /// <param name="affectChilds">При истине  обработает и удовлетворяющие дочерние записи</param>
        /// <returns>True, если удаление состоялось</returns>
        bool Remove(Func<IEntityCustom, bool> predicate = null, bool affectChilds = true);
    }

    /// <summary>
    /// Представляет интерфейс пользовательской сущности источник которой <see cref="TSource"/>
    /// </summary>
    /// <typeparam name="TSource">Тип источника данных</typeparam>
    public interface IEntityCustom<TSource> : IEntityCustom
    {
        /// <summary>
        /// Источник данных <see cref="Source"/>
        /// </summary>
        new TSource Source { get;}

        /// <summary>
        /// Сущность и дочерние как <see cref="TSource"/>
        /// </summary>
        IEnumerable<TSource> AsSources { get; }

        /// <summary>
        /// Сущность и дочерние как <see cref="TSource"/> c заменой <see cref="ICloneable"/> если он есть
        /// </summary>
        IEnumerable<TSource> AsExports { get; }

        /// <summary>
        /// Сущность и дочерние как тип сущности <see cref="AsCustomers"/>
        /// </summary>
        IEnumerable<IEntityCustom<TSource>> AsCustomers { get; }


        /// <summary>
        /// True when the given source is already held by this entity or its children.
        /// </summary>
        bool ContainsSource(TSource source);

        /// <summary>
        /// Удаляет все элементы <see cref="IEntityCustom{TSource}"/>
        /// </summary>
        /// <remarks>В режиме истории удаляются только <see cref="EntityState.Added"/></remarks>
        void Clear();

        /// <summary>
        /// Обновляет состав выбранной записи <see cref="IEntityCustom{TSource}"/> без перезагрузки с сервера
        /// </summary>
        /// <param name="source">Источник данных</param>
        /// <param name="settings">Параметры</param>
        void RefreshItem(TSource source, EntitySettings settings = EntitySettings.Append | EntitySettings.Update);

        /// <summary>
        /// Обновляет состав записей <see cref="IEntityCustom{TSource}"/> без перезагрузки с сервера
        /// </summary>
        /// <param name="items">Набор данных источника</param>
        /// <param name="settings">Параметры</param>
        void RefreshRange(IEnumerable<TSource>items, EntitySettings settings = EntitySettings.Append | EntitySettings.Update);

        /// <summary>
        /// Обновляет состав выбранной записи <see cref="IEntityCustom{TSource}"/> без перезагрузки с сервера
        /// </summary>
        /// <param name="entity">Выбранная запись</param>
        /// <param name="settings">Параметры</param>
        void RefreshItem(IEntityCustom<TSource> entity, EntitySettings settings = EntitySettings.Append | EntitySettings.Update);

        /// <summary>
        /// Обновляет состав записей <see cref="IEntityCustom{TSource}"/> без перезагрузки с сервера
        /// </summary>
        /// <param name="items">Набор данных источника</param>
        /// <param name="settings">Параметры</param>
        void RefreshRange(IEnumerable<IEntityCustom<TSource>> items, EntitySettings settings = EntitySettings.Append | EntitySettings.Update);

        /// <summary>
        /// Полностью обновляет выбранную запись
        /// </summary>
        /// <param name="source">Источник данных</param>
        /// <param name="settings">Параметры</param>
        void ReloadItem(TSource source, EntitySettings settings = EntitySettings.Append | EntitySettings.Update);


        /// <summary>
        /// Полностью обновляет записи состав выбранной записи <see cref="IEntityCustom{TSource}"/>
        /// </summary>
        /// <param name="items">Набор данных источника</param>
        /// <param name="settings">Параметры</param>
        void ReloadRange(IEnumerable<TSource> items, EntitySettings settings = EntitySettings.Append | EntitySettings.Update);

        /// <summary>
        /// Полностью обновляет состав выбранной записи <see cref="IEntityCustom{TSource}"/> без перезагрузки с сервера
        /// </summary>
        /// <param name="entity">Выбранная запись</param>
        /// <param name="settings">Параметры</param>
        void ReloadItem(IEntityCustom<TSource> entity, EntitySettings settings = EntitySettings.Append | EntitySettings.Update);

        /// <summary>
        /// Полностью обновляет записи состав выбранной записи <see cref="IEntityCustom{TSource}"/>
        /// </summary>
        /// <param name="items">Набор данных источника</param>
        /// <param name="settings">Параметры</param>
        void ReloadRange(IEnumerable<IEntityCustom<TSource>> items, EntitySettings settings = EntitySettings.Append | EntitySettings.Update);




        /// <summary>
        /// Импортирует данные из переданного источника 
        /// </summary>
        /// <param name="source">Источник данных</param>
        /// <param name="state">Состояние <see cref="EntityState"/></param>
        void Import(TSource source, EntityState? state = null);


        /// <summary>
        /// Экспорт данных <see cref="TSource"/>
        /// </summary>
        TSource Export();

        /// <summary>
        /// Загружает данные из указанный <see cref="IEntityCustom{TSource}"/> в текущий.
        /// </summary>
        /// <param name="entity">Источник данных</param>
        void Load(IEntityCustom<TSource> entity);
    }

    /// <summary>
    /// A set of child entities of one type.
    /// </summary>
    internal interface IEntityData<TEntity> : IEnumerable<TEntity> where TEntity : IEntityCustom
    {
        IEnumerable<TEntity> AsEntities { get; }

        /// <summary>
        /// Returns the stored entity matching the given item.
        /// </summary>
        TEntity ContainsEntity(TEntity item);
        void Clear();
    }

    /// <summary>
    /// A child set that also acts as an entity over TSource, creating children from sources.
    /// </summary>
    internal interface IEntityData<TEntity, TSource>: IEntityData<TEntity>, IEntityCustom<TSource> where TEntity : IEntityCustom<TSource>{

        /// <summary>
        /// Creates an entity for the source without adding it to the set.
        /// </summary>
        new TEntity CreateNew(TSource source, EntityState? state = null);
        /// <summary>
        /// Creates an entity for the source and adds it to the set.
        /// </summary>
        new TEntity AppendNew(TSource source, EntityState? state = null);
        /// <summary>
        /// Finds the stored entity built from this source.
        /// </summary>
        new TEntity ContainsEntity(TSource item);
    }
}
