// Written from its callers: the competition card (UC_Competitions, UC_ContractsDirectory, AcceptedLimitsList, CandidateCoverManager).
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Velvotra.Messages;

namespace Velvotra.Common
{
	/// <summary>
	/// Карточка торгов: поля торгов (таблица Competition из GetCompetitionInfo) списком «поле — значение»;
	/// даты календаря подписаны их описанием из календаря торгов.
	/// </summary>
	public class CompetitionCardForm : Form
	{
		private readonly int _competitionId;
		private readonly CompetitionDateInfo[] _calendarInfo;
		private readonly DataGridView _grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };

		public CompetitionCardForm(int competitionId, CompetitionDateInfo[] calendarInfo)
		{
			_competitionId = competitionId;
			_calendarInfo = calendarInfo;
			Text = "Карточка торгов";
			Width = 600;
			Height = 600;
			StartPosition = FormStartPosition.CenterParent;
			_grid.Columns.Add("Field", "Поле");
			_grid.Columns.Add("Value", "Значение");
			Controls.Add(_grid);
		}

		/// <summary>
		/// Загружает торги; false (с сообщением), если торги не получены.
		/// </summary>
		public bool RefreshData()
		{
			try
			{
				DataSet data = ServerProxyCommon.Instance.GetCompetitionInfo(_competitionId, null);
				if (data == null || !data.Tables.Contains("Competition") || data.Tables["Competition"].Rows.Count == 0)
				{
					MessageBox.Show("Торги не найдены", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}
				DataRow row = data.Tables["Competition"].Rows[0];
				_grid.Rows.Clear();
				foreach (DataColumn column in row.Table.Columns)
				{
					CompetitionDateInfo dateInfo = _calendarInfo?.FirstOrDefault(x => x.Name == column.ColumnName);
					_grid.Rows.Add(dateInfo != null ? dateInfo.Description : column.ColumnName, row[column]);
				}
				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}
	}
}
