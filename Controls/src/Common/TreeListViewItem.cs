using System.Windows.Forms;

namespace Velvotra.Common
{
	/// <summary>
	/// Строка списка-дерева: ключ записи, ключ родителя (0 — верхний уровень) и признак раскрытия.
	/// </summary>
	public class TreeListViewItem : ListViewItem
	{
		public int Key { get; set; }

		public new int Parent { get; set; }

		public bool IsExpanded { get; set; }
	}
}
