using System.Windows;
using DevExpress.Xpf.Core;
using Velvotra.Common;
using Velvotra.Messages.Entities;
using Velvotra.Messages.Entities.Plan;
using Velvotra.Messages.Entities.Plan.Plan2014;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// Позиция (товар, работа, услуга) строки плана-графика: правит переданную позицию, ОК закрывает с DialogResult = true.
    /// </summary>
    public partial class Wnd_TruPlanPositionEdit : DXWindow
    {
        public object OwnerAny { set { GlobalOperatorInfo.Owner(this, value); } }

        public PlanningPosition Position { get; }
        public SimplePlanPosData PlanData { get; set; }
        public PlanningInfo Dictionaries { get; set; }
        public bool AllowEdit { get; set; }
        public bool LocalPublicDiscussion { get; set; }
        public bool LockByTemplate { get; set; }
        public PlanReadOnlyFields ReadOnlyFields { get; set; }

        public Wnd_TruPlanPositionEdit(PlanningPosition position, SimplePlanPosData planData)
        {
            Position = position;
            PlanData = planData;
            InitializeComponent();
            DataContext = position;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (!AllowEdit)
            {
                DialogResult = false;
                return;
            }
            DialogResult = true;
        }
    }
}
