/*
 * Backs the evaluation criteria section. It exposes the order's criteria list and uses
 * section-specific edit and visibility tool types. Its course holds the single field
 * UniformLotCriterias, which StartEditing opens first.
 */
using System.Collections.Generic;
using System.Linq;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service;
using Velvotra.Common.WPF.Order.CreateOrderMaster.Service.Interfaces;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// Раздел "Критерии оценки заявок" заказа.
    /// </summary>
    public class UniformLotCriteriaMasterItemVM : CreateOrderMasterItemVM
    {
        public UniformLotCriteriaMasterItemVM(FullOrderData orderData, FullOrderDictionaries orderDictionaries,
            IMasterOrderService masterOrderService, IOrderDocumentService orderDocumentService, OrderMasterOpenMode mode)
            : base(orderData, orderDictionaries, masterOrderService, orderDocumentService, mode)
        {
            Title = "Критерии оценки";
            // One-element course; the name must match the property below.
            EditingCourse = new LinkedList<string>(nameof(UniformLotCriterias).Split(' '));
        }

        public override void CreateOrderMasterItemAllowEditTools()
        {
            // Both create methods use the criteria-specific tool classes, so field permissions and
            // visibility come from those classes.
            AllowEditTools = new UniformLotCriteriaMasterItemAllowEditTools(this);
        }

        public override void CreateOrderMasterItemVisibilityTools()
        {
            VisibilityTools = new UniformLotCriteriaMasterItemVisibilityTools(this);
        }

        public override void StartEditing()
        {
            CalcEnabledByPropertyName(EditingCourse.First);
        }

        /// <summary>
        /// Returns the list held by OrderData itself, unfiltered, or null when OrderData or its
        /// list is null.
        /// </summary>
        public List<UniformLotCriteria> UniformLotCriterias => OrderData?.UniformLotCriterias;
    }
}
