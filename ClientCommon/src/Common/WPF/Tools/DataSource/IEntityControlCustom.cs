using System.ComponentModel;

namespace Velvotra.Common.WPF.Tools.DataSource
{
    /// <summary>
    /// Представляет интерфейс элемента управления пользовательской сущностью
    /// </summary>
    public interface IEntityControlCustom : INotifyPropertyChanged
    {
        /// <summary>
        /// Асинхронно сохраняет изменения
        /// </summary>
        void CommitAsync();

        /// <summary>
        /// Асинхронно обновляет данные
        /// </summary>
        void RefreshAsync();

        /// <summary>
        /// Отменяет асинхронное выполнение
        /// </summary>
        void CancelAsync();

        /// <summary>
        /// Событие завершения сохранения
        /// </summary>
        event AsyncCompletedEventHandler CommitAsyncCompleted;

        /// <summary>
        /// Событие завершения обновления
        /// </summary>
        event AsyncCompletedEventHandler RefreshAsyncCompleted;
    }
}
