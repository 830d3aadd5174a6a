using System;
using System.ComponentModel.DataAnnotations;

// Реквизит элемента календарного плана проведения процедуры
namespace Velvotra.Client.Common.WPF.Competition.DataModel {
    /// <summary>
    /// Реквизит элемента календарного плана проведения процедуры
    /// </summary> 
    internal interface ICalendarProperty: ICalendarPropertyCustom {
        /// <summary>
        /// Ключ
        /// </summary>
        int Id { get; }
        /// <summary>
        /// Состояние
        /// </summary>
        object PropertyValue { get; set; }
        /// <summary>
        /// Значение с ошибкой
        /// </summary>
        String Error { get; set; }
        /// <summary>
        /// Если значение установлено в ошибку
        /// </summary>        
        String Detail { get; set; }
        /// <summary>
        /// Можно ли редактировать
        /// </summary>
        bool IsReadOnly { get; }
    }
}
