using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Velvotra.DataSets;

namespace Velvotra.Common
{
    /// <summary>
    /// Дерево каталога продукции: узел на каждую строку CatalogDS.Catalog ("[код] название", Tag — строка).
    /// </summary>
    public class CatalogTreeView : TreeView
    {
        public CatalogTreeView(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>
        /// Добавляет в дерево ещё не показанные строки ветви parentId (0 — корень) и их потомков;
        /// узлы, что уже есть, остаются (с выделением), их Tag переводится на строку набора.
        /// </summary>
        public void AddBranch(CatalogDS ds, int parentId)
        {
            TreeNode parentNode = parentId == 0 ? null : FindNodeById(parentId, null);
            if (parentId == 0 || parentNode != null)
                AddBranch(ds, parentId, parentNode);
        }

        private void AddBranch(CatalogDS ds, int parentId, TreeNode parentNode)
        {
            foreach (CatalogDS.CatalogRow row in ds.Catalog.Select("Node_Parent_Id=" + parentId))
            {
                TreeNode node = FindChild(parentNode, row.Node_Id);
                if (node == null)
                {
                    node = new TreeNode("[" + row.Code + "] " + row.Node_Name);
                    if (parentNode == null)
                        Nodes.Add(node);
                    else
                        parentNode.Nodes.Add(node);
                }
                node.Tag = row;
                AddBranch(ds, row.Node_Id, node);
            }
        }

        private TreeNode FindChild(TreeNode parentNode, int nodeId)
        {
            foreach (TreeNode n in parentNode == null ? Nodes : parentNode.Nodes)
                if (((CatalogDS.CatalogRow)n.Tag).Node_Id == nodeId)
                    return n;
            return null;
        }

        /// <summary>
        /// Узел с данным Node_Id в ветви parentNode (null — во всём дереве), поиск в глубину; null, если нет.
        /// </summary>
        public TreeNode FindNodeById(int nodeId, TreeNode parentNode)
        {
            foreach (TreeNode n in parentNode == null ? Nodes : parentNode.Nodes)
            {
                if (((CatalogDS.CatalogRow)n.Tag).Node_Id == nodeId)
                    return n;
                TreeNode found = FindNodeById(nodeId, n);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
