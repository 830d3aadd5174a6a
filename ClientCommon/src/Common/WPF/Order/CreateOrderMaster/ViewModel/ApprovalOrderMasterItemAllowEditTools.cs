/*
 * Grants edit permission on the approval page. Approval, WorkGroup and InterdepartmentalCommission
 * are all constant true, and these are the same names the page lists in its editing course.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// разрешения на редактирование свойств для согласования
    /// </summary>
    public class ApprovalOrderMasterItemAllowEditTools : OrderMasterItemAllowEditTools
    {
        #region Construction
        public ApprovalOrderMasterItemAllowEditTools(CreateOrderMasterItemVM viewmModel)
            : base(viewmModel)
        {
        }
        #endregion

        #region Properties
        public bool Approval => true;

        public bool WorkGroup => true;

        public bool InterdepartmentalCommission => true;

        #endregion

    }

}
