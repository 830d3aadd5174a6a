// Written from its caller (CompDocParamsForm): выбор документа заявки по торгам
// (источник "Из заявки", как в Wnd_CompDocParams).
namespace Velvotra.Common.CompetitionDocuments
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Forms;

	using Velvotra.Messages.Entities;

	/// <summary>
	/// Выбор документа заявки; без переданного списка документы заявок торгов получаются с сервера,
	/// список отдается в OrderDocList для следующих открытий.
	/// </summary>
	public class ChooseOrderDocForm : Form
	{
		private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name" };

		public List<ShortOrderDoc> OrderDocList { get; private set; }

		public ShortOrderDoc OrderDocInfo { get; private set; }

		public ChooseOrderDocForm(int compId, List<ShortOrderDoc> orderDocList)
		{
			// A passed-in list is used as it is; otherwise the server's documents for compId are
			// fetched, and a null reply becomes an empty list, so OrderDocList is never null
			// afterwards.
			this.OrderDocList = orderDocList ?? (ServerProxyCommon.Instance.GetShortOrderDocs(compId) ?? new ShortOrderDoc[0]).ToList();
			this.Text = "Выбор документа заявки";
			this.Width = 450;
			this.Height = 400;
			this.StartPosition = FormStartPosition.CenterParent;
			// Items are shown oldest first by TimeStamp, while OrderDocList keeps its own order.
			this._list.Items.AddRange(this.OrderDocList.OrderBy(d => d.TimeStamp).ToArray<object>());

			var okButton = new Button { Text = "Выбрать", Anchor = AnchorStyles.Right | AnchorStyles.Top, Left = 270, Top = 8 };
			var cancelButton = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Top, Left = 355, Top = 8 };
			okButton.Click += this.OkButtonClick;
			// Double-click, the OK button and Enter (through AcceptButton) all run the same
			// handler.
			this._list.DoubleClick += this.OkButtonClick;
			var buttonsPanel = new Panel { Dock = DockStyle.Bottom, Height = 40 };
			buttonsPanel.Controls.Add(okButton);
			buttonsPanel.Controls.Add(cancelButton);
			this.Controls.Add(this._list);
			this.Controls.Add(buttonsPanel);
			this.AcceptButton = okButton;
			this.CancelButton = cancelButton;
		}

		private void OkButtonClick(object sender, EventArgs e)
		{
			// OrderDocInfo is overwritten on every attempt, so with nothing selected it becomes
			// null and the dialog stays open without a result.
			this.OrderDocInfo = this._list.SelectedItem as ShortOrderDoc;
			if (this.OrderDocInfo != null)
				this.DialogResult = DialogResult.OK;
		}
	}
}
