/*
 * Wraps an OrderDocument for display, exposing a few of its fields as getters that read
 * SourceDocument on every access. No change notifications are raised here, so changes made to the
 * document show only when a binding reads again.
 */
using Velvotra.Messages.Orders;
using System;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    public class OrderDocumentVm : BaseViewModel
    {
        public OrderDocument SourceDocument { get; }
        public virtual int Id => SourceDocument.Id;
        public string FileName => SourceDocument.Name;
        public string Type => SourceDocument.Type;
        public DateTime? DateAdd => SourceDocument.DateAdd;
        public string CreatorName => SourceDocument.CreatorName;
        public bool Actual => SourceDocument.Actual;

        public OrderDocumentVm(OrderDocument orderDocument)
        {
            SourceDocument = orderDocument;
        }
    }
}
