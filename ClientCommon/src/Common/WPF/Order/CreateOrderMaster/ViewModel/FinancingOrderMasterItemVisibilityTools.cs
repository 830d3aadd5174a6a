/*
 * Makes every financing section visible: all seven flags are constant true and match the financing
 * edit permissions one for one. Only a FinancingOrderMasterItemVM can be passed in.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    public class FinancingOrderMasterItemVisibilityTools : OrderMasterItemVisibilityTools
    {
        public FinancingOrderMasterItemVisibilityTools(FinancingOrderMasterItemVM vm)
            : base(vm)
        {
        }

        public bool TypeBudgetId => true;

        public bool NationalProjectId => true;

        public bool IsTargetProgram => true;

        public bool IsSociallySignificantFacilities => true;
        public bool InvestProgramId => true;

        public bool Qualifiers => true;

        public bool IsFinansType => true;
    }
}
