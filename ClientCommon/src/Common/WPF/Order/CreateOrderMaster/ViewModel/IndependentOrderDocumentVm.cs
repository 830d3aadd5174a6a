/*
 * Extends the document view model with a type id that the UI can change; the setter writes through
 * SourceDocument.SetOrderType and then raises the property change, so the getter reads the new
 * TypeId.
 */
using Velvotra.Messages.Orders;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    class IndependentOrderDocumentVm :OrderDocumentVm
    {
       
        public int OrderDocTypeId
        {
            get => SourceDocument.TypeId;
            set
            {
               
                SourceDocument.SetOrderType(value);
                OnPropertyChanged(nameof(OrderDocTypeId)); 
            }
        }
        public IndependentOrderDocumentVm(OrderDocument orderDocument) :base(orderDocument)
        {
        }
       
    }
}
