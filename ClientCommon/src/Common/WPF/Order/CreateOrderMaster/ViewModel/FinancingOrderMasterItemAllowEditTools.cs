/*
 * Grants edit permission on the financing page: all seven flags, from budget type through
 * financing type, are constant true. The constructor accepts only a FinancingOrderMasterItemVM.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    public class FinancingOrderMasterItemAllowEditTools : OrderMasterItemAllowEditTools
    {
        public FinancingOrderMasterItemAllowEditTools(FinancingOrderMasterItemVM vm)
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
