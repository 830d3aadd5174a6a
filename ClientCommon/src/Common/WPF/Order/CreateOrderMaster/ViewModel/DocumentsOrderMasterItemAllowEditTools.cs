/*
 * Editability rule for order documents, answered by the OrderDocuments property for that field of
 * the master's section.
 */
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// Документы заявки можно править всегда.
    /// </summary>
    public class DocumentsOrderMasterItemAllowEditTools : OrderMasterItemAllowEditTools
    {
        public DocumentsOrderMasterItemAllowEditTools(CreateOrderMasterItemVM viewmModel)
            : base(viewmModel)
        {
        }

        /// <summary>
        /// Constant true, independent of OrderData and OrderDictionaries.
        /// </summary>
        public bool OrderDocuments => true;
    }
}
