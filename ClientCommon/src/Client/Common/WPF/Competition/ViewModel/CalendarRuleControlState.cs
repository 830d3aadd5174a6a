// Состояние CalendarRuleControl
namespace Velvotra.Client.Common.WPF.Competition.ViewModel {
    // Состояние CalendarRuleControl
    internal enum CalendarRuleControlState {
        /// <summary>
        /// Дни контроля
        /// </summary>
        crControlDays = 1,
        /// <summary>
        /// Предельный срок
        /// </summary>
        crControlLimit = 2,
        /// <summary>
        /// Минуты до
        /// </summary>
        crControlMinutes = 3,
        /// <summary>
        /// Фиксированные даты
        /// </summary>
        crControlDates = 4,
        /// <summary>
        /// Выключен
        /// </summary>
        crControlCustom = -1
    }
}
