using System.ComponentModel.DataAnnotations;

// Вид элемента календаря
namespace Velvotra.Client.Common.WPF.Competition.DataModel {
    /// <summary>
    /// Вид реквизита элемента календаря
    /// </summary>
    public enum CalendarElementKind {
        /// <summary> Определяется способом проведения</summary>
        ceDefault = 0,
        /// <summary>Логический</summary>
        ceCheck = 1,
        /// <summary>Дата</summary>
        ceDate = 2,
        /// <summary>Дата и время</summary>
        ceDateTime = 3,
        /// <summary>Дата и время (дата торгов с указанием времени)</summary>
        ceTimeStamp = 4
    }
}
