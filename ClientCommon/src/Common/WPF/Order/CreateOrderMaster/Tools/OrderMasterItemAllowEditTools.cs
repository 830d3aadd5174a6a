using Velvotra.Common.WPF.Order.CreateOrderMaster.ViewModel;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.WPF.Order.CreateOrderMaster.Tools
{
    /// <summary>
    /// Разрешение правки полей раздела мастера заявок: свойство bool с именем поля из EditingCourse.
    /// </summary>
    public class OrderMasterItemAllowEditTools
    {
        public OrderMasterItemAllowEditTools(CreateOrderMasterItemVM vm)
        {
            this.vm = vm;
        }

        // раздел мастера, поля которого проверяются (наследники приводят его к своему виду раздела)
        protected readonly CreateOrderMasterItemVM vm;

        protected FullOrderData OrderData => vm.OrderData;

        protected FullOrderDictionaries OrderDictionaries => vm.OrderDictionaries;
    }
}
