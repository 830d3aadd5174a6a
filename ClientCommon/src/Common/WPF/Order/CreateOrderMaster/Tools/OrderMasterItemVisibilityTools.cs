using Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Tools
{
    /// <summary>
    /// Видимость полей раздела мастера заявок: свойство bool с именем поля из EditingCourse.
    /// </summary>
    public class OrderMasterItemVisibilityTools
    {
        public OrderMasterItemVisibilityTools(CreateOrderMasterItemVM vm)
        {
            Vm = vm;
        }

        protected CreateOrderMasterItemVM Vm { get; }

        protected FullOrderData OrderData => Vm.OrderData;

        protected FullOrderDictionaries OrderDictionaries => Vm.OrderDictionaries;
    }
}
