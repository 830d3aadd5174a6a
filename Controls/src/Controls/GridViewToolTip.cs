using System;
using System.Windows.Forms;

namespace Velvotra.Controls
{
	/// <summary>
	/// Summary description for GridViewToolTip.
	/// </summary>
	public class GridViewToolTip
	{
		private ToolTip _toolTip;
		private DataGridView _gridView;
		private int _columnIndex;
		private bool _isShown;
		private Form _form;
		public string _message;
		/// <summary>
		/// columnIndex is the only column for which Show displays the tip. It must be a valid index
		/// into gridView.Columns, because Show indexes it directly.
		/// </summary>
		public GridViewToolTip(Form form, DataGridView gridView, int columnIndex)
		{
			_columnIndex = columnIndex;
			_gridView = gridView;
			_form = form;
		}

		public bool IsShown()
		{
			return _isShown;
		}

		/// <summary>
		/// The signature matches the grid's cell event handlers, so it can be subscribed directly.
		/// A later Show creates a new ToolTip.
		/// </summary>
		public void Hide(object sender, DataGridViewCellEventArgs e)
		{
			_isShown = false;
			if (_toolTip != null)
				_toolTip.Dispose();
		}

		public void Show(object sender, DataGridViewCellEventArgs e, string message)
		{
			_message = message;
			_isShown = true;

			// first lets create a new instance of the tooltip

			_toolTip = new ToolTip();

			// next lets adjust some of the stuff on the gridview 
			//	to make this work in the same way that looking at the
			//	tooltip that was provided for the site field on the
			//	that was displayed when loading a report
			//		this allows for the first click to be sent to the 
			//		parent rather than the grid which removes focus from
			//		the grid

			_toolTip.SetToolTip(_gridView, "");
			// Turns off the grid's own cell tips so they don't appear next to this one.
			_gridView.ShowCellToolTips = false;

			// then lets make sure that the mouse is over a gridview cell

			if (
				(e.RowIndex < 0) // before first row
				|| (e.RowIndex >= _gridView.Rows.Count) // after last row
				|| (e.ColumnIndex < 0) // before first column
				|| (e.ColumnIndex >= _gridView.Columns.Count) // after last column
				|| (_gridView.Columns[e.ColumnIndex].Index != _gridView.Columns[_columnIndex].Index)
				)
			{

				// if the mouse is not over the correct column
				//	or the mouse is not over a cell then
				//	lets hide the tooltip

				_toolTip.Hide(_form);
				return;
			}

			// if we have gotten this far then the 
			// mouse must be over the correct column
			//	and we are over a GridView cell
			// usually this will be the first column
			//	which is where we normally want to display
			//	a tooltip - can change the column number by
			//	passing in a different value for the 3rd parameter
			//	in the GridViewToolTip constructor()

			DataGridViewCell cell = _gridView.Rows[e.RowIndex].Cells[e.ColumnIndex];

			// OK - we have all the data we need
			//	so lets actually do something with it

			// make sure the row is not displayed right
			//	at the bottom of the gridview
			//	if it is, adjust the part of the gridview where
			//	the mouse is located so that there is room
			//	for the floating information area

			System.Drawing.Rectangle rect = _gridView.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
			// The rectangle is in grid coordinates, while the tip is placed relative to _form. The
			// fixed shift moves it down, so a cell at Y 40 puts the tip at Y 320.
			rect.Y += (280);
			_toolTip.Show(_message,
				_form,
				rect.Location
				);
		}
	}
}
