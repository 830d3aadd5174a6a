using System.Windows.Controls;

namespace CompetiotionOrdersLibrary.UserControls
{
    /// <summary>
    /// Оценка заявок по критериям (Velvotra.Common.WPF.UC_EvalutionCriteria) в окне Wnd_EvalutionCriterias - строка под
    /// голосованием (UC_Voting). Расширения задают конкурс, его тип, часть заседания и этап.
    /// </summary>
    public class UC_EvalutionCriteria : Velvotra.Common.WPF.UC_EvalutionCriteria
    {
        public int CompetitionType { get; set; }

        public EvalutionCriteriaMode EvalutionCriteriaMode
        {
            get { return (EvalutionCriteriaMode)SessionPart; }
            set { SessionPart = (int)value; }
        }

        public UC_EvalutionCriteria()
        {
            Grid.SetRow(this, 1);
            MaxHeight = 300;
        }
    }
}
