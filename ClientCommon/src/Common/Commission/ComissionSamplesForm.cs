/*
 * Maintains commission members and the member lists of commission templates in a Windows Forms
 * window, with one ComissionSamplesClass instance shared by both grids and every handler.
 * Construction loads that object and binds two views, which block adding or deleting rows in the
 * grid itself, to its members table and its template-members table. Choosing a template first
 * offers to save pending changes, then opens a directory list whose add, edit and delete callbacks
 * change the template table in memory. The chosen id then drives the header label and the reload
 * of template members. Toolbar handlers add or remove rows through the shared object, and pending
 * edits are written by Save, called from the save button or from the change prompt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Velvotra.Common;

namespace Velvotra.Client.Operator
{
    /// <summary>
    /// Форма для работы с комиссией и её шаблонами
    /// </summary>
    public class ComissionSamplesForm : Form
    {
        #region Регион полей

        /// <summary>
        /// Shared data object: every handler reads and changes the commission tables only through
        /// this instance, so its HasChanges and SampleIsSelected state reflect all edits made in
        /// the form.
        /// </summary>
        private ComissionSamplesClass _comission;
        /// <summary>
        /// Reassigned by each handler that reads grid selections, so it only holds whichever grid's
        /// binding manager was fetched last; nothing relies on its value between calls.
        /// </summary>
        private CurrencyManager cm;
        /// <summary>
        /// Kept as a field, unlike the template-members view, because the search handler changes
        /// its RowFilter after binding.
        /// </summary>
        private DataView _membersDataView;
        #endregion

        #region Интерфейсная часть
        private Panel pnlMembersSample_Bottom;
        private Splitter splSamples;
        private Panel pnlRight_Samples;
        private Button removeMemberFromSampleButton;
        private Button addMemberToSampleButton;
        private Label comissionSampleFullNameLabel;
        private Button selectComissionButton;
        private DataGrid sampleMembersDataGrid;
        private Panel topPanel;
        private Panel selectSamplePanel;
        private Panel listPanel;
        private DataGrid membersDataGrid;
        private ToolStrip membersToolStrip;
        private ToolStripButton addMemberToolStripButton;
        private ToolStripButton delMemberToolStripButton;
        private ToolStrip mainToolStrip;
        private ToolStripButton saveChangesToolStripButton;
        private ToolStripButton refreshToolStripButton;
        private Velvotra.Controls.SearchStringControl searchStringControl;
        /// <summary>
        /// Table styles apply only when MappingName equals the bound table's name, here
        /// ComissionMembers and CompetitiveComissionSampleMembers; if the names differ, the grids
        /// fall back to default columns.
        /// </summary>
        private DataGridTableStyle dataGridTableStyle1;
        private DataGridTextBoxColumn dataGridTextBoxColumn1;
        private DataGridTextBoxColumn dataGridTextBoxColumn2;
        private DataGridTextBoxColumn dataGridTextBoxColumn3;
        private DataGridTextBoxColumn dataGridTextBoxColumn4;
        private DataGridTextBoxColumn dataGridTextBoxColumn5;
        private DataGridBoolColumn dataGridBoolColumn1;
        private DataGridTableStyle dataGridTableStyle2;
        private DataGridTextBoxColumn dataGridTextBoxColumn6;
        private DataGridTextBoxColumn dataGridTextBoxColumn7;
        private DataGridTextBoxColumn dataGridTextBoxColumn8;
        private DataGridBoolColumn dataGridBoolColumn2;
        private DataGridBoolColumn dataGridBoolColumn3;
        private DataGridBoolColumn dataGridBoolColumn4;
        private DataGridBoolColumn dataGridBoolColumn5;
        private System.ComponentModel.Container components;
        #endregion

        #region Конструкторы
        /// <summary>
        /// Конструктор без параметров
        /// </summary>
        public ComissionSamplesForm()
        {
            // Controls must exist before SetDataSources assigns grid data sources, and Load runs
            // before the views are built over the loaded tables.
            this.InitializeComponent();
            this._comission = new ComissionSamplesClass();
            this._comission.Load();
            SetDataSources();
        }

        /// <summary>
        /// Конструктор принимает параметр - id организатора
        /// </summary>
        /// <param name="authorizedAgency">id организатора</param>
        public ComissionSamplesForm(int? authorizedAgency)
        {
            this.InitializeComponent();
            // The nullable organizer id is handed to the data object; the rest of the sequence
            // matches the parameterless constructor.
            this._comission = new ComissionSamplesClass(authorizedAgency);
            this._comission.Load();
            SetDataSources();
        } 
        #endregion

        /// <summary>
        /// Назначить источники данных гридам
        /// </summary>
        private void SetDataSources()
        {
            DataView se = null;
            // AllowNew and AllowDelete are off, so users cannot add or remove rows in the grid
            // directly; row changes go only through the toolbar and arrow-button handlers.
            _membersDataView = new DataView(_comission.ComissionMembers);
            _membersDataView.AllowDelete = false;
            _membersDataView.AllowNew = false;
            this.membersDataGrid.DataSource = _membersDataView;

            se = new DataView(this._comission.CompetitiveComissionSampleMembers);
            se.AllowDelete = false;
            se.AllowNew = false;
            this.sampleMembersDataGrid.DataSource = se;
        }

        #region Блок проверок

        /// <summary>
        /// Проверить на наличие изменений в текущем шаблоне. В случае наличия - спросить - сохранить или нет
        /// </summary>
        private bool CheckDataChanges()
        {
            // Returns true when the caller may go on, including when there is nothing to save.
            if (!this._comission.HasChanges) return true;
            // The default button is Cancel, so pressing Enter keeps the current template and its
            // unsaved edits.
            DialogResult result = MessageBox.Show
                (
                    this,
                    "В текущий шаблон комиссии были внесены изменения. При выборе другого шаблона на редактирование изменения будут потеряны. Сохранить изменения?",
                    "Сохранение изменений",
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button3
                );
            if (result == DialogResult.Cancel) return false;
            // On No nothing is saved and true is returned, so the caller's next step (selecting
            // another template or reloading) discards the edits.
            if (result == DialogResult.Yes) this._comission.Save();
            return true;
        }
        #endregion

        #region Блок методов для формы

        /// <summary>
        /// Заполнить форму
        /// </summary>
        private void FillForm()
        {
            if (this._comission.SampleIsSelected)
            {
                // Shows FullName when it is set and falls back to the short Name when FullName is
                // DBNull.
                this.comissionSampleFullNameLabel.Text = this._comission.SampleRow.IsNull("FullName") ? (string)this._comission.SampleRow["Name"] : (string)this._comission.SampleRow["FullName"];
            }
            else
            {
                this.comissionSampleFullNameLabel.Text = "(шаблон комиссии не выбран)";
            }
        }

        /// <summary>
        /// Выбрать новый шаблон
        /// </summary>
        private void SelectComissionSample()
        {
            // Stops here if the user cancelled the save prompt, leaving the current template
            // untouched.
            if (!CheckDataChanges()) return;
            // The directory list works directly on the template table, so rows added, edited or
            // deleted in it stay as pending changes in that table until Save.
            using (DirectoryListForm dlf = new DirectoryListForm(this._comission.CompetitiveComissionSample, CreateSampleStyle()))
            {
                dlf.Text = "Выберите шаблон комиссии";
                dlf.SetAddItemEvent(new DirectoryListEventHandler(AddComissionSample));
                dlf.SetEditItemEvent(new DirectoryListEventHandler(EditComissionSample));
                dlf.SetDeleteItemEvent(new DirectoryListEventHandler(DeleteComissionSample));
                // Both an OK result and a selected row are needed; closing with OK but no
                // selection leaves the current template as it was.
                if (dlf.ShowDialog(this) == DialogResult.OK && dlf.SelectedRow != null)
                {
                    // Sample is set first because FillForm reads the selected template row and
                    // LoadComissionSampleMember loads members for this id.
                    this._comission.Sample = (int)dlf.SelectedRow["CompetitiveComissionSample_Id"];
                    this.FillForm();
                    this._comission.LoadComissionSampleMember();
                }
            }
        }

        /// <summary>
        /// Создать стиль для таблицы выбора шаблона
        /// </summary>
        /// <returns></returns>
        private DataGridTableStyle CreateSampleStyle()
        {
            DataGridTableStyle st = new DataGridTableStyle();
            // Must equal the template table's name for these columns to be used by the directory
            // list grid.
            st.MappingName = "CompetitiveComissionSample";
            DataGridTextBoxColumn tb = new DataGridTextBoxColumn();
            tb.HeaderText = "Наименование";
            tb.MappingName = "Name";
            tb.NullText = "(не указан)";
            // Columns are read-only because template fields are changed through the edit dialog
            // opened by EditComissionSample.
            tb.ReadOnly = true;
            tb.Width = 150;
            st.GridColumnStyles.Add(tb);
            tb = new DataGridTextBoxColumn();
            tb.HeaderText = "Полное наименование";
            tb.MappingName = "FullName";
            tb.NullText = "(не указан)";
            tb.ReadOnly = true;
            tb.Width = 250;
            st.GridColumnStyles.Add(tb);
            tb = new DataGridTextBoxColumn();
            tb.HeaderText = "Описание";
            tb.MappingName = "Notes";
            tb.NullText = "(не указан)";
            tb.ReadOnly = true;
            tb.Width = 200;
            st.GridColumnStyles.Add(tb);
            return st;
        }

        /// <summary>
        /// Экранировать значение для шаблона LIKE в фильтре
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            // Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(value)) return value;
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    // Brackets make the DataView LIKE parser treat these characters literally,
                    // e.g. "50%" becomes "50[%]" and "a*b" becomes "a[*]b".
                    case ']':
                    case '[':
                    case '%':
                    case '*':
                        sb.Append('[').Append(c).Append(']');
                        break;
                    // A single quote would end the string literal in the filter, so it is doubled:
                    // "a'b" becomes "a''b".
                    case '\'':
                        sb.Append("''");
                        break;
                    default:
                        sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }
        #endregion

        #region Обработчики событий
        /// <summary>
        /// Обрабочик события "добавление нового шаблона"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddComissionSample(object sender, DirectoryListEventArgs e)
        {
            // NewRow creates a detached row, so a cancelled dialog leaves the template table
            // unchanged.
            e.Row = this._comission.CompetitiveComissionSample.NewRow();
            e.Row["Name"] = "Новый шаблон";
            using (ComissionSampleEditForm cse = new ComissionSampleEditForm(e.Row))
            {
                cse.ShowDialog(this);
                e.Success = (cse.DialogResult == DialogResult.OK);
                if (e.Success)
                {
                    // The row is filled from the dialog before Rows.Add, so the table only ever
                    // receives the edited values.
                    cse.WriteDataFromForm(e.Row);
                    this._comission.CompetitiveComissionSample.Rows.Add(e.Row);
                }
            }
        }

        /// <summary>
        /// Обрабочик события "редактирование данных шаблона"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditComissionSample(object sender, DirectoryListEventArgs e)
        {
            // Edits the row in place; on Cancel nothing is written back, and e.Success tells the
            // directory list whether the row changed.
            using (ComissionSampleEditForm cse = new ComissionSampleEditForm(e.Row))
            {
                cse.ShowDialog(this);
                e.Success = (cse.DialogResult == DialogResult.OK);
                if (e.Success)
                {
                    cse.WriteDataFromForm(e.Row);
                }
            }
        }

        /// <summary>
        /// Обрабочик события "удаление шаблона"
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteComissionSample(object sender, DirectoryListEventArgs e)
        {
            // A row added in this session is detached from the table at once; any other row is
            // marked through Delete and stays as a pending change.
            if (e.Row.RowState == DataRowState.Added)
                this._comission.CompetitiveComissionSample.Rows.Remove(e.Row);
            else
                e.Row.Delete();
        }

        /// <summary>
        /// Выбор шаблона комиссии
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void selectComissionButton_Click(object sender, EventArgs e)
        {
            this.SelectComissionSample();
            // The template-member arrow buttons start disabled and are enabled only here, after a
            // template is chosen, which is why the remove handler has no selection check of its
            // own.
            this.addMemberToSampleButton.Enabled = this._comission.SampleIsSelected;
            this.removeMemberFromSampleButton.Enabled = this._comission.SampleIsSelected;
        }

        /// <summary>
        /// Сохранение данных - как для списка, так и для таблицы наполнения шаблона
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveChangesButton_Click(object sender, EventArgs e)
        {
            //Зафиксировать возможные правки в гридах
            this.BindingContext[membersDataGrid.DataSource, membersDataGrid.DataMember].EndCurrentEdit();
            // Both grids' in-progress cell edits are committed before Save, otherwise a value
            // still being typed would be left out.
            this.BindingContext[sampleMembersDataGrid.DataSource, sampleMembersDataGrid.DataMember].EndCurrentEdit();
            //Сохранить членов комиссии и членов шаблона
            this._comission.Save();
            //Обновить статус шаблона - если какого-то человека забрали
            FillForm();
        }

        /// <summary>
        /// Обработчик события - Добавить человека в шаблон
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSampleMemberAdd_Click(object sender, EventArgs e)
        {
            // Guards against adding members when no template id is available to link them to.
            if (this._comission.SampleIsSelected)
            {
                cm = ((CurrencyManager)(this.BindingContext[membersDataGrid.DataSource, membersDataGrid.DataMember]));
                DataRow[] rows = DataGridUtils.GetSelectedRows(cm, membersDataGrid);
                foreach (DataRow row in rows)
                {
                    // Each item array holds null first, then the current template id, then the
                    // selected member's key; the key is read as the first primary-key column cast
                    // to int, so the members table needs an integer primary key.
                    this._comission.CompetitiveComissionSampleMembers_Add
                        (
                            new object[]
                            {
                                null,
                                _comission.Sample,
                                (int)row[row.Table.PrimaryKey[0]]
                            }
                        );
                }
                //Обновить выражения в шаблоне комиссии
                this._comission.UpdateExpressions();
            }
            else
            {
                MessageBox.Show(this, "Не выбран шаблон комиссии для заполнения!", "Внимание!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Обработчик события - Удалить человека из шаблона
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSampleMemberDel_Click(object sender, EventArgs e)
        {
            // Removes every selected template-member row by its first primary-key value, which is
            // cast to int.
            cm = ((CurrencyManager)(this.BindingContext[sampleMembersDataGrid.DataSource, sampleMembersDataGrid.DataMember]));
            DataRow[] rows = DataGridUtils.GetSelectedRows(cm, sampleMembersDataGrid);
            foreach (DataRow row in rows)
            {
                this._comission.CompetitiveComissionSampleMembers_Del((int)row[row.Table.PrimaryKey[0]]);
            }
        }

        /// <summary>
        /// Обработчик события - Добавить члена комиссии
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMemberAdd_Click(object sender, EventArgs e)
        {
            // Adds a blank member row to be filled in directly in the members grid.
            this._comission.ComissionMembers_AddEmpty();
        }

        /// <summary>
        /// Обработчик события - Удалить члена комиссии
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMemberDel_Click(object sender, EventArgs e)
        {
            // Selected rows are collected before any deletion; each is removed by its integer
            // primary key, then expressions in the template data are refreshed.
            cm = ((CurrencyManager)(this.BindingContext[membersDataGrid.DataSource, membersDataGrid.DataMember]));
            DataRow[] rows = DataGridUtils.GetSelectedRows(cm, membersDataGrid);
            foreach (DataRow row in rows)
            {
                this._comission.ComissionMembers_Del((int)row[row.Table.PrimaryKey[0]]);
            }
            this._comission.UpdateExpressions();
        }

        /// <summary>
        /// Обработчик события - Обновить данные
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void refreshButton_Click(object sender, EventArgs e)
        {
            // Reloads only if the user did not cancel the prompt; choosing No drops the pending
            // edits.
            if (CheckDataChanges())
            {
                this._comission.Load();
            }
        }

        /// <summary>
        /// Поиск в таблице
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void searchStringControl1_Apply(object sender, EventArgs e)
        {
            // Filters the members view to names containing the search text, e.g. "a*b" gives the
            // filter [Name] LIKE '%a[*]b%'; empty text gives '%%', which shows every row with a
            // non-null Name.
            _membersDataView.RowFilter = "[Name] LIKE '%" + EscapeLikeValue(this.searchStringControl.Text) + "%'";
        }

        #endregion
        /// <summary>
        /// Методы, автоматически созданные средой IDE - НЕ УДАЛЯТЬ!!!
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ComissionSamplesForm));
            this.pnlMembersSample_Bottom = new System.Windows.Forms.Panel();
            this.splSamples = new System.Windows.Forms.Splitter();
            this.pnlRight_Samples = new System.Windows.Forms.Panel();
            this.removeMemberFromSampleButton = new System.Windows.Forms.Button();
            this.addMemberToSampleButton = new System.Windows.Forms.Button();
            this.sampleMembersDataGrid = new System.Windows.Forms.DataGrid();
            this.listPanel = new System.Windows.Forms.Panel();
            this.membersDataGrid = new System.Windows.Forms.DataGrid();
            this.membersToolStrip = new System.Windows.Forms.ToolStrip();
            this.addMemberToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.delMemberToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.searchStringControl = new Velvotra.Controls.SearchStringControl();
            this.comissionSampleFullNameLabel = new System.Windows.Forms.Label();
            this.selectSamplePanel = new System.Windows.Forms.Panel();
            this.selectComissionButton = new System.Windows.Forms.Button();
            this.topPanel = new System.Windows.Forms.Panel();
            this.mainToolStrip = new System.Windows.Forms.ToolStrip();
            this.saveChangesToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.refreshToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn3 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn4 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn5 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridBoolColumn1 = new System.Windows.Forms.DataGridBoolColumn();
            this.dataGridTableStyle2 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn6 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn7 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn8 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridBoolColumn2 = new System.Windows.Forms.DataGridBoolColumn();
            this.dataGridBoolColumn3 = new System.Windows.Forms.DataGridBoolColumn();
            this.dataGridBoolColumn4 = new System.Windows.Forms.DataGridBoolColumn();
            this.dataGridBoolColumn5 = new System.Windows.Forms.DataGridBoolColumn();
            this.pnlMembersSample_Bottom.SuspendLayout();
            this.pnlRight_Samples.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sampleMembersDataGrid)).BeginInit();
            this.listPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.membersDataGrid)).BeginInit();
            this.membersToolStrip.SuspendLayout();
            this.selectSamplePanel.SuspendLayout();
            this.topPanel.SuspendLayout();
            this.mainToolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlMembersSample_Bottom
            // 
            this.pnlMembersSample_Bottom.Controls.Add(this.splSamples);
            this.pnlMembersSample_Bottom.Controls.Add(this.pnlRight_Samples);
            this.pnlMembersSample_Bottom.Controls.Add(this.listPanel);
            this.pnlMembersSample_Bottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMembersSample_Bottom.Location = new System.Drawing.Point(0, 72);
            this.pnlMembersSample_Bottom.Name = "pnlMembersSample_Bottom";
            this.pnlMembersSample_Bottom.Size = new System.Drawing.Size(792, 494);
            this.pnlMembersSample_Bottom.TabIndex = 5;
            // 
            // splSamples
            // 
            this.splSamples.Location = new System.Drawing.Point(376, 0);
            this.splSamples.Name = "splSamples";
            this.splSamples.Size = new System.Drawing.Size(5, 494);
            this.splSamples.TabIndex = 5;
            this.splSamples.TabStop = false;
            // 
            // pnlRight_Samples
            // 
            this.pnlRight_Samples.Controls.Add(this.removeMemberFromSampleButton);
            this.pnlRight_Samples.Controls.Add(this.addMemberToSampleButton);
            this.pnlRight_Samples.Controls.Add(this.sampleMembersDataGrid);
            this.pnlRight_Samples.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRight_Samples.Location = new System.Drawing.Point(376, 0);
            this.pnlRight_Samples.Name = "pnlRight_Samples";
            this.pnlRight_Samples.Size = new System.Drawing.Size(416, 494);
            this.pnlRight_Samples.TabIndex = 13;
            // 
            // removeMemberFromSampleButton
            // 
            this.removeMemberFromSampleButton.Enabled = false;
            this.removeMemberFromSampleButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.removeMemberFromSampleButton.ForeColor = System.Drawing.SystemColors.Control;
            this.removeMemberFromSampleButton.Image = ((System.Drawing.Image)(resources.GetObject("removeMemberFromSampleButton.Image")));
            this.removeMemberFromSampleButton.Location = new System.Drawing.Point(8, 176);
            this.removeMemberFromSampleButton.Name = "removeMemberFromSampleButton";
            this.removeMemberFromSampleButton.Size = new System.Drawing.Size(32, 32);
            this.removeMemberFromSampleButton.TabIndex = 3;
            this.removeMemberFromSampleButton.Click += new System.EventHandler(this.btnSampleMemberDel_Click);
            // 
            // addMemberToSampleButton
            // 
            this.addMemberToSampleButton.Enabled = false;
            this.addMemberToSampleButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.addMemberToSampleButton.ForeColor = System.Drawing.SystemColors.Control;
            this.addMemberToSampleButton.Image = ((System.Drawing.Image)(resources.GetObject("addMemberToSampleButton.Image")));
            this.addMemberToSampleButton.Location = new System.Drawing.Point(8, 136);
            this.addMemberToSampleButton.Name = "addMemberToSampleButton";
            this.addMemberToSampleButton.Size = new System.Drawing.Size(32, 32);
            this.addMemberToSampleButton.TabIndex = 2;
            this.addMemberToSampleButton.Click += new System.EventHandler(this.btnSampleMemberAdd_Click);
            // 
            // sampleMembersDataGrid
            // 
            this.sampleMembersDataGrid.AllowNavigation = false;
            this.sampleMembersDataGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sampleMembersDataGrid.CaptionText = "Наполнение шаблона";
            this.sampleMembersDataGrid.DataMember = "";
            this.sampleMembersDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.sampleMembersDataGrid.Location = new System.Drawing.Point(48, 0);
            this.sampleMembersDataGrid.Name = "sampleMembersDataGrid";
            this.sampleMembersDataGrid.Size = new System.Drawing.Size(368, 496);
            this.sampleMembersDataGrid.TabIndex = 1;
            this.sampleMembersDataGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle2});
            // 
            // listPanel
            // 
            this.listPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listPanel.Controls.Add(this.membersDataGrid);
            this.listPanel.Controls.Add(this.membersToolStrip);
            this.listPanel.Controls.Add(this.searchStringControl);
            this.listPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.listPanel.Location = new System.Drawing.Point(0, 0);
            this.listPanel.Name = "listPanel";
            this.listPanel.Size = new System.Drawing.Size(376, 494);
            this.listPanel.TabIndex = 12;
            // 
            // membersDataGrid
            // 
            this.membersDataGrid.AllowNavigation = false;
            this.membersDataGrid.CaptionText = "Члены конкурсных комиссий";
            this.membersDataGrid.DataMember = "";
            this.membersDataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.membersDataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.membersDataGrid.Location = new System.Drawing.Point(0, 50);
            this.membersDataGrid.Name = "membersDataGrid";
            this.membersDataGrid.Size = new System.Drawing.Size(374, 442);
            this.membersDataGrid.TabIndex = 0;
            this.membersDataGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle1});
            // 
            // membersToolStrip
            // 
            this.membersToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addMemberToolStripButton,
            this.delMemberToolStripButton});
            this.membersToolStrip.Location = new System.Drawing.Point(0, 25);
            this.membersToolStrip.Name = "membersToolStrip";
            this.membersToolStrip.Size = new System.Drawing.Size(374, 25);
            this.membersToolStrip.TabIndex = 7;
            this.membersToolStrip.Text = "toolStrip1";
            // 
            // addMemberToolStripButton
            // 
            this.addMemberToolStripButton.Image = global::Velvotra.Client.Operator.Properties.Resources.add_16x16;
            this.addMemberToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addMemberToolStripButton.Name = "addMemberToolStripButton";
            this.addMemberToolStripButton.Size = new System.Drawing.Size(79, 22);
            this.addMemberToolStripButton.Text = "Добавить";
            this.addMemberToolStripButton.Click += new System.EventHandler(this.btnMemberAdd_Click);
            // 
            // delMemberToolStripButton
            // 
            this.delMemberToolStripButton.Image = global::Velvotra.Client.Operator.Properties.Resources.delete_16x16;
            this.delMemberToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.delMemberToolStripButton.Name = "delMemberToolStripButton";
            this.delMemberToolStripButton.Size = new System.Drawing.Size(71, 22);
            this.delMemberToolStripButton.Text = "Удалить";
            this.delMemberToolStripButton.Click += new System.EventHandler(this.btnMemberDel_Click);
            // 
            // searchStringControl
            // 
            this.searchStringControl.AutoApplyInterval = 3000;
            this.searchStringControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.searchStringControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.searchStringControl.Friend = this.membersDataGrid;
            this.searchStringControl.InitialText = "";
            this.searchStringControl.Location = new System.Drawing.Point(0, 0);
            this.searchStringControl.Name = "searchStringControl";
            this.searchStringControl.Size = new System.Drawing.Size(374, 25);
            this.searchStringControl.TabIndex = 7;
            this.searchStringControl.Apply += new System.EventHandler(this.searchStringControl1_Apply);
            // 
            // comissionSampleFullNameLabel
            // 
            this.comissionSampleFullNameLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.comissionSampleFullNameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comissionSampleFullNameLabel.Location = new System.Drawing.Point(0, 0);
            this.comissionSampleFullNameLabel.Name = "comissionSampleFullNameLabel";
            this.comissionSampleFullNameLabel.Size = new System.Drawing.Size(689, 47);
            this.comissionSampleFullNameLabel.TabIndex = 5;
            this.comissionSampleFullNameLabel.Text = "(шаблон комиссии не выбран)";
            this.comissionSampleFullNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // selectSamplePanel
            // 
            this.selectSamplePanel.Controls.Add(this.selectComissionButton);
            this.selectSamplePanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.selectSamplePanel.Location = new System.Drawing.Point(689, 0);
            this.selectSamplePanel.Name = "selectSamplePanel";
            this.selectSamplePanel.Size = new System.Drawing.Size(103, 47);
            this.selectSamplePanel.TabIndex = 5;
            // 
            // selectComissionButton
            // 
            this.selectComissionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.selectComissionButton.Image = ((System.Drawing.Image)(resources.GetObject("selectComissionButton.Image")));
            this.selectComissionButton.Location = new System.Drawing.Point(4, 4);
            this.selectComissionButton.Name = "selectComissionButton";
            this.selectComissionButton.Size = new System.Drawing.Size(96, 38);
            this.selectComissionButton.TabIndex = 6;
            this.selectComissionButton.Text = "Выбрать шаблон";
            this.selectComissionButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.selectComissionButton.Click += new System.EventHandler(this.selectComissionButton_Click);
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.comissionSampleFullNameLabel);
            this.topPanel.Controls.Add(this.selectSamplePanel);
            this.topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.topPanel.Location = new System.Drawing.Point(0, 25);
            this.topPanel.Name = "topPanel";
            this.topPanel.Size = new System.Drawing.Size(792, 47);
            this.topPanel.TabIndex = 5;
            // 
            // mainToolStrip
            // 
            this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveChangesToolStripButton,
            this.refreshToolStripButton});
            this.mainToolStrip.Location = new System.Drawing.Point(0, 0);
            this.mainToolStrip.Name = "mainToolStrip";
            this.mainToolStrip.Size = new System.Drawing.Size(792, 25);
            this.mainToolStrip.TabIndex = 4;
            this.mainToolStrip.Text = "toolStrip1";
            // 
            // saveChangesToolStripButton
            // 
            this.saveChangesToolStripButton.Image = global::Velvotra.Client.Operator.Properties.Resources.save_16x16;
            this.saveChangesToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveChangesToolStripButton.Name = "saveChangesToolStripButton";
            this.saveChangesToolStripButton.Size = new System.Drawing.Size(85, 22);
            this.saveChangesToolStripButton.Text = "Сохранить";
            this.saveChangesToolStripButton.ToolTipText = "Сохранить изменения";
            this.saveChangesToolStripButton.Click += new System.EventHandler(this.saveChangesButton_Click);
            // 
            // refreshToolStripButton
            // 
            this.refreshToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.refreshToolStripButton.Image = global::Velvotra.Client.Operator.Properties.Resources.refresh;
            this.refreshToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.refreshToolStripButton.Name = "refreshToolStripButton";
            this.refreshToolStripButton.Size = new System.Drawing.Size(81, 22);
            this.refreshToolStripButton.Text = "Обновить";
            this.refreshToolStripButton.ToolTipText = "Обновить данные";
            this.refreshToolStripButton.Click += new System.EventHandler(this.refreshButton_Click);
            // 
            // dataGridTableStyle1
            // 
            this.dataGridTableStyle1.DataGrid = this.membersDataGrid;
            this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn1,
            this.dataGridTextBoxColumn2,
            this.dataGridTextBoxColumn3,
            this.dataGridTextBoxColumn4,
            this.dataGridTextBoxColumn5,
            this.dataGridBoolColumn1});
            this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridTableStyle1.MappingName = "ComissionMembers";
            // 
            // dataGridTextBoxColumn1
            // 
            this.dataGridTextBoxColumn1.Format = "";
            this.dataGridTextBoxColumn1.FormatInfo = null;
            this.dataGridTextBoxColumn1.HeaderText = "Ф.И.О.";
            this.dataGridTextBoxColumn1.MappingName = "Name";
            this.dataGridTextBoxColumn1.NullText = "(не указан)";
            this.dataGridTextBoxColumn1.Width = 75;
            // 
            // dataGridTextBoxColumn2
            // 
            this.dataGridTextBoxColumn2.Format = "";
            this.dataGridTextBoxColumn2.FormatInfo = null;
            this.dataGridTextBoxColumn2.HeaderText = "Должность";
            this.dataGridTextBoxColumn2.MappingName = "Post";
            this.dataGridTextBoxColumn2.NullText = "(не указан)";
            this.dataGridTextBoxColumn2.Width = 75;
            // 
            // dataGridTextBoxColumn3
            // 
            this.dataGridTextBoxColumn3.Format = "";
            this.dataGridTextBoxColumn3.FormatInfo = null;
            this.dataGridTextBoxColumn3.HeaderText = "Контактный телефон";
            this.dataGridTextBoxColumn3.MappingName = "Telephone";
            this.dataGridTextBoxColumn3.NullText = "(не указан)";
            this.dataGridTextBoxColumn3.Width = 75;
            // 
            // dataGridTextBoxColumn4
            // 
            this.dataGridTextBoxColumn4.Format = "";
            this.dataGridTextBoxColumn4.FormatInfo = null;
            this.dataGridTextBoxColumn4.HeaderText = "Электронная почта";
            this.dataGridTextBoxColumn4.MappingName = "E-mail";
            this.dataGridTextBoxColumn4.NullText = "(не указан)";
            this.dataGridTextBoxColumn4.Width = 75;
            // 
            // dataGridTextBoxColumn5
            // 
            this.dataGridTextBoxColumn5.Format = "";
            this.dataGridTextBoxColumn5.FormatInfo = null;
            this.dataGridTextBoxColumn5.HeaderText = "Место работы";
            this.dataGridTextBoxColumn5.MappingName = "WorkOffice";
            this.dataGridTextBoxColumn5.NullText = "(не указан)";
            this.dataGridTextBoxColumn5.Width = 75;
            // 
            // dataGridBoolColumn1
            // 
            this.dataGridBoolColumn1.AllowNull = false;
            this.dataGridBoolColumn1.HeaderText = "Актуальность данных";
            this.dataGridBoolColumn1.MappingName = "Actual";
            this.dataGridBoolColumn1.Width = 75;
            // 
            // dataGridTableStyle2
            // 
            this.dataGridTableStyle2.DataGrid = this.sampleMembersDataGrid;
            this.dataGridTableStyle2.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn6,
            this.dataGridTextBoxColumn7,
            this.dataGridTextBoxColumn8,
            this.dataGridBoolColumn2,
            this.dataGridBoolColumn3,
            this.dataGridBoolColumn4,
            this.dataGridBoolColumn5});
            this.dataGridTableStyle2.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridTableStyle2.MappingName = "CompetitiveComissionSampleMembers";
            // 
            // dataGridTextBoxColumn6
            // 
            this.dataGridTextBoxColumn6.Format = "";
            this.dataGridTextBoxColumn6.FormatInfo = null;
            this.dataGridTextBoxColumn6.HeaderText = "Член комисии";
            this.dataGridTextBoxColumn6.MappingName = "MemberName";
            this.dataGridTextBoxColumn6.NullText = "(не указан)";
            this.dataGridTextBoxColumn6.ReadOnly = true;
            this.dataGridTextBoxColumn6.Width = 75;
            // 
            // dataGridTextBoxColumn7
            // 
            this.dataGridTextBoxColumn7.Format = "";
            this.dataGridTextBoxColumn7.FormatInfo = null;
            this.dataGridTextBoxColumn7.HeaderText = "Должность в комиссии";
            this.dataGridTextBoxColumn7.MappingName = "Post_Group";
            this.dataGridTextBoxColumn7.NullText = "(не указан)";
            this.dataGridTextBoxColumn7.Width = 75;
            // 
            // dataGridTextBoxColumn8
            // 
            this.dataGridTextBoxColumn8.Format = "";
            this.dataGridTextBoxColumn8.FormatInfo = null;
            this.dataGridTextBoxColumn8.HeaderText = "Порядок сортировки";
            this.dataGridTextBoxColumn8.MappingName = "Sort";
            this.dataGridTextBoxColumn8.NullText = "(не указан)";
            this.dataGridTextBoxColumn8.Width = 75;
            // 
            // dataGridBoolColumn2
            // 
            this.dataGridBoolColumn2.AllowNull = false;
            this.dataGridBoolColumn2.HeaderText = "По согласованию";
            this.dataGridBoolColumn2.MappingName = "Sogl";
            this.dataGridBoolColumn2.Width = 75;
            // 
            // dataGridBoolColumn3
            // 
            this.dataGridBoolColumn3.AllowNull = false;
            this.dataGridBoolColumn3.HeaderText = "Аукционист";
            this.dataGridBoolColumn3.MappingName = "Auctionist";
            this.dataGridBoolColumn3.Width = 75;
            // 
            // dataGridBoolColumn4
            // 
            this.dataGridBoolColumn4.AllowNull = false;
            this.dataGridBoolColumn4.HeaderText = "Секретарь";
            this.dataGridBoolColumn4.MappingName = "Secretary";
            this.dataGridBoolColumn4.Width = 75;
            // 
            // dataGridBoolColumn5
            // 
            this.dataGridBoolColumn5.AllowNull = false;
            this.dataGridBoolColumn5.HeaderText = "Право голоса";
            this.dataGridBoolColumn5.MappingName = "Vote";
            this.dataGridBoolColumn5.Width = 75;
            // 
            // ComissionSamplesForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(792, 566);
            this.Controls.Add(this.pnlMembersSample_Bottom);
            this.Controls.Add(this.topPanel);
            this.Controls.Add(this.mainToolStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(640, 480);
            this.Name = "ComissionSamplesForm";
            this.Text = "Члены и шаблоны конкурсных комиссий";
            this.pnlMembersSample_Bottom.ResumeLayout(false);
            this.pnlRight_Samples.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sampleMembersDataGrid)).EndInit();
            this.listPanel.ResumeLayout(false);
            this.listPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.membersDataGrid)).EndInit();
            this.membersToolStrip.ResumeLayout(false);
            this.membersToolStrip.PerformLayout();
            this.selectSamplePanel.ResumeLayout(false);
            this.topPanel.ResumeLayout(false);
            this.mainToolStrip.ResumeLayout(false);
            this.mainToolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected override void Dispose(bool disposing)
        {
            // components is not assigned anywhere in this class, so it stays null and the check
            // skips it; child controls are disposed through base.Dispose.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
