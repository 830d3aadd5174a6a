/*
 * Edits the commission of one tender and its sessions. Every table lives in one ComissionClass
 * instance, and the grids and combo boxes bind to those tables through DataViews. Members are
 * copied into CompetitionWorkGroup either from a directory grid or from the members of a chosen
 * template. Choosing a session replaces the empty "0 <> 0" filters on the attendance,
 * representative and answer views with that session's id. The public constructor must build the
 * extra grid columns before binding data and filling the post list, and it wires the
 * ComissionClass events only after binding. CheckDataChanges guards refresh, session choice, the
 * voting wizard, protocols and closing, and saving demands a minimum member count.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Velvotra.Common.Commission.Votings;
using Velvotra.Common.WPF.Tools.InternalClasses;
using Velvotra.Controls;

namespace Velvotra.Common.Commission
{
    /// <summary>
    /// Редактирование членов конкурсной комиссии
    /// </summary>
    public partial class CommissionMembersForm : Form
    {
        #region Fields private

        /// <summary>
        /// Owns all data the form shows and edits. Each grid's DataView wraps one of its tables,
        /// and its SessionSelected and SampleSelected events drive the form's refreshes.
        /// </summary>
        private ComissionClass _comission = null;
        /// <summary>
        /// Scratch holder for a grid's CurrencyManager, reassigned at the start of each handler
        /// that reads selected rows; no value is carried from one call to the next.
        /// </summary>
        private CurrencyManager cm = null;
        /// <summary>
        /// Mirrors useSamplesCheckBox. FillForm reads it to paint the template label and button
        /// blue while templates are on but none is chosen.
        /// </summary>
        private bool _useSample = false;
        /// <summary>
        /// Тип торгов:
        /// </summary>
        private int _competitionType = -1;
        #endregion

        /// <summary>
        /// Minimum number of live CompetitionWorkGroup rows that SaveData_Click and
        /// CheckDataChanges demand before calling Save; set once in the constructor.
        /// </summary>
        private readonly int RequiredMembersForCommission;
        /// <summary>
        /// Constructor for designner
        /// </summary>
        protected CommissionMembersForm()
        {
            // Creates the designer controls, including the empty dgtsComissionCompetition style
            // that AdditionalInitializeComponents fills later.
            InitializeComponent();
            Config.VelvotraHelpProvider.AddHelpProvider(this, "CommissionMembersForm");
            // The setting is used only when it is a digit string with at least one non-zero digit:
            // the lookahead rejects "0" and "000", and the anchored digit run rejects signs,
            // spaces and decimals. For example "7" and "007" give 7, while "0", "-3" or a missing
            // setting fall back to 5.
            if (Parameters.Instance.Contains("RequiredMembersForCommission")
                && Regex.IsMatch(Parameters.Instance.GetValue("RequiredMembersForCommission"), "(?=.*[^0])(^[0-9]+$)"))
            {
                RequiredMembersForCommission = Convert.ToInt32(Parameters.Instance.GetValue("RequiredMembersForCommission"));
            }
            else
            {
                RequiredMembersForCommission = 5;
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="competitionId"></param>
        /// <param name="authorizedAgency"></param>
        public CommissionMembersForm(int competitionId, int authorizedAgency, int competitionType)
            : this()
        {
            // Stored before AdditionalInitializeComponents runs, because that method adds the
            // Auctionist column only when the type is 13.
            _competitionType = competitionType;
            // Must run before RefreshControls, which fills the commissionPostColumn created here.
            AdditionalInitializeComponents();

            _comission = new ComissionClass(competitionId, authorizedAgency);
            Text += " \"" + _comission.CompetitionName + "\"";

            // Binds the grids and wires the ComissionClass events; RefreshControls then sets the
            // post list and the protocol buttons from the competition type.
            SetDataSources();
            RefreshControls();

        }

        /// <summary>
        /// Освобождение используемых ресурсов.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds the tooltip created with it; disposing it releases those components
            // before the base form disposes its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Id торговой площадки ,к которой присоеденились организаторы торгов
        /// </summary>
        public int? TradePlatforms_Id { get; set; }
        #region Private Methods
        private void SetDataSources()
        {
            DataView dv = null;

            // The directory view is read-only and sorted by Name. Members are only copied out of
            // it by btnComissionMemberAdd and are never edited in place.
            dv = new DataView
            {
                Table = _comission.ComissionMembers, 
                AllowDelete = false,
                AllowEdit = false,
                AllowNew = false,
                Sort = "Name"
            };
            dgMembers_WorkGroup.DataSource = dv;

            // Same CompetitionWorkGroup table as the attendance-tab view below, but this view
            // allows edits so posts, flags and text can be changed in the grid. Rows cannot be
            // added or removed through the grid.
            dv = new DataView
            {
                Table = _comission.CompetitionWorkGroup, 
                AllowDelete = false,
                AllowEdit = true,
                AllowNew = false
            };
            dgComissionCompetition.DataSource = dv;

            // "0 <> 0" is false for every row, so representatives stay hidden until
            // SetSessionFilter replaces this filter with the chosen session's id. AllowEdit keeps
            // its default, so representative rows can be edited in the grid.
            dv = new DataView
            {
                RowFilter = "0 <> 0", 
                Table = _comission.Representative, 
                AllowDelete = false, 
                AllowNew = false
            };
            dgRepresentative.DataSource = dv;

            dv = new DataView
            {
                Table = _comission.Candidate,
                AllowDelete = false,
                AllowEdit = false,
                AllowNew = false
            };
            dgCandidates.DataSource = dv;

            // A second, read-only view on CompetitionWorkGroup feeds the attendance tab. Both
            // views see the same rows, so adding or removing a member changes both grids.
            dv = new DataView
                {
                    Table = _comission.CompetitionWorkGroup,
                    AllowDelete = false,
                    AllowEdit = false,
                    AllowNew = false
                };
            dgComissionCompetition_Session.DataSource = dv;

            // Attendance starts empty for the same reason as the representative view.
            dv = new DataView(_comission.ComissionSessionMembers)
                     {
                         AllowDelete = false,
                         AllowNew = false,
                         RowFilter = "0 <> 0"
                     };
            dgSessionMembers.DataSource = dv;

            // Unlike the other session views, this one gets no "0 <> 0" filter. It lists
            // explanations of every session until one is chosen, but FillForm keeps the session
            // tabs disabled until then.
            dgExplanation.DataSource = new DataView();
            ((DataView)dgExplanation.DataSource).Table = _comission.ComissionSessionExplanation;
            ((DataView)dgExplanation.DataSource).AllowDelete = false;
            ((DataView)dgExplanation.DataSource).AllowNew= false;

            // The question-author list shows session attendees by Name; its value,
            // CompetitionWorkGroup_Id, is what btnExplanation_Add stores.
            dv = new DataView();
            dv.Table = _comission.ComissionSessionMembers;
            dv.RowFilter = "0 <> 0";
            cbSessionMember.DisplayMember = "Name";
            cbSessionMember.ValueMember = "CompetitionWorkGroup_Id";
            cbSessionMember.DataSource = dv;

            // The answer list offers the session's representatives, with Representative_Id as the
            // value read by btnExplanation_Add.
            dv = new DataView();
            dv.Table = _comission.Representative;
            dv.RowFilter = "0 <> 0";
            cbRepresentative.DisplayMember = "Name";
            cbRepresentative.ValueMember = "Representative_Id";
            cbRepresentative.DataSource = dv;

            // заполняем выпадающий список шаблонов
            List<string> items = new List<string>();
            // The leading empty entry stands for "no template"; FillForm compares SelectedItem
            // with string.Empty to detect it.
            items.Add(string.Empty);
            foreach (DataRow row in _comission.ComissionSample.Rows)
            {
                items.Add(row["Name"].ToString());
            }
            comissionSampleComboBox.Items.AddRange(items.ToArray());

            // The stored template name is read from the first member row only. Example: with
            // templates "A" and "B" and a first row holding "C", the list becomes "", "A", "B",
            // "C" and "C" is selected. A null name or an empty table selects the empty entry.
            // Setting SelectedItem changes the index from -1, so
            // comissionSampleComboBox_SelectedIndexChanged already runs here and writes the chosen
            // name into every member row.
            if (_comission.CompetitionWorkGroup.Rows.Count > 0)
            {
                if (_comission.CompetitionWorkGroup.Rows[0].IsNull("WorkGroupName"))
                {
                    comissionSampleComboBox.SelectedItem = string.Empty;
                }
                else
                {
                    if (!items.Contains((string)_comission.CompetitionWorkGroup.Rows[0]["WorkGroupName"]))
                    {
                        comissionSampleComboBox.Items.Add((string)_comission.CompetitionWorkGroup.Rows[0]["WorkGroupName"]);
                    }
                    comissionSampleComboBox.SelectedItem = (string)_comission.CompetitionWorkGroup.Rows[0]["WorkGroupName"];
                }
            }
            else
            {
                comissionSampleComboBox.SelectedItem = string.Empty;
            }

            // Subscribed last, so building the views and choosing the initial combo item above
            // raise none of these handlers.
            _comission.SessionSelected += _comission_SessionSelected;
            _comission.SampleSelected += _comission_SampleSelected;
        }

        /// <summary>
        /// Инициализация компонент для такблиц
        /// </summary>
        private void AdditionalInitializeComponents()
        {
            // The designer leaves dgtsComissionCompetition without columns; they are built here,
            // and the order of the Add calls is the column order on screen.
            DataGridTextBoxColumn col = null;
            DataGridBoolColumn colbool = null;
            DataGridDBDateTimePicker colDate = null;
            #region dgtsComissionCompetition

            col = new DataGridTextBoxColumn
                      {
                          HeaderText = "Член комисии",
                          MappingName = "Name",
                          NullText = "(отсутствует)",
                          Width = 150
                      };
            dgtsComissionCompetition.GridColumnStyles.Add(col);
            // Registration date uses a date-time picker column showing day, month, year, hours and
            // minutes.
            colDate = new DataGridDBDateTimePicker
                          {
                              HeaderText = "Дата регистрации",
                              MappingName = "Date_Reg",
                              NullText = "(отсутствует)",
                              Format = "dd.MM.yyyy HH:mm",
                              Width = 100
                          };
            dgtsComissionCompetition.GridColumnStyles.Add(colDate);

            col = new DataGridTextBoxColumn
                      {
                          HeaderText = "Рабочая группа",
                          MappingName = "WorkGroup",
                          NullText = "(отсутствует)",
                          Width = 75
                      };
            dgtsComissionCompetition.GridColumnStyles.Add(col);

            // Kept in a field because RefreshControls later fills its Items from
            // AvailableCommissionPosts; the chosen value is stored in Post_Group.
            commissionPostColumn = new DataGridDBComboBox
                                    {
                                        HeaderText = "Должность в комиссии",
                                        MappingName = "Post_Group",
                                        Width = 90,
                                    };
            
            dgtsComissionCompetition.GridColumnStyles.Add(commissionPostColumn);

            
            // Only competition type 13 gets the Auctionist column; for other types that flag is
            // neither shown nor editable in this grid.
            if (_competitionType == 13)
            {
                colbool = new DataGridBoolColumn
                              {
                                  AllowNull = false,
                                  FalseValue = false,
                                  HeaderText = "Аукционист",
                                  MappingName = "Auctionist",
                                  TrueValue = true,
                                  Width = 75
                              };
                dgtsComissionCompetition.GridColumnStyles.Add(colbool);
            }

            // Bool columns have AllowNull off and explicit true and false values, so a cell
            // toggles between the two and never shows a null state.
            colbool = new DataGridBoolColumn
                          {
                              AllowNull = false,
                              FalseValue = false,
                              HeaderText = "Секретарь",
                              MappingName = "Secretary",
                              TrueValue = true, 
                              Width = 75
                          };
            dgtsComissionCompetition.GridColumnStyles.Add(colbool);

            colbool = new DataGridBoolColumn
                          {
                              AllowNull = false,
                              FalseValue = false,
                              HeaderText = "Право голоса",
                              MappingName = "Vote",
                              TrueValue = true, 
                              Width = 75
                          };
            dgtsComissionCompetition.GridColumnStyles.Add(colbool);

            col = new DataGridTextBoxColumn
                      {
                          HeaderText = "Должность",
                          MappingName = "Post",
                          NullText = "(отсутствует)",
                          Width = 75
                      };
            dgtsComissionCompetition.GridColumnStyles.Add(col);

            col = new DataGridTextBoxColumn
                      {
                          HeaderText = "Место работы",
                          MappingName = "WorkOffice",
                          NullText = "(отсутствует)",
                          Width = 75
                      };
            dgtsComissionCompetition.GridColumnStyles.Add(col);

            col = new DataGridTextBoxColumn
                      {
                          HeaderText = "Контактный телефон",
                          MappingName = "Telephone",
                          NullText = "(отсутствует)",
                          Width = 75
                      };
            dgtsComissionCompetition.GridColumnStyles.Add(col);

            col = new DataGridTextBoxColumn
                      {
                          HeaderText = "E-mail",
                          MappingName = "E-mail",
                          NullText = "(отсутствует)",
                          Width = 75
                      };
            dgtsComissionCompetition.GridColumnStyles.Add(col);

            col = new DataGridTextBoxColumn
                      {
                          HeaderText = "Порядок сортировки",
                          MappingName = "Sort",
                          NullText = "(отсутствует)",
                          Width = 75
                      };
            dgtsComissionCompetition.GridColumnStyles.Add(col);

            col = new DataGridTextBoxColumn
                      {
                          HeaderText = "Примечание",
                          MappingName = "Rezume",
                          NullText = "(отсутствует)",
                          Width = 75
                      };
            dgtsComissionCompetition.GridColumnStyles.Add(col);
            #endregion
        }

        private void btnComissionMemberDel_Click(object sender, EventArgs e)
        {
            // Looking up BindingContext with the grid's own DataSource and DataMember returns the
            // grid's CurrencyManager, which GetSelectedRows needs to map the selected grid rows to
            // DataRows.
            cm = (CurrencyManager)this.BindingContext[dgComissionCompetition.DataSource, dgComissionCompetition.DataMember];
            foreach (DataRow row in DataGridUtils.GetSelectedRows(cm, dgComissionCompetition))
            {
                // Each selected row is identified by its first primary key column and removed
                // through ComissionClass.
                _comission.CompetitionWorkGroup_Del((int)row[row.Table.PrimaryKey[0]]);
            }
            // Disabled after any removal. Only updateWizardButton, called after save, refresh or
            // FillForm, turns it back on.
            votingWizardButton.Enabled = false;
        }

        private void btnComissionMemberAdd_Click(object sender, EventArgs e)
        {
            // The directory grid's view wraps ComissionMembers or ComissionSampleMembers depending
            // on useSamplesCheckBox, so the selected rows come from whichever table is shown.
            cm = (CurrencyManager)this.BindingContext[dgMembers_WorkGroup.DataSource, dgMembers_WorkGroup.DataMember];
            foreach (DataRow row in DataGridUtils.GetSelectedRows(cm, dgMembers_WorkGroup))
            {
                // Defaults for each new member are: registration time now, sort 100, post "член
                // комиссии", voting on, no secretary or auctionist flag. Directory rows replace
                // only the personal fields; template rows also override sort, post and flags.
                DateTime date = DateTime.Now;
                string workGroup = "(рабочая группа)";
                string name = string.Empty;
                string post = string.Empty;
                string telephone = string.Empty;
                string email = string.Empty;
                int sort = 100;
                string post_Group = "член комиссии";
                string rezume = string.Empty;
                string workOffice = string.Empty;
                bool auctionist = false;
                bool secretary = false;
                bool vote = true;

                int comissionMemberId = -1;

                // The template name chosen in the combo is stamped on each new row.
                string workGroupName = comissionSampleComboBox.SelectedItem.ToString();
                if (!useSamplesCheckBox.Checked)
                {
                    // A full name is built only when all three parts are present. For example
                    // LastName "A", FirstName "B", Patronymic "C" gives "A B C"; with Patronymic
                    // null the Name column is used instead.
                    if (!row.IsNull("LastName") && !row.IsNull("FirstName") && !row.IsNull("Patronymic"))
                    {
                        name = string.Format("{0} {1} {2}", row["LastName"], row["FirstName"], row["Patronymic"]);
                    }
                    else
                    {
                        name = row.IsNull("Name") ? string.Empty : row["Name"].ToString();
                    }
                    post = row.IsNull("Post") ? string.Empty : (string)row["Post"];
                    telephone = row.IsNull("Telephone") ? string.Empty : (string)row["Telephone"];
                    email = row.IsNull("E-mail") ? string.Empty : (string)row["E-mail"];
                    workOffice = row.IsNull("WorkOffice") ? string.Empty : (string)row["WorkOffice"];
                    // ComissionMembers_Id links the new row back to its directory entry, or is -1
                    // when absent.
                    comissionMemberId = row.IsNull("ComissionMembers_Id") ? -1 : Convert.ToInt32(row["ComissionMembers_Id"]);
                }
                else
                {
                    // Template flags are true only when present and true, so a null Vote gives
                    // false here even though the directory default is true.
                    sort = row.IsNull("Sort") ? 100 : (int)row["Sort"];
                    post_Group = row.IsNull("Post_Group") ? "член комиссии" : (string)row["Post_Group"];
                    auctionist = !row.IsNull("Auctionist") && (bool) row["Auctionist"];
                    secretary = !row.IsNull("Secretary") && (bool)row["Secretary"];
                    vote = !row.IsNull("Vote") && (bool)row["Vote"];

                    // A template row is tied to its directory member through the column named like
                    // ComissionMembers' primary key. Name, post and contact details then come from
                    // that directory row, not from the template.
                    int id = (int)row[_comission.ComissionMembers.PrimaryKey[0].ColumnName];

                    DataRow commissionMember = _comission.ComissionMembers.Rows.Find(id);

                    // Both branches read the Name column, so in template mode the name is never
                    // built from its parts.
                    if (commissionMember.IsNull("LastName") && commissionMember.IsNull("FirstName") && commissionMember.IsNull("Patronymic"))
                    {
                        name = commissionMember.IsNull("Name") ? string.Empty : (string)commissionMember["Name"];
                    }
                    else
                    {
                        name = commissionMember.IsNull("Name") ? string.Empty : (string)commissionMember["Name"];
                    }
                    post = commissionMember.IsNull("Post") ? string.Empty : (string)commissionMember["Post"];
                    telephone = commissionMember.IsNull("Telephone") ? string.Empty : (string)commissionMember["Telephone"];
                    email = commissionMember.IsNull("E-mail") ? string.Empty : (string)commissionMember["E-mail"];
                    workOffice = commissionMember.IsNull("WorkOffice") ? string.Empty : (string)commissionMember["WorkOffice"];
                    comissionMemberId = commissionMember.IsNull("ComissionMembers_Id")
                                            ? -1
                                            : Convert.ToInt32(commissionMember["ComissionMembers_Id"]);
                }

                // Duplicates are detected by exact equality on name, post, telephone, e-mail and
                // work office against every row not marked Deleted.
                foreach (DataRow rowResult in _comission.CompetitionWorkGroup.Rows)
                {
                    if (rowResult.RowState != DataRowState.Deleted && rowResult["Name"].Equals(name) &&
                        rowResult["Post"].Equals(post) && rowResult["Telephone"].Equals(telephone) &&
                        rowResult["E-mail"].Equals(email) && rowResult["WorkOffice"].Equals(workOffice))
                    {
                        MessageBox.Show(this,
                                        "Члены комиссии по торгам не должны дублироваться!",
                                        "Ошибка добавления члена комиссии по торгам",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // Returning here stops the whole loop. Selected rows handled before the
                        // duplicate stay added, later ones are skipped, and the UpdateExpressions
                        // call and wizard disabling below do not run.
                        return;
                    }
                }

                // The values are positional, so inserting or reordering one entry shifts every
                // later field.
                _comission.CompetitionWorkGroup_Add(new object[]
                                                        {
                                                             null,
                                                             _comission.CompetitionId,
                                                             date,
                                                             workGroup,
                                                             name,
                                                             post,
                                                             telephone,
                                                             email,
                                                             workOffice,
                                                             sort,
                                                             post_Group,
                                                             rezume,
                                                             auctionist,
                                                             secretary,
                                                             vote,
                                                             workGroupName,
                                                             -1,
                                                             DBNull.Value,
                                                             comissionMemberId
                                                        });
            }
            // Called once after the whole batch rather than once per row.
            _comission.UpdateExpressions();
            votingWizardButton.Enabled = false;
        }

        private void btnRepresentativeAdd_Click(object sender, EventArgs e)
        {
            // Representatives belong to a session, so nothing is added until one is chosen;
            // otherwise a warning is shown.
            if (_comission.SessionIsSelected)
            {
                cm = (CurrencyManager)this.BindingContext[dgCandidates.DataSource, dgCandidates.DataMember];
                foreach (DataRow row in DataGridUtils.GetSelectedRows(cm, dgCandidates))
                {
                    // Each selected supplier gets one new representative row for the current
                    // session, keyed by its Candidate_Id. The remaining fields can then be edited
                    // in the representative grid.
                    _comission.Representative_Add(
                        new object[]
                            {
                                null,
                                _comission.Session,
                                (int) row["Candidate_Id"],
                                null
                            }
                        );
                }
                _comission.UpdateExpressions();
            }
            else
            {
                MessageBox.Show(this, "Не выбрано заседание комиссии", "Заседания комиссии", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void btnRepresentativeDel_Click(object sender, EventArgs e)
        {
            cm = (CurrencyManager)this.BindingContext[dgRepresentative.DataSource, dgRepresentative.DataMember];
            foreach (DataRow row in DataGridUtils.GetSelectedRows(cm, dgRepresentative))
            {
                // Each selected representative is removed by the first primary key column of
                // Representative.
                _comission.Representative_Del((int) row[_comission.Representative.PrimaryKey[0]]);
            }
        }

        private void btnExplanation_Add_Click(object sender, EventArgs e)
        {
            // All five checks must pass: a session is chosen, both combo boxes hold valid
            // selections, and the question and answer are non-blank after trimming. If any check
            // fails, the click does nothing and shows no message.
            if (_comission.SessionIsSelected && ClientUtils.ComboBoxDataValid(cbSessionMember) && ClientUtils.ComboBoxDataValid(cbRepresentative) &&
                tbQuestion.Text.Trim() != string.Empty && tbExplanation.Text.Trim() != string.Empty)
            {
                // The combo values are the asking member's CompetitionWorkGroup_Id and the
                // answering representative's Representative_Id, as set by ValueMember in
                // SetDataSources.
                _comission.CompetitiveComissionSessionExplanation_Add(
                             new object[]
                                 {
                                     null, 
                                     _comission.Session,
                                     (int)cbSessionMember.SelectedValue,
                                     (int)cbRepresentative.SelectedValue,
                                     tbQuestion.Text.Trim(),
                                     tbExplanation.Text.Trim()
                                 }
                     );
                // The text boxes are cleared only after a successful add, so a rejected entry
                // keeps its text for correction.
                tbQuestion.Text = string.Empty;
                tbExplanation.Text = string.Empty;
            }
        }

        private void btnExplanation_Del_Click(object sender, EventArgs e)
        {
            cm = (CurrencyManager)this.BindingContext[dgExplanation.DataSource, dgExplanation.DataMember];
            foreach (DataRow row in DataGridUtils.GetSelectedRows(cm, dgExplanation))
            {
                // Each selected explanation is removed by its first primary key column.
                _comission.CompetitiveComissionSessionExplanation_Del((int) row[row.Table.PrimaryKey[0]]);
            }
        }

        private void btnSessionMember_Add_Click(object sender, EventArgs e)
        {
            if (_comission.SessionIsSelected)
            {
                // Reads the attendance tab's read-only view of CompetitionWorkGroup; each selected
                // member's key is added as an attendee of the current session.
                cm = (CurrencyManager)this.BindingContext[dgComissionCompetition_Session.DataSource, dgComissionCompetition_Session.DataMember];
                foreach (DataRow row in DataGridUtils.GetSelectedRows(cm, dgComissionCompetition_Session))
                {
                    _comission.CompetitiveComissionSessionMembers_Add((int) row[row.Table.PrimaryKey[0]]);
                }
                _comission.UpdateExpressions();
            }
            else
            {
                MessageBox.Show(this, "Не выбрано заседание комиссии", "Заседания комиссии", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void btnSessionMember_Del_Click(object sender, EventArgs e)
        {
            cm = (CurrencyManager)this.BindingContext[dgSessionMembers.DataSource, dgSessionMembers.DataMember];
            // Attendance rows have a two-column primary key, and both parts are passed to remove
            // one.
            DataRow[] rows = DataGridUtils.GetSelectedRows(cm, dgSessionMembers);
            for (int i = 0; i < rows.Length; i++)
            {
                DataRow row = rows[i];
                _comission.CompetitiveComissionSessionMembers_Del((int) row[row.Table.PrimaryKey[0]],
                                                                  (int) row[row.Table.PrimaryKey[1]]);
            }
        }

        private void SetSessionFilter()
        {
            // Replaces the initial filters with an equality on the session id, so all five
            // sources, including the two combo boxes, show only the chosen session's rows.
            SetFilter(dgSessionMembers.DataSource, "CompetitiveComissionSession_Id", _comission.Session);
            SetFilter(dgExplanation.DataSource, "CompetitiveComissionSession_Id", _comission.Session);
            SetFilter(dgRepresentative.DataSource, "CompetitiveComissionSession_Id", _comission.Session);
            SetFilter(cbSessionMember.DataSource, "CompetitiveComissionSession_Id", _comission.Session);
            SetFilter(cbRepresentative.DataSource, "CompetitiveComissionSession_Id", _comission.Session);
        }

        private void SetFilter(object source, string columnName, object values)
        {
            // Example: column "CompetitiveComissionSession_Id" and value 17 give
            // "CompetitiveComissionSession_Id = 17". The value is inserted as text without quotes,
            // which suits a numeric id.
            string filter = string.Format("{0} = {1}", columnName, values);
            // A DataView source is filtered directly and a DataTable through its DefaultView; any
            // other source is left unfiltered.
            if (source is DataView)
            {
                ((DataView)source).RowFilter = filter;
            }
            if (source is DataTable)
            {
                ((DataTable)source).DefaultView.RowFilter = filter;
            }
        }

        private void RefreshData_Click(object sender, EventArgs e)
        {
            try
            {
                // The sender stays disabled while the refresh runs, including while its dialogs
                // are open; the finally block re-enables it even after an error.
                if (sender != null)
                {
                    if (sender is Control)
                    {
                        ((Control)sender).Enabled = false;
                    }
                    if (sender is MenuItem)
                    {
                        ((MenuItem)sender).Enabled = false;
                    }
                }
                // Reload happens only when CheckDataChanges allows it. After Cancel or a failed
                // save the in-memory data stays as it is, but RefreshControls still runs.
                if (CheckDataChanges())
                {
                    _comission.Load();
                }
                RefreshControls();
            }
            catch (Exception exception)
            {
                // Errors from Load, RefreshControls or a FillForm after saving land here. Save
                // errors inside CheckDataChanges are reported there and only skip the reload.
                MessageBox.Show(this, 
                                "Во время обновления данных возникла ошибка. Данные не были обновлены." +
                                "\r\n\r\n" +
                                "Текст ошибки:\r\n" + exception.Message,
                                "Обновление данных", 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Error);
            }
            finally
            {
                if (sender != null)
                {
                    if (sender is Control)
                    {
                        ((Control)sender).Enabled = true;
                    }
                    if (sender is MenuItem)
                    {
                        ((MenuItem)sender).Enabled = true;
                    }
                }
            }
            // Runs whether or not the refresh succeeded.
            updateWizardButton();
        }

        private void SaveData_Click(object sender, EventArgs e)
        {
            // Deleted rows are not counted. With a minimum of 5, five live rows plus one pending
            // deletion give 5 and the save proceeds; four live rows show the error and nothing is
            // saved.
            var memberCount = _comission.CompetitionWorkGroup.Select().Count(row => row.RowState != DataRowState.Deleted);
            if (memberCount >= RequiredMembersForCommission)
            {
                try
                {
                    if (sender != null)
                    {
                        if (sender is Control)
                        {
                            ((Control) sender).Enabled = false;
                        }
                        if (sender is MenuItem)
                        {
                            ((MenuItem) sender).Enabled = false;
                        }
                    }
                    // A failed save is reported by ShowSaveError, and the method still goes on to
                    // FillForm and updateWizardButton.
                    _comission.Save();
                }
                catch (Exception exception)
                {
                    ShowSaveError(exception);
                }
                finally
                {
                    if (sender != null)
                    {
                        if (sender is Control)
                        {
                            ((Control) sender).Enabled = true;
                        }
                        if (sender is MenuItem)
                        {
                            ((MenuItem) sender).Enabled = true;
                        }
                    }
                }
                FillForm();
                updateWizardButton();
            }
            else
            {
                MessageBox.Show(string.Format("В составе комиссии должно быть не менее {0} членов комиссии", RequiredMembersForCommission), "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ShowSaveError(Exception exception)
        {
            MessageBox.Show(this,
                            "Во время сохранения возникла ошибка. Данные не сохранены." +
                            "\r\n\r\n" +
                            "Текст ошибки:\r\n" + exception.Message,
                            "Сохранение данных",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
        }

        /// <summary>
        /// Returns true when the caller may go on: there are no pending changes, the user chose Yes
        /// and the save ran, or the user chose No to continue without saving. Cancel, or Yes with
        /// too few members, returns false. A failed save is reported here and also returns false.
        /// </summary>
        private bool CheckDataChanges()
        {
            if (_comission.HasChanges)
            {
                DialogResult result = MessageBox.Show(this, 
                                                      "В данные были внесены изменения. Сохранить данные?", 
                                                      "Сохранение изменений", 
                                                      MessageBoxButtons.YesNoCancel, 
                                                      MessageBoxIcon.Question);
                // With Yes, the same minimum-member rule as SaveData_Click applies before saving.
                if (result == DialogResult.Yes)
                {
                    var memberCount = _comission.CompetitionWorkGroup.Select().Count(r => r.RowState != DataRowState.Deleted);
                    if (memberCount >= RequiredMembersForCommission)
                    {
                        try
                        {
                            _comission.Save();
                        }
                        catch (Exception exception)
                        {
                            ShowSaveError(exception);
                            return false;
                        }
                        // FillForm runs only after a successful save.
                        FillForm();
                    }
                    else
                    {
                        MessageBox.Show(string.Format("В составе комиссии должно быть не менее {0} членов комиссии", RequiredMembersForCommission),
                                                "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                else if (result == DialogResult.Cancel)
                {
                    // Cancel returns false so the caller abandons its action.
                    return false;
                }
            }
            // Reached with no changes, after a successful save, or with No, in which case the
            // edits stay in memory unsaved.
            return true;
        }

        /// <summary>
        /// Обновление элементов, связанных с заседаниями
        /// </summary>
        private void FillForm()
        {
            if (_comission.SampleIsSelected)
            {
                // The template label shows FullName when present, otherwise Name.
                selectedSampleLabel.Text = _comission.SampleRow.IsNull("FullName")
                                          ? (string)_comission.SampleRow["Name"]
                                          : (string)_comission.SampleRow["FullName"];
                selectedSampleLabel.ForeColor = SystemColors.WindowText;
                selectSampleButton.ForeColor = SystemColors.WindowText;
                // If the combo still holds the empty entry, the chosen template's Name is added
                // when missing and then selected. Through the SelectedIndexChanged handler, that
                // writes the name into every member row's WorkGroupName.
                if (comissionSampleComboBox.SelectedItem.Equals(string.Empty))
                {
                    if (!comissionSampleComboBox.Items.Contains((string)_comission.SampleRow["Name"]))
                    {
                        comissionSampleComboBox.Items.Add((string)_comission.SampleRow["Name"]);
                    }
                    comissionSampleComboBox.SelectedItem = (string)_comission.SampleRow["Name"];
                }
            }
            else
            {
                selectedSampleLabel.Text = "(шаблон комиссии не выбран)";
                // Blue marks what still needs a choice: the template only while templates are in
                // use, the session whenever none is chosen.
                selectedSampleLabel.ForeColor = _useSample ? Color.Blue : SystemColors.WindowText;
                selectSampleButton.ForeColor = _useSample ? Color.Blue : SystemColors.WindowText;
            }

            if (_comission.SessionIsSelected)
            {
                comissionSessionLabel.Text = _comission.SessionRow["SessionName"].ToString();
                comissionSessionLabel.ForeColor = SystemColors.WindowText;
                selectComissionSessionButton.ForeColor = SystemColors.WindowText;
            }
            else
            {
                comissionSessionLabel.Text = "(заседание комиссии не выбрано)";
                comissionSessionLabel.ForeColor = Color.Blue;
                selectComissionSessionButton.ForeColor = Color.Blue;
            }
            // Attendance, representatives and explanations cannot be edited until a session is
            // chosen.
            sessionsTabControl.Enabled = _comission.SessionIsSelected;

            updateWizardButton();
        }


        private void SelectComissionSample()
        {
            // The picker lists ComissionSample with the style from CreateSampleStyle and is
            // disposed when it closes.
            using (DirectoryListForm form = new DirectoryListForm(_comission.ComissionSample, CreateSampleStyle())
                                            {Text = "Выберите шаблон комиссии"})
            {
                // Only OK with a selected row assigns Sample; Cancel or no selection leaves the
                // current template unchanged.
                if (form.ShowDialog(this) == DialogResult.OK && form.SelectedRow != null)
                {
                    _comission.Sample = (int)form.SelectedRow["CompetitiveComissionSample_Id"];
                }
            }
        }

        private DataGridTableStyle CreateSampleStyle()
        {
            // The grid uses this style only if MappingName equals the name of the table the picker
            // binds.
            DataGridTableStyle style = new DataGridTableStyle(){MappingName = "CompetitiveComissionSample"};
            DataGridTextBoxColumn col = new DataGridTextBoxColumn {
                                                                      HeaderText = "Наименование",
                                                                      MappingName = "Name",
                                                                      NullText = "(не указан)", 
                                                                      ReadOnly = true,
                                                                      Width = 150
                                                                  };
            style.GridColumnStyles.Add(col);

            col = new DataGridTextBoxColumn {
                                                HeaderText = "Полное наименование",
                                                MappingName = "FullName", 
                                                NullText = "(не указан)", 
                                                ReadOnly = true,
                                                Width = 250
                                            };
            style.GridColumnStyles.Add(col);

            col = new DataGridTextBoxColumn {
                                                HeaderText = "Описание",
                                                MappingName = "Notes", 
                                                NullText = "(не указан)",
                                                ReadOnly = true,
                                                Width = 200
                                            };
            style.GridColumnStyles.Add( col);
            return style;
        }

        /// <summary>
        /// Выбора шаблона комиссии
        /// </summary>
        private void _comission_SampleSelected(object sender, EventArgs e)
        {
            // FillForm runs before LoadComissionSampleMember, so the labels change before the
            // template's members are loaded.
            FillForm();

            _comission.LoadComissionSampleMember();
        }


        /// <summary>
        /// Выбор заседания комиссии
        /// </summary>
        private void SelectComissionSession()
        {
            // Pending edits are settled first. Cancel, a failed save or too few members leave the
            // current session in place.
            if (CheckDataChanges())
            {
                using (DirectoryListForm form = new DirectoryListForm(_comission.ComissionSession, CreateSessionStyle())
                                                    { Text = "Выберите заседание комиссии" })
                {
                    // The picker gets add, edit and delete callbacks that work directly on the
                    // ComissionSession table.
                    form.SetAddItemEvent(AddComissionSession);
                    form.SetEditItemEvent(EditComissionSession);
                    form.SetDeleteItemEvent(DeleteComissionSession);
                    if (form.ShowDialog(this) == DialogResult.OK && form.SelectedRow != null)
                    {
                        // Only OK with a selected row changes the session.
                        _comission.Session = (int)form.SelectedRow["CompetitiveComissionSession_Id"];
                    }
                }
            }
        }

        private DataGridTableStyle CreateSessionStyle()
        {
            DataGridTableStyle style = new DataGridTableStyle(){MappingName = "CompetitiveComissionSession"};
            DataGridTextBoxColumn col = new DataGridTextBoxColumn
                                            {
                                                HeaderText = "Дата проведения",
                                                MappingName = "Date",
                                                ReadOnly = true,
                                                Width = 150
                                            };
            style.GridColumnStyles.Add(col);
            col = new DataGridTextBoxColumn
                      {
                          HeaderText = "Место проведения", 
                          MappingName = "Place",
                          NullText = "(не указан)", 
                          ReadOnly = true,
                          Width = 250
                      };
            style.GridColumnStyles.Add( col);
            col = new DataGridTextBoxColumn
                      {
                          HeaderText = "Тип протокола",
                          MappingName = "ProtocolName",
                          NullText = "(не указан)",
                          ReadOnly = true,
                          Width = 250
                      };
            style.GridColumnStyles.Add(col);
            return style;
        }

        void AddComissionSession(object sender, DirectoryListEventArgs e)
        {
            // The new row is created detached and handed to the picker through e.Row. It joins the
            // table only when the edit dialog returns OK, so a cancel leaves the table untouched.
            e.Row = _comission.ComissionSession.NewRow();
            using (ComissionSessionEditForm form = new ComissionSessionEditForm(e.Row, _comission.SessionTypes))
            {
                form.ShowDialog(this);
                e.Success = form.DialogResult == DialogResult.OK;
                if (e.Success)
                {
                    form.WriteDataFromForm(e.Row);
                    // Comp_Id is set after WriteDataFromForm, so this competition id is the value
                    // the row keeps.
                    e.Row["Comp_Id"] = _comission.CompetitionId;
                    _comission.ComissionSession.Rows.Add(e.Row);
                }
            }
        }

        void EditComissionSession(object sender, DirectoryListEventArgs e)
        {
            // Edits the picker's row in place; e.Success tells the picker whether the row was
            // changed.
            using (ComissionSessionEditForm form = new ComissionSessionEditForm(e.Row, _comission.SessionTypes))
            {
                form.ShowDialog(this);
                e.Success = form.DialogResult == DialogResult.OK;
                if (e.Success)
                {
                    form.WriteDataFromForm(e.Row);
                }
            }
        }

        void DeleteComissionSession(object sender, DirectoryListEventArgs e)
        {
            // A row added here and never saved is simply removed. A stored row is marked Deleted,
            // so its removal stays pending until changes are saved or accepted.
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
        /// Выбор заседания комиссии
        /// </summary>
        private void _comission_SessionSelected(object sender, EventArgs e)
        {
            // Labels and filters are switched to the new session before the attendance check
            // below.
            FillForm();
            SetSessionFilter();

            if (_comission.SessionIsSelected)
            {
                // A session with no attendance rows is pre-filled with every current commission
                // member. Example: a new session with four live members and one pending deletion
                // gets four attendees; a session that already has one attendee gets none added.
                if (_comission.ComissionSessionMembers.Select("CompetitiveComissionSession_Id = " + _comission.Session).Count() == 0)
                {
                    cm = (CurrencyManager)this.BindingContext[dgComissionCompetition_Session.DataSource, dgComissionCompetition_Session.DataMember];
                    // Walks the whole table, not the grid's view, so the view's filter and sort do
                    // not matter. Deleted rows are skipped because their current values cannot be
                    // read.
                    foreach (DataRow row in ((DataView)dgComissionCompetition_Session.DataSource).Table.Rows)
                    {
                        if (row.RowState == DataRowState.Deleted)
                        {
                            continue;
                        }
                        _comission.CompetitiveComissionSessionMembers_Add((int)row[row.Table.PrimaryKey[0]]);
                    }
                    _comission.UpdateExpressions();
                }
            }
        }

        #endregion

        private void CommissionMembers_Load(object sender, EventArgs e)
        {
            // Brings the labels, sub-tab state and wizard button in line with the data before the
            // form first appears.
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

        private void CommissionMembers_Closing(object sender, CancelEventArgs e)
        {
            // Closing is cancelled when CheckDataChanges returns false, so Cancel or a failed or
            // refused save keeps the form open with its edits.
            if (!CheckDataChanges())
            {
                e.Cancel = true;
            }
        }

        private void useSamplesCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            _useSample = useSamplesCheckBox.Checked;
            // The directory grid keeps one DataView and only its table is swapped. The grid
            // carries two table styles, mapped to ComissionMembers and
            // CompetitiveComissionSampleMembers, and uses whichever matches the bound table's
            // name.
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
            // A template can be chosen only while templates are in use.
            selectSamplePanel.Enabled = _useSample;
            FillForm();
        }

        void votingWizardButton_Click(object sender, EventArgs e)
        {
            // The wizard opens only after pending edits are settled.
            if (CheckDataChanges())
            {
                try
                {
                    using (VotingWizardForm vF = new VotingWizardForm(_comission.CompetitionId))
                    {
                        // Passes on the platform id set by the caller; it is null unless assigned.
                        vF.TradePlatforms_Id = this.TradePlatforms_Id;
                        vF.ShowDialog(this);

                        //добавление заседания в таблицу внесенных заседаний
                        //если таблица не была еще заполнена
                        if (vF.Session != null && !_comission.ComissionSession.Rows.Contains(vF.Session.Id))
                        {
                            // A session created by the wizard is added to ComissionSession only if
                            // its id is absent; Rows.Contains looks the id up by the table's
                            // primary key.
                            var commissionSessionRow = _comission.ComissionSession.NewRow();
                            commissionSessionRow["CompetitiveComissionSession_Id"] = vF.Session.Id;
                            commissionSessionRow["Place"] = vF.Session.Place;
                            commissionSessionRow["Date"] = vF.Session.Date;
                            commissionSessionRow["SessionType_Id"] = vF.Session.SessionType;
                            commissionSessionRow["Comp_Id"] = _comission.CompetitionId;
                            _comission.ComissionSession.Rows.Add(commissionSessionRow);
                            // AcceptChanges marks the row as unchanged, so it is not a pending
                            // insert for the next save.
                            _comission.ComissionSession.AcceptChanges();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any error from the wizard or from copying its session is shown with its
                    // message, and the full exception text is passed along as details.
                    ErrorMessageBox.Show(this, ex.Message, "ERROR!", ex.ToString());
                    return;
                }
            }
        }
        private void updateWizardButton()
        {
            // делаем доступной кнопку если есть хотя бы один член комиссии
            bool enable = _comission.CompetitionWorkGroup.Rows.Cast<DataRow>().Any(row => !(row.RowState == DataRowState.Deleted));
            // Deleted rows do not count, so deleting every member disables the button.
            votingWizardButton.Enabled = enable;
        }

        /// <summary>
        /// Created in AdditionalInitializeComponents; RefreshControls depends on that having run.
        /// </summary>
        DataGridDBComboBox commissionPostColumn;
        private void RefreshControls()
        {
            // The post choices are reloaded on each refresh, so the combo column follows
            // AvailableCommissionPosts.
            commissionPostColumn.Items = _comission.AvailableCommissionPosts;

            // Protocol buttons stay hidden unless the GetProtocolsFromCommission parameter is on
            // and the type is 13 or 3. Type 13 shows two buttons and type 3 shows three, and the
            // texts set here replace the designer texts.
            if (Parameters.Instance["GetProtocolsFromCommission"])
            {
                if (_competitionType == 13)
                {
                    protocolButton.Text = "Протокол рассмотрения заявок";
                    protocolButton.Visible = true;
                    protocol2Button.Text = "Протокол подведения итогов";
                    protocol2Button.Visible = true;
                }
                if (_competitionType == 3)
                {
                    protocolButton.Text = "Протокол вскрытия конвертов";
                    protocolButton.Visible = true;
                    protocol2Button.Text = "Протокол рассмотрения заявок";
                    protocol2Button.Visible = true;
                    protocol3Button.Text = "Протокол оценки и сопоставления заявок";
                    protocol3Button.Visible = true;
                }
            }
        }
        private void GetProtocol(string protocolName)
        {
            // A null entry from ClientReport.List ends with a message that the report is missing
            // or not permitted.
            Report report = ClientReport.List[protocolName];
            if (report == null)
            {
                MessageBox.Show(this, "Отчет не найден или у вас недостаточно прав для его выполнения.", "Предпросмотр протоколов", 
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The report receives only the competition id before the modal preview runs.
            report.Parameters["Comp_Id"].Value = _comission.CompetitionId;
            using (UniversalReportForm reportForm = new UniversalReportForm(report))
            {
                reportForm.ShowDialog(this);
            }
        }
        private void protocolButton_Click(object sender, EventArgs e)
        {
            // Protocols open only when CheckDataChanges allows it. The report depends on the type,
            // and other types do nothing.
            if (CheckDataChanges())
            {
                if (_competitionType == 13)
                {
                    GetProtocol("OnlineCompetitionProtocol1_рассмотрение");
                }
                if (_competitionType == 3)
                {
                    GetProtocol("report_comp_protocol_OK1-trade");
                }
            }
        }

        private void protocol2Button_Click(object sender, EventArgs e)
        {
            // Same mapping as the first protocol button: type 13 and type 3 each get their second
            // report.
            if (CheckDataChanges())
            {
                if (_competitionType == 13)
                {
                    GetProtocol("OnlineCompetitionProtocol2_итоги");
                }
                if (_competitionType == 3)
                {
                    GetProtocol("report_comp_protocol_OK2-trade");
                }
            }

        }
        private void protocol3Button_Click(object sender, EventArgs e)
        {
            if (CheckDataChanges())
            {
                // Only type 3 has a third protocol, and RefreshControls shows this button only for
                // it.
                if (_competitionType == 3)
                {
                    GetProtocol("report_comp_protocol_OK3-trade");
                }
            }
        }

        private void comissionSampleComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A null selection changes nothing.
            if (comissionSampleComboBox.SelectedItem != null)
            {
                // The choice is stamped on every row of CompetitionWorkGroup, so all members carry
                // the same template name.
                foreach (DataRow row in _comission.CompetitionWorkGroup.Rows)
                {
                    row["WorkGroupName"] = comissionSampleComboBox.SelectedItem.ToString();
                }
            }
        }

        /// <summary>
        /// Filters the directory grid on Name or POST containing the escaped search text. For input
        /// "50%" the filter is "[Name] LIKE '%50[%]%' OR [POST] LIKE '%50[%]%'". Empty text gives
        /// "LIKE '%%'", which matches every row whose Name or POST is not null. The sort is reset
        /// to Name ascending.
        /// </summary>
        private void searchStringControl_Apply(object sender, EventArgs e)
        {
            ((DataView)dgMembers_WorkGroup.DataSource).RowFilter = string.Format("[Name] LIKE '%{0}%' OR [POST] LIKE '%{0}%'", EscapeLikeValue(searchStringControl.Text));
            ((DataView)dgMembers_WorkGroup.DataSource).Sort = "Name ASC";
        }

        /// <summary>
        /// Экранирование значения для выражения LIKE в фильтре DataView
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            // Null and empty input both give an empty pattern.
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    // Wildcard and bracket characters are wrapped in brackets so the LIKE pattern
                    // matches them literally; for example "a*b" becomes "a[*]b".
                    case '[':
                    case ']':
                    case '*':
                    case '%':
                        builder.Append('[').Append(c).Append(']');
                        break;
                    // A single quote is doubled so it stays inside the quoted literal; "x'y"
                    // becomes "x''y".
                    case '\'':
                        builder.Append("''");
                        break;
                    default:
                        builder.Append(c);
                        break;
                }
            }
            return builder.ToString();
        }
    }
}
