/*
 * Event data for drawing one cell, naming its data row and column; handlers can read or replace
 * the foreground and background brushes, which start as the system window text and window colours.
 */
using System;
using System.Drawing;
using System.Data;

namespace Velvotra.Controls
{
    public class CellDrawingEventArgs : EventArgs
    {
        private DataRow _row;
        private string _column;
        private Brush _foreBrush = SystemBrushes.WindowText;
        private Brush _backBrush = SystemBrushes.Window;

        public CellDrawingEventArgs(DataRow row, string column)
        {
            _column = column;
            _row = row;
        }

        public Brush ForeBrush { get { return _foreBrush; } set { _foreBrush = value; } }
        public Brush BackBrush { get { return _backBrush; } set { _backBrush = value; } }
        public DataRow Row { get { return _row; } set { _row = value; } }
        public string Column { get { return _column; } }

    }
}
