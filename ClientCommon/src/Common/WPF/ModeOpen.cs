// Режим открытия
namespace Velvotra.Common.WPF {
    /// <summary>
    /// Режим открытия
    /// </summary>
    public enum ModeOpen {
        /// <summary>
        /// Добавление
        /// </summary>
        Add = 0,
        /// <summary>
        /// Редактирование
        /// </summary>
        Edit = 1
    }
}
