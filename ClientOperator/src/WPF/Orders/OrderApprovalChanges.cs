using System.Data;
using System.Linq;
using Velvotra.Common;

namespace Velvotra.Client.Operator.WPF.Orders
{
    /// <summary>
    /// Лист согласования заявки в правке: строки GetOrderApprovals (Order_Id, Cust_Id, Cust_Name, Actual ...).
    /// Согласующие организации добавляются и удаляются строками таблицы; изменения уходят в SaveOrderApprovals.
    /// </summary>
    public class OrderApprovalChanges
    {
        private readonly int _orderId;

        public OrderApprovalChanges(int orderId, DataTable approvals)
        {
            _orderId = orderId;
            Approvals = approvals;
        }

        public DataTable Approvals { get; }

        /// <summary>
        /// Добавляет согласующую организацию (как OrderApprovalVM.AddApproval); false - организация уже в листе,
        /// а дважды ее можно добавить только при согласовании пользователями (AvailabilityApproveOrderByUser)
        /// </summary>
        public bool Add(int custId, string custName)
        {
            if (CustomerIds.Contains(custId.ToString()) && !Parameters.Instance["AvailabilityApproveOrderByUser"])
                return false;
            DataRow row = Approvals.NewRow();
            row["Order_Id"] = _orderId;
            row["Cust_Id"] = custId;
            row["Cust_Name"] = custName;
            row["Actual"] = true;
            Approvals.Rows.Add(row);
            return true;
        }

        /// <summary>
        /// Согласующие организации листа (без удаленных строк)
        /// </summary>
        public string[] CustomerIds => Approvals.Select().Select(row => row["Cust_Id"].ToString()).ToArray();

        /// <summary>
        /// Добавленные и удаленные строки для SaveOrderApprovals (null, если изменений нет)
        /// </summary>
        public DataTable Changes => Approvals.GetChanges();
    }
}
