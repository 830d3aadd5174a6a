// Интерфейс реализации пакетного обновления данных в сервисе представления
namespace Velvotra.Common.WPF.AttachedDocuments.Control {
    /// <summary>
    /// Интерфейс обновления
    /// </summary>
    public interface ICustomServiceUpdate {
        /// <summary>
        /// Начало сеанса обновления
        /// </summary>
        void BeginUpdate();
        /// <summary>
        /// Конец сеанса обновления
        /// </summary>
        void EndUpdate();
    }
}
