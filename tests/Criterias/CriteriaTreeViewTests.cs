/*
 * Tests how CriteriaTreeView turns table rows into node texts. The tree follows Parent links, a
 * row marked as a criterion gets a marker, and the yes/no value appears only for discrete rows.
 */
using System.Data;
using Velvotra.Common;
using Xunit;

namespace Velvotra.Tests.Criterias
{
    public class CriteriaTreeViewTests
    {
        [Fact]
        public void FillTree_ShowsYesNoOnlyForDiscreteRowsAndMarksCriteria()
        {
            var table = new DataTable();
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Parent", typeof(int));
            table.Columns.Add("Type", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Attrib_TextValue", typeof(string));
            table.Columns.Add("Attrib_BoolValue", typeof(bool));
            table.Columns.Add("Criteria", typeof(bool));
            table.PrimaryKey = new[] { table.Columns["Id"] };
            // Both rows have Attrib_BoolValue true, but only the discrete one should show it as
            // yes. The continuous row also lacks the criterion mark, since its Criteria is false.
            table.Rows.Add(1, 0, (int)Common.Criterias.CriteriaType.Discrete, "Длина", "5", true, true);
            table.Rows.Add(2, 0, (int)Common.Criterias.CriteriaType.Continuous, "Ширина", "3", true, false);

            var tree = new CriteriaTreeView { TableValues = table, PrimaryKey = "Id" };
            tree.FillTree();

            // The text is the name, then the optional marker, then the optional yes/no, then two
            // spaces before the text value.
            Assert.Equal("Длина (критерий) : Да :  5", tree.Nodes[0].Text);
            Assert.Equal("Ширина :  3", tree.Nodes[1].Text);
        }

        [Fact]
        public void FillTree_ShowsRowsOfTheThirdLevel()
        {
            var table = new DataTable();
            table.Columns.Add("Id", typeof(int));
            table.Columns.Add("Parent", typeof(int));
            table.Columns.Add("Type", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Attrib_TextValue", typeof(string));
            table.Columns.Add("Criteria", typeof(bool));
            table.Columns.Add("Property", typeof(bool));
            table.PrimaryKey = new[] { table.Columns["Id"] };
            int type = (int)Common.Criterias.CriteriaType.Continuous;
            // Parent 0 marks the root; row 2 hangs under row 1 and row 3 under row 2, giving three
            // levels.
            table.Rows.Add(1, 0, type, "Товар", "", false, false);
            table.Rows.Add(2, 1, type, "Размер", "", false, false);
            table.Rows.Add(3, 2, type, "Длина", "5", false, false);

            var tree = new CriteriaTreeView { TableValues = table, PrimaryKey = "Id" };
            tree.FillTree();

            // The third-level row is the single child of the second-level node.
            var leaves = tree.Nodes[0].Nodes[0].Nodes;
            Assert.Equal(1, leaves.Count);
            Assert.Equal("Длина :  5", leaves[0].Text);
        }
    }
}
