using System.Windows.Forms;

namespace Velvotra.Controls
{
	/// <summary>
	/// Summary description for ListBoxRich.
	/// </summary>
	public class ListBoxRich : ListBox
	{
		/// <summary>
		/// Выбранный элемент списка, преобразованный в ListItem
		/// </summary>
		public ListItem SelectedListItem
		{
			get
			{
				// An item of any other type gives null rather than an invalid cast.
				if ((SelectedItem!=null) && (SelectedItem is ListItem))
				{
					return (ListItem)SelectedItem;
				}
				return null;
			}
		}

		/// <summary>
		/// Переместить выделенный(ые) элемент(ы) в выбранный список
		/// </summary>
		/// <param name="target"></param>
		public void MoveTo(ListBox target)
		{
			int index=this.SelectedIndex;
			if (index<0)
				return;
			// The item is added before it is removed because it is read by index, and the index
			// shifts after RemoveAt.
			target.Items.Add(Items[index]);
			Items.RemoveAt(index);
			// Keep the selection at the same position, or on the new last item when the last one
			// moved. Example: moving index 4 of 5 leaves 4 items and selects index 3.
			if (Items.Count>0)
			{
				if (index<Items.Count)
				{
					SelectedIndex=index;
				}
				else
				{
					SelectedIndex=index-1;
				}
			}
		}

		/// <summary>
		/// Переместить все элементы в целевой список
		/// </summary>
		/// <param name="target"></param>
		public void MoveToGroup(ListBox target)
		{
			if (Items.Count==0)
			{
				return;
			}
			// Every item is copied in its current order, then this list is emptied.
			target.Items.AddRange(Items);
			Items.Clear();
		}

		/// <summary>
		/// Перемещает элемент вверх по списку
		/// </summary>
		public void MoveUp()
		{
			int index=this.SelectedIndex;
			if (index>0)
			{
				object item=Items[index];
				Items[index]=Items[index-1];
				Items[index-1]=item;
				SelectedIndex=index-1;
			}
		}

		/// <summary>
		/// Перемещает элемент вниз по списку
		/// </summary>
		public void MoveDown()
		{
			int index=this.SelectedIndex;
			// The upper bound keeps index+1 inside the list; -1 (no selection) fails the first
			// test.
			if (index>=0 && index<Items.Count-1)
			{
				object item=Items[index];
				Items[index]=Items[index+1];
				Items[index+1]=item;
				SelectedIndex=index+1;
			}
		}
	}
}
