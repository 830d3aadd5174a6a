/*
 * A read-only DataGrid column that draws each cell's value as plain text. A BeforeCellDrawing
 * subscriber receives the row and column name and supplies the brushes for that cell; without one,
 * the window colours are used. Edit, Commit and Abort do nothing and ReadOnly always returns true.
 * The preferred height grows with the number of line breaks in the text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlTypes;

namespace Velvotra.Controls {
	public delegate void BeforeCellDrawingEventHandler(object sender, CellDrawingEventArgs e);

	public class DataGridLabelColumn : DataGridColumnStyle {
		/// <summary>
		/// Static default brushes shared by all instances and used when no one handles
		/// BeforeCellDrawing.
		/// </summary>
		private static Brush _foreBrush = SystemBrushes.WindowText;
		private static Brush _backBrush = SystemBrushes.Window;
		public event BeforeCellDrawingEventHandler BeforeCellDrawing;

		public DataGridLabelColumn() : base()
		{
		}

		public DataGridLabelColumn(string mappingName) : base() { MappingName = mappingName; }

		public override bool ReadOnly {
			get { return true; }
			// Assignments are ignored, so the column stays read-only.
			set {
			}
		}


		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum) {
			Paint(g, bounds, source, rowNum, _backBrush, _foreBrush, false);
		}

		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight) {
			Paint(g, bounds, source, rowNum, _backBrush, _foreBrush, alignToRight);
		}

		/// <summary>
		/// The backBrush and foreBrush arguments are not used; the brushes come from the event args
		/// or from the static defaults.
		/// </summary>
		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight) {
			object _text = GetColumnValueAtRow(source, rowNum);
			if (BeforeCellDrawing != null)
			{
				
				// The list item must be a DataRowView; the handler can set BackBrush and ForeBrush
				// on the args before they are used below.
				CellDrawingEventArgs e = new CellDrawingEventArgs((source.List[rowNum] as DataRowView).Row, this.MappingName);
				BeforeCellDrawing(this, e);
				g.FillRectangle(e.BackBrush, bounds);
				g.DrawString(_text.ToString(), DataGridTableStyle.DataGrid.Font, e.ForeBrush, bounds);
			}
			else {
				g.FillRectangle(_backBrush, bounds);
				g.DrawString(_text.ToString(), DataGridTableStyle.DataGrid.Font, _foreBrush, bounds);
			}
		}

		protected override bool Commit(CurrencyManager dataSource, int rowNum) {
			return true;
		}

		protected override void Abort(int rowNum) {
		}

		protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible) {
		}

		protected override int GetMinimumHeight() {
			return FontHeight + 3;
		}

		protected override int GetPreferredHeight(Graphics g, object value) {
			// Counts one line per CRLF-separated piece: "a\r\nb" finds a break at 1 and then none,
			// giving counter 2 and a height of 2*FontHeight+3, while an empty string gives 3.
			int index = 0, counter = 0;
			string s = GetText(value);
			while (index != -1 && index < s.Length) {
				index = s.IndexOf("\r\n", index + 1);
				counter++;
			}
			return (FontHeight * counter) + 3;
		}

		protected override Size GetPreferredSize(Graphics g, object value) {
			// The measured text size is rounded up, with 5 pixels added to the width.
			Size s = Size.Ceiling(g.MeasureString(GetText(value), DataGridTableStyle.DataGrid.Font));
			s.Width += 5;
			return s;
		}

		private string GetText(object value) {
			if (value != null) return value.ToString();
			return string.Empty;
		}

	}
}
