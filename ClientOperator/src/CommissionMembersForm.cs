/*
 * Edits the commission of one competition. The public constructor loads a ComissionClass from the
 * server, SetDataSources wraps its tables in DataViews for the grids and combo boxes, and the
 * button handlers turn selected grid rows into added or deleted rows of that object. Picking a
 * session or a template in a dialog assigns ComissionClass.Session or Sample. Their events call
 * FillForm and, for sessions, SetSessionFilter, which narrows every session-bound view to that id.
 * All edits stay local until SaveData_Click or the save prompt in CheckDataChanges sends them, and
 * refresh, session switch and closing all go through that prompt first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velvotra.Controls;
using Velvotra.Interface;

namespace Velvotra.Client.Operator
{
	/// <summary>
	/// Every grid and combo box reads the same ComissionClass data set through its own DataView, so
	/// a row added or deleted by one handler shows up at once in every other view over that table.
	/// </summary>
	public class CommissionMembersForm : Form
	{
		#region Constructors, Dispose 

		/// <summary>
		/// Builds only the controls and column styles; no data object exists yet, so data binding
		/// and the post list are left to the public constructor.
		/// </summary>
		protected CommissionMembersForm()
		{
			InitializeComponent();
			// Adds the column styles to the commission grid and creates commissionPostColumn.
			// RefreshControls needs that column, so this must run before the public constructor
			// body.
			AdditionalInitializeComponents();
		}

		/// <summary>
		/// Creating ComissionClass calls its Load, so the server round trip happens here, before
		/// the form is shown. If the server returns nothing, CompetitionName stays an empty string
		/// and the caption ends in an empty pair of quotes.
		/// </summary>
		public CommissionMembersForm(int competitionId, int authorizedAgency) : this()
		{
			_comission = new ComissionClass(competitionId, authorizedAgency);
			// The competition name is appended to the caption in quotes.
			this.Text += String.Format(" \"{0}\"", _comission.CompetitionName);
			// Needs _comission, so it can only run after it is created.
			SetDataSources();
			// Fills the post drop-down of the commission grid from the data just loaded.
			RefreshControls();
		}

		/// <summary>
		/// The components container holds the tool tip created in InitializeComponent and is
		/// disposed only on an explicit dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				if (components != null) components.Dispose();
			base.Dispose(disposing);
		}
		
		#endregion
		
		#region private events

		/// <summary>
		/// Each view sets AllowNew, and most also set AllowDelete, to false, so the grids cannot
		/// add or remove rows on their own. Rows change only through the button handlers, which go
		/// through ComissionClass so that removals of saved rows become Deleted rows that Save
		/// sends.
		/// </summary>
		private void SetDataSources()
		{
			DataView dv = null;

			// This is the view that useSamplesCheckBox_CheckedChanged later repoints, casting the
			// grid's DataSource back to DataView, so this source must stay a DataView.
			dv = new DataView();
			dv.Table = _comission.ComissionMembers;
			dv.AllowDelete = false;
			dv.AllowEdit = false;
			dv.AllowNew = false;
			dgMembers_WorkGroup.DataSource = dv;

			dv = new DataView();
			dv.Table = _comission.CompetitionWorkGroup;
			dv.AllowDelete = false;
			// The only editable view of the commission, so roles and flags can be changed in
			// place.
			dv.AllowEdit = true;
			dv.AllowNew = false;
			dgComissionCompetition.DataSource = dv;

			dv = new DataView();
			// The filter "0 <> 0" matches no row, so this grid stays empty until SetSessionFilter
			// swaps in a filter on the selected session's id.
			dv.RowFilter = "0 <> 0";
			// AllowEdit is left at its default of true, so representative fields can be typed in
			// directly once the filter shows the selected session's rows.
			dv.Table = _comission.Representative;
			dv.AllowDelete = false;
			dv.AllowNew = false;
			dgRepresentative.DataSource = dv;

			// Candidates are shown unfiltered; the representative add handler reads Candidate_Id
			// from the rows selected here.
			dv = new DataView();
			dv.Table = _comission.Candidate;
			dv.AllowDelete = false;
			dv.AllowEdit = false;
			dv.AllowNew = false;
			dgCandidates.DataSource = dv;

			// A second read-only view over CompetitionWorkGroup for the session tab. Selection
			// here stays independent of the editable grid on the first tab.
			dv = new DataView();
			dv.Table = _comission.CompetitionWorkGroup;
			dv.AllowDelete = false;
			dv.AllowEdit = false;
			dv.AllowNew = false;
			dgComissionCompetition_Session.DataSource = dv;

			// The grid and the combo box each get their own DataView over the same table. Each
			// view then has its own CurrencyManager, so picking in the combo does not move the
			// grid's current row.
			dv = new DataView(_comission.ComissionSessionMembers);
			dv.AllowDelete = false;
			dv.AllowNew = false;
			dv.RowFilter = "0 <> 0";
			dgSessionMembers.DataSource = dv;
			// Unlike the other session views, this one starts with no filter, so it holds the
			// explanations of every session. It sits on a session tab that FillForm keeps disabled
			// until a session is selected, and SetSessionFilter then narrows it.
			dgExplanation.DataSource = new DataView();
			((DataView) dgExplanation.DataSource).Table = _comission.ComissionSessionExplanation;
			((DataView) dgExplanation.DataSource).AllowDelete = false;
			((DataView) dgExplanation.DataSource).AllowNew = false;

			dv = new DataView();
			dv.Table = _comission.ComissionSessionMembers;
			dv.RowFilter = "0 <> 0";
			// SelectedValue comes from CompetitionWorkGroup_Id and is cast to int when an
			// explanation is added, so that column must hold integers.
			cbSessionMember.DisplayMember = "Name";
			cbSessionMember.ValueMember = "CompetitionWorkGroup_Id";
			cbSessionMember.DataSource = dv;

			dv = new DataView();
			dv.Table = _comission.Representative;
			dv.RowFilter = "0 <> 0";
			// Same pattern for representatives: the name is displayed, and Representative_Id is
			// the value stored in new explanation rows.
			cbRepresentative.DisplayMember = "Name";
			cbRepresentative.ValueMember = "Representative_Id";
			cbRepresentative.DataSource = dv;

			// Selecting a session or a template refreshes the labels; a session change also
			// re-applies the session filters.
			_comission.SessionSelected += _comission_SessionSelected;
			_comission.SampleSelected += _comission_SampleSelected;
		}
		/// <summary>
		/// Appends the commission grid's column styles in display order. Each MappingName must
		/// match a CompetitionWorkGroup column, and the three bool columns expect the false and
		/// true values that the add handler writes.
		/// </summary>
		private void AdditionalInitializeComponents()
		{
			DataGridTextBoxColumn dtbcDrawingId = null;
			DataGridBoolColumn dbcVer = null;
			DataGridDBDateTimePicker c = null;

			// The one variable is reused for every text column, but each assignment creates a new
			// column object, so no settings are shared between columns.
			dtbcDrawingId = new DataGridTextBoxColumn();
			dtbcDrawingId.HeaderText = "Член комисии";
			dtbcDrawingId.MappingName = "Name";
			dtbcDrawingId.NullText = "(отсутствует)";
			dtbcDrawingId.Width = 150;
			dgtsComissionCompetition.GridColumnStyles.Add(dtbcDrawingId);

			// Date_Reg is edited with a date-time picker column; members added through the add
			// button start with the current time here.
			c = new Controls.DataGridDBDateTimePicker();
			c.HeaderText = "Дата регистрации";
			c.MappingName = "Date_Reg";
			c.NullText = "(отсутствует)";
			// Shows dates like 05.03.2014 14:30, day first with a 24-hour clock.
			c.Format = "dd.MM.yyyy HH:mm";
			c.Width = 100;
			dgtsComissionCompetition.GridColumnStyles.Add(c);

			dtbcDrawingId = new DataGridTextBoxColumn();
			dtbcDrawingId.HeaderText = "Рабочая группа";
			dtbcDrawingId.MappingName = "WorkGroup";
			dtbcDrawingId.NullText = "(отсутствует)";
			dtbcDrawingId.Width = 75;
			dgtsComissionCompetition.GridColumnStyles.Add(dtbcDrawingId);

			// Kept in a field rather than a local because RefreshControls assigns its Items later,
			// once data has been loaded.
			commissionPostColumn = new DataGridDBComboBox();
			commissionPostColumn.HeaderText = "Должность в комиссии";
			commissionPostColumn.MappingName = "Post_Group";
			commissionPostColumn.Width = 90;
			dgtsComissionCompetition.GridColumnStyles.Add(commissionPostColumn);
			
			dbcVer = new DataGridBoolColumn();
			// With nulls disallowed the checkbox has only two states, matching the false/true
			// values written on add.
			dbcVer.AllowNull = false;
			dbcVer.FalseValue = false;
			dbcVer.HeaderText = "Аукционист";
			dbcVer.MappingName = "Auctionist";
			dbcVer.TrueValue = true;
			dbcVer.Width = 75;
			dgtsComissionCompetition.GridColumnStyles.Add(dbcVer);
			
			dbcVer = new DataGridBoolColumn();
			dbcVer.AllowNull = false;
			dbcVer.FalseValue = false;
			dbcVer.HeaderText = "Секретарь";
			dbcVer.MappingName = "Secretary";
			dbcVer.TrueValue = true;
			dbcVer.Width = 75;
			dgtsComissionCompetition.GridColumnStyles.Add(dbcVer);
			
			dbcVer = new DataGridBoolColumn();
			dbcVer.AllowNull = false;
			dbcVer.FalseValue = false;
			dbcVer.HeaderText = "Право голоса";
			dbcVer.MappingName = "Vote";
			dbcVer.TrueValue = true;
			dbcVer.Width = 75;
			dgtsComissionCompetition.GridColumnStyles.Add(dbcVer);
			
			dtbcDrawingId = new DataGridTextBoxColumn();
			dtbcDrawingId.HeaderText = "Должность";
			dtbcDrawingId.MappingName = "Post";
			dtbcDrawingId.NullText = "(отсутствует)";
			dtbcDrawingId.Width = 75;
			dgtsComissionCompetition.GridColumnStyles.Add(dtbcDrawingId);
			
			dtbcDrawingId = new DataGridTextBoxColumn();
			dtbcDrawingId.HeaderText = "Место работы";
			dtbcDrawingId.MappingName = "WorkOffice";
			dtbcDrawingId.NullText = "(отсутствует)";
			dtbcDrawingId.Width = 75;
			dgtsComissionCompetition.GridColumnStyles.Add(dtbcDrawingId);
			
			dtbcDrawingId = new DataGridTextBoxColumn();
			dtbcDrawingId.HeaderText = "Контактный телефон";
			dtbcDrawingId.MappingName = "Telephone";
			dtbcDrawingId.NullText = "(отсутствует)";
			dtbcDrawingId.Width = 75;
			dgtsComissionCompetition.GridColumnStyles.Add(dtbcDrawingId);
			
			dtbcDrawingId = new DataGridTextBoxColumn();
			dtbcDrawingId.HeaderText = "E-mail";
			dtbcDrawingId.MappingName = "E-mail";
			dtbcDrawingId.NullText = "(отсутствует)";
			dtbcDrawingId.Width = 75;
			dgtsComissionCompetition.GridColumnStyles.Add(dtbcDrawingId);
			
			dtbcDrawingId = new DataGridTextBoxColumn();
			dtbcDrawingId.HeaderText = "Порядок сортировки";
			dtbcDrawingId.MappingName = "Sort";
			dtbcDrawingId.NullText = "(отсутствует)";
			dtbcDrawingId.Width = 75;
			dgtsComissionCompetition.GridColumnStyles.Add(dtbcDrawingId);
			
			dtbcDrawingId = new DataGridTextBoxColumn();
			dtbcDrawingId.HeaderText = "Примечание";
			dtbcDrawingId.MappingName = "Rezume";
			dtbcDrawingId.NullText = "(отсутствует)";
			dtbcDrawingId.Width = 75;
			dgtsComissionCompetition.GridColumnStyles.Add(dtbcDrawingId);		
		}
		/// <summary>
		/// Rows added since the last save vanish at once, while saved rows are only marked Deleted
		/// and stay in the table until the next save; updateWizardButton counts only rows that are
		/// not Deleted.
		/// </summary>
		private void btnComissionMemberDel_Click(object sender, EventArgs e)
		{
			// cm is a shared field reused by every handler and reassigned each time before use.
			cm = (CurrencyManager) this.BindingContext[dgComissionCompetition.DataSource,
			                                           dgComissionCompetition.DataMember];
			foreach (DataRow dr in Common.DataGridUtils.GetSelectedRows(cm, dgComissionCompetition))
			{
				// Assumes a single integer primary key on CompetitionWorkGroup.
				_comission.CompetitionWorkGroup_Del((int) dr[dr.Table.PrimaryKey[0]]);
			}


			// Any change to the commission disables the voting assistant. It comes back only
			// through updateWizardButton, after a save, reload or FillForm.
			votingWizardButton.Enabled = false;
		}
		/// <summary>
		/// Each selected row on the left becomes one new commission row. Which table the left grid
		/// shows depends on useSamplesCheckBox, so the columns read from dr differ between the two
		/// branches below.
		/// </summary>
		private void btnComissionMemberAdd_Click(object sender, EventArgs e)
		{
			cm = (CurrencyManager) this.BindingContext[dgMembers_WorkGroup.DataSource,
			                                           dgMembers_WorkGroup.DataMember];
			foreach (DataRow dr in Common.DataGridUtils.GetSelectedRows(cm, dgMembers_WorkGroup))
			{
				// Each added member gets the current time as its registration date.
				var date_Reg = DateTime.Now;
				// Every added member gets this literal placeholder text as its work group.
				var workGroup = "(рабочая группа)";
				var name = string.Empty;
				var post = string.Empty;
				var telephone = string.Empty;
				var email = string.Empty;
				var workOffice = string.Empty;
				// Example: with templates off, a member gets sort 100, vote true and both role
				// flags false; with templates on, a template row with Sort 20 and a null Vote
				// gives sort 20 and vote false.
				var sort = 100;
				var postGroup = string.Empty;
				var rezume = string.Empty;
				var auctionist = false;
				var secretary = false;
				var vote = true;

				// Without templates, contact details come straight from the selected member row
				// and the role flags keep their defaults. With templates, the roles come from the
				// template row and the contact details from the matching ComissionMembers row.
				if (!useSamplesCheckBox.Checked)
				{
					name = dr.IsNull("Name") ? string.Empty : (string) dr["Name"];
					post = dr.IsNull("Post") ? string.Empty : (string) dr["Post"];
					telephone = dr.IsNull("Telephone") ? string.Empty : (string) dr["Telephone"];
					email = dr.IsNull("E-mail") ? string.Empty : (string) dr["E-mail"];
					workOffice = dr.IsNull("WorkOffice") ? string.Empty : (string) dr["WorkOffice"];

				}
				else
				{
					// A template row with no Sort gets 100, the same value used when templates are
					// off.
					sort = dr.IsNull("Sort") ? 100 : (int) dr["Sort"];
					// A missing Post_Group is stored as an empty string rather than null.
					postGroup =  dr.IsNull("Post_Group") ? string.Empty : (string) dr["Post_Group"];
					auctionist = !dr.IsNull("Auctionist") && (bool) dr["Auctionist"];
					secretary = !dr.IsNull("Secretary") && (bool) dr["Secretary"];
					// Vote defaults to true without templates, but a template row with a null Vote
					// yields false.
					vote = !dr.IsNull("Vote") && (bool) dr["Vote"];

					// The template row must carry a column named like ComissionMembers' first key
					// column, and that member must be present in ComissionMembers for Find to
					// return a row.
					int memberID = (int) dr[_comission.ComissionMembers.PrimaryKey[0].ColumnName];
					DataRow memberRow = _comission.ComissionMembers.Rows.Find(memberID);



					// Contact details come from the member directory row, not the template row, so
					// directory edits apply to members added from a template.
					name = memberRow.IsNull("Name") ? string.Empty : (string) memberRow["Name"];
					post = memberRow.IsNull("Post") ? string.Empty : (string) memberRow["Post"];
					telephone = memberRow.IsNull("Telephone") ? string.Empty : (string) memberRow["Telephone"];
					email = memberRow.IsNull("E-mail") ? string.Empty : (string) memberRow["E-mail"];
					workOffice = memberRow.IsNull("WorkOffice") ? string.Empty : (string) memberRow["WorkOffice"];
				}

				// The values are positional and must follow the CompetitionWorkGroup column order:
				// the leading null fills the first column, then competition id, registration date,
				// work group, contact fields, sort, post group, note and the three flags.
				_comission.CompetitionWorkGroup_Add(new object[] {null, _comission.CompetitionId,date_Reg,workGroup,
					name, post, telephone, email, workOffice, sort, postGroup, rezume,
					auctionist, secretary, vote});
			}
			// Expressions are refreshed once after the whole batch rather than per row.
			_comission.UpdateExpressions();

			votingWizardButton.Enabled = false;
		}
		/// <summary>
		/// The blank row goes into ComissionMembers, so it appears in the left grid only while
		/// templates are off; nothing here fills its fields.
		/// </summary>
		private void btnMemberAdd_Click(object sender, EventArgs e)
		{
			_comission.ComissionMembers_AddEmpty();
		}
		private void btnRepresentativeAdd_Click(object sender, EventArgs e)
		{
			// Representatives belong to a session, so adding one without a selected session only
			// shows a warning.
			if (_comission.SessionIsSelected)
			{
				cm = (CurrencyManager) this.BindingContext[dgCandidates.DataSource,
				                                           dgCandidates.DataMember];
				foreach (DataRow dr in Common.DataGridUtils.GetSelectedRows(cm, dgCandidates))
				{
					// Only the session and candidate are filled; the first and last slots are left
					// null.
					_comission.Representative_Add(new object[] {null, _comission.Session, (int) dr["Candidate_Id"], null});
				}
				_comission.UpdateExpressions();
			}
			else
			{
				MessageBox.Show(this, @"Не выбрано заседание комиссии", "Заседания комиссии",
				                MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
		/// <summary>
		/// The grid is filtered to the selected session, so only that session's representatives can
		/// be selected and removed.
		/// </summary>
		private void btnRepresentativeDel_Click(object sender, EventArgs e)
		{
			cm = (CurrencyManager) this.BindingContext[dgRepresentative.DataSource,
			                                           dgRepresentative.DataMember];
			foreach (DataRow dr in Common.DataGridUtils.GetSelectedRows(cm, dgRepresentative))
			{
				_comission.Representative_Del((int) dr[_comission.Representative.PrimaryKey[0]]);
			}
		}
		private void btnExplanation_Add_Click(object sender, EventArgs e)
		{
			// Nothing is added, and no message is shown, unless a session, a member and a
			// representative are chosen and both texts are non-blank after trimming.
			if (_comission.SessionIsSelected && Common.ClientUtils.ComboBoxDataValid(cbSessionMember) &&
			    Common.ClientUtils.ComboBoxDataValid(cbRepresentative)
			    && tbQuestion.Text.Trim() != string.Empty && tbExplanation.Text.Trim() != string.Empty)
			{
				// Values are positional: an empty first slot, then session id, member id,
				// representative id, question and answer. They must follow the column order of the
				// explanation table.
				_comission.CompetitiveComissionSessionExplanation_Add(new object[] {null, _comission.Session,
				                                                      (int) cbSessionMember.SelectedValue,
				                                                      (int) cbRepresentative.SelectedValue,
				                                                      tbQuestion.Text.Trim(), tbExplanation.Text.Trim()});
				// The inputs are cleared only after a successful add, so rejected input stays for
				// correction.
				tbQuestion.Text = string.Empty;
				tbExplanation.Text = string.Empty;
			}
		}
		/// <summary>
		/// Because the grid is filtered by session, only the current session's explanations can be
		/// selected for deletion.
		/// </summary>
		private void btnExplanation_Del_Click(object sender, EventArgs e)
		{
			cm = (CurrencyManager) this.BindingContext[dgExplanation.DataSource,
			                                           dgExplanation.DataMember];
			foreach (DataRow dr in Common.DataGridUtils.GetSelectedRows(cm, dgExplanation))
			{
				_comission.CompetitiveComissionSessionExplanation_Del((int) dr[dr.Table.PrimaryKey[0]]);
			}
		}
		/// <summary>
		/// The id passed is the CompetitionWorkGroup key. ComissionClass pairs it with the selected
		/// session, skips a pair that already exists, and restores the pair if it was deleted since
		/// the last save.
		/// </summary>
		private void btnSessionMember_Add_Click(object sender, EventArgs e)
		{
			if (_comission.SessionIsSelected)
			{
				cm = (CurrencyManager) this.BindingContext[dgComissionCompetition_Session.DataSource,
				                                           dgComissionCompetition_Session.DataMember];
				foreach (DataRow dr in Common.DataGridUtils.GetSelectedRows(cm, dgComissionCompetition_Session))
				{
					_comission.CompetitiveComissionSessionMembers_Add((int) dr[dr.Table.PrimaryKey[0]]);
				}
				_comission.UpdateExpressions();
			}
			else
			{
				MessageBox.Show(this, @"Не выбрано заседание комиссии", "Заседания комиссии",
				                MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
		private void btnSessionMember_Del_Click(object sender, EventArgs e)
		{
			cm = (CurrencyManager) this.BindingContext[dgSessionMembers.DataSource,
			                                           dgSessionMembers.DataMember];
			foreach (DataRow dr in Common.DataGridUtils.GetSelectedRows(cm, dgSessionMembers))
			{
				// Session attendance rows have a two-part key, both parts passed in key order.
				_comission.CompetitiveComissionSessionMembers_Del((int) dr[dr.Table.PrimaryKey[0]],
				                                                  (int) dr[dr.Table.PrimaryKey[1]]);
			}
		}
		/// <summary>
		/// Every session-bound view gets the same filter on the selected session id. Example:
		/// choosing session 42 leaves only rows with CompetitiveComissionSession_Id 42 in the
		/// attendance, protocol and representative grids and in both combo boxes.
		/// </summary>
		private void SetSessionFilter()
		{
			SetFilter(dgSessionMembers.DataSource, "CompetitiveComissionSession_Id", _comission.Session);
			SetFilter(dgExplanation.DataSource, "CompetitiveComissionSession_Id", _comission.Session);
			SetFilter(dgRepresentative.DataSource, "CompetitiveComissionSession_Id", _comission.Session);

			SetFilter(cbSessionMember.DataSource, "CompetitiveComissionSession_Id", _comission.Session);
			SetFilter(cbRepresentative.DataSource, "CompetitiveComissionSession_Id", _comission.Session);
		}
		private void SetFilter(object source, string columnName, object values)
		{
			// Builds a filter such as "CompetitiveComissionSession_Id = 42" for a session value of
			// 42; the value goes in through its ToString, unquoted, which suits numeric ids.
			string filter = string.Format("{0} = {1}", columnName, values);
			// Only a DataView or a DataTable's default view gets the filter; any other source is
			// left untouched without error.
			if (source is DataView) ((DataView) source).RowFilter = filter;
			if (source is DataTable) ((DataTable) source).DefaultView.RowFilter = filter;
		}
		/// <summary>
		/// Disables the sender, asks about unsaved edits, reloads from the server, refreshes the
		/// post list, and finally recomputes the assistant button.
		/// </summary>
		private void RefreshData_Click(object sender, EventArgs e)
		{
			try
			{
				// The clicked button or menu item is disabled while the work runs so it cannot be
				// triggered again. A null sender is allowed for calls made from code.
				if (sender != null)
				{
					if (sender is Control) (sender as Control).Enabled = false;
					if (sender is MenuItem) (sender as MenuItem).Enabled = false;
				}

				// False means the user pressed Cancel. The reload is then skipped, but the post
				// list is still refreshed. Answering No reloads and discards the unsaved edits.
				if (CheckDataChanges())
				{
					// Load keeps the selected session and template ids and their flags. This
					// handler calls neither FillForm nor SetSessionFilter, so the labels stay as
					// they were, and the views show the reloaded rows through the filters they
					// already have.
					_comission.Load();
				}
				RefreshControls();
			}
			catch (Exception error)
			{
				// Any exception from the prompt, the save inside it or the reload is reported here
				// with its message, and the finally block then re-enables the sender.
				MessageBox.Show(this,
				                "Во время обновления данных возникла ошибка. Данные не были обновлены.\r\n\r\nТекст ошибки:\r\n" +
				                error.Message,
				                "Обновление данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				if (sender != null)
				{
					if (sender is Control) (sender as Control).Enabled = true;
					if (sender is MenuItem) (sender as MenuItem).Enabled = true;
				}
			}

			// Runs after the finally block, so the button state is recomputed even when the reload
			// failed.
			updateWizardButton();
		}
		/// <summary>
		/// Uses the same disable and re-enable pattern as the refresh handler. Save does nothing
		/// when HasChanges is false, so pressing the button with no edits only refills the labels.
		/// </summary>
		private void SaveData_Click(object sender, EventArgs e)
		{
			try
			{
				if (sender != null)
				{
					if (sender is Control) (sender as Control).Enabled = false;
					if (sender is MenuItem) (sender as MenuItem).Enabled = false;
				}

				// When the server returns a session id, Save assigns Session. That raises
				// SessionSelected and refilters the session views before FillForm below runs.
				_comission.Save();
			}
			catch (Exception error)
			{
				ShowSaveError(error);
			}
			finally
			{
				if (sender != null)
				{
					if (sender is Control) (sender as Control).Enabled = true;
					if (sender is MenuItem) (sender as MenuItem).Enabled = true;
				}
			}

			// The form is refilled even when the save threw, so the labels reflect whatever state
			// the data is left in.
			FillForm();
			updateWizardButton();
		}
		/// <summary>
		/// Shared by the save button and the save prompt, so both report failures the same way.
		/// </summary>
		private void ShowSaveError(Exception error)
		{
			MessageBox.Show(this, "Во время сохранения возникла ошибка. Данные не сохранены.\r\n\r\nТекст ошибки:\r\n" + error.Message,
			                "Сохранение данных", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		/// <summary>
		/// Returns true when there are no changes, or the user chose Yes (saved) or No (kept
		/// unsaved). It returns false on Cancel, or when the save fails, which is reported here.
		/// </summary>
		private bool CheckDataChanges()
		{
			if (_comission.HasChanges)
			{
				DialogResult dr = MessageBox.Show(this, "В данные были внесены изменения. Сохранить данные?",
				                                  "Сохранение изменений",
				                                  MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				// Answering No returns true without saving, and the caller goes on with the edits
				// still pending. On closing, the form then closes and those edits are lost; a
				// session switch keeps them.
				if (dr == DialogResult.Yes)
				{
					try
					{
						_comission.Save();
					}
					catch (Exception error)
					{
						ShowSaveError(error);
						return false;
					}
					// Save can clear the selection flags when the chosen template or session was
					// deleted, so the labels are refreshed after it.
					FillForm();
				}
				else if (dr == DialogResult.Cancel) return false;
			}
			return true;
		}
		/// <summary>
		/// Sets both labels, their colours and the session tabs from the ComissionClass selection
		/// flags; it is called on load, after saving, on a template switch and from both selection
		/// events.
		/// </summary>
		private void FillForm()
		{
			//Set chosen sample label Text property
			if (_comission.SampleIsSelected)
			{
				// FullName is preferred and Name is used when FullName is null; Name itself is
				// cast without a null check.
				selectedSampleLabel.Text = _comission.SampleRow.IsNull("FullName") ? (string) _comission.SampleRow["Name"] : (string) _comission.SampleRow["FullName"];
				selectedSampleLabel.ForeColor = SystemColors.WindowText;
				selectSampleButton.ForeColor = SystemColors.WindowText;
			}
			else
			{
				selectedSampleLabel.Text = "(шаблон комиссии не выбран)";
				// The missing-template hint is highlighted in blue only while templates are in
				// use.
				selectedSampleLabel.ForeColor = (_useSample) ? Color.Blue : SystemColors.WindowText;
				selectSampleButton.ForeColor = (_useSample) ? Color.Blue : SystemColors.WindowText;
			}

			//Set chosen session label Text property
			if (_comission.SessionIsSelected)
			{
				comissionSessionLabel.Text = (string) _comission.SessionRow["SessionName"];
				comissionSessionLabel.ForeColor = SystemColors.WindowText;
				selectComissionSessionButton.ForeColor = SystemColors.WindowText;
			}
			else
			{
				comissionSessionLabel.Text = "(заседание комиссии не выбрано)";
				comissionSessionLabel.ForeColor = Color.Blue;
				selectComissionSessionButton.ForeColor = Color.Blue;
			}

			// The attendance, representative and protocol tabs stay disabled until a session is
			// selected.
			sessionsTabControl.Enabled = _comission.SessionIsSelected;

			// Because it ends with the button check, the session and template events also refresh
			// the assistant button.
			updateWizardButton();
		}
		/// <summary>
		/// Cancelling the dialog, or confirming with no row, leaves the current template unchanged
		/// and raises no event.
		/// </summary>
		private void SelectComissionSample()
		{
			using (Common.DirectoryListForm dlf = new Velvotra.Common.DirectoryListForm(_comission.ComissionSample, CreateSampleStyle()))
			{
				dlf.Text = @"Выберите шаблон комиссии";
				if (dlf.ShowDialog(this) == DialogResult.OK && dlf.SelectedRow != null)
				{
					// Assigning Sample raises SampleSelected, which refills the labels and loads
					// that template's members.
					_comission.Sample = (int)dlf.SelectedRow["CompetitiveComissionSample_Id"];
				}
			}
		}
		/// <summary>
		/// The MappingName must equal the name of the table passed to the dialog, since a DataGrid
		/// applies a table style only to a table of that name; all three columns are read-only.
		/// </summary>
		private DataGridTableStyle CreateSampleStyle()
		{
			DataGridTableStyle dgts = new DataGridTableStyle();
			dgts.MappingName = "CompetitiveComissionSample";

			DataGridTextBoxColumn textColumn = new DataGridTextBoxColumn();
			textColumn.HeaderText = "Наименование";
			textColumn.MappingName = "Name";
			textColumn.NullText = "(не указан)";
			textColumn.ReadOnly = true;
			textColumn.Width = 150;
			dgts.GridColumnStyles.Add(textColumn);

			textColumn = new DataGridTextBoxColumn();
			textColumn.HeaderText = "Полное наименование";
			textColumn.MappingName = "FullName";
			textColumn.NullText = "(не указан)";
			textColumn.ReadOnly = true;
			textColumn.Width = 250;
			dgts.GridColumnStyles.Add(textColumn);

			textColumn = new DataGridTextBoxColumn();
			textColumn.HeaderText = "Описание";
			textColumn.MappingName = "Notes";
			textColumn.NullText = "(не указан)";
			textColumn.ReadOnly = true;
			textColumn.Width = 200;
			dgts.GridColumnStyles.Add(textColumn);

			return dgts;
		}

		private void _comission_SampleSelected(object sender, EventArgs e)
		{
			// The labels are refreshed before the template's members are loaded.
			FillForm();
			_comission.LoadComissionSampleMember();
		}
		
		private void SelectComissionSession()
		{	
			// Pending edits are settled before switching sessions, because the new session id
			// refilters every session grid and combo.
			if (CheckDataChanges())
			{
				// The dialog changes ComissionSession rows in place through the three callbacks
				// below; like any other edit, those changes stay local until the next save.
				using (Common.DirectoryListForm dlf = new Velvotra.Common.DirectoryListForm(_comission.ComissionSession, CreateSessionStyle()))
				{
					dlf.Text = @"Выберите заседание комиссии";
					dlf.SetAddItemEvent(AddComissionSession);
					dlf.SetEditItemEvent(EditComissionSession);
					dlf.SetDeleteItemEvent(DeleteComissionSession);

					if (dlf.ShowDialog(this) == DialogResult.OK && dlf.SelectedRow != null)
					{
						// Assigning Session raises SessionSelected, so the labels and all session
						// filters follow.
						_comission.Session = (int)dlf.SelectedRow["CompetitiveComissionSession_Id"];
					}
				}
			}
		}
		/// <summary>
		/// Date sets no NullText, so an empty date shows the column's default null text.
		/// </summary>
		private DataGridTableStyle CreateSessionStyle()
		{
			DataGridTableStyle dgts = new DataGridTableStyle();
			dgts.MappingName = "CompetitiveComissionSession";

			DataGridTextBoxColumn textColumn = new DataGridTextBoxColumn();
			textColumn.HeaderText = "Дата проведения";
			textColumn.MappingName = "Date";
			textColumn.ReadOnly = true;
			textColumn.Width = 150;
			dgts.GridColumnStyles.Add(textColumn);

			textColumn = new DataGridTextBoxColumn();
			textColumn.HeaderText = "Место проведения";
			textColumn.MappingName = "Place";
			textColumn.NullText = "(не указан)";
			textColumn.ReadOnly = true;
			textColumn.Width = 250;
			dgts.GridColumnStyles.Add(textColumn);

			textColumn = new DataGridTextBoxColumn();
			textColumn.HeaderText = "Тип протокола";
			textColumn.MappingName = "ProtocolName";
			textColumn.NullText = "(не указан)";
			textColumn.ReadOnly = true;
			textColumn.Width = 250;
			dgts.GridColumnStyles.Add(textColumn);

			return dgts;
		}

		/// <summary>
		/// e.Success tells the dialog whether a row was added. The new row comes from
		/// ComissionSession, so it carries that table's schema and defaults.
		/// </summary>
		private void AddComissionSession(object sender, Common.DirectoryListEventArgs e)
		{
			// The new row stays detached until the dialog returns OK; on cancel it is simply
			// dropped.
			e.Row = _comission.ComissionSession.NewRow();

			// SessionTypes is filtered by the competition type loaded with the data, so only
			// matching kinds of session are offered.
			using (ComissionSessionEditForm dlf = new ComissionSessionEditForm(e.Row, _comission.SessionTypes))
			{
				dlf.ShowDialog(this);
				e.Success = (dlf.DialogResult == DialogResult.OK);
				if (e.Success)
				{
					dlf.WriteDataFromForm(e.Row);
					// Set after WriteDataFromForm so the edit form cannot change which competition
					// the session belongs to.
					e.Row["Comp_Id"] = _comission.CompetitionId;
					// The row joins the table only after the form has written its values, so a
					// half-filled session never appears in the lists.
					_comission.ComissionSession.Rows.Add(e.Row);
				}
			}
		}
		/// <summary>
		/// The existing row changes only on OK, through WriteDataFromForm; on Cancel it keeps its
		/// values and e.Success is false.
		/// </summary>
		private void EditComissionSession(object sender, Common.DirectoryListEventArgs e)
		{
			using (ComissionSessionEditForm dlf = new ComissionSessionEditForm(e.Row, _comission.SessionTypes))
			{
				dlf.ShowDialog(this);
				e.Success = (dlf.DialogResult == DialogResult.OK);
				if (e.Success)
				{
					dlf.WriteDataFromForm(e.Row);
				}
			}
		}
		private void DeleteComissionSession(object sender, Common.DirectoryListEventArgs e)
		{
			// A row added since the last load has nothing stored yet, so it is removed outright.
			// Any other row is only marked Deleted so the deletion is sent on save.
			if (e.Row.RowState == DataRowState.Added)
			{
				_comission.ComissionSession.Rows.Remove(e.Row);
			}
			else
			{
				e.Row.Delete();
			}
		}

		/// <summary>
		/// Labels are refreshed first, then the filters are applied.
		/// </summary>
		private void _comission_SessionSelected(object sender, EventArgs e)
		{
			FillForm();
			SetSessionFilter();
		}
		
		/// <summary>
		/// Runs once before the form is first shown. No session is chosen yet, so FillForm shows
		/// the session hint in blue and disables the session tabs.
		/// </summary>
		private void CommissionMembers_Load(object sender, EventArgs e)
		{
			FillForm();
			updateWizardButton();
		}
		private void selectSampleButton_Click(object sender, EventArgs e)
		{
			SelectComissionSample();
		}
		private void selectComissionSessionButton_Click(object sender, EventArgs e)
		{
			SelectComissionSession();
		}
		private void miExit_Click(object sender, EventArgs e)
		{
			this.Close();
		}
		/// <summary>
		/// CheckDataChanges returns false on a failed save as well, so the form also stays open
		/// when saving from the prompt fails.
		/// </summary>
		private void CommissionMembers_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing is cancelled when the user cancels the save prompt.
			if (!CheckDataChanges()) e.Cancel = true;
		}
		private void useSamplesCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// The same DataView is pointed at either the member table or the template-member
			// table. The grid then applies whichever designer table style has a MappingName
			// matching the table's name, so those table names must stay in line with the styles.
			_useSample = useSamplesCheckBox.Checked;
			if (_useSample)
			{
				((DataView) dgMembers_WorkGroup.DataSource).Table = _comission.ComissionSampleMembers;
				dgMembers_WorkGroup.CaptionText = "Шаблоны комиссий (#)";
			}
			else
			{
				((DataView) dgMembers_WorkGroup.DataSource).Table = _comission.ComissionMembers;
				dgMembers_WorkGroup.CaptionText = "Члены конкурсных комиссий (#)";
				selectedSampleLabel.Text = "(Шаблоны не используются)";
			}
			// The template picker is usable only while templates are on.
			selectSamplePanel.Enabled = _useSample;
			FillForm();
		}
		private void cbSession_Explanation_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetSessionFilter();
		}
		
		#endregion

		/// <summary>
		/// The single data owner; every handler reads and writes through it, and it is not replaced
		/// after the constructor.
		/// </summary>
		private ComissionClass _comission;
		/// <summary>
		/// Scratch holder for the CurrencyManager of whichever grid a handler is reading selected
		/// rows from.
		/// </summary>
		private CurrencyManager cm;
		/// <summary>
		/// Mirrors useSamplesCheckBox; FillForm reads it to decide whether the missing-template
		/// hint is highlighted.
		/// </summary>
		private bool _useSample;

		#region winform designer methods and events

		/// <summary>
		/// Builds the layout and wires the handlers. Each table style's MappingName must equal the
		/// name of the DataTable behind its grid's view, or the grid shows automatic columns
		/// instead. dgMembers_WorkGroup carries two styles so it can switch between the member and
		/// template tables.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommissionMembersForm));
			this.toolBarPanel = new Panel();
			this.votingWizardButton = new Button();
			this.saveChangesButton = new Button();
			this.refreshDataButton = new Button();
			this.tabcComission = new TabControl();
			this.tabpCompWorkGroup = new TabPage();
			this.pnlCompWorkGroup_Fill = new Panel();
			this.pnlCompWorkGroup_Right = new Panel();
			this.dgComissionCompetition = new DataGrid();
			this.dgtsComissionCompetition = new DataGridTableStyle();
			this.pnlCompWorkGroup_Center = new Panel();
			this.btnComissionMemberDel = new Button();
			this.btnComissionMemberAdd = new Button();
			this.splCompWorkGroup = new Splitter();
			this.pnlCompWorkGroup_Left = new Panel();
			this.dgMembers_WorkGroup = new DataGrid();
			this.dgtsMembers_ComissionMembers = new DataGridTableStyle();
			this.dataGridTextBoxColumn11 = new DataGridTextBoxColumn();
			this.dataGridTextBoxColumn12 = new DataGridTextBoxColumn();
			this.dataGridTextBoxColumn13 = new DataGridTextBoxColumn();
			this.dataGridTextBoxColumn14 = new DataGridTextBoxColumn();
			this.dataGridTextBoxColumn15 = new DataGridTextBoxColumn();
			this.actualGridBoolColumn = new DataGridBoolColumn();
			this.dgtsMembers_SampleMembers = new DataGridTableStyle();
			this.dataGridTextBoxColumn35 = new DataGridTextBoxColumn();
			this.dataGridTextBoxColumn37 = new DataGridTextBoxColumn();
			this.dataGridTextBoxColumn28 = new DataGridTextBoxColumn();
			this.agreementGridBoolColumn = new DataGridBoolColumn();
			this.auctioneerGridBoolColumn = new DataGridBoolColumn();
			this.secretaryGridBoolColumn = new DataGridBoolColumn();
			this.voteGridBoolColumn = new DataGridBoolColumn();
			this.pnlCompWorkGroup_Top = new Panel();
			this.selectSamplePanel = new Panel();
			this.selectedSampleLabel = new Label();
			this.selectSampleButton = new Button();
			this.useSamplesCheckBox = new CheckBox();
			this.tabpSessions = new TabPage();
			this.sessionsTabControl = new TabControl();
			this.tabpSessionMembers = new TabPage();
			this.splSession = new Splitter();
			this.pnlSession_Right = new Panel();
			this.dgSessionMembers = new DataGrid();
			this.dgtsSessionMembers = new DataGridTableStyle();
			this.dataGridTextBoxColumn30 = new DataGridTextBoxColumn();
			this.dataGridTextBoxColumn42 = new DataGridTextBoxColumn();
			this.pnlSessionMembersEdit = new Panel();
			this.btnSessionMember_Del = new Button();
			this.btnSessionMember_Add = new Button();
			this.dgComissionCompetition_Session = new DataGrid();
			this.dgtsComissionCompetition_Session = new DataGridTableStyle();
			this.dataGridTextBoxColumn39 = new DataGridTextBoxColumn();
			this.dataGridTextBoxColumn40 = new DataGridTextBoxColumn();
			this.dataGridTextBoxColumn41 = new DataGridTextBoxColumn();
			this.tabpRepresentative = new TabPage();
			this.splRepresentative = new Splitter();
			this.pnlRepresentative_Fill = new Panel();
			this.pnlRepresentative_Right = new Panel();
			this.dgRepresentative = new DataGrid();
			this.dgеыRepresentative = new DataGridTableStyle();
			this.dataGridTextBoxColumn23 = new DataGridTextBoxColumn();
			this.dataGridTextBoxColumn26 = new DataGridTextBoxColumn();
			this.dataGridTextBoxColumn24 = new DataGridTextBoxColumn();
			this.dataGridTextBoxColumn25 = new DataGridTextBoxColumn();
			this.pnlRepresentative_Center = new Panel();
			this.btnRepresentativeDel = new Button();
			this.btnRepresentativeAdd = new Button();
			this.pnlRepresentative_Left = new Panel();
			this.dgCandidates = new DataGrid();
			this.dgtsCandidates = new DataGridTableStyle();
			this.dataGridTextBoxColumn19 = new DataGridTextBoxColumn();
			this.dataGridTextBoxColumn20 = new DataGridTextBoxColumn();
			this.dataGridTextBoxColumn21 = new DataGridTextBoxColumn();
			this.dataGridTextBoxColumn22 = new DataGridTextBoxColumn();
			this.tabpExplanation = new TabPage();
			this.pnlExplanation_Fill = new Panel();
			this.dgExplanation = new DataGrid();
			this.dgtsExplanation = new DataGridTableStyle();
			this.dataGridTextBoxColumn31 = new DataGridTextBoxColumn();
			this.dataGridTextBoxColumn32 = new DataGridTextBoxColumn();
			this.dataGridTextBoxColumn33 = new DataGridTextBoxColumn();
			this.dataGridTextBoxColumn34 = new DataGridTextBoxColumn();
			this.pnlExplanation_Edit = new Panel();
			this.btnExplanation_Del = new Button();
			this.pnlExplanation_Top = new Panel();
			this.groupBoxExplanationAnswer = new GroupBox();
			this.tbExplanation = new TextBox();
			this.cbRepresentative = new ComboBox();
			this.explanationToolBarPanel = new Panel();
			this.btnExplanation_Add = new Button();
			this.gbQuestion = new GroupBox();
			this.tbQuestion = new TextBox();
			this.cbSessionMember = new ComboBox();
			this.pnlSessionTop = new Panel();
			this.sessionGroupBox = new GroupBox();
			this.comissionSessionLabel = new Label();
			this.selectComissionSessionButton = new Button();
			this.toolTip = new ToolTip(this.components);
			this.toolBarPanel.SuspendLayout();
			this.tabcComission.SuspendLayout();
			this.tabpCompWorkGroup.SuspendLayout();
			this.pnlCompWorkGroup_Fill.SuspendLayout();
			this.pnlCompWorkGroup_Right.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) this.dgComissionCompetition).BeginInit();
			this.pnlCompWorkGroup_Center.SuspendLayout();
			this.pnlCompWorkGroup_Left.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) this.dgMembers_WorkGroup).BeginInit();
			this.pnlCompWorkGroup_Top.SuspendLayout();
			this.selectSamplePanel.SuspendLayout();
			this.tabpSessions.SuspendLayout();
			this.sessionsTabControl.SuspendLayout();
			this.tabpSessionMembers.SuspendLayout();
			this.pnlSession_Right.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) this.dgSessionMembers).BeginInit();
			this.pnlSessionMembersEdit.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) this.dgComissionCompetition_Session).BeginInit();
			this.tabpRepresentative.SuspendLayout();
			this.pnlRepresentative_Fill.SuspendLayout();
			this.pnlRepresentative_Right.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) this.dgRepresentative).BeginInit();
			this.pnlRepresentative_Center.SuspendLayout();
			this.pnlRepresentative_Left.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) this.dgCandidates).BeginInit();
			this.tabpExplanation.SuspendLayout();
			this.pnlExplanation_Fill.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) this.dgExplanation).BeginInit();
			this.pnlExplanation_Edit.SuspendLayout();
			this.pnlExplanation_Top.SuspendLayout();
			this.groupBoxExplanationAnswer.SuspendLayout();
			this.explanationToolBarPanel.SuspendLayout();
			this.gbQuestion.SuspendLayout();
			this.pnlSessionTop.SuspendLayout();
			this.sessionGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolBarPanel
			// 
			this.toolBarPanel.BorderStyle = BorderStyle.Fixed3D;
			this.toolBarPanel.Controls.Add(this.votingWizardButton);
			this.toolBarPanel.Controls.Add(this.saveChangesButton);
			this.toolBarPanel.Controls.Add(this.refreshDataButton);
			this.toolBarPanel.Dock = DockStyle.Top;
			this.toolBarPanel.Location = new Point(0, 0);
			this.toolBarPanel.Name = "toolBarPanel";
			this.toolBarPanel.Size = new Size(794, 48);
			this.toolBarPanel.TabIndex = 13;
			// 
			// votingWizardButton
			// 
			this.votingWizardButton.Image = ((Image) (resources.GetObject("votingWizardButton.Image")));
			this.votingWizardButton.ImageAlign = ContentAlignment.MiddleLeft;
			this.votingWizardButton.Location = new Point(206, 2);
			this.votingWizardButton.Name = "votingWizardButton";
			this.votingWizardButton.Size = new Size(96, 38);
			this.votingWizardButton.TabIndex = 46;
			this.votingWizardButton.Text = "Помощник";
			this.votingWizardButton.TextAlign = ContentAlignment.MiddleRight;
			this.votingWizardButton.Click += new EventHandler(this.votingWizardButton_Click);
			// 
			// saveChangesButton
			// 
			this.saveChangesButton.ForeColor = SystemColors.WindowText;
			this.saveChangesButton.Image = ((Image) (resources.GetObject("saveChangesButton.Image")));
			this.saveChangesButton.ImageAlign = ContentAlignment.MiddleLeft;
			this.saveChangesButton.Location = new Point(10, 2);
			this.saveChangesButton.Name = "saveChangesButton";
			this.saveChangesButton.Size = new Size(96, 38);
			this.saveChangesButton.TabIndex = 8;
			this.saveChangesButton.Text = "Сохранить изменения";
			this.saveChangesButton.TextAlign = ContentAlignment.MiddleRight;
			this.toolTip.SetToolTip(this.saveChangesButton, "Сохранить все изменения");
			this.saveChangesButton.Click += new EventHandler(this.SaveData_Click);
			// 
			// refreshDataButton
			// 
			this.refreshDataButton.ForeColor = SystemColors.WindowText;
			this.refreshDataButton.Image = ((Image) (resources.GetObject("refreshDataButton.Image")));
			this.refreshDataButton.ImageAlign = ContentAlignment.MiddleLeft;
			this.refreshDataButton.Location = new Point(112, 2);
			this.refreshDataButton.Name = "refreshDataButton";
			this.refreshDataButton.Size = new Size(88, 38);
			this.refreshDataButton.TabIndex = 12;
			this.refreshDataButton.Text = "Обновить данные";
			this.refreshDataButton.TextAlign = ContentAlignment.MiddleRight;
			this.toolTip.SetToolTip(this.refreshDataButton, "Обновить данные по комисии текущих торгов");
			this.refreshDataButton.Click += new EventHandler(this.RefreshData_Click);
			// 
			// tabcComission
			// 
			this.tabcComission.Controls.Add(this.tabpCompWorkGroup);
			this.tabcComission.Controls.Add(this.tabpSessions);
			this.tabcComission.Dock = DockStyle.Fill;
			this.tabcComission.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte) (204)));
			this.tabcComission.Location = new Point(0, 48);
			this.tabcComission.Name = "tabcComission";
			this.tabcComission.SelectedIndex = 0;
			this.tabcComission.Size = new Size(794, 531);
			this.tabcComission.TabIndex = 14;
			// 
			// tabpCompWorkGroup
			// 
			this.tabpCompWorkGroup.Controls.Add(this.pnlCompWorkGroup_Fill);
			this.tabpCompWorkGroup.Controls.Add(this.pnlCompWorkGroup_Top);
			this.tabpCompWorkGroup.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (204)));
			this.tabpCompWorkGroup.Location = new Point(4, 22);
			this.tabpCompWorkGroup.Name = "tabpCompWorkGroup";
			this.tabpCompWorkGroup.Size = new Size(786, 505);
			this.tabpCompWorkGroup.TabIndex = 1;
			this.tabpCompWorkGroup.Text = "Комиссия по торгам";
			// 
			// pnlCompWorkGroup_Fill
			// 
			this.pnlCompWorkGroup_Fill.Controls.Add(this.pnlCompWorkGroup_Right);
			this.pnlCompWorkGroup_Fill.Controls.Add(this.splCompWorkGroup);
			this.pnlCompWorkGroup_Fill.Controls.Add(this.pnlCompWorkGroup_Left);
			this.pnlCompWorkGroup_Fill.Dock = DockStyle.Fill;
			this.pnlCompWorkGroup_Fill.Location = new Point(0, 48);
			this.pnlCompWorkGroup_Fill.Name = "pnlCompWorkGroup_Fill";
			this.pnlCompWorkGroup_Fill.Size = new Size(786, 457);
			this.pnlCompWorkGroup_Fill.TabIndex = 8;
			// 
			// pnlCompWorkGroup_Right
			// 
			this.pnlCompWorkGroup_Right.Controls.Add(this.dgComissionCompetition);
			this.pnlCompWorkGroup_Right.Controls.Add(this.pnlCompWorkGroup_Center);
			this.pnlCompWorkGroup_Right.Dock = DockStyle.Fill;
			this.pnlCompWorkGroup_Right.Location = new Point(320, 0);
			this.pnlCompWorkGroup_Right.Name = "pnlCompWorkGroup_Right";
			this.pnlCompWorkGroup_Right.Size = new Size(466, 457);
			this.pnlCompWorkGroup_Right.TabIndex = 8;
			// 
			// dgComissionCompetition
			// 
			this.dgComissionCompetition.AllowNavigation = false;
			this.dgComissionCompetition.CaptionText = "Комиссия по торгам";
			this.dgComissionCompetition.DataMember = "";
			this.dgComissionCompetition.Dock = DockStyle.Fill;
			this.dgComissionCompetition.HeaderForeColor = SystemColors.ControlText;
			this.dgComissionCompetition.Location = new Point(40, 0);
			this.dgComissionCompetition.Name = "dgComissionCompetition";
			this.dgComissionCompetition.Size = new Size(426, 457);
			this.dgComissionCompetition.TabIndex = 2;
			this.dgComissionCompetition.TableStyles.AddRange(new DataGridTableStyle[] {this.dgtsComissionCompetition});
			// 
			// dgtsComissionCompetition
			// 
			this.dgtsComissionCompetition.DataGrid = this.dgComissionCompetition;
			this.dgtsComissionCompetition.HeaderForeColor = SystemColors.ControlText;
			this.dgtsComissionCompetition.MappingName = "CompetitionWorkGroup";
			// 
			// pnlCompWorkGroup_Center
			// 
			this.pnlCompWorkGroup_Center.Controls.Add(this.btnComissionMemberDel);
			this.pnlCompWorkGroup_Center.Controls.Add(this.btnComissionMemberAdd);
			this.pnlCompWorkGroup_Center.Dock = DockStyle.Left;
			this.pnlCompWorkGroup_Center.Location = new Point(0, 0);
			this.pnlCompWorkGroup_Center.Name = "pnlCompWorkGroup_Center";
			this.pnlCompWorkGroup_Center.Size = new Size(40, 457);
			this.pnlCompWorkGroup_Center.TabIndex = 9;
			// 
			// btnComissionMemberDel
			// 
			this.btnComissionMemberDel.FlatStyle = FlatStyle.Flat;
			this.btnComissionMemberDel.ForeColor = SystemColors.Control;
			this.btnComissionMemberDel.Image = ((Image) (resources.GetObject("btnComissionMemberDel.Image")));
			this.btnComissionMemberDel.Location = new Point(4, 176);
			this.btnComissionMemberDel.Name = "btnComissionMemberDel";
			this.btnComissionMemberDel.Size = new Size(28, 32);
			this.btnComissionMemberDel.TabIndex = 6;
			this.btnComissionMemberDel.Click += new EventHandler(this.btnComissionMemberDel_Click);
			// 
			// btnComissionMemberAdd
			// 
			this.btnComissionMemberAdd.FlatStyle = FlatStyle.Flat;
			this.btnComissionMemberAdd.ForeColor = SystemColors.Control;
			this.btnComissionMemberAdd.Image = ((Image) (resources.GetObject("btnComissionMemberAdd.Image")));
			this.btnComissionMemberAdd.Location = new Point(4, 136);
			this.btnComissionMemberAdd.Name = "btnComissionMemberAdd";
			this.btnComissionMemberAdd.Size = new Size(28, 32);
			this.btnComissionMemberAdd.TabIndex = 5;
			this.btnComissionMemberAdd.Click += new EventHandler(this.btnComissionMemberAdd_Click);
			// 
			// splCompWorkGroup
			// 
			this.splCompWorkGroup.Location = new Point(312, 0);
			this.splCompWorkGroup.Name = "splCompWorkGroup";
			this.splCompWorkGroup.Size = new Size(8, 457);
			this.splCompWorkGroup.TabIndex = 7;
			this.splCompWorkGroup.TabStop = false;
			// 
			// pnlCompWorkGroup_Left
			// 
			this.pnlCompWorkGroup_Left.Controls.Add(this.dgMembers_WorkGroup);
			this.pnlCompWorkGroup_Left.Dock = DockStyle.Left;
			this.pnlCompWorkGroup_Left.Location = new Point(0, 0);
			this.pnlCompWorkGroup_Left.Name = "pnlCompWorkGroup_Left";
			this.pnlCompWorkGroup_Left.Size = new Size(312, 457);
			this.pnlCompWorkGroup_Left.TabIndex = 7;
			// 
			// dgMembers_WorkGroup
			// 
			this.dgMembers_WorkGroup.AllowNavigation = false;
			this.dgMembers_WorkGroup.CaptionText = "Члены конкурсных комиссий (#)";
			this.dgMembers_WorkGroup.DataMember = "";
			this.dgMembers_WorkGroup.Dock = DockStyle.Fill;
			this.dgMembers_WorkGroup.HeaderForeColor = SystemColors.ControlText;
			this.dgMembers_WorkGroup.Location = new Point(0, 0);
			this.dgMembers_WorkGroup.Name = "dgMembers_WorkGroup";
			this.dgMembers_WorkGroup.ReadOnly = true;
			this.dgMembers_WorkGroup.Size = new Size(312, 457);
			this.dgMembers_WorkGroup.TabIndex = 1;
			this.dgMembers_WorkGroup.TableStyles.AddRange(new DataGridTableStyle[] {this.dgtsMembers_ComissionMembers, this.dgtsMembers_SampleMembers});
			// 
			// dgtsMembers_ComissionMembers
			// 
			this.dgtsMembers_ComissionMembers.DataGrid = this.dgMembers_WorkGroup;
			this.dgtsMembers_ComissionMembers.GridColumnStyles.AddRange(new DataGridColumnStyle[] {
				this.dataGridTextBoxColumn11, this.dataGridTextBoxColumn12, this.dataGridTextBoxColumn13,
				this.dataGridTextBoxColumn14, this.dataGridTextBoxColumn15, this.actualGridBoolColumn});
			this.dgtsMembers_ComissionMembers.HeaderForeColor = SystemColors.ControlText;
			this.dgtsMembers_ComissionMembers.MappingName = "ComissionMembers";
			this.dgtsMembers_ComissionMembers.ReadOnly = true;
			// 
			// dataGridTextBoxColumn11
			// 
			this.dataGridTextBoxColumn11.Format = "";
			this.dataGridTextBoxColumn11.FormatInfo = null;
			this.dataGridTextBoxColumn11.HeaderText = "Ф.И.О.";
			this.dataGridTextBoxColumn11.MappingName = "Name";
			this.dataGridTextBoxColumn11.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn11.Width = 150;
			// 
			// dataGridTextBoxColumn12
			// 
			this.dataGridTextBoxColumn12.Format = "";
			this.dataGridTextBoxColumn12.FormatInfo = null;
			this.dataGridTextBoxColumn12.HeaderText = "Должность";
			this.dataGridTextBoxColumn12.MappingName = "Post";
			this.dataGridTextBoxColumn12.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn12.Width = 75;
			// 
			// dataGridTextBoxColumn13
			// 
			this.dataGridTextBoxColumn13.Format = "";
			this.dataGridTextBoxColumn13.FormatInfo = null;
			this.dataGridTextBoxColumn13.HeaderText = "Контактный телефон";
			this.dataGridTextBoxColumn13.MappingName = "Telephone";
			this.dataGridTextBoxColumn13.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn13.Width = 75;
			// 
			// dataGridTextBoxColumn14
			// 
			this.dataGridTextBoxColumn14.Format = "";
			this.dataGridTextBoxColumn14.FormatInfo = null;
			this.dataGridTextBoxColumn14.HeaderText = "Электронная почта";
			this.dataGridTextBoxColumn14.MappingName = "E-mail";
			this.dataGridTextBoxColumn14.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn14.Width = 75;
			// 
			// dataGridTextBoxColumn15
			// 
			this.dataGridTextBoxColumn15.Format = "";
			this.dataGridTextBoxColumn15.FormatInfo = null;
			this.dataGridTextBoxColumn15.HeaderText = "Место работы";
			this.dataGridTextBoxColumn15.MappingName = "WorkOffice";
			this.dataGridTextBoxColumn15.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn15.Width = 75;
			// 
			// actualGridBoolColumn
			// 
			this.actualGridBoolColumn.AllowNull = false;
			this.actualGridBoolColumn.HeaderText = "Актуальность";
			this.actualGridBoolColumn.MappingName = "Actual";
			this.actualGridBoolColumn.Width = 75;
			// 
			// dgtsMembers_SampleMembers
			// 
			this.dgtsMembers_SampleMembers.DataGrid = this.dgMembers_WorkGroup;
			this.dgtsMembers_SampleMembers.GridColumnStyles.AddRange(new DataGridColumnStyle[] {
				this.dataGridTextBoxColumn35, this.dataGridTextBoxColumn37, this.dataGridTextBoxColumn28,
				this.agreementGridBoolColumn, this.auctioneerGridBoolColumn, this.secretaryGridBoolColumn,
				this.voteGridBoolColumn});
			this.dgtsMembers_SampleMembers.HeaderForeColor = SystemColors.ControlText;
			this.dgtsMembers_SampleMembers.MappingName = "CompetitiveComissionSampleMembers";
			this.dgtsMembers_SampleMembers.ReadOnly = true;
			// 
			// dataGridTextBoxColumn35
			// 
			this.dataGridTextBoxColumn35.Format = "";
			this.dataGridTextBoxColumn35.FormatInfo = null;
			this.dataGridTextBoxColumn35.HeaderText = "Ф.И.О.";
			this.dataGridTextBoxColumn35.MappingName = "MemberName";
			this.dataGridTextBoxColumn35.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn35.Width = 75;
			// 
			// dataGridTextBoxColumn37
			// 
			this.dataGridTextBoxColumn37.Format = "";
			this.dataGridTextBoxColumn37.FormatInfo = null;
			this.dataGridTextBoxColumn37.HeaderText = "Порядок сортировки";
			this.dataGridTextBoxColumn37.MappingName = "Sort";
			this.dataGridTextBoxColumn37.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn37.Width = 75;
			// 
			// dataGridTextBoxColumn28
			// 
			this.dataGridTextBoxColumn28.Format = "";
			this.dataGridTextBoxColumn28.FormatInfo = null;
			this.dataGridTextBoxColumn28.HeaderText = "Должность в комиссии";
			this.dataGridTextBoxColumn28.MappingName = "Post_Group";
			this.dataGridTextBoxColumn28.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn28.Width = 75;
			// 
			// agreementGridBoolColumn
			// 
			this.agreementGridBoolColumn.AllowNull = false;
			this.agreementGridBoolColumn.HeaderText = "По согласованию";
			this.agreementGridBoolColumn.MappingName = "Sogl";
			this.agreementGridBoolColumn.Width = 75;
			// 
			// auctioneerGridBoolColumn
			// 
			this.auctioneerGridBoolColumn.AllowNull = false;
			this.auctioneerGridBoolColumn.HeaderText = "Аукционист";
			this.auctioneerGridBoolColumn.MappingName = "Auctionist";
			this.auctioneerGridBoolColumn.Width = 75;
			// 
			// secretaryGridBoolColumn
			// 
			this.secretaryGridBoolColumn.AllowNull = false;
			this.secretaryGridBoolColumn.HeaderText = "Секретарь";
			this.secretaryGridBoolColumn.MappingName = "Secretary";
			this.secretaryGridBoolColumn.Width = 75;
			// 
			// voteGridBoolColumn
			// 
			this.voteGridBoolColumn.AllowNull = false;
			this.voteGridBoolColumn.HeaderText = "Право голоса";
			this.voteGridBoolColumn.MappingName = "Vote";
			this.voteGridBoolColumn.Width = 75;
			// 
			// pnlCompWorkGroup_Top
			// 
			this.pnlCompWorkGroup_Top.Controls.Add(this.selectSamplePanel);
			this.pnlCompWorkGroup_Top.Controls.Add(this.useSamplesCheckBox);
			this.pnlCompWorkGroup_Top.Dock = DockStyle.Top;
			this.pnlCompWorkGroup_Top.Location = new Point(0, 0);
			this.pnlCompWorkGroup_Top.Name = "pnlCompWorkGroup_Top";
			this.pnlCompWorkGroup_Top.Size = new Size(786, 48);
			this.pnlCompWorkGroup_Top.TabIndex = 7;
			// 
			// selectSamplePanel
			// 
			this.selectSamplePanel.Controls.Add(this.selectedSampleLabel);
			this.selectSamplePanel.Controls.Add(this.selectSampleButton);
			this.selectSamplePanel.Dock = DockStyle.Right;
			this.selectSamplePanel.Enabled = false;
			this.selectSamplePanel.Location = new Point(170, 0);
			this.selectSamplePanel.Name = "selectSamplePanel";
			this.selectSamplePanel.Size = new Size(616, 48);
			this.selectSamplePanel.TabIndex = 11;
			// 
			// selectedSampleLabel
			// 
			this.selectedSampleLabel.BorderStyle = BorderStyle.FixedSingle;
			this.selectedSampleLabel.Dock = DockStyle.Fill;
			this.selectedSampleLabel.Location = new Point(0, 0);
			this.selectedSampleLabel.Name = "selectedSampleLabel";
			this.selectedSampleLabel.Size = new Size(528, 48);
			this.selectedSampleLabel.TabIndex = 9;
			this.selectedSampleLabel.Text = "(шаблон не выбран)";
			this.selectedSampleLabel.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// selectSampleButton
			// 
			this.selectSampleButton.Dock = DockStyle.Right;
			this.selectSampleButton.Image = ((Image) (resources.GetObject("selectSampleButton.Image")));
			this.selectSampleButton.ImageAlign = ContentAlignment.MiddleLeft;
			this.selectSampleButton.Location = new Point(528, 0);
			this.selectSampleButton.Name = "selectSampleButton";
			this.selectSampleButton.Size = new Size(88, 48);
			this.selectSampleButton.TabIndex = 10;
			this.selectSampleButton.Text = "Выбрать шаблон";
			this.selectSampleButton.TextAlign = ContentAlignment.MiddleRight;
			this.selectSampleButton.Click += new EventHandler(this.selectSampleButton_Click);
			// 
			// useSamplesCheckBox
			// 
			this.useSamplesCheckBox.Appearance = Appearance.Button;
			this.useSamplesCheckBox.Image = ((Image) (resources.GetObject("useSamplesCheckBox.Image")));
			this.useSamplesCheckBox.ImageAlign = ContentAlignment.MiddleLeft;
			this.useSamplesCheckBox.Location = new Point(8, 6);
			this.useSamplesCheckBox.Name = "useSamplesCheckBox";
			this.useSamplesCheckBox.Size = new Size(152, 36);
			this.useSamplesCheckBox.TabIndex = 8;
			this.useSamplesCheckBox.Text = "        Использовать шаблоны";
			this.useSamplesCheckBox.TextAlign = ContentAlignment.MiddleRight;
			this.useSamplesCheckBox.CheckedChanged += new EventHandler(this.useSamplesCheckBox_CheckedChanged);
			// 
			// tabpSessions
			// 
			this.tabpSessions.Controls.Add(this.sessionsTabControl);
			this.tabpSessions.Controls.Add(this.pnlSessionTop);
			this.tabpSessions.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (204)));
			this.tabpSessions.Location = new Point(4, 22);
			this.tabpSessions.Name = "tabpSessions";
			this.tabpSessions.Size = new Size(786, 505);
			this.tabpSessions.TabIndex = 5;
			this.tabpSessions.Text = "Заседания комиссии";
			// 
			// sessionsTabControl
			// 
			this.sessionsTabControl.Controls.Add(this.tabpSessionMembers);
			this.sessionsTabControl.Controls.Add(this.tabpRepresentative);
			this.sessionsTabControl.Controls.Add(this.tabpExplanation);
			this.sessionsTabControl.Dock = DockStyle.Fill;
			this.sessionsTabControl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte) (204)));
			this.sessionsTabControl.Location = new Point(0, 48);
			this.sessionsTabControl.Name = "sessionsTabControl";
			this.sessionsTabControl.SelectedIndex = 0;
			this.sessionsTabControl.Size = new Size(786, 457);
			this.sessionsTabControl.TabIndex = 0;
			// 
			// tabpSessionMembers
			// 
			this.tabpSessionMembers.Controls.Add(this.splSession);
			this.tabpSessionMembers.Controls.Add(this.pnlSession_Right);
			this.tabpSessionMembers.Controls.Add(this.dgComissionCompetition_Session);
			this.tabpSessionMembers.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (204)));
			this.tabpSessionMembers.Location = new Point(4, 22);
			this.tabpSessionMembers.Name = "tabpSessionMembers";
			this.tabpSessionMembers.Size = new Size(778, 431);
			this.tabpSessionMembers.TabIndex = 3;
			this.tabpSessionMembers.Text = "Присутствующие на заседание";
			// 
			// splSession
			// 
			this.splSession.Location = new Point(344, 0);
			this.splSession.Name = "splSession";
			this.splSession.Size = new Size(3, 431);
			this.splSession.TabIndex = 5;
			this.splSession.TabStop = false;
			// 
			// pnlSession_Right
			// 
			this.pnlSession_Right.Controls.Add(this.dgSessionMembers);
			this.pnlSession_Right.Controls.Add(this.pnlSessionMembersEdit);
			this.pnlSession_Right.Dock = DockStyle.Fill;
			this.pnlSession_Right.Location = new Point(344, 0);
			this.pnlSession_Right.Name = "pnlSession_Right";
			this.pnlSession_Right.Size = new Size(434, 431);
			this.pnlSession_Right.TabIndex = 6;
			// 
			// dgSessionMembers
			// 
			this.dgSessionMembers.AllowNavigation = false;
			this.dgSessionMembers.CaptionText = "Присутствующие на заседание";
			this.dgSessionMembers.DataMember = "";
			this.dgSessionMembers.Dock = DockStyle.Fill;
			this.dgSessionMembers.HeaderForeColor = SystemColors.ControlText;
			this.dgSessionMembers.Location = new Point(48, 0);
			this.dgSessionMembers.Name = "dgSessionMembers";
			this.dgSessionMembers.Size = new Size(386, 431);
			this.dgSessionMembers.TabIndex = 3;
			this.dgSessionMembers.TableStyles.AddRange(new DataGridTableStyle[] {this.dgtsSessionMembers});
			// 
			// dgtsSessionMembers
			// 
			this.dgtsSessionMembers.DataGrid = this.dgSessionMembers;
			this.dgtsSessionMembers.GridColumnStyles.AddRange(new DataGridColumnStyle[] {
				this.dataGridTextBoxColumn30, this.dataGridTextBoxColumn42});
			this.dgtsSessionMembers.HeaderForeColor = SystemColors.ControlText;
			this.dgtsSessionMembers.MappingName = "CompetitiveComissionSessionMembers";
			this.dgtsSessionMembers.ReadOnly = true;
			// 
			// dataGridTextBoxColumn30
			// 
			this.dataGridTextBoxColumn30.Format = "";
			this.dataGridTextBoxColumn30.FormatInfo = null;
			this.dataGridTextBoxColumn30.HeaderText = "Ф.И.О.";
			this.dataGridTextBoxColumn30.MappingName = "Name";
			this.dataGridTextBoxColumn30.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn30.Width = 150;
			// 
			// dataGridTextBoxColumn42
			// 
			this.dataGridTextBoxColumn42.Format = "";
			this.dataGridTextBoxColumn42.FormatInfo = null;
			this.dataGridTextBoxColumn42.HeaderText = "Должность";
			this.dataGridTextBoxColumn42.MappingName = "WorkGroup";
			this.dataGridTextBoxColumn42.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn42.Width = 75;
			// 
			// pnlSessionMembersEdit
			// 
			this.pnlSessionMembersEdit.Controls.Add(this.btnSessionMember_Del);
			this.pnlSessionMembersEdit.Controls.Add(this.btnSessionMember_Add);
			this.pnlSessionMembersEdit.Dock = DockStyle.Left;
			this.pnlSessionMembersEdit.Location = new Point(0, 0);
			this.pnlSessionMembersEdit.Name = "pnlSessionMembersEdit";
			this.pnlSessionMembersEdit.Size = new Size(48, 431);
			this.pnlSessionMembersEdit.TabIndex = 4;
			// 
			// btnSessionMember_Del
			// 
			this.btnSessionMember_Del.FlatStyle = FlatStyle.Flat;
			this.btnSessionMember_Del.ForeColor = SystemColors.Control;
			this.btnSessionMember_Del.Image = ((Image) (resources.GetObject("btnSessionMember_Del.Image")));
			this.btnSessionMember_Del.Location = new Point(8, 160);
			this.btnSessionMember_Del.Name = "btnSessionMember_Del";
			this.btnSessionMember_Del.Size = new Size(28, 32);
			this.btnSessionMember_Del.TabIndex = 8;
			this.btnSessionMember_Del.Click += new EventHandler(this.btnSessionMember_Del_Click);
			// 
			// btnSessionMember_Add
			// 
			this.btnSessionMember_Add.FlatStyle = FlatStyle.Flat;
			this.btnSessionMember_Add.ForeColor = SystemColors.Control;
			this.btnSessionMember_Add.Image = ((Image) (resources.GetObject("btnSessionMember_Add.Image")));
			this.btnSessionMember_Add.Location = new Point(8, 120);
			this.btnSessionMember_Add.Name = "btnSessionMember_Add";
			this.btnSessionMember_Add.Size = new Size(28, 32);
			this.btnSessionMember_Add.TabIndex = 7;
			this.btnSessionMember_Add.Click += new EventHandler(this.btnSessionMember_Add_Click);
			// 
			// dgComissionCompetition_Session
			// 
			this.dgComissionCompetition_Session.AllowNavigation = false;
			this.dgComissionCompetition_Session.CaptionText = "Члены конкурсной комиссии (#)";
			this.dgComissionCompetition_Session.DataMember = "";
			this.dgComissionCompetition_Session.Dock = DockStyle.Left;
			this.dgComissionCompetition_Session.HeaderForeColor = SystemColors.ControlText;
			this.dgComissionCompetition_Session.Location = new Point(0, 0);
			this.dgComissionCompetition_Session.Name = "dgComissionCompetition_Session";
			this.dgComissionCompetition_Session.ReadOnly = true;
			this.dgComissionCompetition_Session.Size = new Size(344, 431);
			this.dgComissionCompetition_Session.TabIndex = 2;
			this.dgComissionCompetition_Session.TableStyles.AddRange(new DataGridTableStyle[] {this.dgtsComissionCompetition_Session});
			// 
			// dgtsComissionCompetition_Session
			// 
			this.dgtsComissionCompetition_Session.DataGrid = this.dgComissionCompetition_Session;
			this.dgtsComissionCompetition_Session.GridColumnStyles.AddRange(new DataGridColumnStyle[] {
				this.dataGridTextBoxColumn39, this.dataGridTextBoxColumn40, this.dataGridTextBoxColumn41});
			this.dgtsComissionCompetition_Session.HeaderForeColor = SystemColors.ControlText;
			this.dgtsComissionCompetition_Session.MappingName = "CompetitionWorkGroup";
			// 
			// dataGridTextBoxColumn39
			// 
			this.dataGridTextBoxColumn39.Format = "";
			this.dataGridTextBoxColumn39.FormatInfo = null;
			this.dataGridTextBoxColumn39.HeaderText = "Ф.И.О.";
			this.dataGridTextBoxColumn39.MappingName = "Name";
			this.dataGridTextBoxColumn39.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn39.Width = 150;
			// 
			// dataGridTextBoxColumn40
			// 
			this.dataGridTextBoxColumn40.Format = "";
			this.dataGridTextBoxColumn40.FormatInfo = null;
			this.dataGridTextBoxColumn40.HeaderText = "Дата регистрации";
			this.dataGridTextBoxColumn40.MappingName = "Date_Reg";
			this.dataGridTextBoxColumn40.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn40.Width = 75;
			// 
			// dataGridTextBoxColumn41
			// 
			this.dataGridTextBoxColumn41.Format = "";
			this.dataGridTextBoxColumn41.FormatInfo = null;
			this.dataGridTextBoxColumn41.HeaderText = "Рабочая группа";
			this.dataGridTextBoxColumn41.MappingName = "WorkGroup";
			this.dataGridTextBoxColumn41.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn41.Width = 75;
			// 
			// tabpRepresentative
			// 
			this.tabpRepresentative.Controls.Add(this.splRepresentative);
			this.tabpRepresentative.Controls.Add(this.pnlRepresentative_Fill);
			this.tabpRepresentative.Controls.Add(this.pnlRepresentative_Left);
			this.tabpRepresentative.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (204)));
			this.tabpRepresentative.Location = new Point(4, 22);
			this.tabpRepresentative.Name = "tabpRepresentative";
			this.tabpRepresentative.Size = new Size(778, 439);
			this.tabpRepresentative.TabIndex = 2;
			this.tabpRepresentative.Text = "Представители от поставщиков";
			// 
			// splRepresentative
			// 
			this.splRepresentative.Location = new Point(328, 0);
			this.splRepresentative.Name = "splRepresentative";
			this.splRepresentative.Size = new Size(8, 439);
			this.splRepresentative.TabIndex = 2;
			this.splRepresentative.TabStop = false;
			// 
			// pnlRepresentative_Fill
			// 
			this.pnlRepresentative_Fill.Controls.Add(this.pnlRepresentative_Right);
			this.pnlRepresentative_Fill.Controls.Add(this.pnlRepresentative_Center);
			this.pnlRepresentative_Fill.Dock = DockStyle.Fill;
			this.pnlRepresentative_Fill.Location = new Point(328, 0);
			this.pnlRepresentative_Fill.Name = "pnlRepresentative_Fill";
			this.pnlRepresentative_Fill.Size = new Size(450, 439);
			this.pnlRepresentative_Fill.TabIndex = 1;
			// 
			// pnlRepresentative_Right
			// 
			this.pnlRepresentative_Right.Controls.Add(this.dgRepresentative);
			this.pnlRepresentative_Right.Dock = DockStyle.Fill;
			this.pnlRepresentative_Right.Location = new Point(48, 0);
			this.pnlRepresentative_Right.Name = "pnlRepresentative_Right";
			this.pnlRepresentative_Right.Size = new Size(402, 439);
			this.pnlRepresentative_Right.TabIndex = 0;
			// 
			// dgRepresentative
			// 
			this.dgRepresentative.AllowNavigation = false;
			this.dgRepresentative.CaptionText = "Представители от поставщиков по торгам";
			this.dgRepresentative.DataMember = "";
			this.dgRepresentative.Dock = DockStyle.Fill;
			this.dgRepresentative.HeaderForeColor = SystemColors.ControlText;
			this.dgRepresentative.Location = new Point(0, 0);
			this.dgRepresentative.Name = "dgRepresentative";
			this.dgRepresentative.Size = new Size(402, 439);
			this.dgRepresentative.TabIndex = 0;
			this.dgRepresentative.TableStyles.AddRange(new DataGridTableStyle[] {this.dgеыRepresentative});
			// 
			// dgеыRepresentative
			// 
			this.dgеыRepresentative.DataGrid = this.dgRepresentative;
			this.dgеыRepresentative.GridColumnStyles.AddRange(new DataGridColumnStyle[] {
				this.dataGridTextBoxColumn23, this.dataGridTextBoxColumn26, this.dataGridTextBoxColumn24,
				this.dataGridTextBoxColumn25});
			this.dgеыRepresentative.HeaderForeColor = SystemColors.ControlText;
			this.dgеыRepresentative.MappingName = "Representative";
			// 
			// dataGridTextBoxColumn23
			// 
			this.dataGridTextBoxColumn23.Format = "";
			this.dataGridTextBoxColumn23.FormatInfo = null;
			this.dataGridTextBoxColumn23.HeaderText = "Ф.И.О. представителя";
			this.dataGridTextBoxColumn23.MappingName = "Name";
			this.dataGridTextBoxColumn23.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn23.Width = 75;
			// 
			// dataGridTextBoxColumn26
			// 
			this.dataGridTextBoxColumn26.Format = "";
			this.dataGridTextBoxColumn26.FormatInfo = null;
			this.dataGridTextBoxColumn26.HeaderText = "Соискатель";
			this.dataGridTextBoxColumn26.MappingName = "Candidate_Name";
			this.dataGridTextBoxColumn26.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn26.Width = 75;
			// 
			// dataGridTextBoxColumn24
			// 
			this.dataGridTextBoxColumn24.Format = "";
			this.dataGridTextBoxColumn24.FormatInfo = null;
			this.dataGridTextBoxColumn24.HeaderText = "Должность";
			this.dataGridTextBoxColumn24.MappingName = "Post";
			this.dataGridTextBoxColumn24.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn24.Width = 75;
			// 
			// dataGridTextBoxColumn25
			// 
			this.dataGridTextBoxColumn25.Format = "";
			this.dataGridTextBoxColumn25.FormatInfo = null;
			this.dataGridTextBoxColumn25.HeaderText = "Подтверждающий документ";
			this.dataGridTextBoxColumn25.MappingName = "Document";
			this.dataGridTextBoxColumn25.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn25.Width = 75;
			// 
			// pnlRepresentative_Center
			// 
			this.pnlRepresentative_Center.Controls.Add(this.btnRepresentativeDel);
			this.pnlRepresentative_Center.Controls.Add(this.btnRepresentativeAdd);
			this.pnlRepresentative_Center.Dock = DockStyle.Left;
			this.pnlRepresentative_Center.Location = new Point(0, 0);
			this.pnlRepresentative_Center.Name = "pnlRepresentative_Center";
			this.pnlRepresentative_Center.Size = new Size(48, 439);
			this.pnlRepresentative_Center.TabIndex = 1;
			// 
			// btnRepresentativeDel
			// 
			this.btnRepresentativeDel.FlatStyle = FlatStyle.Flat;
			this.btnRepresentativeDel.ForeColor = SystemColors.Control;
			this.btnRepresentativeDel.Image = ((Image) (resources.GetObject("btnRepresentativeDel.Image")));
			this.btnRepresentativeDel.Location = new Point(8, 215);
			this.btnRepresentativeDel.Name = "btnRepresentativeDel";
			this.btnRepresentativeDel.Size = new Size(32, 43);
			this.btnRepresentativeDel.TabIndex = 6;
			this.btnRepresentativeDel.Click += new EventHandler(this.btnRepresentativeDel_Click);
			// 
			// btnRepresentativeAdd
			// 
			this.btnRepresentativeAdd.FlatStyle = FlatStyle.Flat;
			this.btnRepresentativeAdd.ForeColor = SystemColors.Control;
			this.btnRepresentativeAdd.Image = ((Image) (resources.GetObject("btnRepresentativeAdd.Image")));
			this.btnRepresentativeAdd.Location = new Point(8, 159);
			this.btnRepresentativeAdd.Name = "btnRepresentativeAdd";
			this.btnRepresentativeAdd.Size = new Size(32, 43);
			this.btnRepresentativeAdd.TabIndex = 5;
			this.btnRepresentativeAdd.Click += new EventHandler(this.btnRepresentativeAdd_Click);
			// 
			// pnlRepresentative_Left
			// 
			this.pnlRepresentative_Left.Controls.Add(this.dgCandidates);
			this.pnlRepresentative_Left.Dock = DockStyle.Left;
			this.pnlRepresentative_Left.Location = new Point(0, 0);
			this.pnlRepresentative_Left.Name = "pnlRepresentative_Left";
			this.pnlRepresentative_Left.Size = new Size(328, 439);
			this.pnlRepresentative_Left.TabIndex = 0;
			// 
			// dgCandidates
			// 
			this.dgCandidates.AllowNavigation = false;
			this.dgCandidates.CaptionText = "Поставщики по торгам (#)";
			this.dgCandidates.DataMember = "";
			this.dgCandidates.Dock = DockStyle.Fill;
			this.dgCandidates.HeaderForeColor = SystemColors.ControlText;
			this.dgCandidates.Location = new Point(0, 0);
			this.dgCandidates.Name = "dgCandidates";
			this.dgCandidates.ReadOnly = true;
			this.dgCandidates.Size = new Size(328, 439);
			this.dgCandidates.TabIndex = 0;
			this.dgCandidates.TableStyles.AddRange(new DataGridTableStyle[] {this.dgtsCandidates});
			// 
			// dgtsCandidates
			// 
			this.dgtsCandidates.DataGrid = this.dgCandidates;
			this.dgtsCandidates.GridColumnStyles.AddRange(new DataGridColumnStyle[] {
				this.dataGridTextBoxColumn19, this.dataGridTextBoxColumn20, this.dataGridTextBoxColumn21,
				this.dataGridTextBoxColumn22});
			this.dgtsCandidates.HeaderForeColor = SystemColors.ControlText;
			this.dgtsCandidates.MappingName = "Candidate";
			this.dgtsCandidates.ReadOnly = true;
			// 
			// dataGridTextBoxColumn19
			// 
			this.dataGridTextBoxColumn19.Format = "";
			this.dataGridTextBoxColumn19.FormatInfo = null;
			this.dataGridTextBoxColumn19.HeaderText = "Наименование";
			this.dataGridTextBoxColumn19.MappingName = "Candidate_Name";
			this.dataGridTextBoxColumn19.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn19.Width = 75;
			// 
			// dataGridTextBoxColumn20
			// 
			this.dataGridTextBoxColumn20.Format = "";
			this.dataGridTextBoxColumn20.FormatInfo = null;
			this.dataGridTextBoxColumn20.HeaderText = "Полное наименование";
			this.dataGridTextBoxColumn20.MappingName = "FullName";
			this.dataGridTextBoxColumn20.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn20.Width = 75;
			// 
			// dataGridTextBoxColumn21
			// 
			this.dataGridTextBoxColumn21.Format = "";
			this.dataGridTextBoxColumn21.FormatInfo = null;
			this.dataGridTextBoxColumn21.HeaderText = "ИНН";
			this.dataGridTextBoxColumn21.MappingName = "INN";
			this.dataGridTextBoxColumn21.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn21.Width = 75;
			// 
			// dataGridTextBoxColumn22
			// 
			this.dataGridTextBoxColumn22.Format = "";
			this.dataGridTextBoxColumn22.FormatInfo = null;
			this.dataGridTextBoxColumn22.HeaderText = "КПП";
			this.dataGridTextBoxColumn22.MappingName = "KPP";
			this.dataGridTextBoxColumn22.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn22.Width = 75;
			// 
			// tabpExplanation
			// 
			this.tabpExplanation.Controls.Add(this.pnlExplanation_Fill);
			this.tabpExplanation.Controls.Add(this.pnlExplanation_Top);
			this.tabpExplanation.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (204)));
			this.tabpExplanation.Location = new Point(4, 22);
			this.tabpExplanation.Name = "tabpExplanation";
			this.tabpExplanation.Size = new Size(778, 439);
			this.tabpExplanation.TabIndex = 4;
			this.tabpExplanation.Text = "Содержание протокола";
			// 
			// pnlExplanation_Fill
			// 
			this.pnlExplanation_Fill.BorderStyle = BorderStyle.FixedSingle;
			this.pnlExplanation_Fill.Controls.Add(this.dgExplanation);
			this.pnlExplanation_Fill.Controls.Add(this.pnlExplanation_Edit);
			this.pnlExplanation_Fill.Dock = DockStyle.Fill;
			this.pnlExplanation_Fill.Location = new Point(0, 272);
			this.pnlExplanation_Fill.Name = "pnlExplanation_Fill";
			this.pnlExplanation_Fill.Padding = new Padding(3);
			this.pnlExplanation_Fill.Size = new Size(778, 167);
			this.pnlExplanation_Fill.TabIndex = 12;
			// 
			// dgExplanation
			// 
			this.dgExplanation.AllowNavigation = false;
			this.dgExplanation.CaptionText = "Содержание протокола";
			this.dgExplanation.DataMember = "";
			this.dgExplanation.Dock = DockStyle.Fill;
			this.dgExplanation.HeaderForeColor = SystemColors.ControlText;
			this.dgExplanation.Location = new Point(3, 27);
			this.dgExplanation.Name = "dgExplanation";
			this.dgExplanation.Size = new Size(770, 135);
			this.dgExplanation.TabIndex = 5;
			this.dgExplanation.TableStyles.AddRange(new DataGridTableStyle[] {this.dgtsExplanation});
			// 
			// dgtsExplanation
			// 
			this.dgtsExplanation.DataGrid = this.dgExplanation;
			this.dgtsExplanation.GridColumnStyles.AddRange(new DataGridColumnStyle[] {
				this.dataGridTextBoxColumn31, this.dataGridTextBoxColumn32, this.dataGridTextBoxColumn33,
				this.dataGridTextBoxColumn34});
			this.dgtsExplanation.HeaderForeColor = SystemColors.ControlText;
			this.dgtsExplanation.MappingName = "CompetitiveComissionSessionExplanation";
			// 
			// dataGridTextBoxColumn31
			// 
			this.dataGridTextBoxColumn31.Format = "";
			this.dataGridTextBoxColumn31.FormatInfo = null;
			this.dataGridTextBoxColumn31.HeaderText = "Член комисии";
			this.dataGridTextBoxColumn31.MappingName = "WorkGroup_Name";
			this.dataGridTextBoxColumn31.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn31.Width = 150;
			// 
			// dataGridTextBoxColumn32
			// 
			this.dataGridTextBoxColumn32.Format = "";
			this.dataGridTextBoxColumn32.FormatInfo = null;
			this.dataGridTextBoxColumn32.HeaderText = "Представитель поставщика";
			this.dataGridTextBoxColumn32.MappingName = "Representative_Name";
			this.dataGridTextBoxColumn32.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn32.Width = 150;
			// 
			// dataGridTextBoxColumn33
			// 
			this.dataGridTextBoxColumn33.Format = "";
			this.dataGridTextBoxColumn33.FormatInfo = null;
			this.dataGridTextBoxColumn33.HeaderText = "Вопрос";
			this.dataGridTextBoxColumn33.MappingName = "Query";
			this.dataGridTextBoxColumn33.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn33.Width = 250;
			// 
			// dataGridTextBoxColumn34
			// 
			this.dataGridTextBoxColumn34.Format = "";
			this.dataGridTextBoxColumn34.FormatInfo = null;
			this.dataGridTextBoxColumn34.HeaderText = "Ответ";
			this.dataGridTextBoxColumn34.MappingName = "Explanation";
			this.dataGridTextBoxColumn34.NullText = "(отсутствует)";
			this.dataGridTextBoxColumn34.Width = 250;
			// 
			// pnlExplanation_Edit
			// 
			this.pnlExplanation_Edit.Controls.Add(this.btnExplanation_Del);
			this.pnlExplanation_Edit.Dock = DockStyle.Top;
			this.pnlExplanation_Edit.Location = new Point(3, 3);
			this.pnlExplanation_Edit.Name = "pnlExplanation_Edit";
			this.pnlExplanation_Edit.Size = new Size(770, 24);
			this.pnlExplanation_Edit.TabIndex = 6;
			// 
			// btnExplanation_Del
			// 
			this.btnExplanation_Del.Anchor = AnchorStyles.Right;
			this.btnExplanation_Del.ForeColor = SystemColors.WindowText;
			this.btnExplanation_Del.Image = ((Image) (resources.GetObject("btnExplanation_Del.Image")));
			this.btnExplanation_Del.ImageAlign = ContentAlignment.MiddleLeft;
			this.btnExplanation_Del.Location = new Point(2, 0);
			this.btnExplanation_Del.Name = "btnExplanation_Del";
			this.btnExplanation_Del.Size = new Size(88, 24);
			this.btnExplanation_Del.TabIndex = 13;
			this.btnExplanation_Del.Text = "Удалить";
			this.btnExplanation_Del.TextAlign = ContentAlignment.MiddleRight;
			this.btnExplanation_Del.Click += new EventHandler(this.btnExplanation_Del_Click);
			// 
			// pnlExplanation_Top
			// 
			this.pnlExplanation_Top.BorderStyle = BorderStyle.FixedSingle;
			this.pnlExplanation_Top.Controls.Add(this.groupBoxExplanationAnswer);
			this.pnlExplanation_Top.Controls.Add(this.explanationToolBarPanel);
			this.pnlExplanation_Top.Controls.Add(this.gbQuestion);
			this.pnlExplanation_Top.Dock = DockStyle.Top;
			this.pnlExplanation_Top.Location = new Point(0, 0);
			this.pnlExplanation_Top.Name = "pnlExplanation_Top";
			this.pnlExplanation_Top.Padding = new Padding(3);
			this.pnlExplanation_Top.Size = new Size(778, 272);
			this.pnlExplanation_Top.TabIndex = 11;
			// 
			// groupBoxExplanationAnswer
			// 
			this.groupBoxExplanationAnswer.Controls.Add(this.tbExplanation);
			this.groupBoxExplanationAnswer.Controls.Add(this.cbRepresentative);
			this.groupBoxExplanationAnswer.Dock = DockStyle.Fill;
			this.groupBoxExplanationAnswer.Location = new Point(3, 115);
			this.groupBoxExplanationAnswer.Name = "groupBoxExplanationAnswer";
			this.groupBoxExplanationAnswer.Size = new Size(770, 128);
			this.groupBoxExplanationAnswer.TabIndex = 15;
			this.groupBoxExplanationAnswer.TabStop = false;
			this.groupBoxExplanationAnswer.Text = "Представитель поставщика - ответ";
			// 
			// tbExplanation
			// 
			this.tbExplanation.Dock = DockStyle.Fill;
			this.tbExplanation.Location = new Point(3, 37);
			this.tbExplanation.MaxLength = 4000;
			this.tbExplanation.Multiline = true;
			this.tbExplanation.Name = "tbExplanation";
			this.tbExplanation.ScrollBars = ScrollBars.Vertical;
			this.tbExplanation.Size = new Size(764, 88);
			this.tbExplanation.TabIndex = 3;
			// 
			// cbRepresentative
			// 
			this.cbRepresentative.Dock = DockStyle.Top;
			this.cbRepresentative.Location = new Point(3, 16);
			this.cbRepresentative.Name = "cbRepresentative";
			this.cbRepresentative.Size = new Size(764, 21);
			this.cbRepresentative.TabIndex = 1;
			// 
			// explanationToolBarPanel
			// 
			this.explanationToolBarPanel.Controls.Add(this.btnExplanation_Add);
			this.explanationToolBarPanel.Dock = DockStyle.Bottom;
			this.explanationToolBarPanel.Location = new Point(3, 243);
			this.explanationToolBarPanel.Name = "explanationToolBarPanel";
			this.explanationToolBarPanel.Padding = new Padding(3);
			this.explanationToolBarPanel.Size = new Size(770, 24);
			this.explanationToolBarPanel.TabIndex = 16;
			// 
			// btnExplanation_Add
			// 
			this.btnExplanation_Add.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnExplanation_Add.ForeColor = SystemColors.WindowText;
			this.btnExplanation_Add.Image = ((Image) (resources.GetObject("btnExplanation_Add.Image")));
			this.btnExplanation_Add.ImageAlign = ContentAlignment.MiddleLeft;
			this.btnExplanation_Add.Location = new Point(680, 0);
			this.btnExplanation_Add.Name = "btnExplanation_Add";
			this.btnExplanation_Add.Size = new Size(88, 23);
			this.btnExplanation_Add.TabIndex = 12;
			this.btnExplanation_Add.Text = "Добавить";
			this.btnExplanation_Add.TextAlign = ContentAlignment.MiddleRight;
			this.btnExplanation_Add.Click += new EventHandler(this.btnExplanation_Add_Click);
			// 
			// gbQuestion
			// 
			this.gbQuestion.Controls.Add(this.tbQuestion);
			this.gbQuestion.Controls.Add(this.cbSessionMember);
			this.gbQuestion.Dock = DockStyle.Top;
			this.gbQuestion.Location = new Point(3, 3);
			this.gbQuestion.Name = "gbQuestion";
			this.gbQuestion.Size = new Size(770, 112);
			this.gbQuestion.TabIndex = 14;
			this.gbQuestion.TabStop = false;
			this.gbQuestion.Text = "Член комиссии по торгам - вопрос";
			// 
			// tbQuestion
			// 
			this.tbQuestion.Dock = DockStyle.Fill;
			this.tbQuestion.Location = new Point(3, 37);
			this.tbQuestion.MaxLength = 4000;
			this.tbQuestion.Multiline = true;
			this.tbQuestion.Name = "tbQuestion";
			this.tbQuestion.ScrollBars = ScrollBars.Vertical;
			this.tbQuestion.Size = new Size(764, 72);
			this.tbQuestion.TabIndex = 3;
			// 
			// cbSessionMember
			// 
			this.cbSessionMember.Dock = DockStyle.Top;
			this.cbSessionMember.Location = new Point(3, 16);
			this.cbSessionMember.Name = "cbSessionMember";
			this.cbSessionMember.Size = new Size(764, 21);
			this.cbSessionMember.TabIndex = 0;
			// 
			// pnlSessionTop
			// 
			this.pnlSessionTop.Controls.Add(this.sessionGroupBox);
			this.pnlSessionTop.Controls.Add(this.selectComissionSessionButton);
			this.pnlSessionTop.Dock = DockStyle.Top;
			this.pnlSessionTop.Location = new Point(0, 0);
			this.pnlSessionTop.Name = "pnlSessionTop";
			this.pnlSessionTop.Size = new Size(786, 48);
			this.pnlSessionTop.TabIndex = 0;
			// 
			// sessionGroupBox
			// 
			this.sessionGroupBox.Controls.Add(this.comissionSessionLabel);
			this.sessionGroupBox.Dock = DockStyle.Fill;
			this.sessionGroupBox.Location = new Point(0, 0);
			this.sessionGroupBox.Name = "sessionGroupBox";
			this.sessionGroupBox.Size = new Size(698, 48);
			this.sessionGroupBox.TabIndex = 13;
			this.sessionGroupBox.TabStop = false;
			this.sessionGroupBox.Text = "Заседание комиссии";
			// 
			// comissionSessionLabel
			// 
			this.comissionSessionLabel.Dock = DockStyle.Fill;
			this.comissionSessionLabel.Location = new Point(3, 16);
			this.comissionSessionLabel.Name = "comissionSessionLabel";
			this.comissionSessionLabel.Size = new Size(692, 29);
			this.comissionSessionLabel.TabIndex = 2;
			this.comissionSessionLabel.Text = "(заседание комиссии не выбрано)";
			this.comissionSessionLabel.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// selectComissionSessionButton
			// 
			this.selectComissionSessionButton.Dock = DockStyle.Right;
			this.selectComissionSessionButton.Image = ((Image) (resources.GetObject("selectComissionSessionButton.Image")));
			this.selectComissionSessionButton.ImageAlign = ContentAlignment.MiddleLeft;
			this.selectComissionSessionButton.Location = new Point(698, 0);
			this.selectComissionSessionButton.Name = "selectComissionSessionButton";
			this.selectComissionSessionButton.Size = new Size(88, 48);
			this.selectComissionSessionButton.TabIndex = 0;
			this.selectComissionSessionButton.Text = "Выбрать заседание";
			this.selectComissionSessionButton.TextAlign = ContentAlignment.MiddleRight;
			this.selectComissionSessionButton.Click += new EventHandler(this.selectComissionSessionButton_Click);
			// 
			// CommissionMembersForm
			// 
			this.AutoScaleBaseSize = new Size(5, 13);
			this.ClientSize = new Size(794, 579);
			this.Controls.Add(this.tabcComission);
			this.Controls.Add(this.toolBarPanel);
			this.Icon = ((Icon) (resources.GetObject("$this.Icon")));
			this.MinimumSize = new Size(800, 600);
			this.Name = "CommissionMembersForm";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Комиссии по торгам";
			this.Load += new EventHandler(this.CommissionMembers_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.CommissionMembers_Closing);
			this.toolBarPanel.ResumeLayout(false);
			this.tabcComission.ResumeLayout(false);
			this.tabpCompWorkGroup.ResumeLayout(false);
			this.pnlCompWorkGroup_Fill.ResumeLayout(false);
			this.pnlCompWorkGroup_Right.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize) this.dgComissionCompetition).EndInit();
			this.pnlCompWorkGroup_Center.ResumeLayout(false);
			this.pnlCompWorkGroup_Left.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize) this.dgMembers_WorkGroup).EndInit();
			this.pnlCompWorkGroup_Top.ResumeLayout(false);
			this.selectSamplePanel.ResumeLayout(false);
			this.tabpSessions.ResumeLayout(false);
			this.sessionsTabControl.ResumeLayout(false);
			this.tabpSessionMembers.ResumeLayout(false);
			this.pnlSession_Right.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize) this.dgSessionMembers).EndInit();
			this.pnlSessionMembersEdit.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize) this.dgComissionCompetition_Session).EndInit();
			this.tabpRepresentative.ResumeLayout(false);
			this.pnlRepresentative_Fill.ResumeLayout(false);
			this.pnlRepresentative_Right.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize) this.dgRepresentative).EndInit();
			this.pnlRepresentative_Center.ResumeLayout(false);
			this.pnlRepresentative_Left.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize) this.dgCandidates).EndInit();
			this.tabpExplanation.ResumeLayout(false);
			this.pnlExplanation_Fill.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize) this.dgExplanation).EndInit();
			this.pnlExplanation_Edit.ResumeLayout(false);
			this.pnlExplanation_Top.ResumeLayout(false);
			this.groupBoxExplanationAnswer.ResumeLayout(false);
			this.groupBoxExplanationAnswer.PerformLayout();
			this.explanationToolBarPanel.ResumeLayout(false);
			this.gbQuestion.ResumeLayout(false);
			this.gbQuestion.PerformLayout();
			this.pnlSessionTop.ResumeLayout(false);
			this.sessionGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private TabControl tabcComission;
		private TabPage tabpCompWorkGroup;
		private DataGrid dgMembers_WorkGroup;
		private DataGrid dgComissionCompetition;
		private Button btnComissionMemberDel;
		private TabPage tabpRepresentative;
		private Panel pnlCompWorkGroup_Top;
		private Panel pnlCompWorkGroup_Fill;
		private Panel pnlCompWorkGroup_Left;
		private Panel pnlCompWorkGroup_Center;
		private Splitter splCompWorkGroup;
		private Panel pnlCompWorkGroup_Right;
		private Panel pnlRepresentative_Left;
		private Panel pnlRepresentative_Fill;
		private Splitter splRepresentative;
		private Panel pnlRepresentative_Right;
		private Panel pnlRepresentative_Center;
		private DataGrid dgRepresentative;
		private Button btnComissionMemberAdd;
		private Button btnRepresentativeDel;
		private Button btnRepresentativeAdd;
		private Panel pnlSessionTop;
		private DataGrid dgComissionCompetition_Session;
		private DataGrid dgSessionMembers;
		private Panel pnlSessionMembersEdit;
		private Button btnSessionMember_Del;
		private Button btnSessionMember_Add;
		private Splitter splSession;
		private Panel pnlSession_Right;
		private ToolTip toolTip;
		private TabPage tabpExplanation;
		private DataGrid dgExplanation;
		private Panel pnlExplanation_Top;
		private GroupBox gbQuestion;
		private TextBox tbQuestion;
		private ComboBox cbRepresentative;
		private ComboBox cbSessionMember;
		private TextBox tbExplanation;
		private Panel pnlExplanation_Fill;
		private Panel pnlExplanation_Edit;
		private Button btnExplanation_Add;
		private Button btnExplanation_Del;
		DataGridTableStyle dgtsMembers_ComissionMembers;
		DataGridTextBoxColumn dataGridTextBoxColumn11;
		DataGridTextBoxColumn dataGridTextBoxColumn12;
		DataGridTextBoxColumn dataGridTextBoxColumn13;
		DataGridTextBoxColumn dataGridTextBoxColumn14;
		DataGridTextBoxColumn dataGridTextBoxColumn15;
		DataGridBoolColumn actualGridBoolColumn;
		DataGridTableStyle dgtsComissionCompetition;
		DataGrid dgCandidates;
		DataGridTableStyle dgtsCandidates;
		DataGridTextBoxColumn dataGridTextBoxColumn19;
		DataGridTextBoxColumn dataGridTextBoxColumn20;
		DataGridTextBoxColumn dataGridTextBoxColumn21;
		DataGridTextBoxColumn dataGridTextBoxColumn22;
		DataGridTableStyle dgеыRepresentative;
		DataGridTextBoxColumn dataGridTextBoxColumn23;
		DataGridTextBoxColumn dataGridTextBoxColumn24;
		DataGridTextBoxColumn dataGridTextBoxColumn25;
		DataGridTextBoxColumn dataGridTextBoxColumn26;
		DataGridTableStyle dgtsSessionMembers;
		DataGridTextBoxColumn dataGridTextBoxColumn30;
		DataGridTableStyle dgtsExplanation;
		DataGridTextBoxColumn dataGridTextBoxColumn31;
		DataGridTextBoxColumn dataGridTextBoxColumn32;
		DataGridTextBoxColumn dataGridTextBoxColumn33;
		DataGridTextBoxColumn dataGridTextBoxColumn34;
		DataGridTableStyle dgtsMembers_SampleMembers;
		DataGridTextBoxColumn dataGridTextBoxColumn35;
		DataGridTextBoxColumn dataGridTextBoxColumn37;
		DataGridTextBoxColumn dataGridTextBoxColumn39;
		DataGridTextBoxColumn dataGridTextBoxColumn40;
		DataGridTextBoxColumn dataGridTextBoxColumn41;
		DataGridTableStyle dgtsComissionCompetition_Session;
		DataGridTextBoxColumn dataGridTextBoxColumn42;
		DataGridBoolColumn agreementGridBoolColumn;
		DataGridBoolColumn auctioneerGridBoolColumn;
		DataGridBoolColumn secretaryGridBoolColumn;
		DataGridBoolColumn voteGridBoolColumn;
		DataGridTextBoxColumn dataGridTextBoxColumn28;
		private System.Windows.Forms.Button saveChangesButton;
		private System.Windows.Forms.Button refreshDataButton;
		private System.Windows.Forms.Button selectComissionSessionButton;
		private System.Windows.Forms.Label comissionSessionLabel;
		private System.Windows.Forms.CheckBox useSamplesCheckBox;
		private System.Windows.Forms.Label selectedSampleLabel;
		private System.Windows.Forms.Button selectSampleButton;
		private System.Windows.Forms.Panel selectSamplePanel;
		private System.Windows.Forms.TabControl sessionsTabControl;
		private System.Windows.Forms.TabPage tabpSessionMembers;
		private System.Windows.Forms.TabPage tabpSessions;
		private System.Windows.Forms.Panel toolBarPanel;
		private System.Windows.Forms.GroupBox sessionGroupBox;
		private System.Windows.Forms.Button votingWizardButton;
		private System.Windows.Forms.Panel explanationToolBarPanel;
		private System.Windows.Forms.GroupBox groupBoxExplanationAnswer;

		/// <summary>
		/// Owns the tool tip and is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#endregion
	
		#region DataGridComboBox
		/// <summary>
		/// Filled with post names by RefreshControls; it stays null until
		/// AdditionalInitializeComponents creates it.
		/// </summary>
		DataGridDBComboBox commissionPostColumn = null;
		#endregion
        
        /// <summary>
        /// Opens the assistant as a modal dialog owned by this form; nothing is reloaded here when
        /// it closes.
        /// </summary>
        private void votingWizardButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The assistant receives only the competition id; any error it throws is shown
                // with full details instead of closing this form.
                using (VotingWizardForm wizardForm =
                    new VotingWizardForm(_comission.CompetitionId))
                {
                    wizardForm.ShowDialog(this);
                }
            }
            catch (Exception error)
            {
                ErrorMessageBox.Show(this, error.Message, "ERROR!", error.ToString());
            }
        }

        /// <summary>
        /// The add and delete handlers switch the button off directly, and this method is what
        /// turns it back on. It runs on load, after refresh and save, and at the end of every
        /// FillForm.
        /// </summary>
        private void updateWizardButton()
        {
            bool result = false;

            // Rows marked Deleted stay in Rows until changes are accepted, so they are skipped.
            // The assistant is enabled only if at least one live member remains.
            foreach (DataRow dr in _comission.CompetitionWorkGroup.Rows)
            {
                if (dr.RowState != DataRowState.Deleted)
                {
                    result = true;
                    break;
                }
            }

            votingWizardButton.Enabled = result;
        }

        private void RefreshControls()
        {
            // The post drop-down list is taken from the commission object; it is called again
            // after a reload so the list matches the reloaded data.
            commissionPostColumn.Items = _comission.AvailableCommissionPosts;
        }
	}
}
