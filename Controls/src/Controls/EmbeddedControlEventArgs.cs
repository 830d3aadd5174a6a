using System;
using System.Windows.Forms;

namespace Velvotra.Controls
{
	/// <summary>
	/// Обработчик включения/выключения редактора ячейки GlacialList
	/// </summary>
	public delegate void EmbeddedControlEventHandler(object sender, EmbeddedControlEventArgs e);

	/// <summary>
	/// Редактор ячейки GlacialList: сам элемент, строка и колонка; Success — принят ли ввод.
	/// </summary>
	public class EmbeddedControlEventArgs : EventArgs
	{
		public EmbeddedControlEventArgs(Control embeddedControl, GLItem item, int columnIndex, bool success)
		{
			EmbeddedControl = embeddedControl;
			Item = item;
			ColumnIndex = columnIndex;
			Success = success;
		}

		public Control EmbeddedControl { get; }

		public GLItem Item { get; }

		public int ColumnIndex { get; }

		public bool Success { get; }
	}
}
