// Written from its callers: the reason for changing a published competition notice (UC_Competitions, UC_ZMOCompetitions: status change).
using System;
using System.Windows.Forms;

namespace Velvotra.Common.Competition
{
	/// <summary>
	/// Причина внесения изменений в извещение: номер изменения, текст причины и дата решения.
	/// </summary>
	public class ReasonsChangesCompForm : Form
	{
		private readonly NumericUpDown _modificationNumber = new NumericUpDown { Minimum = 1, Maximum = 100000 };
		private readonly TextBox _modificationInfo = new TextBox { Multiline = true, Height = 60 };
		private readonly DateTimePicker _decisionDate = new DateTimePicker();

		public ReasonsChangesCompForm()
		{
			Text = "Причина внесения изменений в извещение";
			EditFormLayout.Build(this, () => { }, "Номер изменения", _modificationNumber, "Причина изменений", _modificationInfo, "Дата решения", _decisionDate);
		}

		public int ModificationNumber
		{
			get { return (int)_modificationNumber.Value; }
			set { _modificationNumber.Value = Math.Max(1, value); }
		}

		public string ModificationInfo => _modificationInfo.Text;

		public DateTime DecisionDate => _decisionDate.Value.Date;
	}
}
