// Written from its callers: choice of one lot of a competition (UC_Competitions: contract from a competition with several lots).
using System.Linq;
using System.Windows.Forms;
using Velvotra.Messages.Entities;

namespace Velvotra.Common.Contracts
{
	/// <summary>
	/// Выбор лота торгов (GetLotsInfo); LotId - выбранный лот после OK.
	/// </summary>
	public class SelectLotForm : Form
	{
		private readonly ListBox _lots = new ListBox { DisplayMember = "Name", FormattingEnabled = true };

		public SelectLotForm(int competitionId)
		{
			Text = "Выбор лота";
			_lots.DataSource = ServerProxyCommon.Instance.GetLotsInfo(competitionId).OrderBy(x => x.Number).ToList();
			_lots.Format += (s, e) => e.Value = ((Lot)e.ListItem).Number + ". " + ((Lot)e.ListItem).Name;
			_lots.DoubleClick += (s, e) => { if (_lots.SelectedItem != null) DialogResult = DialogResult.OK; };
			EditFormLayout.Build(this, () => { }, "Лот", _lots);
			Height = 400;
		}

		public int LotId => ((Lot)_lots.SelectedItem).Id;
	}
}
