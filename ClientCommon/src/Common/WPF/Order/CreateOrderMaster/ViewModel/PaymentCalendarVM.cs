/*
 * Builds the payment calendar control for the order master and rebuilds it whenever the page is
 * opened, checked or refreshed. The constructor sets the title, sets up a one-step editing course,
 * fills the control, computes enabled state for that step and raises change notifications for both
 * tool objects. FillViewModels narrows the order's qualifiers, catalog entries and budgets to the
 * current recipient, ensures the order has a calendar, and hands everything to a fresh control.
 * Because each call swaps in a new Context, bindings must follow its property-changed notification
 * rather than hold the old control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    public class PaymentCalendarVM : CreateOrderMasterItemVM
    {
        public PaymentCalendarVM(FullOrderData fullOrderData, FullOrderDictionaries orderDictionaries, IMasterOrderService masterOrderService, IOrderDocumentService orderDocumentService, OrderMasterOpenMode mode) : base(fullOrderData, orderDictionaries, masterOrderService, orderDocumentService, mode)
        {
            Title = "Информация о сроках исполнения";
            var s = "PaymentCalendar";
            // The string has no spaces, so Split yields one element and EditingCourse holds the
            // single node "PaymentCalendar".
            EditingCourse = new LinkedList<string>(s.Split(' '));
            FillViewModels();
            CalcEnabledByPropertyName(EditingCourse.First);
            OnPropertyChanged(nameof(AllowEditTools));
            OnPropertyChanged(nameof(VisibilityTools));
        }
        public UC_PaymentCalendar Context { get; set; }

        public override void CreateOrderMasterItemVisibilityTools()
        {
            VisibilityTools = new PaymentCalendarOrderMasterItemVisibilityTools(this);
        }
        public override void CreateOrderMasterItemAllowEditTools()
        {
            AllowEditTools = new PaymentCalendarOrderMasterItemAllowEditTools(this);
        }

        public override void StartEditing()
        {
            FillViewModels();
            CalcEnabledByPropertyName(EditingCourse.First);
        }

        /// <summary>
        /// Reloads the calendar control and reports the page as passing in every case.
        /// </summary>
        public override bool CheckMasterPage()
        {
            FillViewModels();
            return true;
        }

        private void FillViewModels()
        {
            // A missing recipient becomes 0, so the filters below then match only items whose
            // recipient id is 0.
            var custId = OrderData.RecipientId.GetValueOrDefault();

            var custQlifies = OrderData.Qualifiers.Where(q => q.Recipient == custId).ToList();
            var custCatalog = OrderData.CatalogKOKS.Where(c => c.Cust_Id == custId).ToList();
            var custBudgets = OrderDictionaries.CustomerBudgets.Where(c => c.CustId == custId).ToList();
            // Type budgets with a null MunicipalType apply to every municipal type, alongside
            // those matching the order's own type.
            var lstTypeBudgets = OrderDictionaries.TypeBudgets
                .Where(t => t.MunicipalType == OrderData.MunicipalTypeId || t.MunicipalType == null).ToList();
            var pc = OrderData.PaymentCalendar;
            // The created calendar is stored back on OrderData, so later rebuilds reuse it instead
            // of creating another.
            if (pc == null)
            {
                pc = OrderData.GetNewPaymentCalendar(OrderData.OrderId, custId, OrderData.RecipientOKTMO);
                OrderData.PaymentCalendar = pc;
            }
            // Each rebuild replaces the control; the notification at the end of the method tells
            // bindings to switch to it.
            Context = new UC_PaymentCalendar();

            Context.Refresh(true, pc, 
                custQlifies, custCatalog,
                lstTypeBudgets, custBudgets,
                OrderDictionaries.DaysType, null);

            // An unknown PlacingWayId gives false, so KOKS editing stays disabled until a placing
            // way flagged ConstructionWorks is chosen.
            Context.KOKSEnabled = Catalogs.PlacingWays.FirstOrDefault(x => x.Id == OrderData.PlacingWayId)?.ConstructionWorks ?? false;

            Context.CanSendPlanKbk = OrderData.RecipientCanSendPlanKbk;
            OnPropertyChanged(nameof(Context));
        }

        public override void RefreshData()
        {
            FillViewModels();
        }
    }
}
