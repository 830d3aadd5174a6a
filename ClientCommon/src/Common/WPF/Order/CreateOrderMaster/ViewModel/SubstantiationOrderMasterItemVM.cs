/*
 * Backs the price substantiation section. Its course holds the single field Substantiation, which
 * StartEditing opens first, and RefreshData raises a change for that property so views re-read it
 * from OrderData.
 */
using System.Collections.Generic;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// Раздел "Обоснование": обоснование начальной цены заказа.
    /// </summary>
    public class SubstantiationOrderMasterItemVM : CreateOrderMasterItemVM
    {
        public SubstantiationOrderMasterItemVM(FullOrderData orderData, FullOrderDictionaries orderDictionaries,
            IMasterOrderService masterOrderService, IOrderDocumentService orderDocumentService, OrderMasterOpenMode mode)
            : base(orderData, orderDictionaries, masterOrderService, orderDocumentService, mode)
        {
            Title = "Обоснование";
            // nameof gives one name with no spaces, so Split returns a one-element list. That name
            // must match the property below.
            EditingCourse = new LinkedList<string>(nameof(Substantiation).Split(' '));
        }

        public override void CreateOrderMasterItemAllowEditTools()
        {
            AllowEditTools = new OrderMasterItemAllowEditTools(this);
        }

        public override void CreateOrderMasterItemVisibilityTools()
        {
            VisibilityTools = new OrderMasterItemVisibilityTools(this);
        }

        public override void StartEditing()
        {
            CalcEnabledByPropertyName(EditingCourse.First);
        }

        public override void RefreshData()
        {
            // Needed because Substantiation is read from OrderData on every access and has no
            // setter here, so bindings learn of new data only through this notification.
            OnPropertyChanged(nameof(Substantiation));
        }

        /// <summary>
        /// Null when OrderData is null or holds no substantiation.
        /// </summary>
        public PriceSubstantiation Substantiation => OrderData?.Substantiation;
    }
}
