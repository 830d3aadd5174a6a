using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel
{
    /// <summary>
    /// Разрешение правки полей раздела мастера заявок: свойство bool с именем поля из EditingCourse.
    /// </summary>
    public class OrderMasterItemAllowEditTools
    {
        public OrderMasterItemAllowEditTools(CreateOrderMasterItemVM vm)
        {
            Vm = vm;
        }

        protected CreateOrderMasterItemVM Vm { get; }

        protected FullOrderData OrderData => Vm.OrderData;

        protected FullOrderDictionaries OrderDictionaries => Vm.OrderDictionaries;
    }
}
