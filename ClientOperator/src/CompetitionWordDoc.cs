/*
 * Windows Forms window for the Word and other documents of one competition. It lists document
 * templates next to the documents already created, lets the user add rows from templates, and
 * moves files between the server and a local Documents folder. Files are downloaded to be opened,
 * edited and uploaded back, published, or taken through status changes. Nearly every server call
 * empties dsWordDoc and merges in the reply, so a DataRow taken before the call can end up
 * detached; WordDocId is then used to find the same document again. Local file names come from the
 * server and pass through ResolveDocumentPath before any disk access.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Data;
using System.IO;

using Velvotra.Common;

using Word = Microsoft.Office.Interop.Word;

namespace Velvotra.Client.Operator
{
	/// <summary>
	/// All state lives in instance fields: the competition id, the typed dataset that the grids and
	/// combos bind to, the id of the last fetched document, and the counter for temporary ids.
	/// </summary>
	public class CompetitionWordDoc : System.Windows.Forms.Form
	{        
		/// <summary>
		/// Set once in the constructor and sent with every server call that needs the competition.
		/// </summary>
		private int _competition;
        /// <summary>
        /// Id of the document last fetched from the server. It is used to find the row again after
        /// the dataset is refilled.
        /// </summary>
        private int WordDocId;
        /// <summary>
        /// Set only inside menuItem2_Click while bookmark names are read, and reset to null before
        /// that block ends.
        /// </summary>
        private Word.Application Word_App;
        /// <summary>
        /// Holds the opened document during the bookmark scan in menuItem2_Click and is cleared
        /// with Word_App.
        /// </summary>
        private Word.Document Word_doc;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTip;
        /// <summary>
        /// Every grid and combo reads from this dataset. Server replies replace its contents
        /// through Clear and Merge, so row references held across a call can become detached.
        /// </summary>
        private Velvotra.DataSets.CompDocDS dsWordDoc;
        private System.Data.DataTable WordDoc;
        /// <summary>
        /// dvWordDocPattern starts on this empty designer table, and bRefresh_Click rebinds it to
        /// the dataset's table of the same name.
        /// </summary>
        private System.Data.DataTable WordDocPattern;
        /// <summary>
        /// The grid cannot add or delete rows through this view; rows are added and deleted in
        /// code, and the table style makes the grid read-only.
        /// </summary>
        private System.Data.DataView dvWordDoc;
        /// <summary>
        /// Read-only view of the templates; SetPatternFilter rewrites its RowFilter after every
        /// change to the document list.
        /// </summary>
        private System.Data.DataView dvWordDocPattern;
        private System.Windows.Forms.DataGrid dgWordDocPattern;
        private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn1;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn2;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn3;
        private System.Windows.Forms.DataGridBoolColumn dataGridBoolColumn1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button bSave;
        private System.Windows.Forms.Button bRefresh;
        private System.Windows.Forms.Button bAddDoc;
        private System.Windows.Forms.Button bDeleteDoc;
        private System.Windows.Forms.Button buttonEditDoc;
        private System.Windows.Forms.DataGrid dgWordDoc;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// cbDocType is bound to this two-column table at design time and rebound to the dataset's
        /// WordDocType table on refresh.
        /// </summary>
        private System.Data.DataTable WordDocType;
        private System.Data.DataColumn dataColumn1;
        private System.Windows.Forms.DataGridTableStyle dataGridTableStyle2;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn4;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn5;
        private System.Data.DataColumn dataColumn2;
        private System.Windows.Forms.ComboBox cbDocType;
        private System.Windows.Forms.Button bAddAllDocs;
        private System.Windows.Forms.Button bDelAllDocs;
        private System.Windows.Forms.DataGridBoolColumn dataGridBoolColumn3;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn6;
        private System.Windows.Forms.Button bUploadDoc;
        private System.Windows.Forms.OpenFileDialog dOpenFile;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn7;
        private System.Windows.Forms.Button bDocCard;
        private System.Windows.Forms.DataGridBoolColumn colAccepted;
        private System.Windows.Forms.DataGridTextBoxColumn colAcceptUser;
        private System.Windows.Forms.DataGridTextBoxColumn colAcceptDate;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn8;
        /// <summary>
        /// Holds the add and remove arrows and is shown or hidden together with the template panel.
        /// </summary>
        private System.Windows.Forms.Panel pArrows;
        private System.Windows.Forms.ComboBox cbCompDocStatus;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn9;
        private System.Windows.Forms.Button bChangeStatus;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem miUploadDoc;
        private System.Windows.Forms.MenuItem miCancelLock;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem miDocumentHistory;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panelMessage;
        private System.Windows.Forms.Label labelMessage;
        private System.Windows.Forms.Button bDeleteDocument;
        /// <summary>
        /// Next temporary id for rows not yet saved. It is reset to -1 after each server round
        /// trip.
        /// </summary>
        int _newWordDoc = -1;
        
        /// <summary>
        /// Entries are cast to string in bOk_Click, which tries to delete each one.
        /// </summary>
        ArrayList tempfiles = new ArrayList();
        /// <summary>
        /// Runs last in the constructor, after the first data load, so the parameter check and the
        /// link wiring see the loaded form.
        /// </summary>
        private void InitialiseComponentAdditional()
        {
            // The template list and the add and delete arrows are shown only when the
            // UseWordDocPattern parameter is on.
            panel2.Visible = pArrows.Visible = Velvotra.Common.Parameters.Instance["UseWordDocPattern"];
            // Makes the document name cell a link that opens the document.
            Velvotra.Controls.DataGridLinkLabel llColumn = new Velvotra.Controls.DataGridLinkLabel(this.dataGridTextBoxColumn5.TextBox, false);
            // The handler reads the grid's current row, not the clicked cell, to decide which
            // document to open.
            llColumn.LinkClicked +=new LinkLabelLinkClickedEventHandler(llDocumentView_LinkClicked);
        }

		/// <summary>
		/// The steps run in a fixed order: controls must exist before the refresh binds them, and
		/// the competition id must be set before the first server call.
		/// </summary>
		public CompetitionWordDoc(Int32 competition)
		{
			InitializeComponent();
			// bRefresh_Click uses this value immediately, so it must be assigned before that call.
			_competition = competition;
			// Data is loaded before the cell-change handler runs, so the menu state reflects the
			// first row.
			bRefresh_Click(null,null);
            // Called with null arguments only to set the menu items from the first row; the
            // handler ignores both.
            dgWordDoc_CurrentCellChanged(null, null); 
			InitialiseComponentAdditional();
		}

        /// <summary>
        /// The components container owns the tooltip; the form's controls are released by
        /// base.Dispose through the control tree.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the template panel and the arrow panel dock left with a splitter
        /// between them. The document panel fills the rest, with a toolbar on top and a hidden size
        /// warning at the bottom. The fill panel is added to Controls first so the left-docked
        /// panels claim their width before it takes what remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CompetitionWordDoc));
            this.dgWordDocPattern = new System.Windows.Forms.DataGrid();
            this.dvWordDocPattern = new System.Data.DataView();
            this.WordDocPattern = new System.Data.DataTable();
            this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.panel2 = new System.Windows.Forms.Panel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbDocType = new System.Windows.Forms.ComboBox();
            this.WordDocType = new System.Data.DataTable();
            this.dataColumn1 = new System.Data.DataColumn();
            this.dataColumn2 = new System.Data.DataColumn();
            this.panel1 = new System.Windows.Forms.Panel();
            this.bChangeStatus = new System.Windows.Forms.Button();
            this.cbCompDocStatus = new System.Windows.Forms.ComboBox();
            this.bDocCard = new System.Windows.Forms.Button();
            this.bUploadDoc = new System.Windows.Forms.Button();
            this.bSave = new System.Windows.Forms.Button();
            this.bRefresh = new System.Windows.Forms.Button();
            this.buttonEditDoc = new System.Windows.Forms.Button();
            this.dgWordDoc = new System.Windows.Forms.DataGrid();
            this.dvWordDoc = new System.Data.DataView();
            this.dsWordDoc = new Velvotra.DataSets.CompDocDS();
            this.dataGridTableStyle2 = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn4 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn8 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn7 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn5 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn9 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridBoolColumn3 = new System.Windows.Forms.DataGridBoolColumn();
            this.dataGridTextBoxColumn6 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.bDeleteDocument = new System.Windows.Forms.Button();
            this.bDelAllDocs = new System.Windows.Forms.Button();
            this.bAddAllDocs = new System.Windows.Forms.Button();
            this.bAddDoc = new System.Windows.Forms.Button();
            this.bDeleteDoc = new System.Windows.Forms.Button();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.pArrows = new System.Windows.Forms.Panel();
            this.WordDoc = new System.Data.DataTable();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn3 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridBoolColumn1 = new System.Windows.Forms.DataGridBoolColumn();
            this.dOpenFile = new System.Windows.Forms.OpenFileDialog();
            this.colAccepted = new System.Windows.Forms.DataGridBoolColumn();
            this.colAcceptUser = new System.Windows.Forms.DataGridTextBoxColumn();
            this.colAcceptDate = new System.Windows.Forms.DataGridTextBoxColumn();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miUploadDoc = new System.Windows.Forms.MenuItem();
            this.miCancelLock = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.miDocumentHistory = new System.Windows.Forms.MenuItem();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panelMessage = new System.Windows.Forms.Panel();
            this.labelMessage = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dgWordDocPattern)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvWordDocPattern)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.WordDocPattern)).BeginInit();
            this.panel2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.WordDocType)).BeginInit();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgWordDoc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvWordDoc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsWordDoc)).BeginInit();
            this.pArrows.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.WordDoc)).BeginInit();
            this.panel3.SuspendLayout();
            this.panelMessage.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgWordDocPattern
            // 
            this.dgWordDocPattern.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.dgWordDocPattern.CaptionText = "Шаблоны документации";
            this.dgWordDocPattern.DataMember = "";
            this.dgWordDocPattern.DataSource = this.dvWordDocPattern;
            this.dgWordDocPattern.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgWordDocPattern.Location = new System.Drawing.Point(0, 56);
            this.dgWordDocPattern.Name = "dgWordDocPattern";
            this.dgWordDocPattern.Size = new System.Drawing.Size(224, 344);
            this.dgWordDocPattern.TabIndex = 14;
            this.dgWordDocPattern.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle1});
            // 
            // dvWordDocPattern
            // 
            this.dvWordDocPattern.AllowDelete = false;
            this.dvWordDocPattern.AllowEdit = false;
            this.dvWordDocPattern.AllowNew = false;
            this.dvWordDocPattern.Table = this.WordDocPattern;
            // 
            // WordDocPattern
            // 
            this.WordDocPattern.TableName = "WordDocPattern";
            // 
            // dataGridTableStyle1
            // 
            this.dataGridTableStyle1.DataGrid = this.dgWordDocPattern;
            this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn1});
            this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridTableStyle1.MappingName = "WordDocPattern";
            // 
            // dataGridTextBoxColumn1
            // 
            this.dataGridTextBoxColumn1.Format = "";
            this.dataGridTextBoxColumn1.FormatInfo = null;
            this.dataGridTextBoxColumn1.HeaderText = "Шаблон";
            this.dataGridTextBoxColumn1.MappingName = "patternname";
            this.dataGridTextBoxColumn1.Width = 200;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.groupBox1);
            this.panel2.Controls.Add(this.dgWordDocPattern);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(224, 398);
            this.panel2.TabIndex = 19;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.cbDocType);
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(224, 54);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Набор шаблонов";
            // 
            // cbDocType
            // 
            this.cbDocType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDocType.DataSource = this.WordDocType;
            this.cbDocType.DisplayMember = "Descr";
            this.cbDocType.Location = new System.Drawing.Point(8, 24);
            this.cbDocType.Name = "cbDocType";
            this.cbDocType.Size = new System.Drawing.Size(208, 21);
            this.cbDocType.TabIndex = 15;
            this.cbDocType.ValueMember = "WordDocType_Id";
            this.cbDocType.SelectedIndexChanged += new System.EventHandler(this.cbDocType_SelectedIndexChanged);
            // 
            // WordDocType
            // 
            this.WordDocType.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1,
            this.dataColumn2});
            this.WordDocType.TableName = "WordDocType";
            // 
            // dataColumn1
            // 
            this.dataColumn1.ColumnName = "Descr";
            // 
            // dataColumn2
            // 
            this.dataColumn2.ColumnName = "WordDocType_Id";
            this.dataColumn2.DataType = typeof(int);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.dgWordDoc);
            this.panel1.Controls.Add(this.panelMessage);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(272, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(600, 398);
            this.panel1.TabIndex = 20;
            // 
            // bChangeStatus
            // 
            this.bChangeStatus.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.bChangeStatus.Location = new System.Drawing.Point(192, 8);
            this.bChangeStatus.Name = "bChangeStatus";
            this.bChangeStatus.Size = new System.Drawing.Size(75, 32);
            this.bChangeStatus.TabIndex = 29;
            this.bChangeStatus.Text = "Сменить статус";
            this.bChangeStatus.Click += new System.EventHandler(this.bChangeStatus_Click);
            // 
            // cbCompDocStatus
            // 
            this.cbCompDocStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCompDocStatus.DropDownWidth = 150;
            this.cbCompDocStatus.Location = new System.Drawing.Point(88, 16);
            this.cbCompDocStatus.Name = "cbCompDocStatus";
            this.cbCompDocStatus.Size = new System.Drawing.Size(96, 21);
            this.cbCompDocStatus.TabIndex = 28;
            // 
            // bDocCard
            // 
            this.bDocCard.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bDocCard.ForeColor = System.Drawing.SystemColors.Control;
            this.bDocCard.Image = ((System.Drawing.Image)(resources.GetObject("bDocCard.Image")));
            this.bDocCard.Location = new System.Drawing.Point(272, 8);
            this.bDocCard.Name = "bDocCard";
            this.bDocCard.Size = new System.Drawing.Size(40, 32);
            this.bDocCard.TabIndex = 26;
            this.toolTip.SetToolTip(this.bDocCard, "Параметры документа");
            this.bDocCard.Click += new System.EventHandler(this.bDocCard_Click);
            // 
            // bUploadDoc
            // 
            this.bUploadDoc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bUploadDoc.ForeColor = System.Drawing.SystemColors.Control;
            this.bUploadDoc.Image = ((System.Drawing.Image)(resources.GetObject("bUploadDoc.Image")));
            this.bUploadDoc.Location = new System.Drawing.Point(392, 8);
            this.bUploadDoc.Name = "bUploadDoc";
            this.bUploadDoc.Size = new System.Drawing.Size(40, 32);
            this.bUploadDoc.TabIndex = 21;
            this.toolTip.SetToolTip(this.bUploadDoc, "Добавить новый внешний документ");
            this.bUploadDoc.Click += new System.EventHandler(this.bUploadDoc_Click);
            // 
            // bSave
            // 
            this.bSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bSave.ForeColor = System.Drawing.SystemColors.Control;
            this.bSave.Image = ((System.Drawing.Image)(resources.GetObject("bSave.Image")));
            this.bSave.Location = new System.Drawing.Point(512, 8);
            this.bSave.Name = "bSave";
            this.bSave.Size = new System.Drawing.Size(40, 32);
            this.bSave.TabIndex = 18;
            this.bSave.Click += new System.EventHandler(this.bSave_Click);
            // 
            // bRefresh
            // 
            this.bRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bRefresh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bRefresh.ForeColor = System.Drawing.SystemColors.Control;
            this.bRefresh.Image = ((System.Drawing.Image)(resources.GetObject("bRefresh.Image")));
            this.bRefresh.Location = new System.Drawing.Point(552, 8);
            this.bRefresh.Name = "bRefresh";
            this.bRefresh.Size = new System.Drawing.Size(40, 32);
            this.bRefresh.TabIndex = 17;
            this.toolTip.SetToolTip(this.bRefresh, "Обновить");
            this.bRefresh.Click += new System.EventHandler(this.bRefresh_Click);
            // 
            // buttonEditDoc
            // 
            this.buttonEditDoc.Cursor = System.Windows.Forms.Cursors.Default;
            this.buttonEditDoc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonEditDoc.ForeColor = System.Drawing.SystemColors.Control;
            this.buttonEditDoc.Image = ((System.Drawing.Image)(resources.GetObject("buttonEditDoc.Image")));
            this.buttonEditDoc.Location = new System.Drawing.Point(16, 8);
            this.buttonEditDoc.Name = "buttonEditDoc";
            this.buttonEditDoc.Size = new System.Drawing.Size(40, 32);
            this.buttonEditDoc.TabIndex = 9;
            this.toolTip.SetToolTip(this.buttonEditDoc, "Редактирование документа");
            this.buttonEditDoc.Click += new System.EventHandler(this.buttonEditDoc_Click);
            // 
            // dgWordDoc
            // 
            this.dgWordDoc.CaptionText = "Созданные документы";
            this.dgWordDoc.DataMember = "";
            this.dgWordDoc.DataSource = this.dvWordDoc;
            this.dgWordDoc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgWordDoc.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgWordDoc.Location = new System.Drawing.Point(0, 48);
            this.dgWordDoc.Name = "dgWordDoc";
            this.dgWordDoc.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.dgWordDoc.Size = new System.Drawing.Size(600, 310);
            this.dgWordDoc.TabIndex = 13;
            this.dgWordDoc.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dataGridTableStyle2});
            this.dgWordDoc.CurrentCellChanged += new System.EventHandler(this.dgWordDoc_CurrentCellChanged);
            // 
            // dvWordDoc
            // 
            this.dvWordDoc.AllowDelete = false;
            this.dvWordDoc.AllowNew = false;
            this.dvWordDoc.Table = this.dsWordDoc.WordDoc;
            // 
            // dsWordDoc
            // 
            this.dsWordDoc.DataSetName = "dsWordDoc";
            this.dsWordDoc.Locale = new System.Globalization.CultureInfo("ru-RU");
            // 
            // dataGridTableStyle2
            // 
            this.dataGridTableStyle2.DataGrid = this.dgWordDoc;
            this.dataGridTableStyle2.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn4,
            this.dataGridTextBoxColumn8,
            this.dataGridTextBoxColumn7,
            this.dataGridTextBoxColumn5,
            this.dataGridTextBoxColumn9,
            this.dataGridBoolColumn3,
            this.dataGridTextBoxColumn6});
            this.dataGridTableStyle2.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridTableStyle2.MappingName = "WordDoc";
            this.dataGridTableStyle2.ReadOnly = true;
            // 
            // dataGridTextBoxColumn4
            // 
            this.dataGridTextBoxColumn4.Format = "";
            this.dataGridTextBoxColumn4.FormatInfo = null;
            this.dataGridTextBoxColumn4.HeaderText = "Дата создания";
            this.dataGridTextBoxColumn4.MappingName = "TS";
            this.dataGridTextBoxColumn4.NullText = "";
            this.dataGridTextBoxColumn4.ReadOnly = true;
            this.dataGridTextBoxColumn4.Width = 75;
            // 
            // dataGridTextBoxColumn8
            // 
            this.dataGridTextBoxColumn8.Format = "dd.MM.yyyy";
            this.dataGridTextBoxColumn8.FormatInfo = null;
            this.dataGridTextBoxColumn8.HeaderText = "Планируемая дата публикации";
            this.dataGridTextBoxColumn8.MappingName = "PlannedDatePublic";
            this.dataGridTextBoxColumn8.NullText = "--";
            this.dataGridTextBoxColumn8.Width = 75;
            // 
            // dataGridTextBoxColumn7
            // 
            this.dataGridTextBoxColumn7.Format = "";
            this.dataGridTextBoxColumn7.FormatInfo = null;
            this.dataGridTextBoxColumn7.HeaderText = "Дата публикации";
            this.dataGridTextBoxColumn7.MappingName = "Date_Public";
            this.dataGridTextBoxColumn7.NullText = "--";
            this.dataGridTextBoxColumn7.ReadOnly = true;
            this.dataGridTextBoxColumn7.Width = 75;
            // 
            // dataGridTextBoxColumn5
            // 
            this.dataGridTextBoxColumn5.Format = "";
            this.dataGridTextBoxColumn5.FormatInfo = null;
            this.dataGridTextBoxColumn5.HeaderText = "Документ";
            this.dataGridTextBoxColumn5.MappingName = "DocName";
            this.dataGridTextBoxColumn5.NullText = "";
            this.dataGridTextBoxColumn5.ReadOnly = true;
            this.dataGridTextBoxColumn5.Width = 200;
            // 
            // dataGridTextBoxColumn9
            // 
            this.dataGridTextBoxColumn9.Format = "";
            this.dataGridTextBoxColumn9.FormatInfo = null;
            this.dataGridTextBoxColumn9.HeaderText = "Статус";
            this.dataGridTextBoxColumn9.MappingName = "StatusName";
            this.dataGridTextBoxColumn9.NullText = "";
            this.dataGridTextBoxColumn9.Width = 75;
            // 
            // dataGridBoolColumn3
            // 
            this.dataGridBoolColumn3.FalseValue = false;
            this.dataGridBoolColumn3.HeaderText = "Заблокировано";
            this.dataGridBoolColumn3.MappingName = "Lock";
            this.dataGridBoolColumn3.NullValue = "False";
            this.dataGridBoolColumn3.ReadOnly = true;
            this.dataGridBoolColumn3.TrueValue = true;
            this.dataGridBoolColumn3.Width = 75;
            // 
            // dataGridTextBoxColumn6
            // 
            this.dataGridTextBoxColumn6.Format = "";
            this.dataGridTextBoxColumn6.FormatInfo = null;
            this.dataGridTextBoxColumn6.HeaderText = "Пользователь";
            this.dataGridTextBoxColumn6.MappingName = "LockUserName";
            this.dataGridTextBoxColumn6.NullText = "";
            this.dataGridTextBoxColumn6.ReadOnly = true;
            this.dataGridTextBoxColumn6.Width = 75;
            // 
            // bDeleteDocument
            // 
            this.bDeleteDocument.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bDeleteDocument.ForeColor = System.Drawing.SystemColors.Control;
            this.bDeleteDocument.Image = ((System.Drawing.Image)(resources.GetObject("bDeleteDocument.Image")));
            this.bDeleteDocument.Location = new System.Drawing.Point(432, 8);
            this.bDeleteDocument.Name = "bDeleteDocument";
            this.bDeleteDocument.Size = new System.Drawing.Size(40, 32);
            this.bDeleteDocument.TabIndex = 21;
            this.toolTip.SetToolTip(this.bDeleteDocument, "Удалить документ");
            this.bDeleteDocument.Click += new System.EventHandler(this.bDeleteDocument_Click);
            // 
            // bDelAllDocs
            // 
            this.bDelAllDocs.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bDelAllDocs.ForeColor = System.Drawing.SystemColors.Control;
            this.bDelAllDocs.Image = ((System.Drawing.Image)(resources.GetObject("bDelAllDocs.Image")));
            this.bDelAllDocs.Location = new System.Drawing.Point(0, 272);
            this.bDelAllDocs.Name = "bDelAllDocs";
            this.bDelAllDocs.Size = new System.Drawing.Size(44, 32);
            this.bDelAllDocs.TabIndex = 20;
            this.toolTip.SetToolTip(this.bDelAllDocs, "Удалить все");
            this.bDelAllDocs.Visible = false;
            this.bDelAllDocs.Click += new System.EventHandler(this.bDelAllDocs_Click);
            // 
            // bAddAllDocs
            // 
            this.bAddAllDocs.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bAddAllDocs.ForeColor = System.Drawing.SystemColors.Control;
            this.bAddAllDocs.Image = ((System.Drawing.Image)(resources.GetObject("bAddAllDocs.Image")));
            this.bAddAllDocs.Location = new System.Drawing.Point(0, 232);
            this.bAddAllDocs.Name = "bAddAllDocs";
            this.bAddAllDocs.Size = new System.Drawing.Size(44, 32);
            this.bAddAllDocs.TabIndex = 19;
            this.toolTip.SetToolTip(this.bAddAllDocs, "Добавить все");
            this.bAddAllDocs.Visible = false;
            this.bAddAllDocs.Click += new System.EventHandler(this.bAddAllDocs_Click);
            // 
            // bAddDoc
            // 
            this.bAddDoc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bAddDoc.ForeColor = System.Drawing.SystemColors.Control;
            this.bAddDoc.Image = ((System.Drawing.Image)(resources.GetObject("bAddDoc.Image")));
            this.bAddDoc.Location = new System.Drawing.Point(0, 152);
            this.bAddDoc.Name = "bAddDoc";
            this.bAddDoc.Size = new System.Drawing.Size(44, 32);
            this.bAddDoc.TabIndex = 15;
            this.toolTip.SetToolTip(this.bAddDoc, "Добавить документацию из шаблона");
            this.bAddDoc.Click += new System.EventHandler(this.bAddDoc_Click);
            // 
            // bDeleteDoc
            // 
            this.bDeleteDoc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bDeleteDoc.ForeColor = System.Drawing.SystemColors.Control;
            this.bDeleteDoc.Image = ((System.Drawing.Image)(resources.GetObject("bDeleteDoc.Image")));
            this.bDeleteDoc.Location = new System.Drawing.Point(0, 192);
            this.bDeleteDoc.Name = "bDeleteDoc";
            this.bDeleteDoc.Size = new System.Drawing.Size(44, 32);
            this.bDeleteDoc.TabIndex = 16;
            this.toolTip.SetToolTip(this.bDeleteDoc, "Удалить документацию");
            this.bDeleteDoc.Click += new System.EventHandler(this.bDeleteDoc_Click);
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(224, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 398);
            this.splitter1.TabIndex = 21;
            this.splitter1.TabStop = false;
            // 
            // pArrows
            // 
            this.pArrows.Controls.Add(this.bAddAllDocs);
            this.pArrows.Controls.Add(this.bAddDoc);
            this.pArrows.Controls.Add(this.bDeleteDoc);
            this.pArrows.Controls.Add(this.bDelAllDocs);
            this.pArrows.Dock = System.Windows.Forms.DockStyle.Left;
            this.pArrows.Location = new System.Drawing.Point(227, 0);
            this.pArrows.Name = "pArrows";
            this.pArrows.Size = new System.Drawing.Size(45, 398);
            this.pArrows.TabIndex = 22;
            // 
            // WordDoc
            // 
            this.WordDoc.TableName = "WordDoc";
            // 
            // dataGridTextBoxColumn2
            // 
            this.dataGridTextBoxColumn2.Format = "";
            this.dataGridTextBoxColumn2.FormatInfo = null;
            this.dataGridTextBoxColumn2.HeaderText = "Дата создания";
            this.dataGridTextBoxColumn2.MappingName = "TS";
            this.dataGridTextBoxColumn2.Width = 75;
            // 
            // dataGridTextBoxColumn3
            // 
            this.dataGridTextBoxColumn3.Format = "";
            this.dataGridTextBoxColumn3.FormatInfo = null;
            this.dataGridTextBoxColumn3.HeaderText = "Документ";
            this.dataGridTextBoxColumn3.MappingName = "patternname";
            this.dataGridTextBoxColumn3.Width = 200;
            // 
            // dataGridBoolColumn1
            // 
            this.dataGridBoolColumn1.FalseValue = false;
            this.dataGridBoolColumn1.HeaderText = "Опубликован";
            this.dataGridBoolColumn1.MappingName = "IsPub";
            this.dataGridBoolColumn1.NullValue = resources.GetObject("dataGridBoolColumn1.NullValue");
            this.dataGridBoolColumn1.TrueValue = true;
            this.dataGridBoolColumn1.Width = 75;
            // 
            // colAccepted
            // 
            this.colAccepted.FalseValue = false;
            this.colAccepted.MappingName = "Accepted";
            this.colAccepted.NullText = "";
            this.colAccepted.NullValue = resources.GetObject("colAccepted.NullValue");
            this.colAccepted.TrueValue = true;
            this.colAccepted.Width = 75;
            // 
            // colAcceptUser
            // 
            this.colAcceptUser.Format = "";
            this.colAcceptUser.FormatInfo = null;
            this.colAcceptUser.MappingName = "AcceptUser";
            this.colAcceptUser.NullText = "";
            this.colAcceptUser.Width = 75;
            // 
            // colAcceptDate
            // 
            this.colAcceptDate.Format = "";
            this.colAcceptDate.FormatInfo = null;
            this.colAcceptDate.MappingName = "AcceptDate";
            this.colAcceptDate.NullText = "";
            this.colAcceptDate.Width = 75;
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miUploadDoc,
            this.miCancelLock,
            this.menuItem4,
            this.miDocumentHistory});
            this.menuItem1.Text = "Документ";
            // 
            // miUploadDoc
            // 
            this.miUploadDoc.Index = 0;
            this.miUploadDoc.Text = "Сохранить изменения и снять блокировку";
            this.miUploadDoc.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // miCancelLock
            // 
            this.miCancelLock.Index = 1;
            this.miCancelLock.Text = "Отменить изменения и снять блокировку";
            this.miCancelLock.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 2;
            this.menuItem4.Text = "-";
            // 
            // miDocumentHistory
            // 
            this.miDocumentHistory.Index = 3;
            this.miDocumentHistory.Text = "История документа";
            this.miDocumentHistory.Click += new System.EventHandler(this.menuItem5_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.bSave);
            this.panel3.Controls.Add(this.bUploadDoc);
            this.panel3.Controls.Add(this.bRefresh);
            this.panel3.Controls.Add(this.buttonEditDoc);
            this.panel3.Controls.Add(this.bDeleteDocument);
            this.panel3.Controls.Add(this.bChangeStatus);
            this.panel3.Controls.Add(this.cbCompDocStatus);
            this.panel3.Controls.Add(this.bDocCard);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(600, 48);
            this.panel3.TabIndex = 30;
            // 
            // panelMessage
            // 
            this.panelMessage.Controls.Add(this.labelMessage);
            this.panelMessage.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelMessage.Location = new System.Drawing.Point(0, 358);
            this.panelMessage.Name = "panelMessage";
            this.panelMessage.Size = new System.Drawing.Size(600, 40);
            this.panelMessage.TabIndex = 31;
            this.panelMessage.Visible = false;
            // 
            // labelMessage
            // 
            this.labelMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelMessage.Location = new System.Drawing.Point(0, 0);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(600, 40);
            this.labelMessage.TabIndex = 0;
            // 
            // CompetitionWordDoc
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(872, 398);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pArrows);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panel2);
            this.Menu = this.mainMenu1;
            this.Name = "CompetitionWordDoc";
            this.Text = "Документация по торгам № ";
            ((System.ComponentModel.ISupportInitialize)(this.dgWordDocPattern)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvWordDocPattern)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.WordDocPattern)).EndInit();
            this.panel2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.WordDocType)).EndInit();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgWordDoc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dvWordDoc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dsWordDoc)).EndInit();
            this.pArrows.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.WordDoc)).EndInit();
            this.panel3.ResumeLayout(false);
            this.panelMessage.ResumeLayout(false);
            this.ResumeLayout(false);
        }


        /// <summary>
        /// Offers to save pending changes and then deletes the files listed in tempfiles. Files
        /// that cannot be deleted are skipped.
        /// </summary>
        private void bOk_Click(object sender, EventArgs e)
        {
            // GetChanges returns null when nothing is pending, so the save prompt appears only
            // when there are unsaved edits.
            DataSet changes = dsWordDoc.GetChanges();
            if (changes != null && MessageBox.Show("В документацию были внесены изменения, сохранить?", "Сохранение изменений", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // Saves through the same path as the Save button, which also replaces the data
                // with the server's reply.
                bSave_Click(null, null);
            }

            // A failure on one entry moves on to the next; the loop never stops early.
            foreach (object file in tempfiles)
            {
                try
                {
                    // A non-string entry makes this cast throw, and the outer catch absorbs it.
                    string f = (string)file;
                    try
                    {
                        System.IO.File.Delete(f);
                    }
                    catch
                    {
                        continue;
                    }
                }
                catch
                {
                    continue;
                }
            }

        }

        /// <summary>
        /// Flow: check the status permission, download and lock the file through GetDocument, find
        /// the row again if the dataset was replaced, open the file, then set the status to NEW
        /// both locally and on the server.
        /// </summary>
        private void buttonEditDoc_Click(object sender, EventArgs e)
        {
            DataRow row = DataGridUtils.GetCurrentRow(dgWordDoc);
            if (row == null)
                return;

            int LocalCompWordDoc_Id = (int)row["WordDoc_Id"];
            
            // A row with no status gives an empty string, so the permission key becomes "-NEW".
            string id_Status = row.IsNull("WordDocStatus_Id") ? string.Empty : row["WordDocStatus_Id"].ToString();

            // Editing always moves the document to NEW, so the required permission is
            // "currentStatus-NEW".
            if (!Velvotra.Security.PermissionSet.LocalPermissions["WordDoc", id_Status+"-NEW"])
                {
                MessageBox.Show(this, "Недостаточно прав!", "Смена статуса");
                return;
                }

            // GetDocument may clear and re-merge dsWordDoc, which leaves the row taken above
            // detached.
            string fileName = GetDocument();

            if (fileName.Equals(string.Empty))
                return;

            // A detached row can no longer be edited in the dataset, so the same document is
            // looked up again by the id GetDocument recorded. If it is not found, nothing is
            // opened.
            if (row.RowState == DataRowState.Detached)
            {
                DataRow[] found = dsWordDoc.Tables["WordDoc"].Select(string.Format("WordDoc_Id = {0}", WordDocId));
                if (found.Length == 0)
                    return;
                row = found[0];
            }

            // The path is resolved again under the Documents folder, and the file is opened with
            // the program the shell associates with its extension. A name that escapes the folder
            // throws IOException here.
            System.Diagnostics.Process.Start(ResolveDocumentPath(Application.StartupPath + "\\Documents", fileName));

            // This local edit leaves the row modified, so a later SaveData sends the status along
            // with other pending changes.
            row["WordDocStatus_Id"] = "NEW";

            // The server is told about the new status in a separate call; a non-empty reply string
            // is shown to the user as a message.
            string resultstring = ServerProxyCommon.Instance.ChangeCompetitionDocumentStatus((int)row["WordDoc_Id"],
                    "NEW", string.Empty);

            if (resultstring != string.Empty)
                MessageBox.Show(this, resultstring);


        }

        /// <summary>
        /// Asks for confirmation and then fetches the current document from the server, which locks
        /// it. It writes the document to the Documents folder and returns the file name. It returns
        /// an empty string when there is no row, the user cancels, the document is locked by
        /// someone else, or the server returns no file data.
        /// </summary>
        string GetDocument()
        {
            // Every early return below gives an empty string, which callers treat as "stop without
            // error".
            DataRow Row = DataGridUtils.GetCurrentRow(dgWordDoc);
            if (Row == null)
            {
                return string.Empty;
            }


            // The empty dataset is replaced by a server reply in both branches below before
            // CompWordDoc is read; the lock branch returns before reaching that point.
            DataSet wordDoc = new DataSet();

            if (MessageBox.Show(this, "Вы действительно хотите открыть документ и заблокировать его для изменений другими пользователями?", "Открытие документа", MessageBoxButtons.YesNo) == DialogResult.No)
                return string.Empty;
            else
            {
                // A lock held by the current user means the local copy was already downloaded. Its
                // file name is returned without fetching it again or asking the server.
                if (!Row.IsNull("lock")&&(bool)Row["lock"] == true)
                {
                    // A lock with no LockUser is treated as the current user's own lock.
                    if (!Row.IsNull("LockUser")&&Row["LockUser"].ToString() != OperatorConfig.Instance.Common.Transport.UserId)
                    {
                        MessageBox.Show(this, "Документация заблокирована другим пользователем и не может быть отредактирована!");
                        return string.Empty;
                    }
                    else
                    {
                        // The stored file name is returned without checking that the local copy
                        // still exists.
                        return Row["FileName"].ToString();
                    }


                }
                

                // An unsaved row has only a temporary id, so it cannot be fetched on its own and
                // must be saved together with the other pending changes.
                if (Row.RowState == DataRowState.Added)
                {
                    DataSet changes = dsWordDoc.GetChanges();
                    // Unsaved rows exist only locally. All pending changes are saved first so the
                    // server can assign a real id and return the file.
                    wordDoc = ServerProxyCommon.Instance.SaveAndGetCompWordDoc(changes, _competition, (int)Row["worddoc_id"]);
                    // When several positive ids come back, the last one wins and becomes
                    // WordDocId.
                    foreach (DataRow r in wordDoc.Tables["docid"].Select("docid > 0"))
                    {
                        WordDocId = (int)r["docid"];
                    }


                    // Clear followed by Merge replaces every table with the server's copy. Any
                    // DataRow references held before this point no longer belong to the dataset.
                    dsWordDoc.Clear();
                    // Merge takes the server's copy of every table, including the new real ids
                    // that replace the temporary ones.
                    dsWordDoc.Merge(wordDoc);
                    dgWordDoc.Refresh();
                    SetPatternFilter();
                    // After the server round trip no local temporary ids remain, so the counter
                    // starts again at -1.
                    _newWordDoc = -1;
                }
                else
                {
                    // A row already on the server is fetched by its id without sending local
                    // edits, and Clear then discards those edits.
                    wordDoc = ServerProxyCommon.Instance.GetCompWordDoc(_competition, (int)Row["worddoc_id"]);
                    // Recorded before Clear, because afterwards Row is detached and this id is the
                    // only way to find the document again.
                    WordDocId = (int)Row["worddoc_id"];
                    dsWordDoc.Clear();
                    dsWordDoc.Merge(wordDoc);
                    dgWordDoc.Refresh();
                    SetPatternFilter();
                }

            }
            // The reply is expected to hold at least one CompWordDoc row; only the first row is
            // used.
            if (wordDoc.Tables["CompWordDoc"].Rows.Count == 0)
            {
                MessageBox.Show(this, "Нет документов для отображения");
                return string.Empty;
            }
            // Both null and DBNull count as an empty file, and nothing is written to disk.
            if (wordDoc.Tables["CompWordDoc"].Rows[0]["DocFile"] == null || wordDoc.Tables["CompWordDoc"].Rows[0]["DocFile"] == DBNull.Value)
            {
                MessageBox.Show("Данные шаблона пусты!");
                return string.Empty;
            }

            byte[] dataInfo = (byte[])wordDoc.Tables["CompWordDoc"].Rows[0]["DocFile"];

            string FileName = wordDoc.Tables["CompWordDoc"].Rows[0]["FileName"].ToString();
            // IOException is thrown here when the server's file name would resolve outside the
            // Documents folder.
            string filePath = ResolveDocumentPath(Application.StartupPath + "\\Documents", FileName);

            // The file name may include subfolders, so the parent folder is created when missing.
            if (!Directory.Exists(Path.GetDirectoryName(filePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            }

            // FileMode.Create overwrites any earlier local copy with the server's bytes.
            FileStream compWordDoc = new FileStream(filePath, FileMode.Create);
            // The whole byte array is written in one call.
            compWordDoc.Write(dataInfo, 0, dataInfo.Length);
            compWordDoc.Close();

            // Only .doc and .rtf files go through Region.dll, and only when the UseWordDocPattern
            // parameter is on.
            if (Path.GetExtension(FileName) == ".doc" || Path.GetExtension(FileName) == ".rtf")
            {
                // Region.dll receives the full reply dataset and may fill the document with data;
                // other file types are left as downloaded.
                if(Velvotra.Common.Parameters.Instance["UseWordDocPattern"])
                {
                    UseDLL(wordDoc);
                }
            }

            return FileName;

        }

        /// <summary>
        /// Loads Region.dll from the startup folder through reflection and passes the fetched
        /// dataset to CreateDocData on its first constructor's instance. Errors 01, 02 and 03 mean
        /// a missing type, method or constructor. Returns true only when the call was made.
        /// </summary>
        private bool UseDLL(DataSet ds)
        {
                // The library is loaded from the application's startup folder, not from the global
                // assembly cache.
                string dlldoc = "Region.dll";
                System.Reflection.Assembly objasm = null;
                try
                {
                     // LoadFile needs an absolute path. Only FileNotFoundException is caught
                     // below; other load errors pass to the caller.
                     objasm = System.Reflection.Assembly.LoadFile
                     (System.Windows.Forms.Application.StartupPath
                     + "\\" + dlldoc);
                }
                catch(FileNotFoundException e)
                {
                    // After this message objasm stays null and the method continues to the error
                    // branch below.
                    MessageBox.Show(e.Message);
                }
                    
                if (objasm != null)
                {
                            // The lookup uses the full type name and returns null when the type is
                            // absent, which leads to error 01.
                            Type myType = objasm.GetType("Velvotra.RegionDLL.CompDoc");
                            if (myType != null)
                            {
                                // The method is found by name alone; a missing method gives null
                                // and error 02.
                                MethodInfo mi = myType.GetMethod("CreateDocData");
                                if (mi != null)
                                {
                                    // GetConstructors returns only public instance constructors,
                                    // so a type with none of them gives error 03.
                                    ConstructorInfo[] constructors = myType.GetConstructors();
                                    if (constructors.Length > 0)
                                    {
                                
                                        // The constructor is invoked with no arguments, so the
                                        // first constructor found must take no parameters.
                                        object instance = constructors[0].Invoke(null);
                                        // The dataset is the only argument, and the method's
                                        // return value is ignored.
                                        mi.Invoke(instance, new object[] { ds }); 
                                        return true;
                                    }
                                    else
                                    {
                                        MessageBox.Show("Не удалось сформировать документацию! Ошибка 03");
                                        return false;
                                    }
                                }
                                else
                                {
                                    // This branch falls through to the final return false.
                                    MessageBox.Show("Не удалось сформировать документацию! Ошибка 02");
                                }
                            }
                            else
                            {
                                MessageBox.Show("не удалось сформировать документацию! Ошибка 01");
                            }

                }
                else
                {
                    MessageBox.Show("Не удалось загрузить файл работы с документацией!");
                }

            return false;
        }


        /// <summary>
        /// Uploads the local file as a new published version. It needs a document type and a name,
        /// and the lock, if any, must be held by this user. An already published document asks for
        /// confirmation first. Returns false whenever publishing did not happen, so the caller
        /// leaves the status unchanged.
        /// </summary>
        bool CreatePublicDoc()
        {
            // Returns false at every point where publishing stops, so bChangeStatus leaves the
            // status unchanged.
            DataRow Row = DataGridUtils.GetCurrentRow(dgWordDoc);

            if (Row == null)
                return false;

            // A document type is required because its id is sent with the upload below.
            if (Row.IsNull("Competition_DocType_Id"))
			{
                MessageBox.Show(this, "Документу не назначен тип! Откройте свойства документа и выберите нужный тип.",
                    "Публикация документа", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}

            string fileName = Row["FileName"].ToString();
            // When no lock is held, GetDocument downloads the file first, and that also replaces
            // the dataset.
            if (Row.IsNull("Lock") || ((bool)Row["Lock"]) == false)
            {
                fileName = GetDocument();

            }
            
            
            if (fileName.Equals(string.Empty))
                return false;

            // GetDocument clears and re-merges dsWordDoc, which detaches the row taken earlier.
            // The current row is therefore found again by WordDocId, the id of the document
            // GetDocument just fetched.
            if (Row.RowState == DataRowState.Detached && dsWordDoc.Tables["WordDoc"].Select(string.Format("WordDoc_Id = {0}", WordDocId)).Length > 0)
            {
                Row =  dsWordDoc.Tables["WordDoc"].Select(string.Format("WordDoc_Id = {0}", WordDocId))[0];

            }
            if (fileName.Equals(string.Empty))
                return false;

            if ((bool)Row["Lock"])
            {
                // lock_current marks a lock held by this user; a lock without it belongs to
                // someone else.
                if (Row.IsNull("lock_current") || ((bool)Row["lock_current"]) == false)
                {
                    MessageBox.Show(this, "Документация заблокирована другим пользователем!");
                    return false;
                }
            }
            if ((bool)Row["IsPublic"])
            {

                if (MessageBox.Show("Документация уже опубликована. Вы действительно хотие опубликовать новую версию?", "Документация", MessageBoxButtons.YesNo) == DialogResult.No)
                    return false;
            }
            if (Row.IsNull("DocName") || Row["DocName"].ToString().Equals(string.Empty))
            {
                MessageBox.Show("Вы должны ввести название документа перед его опубликованием!", "Документация");
                return false;
            }

            FileStream compWordDoc = null;
            // The file is read from the same Documents location that GetDocument writes to.
            string publicFilePath = ResolveDocumentPath(Application.StartupPath + "\\Documents", fileName.ToString());

            int tryread;
            // The word processor may still hold the file after the user saves. This loop retries
            // for up to 20 × 100 ms, about 2 seconds, before reporting the file as busy.
            for (tryread = 0; tryread < 20; tryread++)
            {
                try
                {
                    // The file is opened read-only, which works while the editor still has it open
                    // as long as it allows shared reading.
                    compWordDoc = new FileStream(publicFilePath, FileMode.Open, FileAccess.Read);
                }
                catch (IOException)
                {
                    System.Threading.Thread.Sleep(100);
                    continue;
                }
                break;
            }


            // compWordDoc stays null only when all 20 attempts failed.
            if (compWordDoc == null)
            {
                MessageBox.Show(this, "Файл занят другим приложением. \r\n Закройте программы, использующие его и попробуйте еще раз.", "Открытие документа");
                return false;
            }

            string Code = "";
            long length = compWordDoc.Length;
            // The whole file is read into one array, so its size must fit in an int.
            int numBytes = (int)length;
            byte[] dataDoc = new byte[numBytes];
            compWordDoc.Read(dataDoc, 0, numBytes);

            string Pos = "";
            // The document name is sent as the publication code. The bookmark list stays empty
            // when publishing.
            Code = Row["DocName"].ToString();            
            compWordDoc.Close();

            DataSet ds = new DataSet();
           
            // Recorded before the call, because the Clear below detaches Row and bChangeStatus
            // then finds the row again through this id.
            WordDocId = (int)Row["worddoc_id"];
            // The extension is passed with its dot, for example ".doc", together with the file
            // bytes and the document type.
            ds = ServerProxyCommon.Instance.UpdateCompPublicWordDoc(_competition, dataDoc, 
                        (int)Row["worddoc_id"], Path.GetExtension(fileName), Pos, Code, (int)Row["Competition_DocType_Id"]);

            // A failed merge only prints the dataset errors, and the method still returns true
            // with whatever data did merge.
            dsWordDoc.Clear();
            try
            {
                dsWordDoc.Merge(ds);
            }
            catch
            {
                Utils.PrintDataSetErrors(dsWordDoc);
            }

            dgWordDoc.Refresh();
            SetPatternFilter();

            return true;
        }

        /// <summary>
        /// Downloads the published version into the Pub subfolder, kept apart from the working
        /// copies, and opens it.
        /// </summary>
        private void ViewPublicCompetitionDoc()
        {
            DataRow Row = DataGridUtils.GetCurrentRow(dgWordDoc);

            if (Row == null)
                return;

            // The cast expects IsPublic to hold a value; unpublished documents stop here with a
            // message.
            if ((bool)Row["IsPublic"] == false)
            {
                MessageBox.Show("Документация не опубликована!");
                return;
            }

            DataSet dsPublicDoc = ServerProxyCommon.Instance.GetPublicDoc((int)Row["worddoc_id"]);
            // DataTableCollection falls back to a case-insensitive name match, so "compDoc" and
            // "CompDoc" reach the same table.
            string fileName = dsPublicDoc.Tables["compDoc"].Rows[0]["DocumentFileName"].ToString();

            byte[] dataInfo = (byte[])dsPublicDoc.Tables["CompDoc"].Rows[0]["DocFile"];

            string pubDir = Application.StartupPath + "\\Documents\\Pub";
            string pubFilePath = ResolveDocumentPath(pubDir, fileName);

            string dirName = "";
            // The folder part is joined without separators: "docs\x.doc" gives "docs", and a name
            // with no folder gives an empty string, which resolves to the Pub folder itself.
            string[] dName = fileName.Split('\\');
            for (int i = 0; i < (dName.Length - 1); i++)
            {
                dirName += dName[i];
            }
            string pubDirPath = ResolveDocumentPath(pubDir, dirName);
            if (!Directory.Exists(pubDirPath))
            {
                Directory.CreateDirectory(pubDirPath);
            }

            // FileMode.Create replaces any earlier download of the same published file.
            FileStream compDoc = new FileStream(pubFilePath, FileMode.Create);
            compDoc.Write(dataInfo, 0, dataInfo.Length);
            compDoc.Close();

            // Opens the file with the program associated with its extension.
            System.Diagnostics.ProcessStartInfo PSI = new System.Diagnostics.ProcessStartInfo(pubFilePath);
            System.Diagnostics.Process.Start(PSI);
        }

		private void bAddDoc_Click(object sender, EventArgs e)
		{
			//Добавить документацию из шаблона
			DataRow Current = DataGridUtils.GetCurrentRow(dgWordDocPattern);
			if(Current == null) return;
			
			// The new row takes its template id and name from the selected template. It stays
			// Added until SaveData or GetDocument sends it to the server.
			DataRow NewRow = dsWordDoc.Tables["WordDoc"].NewRow();
			NewRow["Comp_Id"] = _competition;
			NewRow["pattern_id"] = Current["pattern_id"];
			NewRow["DocName"] = Current["patternname"].ToString();

            // The flags start as false so that later casts of these columns, as in
            // CreatePublicDoc, do not meet DBNull on a new row.
            NewRow["IsPublic"] = false;
            NewRow["Lock"] = false;
            NewRow["Lock_current"] = false;
			dsWordDoc.Tables["WordDoc"].Rows.Add(NewRow);            
            // Moves the counter for temporary ids so the next new row gets a different one.
            _newWordDoc--;
            dgWordDoc.Refresh();
            // The template used by the new row is hidden from the template list.
            SetPatternFilter();
            CheckDocumentsLenghtLimit();
		}

		private void bDeleteDoc_Click(object sender, EventArgs e)
		{
			//Удалить документацию
			DataRow Current = DataGridUtils.GetCurrentRow(dgWordDoc);
			if(Current == null) return;
			
			// Delete removes an Added row outright; a row already on the server is marked Deleted,
			// so the next save sends the deletion.
			Current.Delete();
			dgWordDoc.Refresh();
			// A deleted row no longer counts in the filter, so its template shows again.
			SetPatternFilter();
            CheckDocumentsLenghtLimit();
		}

		/// <summary>
		/// Hides every template already used by a non-deleted document and, when a set is selected,
		/// every template outside that set. With documents using patterns 3 and 7 and set 2, the
		/// filter is "pattern_id&lt;&gt;3 AND pattern_id&lt;&gt;7 AND worddoctype_id=2". An empty
		/// filter shows all templates.
		/// </summary>
		private void SetPatternFilter()
		{
            string filter = "";
            // Asking for Unchanged, Added and Modified rows leaves out deleted rows, so removing a
            // document makes its template available again.
            DataSet ds = dsWordDoc.GetChanges(DataRowState.Unchanged | DataRowState.Added | DataRowState.Modified);
            // Each remaining document adds one pattern_id exclusion, joined with AND.
            foreach (DataRow row in ds.Tables["WordDoc"].Rows)
            {
                if (filter == "")
                {
                    filter = "pattern_id<>" + row["pattern_id"].ToString();
                }
                else
                {
                    filter = filter + " AND pattern_id<>" + row["pattern_id"].ToString();
                }
            }
            
			// SelectedValue is null when no template set is selected, and then templates of every
			// set are shown.
			if(cbDocType.SelectedValue != null)
            {
                if (filter == "")
                {
                    filter = "worddoctype_id=" + cbDocType.SelectedValue.ToString();
                }
                else
                {
                    filter = filter + " AND worddoctype_id=" + cbDocType.SelectedValue.ToString();
                }
            }
            dvWordDocPattern.RowFilter = filter;
		}

		private void bRefresh_Click(object sender, EventArgs e)
		{
			// One call returns all six tables for the competition.
			DataSet ds = ServerProxyCommon.Instance.GetWordDocAndPattern(_competition);
			dsWordDoc.Clear();
			
			try	
			{
				// Tables are merged one by one. An exception stops the remaining merges, prints
				// the errors, and the method carries on with whatever was merged.
				dsWordDoc.Merge(ds.Tables["WordDoc"]);
				dsWordDoc.Merge(ds.Tables["Competition_DocType"]);
				dsWordDoc.Merge(ds.Tables["WordDocPattern"]);
				dsWordDoc.Merge(ds.Tables["WordDocType"]);
                dsWordDoc.Merge(ds.Tables["WordDocStatus"]);
                dsWordDoc.Merge(ds.Tables["WebDocJournal"]);
            }
			catch	
			{  
				Utils.PrintDataSetErrors(dsWordDoc);
			}
			// Accepting the changes marks the merged rows as Unchanged, so a later save sends only
			// the user's edits.
			dsWordDoc.AcceptChanges();

            // Fresh server data holds no temporary ids, so the counter starts again.
            _newWordDoc = -1;
			// The view and the combo are rebound after Merge, because the tables they show are the
			// ones inside dsWordDoc.
			dvWordDocPattern.Table = dsWordDoc.Tables["WordDocPattern"];

			// Setting the data source can raise SelectedIndexChanged, which reapplies the template
			// filter.
			cbDocType.DataSource = dsWordDoc.Tables["WordDocType"];
            
            // Display and value members are set before the data source, so the list binds to the
            // right columns at once.
            cbCompDocStatus.DisplayMember = "StatusName";
            cbCompDocStatus.ValueMember = "WordDocStatus_Id";
            cbCompDocStatus.DataSource = dsWordDoc.Tables["WordDocStatus"];

			// The filter is built last, once the documents, the template view and the set combo
			// all hold the new data.
			SetPatternFilter();
            CheckDocumentsLenghtLimit();
		}

        private void bSave_Click(object sender, EventArgs e)
        {
            SaveData();
        }
		/// <summary>
		/// Sends only pending changes. The server's reply then replaces all local data, so filters
		/// and the size warning are recomputed afterwards.
		/// </summary>
		private void SaveData()
		{
			// Nothing is sent when there are no pending changes; only the size check runs.
			DataSet changes = dsWordDoc.GetChanges();
			if(changes != null)
			{
				// The server returns the full data for the competition, not just the saved rows.
				DataSet ds = ServerProxyCommon.Instance.SaveWordDoc(changes, _competition);
				dsWordDoc.Clear();
				// Clear comes before Merge so that rows the server removed do not stay behind
				// locally.
				dsWordDoc.Merge(ds);
				SetPatternFilter();
                _newWordDoc = -1;
			}
            CheckDocumentsLenghtLimit();
		}

		private void cbDocType_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetPatternFilter();
		}

		private void bAddAllDocs_Click(object sender, EventArgs e)
		{
			//Добавить всю документацию
			foreach(DataRow Current in dsWordDoc.Tables["WordDocPattern"].Select(dvWordDocPattern.RowFilter.ToString()))
			{
				DataRow NewRow = dsWordDoc.Tables["WordDoc"].NewRow();
				NewRow["Comp_Id"] = _competition;
				NewRow["pattern_id"] = Current["pattern_id"];
				NewRow["DocName"] = Current["patternname"];
                NewRow["IsPub"] = false;
                // Each unsaved row gets its own negative id (-1, -2, …) as a temporary key until
                // the server assigns real ones.
                NewRow["worddoc_id"] = _newWordDoc; _newWordDoc--;
				dsWordDoc.Tables["WordDoc"].Rows.Add(NewRow);
			}
			dgWordDoc.Refresh();
			SetPatternFilter();
		}

		private void bDelAllDocs_Click(object sender, EventArgs e)
		{
			//Удалить всю документацию
			dsWordDoc.Tables["WordDoc"].Rows.Clear();
			dgWordDoc.Refresh();
			SetPatternFilter();
		}

        private void bUploadDoc_Click(object sender, EventArgs e)
        {
            // The size warning is recomputed from the attached files.
            CheckDocumentsLenghtLimit();
        }

        private void dgWordDoc_CurrentCellChanged(object sender, EventArgs e)
        {

            // Without a current row the menu items keep their previous state.
            DataRow row = DataGridUtils.GetCurrentRow(dgWordDoc);
            if (row == null)
                return;
            // Saving and cancelling the lock are offered only while the current user holds the
            // lock on the selected row. A missing row leaves the menu as it was.
            if (row.IsNull("lock_current") || (bool)row["lock_current"]==false)
            {
                miCancelLock.Enabled = miUploadDoc.Enabled = false;
           }
            else
                miCancelLock.Enabled = miUploadDoc.Enabled = true; 
        }
        private void bDocCard_Click(object sender, EventArgs e)
        {
            DataRow Row = DataGridUtils.GetCurrentRow(dgWordDoc);
        }

        /// <summary>
        /// Downloads the working copy and opens it without asking to lock it.
        /// </summary>
        void ViewWordDoc()
        {
            DataRow Row = DataGridUtils.GetCurrentRow(dgWordDoc);
            if (Row == null)
            {
                return;
            }

            DataSet wordDoc = new DataSet();
            // An unsaved row has nothing on the server. The empty dataset then has no CompWordDoc
            // table, and the "no documents" message is shown.
            if (Row.RowState != DataRowState.Added)
            {
                wordDoc = ServerProxyCommon.Instance.GetCompWordDoc(_competition, (int)Row["worddoc_id"]);
                // Recorded before Clear, as in GetDocument, so the row can be found again later.
                WordDocId = (int)Row["worddoc_id"];
                dsWordDoc.Clear();
                dsWordDoc.Merge(wordDoc);
                dgWordDoc.Refresh();
                SetPatternFilter();
            }
            // The null check covers the unsaved case, where wordDoc is still the empty dataset
            // created above.
            if (wordDoc.Tables["CompWordDoc"] == null || wordDoc.Tables["CompWordDoc"].Rows.Count == 0)
            {
                MessageBox.Show("Нет документов для отображения");
                return;
            }
            if (wordDoc.Tables["CompWordDoc"].Rows[0].IsNull("DocFile"))
            {
                MessageBox.Show("Данные шаблона пусты!");
                return;
            }

            byte[] dataInfo = (byte[])wordDoc.Tables["CompWordDoc"].Rows[0]["DocFile"];

            string FileName = wordDoc.Tables["CompWordDoc"].Rows[0]["FileName"].ToString();
            // The path is built under the Documents folder and throws IOException for a name that
            // escapes it.
            string filePath = ResolveDocumentPath(string.Format("{0}\\{1}", Application.StartupPath, "Documents"), FileName);

            if (!Directory.Exists(Path.GetDirectoryName(filePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            }

            if (!File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            // FileMode.Create replaces any existing local copy with the server's bytes.
            FileStream compWordDoc = new FileStream(filePath, FileMode.Create);
            compWordDoc.Write(dataInfo, 0, dataInfo.Length);
            compWordDoc.Close();

            // Opens the file with the program associated with its extension.
            System.Diagnostics.Process.Start(filePath);


        }
        private void bChangeStatus_Click(object sender, EventArgs e)
        {
            
            DataRow Row = DataGridUtils.GetCurrentRow(dgWordDoc);
            if (Row == null)
            {
                return;
            }

            // Starts true so that any change other than PUBLIC skips the upload step.
            bool pdoc = true;

            string documentOldStatus = Row.IsNull("WordDocStatus_Id")?string.Empty:Row["WordDocStatus_Id"].ToString();
            // The target status is the value chosen in the status combo.
            string documentNewStatus = cbCompDocStatus.SelectedValue.ToString();


            // Permissions are keyed "oldStatus-newStatus", for example "NEW-PUBLIC". A document
            // with no status gives a key like "-PUBLIC".
            if (!Velvotra.Security.PermissionSet.LocalPermissions["WordDoc", documentOldStatus+"-"+documentNewStatus])
            {
                MessageBox.Show(this, "Недостаточно прав!", "Смена статуса");
                return;
            }

            // Moving to PUBLIC first uploads the file. The status is changed and saved only if
            // that succeeds.
            if (documentNewStatus.Equals("PUBLIC"))
            {
                pdoc = CreatePublicDoc();
            }

            if (!pdoc)
                return;

            // CreatePublicDoc replaces the dataset, so the row is found again by the id it
            // recorded.
            if (Row.RowState == DataRowState.Detached)
            {
                DataRow[] found = dsWordDoc.Tables["WordDoc"].Select(string.Format("WordDoc_Id = {0}", WordDocId));
                if (found.Length == 0)
                    return;
                Row = found[0];
            }

            // SaveData then sends this status edit and reloads the data from the server's reply.
            Row["WordDocStatus_Id"] = documentNewStatus;
            SaveData();

        }

        /// <summary>
        /// Uploads the locally edited file and releases the lock. It does nothing unless the row is
        /// locked by the current user.
        /// </summary>
        private void menuItem2_Click(object sender, EventArgs e)
        {
            DataRow Row = DataGridUtils.GetCurrentRow(dgWordDoc);
            if (Row == null)
            {
                return;
            }
            // The cast expects Lock to hold a value.
            if (!(bool)Row["Lock"])
                return;

            // A missing lock_current value counts as "not this user's lock", so the method
            // returns.
            if (Row["lock_current"] == null || Row["lock_current"] is DBNull || Row["lock_current"]==DBNull.Value )
                return;
            if (!(bool)Row["lock_current"])
                return;

            string fileName = Row["FileName"].ToString();
            // The edited copy is read from where GetDocument saved it.
            string localFilePath = ResolveDocumentPath(Application.StartupPath + "\\Documents", fileName.ToString());
           

            // The file is read in full before Word opens it, so the bytes sent match the file on
            // disk at this moment.
            FileStream compWordDoc = new FileStream(localFilePath, FileMode.Open, FileAccess.Read);
            long length = compWordDoc.Length;
            int numBytes = (int)length;
            byte[] dataDoc = new byte[numBytes];
            compWordDoc.Read(dataDoc, 0, numBytes);
            compWordDoc.Close();

            string Pos = "";



            // Only .doc and .rtf files are opened in Word; any other type is uploaded with an
            // empty bookmark list.
            if (Path.GetExtension(fileName) == ".doc" || Path.GetExtension(fileName) == ".rtf")
            {
                try
                {
                    // A new Word instance is started through COM to read the bookmarks.
                    Word_App = new Word.ApplicationClass();

                }
                catch (Exception ex)
                {
                    Console.WriteLine("Can't create a word document " + ex.ToString());
                }

                Word.Documents docs = Word_App.Documents;

                object Filename = localFilePath;
                object Format;

                if (Path.GetExtension(fileName) == ".rtf")
                {
                    Format = Microsoft.Office.Interop.Word.WdOpenFormat.wdOpenFormatRTF;
                }
                else if (Path.GetExtension(fileName) == ".doc")
                {
                    Format = Microsoft.Office.Interop.Word.WdOpenFormat.wdOpenFormatDocument;
                }
                else
                {
                    MessageBox.Show("Неизвестный формат. Прересохраните документ в формате .doc или .rtf");
                    Word_doc = null;
                    Word_App = null;
                    return;
                }


                // The file name goes in the first position and the format in the tenth, which is
                // the Format parameter. Every other option is passed missing.
                Word_doc = docs.Open2000(ref Filename, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref Format, ref missing, ref missing);

                // Bookmark names are collected one per line and sent with the file.
                foreach (Microsoft.Office.Interop.Word.Bookmark candidate in Word_doc.Bookmarks)
                {
                    // Each name ends with a newline: bookmarks A and B give "A\nB\n".
                    Pos = Pos + candidate.Name + '\n';
                }

                object SaveOption = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;

                // Marking the document as saved lets Word quit without prompting.
                Word_doc.Saved = true;
                // Word is quit only when this is its only open document, so other documents the
                // user has open stay open.
                if (Word_App.Documents.Count == 1)
                    ((Word._Application)Word_App).Quit(ref SaveOption, ref missing, ref missing);

                Word_doc = null;
                Word_App = null;
            }
           
            // Sends the file bytes together with the bookmark list for the document.
            ServerProxyCommon.Instance.SetWordDoc((int)Row["worddoc_id"], _competition, dataDoc, Pos);

            // The local copy is deleted only after the server has accepted the upload.
            if (File.Exists(localFilePath))
            {
                File.Delete(localFilePath);
            }
            
        }

        private void menuItem3_Click(object sender, EventArgs e)
        {
            DataRow Row = DataGridUtils.GetCurrentRow(dgWordDoc);
            if (Row == null)
            {
                return;
            }
            if (!(bool)Row["Lock"])
                return;

            if (Row["lock_current"] == null || Row["lock_current"] is DBNull || Row["lock_current"] == DBNull.Value)
                return;
            if (!(bool)Row["lock_current"])
                return;

            // DataColumnCollection matches column names case-insensitively, so "fileName" reads
            // the FileName column.
            string fileName = Row["fileName"].ToString();
            string localFilePath = ResolveDocumentPath(Application.StartupPath + "\\Documents", fileName);
            // The server releases the lock and returns fresh data, and the local copy is then
            // discarded. A file still open in another program produces a message instead of an
            // exception.
            DataSet wordDoc = ServerProxyCommon.Instance.CancelLockDoc((int)Row["worddoc_id"], _competition);
            dsWordDoc.Clear();
            dsWordDoc.Merge(wordDoc);
            dgWordDoc.Refresh();
            SetPatternFilter();
            // The reply holds no temporary ids, so the counter starts again.
            _newWordDoc = -1;

            if (File.Exists(localFilePath))
            {
                try
                {
                    File.Delete(localFilePath);
                }
                catch (Exception)
                {
                    MessageBox.Show(this,"Нет доступа к файлу. Возможно он используется другим приложением","Ошибка",MessageBoxButtons.OK,MessageBoxIcon.Error);
                    return;
                }
            }

        }

        private void menuItem5_Click(object sender, EventArgs e)
        {

            DataRow Row = DataGridUtils.GetCurrentRow(dgWordDoc);
            if (Row == null)
            {
                return;
            }

            // The dialog gets the whole journal table and the document id.
            Velvotra.Client.Operator.CompDoc.DocumentHistory DH =
                new Velvotra.Client.Operator.CompDoc.DocumentHistory(dsWordDoc.Tables["WebDocJournal"], (int)Row["worddoc_id"]);

            // The using block disposes the dialog once the modal call returns.
            using (DH)
            {
                DH.ShowDialog(this);
            }
        }

        private void llDocumentView_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            DataRow Row = DataGridUtils.GetCurrentRow(dgWordDoc);
            if (Row == null)
            {
                return;
            }

            // Published documents open a version choice; unpublished ones open the working copy
            // directly.
            if (!Row.IsNull("IsPublic") && (bool)Row["IsPublic"])
            {
                // The dialog raises PublicDoc or WorkDoc, which open the published or the working
                // copy.
                using (Velvotra.Client.Operator.CompDoc.DocumentVersionChoise DVS = new Velvotra.Client.Operator.CompDoc.DocumentVersionChoise())
                {
                    DVS.PublicDoc += VersionChoise_PublicDoc;
                    DVS.WorkDoc += VersionChoise_WorkDoc;
                    DVS.ShowDialog(this);
                }
                
            }
            else
            {
                ViewWordDoc();
            }
        }

        private void bDeleteDocument_Click(object sender, EventArgs e)
        {
            //Удалить документацию
            DataRow Current = DataGridUtils.GetCurrentRow(dgWordDoc);
            if (Current == null) return;

            // Behaves like bDeleteDoc_Click: an Added row is removed, and a saved row is marked
            // for deletion on the next save.
            Current.Delete();
            dgWordDoc.Refresh();
            SetPatternFilter();
            CheckDocumentsLenghtLimit();
        }

        void VersionChoise_PublicDoc(object sender, EventArgs e)
        {
            ViewPublicCompetitionDoc();
        }

        void VersionChoise_WorkDoc(object sender, EventArgs e)
        {
            ViewWordDoc();
        }

        /// <summary>
        /// Sums the byte sizes of attached files. Deleted rows are skipped because reading their
        /// values throws.
        /// </summary>
        private int DocumentsSize()
        {
            // The total counts only files held in the dataset: two files of 300 and 500 bytes give
            // 800.
            int total=0;
            // The loop reads DocFile only on rows that are not deleted and have file data.
            foreach (DataRow row in dsWordDoc.Tables["WordDoc"].Rows)
                if ((row.RowState != DataRowState.Deleted) && !row.IsNull("DocFile"))
                    total+=((byte[])row["DocFile"]).Length;
            // The total is kept in an int, so it assumes less than about 2 GB in all.
            return (total);
        }

        private void CheckDocumentsLenghtLimit()
        {
            // The check is skipped entirely when the MaximumDocumentsLength parameter is not set.
            if (!Velvotra.Common.Parameters.Instance.Contains("MaximumDocumentsLength"))
            {
                return;
            }
            // Sums only the files present in the local dataset.
            int len = DocumentsSize();
            // A total of zero leaves the warning panel as it is.
            if (len == 0)
                return;
            // The parameter must hold an integer, or Int32.Parse throws.
            int maxlen = Int32.Parse(Velvotra.Common.Parameters.Instance.GetValue("MaximumDocumentsLength"));
            // The limit is exclusive. With a maximum of 1000000 bytes, a total of 1000001 shows
            // the warning and 1000000 hides it.
            if (len > maxlen)
            {
                // The panel stays visible until a later check finds the total within the limit.
                this.panelMessage.Visible = true;
                this.labelMessage.Text = "Размер прикреплённых документов превышает максимально допустимый!";
            }
            else
                this.panelMessage.Visible = false;
        }

        /// <summary>
        /// Builds an absolute path for a file name under baseDir and refuses any name that resolves
        /// outside it, throwing IOException. For example, with root "C:\App\Documents\", the name
        /// "..\x.doc" resolves to "C:\App\x.doc", which does not start with the root and is
        /// rejected. Callers must be ready for this exception, since file names come from the
        /// server.
        /// </summary>
        private static string ResolveDocumentPath(string baseDir, string fileName)
        {
            // GetFullPath turns baseDir into an absolute path, so relative parts do not affect the
            // prefix test.
            string root = Path.GetFullPath(baseDir);
            // Without the trailing separator, a sibling folder such as "C:\App\Documents2\x.doc"
            // would pass the prefix test against "C:\App\Documents".
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            // GetFullPath also resolves any ".." segments in the file name, so the check below
            // compares the final location.
            string full = Path.GetFullPath(root + fileName);
            // The comparison ignores case because Windows paths are case-insensitive, so
            // "documents" and "Documents" name the same folder.
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                throw new IOException("Недопустимое имя файла: " + fileName);
            // The returned path is absolute and lies inside the root.
            return full;
        }

        /// <summary>
        /// Passed for every optional parameter of the Word COM calls.
        /// </summary>
        static object missing = System.Reflection.Missing.Value;
	}
}
