using System;
using System.Windows.Forms;

namespace Velvotra.Common
{
    /// <summary>
    /// Поиск по узлам дерева WinForms.
    /// </summary>
    public static class TreeViewExtensions
    {
        /// <summary>
        /// Первый узел (обход в глубину по уже созданным узлам), для которого условие истинно; null, если такого нет.
        /// </summary>
        public static TreeNode SearchNode(this TreeView treeView, Func<TreeNode, bool> match)
        {
            return SearchNode(treeView.Nodes, match);
        }

        private static TreeNode SearchNode(TreeNodeCollection nodes, Func<TreeNode, bool> match)
        {
            foreach (TreeNode node in nodes)
            {
                if (match(node))
                    return node;
                TreeNode found = SearchNode(node.Nodes, match);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
