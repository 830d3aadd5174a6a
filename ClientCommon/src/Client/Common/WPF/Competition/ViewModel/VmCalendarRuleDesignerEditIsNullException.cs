using System;

namespace Velvotra.Client.Common.WPF.Competition.ViewModel
{
    /// <summary>
    /// Исключение: для редактирования или просмотра не передано правило календаря
    /// </summary>
    class VmCalendarRuleDesignerEditIsNullException : Exception
    {
        public VmCalendarRuleDesignerEditIsNullException() : base("Не указано правило календаря для редактирования.") { }
    }
}
