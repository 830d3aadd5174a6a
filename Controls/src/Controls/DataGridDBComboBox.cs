/*
 * A DataGrid column style that edits a cell in a hosted ComboBox or, when direct input is on, in a
 * multiline DataGridTextBox; both controls are added to the grid and shown over the cell only
 * while editing. Edit loads the cell value into the active control, shows it and attaches a change
 * handler, and that handler marks the column as editing and notifies the grid. Commit detaches the
 * same handler and writes the control's value back only if a change was seen, while Abort hides
 * both controls. Paint draws the cell text, resolving bound values to their display member and
 * caching the result in _displayText and _oldValue, which Edit also sets.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data.SqlClient;
using System.Data;
using System.Data.SqlTypes;
using System.ComponentModel;

namespace Velvotra.Controls {
	/// <summary>
	/// Grid column edited with a combobox or a text box
	/// </summary>
	public class DataGridDBComboBox : DataGridColumnStyle {

		/// <summary>
		/// Set by the change handlers and cleared by Commit and Abort; Commit writes to the row
		/// only while it is true, so an edit with no change leaves the row untouched.
		/// </summary>
		bool _isEditing;
		/// <summary>
		/// Chooses the text box over the combobox in Edit, Commit, Paint and the size methods; it
		/// is set only through IsDirectInput.
		/// </summary>
		bool _isDirectInput;
		/// <summary>
		/// The last value Commit wrote to a row, exposed through SelectedValue.
		/// </summary>
		object _selValue;
		ComboBox _comboBox = new ComboBox();
		DataGridTextBox _textBox = new DataGridTextBox();
		/// <summary>
		/// The last row value that Edit or Paint saw; Paint compares its string form with the new
		/// value so the DataSource lookup runs only when the value differs.
		/// </summary>
		object _oldValue = string.Empty;
		/// <summary>
		/// The text Paint last drew, which is reused while the value is unchanged; Edit resets it
		/// and fills it with the combobox text when a matching DataSource row is found.
		/// </summary>
		object _displayText = string.Empty;

		public DataGridDBComboBox() {
			_comboBox.Visible = false;
			_comboBox.MaxLength = 32535;
			_textBox.Visible = false;
			_textBox.BorderStyle = BorderStyle.Fixed3D;
			_textBox.Multiline = true;
			_textBox.IsInEditOrNavigateMode = false;
		}

		#region Properties

		[Category("ComboBox")]
		public object DataSource {
			get { return _comboBox.DataSource; }
			set { _comboBox.DataSource = value; }
		}

		[Category("ComboBox")]
		public string DisplayMember {
			get { return _comboBox.DisplayMember; }
			set { _comboBox.DisplayMember = value; }
		}

		[Category("ComboBox")]
		public string ValueMember {
			get {
				return _comboBox.ValueMember;
			}
			set {
				_comboBox.ValueMember = value;
			}
		}

		[Browsable(false)]
		public object[] Items {
			get {
				// The getter returns a copied array, so changing it does not change the combobox
				// list; the setter replaces the whole list.
				object[] _items = new object[_comboBox.Items.Count];
				_comboBox.Items.CopyTo(_items, 0);
				return _items;
			}
			set {
				_comboBox.Items.Clear();
				_comboBox.Items.AddRange(value);
			}
		}

		[Browsable(false)]
		public object SelectedValue {
			get { return _selValue; }
		}

		/// <summary>
		/// True makes Edit use the text box and puts the combobox in DropDown style; false uses the
		/// combobox in DropDownList style, where the text must be one of the items.
		/// </summary>
		[Category("ComboBox")]
		public bool IsDirectInput {
			set {
				_comboBox.DropDownStyle = value ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
				_isDirectInput = value;
				_comboBox.Refresh();
				_textBox.Refresh();
			}
		}

		#endregion 

		#region Override Methods

		protected override void Abort(int rowNum) {
			_isEditing = false;
			_comboBox.Visible = false;
			_textBox.Visible = false;
			// The handler removed must match the one Edit attached, which depends on whether a
			// DataSource is bound and on the drop-down style.
			if (_comboBox.DataSource == null && _comboBox.DropDownStyle == ComboBoxStyle.DropDown) _comboBox.TextChanged -= new EventHandler(CBoxValueChanged);
			else
				_comboBox.SelectedValueChanged -= new EventHandler(CBoxValueChanged);
			// Removing a handler that was never attached has no effect on a .NET event, so this
			// line is harmless when direct input was off.
			_textBox.TextChanged -= new EventHandler(TBoxValueChanged);
			Invalidate();
		}

		protected override bool Commit(CurrencyManager dataSource, int rowNum) {
			// Read-only columns never write, and Edit returns early for them, so no handler was
			// attached.
			if (ReadOnly) return false;
			// Empty bounds take the editors off the cell without changing Visible.
			_comboBox.Bounds = Rectangle.Empty;
			_textBox.Bounds = Rectangle.Empty;
			// Detaches exactly the handler Edit attached for this mode and DataSource/drop-down
			// combination.
			if (_isDirectInput) _textBox.TextChanged -= new EventHandler(TBoxValueChanged);
			else {
				if (_comboBox.DataSource == null) {
					if (_comboBox.DropDownStyle == ComboBoxStyle.DropDown) _comboBox.TextChanged -= new System.EventHandler(CBoxValueChanged);
					if (_comboBox.DropDownStyle == ComboBoxStyle.DropDownList) _comboBox.SelectedValueChanged -= new EventHandler(CBoxValueChanged);
				}
				else _comboBox.SelectedValueChanged -= new System.EventHandler(CBoxValueChanged);
			}
			// With no change event seen, it reports success without writing, so the row keeps its
			// value and edit state.
			if (!_isEditing) return true;
			_isEditing = false;
			try {
				object _value = null;
				if (_isDirectInput) _value = _textBox.Text;
				else _value = _comboBox.SelectedValue != null ? _comboBox.SelectedValue : _comboBox.Text;
				_selValue = _value;
				SetColumnValueAtRow(dataSource, rowNum, _value);
			}
			catch (Exception) {
				// A failed write hides the editors through Abort and returns false to report the
				// failure to the grid.
				Abort(rowNum);
				return false;
			}
			Invalidate();
			return true;
		}

		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible) {
			if (ReadOnly) return;
			object _value = this.GetColumnValueAtRow(source, rowNum);
			this._textBox.SetDataGrid(this.DataGridTableStyle.DataGrid);
			if (cellIsVisible) {
				_displayText = string.Empty;
				// The editor is inset 2 pixels on each side; a 100x20 cell at (X, Y) gives a 96x16
				// editor at (X+2, Y+2).
				_comboBox.Bounds = new Rectangle(bounds.X + 2, bounds.Y + 2, bounds.Width - 4, bounds.Height - 4);
				_textBox.Bounds = new Rectangle(bounds.X + 2, bounds.Y + 2, bounds.Width - 4, bounds.Height - 4);
				if (_isDirectInput) _textBox.Text = _value.ToString();
				else {
					if (_comboBox.DataSource == null) _comboBox.Text = _value.ToString();
					else {
						// Items must be DataRowView rows for this cast; Equals compares boxed
						// values, so an int cell matches only an int key, and when there is no
						// match the selection stays as it was and _displayText stays empty.
						for (int i = 0; i < _comboBox.Items.Count; i++) {
							DataRow _row = ((DataRowView)_comboBox.Items[i]).Row;
							if (_row[_comboBox.ValueMember].Equals(_value)) {
								_comboBox.SelectedIndex = i;
								_displayText = _comboBox.Text;
								break;
							}
						}
					}
				}
				// Recording the value here lets the next Paint of an unchanged value reuse
				// _displayText.
				_oldValue = _value;
				if (_isDirectInput) {
					_textBox.Visible = true;
					_comboBox.Visible = false;
				}
				else {
					_textBox.Visible = false;
					_comboBox.Visible = true;
				}

				// Handlers are attached only after the value is loaded, so loading the value does
				// not itself mark the cell as edited.
				if (_isDirectInput) _textBox.TextChanged += new EventHandler(TBoxValueChanged);
				else {
					if (_comboBox.DataSource == null) {
						if (_comboBox.DropDownStyle == ComboBoxStyle.DropDown) _comboBox.TextChanged += new EventHandler(CBoxValueChanged);
						if (_comboBox.DropDownStyle == ComboBoxStyle.DropDownList) _comboBox.SelectedValueChanged += new EventHandler(CBoxValueChanged);
					}
					else _comboBox.SelectedValueChanged += new EventHandler(CBoxValueChanged);
				}
			}
			else {
				// For a cell that is not visible, both editors take the value but stay hidden, and
				// no handler is attached.
				_comboBox.SelectedValue = _value;
				_textBox.Text = _value.ToString();
				_comboBox.Visible = false;
				_textBox.Visible = false;
			}
			if (_comboBox.Visible) {
				_comboBox.Focus();
				DataGridTableStyle.DataGrid.Invalidate(bounds);
			}
			if (_textBox.Visible) {
				_textBox.Focus();
				DataGridTableStyle.DataGrid.Invalidate(bounds);
			}
		}

		protected override Size GetPreferredSize(Graphics g, object value) {
			if (_isDirectInput) {
				// The height is the editor's preferred height plus 4 for the 2-pixel inset on each
				// side; the width is fixed at 100.
				return new Size(100, _textBox.PreferredHeight + 4);
			}
			else {
				return new Size(100, _comboBox.PreferredHeight + 4);
			}
		}

		protected override int GetMinimumHeight() {
			if (_isDirectInput) {
				return _textBox.PreferredHeight + 4;
			}
			else {
				return _comboBox.PreferredHeight + 4;
			}
		}

		protected override int GetPreferredHeight(Graphics g, object value) {
			if (_isDirectInput) {
				return _textBox.PreferredHeight + 4;
			}
			else {
				return _comboBox.PreferredHeight + 4;
			}
		}

		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum) {
			// Both short overloads end in the seven-argument Paint with a red back brush and a
			// blue fore brush.
			Paint(g, bounds, source, rowNum, false);
		}

		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight)
		{
			Paint(g, bounds, source, rowNum, Brushes.Red, Brushes.Blue, alignToRight);
		}

		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
		{
			object _value = this.GetColumnValueAtRow(source, rowNum);
			object _text = this._displayText;
			// Unbound combobox values and direct-input values are drawn as they are; bound DBNull
			// draws NullText; a bound value whose string differs from the last one is looked up,
			// e.g. 5 after 3 finds the row whose ValueMember is 5.
			if (!_isDirectInput) {
				if (_comboBox.DataSource == null) _text = _value;
				else {
					if (_value is DBNull) _text = NullText;
					else {
						if (!_value.ToString().Equals(_oldValue.ToString())) _text = GetTextFromDataSource(_value);
					}
				}
			}
			else _text = _value;
			// These two fields hold one value for the whole column, so the cached text is reused
			// whenever the next cell painted has the same value string as the last.
			_oldValue = _value;
			_displayText = _text;
			Rectangle paintBounds = bounds;
			g.FillRectangle(backBrush, paintBounds);
			// The background fills the whole cell, but the text starts 2 pixels lower.
			paintBounds.Offset(0, 2);
			paintBounds.Height -= 2;
			g.DrawString(_text.ToString(), DataGridTableStyle.DataGrid.Font, foreBrush, paintBounds);

		}

		#endregion 

		#region AccessoryStuff

		/// <summary>
		/// This is a linear scan over DataRowView items that returns the DisplayMember of the first
		/// row whose ValueMember equals the value, or NullText when no row matches.
		/// </summary>
		private object GetTextFromDataSource(object value) {
			DataRow row;
			for (int i = 0; i < _comboBox.Items.Count; i++) {
				row = ((DataRowView)_comboBox.Items[i]).Row;
				if (row[_comboBox.ValueMember].Equals(value)) return row[_comboBox.DisplayMember];
			}
			return NullText;
		}

		protected override void SetDataGridInColumn(DataGrid value) {
			// Moves both editors from any earlier parent onto the new grid; a null grid only
			// detaches them.
			base.SetDataGridInColumn(value);
			if (this._textBox.Parent != null) this._textBox.Parent.Controls.Remove(this._textBox);
			if (this._comboBox.Parent != null) this._comboBox.Parent.Controls.Remove(this._comboBox);
			if (value != null) value.Controls.Add(this._textBox);
			if (value != null) value.Controls.Add(this._comboBox);
		}

		private void CBoxValueChanged(object sender, EventArgs e) {
			this._isEditing = true;
			// ColumnStartedEditing tells the grid that this cell is being edited, which leads to a
			// later Commit or Abort.
			base.ColumnStartedEditing(this._comboBox);
		}

		private void TBoxValueChanged(object sender, EventArgs e) {
			this._isEditing = true;
			base.ColumnStartedEditing(this._textBox);
		}

		#endregion
	}
}
