/*
 * DateTimePicker used as a DataGridView cell editor. It hands its value to the grid as text, keeps
 * arrow and paging keys for itself, and marks the cell dirty whenever the date changes so the grid
 * commits the edit.
 */
using System;
using System.Windows.Forms;

namespace Velvotra.Controls
{
	/// <summary>
	/// Редактор ячейки DataGridViewDateTimePickerCell.
	/// </summary>
	public class DataGridViewDateTimePickerEditingControl : DateTimePicker, IDataGridViewEditingControl
	{
		public DataGridView EditingControlDataGridView { get; set; }
		public int EditingControlRowIndex { get; set; }
		public bool EditingControlValueChanged { get; set; }

		public object EditingControlFormattedValue
		{
			// Uses CustomFormat only with Format Custom and a non-empty pattern; otherwise the
			// short date "d".
			get { return Value.ToString(Format == DateTimePickerFormat.Custom && !string.IsNullOrEmpty(CustomFormat) ? CustomFormat : "d"); }
			set
			{
				DateTime date;
				// Text that does not parse as a date is ignored, and the current value stays.
				if (value is string && DateTime.TryParse((string)value, out date)) Value = date;
			}
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			return EditingControlFormattedValue;
		}

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
			Font = dataGridViewCellStyle.Font;
			CalendarForeColor = dataGridViewCellStyle.ForeColor;
			CalendarMonthBackground = dataGridViewCellStyle.BackColor;
		}

		public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
		{
			// Navigation keys move within the picker; other keys go to the grid if it wants them.
			switch (key & Keys.KeyCode)
			{
				case Keys.Left:
				case Keys.Up:
				case Keys.Down:
				case Keys.Right:
				case Keys.Home:
				case Keys.End:
				case Keys.PageDown:
				case Keys.PageUp:
					return true;
				default:
					return !dataGridViewWantsInputKey;
			}
		}

		public void PrepareEditingControlForEdit(bool selectAll)
		{
		}

		public Cursor EditingPanelCursor
		{
			get { return base.Cursor; }
		}

		public bool RepositionEditingControlOnValueChange
		{
			get { return false; }
		}

		protected override void OnValueChanged(EventArgs eventargs)
		{
			// Marking the cell dirty makes the grid treat the edit as changed and commit the new
			// value.
			EditingControlValueChanged = true;
			if (EditingControlDataGridView != null) EditingControlDataGridView.NotifyCurrentCellDirty(true);
			base.OnValueChanged(eventargs);
		}
	}
}
