/*
 * Connects the plan-line editing markup to its base window. Both constructors pass their arguments
 * to the base, build the controls and make the window its own DataContext. Each overriding
 * property hands the base one named control from this markup. The base receives either a line id
 * with a read-only flag or a ready SimplePlanPosFullPackage.
 */
using System.Windows.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using Velvotra.Messages.Entities.Plan;

namespace Velvotra.Client.Operator.WPF.Planning
{
    /// <summary>
    /// Окно строки плана-графика (до 2020 года): разметка для PlanPosEdit.
    /// </summary>
    public partial class Wnd_PlanEdit
    {
        public Wnd_PlanEdit(int planPosId, bool isReadOnly) : base(planPosId, isReadOnly)
        {
            InitializeComponent();
            // With the window as DataContext, bindings in the markup resolve against the window's
            // own properties.
            DataContext = this;
        }

        public Wnd_PlanEdit(SimplePlanPosFullPackage planData) : base(planData)
        {
            InitializeComponent();
            DataContext = this;
        }

        /// <summary>
        /// The base constructor runs before InitializeComponent, so during base construction these
        /// properties still return null.
        /// </summary>
        protected override GridControl gcKBKSource => gcKBK;
        protected override GridControl gcPaymentsSource => gcPayments;
        protected override GridControl gcDeliverySource => gcDelivery;
        protected override GridControl gcPositionSource => gcPosition;
        protected override GridControl dgPlanHeadSource => dgPlanHead;
        protected override ComboBoxEdit cbTemplateSource => cbTemplate;
        protected override ComboBoxEdit cbeRegularlyDetailsSource => cbeRegularlyDetails;
        protected override CheckBox cbFromContractDateSource => cbFromContractDate;
        protected override CheckBox cbNotRegularlySource => cbNotRegularly;
        protected override CheckBox cbRegularlySource => cbRegularly;
        protected override CheckBox cbStagesSource => cbStages;
        protected override CheckBox cbOtherReasonForLackOfSmbSource => cbOtherReasonForLackOfSmb;
        protected override ListBoxEdit lvReasonForLackOfSmbSource => lvReasonForLackOfSmb;
    }
}
