/*
 * Tests OrderApprovalChanges over an approvals table for order 7 that holds customers 1 and 2,
 * with a new Parameters for each test that Dispose swaps back. The first test checks that Changes
 * carries one deletion and one addition, and that CustomerIds lists the customers that remain. The
 * second checks that adding an approver already in the list is refused unless the
 * AvailabilityApproveOrderByUser parameter is set.
 */
using System.Data;
using System.Linq;
using Velvotra.Client.Operator.WPF.Orders;
using Velvotra.Common;
using Xunit;

namespace Velvotra.Tests.Orders
{
    /// <summary>
    /// Лист согласования заявки (Wnd_OrderApprovals): что уходит в SaveOrderApprovals и что возвращается заявке.
    /// </summary>
    [Collection("Parameters")]
    public class OrderApprovalChangesTests : System.IDisposable
    {
        private readonly Parameters _saved = Parameters.IsInitialized ? Parameters.Instance : null;

        public OrderApprovalChangesTests()
        {
            Parameters.Instance = new Parameters();
        }

        public void Dispose()
        {
            Parameters.Instance = _saved;
        }

        private static OrderApprovalChanges Approvals()
        {
            var table = new DataTable("OrderApprovals");
            table.Columns.Add("Order_Id", typeof(int));
            table.Columns.Add("Cust_Id", typeof(int));
            table.Columns.Add("Cust_Name", typeof(string));
            table.Columns.Add("Actual", typeof(bool));
            table.Rows.Add(7, 1, "Уполномоченный орган", true);
            table.Rows.Add(7, 2, "Министерство финансов", true);
            // Marks both rows Unchanged, so Changes later holds only what the test itself does.
            table.AcceptChanges();
            return new OrderApprovalChanges(7, table);
        }

        [Fact]
        public void Added_and_deleted_approvers_are_saved_and_the_remaining_ones_go_back_to_the_order()
        {
            OrderApprovalChanges approvals = Approvals();

            // Removing customer 1 leaves its row in the Deleted state instead of dropping it from
            // the table.
            approvals.Approvals.Rows[0].Delete();
            Assert.True(approvals.Add(3, "Министерство здравоохранения"));
            DataTable saved = approvals.Changes;

            Assert.Equal(new[] { DataRowState.Deleted, DataRowState.Added }, saved.Rows.Cast<DataRow>().Select(row => row.RowState).ToArray());
            // The added row takes the order id 7 from the constructor and Actual true.
            Assert.Equal(new object[] { 7, 3, true }, new[] { saved.Rows[1]["Order_Id"], saved.Rows[1]["Cust_Id"], saved.Rows[1]["Actual"] });
            // Ids come back as strings: 1 was deleted, 2 remains and 3 was added.
            Assert.Equal(new[] { "2", "3" }, approvals.CustomerIds);
        }

        [Fact]
        public void Approver_already_in_the_list_is_added_again_only_when_users_approve()
        {
            OrderApprovalChanges approvals = Approvals();

            Assert.False(approvals.Add(2, "Министерство финансов"));
            // A refused add leaves no changes at all, so Changes is null rather than an empty
            // table.
            Assert.Null(approvals.Changes);
            Parameters.Instance.AddParameter("AvailabilityApproveOrderByUser", "true");
            Assert.True(approvals.Add(2, "Министерство финансов"));
        }
    }
}
