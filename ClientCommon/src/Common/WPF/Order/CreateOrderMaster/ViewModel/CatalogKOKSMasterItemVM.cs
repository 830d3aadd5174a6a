/*
 * Hosts the KOKS catalog page of the order master, with a one-step course named KOKS. The page's
 * content is a UC_UniformEntity_CatalogKOKS control. FillViewModels recreates it from
 * OrderData.CatalogKOKS and the order's recipient whenever editing starts, the page is checked or
 * data is refreshed. Any IsChanged from that control marks the page finished.
 */
using System.Linq;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces;
using Velvotra.Messages;
using Velvotra.Messages.Entities;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Tools;
using System;
using System.Collections.Generic;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    public class CatalogKOKSMasterItemVM : CreateOrderMasterItemVM
    {
        public CatalogKOKSMasterItemVM(FullOrderData fullOrderData, FullOrderDictionaries orderDictionaries, IMasterOrderService masterOrderService, IOrderDocumentService orderDocumentService, OrderMasterOpenMode mode)
            : base(fullOrderData, orderDictionaries, masterOrderService, orderDocumentService, mode)
        {
            Title = "KOKS";
            string strEditingCourse = "KOKS";
            EditingCourse = new LinkedList<string>(strEditingCourse.Split(' '));
            FillViewModels();
            // Passes on the only course step, KOKS, already in the constructor.
            CalcEnabledByPropertyName(EditingCourse.First);

            OnPropertyChanged(nameof(AllowEditTools));

            OnPropertyChanged(nameof(VisibilityTools));
        }


        public UC_UniformEntity_CatalogKOKS Context { get; set; }
        public override void CreateOrderMasterItemVisibilityTools()
        {
            VisibilityTools = new CatalogKOKSOrderMasterItemVisibilityTools(this);
        }

        public override void CreateOrderMasterItemAllowEditTools()
        {
            AllowEditTools = new CatalogKOKSOrderMasterItemAllowEditTools(this);
        }

        public override void StartEditing()
        {
            FillViewModels();
            CalcEnabledByPropertyName(EditingCourse.First);
        }

        /// <summary>
        /// Rebuilds the control from current data and always reports the page as valid.
        /// </summary>
        public override bool CheckMasterPage()
        {
            FillViewModels();
            return true;
        }

        public override void RefreshData()
        {
            FillViewModels();
        }

        private void FillViewModels()
        {
            List<MyItems> customers = new List<MyItems>();
            // The recipient is the only customer offered; a null RecipientId becomes 0 through
            // GetValueOrDefault.
            customers.Add(new MyItems(OrderData.RecipientId.GetValueOrDefault(), OrderData.RecipientName));

            this.Context = new UC_UniformEntity_CatalogKOKS();
            // Subscribing before Initialize means any IsChanged raised during initialization also
            // sets IsFinished.
            this.Context.IsChanged += CatalogKOKSIsChanged;
            this.Context.Initialize(true, Messages.Entities.UniformEntity_CatalogKOKS.TypeEnum.Materials,
                OrderData.CatalogKOKS, customers);
            OnPropertyChanged(nameof(Context));
        }

        private void CatalogKOKSIsChanged()
        {
            IsFinished = true;
        }
    }
}
