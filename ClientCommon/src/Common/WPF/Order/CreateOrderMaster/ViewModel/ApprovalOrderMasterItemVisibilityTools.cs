/*
 * Decides visibility on the approval page. The approval section's visibility depends on how the
 * order is financed, the working group and commission sections are always hidden, and the title
 * and tabs follow from these.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// видимость свойств для согласования
    /// </summary>
    public class ApprovalOrderMasterItemVisibilityTools : OrderMasterItemVisibilityTools
    {
        #region Construction
        public ApprovalOrderMasterItemVisibilityTools(CreateOrderMasterItemVM viewmModel)
            : base(viewmModel)
        {
        }
        #endregion

        #region Properties
        public bool Approval
        {
            get
            {
                // With an investment program or a non-default national project, approval shows
                // only if approvals exist; otherwise it always shows. Checking NationalProject for
                // null before reading NationalProjectId avoids a null dereference.
                if (OrderData.InvestProgramId != null || (OrderData.NationalProject != null &&
                    OrderData.NationalProject.NationalProjectId != Catalogs.DefaultNationalProject.NationalProjectId))
                {
                    return (OrderData.OrderApprovals.Count > 0);
                }

                return true;
            }
        }
        public bool WorkGroup => false;

        public bool InterdepartmentalCommission => false;
        /// <summary>
        /// The other two flags are constant false, so EmptyTitle is simply !Approval and Tabs
        /// equals Approval.
        /// </summary>
        public bool EmptyTitle => (!Approval && !WorkGroup && !InterdepartmentalCommission);

        public bool Tabs => !EmptyTitle;
        #endregion
    }
}
