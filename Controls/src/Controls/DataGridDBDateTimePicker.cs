/*
 * A DataGrid column style that edits date cells with a hosted DateTimePicker laid over the cell.
 * Edit shows the picker with the cell value, using the current time for DBNull, and attaches a
 * ValueChanged handler that marks the column as editing. Commit detaches that handler and writes
 * the picker value back only after a change, while Abort hides the picker. Format sets both the
 * picker's custom format and the pattern Paint draws with, and pressing Space in the picker enters
 * a null value.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Globalization;
using System.ComponentModel;

namespace Velvotra.Controls {
	public class DataGridDBDateTimePicker : DataGridColumnStyle {

		/// <summary>
		/// Set by TimePickerValueChanged and cleared by Commit and Abort; Commit writes only while
		/// it is true.
		/// </summary>
		bool _isEditing;
		DateTimePicker _dateTimePicker = new DateTimePicker();
		/// <summary>
		/// Its ShortDatePattern follows Format, so Paint's "d" format uses the same pattern as the
		/// picker; with "dd.MM.yyyy", day 5 of month 3 draws as 05.03 followed by the four-digit
		/// year.
		/// </summary>
		DateTimeFormatInfo _formatInfo;
		string _customFormat = "dd.MM.yyyy";

		public DataGridDBDateTimePicker() {
			_dateTimePicker.Visible = false;
			_dateTimePicker.Format = DateTimePickerFormat.Custom;
			_dateTimePicker.KeyDown += new KeyEventHandler(myDateTimePicker_KeyDown);
			_formatInfo = new DateTimeFormatInfo();
			// Assigning through the property gives the picker and _formatInfo the same default
			// pattern.
			Format = _customFormat;
		}

		#region Properties

		public string Format {
			get { return _customFormat; }
			set {
				_customFormat = value;
				_dateTimePicker.CustomFormat = _customFormat;
				_formatInfo.ShortDatePattern = _customFormat;
			}
		}

		#endregion 

		#region Override

		protected override void Abort(int rowNum) {
			_isEditing = false;
			_dateTimePicker.Visible = false;
			_dateTimePicker.ValueChanged -= new EventHandler(TimePickerValueChanged);
			Invalidate();
		}

		protected override bool Commit(CurrencyManager dataSource, int rowNum) {
			if (ReadOnly) return false;
			_dateTimePicker.Bounds = Rectangle.Empty;
			_dateTimePicker.ValueChanged -= new EventHandler(TimePickerValueChanged);
			if (!_isEditing) return true;
			_isEditing = false;
			try {
				// Value is always a DateTime, so Commit never writes DBNull; a null value comes
				// only from the Space key.
				DateTime _value = _dateTimePicker.Value;
				SetColumnValueAtRow(dataSource, rowNum, _value);
			}
			catch (Exception) {
				Abort(rowNum);
				return false;
			}
			Invalidate();
			return true;
		}

		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible) {
			if (ReadOnly) return;
			object value = this.GetColumnValueAtRow(source, rowNum);
			// DBNull is replaced by the current time because the picker needs a DateTime; the row
			// itself is not changed unless the user then edits.
			if (value is DBNull) value = DateTime.Now;
			if (cellIsVisible) {
				this._dateTimePicker.Bounds = new Rectangle(bounds.X + 2, bounds.Y + 2, bounds.Width - 4, bounds.Height - 4);
				this._dateTimePicker.Value = (DateTime)value;
				this._dateTimePicker.Visible = true;
				// The handler is attached after Value is set, so loading the value does not mark
				// the cell as edited.
				this._dateTimePicker.ValueChanged += new EventHandler(TimePickerValueChanged);
			}
			else this._dateTimePicker.Visible = false;
			// The grid area of the cell is repainted in both cases.
			this.DataGridTableStyle.DataGrid.Invalidate(bounds);
		}

		protected override Size GetPreferredSize(Graphics g, object value) {
			return new Size(100, _dateTimePicker.PreferredHeight + 4);
		}

		protected override int GetMinimumHeight() {
			return _dateTimePicker.PreferredHeight + 4;
		}

		protected override int GetPreferredHeight(Graphics g, object value) {
			return _dateTimePicker.PreferredHeight + 4;
		}

		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum) {
			Paint(g, bounds, source, rowNum, false);
		}

		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight) {
			Paint(g, bounds, source, rowNum, Brushes.Red, Brushes.Blue, alignToRight);
		}

		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight) {
			object _value = this.GetColumnValueAtRow(source, rowNum);
			Rectangle paintBounds = bounds;
			g.FillRectangle(backBrush, paintBounds);
			paintBounds.Offset(0, 2);
			paintBounds.Height -= 2;
			// DateTime values are drawn in the short date pattern from _formatInfo; anything else,
			// such as DBNull, is drawn with ToString.
			if (_value is DateTime) g.DrawString(((DateTime)_value).ToString("d", _formatInfo), DataGridTableStyle.DataGrid.Font, foreBrush, paintBounds);
			else g.DrawString(_value.ToString(), DataGridTableStyle.DataGrid.Font, foreBrush, paintBounds);
		}

		#endregion 

		#region Support 

		protected override void SetDataGridInColumn(DataGrid value) {
			base.SetDataGridInColumn(value);
			if (this._dateTimePicker.Parent != null) this._dateTimePicker.Parent.Controls.Remove(this._dateTimePicker);
			if (value != null) value.Controls.Add(this._dateTimePicker);
		}

		private void TimePickerValueChanged(object sender, EventArgs e) {
			this._isEditing = true;
			base.ColumnStartedEditing(this._dateTimePicker);
		}

		private void myDateTimePicker_KeyDown(object sender, KeyEventArgs e) {
			// EnterNullValue is the base-class helper that puts a null value into the column.
			if (e.KeyData == Keys.Space) EnterNullValue();
		}

		#endregion 
	}
}
