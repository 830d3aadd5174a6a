/*
 * Hosts the ucVoting control in a window that closes whenever the control raises
 * ParentWindowClose, and carries a competition id and type alongside a fixed criteria mode.
 */
using CompetiotionOrdersLibrary.UserControls;
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;

namespace CompetiotionOrdersLibrary {
    /// <summary>
    /// Interaction logic for Wnd_EvalutionCriterias.xaml
    /// </summary>
    public partial class Wnd_EvalutionCriterias : DXWindow {
        public EvalutionCriteriaMode EvalutionCriteriaMode {
            // There is no setter and no condition, so every instance reports Session1.
            get { return EvalutionCriteriaMode.Session1; }
        }

        public int CompetitionId { get; set; }

        public int CompetitionType { get; set; }

        public Wnd_EvalutionCriterias() {
            InitializeComponent();
            // "Сохранить" и "Закрыть" голосования закрывают окно
            ucVoting.ParentWindowClose += (sender, args) => Close();
        }
    }
}
