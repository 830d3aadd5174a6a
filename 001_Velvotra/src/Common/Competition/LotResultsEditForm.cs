// Written from its caller (declared nowhere in the first commit): the WinForms editor of one lot's results (LotsListForm); Wnd_LotResultsEdit is its WPF twin.
using System;
using System.Windows.Forms;
using Velvotra.Messages.Lots;

namespace Velvotra.Common
{
	/// <summary>
	/// Результаты лота: статус, РГ3, решение, дата и документ решения, итоги. По OK пишет их в лот.
	/// </summary>
	public class LotResultsEditForm : Form
	{
		private readonly LotInfo _lot;
		private readonly ComboBox _status = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly ComboBox _rg3 = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly ComboBox _decision = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly DateTimePicker _decisionDate = new DateTimePicker { ShowCheckBox = true };
		private readonly TextBox _decisionDocument = new TextBox();
		private readonly TextBox _summary = new TextBox { Multiline = true, Height = 60 };

		public LotResultsEditForm(LotsData data, LotInfo lot)
		{
			_lot = lot;
			Text = string.Format("Редактирование результатов лота №{0} {1}", lot.Number, lot.Name);
			_status.Items.AddRange(data.Statuses.ToArray());
			_status.SelectedItem = lot.Status;
			_rg3.Items.AddRange(data.RG3.ToArray());
			_rg3.SelectedItem = lot.RG3;
			_decision.Items.AddRange(data.Decisions.ToArray());
			_decision.SelectedItem = lot.LotDecision;
			_decisionDate.Checked = lot.LotDecisionDate.HasValue;
			if (lot.LotDecisionDate.HasValue)
				_decisionDate.Value = lot.LotDecisionDate.Value;
			_decisionDocument.Text = lot.LotDecisionDocument;
			_summary.Text = lot.Summary;
			EditFormLayout.Build(this, Apply, "Статус", _status, "РГ3", _rg3, "Решение", _decision, "Дата решения", _decisionDate, "Документ решения", _decisionDocument, "Итоги", _summary);
		}

		private void Apply()
		{
			if (_status.SelectedItem != null)
				_lot.Status = (LotStatus)_status.SelectedItem;
			if (_rg3.SelectedItem != null)
				_lot.RG3 = (LotRG3)_rg3.SelectedItem;
			if (_decision.SelectedItem != null)
				_lot.LotDecision = (LotDecision)_decision.SelectedItem;
			_lot.LotDecisionDate = _decisionDate.Checked ? _decisionDate.Value.Date : (DateTime?)null;
			_lot.LotDecisionDocument = _decisionDocument.Text;
			_lot.Summary = _summary.Text;
		}
	}
}
