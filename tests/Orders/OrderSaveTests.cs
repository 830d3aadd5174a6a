/*
 * Tests what ServerProxyCommon.Instance.UpdateOrder sends, reading the single request the delegate
 * captures. The first test builds an OrderDS the way a loaded order is set up, edits two header
 * fields, and checks that GetChanges delivers them as a Modified row along with the lot-position
 * relation. The second checks that when the data set has no changes, a changed required document
 * still reaches the server inside the OrderData argument. Each test installs a new Parameters and
 * Dispose restores the previous one.
 */
using System;
using System.Data;
using System.Linq;
using Velvotra.Common;
using Velvotra.DataSets;
using Velvotra.Messages;
using Velvotra.Messages.CandidateDocuments;
using Velvotra.Messages.Entities;
using Velvotra.Tests.Server;
using Xunit;

namespace Velvotra.Tests.Orders
{
    public class OrderSaveTests : IDisposable
    {
        private readonly Parameters _saved = Parameters.IsInitialized ? Parameters.Instance : null;

        public OrderSaveTests()
        {
            Parameters.Instance = new Parameters();  // the order data's read-only fields read it
        }

        public void Dispose()
        {
            Parameters.Instance = _saved;
        }

        [Fact]
        public void Changed_name_and_competition_type_of_a_loaded_order_reach_UpdateOrder()
        {
            // the editor's set (SetData, InitializeDataSet): the order as GetOrderData gives it, merged into a new OrderDS
            var server = new DataSet();
            var order = server.Tables.Add("Order");
            order.Columns.Add("Order_Id", typeof(int));
            order.Columns.Add("Cust_Id", typeof(int));
            order.Columns.Add("Order_Name", typeof(string));
            order.Columns.Add("Competition_Type", typeof(int));
            order.Rows.Add(42, 5, "Бумага", 1);
            // Lot 7 has one position (id 1) with ParentSumm 100.
            server.Tables.Add("Order_Lot").Columns.Add("Order_Lot_Id", typeof(int));
            server.Tables["Order_Lot"].Rows.Add(7);
            var pos = server.Tables.Add("Order_Pos");
            pos.Columns.Add("Order_Pos_Id", typeof(int));
            pos.Columns.Add("Order_Lot_Id", typeof(int));
            pos.Columns.Add("ParentSumm", typeof(decimal));
            pos.Rows.Add(1, 7, 100m);
            var ds = new OrderDS();
            ds.Merge(server);
            // InitializeDataSet: the lot's positions and their sum
            ds.Relations.Add(new DataRelation("OrderLot_OrderPos", ds.Order_Lot.Columns["Order_Lot_Id"], ds.Order_Pos.Columns["Order_Lot_Id"], true));
            // A computed column: for lot 7 it sums its one position's ParentSumm, giving 100.
            ds.Order_Lot.Columns.Add("Lot_Pos_Sum", typeof(decimal)).Expression = "Sum(Child(OrderLot_OrderPos).ParentSumm)";
            // Clears the merge's Added state, so GetChanges below returns only the two header
            // edits.
            ds.AcceptChanges();

            // what the header editors write into SavedOrderData
            ds.Order[0]["Order_Name"] = "Бумага офисная";
            // One field is set through the untyped indexer and one through the typed property;
            // both are expected to show in the same Modified row.
            ds.Order[0].Competition_Type = 2;
            ServerRequest sent = null;
            int id;
            // The server's answer 42 is what UpdateOrder returns as the order id.
            using (new AnsweringServer(r => { sent = r; return 42; }))
                id = ServerProxyCommon.Instance.UpdateOrder(ds.GetChanges(), new OrderData());

            Assert.Equal(42, id);
            Assert.Equal("UpdateOrder", sent.Method);
            DataRow row = ((DataSet)sent.Arguments[0]).Tables["Order"].Rows[0];
            // The change set is expected to keep the relation added by hand above.
            Assert.True(((DataSet)sent.Arguments[0]).Relations.Contains("OrderLot_OrderPos"));
            Assert.Equal(DataRowState.Modified, row.RowState);
            Assert.Equal("Бумага офисная", row["Order_Name"]);
            Assert.Equal(2, row["Competition_Type"]);
        }

        [Fact]
        public void A_changed_required_document_alone_reaches_UpdateOrder_in_the_order_data()
        {
            // the order's list as the required documents window hands it back: a saved document edited there
            var data = new OrderData();
            data.RequiredDocuments.Add(new RequiredDocument(3));
            // Marks the saved document with id 3 as edited, which is what makes data.IsChanged
            // true below.
            data.RequiredDocuments[0].SetChanged();
            var ds = new OrderDS();
            // An empty, accepted OrderDS, so GetChanges returns null, as asserted next.
            ds.AcceptChanges();

            // SaveChanges sends when the data set or the order data has changes
            Assert.Null(ds.GetChanges());
            Assert.True(data.IsChanged);
            ServerRequest sent = null;
            using (new AnsweringServer(r => { sent = r; return 42; }))
                ServerProxyCommon.Instance.UpdateOrder(ds.GetChanges(), data);

            var document = ((OrderData)sent.Arguments[1]).RequiredDocuments.Single();
            Assert.Equal(3, document.Id);
            // The document keeps its id and its Changed state on the way to the server.
            Assert.Equal(UnitState.Changed, document.State);
        }
    }
}
