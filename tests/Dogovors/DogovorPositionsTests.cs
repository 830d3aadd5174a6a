/*
 * Exercises the contract forms against handlers that answer their server requests. A position
 * added through the card's DogovorPosForm must travel in the DogovorData given to SaveDogovorData.
 * A Dogovor written to a stream without a ground must read back with none. CatalogForm must load a
 * selected node's children together with their properties. Each test gets its own fresh
 * Parameters.Instance, which Dispose replaces with the earlier one.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Velvotra.Common;
using Velvotra.Common.Dogovors;
using Velvotra.DataSets;
using Velvotra.Messages.Entities;
using Velvotra.Messages.MeasureUnits;
using Velvotra.Tests.Server;
using Xunit;

namespace Velvotra.Tests.Dogovors
{
    /// <summary>
    /// Позиции договора правятся в DogovorPosForm, открытой из карточки договора; ее выбор узла каталога (CatalogForm)
    /// грузит ветви LoadBranchByParentId со свойствами узлов.
    /// </summary>
    [Collection("Parameters")]
    public class DogovorPositionsTests : IDisposable
    {
        /// <summary>
        /// Read when xUnit builds the class for a test, before the constructor replaces the
        /// instance; null when no instance had been set.
        /// </summary>
        private readonly Parameters _saved = Parameters.IsInitialized ? Parameters.Instance : null;

        public DogovorPositionsTests()
        {
            Parameters.Instance = new Parameters();
        }

        public void Dispose()
        {
            Parameters.Instance = _saved;
        }

        /// <summary>
        /// Reads a private instance field of a form by name. A misspelled name makes GetField
        /// return null, and the call then throws.
        /// </summary>
        private static T Field<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        [Fact]
        public void PositionAddedInContractCard_GoesOutWithTheContractSave()
        {
            DogovorData saved = null;
            using (new AnsweringServer(r =>
            {
                // The unit list offers one group with a single unit, code 796, so 796 is the only
                // unit code a position can take from it.
                if (r.Method == "GetFullMeasureUnitsList")
                {
                    var group = new MeasureUnitGroup(1, "Единицы");
                    group.AddUnit(new MeasureUnit(1, "796", "Штука", "шт", "ШТ", "piece", "PCE", 0, true));
                    return new[] { group };
                }
                // The DogovorData argument of the save is kept for the asserts, which run after
                // the forms are disposed.
                if (r.Method == "SaveDogovorData")
                    saved = (DogovorData)r.Arguments[0];
                return null;
            }))
            using (var card = new DogovorEditForm(false, DogovorEditForm.EditingType.Edit) { Dogovor = new Dogovor() })
            {
                card.Show();
                // A WinForms timer ticks only while messages are pumped, which here happens inside
                // the position form opened by the bAddPos click. The tick fills that form and
                // saves it, so the click can return.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    DogovorPosForm posForm = Application.OpenForms.OfType<DogovorPosForm>().FirstOrDefault();
                    if (posForm == null)
                        return;
                    // Stopped first, so no later tick fills another form.
                    timer.Stop();
                    Field<TextBox>(posForm, "nameTextBox").Text = "Бумага офисная";
                    posForm.Position.Quantity = 10;
                    Field<Button>(posForm, "savePositionButton").PerformClick();
                };
                timer.Start();
                Field<Button>(card, "bAddPos").PerformClick();
                // The save runs after the position form has closed, so the new position is part of
                // the data sent.
                Field<Button>(card, "bSave").PerformClick();
            }

            // The test never sets a unit, so 796 must come from the one unit the handler offered.
            DogovorPos pos = Assert.Single(saved.DogovorPos);
            Assert.Equal("Бумага офисная", pos.NamePos);
            Assert.Equal(10, pos.Quantity);
            Assert.Equal("796", pos.EnumCode);
        }

        [Fact]
        public void ContractWithoutGround_ComesBackFromTheStreamWithoutGround()
        {
            // Write and the stream constructor make a round trip. The position goes back to 0 so
            // that reading starts at the first byte.
            var stream = new System.IO.MemoryStream();
            new Dogovor().Write(stream);
            stream.Position = 0;

            Assert.Null(new Dogovor(stream).GroundId);
        }

        /// <summary>
        /// Ветвь каталога, как ее отдает LoadBranchByParentId: узлы ветви, их свойства и связь узлов со свойствами
        /// </summary>
        private static DataSet Branch(int parentId)
        {
            var set = new DataSet();
            DataTable catalog = set.Tables.Add("Catalog");
            catalog.Columns.Add("Node_Id", typeof(int));
            catalog.Columns.Add("Code", typeof(string));
            catalog.Columns.Add("Node_Name", typeof(string));
            catalog.Columns.Add("Node_Parent_Id", typeof(int));
            DataTable properties = set.Tables.Add("Properties");
            properties.Columns.Add("Prop_Id", typeof(int));
            properties.Columns.Add("Prop_Name", typeof(string));
            properties.Columns.Add("Prop_Type", typeof(string));
            DataTable links = set.Tables.Add("Catalog_Prop");
            links.Columns.Add("Node_Id", typeof(int));
            links.Columns.Add("Prop_Id", typeof(int));
            // For id 0 the branch is the top-level node 7100 alone. For any other id it is the
            // child 7101 of 7100, linked through Catalog_Prop to property 7150.
            if (parentId == 0)
                catalog.Rows.Add(7100, "01", "Товары", 0);
            else
            {
                catalog.Rows.Add(7101, "01.1", "Бумага", 7100);
                properties.Rows.Add(7150, "Формат", "S");
                links.Rows.Add(7101, 7150);
            }
            return set;
        }

        [Fact]
        public void CatalogPick_LoadsBranchOfSelectedNodeWithNodeProperties()
        {
            using (new AnsweringServer(r => r.Method == "LoadBranchByParentId" ? Branch((int)r.Arguments[0]) : null))
            using (var catalogForm = new CatalogForm())
            {
                catalogForm.Show();
                TreeView tree = Field<TreeView>(catalogForm, "catalogTreeView");
                TreeNode root = tree.Nodes.Cast<TreeNode>().Single(n => ((DataRow)n.Tag)["Node_Id"].Equals(7100));
                // Selecting the node is what makes the form fetch its branch; the next line reads
                // the children without waiting.
                tree.SelectedNode = root;

                var paper = (CatalogDS.CatalogRow)root.Nodes.Cast<TreeNode>().Single().Tag;
                Assert.Equal("Бумага", paper.Node_Name);
                // The typed row reaches the property name through its Catalog_Prop link row and
                // that row's parent Properties row.
                Assert.Equal("Формат", paper.GetCatalog_PropRows().Single().PropertiesRow.Prop_Name);
            }
        }
    }
}
