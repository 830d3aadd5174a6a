/*
 * Backs the purchase object section by listing the order's positions that are not marked deleted.
 * The course holds the single field Positions, which StartEditing opens first, and RefreshData
 * raises its change so views rebuild the list.
 */
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;
using Velvotra.Messages;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// Раздел "Объект закупки" (ТРУ): позиции заказа.
    /// </summary>
    public class TRUOrderMasterItemVM : CreateOrderMasterItemVM
    {
        public TRUOrderMasterItemVM(FullOrderData orderData, FullOrderDictionaries orderDictionaries,
            IMasterOrderService masterOrderService, IOrderDocumentService orderDocumentService, OrderMasterOpenMode mode)
            : base(orderData, orderDictionaries, masterOrderService, orderDocumentService, mode)
        {
            Title = "Объект закупки";
            // One-element course; the name must match the Positions property.
            EditingCourse = new LinkedList<string>(nameof(Positions).Split(' '));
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
            // Each read of Positions builds a new filtered list, so a view sees added or deleted
            // positions only after this notification. With no positions or no OrderData, the list
            // is empty, not null.
            OnPropertyChanged(nameof(Positions));
        }

        /// <summary>
        /// Позиции заказа без удаленных.
        /// </summary>
        public List<Position> Positions => OrderData?.Positions?.Where(x => !x.IsDeleted).ToList() ?? new List<Position>();
    }
}
