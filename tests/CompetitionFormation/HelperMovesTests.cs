/*
 * Tests the Helper that moves items checked in purchase orders into tenders on the
 * tender-formation tab. It covers a lot moved into a tender, a position moved into a tender lot
 * and a whole order dropped onto the tender list. It also checks the lot sum and change tracking
 * of the UC_OrderInLot tab. Each move uses the same call order: SetDragLists with the orders,
 * SetTarget, StartDrag to validate, ClearSelection, building the single list, the Move call, then
 * Clear. When StartDrag returns false, ErrorMessage says why.
 */
namespace Velvotra.Tests.CompetitionFormation
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using TenderTab = Velvotra.Client.Operator.UC_OrderInLot;
    using Velvotra.Common.WPF.CompatitionFormation;
    using Velvotra.Common.WPF.Tools;
    using Xunit;

    /// <summary>
    /// Перенос на вкладке «Формирование торгов» (UC_OrderInLot): отмеченное в заявках идёт в торги через Helper.
    /// </summary>
    public class HelperMovesTests
    {
        /// <summary>
        /// Builds one order with two lots: lot 11 holds positions 12 and 13, and lot 14 holds
        /// position 15.
        /// </summary>
        private static OrderCollection OneOrder(out Order order)
        {
            order = new Order { ID = 10, Name = "Бумага" };
            var first = new LotOrder { ID = 11, Number = 1, Name = "Офисная" };
            first.AddPosition(new PositionOrder { ID = 12, Name = "А4", Summ = 300m });
            first.AddPosition(new PositionOrder { ID = 13, Name = "А3", Summ = 500m });
            var second = new LotOrder { ID = 14, Number = 2, Name = "Цветная" };
            second.AddPosition(new PositionOrder { ID = 15, Name = "Красная", Summ = 70m });
            order.AddLot(first);
            order.AddLot(second);
            return new OrderCollection { order };
        }

        [Fact]
        public void Order_lot_goes_into_tender_with_next_number_and_a_position_into_its_lot_once()
        {
            var orders = OneOrder(out Order order);
            var tender = new Competition { ID = 20, Name = "Торги" };
            // The tender's only lot is numbered 5, so a lot moved in should get number 6.
            var tenderLot = new LotComp { ID = 21, Number = 5 };
            tender.AddLot(tenderLot);
            var helper = new Helper();

            // лот заявки -> торги
            order.Lots[0].IsSelected = true;
            helper.SetDragLists(orders);
            helper.SetTarget(tender, -1);
            Assert.True(helper.StartDrag());
            Assert.True(helper.AllowDrag);
            helper.ClearSelection();
            helper.CreateSingleLotList();
            helper.MoveLots();
            helper.Clear();

            // The moved lot is appended as a new lot whose source is the order lot and whose
            // positions come from positions 12 and 13; the order lot is then marked deleted.
            LotComp moved = tender.Lots.Last();
            Assert.Equal(6, moved.Number);
            Assert.True(moved.IsNew);
            Assert.Same(order.Lots[0], moved.Source);
            Assert.Equal(new[] { 12, 13 }, moved.Positions.Select(p => p.Source.ID));
            Assert.True(order.Lots[0].IsDeleted);
            // The order now points to the tender it went into.
            Assert.Same(tender, order.TargetCompetition);

            // позиция другого лота -> лот торгов
            order.Lots[1].Positions[0].IsSelected = true;
            helper.SetDragLists(orders);
            helper.SetTarget(tenderLot, -1);
            Assert.True(helper.StartDrag());
            helper.ClearSelection();
            helper.CreateSinglePositionList();
            helper.MovePositions();
            helper.Clear();

            // Position 15 is the only new position in the tender lot.
            Assert.Equal(15, tenderLot.Positions.Single(p => p.IsNew).Source.ID);

            // перенесённое второй раз не переносится
            order.Lots[1].Positions[0].IsSelected = true;
            helper.SetDragLists(orders);
            helper.SetTarget(tenderLot, -1);
            // Position 15 was already moved, so a second drag of it is refused.
            Assert.False(helper.StartDrag());
            Assert.Equal("Позиции не могут быть перенесены повторно.", helper.ErrorMessage);
        }

        [Fact]
        public void Order_dropped_on_tender_list_becomes_new_tender_saved_under_order_name()
        {
            var orders = OneOrder(out Order order);
            var tenders = new CompetitionCollection();
            tenders.Add(new Competition { ID = 20 });
            var helper = new Helper();

            order.IsSelected = true;
            helper.SetDragLists(orders);
            // With the tender collection as the target, StartDrag reports that one tender will be
            // created.
            helper.SetTarget(tenders, -1);
            Assert.True(helper.StartDrag());
            Assert.Equal("Будут созданы: 1 торги", helper.TargetMessage);
            helper.MoveCompetitions();

            // The assertions find the new tender at index 0, ahead of the existing tender 20. It
            // carries both order lots as new lots, and the order is marked deleted.
            Competition created = tenders[0];
            Assert.True(created.IsAdded);
            Assert.Equal(2, created.LotsCount);
            Assert.True(created.Lots.All(lot => lot.IsNew && lot.Source.ParentOrder == order));
            Assert.True(order.IsDeleted);
            // GetCompDataRow gives the tender's row for saving, named after the order.
            Assert.Equal("Бумага", Helper.GetCompDataRow(created)["Comp_Name"]);
        }

        [Fact]
        public void Tender_tab_sums_a_lot_over_positions_without_sum_and_keeps_a_site_flag_edit_for_saving()
        {
            // One tender 20 with lot 21, whose SumPos is null, and two positions of that lot: one
            // priced 100.50 and one without a sum.
            var ds = new DataSet();
            DataTable comp = ds.Tables.Add("Competition");
            comp.Columns.Add("Comp_Id", typeof(int));
            comp.Columns.Add("CompCode", typeof(int));
            comp.Columns.Add("Comp_Name", typeof(string));
            comp.Columns.Add("Type", typeof(int));
            comp.Rows.Add(20, 15, "Бумага", 1);
            DataTable lot = ds.Tables.Add("Lot");
            lot.Columns.Add("Lot_Id", typeof(int));
            lot.Columns.Add("Comp_Id", typeof(int));
            lot.Columns.Add("SumPos", typeof(decimal));
            lot.Rows.Add(21, 20, DBNull.Value);
            DataTable pos = ds.Tables.Add("Lot_Pos");
            pos.Columns.Add("Lot_Pos_Id", typeof(int));
            pos.Columns.Add("Lot_Id", typeof(int));
            pos.Columns.Add("Summ", typeof(decimal));
            pos.Rows.Add(22, 21, 100.50m);
            pos.Rows.Add(23, 21, DBNull.Value);
            DataTable prop = ds.Tables.Add("Lot_Pos_Prop");
            prop.Columns.Add("Lot_Pos_Id", typeof(int));
            prop.Columns.Add("Prop_Id", typeof(int));
            prop.Columns.Add("VisibleWWW", typeof(bool));
            prop.Rows.Add(22, 1, false);
            ds.Tables.Add("Lot_Head");

            using (var tab = new TenderTab())
            {
                const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                // FillCompetitions and the fields used here are private, so they are reached by
                // reflection; FillCompetitions takes the data set and tender id 20.
                typeof(TenderTab).GetMethod("FillCompetitions", flags).Invoke(tab, new object[] { ds, 20 });
                ((ListView)typeof(TenderTab).GetField("lvCompetitions", flags).GetValue(tab)).Items[0].Checked = true;
                // With the tender checked, CreateLotSumm sums the lot's positions. The null sum
                // adds nothing, so SumPos becomes 100.50.
                tab.CreateLotSumm();
                var data = (DataSet)typeof(TenderTab).GetField("OrderInLot", flags).GetValue(tab);
                Assert.Equal(100.50m, data.Tables["Lot"].Rows[0]["SumPos"]);

                // видимость свойства на сайте переключена, затем набран текст поиска торгов
                data.Tables["Lot_Pos_Prop"].Rows[0]["VisibleWWW"] = true;
                ((TextBox)typeof(TenderTab).GetField("searchCompetitionTextBox", flags).GetValue(tab)).Text = "Бум";
                // Typing search text must not drop the property edit: the modified rows still
                // carry VisibleWWW true for saving.
                DataSet changes = data.GetChanges(DataRowState.Modified);
                Assert.NotNull(changes);
                Assert.True((bool)changes.Tables["Lot_Pos_Prop"].Rows[0]["VisibleWWW"]);
            }
        }
    }
}
