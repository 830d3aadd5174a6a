// Written from its callers: the catalog tree window from which positions pick a node.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velvotra.DataSets;

namespace Velvotra.Common
{
    /// <summary>
    /// Дерево каталога: корень и ветвь выделенного узла грузятся LoadBranchByParentId (как в CatalogEditForm) в общий
    /// кэш CatalogCashDS, со свойствами узлов (Catalog_Prop).
    /// В режиме выбора двойной щелчок по узлу или кнопка "Выбрать" вызывают SelectCatalogNode,
    /// выбранный узел - в SelectedPos.
    /// </summary>
    public class CatalogForm : Form
    {
        private readonly CatalogTreeView catalogTreeView = new CatalogTreeView(new Container());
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
            catalogTreeView.AfterSelect += (s, e) => { if (e.Node.Nodes.Count == 0) LoadBranch(SelectedPos.Node_Id); };

            selectButton.Text = "Выбрать";
            selectButton.Dock = DockStyle.Bottom;
            selectButton.Visible = false;
            selectButton.Click += (s, e) => OnSelectCatalogNode();

            Controls.Add(catalogTreeView);
            Controls.Add(selectButton);

            LoadBranch(0);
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

        private void LoadBranch(int parentId)
        {
            CatalogCashDS.Merge(ServerProxyCommon.Instance.LoadBranchByParentId(parentId));
            catalogTreeView.AddBranch(CatalogCashDS.CatalogDS, parentId);
        }

        private void OnSelectCatalogNode()
        {
            if (SelectMode && SelectedPos != null && SelectCatalogNode != null)
                SelectCatalogNode(this, EventArgs.Empty);
        }
    }
}
