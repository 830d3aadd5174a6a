using System.Data;
using Velvotra.DataSets;

namespace Velvotra.Client.Operator.WPF.Orders
{
    /// <summary>
    /// С чем реестр открывает существующую заявку в окне заявки (Wnd_OrderEdit(OrderDS, OrderDS.OrderRow)):
    /// реквизиты заказчика в наборе OrderDS и строка-носитель заявки (Cust_Id, Order_Id) из того же набора.
    /// Окно берёт этот набор в свои данные (SetData) и дописывает в него заказчика заявки (RefreshOrderData).
    /// </summary>
    public static class OrderEditorData
    {
        /// <summary>
        /// Строка заявки orderId заказчика custId в новом наборе OrderDS с реквизитами заказчика customerDetails
        /// (GetCustomerDetails); набор - row.Table.DataSet. Строка в таблицу заявок не добавляется.
        /// </summary>
        public static OrderDS.OrderRow GetOrderRow(DataSet customerDetails, int custId, int orderId)
        {
            var ds = new OrderDS();
            ds.Merge(customerDetails);
            Velvotra.Common.Utils.UpdateExpressions(ds);
            OrderDS.OrderRow row = ds.Order.NewOrderRow();
            row.Cust_Id = custId;
            row.Order_Id = orderId;
            return row;
        }
    }
}
