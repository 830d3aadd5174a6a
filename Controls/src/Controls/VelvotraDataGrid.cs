using System.Windows.Forms;

namespace Velvotra.Controls
{
	/// <summary>
	/// DataGrid, который при OverrideCommandKey сам обрабатывает Enter (переход к следующей ячейке,
	/// как Tab), не отдавая его кнопке по умолчанию формы.
	/// </summary>
	public class VelvotraDataGrid : DataGrid
	{
		public bool OverrideCommandKey { get; set; }

		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (OverrideCommandKey && keyData == Keys.Enter)
				return base.ProcessDialogKey(Keys.Tab);
			return base.ProcessDialogKey(keyData);
		}
	}
}
