using Velvotra.Common.WPF.Tools.DataSource;

namespace Velvotra.Common.WPF.Tools.DataSource
{
    /// <summary>
    /// Creates the control that talks to the server for an entity.
    /// </summary>
    public interface IEntityControlFactory<TEntity> where TEntity : IEntityCustom
    {
        /// <summary>
        /// Создает экземпляр <see cref="IEntityControlCustom"/> элемента контрорля <see cref="IEntityCustom"/>
        /// Реализущий функции взаимодействия с сервером и выполняет обработку данных
        /// </summary>
        IEntityControlCustom CreateNew(TEntity entity);
    }
}
