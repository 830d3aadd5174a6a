/*
 * Date cell whose editor is DataGridViewDateTimePickerEditingControl. When editing starts, it
 * copies the column's display format to the picker and loads the cell's date.
 */
using System;
using System.Windows.Forms;

namespace Velvotra.Controls
{
	/// <summary>
	/// Ячейка с датой, редактируемая DataGridViewDateTimePickerEditingControl.
	/// </summary>
	public class DataGridViewDateTimePickerCell : DataGridViewTextBoxCell
	{
		public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
		{
			base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
			// The cast holds because EditType makes the grid create this editor type.
			var picker = (DataGridViewDateTimePickerEditingControl)DataGridView.EditingControl;
			var column = OwningColumn as DataGridViewDateTimePickerColumn;
			if (column != null)
			{
				picker.Format = column.Format;
				picker.CustomFormat = column.CustomFormat;
			}
			// A negative row index gives no value, and a non-DateTime value such as DBNull shows
			// today.
			object value = rowIndex >= 0 ? GetValue(rowIndex) : null;
			picker.Value = value is DateTime ? (DateTime)value : DateTime.Today;
		}

		public override Type EditType
		{
			get { return typeof(DataGridViewDateTimePickerEditingControl); }
		}

		public override Type ValueType
		{
			get { return typeof(DateTime); }
		}

		public override object DefaultNewRowValue
		{
			get { return DateTime.Today; }
		}
	}
}
