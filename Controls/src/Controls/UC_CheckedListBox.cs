using System.Windows.Forms;

namespace Velvotra.Controls
{
	/// <summary>
	/// Список с флажками выпадающей части UC_ComboCheckBox: одна колонка без заголовка.
	/// </summary>
	public class UC_CheckedListBox : ListView
	{
		public UC_CheckedListBox()
		{
			View = View.Details;
			CheckBoxes = true;
			FullRowSelect = true;
			HeaderStyle = ColumnHeaderStyle.None;
			MultiSelect = false;
			Columns.Add(string.Empty);
		}
	}
}
