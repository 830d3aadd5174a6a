/*
 * Sets visibility for the documents page, where OrderDocuments is always shown; all other
 * visibility is inherited from the base tools.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    public class DocumentsOrderMasterItemVisibilityTools : OrderMasterItemVisibilityTools
    {
        #region Construction
        public DocumentsOrderMasterItemVisibilityTools(CreateOrderMasterItemVM viewmModel)
            : base(viewmModel)
        {
        }
        #endregion

        #region Properties
        public bool OrderDocuments => true;

        #endregion


    }
}
