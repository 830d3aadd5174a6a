using System;
using System.ComponentModel;
using Velvotra.Common.WPF.Tools.DataSource;

// Реализует класс с сущностью кросс таблицы с нарушением сроков
namespace Velvotra.Client.Common.WPF.Competition.DataModel {
    /// <summary>
    /// A cross-table row for calendar rule checks; it must be clonable and raise property change
    /// notifications. Id is nullable, so a row may have no key yet.
    /// </summary>
    public interface ICalendarRuleCrossEntity: IEntityCustom, INotifyPropertyChanged, ICloneable {
        /// <summary>
        /// Ключ сущности
        /// </summary>
        Nullable<int> Id { get; }
        /// <summary>
        /// Название проверки
        /// </summary>
        String Title { get; }
    }
}
