// Written from its callers: the WinForms handle (LotsListForm, the tender card's
// lots tab) on the editor of one lot's results, Wnd_LotResultsEdit, which writes them into the lot on OK.
using System.Windows.Forms;
using Velvotra.Messages.Lots;

namespace Velvotra.Common
{
	/// <summary>
	/// Результаты лота: окно Wnd_LotResultsEdit (статус, РГ3, решение, итоги, преференции и ограничения).
	/// </summary>
	public class LotResultsEditForm : WindowDialogAdapter
	{
		public LotResultsEditForm(LotsData data, LotInfo lot)
			: base(new Wnd_LotResultsEdit(data, lot))
		{
		}

		/// <summary>
		/// Окно и так стоит по центру владельца (CenterOwner в его разметке), как просит CenterParent.
		/// </summary>
		public FormStartPosition StartPosition { get; set; }
	}
}
