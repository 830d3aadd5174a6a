// Written from its callers: the WinForms provision (guarantee) editor of a competition's lots (UC_Competitions).
using System;
using System.Data;
using System.Windows.Forms;

namespace Velvotra.Common.Provision
{
	/// <summary>
	/// Обеспечение по лотам: таблицы GetProvisionData на вкладках; OK сохраняет изменения (SaveProvisionData).
	/// </summary>
	public class CompProvision : Form
	{
		private readonly int _competitionId;
		private readonly DataSet _data;

		public CompProvision(int competitionId)
		{
			_competitionId = competitionId;
			Width = 800;
			Height = 500;
			StartPosition = FormStartPosition.CenterParent;
			_data = ServerProxyCommon.Instance.GetProvisionData(competitionId, null);
			var tabs = new TabControl { Dock = DockStyle.Fill };
			foreach (DataTable table in _data.Tables)
			{
				var page = new TabPage(table.TableName);
				page.Controls.Add(new DataGridView { Dock = DockStyle.Fill, DataSource = table, AllowUserToAddRows = false });
				tabs.TabPages.Add(page);
			}
			var ok = new Button { Text = "OK" };
			var cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel };
			ok.Click += (s, e) => Save();
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
			buttons.Controls.AddRange(new Control[] { cancel, ok });
			Controls.Add(tabs);
			Controls.Add(buttons);
			CancelButton = cancel;
		}

		/// <summary>
		/// Признак «количество товара в числовом выражении» у торгов
		/// </summary>
		public bool HasNumericAmount { get; set; }

		private void Save()
		{
			Validate();
			DataSet changes = _data.GetChanges();
			try
			{
				if (changes != null)
					ServerProxyCommon.Instance.SaveProvisionData(changes, _competitionId, null);
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
