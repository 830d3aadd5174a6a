// Written from its caller: the candidates' covers (applications) of a competition (CompetitionRequestsForm: covers button).
using System;
using System.Windows.Forms;
using Velvotra.Messages.Covers;

namespace Velvotra.Common.Covers
{
	/// <summary>
	/// Заявки участников торгов (GetCandidateCoversData); «Сохранить» - SaveCandidateCoversData.
	/// </summary>
	public class CandidateCoversForm : Form
	{
		private readonly int _competitionId;
		private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false };
		private CandidateCoversData _data;

		public CandidateCoversForm(int competitionId)
		{
			_competitionId = competitionId;
			Text = "Заявки участников";
			Width = 900;
			Height = 500;
			StartPosition = FormStartPosition.CenterParent;
			var save = new Button { Text = "Сохранить", Dock = DockStyle.Bottom };
			save.Click += (s, e) => Save();
			Controls.Add(_grid);
			Controls.Add(save);
		}

		/// <summary>
		/// Загружает заявки; false (с сообщением), если сервер их не дал.
		/// </summary>
		public bool LoadData()
		{
			try
			{
				_data = ServerProxyCommon.Instance.GetCandidateCoversData(_competitionId);
				if (_data == null)
				{
					MessageBox.Show("Заявки не получены", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				_grid.DataSource = _data;
				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		private void Save()
		{
			try
			{
				ServerProxyCommon.Instance.SaveCandidateCoversData(_data);
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
