using System.Windows.Controls;

namespace CompetiotionOrdersLibrary.UserControls
{
    /// <summary>
    /// Оценка заявок по критериям конкурса в окне Wnd_EvalutionCriterias: конкурс, его тип, часть заседания и этап.
    /// Расширения задают только эти значения; загрузка и вывод оценок в репозитории не сохранились.
    /// </summary>
    public class UC_EvalutionCriteria : UserControl
    {
        public int CompetitionId { get; set; }

        public int CompetitionType { get; set; }

        public EvalutionCriteriaMode EvalutionCriteriaMode { get; set; }

        public int Stage { get; set; }
    }
}
