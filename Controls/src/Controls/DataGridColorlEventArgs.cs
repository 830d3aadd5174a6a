using System;
using System.Drawing;

namespace Velvotra.Controls
{
	/// <summary>
	/// Обработчик раскраски ячейки DataGridTextBoxColorColumn
	/// </summary>
	public delegate void DataGridColorEventHandler(object sender, DataGridColorlEventArgs e);

	/// <summary>
	/// Раскраска ячейки: номер строки и кисти фона и текста, которые обработчик может заменить.
	/// </summary>
	public class DataGridColorlEventArgs : EventArgs
	{
		public DataGridColorlEventArgs(int row, Brush backBrush, Brush foreBrush)
		{
			Row = row;
			BackBrush = backBrush;
			ForeBrush = foreBrush;
		}

		public int Row { get; }

		public Brush BackBrush { get; set; }

		public Brush ForeBrush { get; set; }
	}
}
