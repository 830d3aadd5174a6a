/*
 * Keeps child controls positioned over Details-view cells: each registered control is stored with
 * its column, row and dock mode, and every WM_PAINT message recomputes its cell from the row
 * bounds and the widths of the columns to its left. A control is hidden when its row or column no
 * longer exists or its cell is not fully inside the client area. Clicking a control selects its
 * row.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Controls
{
	/// <summary>
	/// ListView (вид Details), в ячейки которого можно вставить элементы управления;
	/// они перемещаются вместе с ячейками при прокрутке и изменении ширины колонок.
	/// </summary>
	public class ListViewEx : ListView
	{
		private class EmbeddedControl
		{
			public Control Control;
			public int Column;
			public int Row;
			public DockStyle Dock;
		}

		private readonly List<EmbeddedControl> _embedded = new List<EmbeddedControl>();

		/// <summary>
		/// Paint message; placing controls just before each paint makes them follow scrolling and
		/// column resizing without separate scroll handlers.
		/// </summary>
		private const int WM_PAINT = 0x000F;

		// выделенная строка; null, если не выделено ни одной
		public ListViewItem SelectedItem => SelectedItems.Count > 0 ? SelectedItems[0] : null;

		public void AddEmbeddedControl(Control c, int col, int row)
		{
			AddEmbeddedControl(c, col, row, DockStyle.Fill);
		}

		public void AddEmbeddedControl(Control c, int col, int row, DockStyle dock)
		{
			_embedded.Add(new EmbeddedControl { Control = c, Column = col, Row = row, Dock = dock });
			// The handler searches the whole list, so if the same control was registered in
			// several cells the row selected last wins.
			c.Click += (s, e) =>
			{
				// Щелчок по вставленному элементу выделяет его строку
				foreach (EmbeddedControl ec in _embedded)
					if (ec.Control == s && ec.Row < Items.Count)
					{
						SelectedItems.Clear();
						Items[ec.Row].Selected = true;
					}
			};
			Controls.Add(c);
		}

		public Control GetEmbeddedControl(int col, int row)
		{
			foreach (EmbeddedControl ec in _embedded)
				if (ec.Row == row && ec.Column == col)
					return ec.Control;
			return null;
		}

		/// <summary>
		/// Placement runs only in Details view, because cell positions are computed from column
		/// widths that other views do not show.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_PAINT && View == View.Details)
				PlaceEmbeddedControls();
			base.WndProc(ref m);
		}

		private void PlaceEmbeddedControls()
		{
			foreach (EmbeddedControl ec in _embedded)
			{
				if (ec.Row >= Items.Count || ec.Column >= Columns.Count)
				{
					ec.Control.Visible = false;
					continue;
				}
				Rectangle rc = Items[ec.Row].GetBounds(ItemBoundsPortion.Entire);
				int left = rc.Left;
				for (int i = 0; i < ec.Column; i++)
					left += Columns[i].Width;
				var cell = new Rectangle(left, rc.Top, Columns[ec.Column].Width, rc.Height);
				cell.Inflate(-1, -1);
				// With DockStyle.None the control keeps its own size, capped at the cell, from the
				// cell's top-left corner; other dock values fill the cell less a 1-pixel margin.
				if (ec.Dock == DockStyle.None)
					cell.Size = new Size(System.Math.Min(ec.Control.Width, cell.Width), System.Math.Min(ec.Control.Height, cell.Height));
				if (ec.Control.Bounds != cell)
					ec.Control.Bounds = cell;
				// A cell cut off at the top or bottom hides its control rather than letting it
				// overlap neighbouring areas.
				ec.Control.Visible = cell.Top >= 0 && cell.Bottom <= ClientSize.Height;
			}
		}
	}
}
