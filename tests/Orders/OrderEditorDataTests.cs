/*
 * Tests OrderEditorData.GetOrderRow. Given a set holding customer 5, order id 42 and customer id
 * 5, the returned row is expected to belong to an OrderDS whose Customer table finds that customer
 * by the row's Cust_Id, and to be Detached, not yet added to its table.
 */
using System.Data;
using Velvotra.Client.Operator.WPF.Orders;
using Velvotra.DataSets;
using Xunit;

namespace Velvotra.Tests.Orders
{
    public class OrderEditorDataTests
    {
        [Fact]
        public void Order_row_for_the_editor_stands_in_the_set_that_holds_its_customer()
        {
            var details = new DataSet();
            var customers = details.Tables.Add("Customer");
            customers.Columns.Add("Cust_Id", typeof(int));
            customers.Columns.Add("Cust_Name", typeof(string));
            customers.Rows.Add(5, "Школа № 1");

            OrderDS.OrderRow row = OrderEditorData.GetOrderRow(details, 5, 42);

            var ds = Assert.IsType<OrderDS>(row.Table.DataSet);
            Assert.Equal(42, row.Order_Id);
            Assert.Equal("Школа № 1", ds.Customer.FindByCust_Id(row.Cust_Id).Cust_Name);
            Assert.Equal(DataRowState.Detached, row.RowState);
        }
    }
}
