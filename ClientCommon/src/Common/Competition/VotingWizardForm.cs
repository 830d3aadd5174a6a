// Written from its callers: a new commission session of a competition - its type, date and place (CommissionMembersForm: session wizard).
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Velvotra.Common.WPF.Tools.InternalClasses;
using Velvotra.Messages.Votings;

namespace Velvotra.Common.Commission
{
	/// <summary>
	/// Создание заседания комиссии (CreateCompetitiveComissionSession) с рабочей группой торгов; Session - созданное заседание.
	/// </summary>
	public class VotingWizardForm : Form
	{
		private readonly int _competitionId;
		private readonly ComissionClass _comission;
		private readonly ComboBox _sessionType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Name", ValueMember = "SessionType_Id" };
		private readonly DateTimePicker _date = new DateTimePicker { Format = DateTimePickerFormat.Custom, CustomFormat = "dd.MM.yyyy HH:mm" };
		private readonly TextBox _place = new TextBox();

		public VotingWizardForm(int competitionId)
		{
			_competitionId = competitionId;
			// One ComissionClass for the competition feeds both the session type list bound below
			// and the work group whose rows become the session's members.
			_comission = new ComissionClass(competitionId);
			Text = "Заседание комиссии";
			_sessionType.DataSource = _comission.SessionTypes;
			// CreateSession is the action handed to EditFormLayout.Build; it is the only place
			// Session is set.
			EditFormLayout.Build(this, CreateSession, "Тип заседания", _sessionType, "Дата", _date, "Место", _place);
		}

		public int? TradePlatforms_Id { get; set; }

		public ComissionSession Session { get; private set; }

		private void CreateSession()
		{
			try
			{
				// Every work group row contributes its CompetitionWorkGroup_Id, so rows 7 and 9
				// send {7, 9}; an empty group sends an empty array.
				int[] members = _comission.CompetitionWorkGroup.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["CompetitionWorkGroup_Id"])).ToArray();
				Session = ServerProxyCommon.Instance.CreateCompetitiveComissionSession(_competitionId, Convert.ToInt32(_sessionType.SelectedValue), _date.Value, _place.Text, members);
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Resetting DialogResult to None keeps a modally shown form open after the error,
				// with the entered values kept for a retry.
				DialogResult = DialogResult.None;
			}
		}
	}
}
