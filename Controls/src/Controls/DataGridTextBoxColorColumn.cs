/*
 * Lets a handler recolour each cell. Before painting a cell, CellPaint receives the row number and
 * the default brushes, and the base painter uses whatever brushes the handler leaves.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Controls
{
	/// <summary>
	/// Текстовая колонка DataGrid, цвет ячеек которой задаёт обработчик CellPaint.
	/// </summary>
	public class DataGridTextBoxColorColumn : DataGridTextBoxColumn
	{
		public event DataGridColorEventHandler CellPaint;

		protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight)
		{
			if (CellPaint != null)
			{
				var e = new DataGridColorlEventArgs(rowNum, backBrush, foreBrush);
				CellPaint(this, e);
				backBrush = e.BackBrush;
				foreBrush = e.ForeBrush;
			}
			base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
		}
	}
}
