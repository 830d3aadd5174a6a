namespace Velvotra.Common.WPF.Reports
{
    /// <summary>
    /// ReportName is shown to the user, and CompetitionType ties the report to a competition type.
    /// </summary>
    public class ReportItemData // класс для биндинга к окну выбора видов отчетов (доставляет название и тип вида отчета)
    {
        public ReportItemData()
        {
            ;
        } // конструктор

        public string ReportName { get; set; } // имя (название) отчета

        /// <summary>
        /// Null means no competition type is set.
        /// </summary>
        public int? CompetitionType { get; set; } // тип конкурса, для которого предназначен данный отчет
    } /*ReportItemData*/
}
