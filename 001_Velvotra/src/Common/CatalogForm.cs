// Written from its callers (declared nowhere in the first commit): the catalog tree window from which positions pick a node.
using System;
using System.Drawing;
using System.Windows.Forms;
using Velvotra.DataSets;
using Velvotra.Messages;

namespace Velvotra.Common
{
    /// <summary>
    /// Дерево каталога из общего кэша CatalogCashDS (корни - узлы с Node_Parent_Id = 0).
    /// В режиме выбора двойной щелчок по узлу или кнопка "Выбрать" вызывают SelectCatalogNode,
    /// выбранный узел - в SelectedPos.
    /// </summary>
    public class CatalogForm : Form
    {
        private readonly TreeView catalogTreeView = new TreeView();
        private readonly Button selectButton = new Button();

        public event EventHandler SelectCatalogNode;

        public CatalogForm()
        {
            Text = "Каталог";
            Size = new Size(600, 500);
            StartPosition = FormStartPosition.CenterParent;

            catalogTreeView.Dock = DockStyle.Fill;
            catalogTreeView.HideSelection = false;
            catalogTreeView.NodeMouseDoubleClick += (s, e) => OnSelectCatalogNode();

            selectButton.Text = "Выбрать";
            selectButton.Dock = DockStyle.Bottom;
            selectButton.Visible = false;
            selectButton.Click += (s, e) => OnSelectCatalogNode();

            Controls.Add(catalogTreeView);
            Controls.Add(selectButton);

            if (CatalogCashDS.CatalogDS.Catalog.Rows.Count == 0)
                CatalogCashDS.Merge(ServerProxyCommon.Instance.GetCatalog(CatalogMetaType.OKDP, null));
            foreach (var row in CatalogCashDS.GetCatalogRoot())
                catalogTreeView.Nodes.Add(CreateNode(row));
        }

        /// <summary>Окно открыто для выбора узла</summary>
        public bool SelectMode
        {
            get { return selectButton.Visible; }
            set { selectButton.Visible = value; }
        }

        /// <summary>Строка каталога выделенного узла</summary>
        public CatalogDS.CatalogRow SelectedPos
        {
            get { return catalogTreeView.SelectedNode == null ? null : (CatalogDS.CatalogRow)catalogTreeView.SelectedNode.Tag; }
        }

        private static TreeNode CreateNode(CatalogDS.CatalogRow row)
        {
            var node = new TreeNode(row.Code + " " + row.Node_Name) { Tag = row };
            foreach (CatalogDS.CatalogRow child in CatalogCashDS.CatalogDS.Catalog.Select("Node_Parent_Id = " + row.Node_Id))
                node.Nodes.Add(CreateNode(child));
            return node;
        }

        private void OnSelectCatalogNode()
        {
            if (SelectMode && SelectedPos != null && SelectCatalogNode != null)
                SelectCatalogNode(this, EventArgs.Empty);
        }
    }
}
