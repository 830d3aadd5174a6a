using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using CompetiotionOrdersLibrary.Tools;
using Velvotra.Common;

namespace CompetiotionOrdersLibrary.UserControls
{
    /// <summary>
    /// Оценка заявок по критериям конкурса в окне Wnd_EvalutionCriterias: критерии лотов торгов и по каждому - оценки
    /// предложений участников, выставленные в этой части заседания и на этом этапе торгов; оценки сохраняются.
    /// Расширения задают конкурс, его тип, часть заседания и этап.
    /// </summary>
    public partial class UC_EvalutionCriteria : UserControl
    {
        /// <summary>
        /// Критерии лота торгов в GetLotCriteriaForEdit (0 - лот заявки, 1 - лот торгов, 2 - шаблон совместных торгов).
        /// </summary>
        private const int CompetitionLotCriteriaMode = 1;

        private OfferCriteriaScores _scores;

        public int CompetitionId { get; set; }

        public int CompetitionType { get; set; }

        public EvalutionCriteriaMode EvalutionCriteriaMode { get; set; }

        public int Stage { get; set; }

        public UC_EvalutionCriteria()
        {
            InitializeComponent();
        }

        private void UC_EvalutionCriteria_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_scores != null || DesignerProperties.GetIsInDesignMode(this))
                return;
            _scores = new OfferCriteriaScores(ServerProxyCommon.Instance.GetCandidateCoversData(CompetitionId),
                lotId => ServerProxyCommon.Instance.GetLotCriteriaForEdit(lotId, CompetitionLotCriteriaMode).Collection,
                ServerProxyCommon.Instance.GetOfferCriteriaScores(CompetitionId, (int)EvalutionCriteriaMode, Stage));
            dgScores.ItemsSource = _scores;
        }

        private void btnSaveScores_OnClick(object sender, RoutedEventArgs e)
        {
            if (_scores == null)
                return;
            dgScores.CommitEdit(DataGridEditingUnit.Row, true);
            var changes = _scores.GetChanges();
            if (changes == null)
                return;
            ServerProxyCommon.Instance.SaveOfferCriteriaScores(CompetitionId, (int)EvalutionCriteriaMode, Stage, changes);
            _scores.AcceptChanges();
        }
    }
}
