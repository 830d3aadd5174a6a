/*
 * Shows and edits the attributes of one tender row, which the caller passes in through GetCOMP
 * before the form loads. On Load the form reads the tender's id and type and asks the server proxy
 * for the matching template and the stored attributes. It binds the first table of main_dataset to
 * the grid, and when nothing is stored the template rows fill it. Grid edits, the address editor,
 * the text window, the add and delete buttons and the template switch all change that one bound
 * table and set Modified. The save button, or a Yes on exit, sends the table back to the server;
 * template_dataset holds the current template's rows and copy_dataset carries values across a
 * template switch.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Globalization;

using Velvotra.Messages;
using Velvotra.Security;
using Velvotra.Common;

namespace Velvotra.Client.Operator
{
    public class AttribManager : Form
    {
        private ToolStrip TopToolsPanel;
        private DataGridView AttribDataGridView;
        private Panel BottomPanel;
        /// <summary>
        /// Its first table is the one bound to the grid and sent on save; the table is named
        /// "Table" after loading and "Comp_Head" after a save.
        /// </summary>
        private DataSet main_dataset;
        /// <summary>
        /// Rows of the current template from GetCompHeadDefault, used to fill an empty tender and
        /// to find which grid rows belong to the template; replaced when another template is
        /// chosen.
        /// </summary>
        private DataSet template_dataset;
        /// <summary>
        /// Gets a single table, "Copy", created in Load; it is filled and emptied within one
        /// template switch.
        /// </summary>
        private DataSet copy_dataset;
        /// <summary>
        /// Set once in Load from the tender row and used for every server call and child form.
        /// </summary>
        private int comp_Id;
        private int comp_Type;
        /// <summary>
        /// Customer of the tender, fetched from the server and used only to pick matching
        /// templates.
        /// </summary>
        private int cust_Id;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Set by every change path and cleared only by a save in Next_Click or at the start of
        /// Load; it decides whether saving sends anything and whether exit asks.
        /// </summary>
        private bool Modified;
        private ToolStripButton bAddTradeAttrib;
        private ToolStripButton bDeleteTradeAttrib;
        /// <summary>
        /// Tender row to edit; it must be set before the form is shown, or Load stops with an
        /// error.
        /// </summary>
        private DataRow COMP;
        private ToolStripButton SelectTemplate;
        private Label lName;
        private Button editButton;
        private Button okButton;
        private Button OpenInNew;
        private DataGridViewTextBoxColumn NameColumn;
        private DataGridViewCheckBoxColumn Attrib_BoolValue;
        private DataGridViewTextBoxColumn Attrib_TextValue;
        private DataGridViewTextBoxColumn Type;
        private DataGridViewTextBoxColumn SystemData;
        private DataGridViewTextBoxColumn Comp_Head_Id;
        private DataGridViewTextBoxColumn DocumentAttrib_Id;
        private DataGridViewTextBoxColumn Required;
        private Button exitButton;

        public AttribManager()
        {
            this.InitializeComponent();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Write-only: it stores the row for Load to read and has no getter.
        /// </summary>
        public DataRow GetCOMP
        {
            set { this.COMP = value; }
        }

        /// <summary>
        /// Binds each grid column through DataPropertyName. The hidden columns Type, SystemData,
        /// Comp_Head_Id, DocumentAttrib_Id and Required are read by the handlers by column name.
        /// The add, delete, open-in-new and edit buttons start hidden and are shown by Load or
        /// CellClick.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AttribManager));
            this.TopToolsPanel = new ToolStrip();
            this.SelectTemplate = new ToolStripButton();
            this.bDeleteTradeAttrib = new ToolStripButton();
            this.bAddTradeAttrib = new ToolStripButton();
            this.AttribDataGridView = new DataGridView();
            this.BottomPanel = new Panel();
            this.OpenInNew = new Button();
            this.exitButton = new Button();
            this.okButton = new Button();
            this.editButton = new Button();
            this.lName = new Label();
            this.main_dataset = new DataSet();
            this.template_dataset = new DataSet();
            this.copy_dataset = new DataSet();
            this.NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Attrib_BoolValue = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Attrib_TextValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Type = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SystemData = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Comp_Head_Id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DocumentAttrib_Id = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Required = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TopToolsPanel.SuspendLayout();
            ((ISupportInitialize)(this.AttribDataGridView)).BeginInit();
            this.BottomPanel.SuspendLayout();
            ((ISupportInitialize)(this.main_dataset)).BeginInit();
            ((ISupportInitialize)(this.template_dataset)).BeginInit();
            ((ISupportInitialize)(this.copy_dataset)).BeginInit();
            this.SuspendLayout();
            // 
            // TopToolsPanel
            // 
            this.TopToolsPanel.GripStyle = ToolStripGripStyle.Hidden;
            this.TopToolsPanel.Items.AddRange(new ToolStripItem[] {
            this.SelectTemplate,
            this.bDeleteTradeAttrib,
            this.bAddTradeAttrib});
            this.TopToolsPanel.Location = new System.Drawing.Point(0, 0);
            this.TopToolsPanel.Name = "TopToolsPanel";
            this.TopToolsPanel.Size = new System.Drawing.Size(660, 25);
            this.TopToolsPanel.TabIndex = 5;
            // 
            // SelectTemplate
            // 
            this.SelectTemplate.Name = "SelectTemplate";
            this.SelectTemplate.Size = new System.Drawing.Size(106, 22);
            this.SelectTemplate.Text = "Выбрать шаблон";
            this.SelectTemplate.Click += new System.EventHandler(this.SelectTemplate_Click);
            // 
            // bDeleteTradeAttrib
            // 
            this.bDeleteTradeAttrib.Alignment = ToolStripItemAlignment.Right;
            this.bDeleteTradeAttrib.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bDeleteTradeAttrib.Image = ((System.Drawing.Image)(resources.GetObject("bDeleteTradeAttrib.Image")));
            this.bDeleteTradeAttrib.Name = "bDeleteTradeAttrib";
            this.bDeleteTradeAttrib.Size = new System.Drawing.Size(138, 22);
            this.bDeleteTradeAttrib.Text = "Удалить требование";
            this.bDeleteTradeAttrib.Visible = false;
            this.bDeleteTradeAttrib.Click += new System.EventHandler(this.bDeleteTradeAttrib_Click);
            // 
            // bAddTradeAttrib
            // 
            this.bAddTradeAttrib.Alignment = ToolStripItemAlignment.Right;
            this.bAddTradeAttrib.ForeColor = System.Drawing.SystemColors.ControlText;
            this.bAddTradeAttrib.Image = ((System.Drawing.Image)(resources.GetObject("bAddTradeAttrib.Image")));
            this.bAddTradeAttrib.Name = "bAddTradeAttrib";
            this.bAddTradeAttrib.Size = new System.Drawing.Size(146, 22);
            this.bAddTradeAttrib.Text = "Добавить требование";
            this.bAddTradeAttrib.Visible = false;
            this.bAddTradeAttrib.Click += new System.EventHandler(this.bAddTradeAttrib_Click);
            // 
            // AttribDataGridView
            // 
            this.AttribDataGridView.AllowUserToAddRows = false;
            this.AttribDataGridView.AllowUserToDeleteRows = false;
            this.AttribDataGridView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.AttribDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.AttribDataGridView.Columns.AddRange(new DataGridViewColumn[] {
            this.NameColumn,
            this.Attrib_BoolValue,
            this.Attrib_TextValue,
            this.Type,
            this.SystemData,
            this.Comp_Head_Id,
            this.DocumentAttrib_Id,
            this.Required});
            this.AttribDataGridView.Location = new System.Drawing.Point(0, 25);
            this.AttribDataGridView.Name = "AttribDataGridView";
            this.AttribDataGridView.Size = new System.Drawing.Size(660, 410);
            this.AttribDataGridView.TabIndex = 0;
            this.AttribDataGridView.CellClick += new DataGridViewCellEventHandler(this.DataGridView1_CellClick);
            this.AttribDataGridView.CellDoubleClick += new DataGridViewCellEventHandler(this.AttribDataGridView_CellDoubleClick);
            this.AttribDataGridView.CellValueChanged += new DataGridViewCellEventHandler(this.AttribDataGridView_CellValueChanged);
            // 
            // BottomPanel
            // 
            this.BottomPanel.Controls.Add(this.OpenInNew);
            this.BottomPanel.Controls.Add(this.exitButton);
            this.BottomPanel.Controls.Add(this.okButton);
            this.BottomPanel.Controls.Add(this.editButton);
            this.BottomPanel.Controls.Add(this.lName);
            this.BottomPanel.Dock = DockStyle.Bottom;
            this.BottomPanel.Location = new System.Drawing.Point(0, 435);
            this.BottomPanel.Name = "BottomPanel";
            this.BottomPanel.Size = new System.Drawing.Size(660, 127);
            this.BottomPanel.TabIndex = 1;
            // 
            // OpenInNew
            // 
            this.OpenInNew.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.OpenInNew.Location = new System.Drawing.Point(3, 40);
            this.OpenInNew.Name = "OpenInNew";
            this.OpenInNew.Size = new System.Drawing.Size(130, 23);
            this.OpenInNew.TabIndex = 1;
            this.OpenInNew.Text = "Открыть в новом окне";
            this.OpenInNew.Visible = false;
            this.OpenInNew.Click += new System.EventHandler(this.OpenInNew_Click);
            // 
            // exitButton
            // 
            this.exitButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.exitButton.Location = new System.Drawing.Point(550, 91);
            this.exitButton.Name = "exitButton";
            this.exitButton.Size = new System.Drawing.Size(104, 24);
            this.exitButton.TabIndex = 4;
            this.exitButton.Text = "Выход";
            this.exitButton.Click += new System.EventHandler(this.bExit_Click);
            // 
            // okButton
            // 
            this.okButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.okButton.Location = new System.Drawing.Point(431, 91);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(104, 24);
            this.okButton.TabIndex = 3;
            this.okButton.Text = "Выбрать";
            this.okButton.Click += new System.EventHandler(this.Next_Click);
            // 
            // editButton
            // 
            this.editButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.editButton.Location = new System.Drawing.Point(3, 69);
            this.editButton.Name = "editButton";
            this.editButton.Size = new System.Drawing.Size(130, 23);
            this.editButton.TabIndex = 2;
            this.editButton.Text = "Редактировать...";
            this.editButton.UseVisualStyleBackColor = true;
            this.editButton.Visible = false;
            this.editButton.Click += new System.EventHandler(this.editButton_Click);
            // 
            // lName
            // 
            this.lName.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.lName.Location = new System.Drawing.Point(2, 5);
            this.lName.Name = "lName";
            this.lName.Size = new System.Drawing.Size(646, 16);
            this.lName.TabIndex = 5;
            // 
            // main_dataset
            // 
            this.main_dataset.DataSetName = "NewDataSet";
            this.main_dataset.Locale = new CultureInfo("ru-RU");
            // 
            // template_dataset
            // 
            this.template_dataset.DataSetName = "NewDataSet";
            // 
            // copy_dataset
            // 
            this.copy_dataset.DataSetName = "NewDataSet";
            // 
            // NameColumn
            // 
            this.NameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.NameColumn.DataPropertyName = "Name";
            this.NameColumn.FillWeight = 142.3858F;
            this.NameColumn.Frozen = true;
            this.NameColumn.HeaderText = "Название";
            this.NameColumn.Name = "NameColumn";
            this.NameColumn.ReadOnly = true;
            this.NameColumn.Width = 94;
            // 
            // Attrib_BoolValue
            // 
            this.Attrib_BoolValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            this.Attrib_BoolValue.DataPropertyName = "Attrib_BoolValue";
            this.Attrib_BoolValue.FillWeight = 15.22843F;
            this.Attrib_BoolValue.Frozen = true;
            this.Attrib_BoolValue.HeaderText = "";
            this.Attrib_BoolValue.Name = "Attrib_BoolValue";
            this.Attrib_BoolValue.Resizable = DataGridViewTriState.False;
            this.Attrib_BoolValue.Width = 40;
            // 
            // Attrib_TextValue
            // 
            this.Attrib_TextValue.DataPropertyName = "Attrib_TextValue";
            this.Attrib_TextValue.FillWeight = 142.3858F;
            this.Attrib_TextValue.HeaderText = "Текстовое значение";
            this.Attrib_TextValue.Name = "Attrib_TextValue";
            this.Attrib_TextValue.ReadOnly = true;
            // 
            // Type
            // 
            this.Type.DataPropertyName = "Type";
            this.Type.HeaderText = "Type";
            this.Type.Name = "Type";
            this.Type.ReadOnly = true;
            this.Type.Visible = false;
            // 
            // SystemData
            // 
            this.SystemData.DataPropertyName = "SystemData";
            this.SystemData.HeaderText = "SystemData";
            this.SystemData.Name = "SystemData";
            this.SystemData.ReadOnly = true;
            this.SystemData.Visible = false;
            // 
            // Comp_Head_Id
            // 
            this.Comp_Head_Id.DataPropertyName = "Comp_Head_Id";
            this.Comp_Head_Id.HeaderText = "Comp_Head_Id";
            this.Comp_Head_Id.Name = "Comp_Head_Id";
            this.Comp_Head_Id.ReadOnly = true;
            this.Comp_Head_Id.Visible = false;
            // 
            // DocumentAttrib_Id
            // 
            this.DocumentAttrib_Id.DataPropertyName = "DocumentAttrib_Id";
            this.DocumentAttrib_Id.HeaderText = "DocumentAttrib_Id";
            this.DocumentAttrib_Id.Name = "DocumentAttrib_Id";
            this.DocumentAttrib_Id.ReadOnly = true;
            this.DocumentAttrib_Id.Visible = false;
            // 
            // Required
            // 
            this.Required.DataPropertyName = "Required";
            this.Required.HeaderText = "Required";
            this.Required.Name = "Required";
            this.Required.ReadOnly = true;
            this.Required.Visible = false;
            // 
            // AttribManager
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(660, 562);
            this.Controls.Add(this.TopToolsPanel);
            this.Controls.Add(this.AttribDataGridView);
            this.Controls.Add(this.BottomPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AttribManager";
            this.Text = "Редактирование атрибутов торгов";
            this.Load += new System.EventHandler(this.AttribManager_Load);
            this.TopToolsPanel.ResumeLayout(false);
            this.TopToolsPanel.PerformLayout();
            ((ISupportInitialize)(this.AttribDataGridView)).EndInit();
            this.BottomPanel.ResumeLayout(false);
            ((ISupportInitialize)(this.main_dataset)).EndInit();
            ((ISupportInitialize)(this.template_dataset)).EndInit();
            ((ISupportInitialize)(this.copy_dataset)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private void AttribManager_Load (object sender, EventArgs e)
        {
            // Without this the grid would add a column for every table field beside the designer
            // columns that the handlers look up by name.
            AttribDataGridView.AutoGenerateColumns = false;
            DataRow CompDataRow = this.COMP;
            // Просмотр не выбраны торги.
            if (CompDataRow == null)
            {
                MessageBox.Show("Не выбраны торги.", "Ошибка");
                // The form stays open with an empty grid, and the ids stay 0.
                return;
            }
            // Загружаем аттрибуты торгов
            
            Text = CompDataRow["Comp_Name"].ToString();
            // The casts expect int values in Comp_Id and Type; another type throws here.
            comp_Id   = (int)CompDataRow["Comp_Id"];
            cust_Id = ServerProxyCommon.Instance.GetCustIdByCompId(comp_Id);
            comp_Type = (int) CompDataRow["Type"];
            // Template id passed to the server; 0 unless a template below matches.
            int ID = 0;
            DataSet templates = ServerProxyCommon.Instance.GetTemplates();
            int CountTemplates = 0;
            foreach (DataRow row in templates.Tables[0].Rows)
            {
                // Equals compares the boxed values, so a row matches only when both columns hold
                // int values equal to the tender's type and customer.
                if (row["Competition_Type"].Equals(comp_Type) && row["CustomerId"].Equals(cust_Id))
                {
                    ID = (int)row["Template_Id"];
                    CountTemplates++;
                }
            }
            // When several templates match, the last one in the list wins. ID stays 0 when none
            // matches and is still passed to the server.
            template_dataset = ServerProxyCommon.Instance.GetCompHeadDefault(comp_Id, ID);
            // The template switch is offered only when this type and customer have at least two
            // templates to choose from.
            if (CountTemplates < 2)
            {
                SelectTemplate.Visible = false;
            } 
            // Copy holds the values of attributes removed with the old template, so they can be
            // carried into matching rows of the new one.
            copy_dataset.Tables.Add("Copy");
            copy_dataset.Tables["Copy"].Columns.Add("DocumentAttrib_Id", typeof(int));
            copy_dataset.Tables["Copy"].Columns.Add("Attrib_BoolValue", typeof(bool));
            copy_dataset.Tables["Copy"].Columns.Add("Attrib_TextValue", typeof(string));
            // Cleared before RefreshAttribDS, which sets it again when the default template has to
            // be filled in.
            Modified = false;
            RefreshAttribDS();
            // The same button was labelled for choosing in the designer; here it saves.
            okButton.Text = "Сохранить";
            // Attributes can be added or removed only with this permission; otherwise both buttons
            // stay hidden.
            if (PermissionSet.LocalPermissions["AttribManager", "AddDeleteRequirements"])
            {
                bAddTradeAttrib.Visible = true;
                bDeleteTradeAttrib.Visible = true;
            }
        }

        /// <summary>
        /// Saves without closing the form. Nothing is sent when Modified is false, so a save right
        /// after loading an existing tender is a no-op.
        /// </summary>
        private void Next_Click(object sender, EventArgs e)
        {
            //Сохраняем аттрибуты торгов
            if ((main_dataset != null) && Modified && (main_dataset.Tables[0] != null))
            {
                main_dataset.Tables[0].TableName = "Comp_Head"; // для преобразования Linq
                ServerProxyCommon.Instance.UpdateCompAttrib1(main_dataset);
                // Cleared only after the update call returns, so a failing call leaves the changes
                // marked unsaved.
                Modified = false;
            }
        }

        /// <summary>
        /// Called once from Load; reloads the stored attributes and rebinds the grid.
        /// </summary>
        private void RefreshAttribDS()
        {
            // Clear removes rows but keeps the tables and their columns.
            main_dataset.Clear();
            // Merge pairs tables by name, and a save renames Tables[0] to Comp_Head. Without this
            // the loaded table would be added beside it and Tables[0] would stay empty.
            if (main_dataset.Tables.Count != 0)
            {
                main_dataset.Tables[0].TableName = "Table"; //Заранее инициализируем таблицу который создаст автоматически, чтобы не получить ошибку при копировании
            }
            // The server result is merged rather than assigned, so the DataSet bound here stays
            // the same object.
            main_dataset.Merge(ServerProxyCommon.Instance.GetCompAttrib(comp_Id));
            // A tender with no stored attributes gets the default template rows, and these count
            // as unsaved changes so they are written on save.
            if (main_dataset.Tables[0].Rows.Count == 0 && template_dataset != null)
            {
                main_dataset.Tables[0].Merge(template_dataset.Tables[0]);
                Modified = true;
            }
            // A new BindingSource is made on every rebind rather than reusing the old one.
            AttribDataGridView.DataSource = new BindingSource(main_dataset.Tables[0], null);

            // Required names are shown in red. The cast expects every row to carry a non-null
            // Required value.
            foreach (DataGridViewRow row in AttribDataGridView.Rows)
            {
                if ((bool)row.Cells["Required"].Value)
                {
                    row.Cells["NameColumn"].Style.ForeColor = System.Drawing.Color.Red;
                }
            }

            // Redraws the grid so the red names set above show at once.
            AttribDataGridView.Refresh();
        }

        /// <summary>
        /// Reads the grid's CurrentRow rather than e.RowIndex; the header row click still leaves
        /// the current row as it was.
        /// </summary>
        private void DataGridView1_CellClick (object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewRow currentRow = AttribDataGridView.CurrentRow;
            if (currentRow == null)
                return;

            // The label repeats the full attribute name, which may be cut off in the narrow frozen
            // column.
            lName.Text = currentRow.Cells["NameColumn"].Value.ToString();
            // Type decides what can be edited in the row: 1 is text only, 2 is the checkbox only,
            // 3 is both, 4 is an address through the editor, and any other value is neither.
            switch ((int)currentRow.Cells["Type"].Value)
            {
                case 1:
                    currentRow.Cells["Attrib_BoolValue"].ReadOnly = true;
                    OpenInNew.Visible = true;
                    editButton.Visible = false;
                    break;
                case 2:
                    currentRow.Cells["Attrib_BoolValue"].ReadOnly = false;
                    OpenInNew.Visible = false;
                    editButton.Visible = false;
                    break;
                case 3:
                    currentRow.Cells["Attrib_BoolValue"].ReadOnly = false;
                    OpenInNew.Visible = true;
                    editButton.Visible = false;
                    break;
                case 4:
                    currentRow.Cells["Attrib_BoolValue"].ReadOnly = true;
                    OpenInNew.Visible = false;
                    editButton.Visible = true;
                    break;
                default:
                    currentRow.Cells["Attrib_BoolValue"].ReadOnly = true;
                    OpenInNew.Visible = false;
                    editButton.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// Exit always closes the form; only a Yes answer saves first.
        /// </summary>
        private void bExit_Click(object sender, EventArgs e)
        {
            if (Modified)
            {
                // Yes saves and then closes; No closes and drops the changes.
                if (MessageBox.Show("Сохранить изменения?", "Вопрос", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Next_Click ignores its EventArgs, so null is passed.
                    Next_Click(sender, null);
                }
            }
            this.Close();
        }
        /// <summary>
        /// Reached only through editButton, which CellClick shows for Type 4 rows.
        /// </summary>
        private void editButton_Click(object sender, EventArgs e)
        {
            DataGridViewRow row =AttribDataGridView.CurrentRow;
            if (row == null)
            {
                // The same message as the missing-tender case in Load is reused here for a missing
                // row.
                MessageBox.Show("Не выбраны торги.", "Ошибка");
                return;
            }

            OrderDestinationAddress address;
            // The stored address is parsed from SystemData only when both the shown text and the
            // system data are filled in; otherwise the editor opens blank.
            if ((row.Cells["Attrib_TextValue"].Value.ToString() != string.Empty) && (row.Cells["Attrib_TextValue"].Value != null)
                && (row.Cells["SystemData"].Value.ToString() != string.Empty) && (row.Cells["SystemData"].Value != null))
            {
                address = new OrderDestinationAddress(row.Cells["SystemData"].Value.ToString());
            }
            else
            {
                address = new OrderDestinationAddress();
            }

            // The using block disposes the address dialog on every path, including Cancel.
            using (Velvotra.Common.OrderDestinationAddressForm form = new Velvotra.Common.OrderDestinationAddressForm(address))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // Both the readable text and the stored form are written back, and each write
                    // raises CellValueChanged, which sets Modified.
                    row.Cells["Attrib_TextValue"].Value = form.Address.GetFullAddress();
                    row.Cells["SystemData"].Value = form.Address.GetDBFullAddress();
                }
            }
        }

        /// <summary>
        /// Opens the attribute list for the bound table; the head id comes from the first selected
        /// row, not the current cell.
        /// </summary>
        private void bAddTradeAttrib_Click(object sender, EventArgs e)
        {
            // With no selected row, 0 is passed as the head id.
            int headId = 0;

            if (AttribDataGridView.SelectedRows.Count != 0)
            {
                DataGridViewRow parentRow = AttribDataGridView.SelectedRows[0];
                // The cast expects an int in Comp_Head_Id; a row added without one would throw
                // here.
                headId = (int)parentRow.Cells["Comp_Head_Id"].Value;
            }

            // The list form works on the bound table itself; the handler below only rebinds the
            // grid and marks the form modified.
            using (DocAttribListForm Daf = new DocAttribListForm(main_dataset.Tables[0], comp_Id, "Comp_Head", headId))
            {
                // The handler is attached before ShowDialog so it runs while the list form is
                // still open.
                Daf.RowsToHeadAdded += new System.EventHandler(this.AddCompAttrib_RowsToHeadAdded);
                Daf.ShowDialog();
            }
        }

        /// <summary>
        /// Обработчик события после закрытия формы выбора аттрибутов
        /// </summary>
        void AddCompAttrib_RowsToHeadAdded(object sender, EventArgs e)
        {
            // Repeats the binding and red marking of RefreshAttribDS, without reloading from the
            // server.
            AttribDataGridView.DataSource = new BindingSource(main_dataset.Tables[0], null);
            foreach (DataGridViewRow row in AttribDataGridView.Rows)
            {
                if ((bool)row.Cells["Required"].Value)
                {
                    row.Cells["NameColumn"].Style.ForeColor = System.Drawing.Color.Red;
                }
            }
            AttribDataGridView.Refresh();
            // Rows added through the list form count as unsaved changes.
            Modified = true;
        }

        private void bDeleteTradeAttrib_Click(object sender, EventArgs e)
        {
            DataGridViewRow row = AttribDataGridView.CurrentRow;
    
            // With no current row nothing is deleted and Modified stays as it was.
            if (row == null)
                return;

            (row.DataBoundItem as DataRowView).Row.Delete();
            // Delete marks a loaded row as deleted so the update can carry the removal, while a
            // row added since loading is dropped outright; either way it leaves the grid.
            Modified = true;
        }
        /// <summary>
        /// Метод перемещает атрибуты выбраной строки в скрытую таблицу 
        /// </summary>
        private void DeleteLastTemplateRows()
        {
            // Removes the grid rows that belong to template_dataset, keeping each one's values in
            // Copy. The break removes at most one grid row per template attribute.
            if (template_dataset != null)
            {
                // An empty template shows a message instead; a null template_dataset does nothing.
                if (template_dataset.Tables.Count != 0 && template_dataset.Tables[0].Rows.Count != 0)
                {
                    foreach (DataRow rowTemplate in template_dataset.Tables[0].Rows)
                    {
                        foreach (DataGridViewRow rowAttribTable in AttribDataGridView.Rows)
                        {
                            // Equals compares the boxed values, so an int id matches only an equal
                            // int value in the grid cell.
                            if (rowTemplate["DocumentAttrib_Id"].Equals(rowAttribTable.Cells["DocumentAttrib_Id"].Value))
                            {
                                // Values go in the Copy column order: id, checkbox, text. Example:
                                // if the template has ids 5 and 7 and the grid holds only 5, one
                                // Copy row for 5 is added and that grid row is deleted, while 7
                                // adds nothing.
                                copy_dataset.Tables["Copy"].Rows.Add(new object[] { rowAttribTable.Cells["DocumentAttrib_Id"].Value, rowAttribTable.Cells["Attrib_BoolValue"].Value, rowAttribTable.Cells["Attrib_TextValue"].Value });
                                (rowAttribTable.DataBoundItem as DataRowView).Row.Delete();
                                break;
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show("В данном шаблоне нет атрибутов.");
                }
            }
        }
        /// <summary>
        /// Метод перемещет атрибуты выбраной строки из скрытой таблицы в таблицу саму
        /// </summary>
        private void CopyToNewTemplate()
        {
            // Values kept in Copy overwrite the matching template rows, then the template is
            // merged into the main table. Copy is emptied so old values don't reach the next
            // switch.
            if (template_dataset != null)
            {
                // Values are carried over only when both datasets have tables; the merge below
                // runs in either case.
                if (template_dataset.Tables.Count != 0 && copy_dataset.Tables.Count != 0)
                {
                    foreach (DataRow rowTemplate in template_dataset.Tables[0].Rows)
                    {
                        foreach (DataRow rowCopy in copy_dataset.Tables["Copy"].Rows)
                        {
                            // Example: a Copy row with id 5, text "A" and checkbox true sets those
                            // two values on the template row with id 5; template rows with no Copy
                            // row keep their default values.
                            if (rowTemplate["DocumentAttrib_Id"].Equals(rowCopy["DocumentAttrib_Id"]))
                            {
                                rowTemplate["Attrib_TextValue"] = rowCopy["Attrib_TextValue"];
                                rowTemplate["Attrib_BoolValue"] = rowCopy["Attrib_BoolValue"];
                                // The break means only the first Copy row with a given id is used.
                                break;
                            }
                        }
                    }
                }
                // The template rows are added to the table that already holds the remaining
                // attributes of the tender.
                this.main_dataset.Tables[0].Merge(template_dataset.Tables[0]);
                AttribDataGridView.DataSource = new BindingSource(this.main_dataset.Tables[0], null);
                AttribDataGridView.Refresh();
                copy_dataset.Clear();
            }
            else
            {
                // Reached only when template_dataset is null; the message is the same one used for
                // an empty template.
                MessageBox.Show("В данном шаблоне нет атрибутов.");
            }
        }
        /// <summary>
        /// Нажатие кнопки выбора шаблона
        /// </summary>
        private void SelectTemplate_Click(object sender, EventArgs e)
        {
            // The choice form is given the tender's type; the chosen id is read back from
            // TemplateID.
            using (SelectTemplateForm form = new SelectTemplateForm(comp_Type))
            {
                if (form.ShowDialog(this) == DialogResult.OK)
                {
                    // The first call removes the old template's rows. After the reload, the second
                    // call removes rows already present that belong to the new template, keeping
                    // their values for CopyToNewTemplate.
                    DeleteLastTemplateRows();
                    //Выбираем выбраный новый шаблон
                    this.template_dataset = ServerProxyCommon.Instance.GetCompHeadDefault(comp_Id, form.TemplateID);
                    DeleteLastTemplateRows();
                    CopyToNewTemplate();
                    // A template switch always counts as a change, even if the same template was
                    // chosen again.
                    Modified = true;
                    //При нажатии кнопки OK текущий шаблон удаляется из формы, а новый добавляется
                }
            }
        }

        /// <summary>
        /// Fires for any committed cell change, including values written by code such as the
        /// address and text editors.
        /// </summary>
        private void AttribDataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            Modified = true;
        }

        /// <summary>
        /// Shown by CellClick for Type 1 and 3 rows; it edits the text of the grid's current row.
        /// </summary>
        private void OpenInNew_Click(object sender, EventArgs e)
        {
            // A DBNull cell gives null here, hence the fallback to an empty string.
            string textValue = AttribDataGridView.CurrentRow.Cells["Attrib_TextValue"].Value as string;
            TextForm form = new TextForm();
            form.TextValue = (textValue ?? string.Empty).Trim();
            // The text window opens with an empty caption.
            form.FormCaption = String.Empty;
            if (form.ShowDialog(this) == DialogResult.OK)
            {
                // Only an OK result writes back, and the text is trimmed on the way in and out.
                AttribDataGridView.CurrentRow.Cells["Attrib_TextValue"].Value = form.TextValue.Trim();
                // Focus leaves the grid before EndEdit, so the new text is committed to the bound
                // row.
                this.okButton.Focus();
                AttribDataGridView.EndEdit();
                AttribDataGridView.Focus();
            }
        }

        /// <summary>
        /// OpenInNew's visibility comes from the last CellClick, so other row types ignore the
        /// double click.
        /// </summary>
        private void AttribDataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Double-click opens the text window only for row types that show the button.
            if(this.OpenInNew.Visible)
            {
                // OpenInNew_Click ignores its EventArgs, so null is passed.
                this.OpenInNew_Click(sender, null);
            }
        }
    }
}
