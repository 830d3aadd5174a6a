// Written from its callers: the list of recipients of a competition's letters (UC_Competitions: letters about extension).
using System.Windows.Forms;

namespace Velvotra.Common.RecipientLetters
{
	/// <summary>
	/// Получатели писем по торгам CompetitionId (GetRecipientsList), загружаются при показе.
	/// </summary>
	public class RecipientsList : Form
	{
		private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };

		public RecipientsList()
		{
			Width = 700;
			Height = 450;
			Controls.Add(_grid);
			Load += (s, e) => _grid.DataSource = ServerProxyCommon.Instance.GetRecipientsList(CompetitionId);
		}

		public int CompetitionId { get; set; }
	}
}
