/*
 * Exercises two WinForms grid helpers. The first test fills a CatalogTreeView from a CatalogDS
 * with one catalog row. It then adds a child row and calls AddBranch again, expecting the existing
 * root TreeNode object to be reused and the child to hang under it. The second test binds a
 * three-row table to a DataGrid with a filtering table style. It drives UC_CompareColumns through
 * its combo boxes and compare button, expecting the view to keep only rows whose two columns
 * differ.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Velvotra.Common;
using Velvotra.Controls;
using Velvotra.DataSets;
using Xunit;

namespace Velvotra.Tests.GridTools
{
    public class GridToolsTests
    {
        [Fact]
        public void CatalogTreeView_AddBranch_KeepsShownNodesAndAddsLoadedChildren()
        {
            var ds = new CatalogDS();
            var root = ds.Catalog.AddCatalogRow("01", "Металл", 0, 0);
            var tree = new CatalogTreeView(new Container());
            tree.AddBranch(ds, 0);
            TreeNode rootNode = tree.Nodes[0];
            Assert.Equal("[01] Металл", rootNode.Text);

            // ветвь подгружена позже (как после LoadBranchByParentId и Merge)
            var child = ds.Catalog.AddCatalogRow("0101", "Болты", root.Node_Id, 0);
            // This second call works on the same data set, and the root node must stay the same
            // instance rather than be rebuilt.
            tree.AddBranch(ds, 0);

            Assert.Single(tree.Nodes);
            Assert.Same(rootNode, tree.Nodes[0]);
            Assert.Same(child, tree.FindNodeById(child.Node_Id, null).Tag);
            Assert.Same(rootNode, tree.FindNodeById(child.Node_Id, null).Parent);
        }

        [Fact]
        public void CompareColumns_ShowsOnlyRowsWhereTheColumnsDiffer()
        {
            var table = new DataTable("Differences");
            table.Columns.Add("Offer", typeof(string));
            table.Columns.Add("Lot", typeof(string));
            table.Rows.Add("10", "10");
            table.Rows.Add("5", "7");
            // A null Offer against "3" counts as a difference, which is why two rows remain and
            // not one.
            table.Rows.Add(DBNull.Value, "3");
            var view = new DataView(table);
            var grid = new DataGrid { DataSource = view };
            var style = new DataGridTableStyleWithFilter { MappingName = "Differences" };
            style.GridColumnStyles.Add(new DataGridTextBoxColumn { MappingName = "Offer", HeaderText = "Offer" });
            style.GridColumnStyles.Add(new DataGridTextBoxColumn { MappingName = "Lot", HeaderText = "Lot" });
            grid.TableStyles.Add(style);

            var uc = new UC_CompareColumns { CurrentDataGrid = grid };
            var combos = uc.Controls.OfType<ComboBox>().ToArray();
            combos[0].SelectedIndex = 0;
            combos[1].SelectedIndex = 1;
            Button compare = uc.Controls.OfType<Button>().First(b => b.Text == "Сравнить");
            // OnClick is protected on Control, so reflection raises the click the way a user's
            // click would.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(compare, new object[] { EventArgs.Empty });

            Assert.Equal(2, view.Count);
            Assert.Equal("5", view[0]["Offer"]);
        }
    }
}
