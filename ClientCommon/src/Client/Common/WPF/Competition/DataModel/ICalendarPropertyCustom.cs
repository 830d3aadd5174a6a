using System;
using System.ComponentModel.DataAnnotations;

// Интерфейс никальных атрибутов для ICalendarProperty
namespace Velvotra.Client.Common.WPF.Competition.DataModel {
    /// <summary>
    /// Интерфейс особенных атрибутов для ICalendarProperty
    /// </summary>
    internal interface ICalendarPropertyCustom {
        /// <summary>
        /// Наименование для календарного плана
        /// </summary>
        String PropertyName { get; }
        /// <summary>
        /// Свойство обязателельно для заполнения
        /// </summary>
        bool IsRequired { get; }
        /// <summary>
        /// Описание для календарного плана
        /// </summary>
        String PropertyDesc { get; }
        /// <summary>
        /// Вид элемента календаря
        /// </summary>
        CalendarElementKind ElementKind { get; }
    }
}
