namespace Velvotra.Client.Operator
{
    partial class QuotationQueryRegister
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            this.panel2 = new System.Windows.Forms.Panel();
            this.button1 = new System.Windows.Forms.Button();
            this.buttonEditCover = new System.Windows.Forms.Button();
            this.buttonOpenCover = new System.Windows.Forms.Button();
            this.orderHistoryButton = new System.Windows.Forms.Button();
            this.bDocuments = new System.Windows.Forms.Button();
            this.bSentToPerformer = new System.Windows.Forms.Button();
            this.bDeleteRow = new System.Windows.Forms.Button();
            this.bAddRow = new System.Windows.Forms.Button();
            this.bSave = new System.Windows.Forms.Button();
            this.bRefresh = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupDocType = new System.Windows.Forms.GroupBox();
            this.compTypeCheckAll = new System.Windows.Forms.CheckBox();
            this.compTypeCCB = new Velvotra.Controls.UC_ComboCheckBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.OfferConsideringDateCheckBox = new System.Windows.Forms.CheckBox();
            this.endOfferConsideringDatePicker = new System.Windows.Forms.DateTimePicker();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.startOfferConsideringDatePicker = new System.Windows.Forms.DateTimePicker();
            this.cbSelectAll = new System.Windows.Forms.CheckBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.bClearCandidate = new System.Windows.Forms.Button();
            this.bSelectCandidate = new System.Windows.Forms.Button();
            this.tbCandidate = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tbCompCode = new System.Windows.Forms.TextBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.biddingEndDateCheckBox = new System.Windows.Forms.CheckBox();
            this.endBiddingEndDatePicker = new System.Windows.Forms.DateTimePicker();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.startBiddingEndDatePicker = new System.Windows.Forms.DateTimePicker();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.tbCoverRegNumber = new System.Windows.Forms.TextBox();
            this.dgvQuotationQuery = new System.Windows.Forms.DataGridView();
            this.cmsChangeCandidate = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiChangeCandidate = new System.Windows.Forms.ToolStripMenuItem();
            this.CheckColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.NumberColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CompCodeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ReestrNumberOS = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CompName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Lot_Number = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BiddingEndDate = new Velvotra.Controls.DataGridViewDateTimePickerColumn();
            this.OfferConsideringDate = new Velvotra.Controls.DataGridViewDateTimePickerColumn();
            this.Sum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OfferPriceColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CandidateNameColumn = new System.Windows.Forms.DataGridViewLinkColumn();
            this.OrganizationName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CandidateINNColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CoverRegNumberColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OfferDateColumn = new Velvotra.Controls.DataGridViewDateTimePickerColumn();
            this.TypeColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.NumberOfPagesColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OtherInformationColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UserName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Customers = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FileNumberColumn = new System.Windows.Forms.DataGridViewLinkColumn();
            this.SentToPerformerColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupDocType.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvQuotationQuery)).BeginInit();
            this.cmsChangeCandidate.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.button1);
            this.panel2.Controls.Add(this.buttonEditCover);
            this.panel2.Controls.Add(this.buttonOpenCover);
            this.panel2.Controls.Add(this.orderHistoryButton);
            this.panel2.Controls.Add(this.bDocuments);
            this.panel2.Controls.Add(this.bSentToPerformer);
            this.panel2.Controls.Add(this.bDeleteRow);
            this.panel2.Controls.Add(this.bAddRow);
            this.panel2.Controls.Add(this.bSave);
            this.panel2.Controls.Add(this.bRefresh);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel2.Location = new System.Drawing.Point(1042, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(171, 684);
            this.panel2.TabIndex = 2;
            // 
            // button1
            // 
            this.button1.Image = global::Velvotra.Client.Operator.Properties.Resources.sanityCheck;
            this.button1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button1.Location = new System.Drawing.Point(9, 520);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(152, 23);
            this.button1.TabIndex = 8;
            this.button1.Text = "Опубликовать конверт";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // buttonEditCover
            // 
            this.buttonEditCover.Image = global::Velvotra.Client.Operator.Properties.Resources.folderOpen_16x16;
            this.buttonEditCover.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonEditCover.Location = new System.Drawing.Point(9, 491);
            this.buttonEditCover.Name = "buttonEditCover";
            this.buttonEditCover.Size = new System.Drawing.Size(152, 23);
            this.buttonEditCover.TabIndex = 7;
            this.buttonEditCover.Text = "Редактировать конверт";
            this.buttonEditCover.UseVisualStyleBackColor = true;
            this.buttonEditCover.Click += new System.EventHandler(this.buttonEditCover_Click);
            // 
            // buttonOpenCover
            // 
            this.buttonOpenCover.Image = global::Velvotra.Client.Operator.Properties.Resources.folderOpen_16x16;
            this.buttonOpenCover.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonOpenCover.Location = new System.Drawing.Point(9, 462);
            this.buttonOpenCover.Name = "buttonOpenCover";
            this.buttonOpenCover.Size = new System.Drawing.Size(152, 23);
            this.buttonOpenCover.TabIndex = 7;
            this.buttonOpenCover.Text = "Вскрыть конверт";
            this.buttonOpenCover.UseVisualStyleBackColor = true;
            this.buttonOpenCover.Click += new System.EventHandler(this.buttonOpenCover_Click);
            // 
            // orderHistoryButton
            // 
            this.orderHistoryButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.orderHistoryButton.Image = global::Velvotra.Client.Operator.Properties.Resources.utilityText_16x16;
            this.orderHistoryButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.orderHistoryButton.Location = new System.Drawing.Point(8, 108);
            this.orderHistoryButton.Name = "orderHistoryButton";
            this.orderHistoryButton.Size = new System.Drawing.Size(153, 25);
            this.orderHistoryButton.TabIndex = 6;
            this.orderHistoryButton.Text = "История";
            this.orderHistoryButton.Click += new System.EventHandler(this.orderHistoryButton_Click);
            // 
            // bDocuments
            // 
            this.bDocuments.Image = global::Velvotra.Client.Operator.Properties.Resources.Paste;
            this.bDocuments.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bDocuments.Location = new System.Drawing.Point(9, 405);
            this.bDocuments.Name = "bDocuments";
            this.bDocuments.Size = new System.Drawing.Size(152, 23);
            this.bDocuments.TabIndex = 5;
            this.bDocuments.Text = "Прикрепленные файлы";
            this.bDocuments.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.bDocuments.UseVisualStyleBackColor = true;
            this.bDocuments.Click += new System.EventHandler(this.bDocuments_Click);
            // 
            // bSentToPerformer
            // 
            this.bSentToPerformer.Location = new System.Drawing.Point(9, 210);
            this.bSentToPerformer.Name = "bSentToPerformer";
            this.bSentToPerformer.Size = new System.Drawing.Size(152, 28);
            this.bSentToPerformer.TabIndex = 2;
            this.bSentToPerformer.Text = "Передать исполнителю";
            this.bSentToPerformer.UseVisualStyleBackColor = true;
            this.bSentToPerformer.Click += new System.EventHandler(this.bSentToPerformer_Click);
            // 
            // bDeleteRow
            // 
            this.bDeleteRow.Image = global::Velvotra.Client.Operator.Properties.Resources.delete_16x16;
            this.bDeleteRow.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bDeleteRow.Location = new System.Drawing.Point(9, 330);
            this.bDeleteRow.Name = "bDeleteRow";
            this.bDeleteRow.Size = new System.Drawing.Size(152, 23);
            this.bDeleteRow.TabIndex = 4;
            this.bDeleteRow.Text = "Удалить строку";
            this.bDeleteRow.UseVisualStyleBackColor = true;
            this.bDeleteRow.Click += new System.EventHandler(this.bDeleteRow_Click);
            // 
            // bAddRow
            // 
            this.bAddRow.Image = global::Velvotra.Client.Operator.Properties.Resources.add_16x16;
            this.bAddRow.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bAddRow.Location = new System.Drawing.Point(8, 301);
            this.bAddRow.Name = "bAddRow";
            this.bAddRow.Size = new System.Drawing.Size(153, 23);
            this.bAddRow.TabIndex = 3;
            this.bAddRow.Text = "Добавить строку";
            this.bAddRow.UseVisualStyleBackColor = true;
            this.bAddRow.Click += new System.EventHandler(this.bAddRow_Click);
            // 
            // bSave
            // 
            this.bSave.Image = global::Velvotra.Client.Operator.Properties.Resources.save_changes_24x24;
            this.bSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bSave.Location = new System.Drawing.Point(8, 60);
            this.bSave.Name = "bSave";
            this.bSave.Size = new System.Drawing.Size(153, 27);
            this.bSave.TabIndex = 1;
            this.bSave.Text = "Сохранить";
            this.bSave.UseVisualStyleBackColor = true;
            this.bSave.Click += new System.EventHandler(this.bSave_Click);
            // 
            // bRefresh
            // 
            this.bRefresh.Image = global::Velvotra.Client.Operator.Properties.Resources.refresh_button;
            this.bRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bRefresh.Location = new System.Drawing.Point(8, 17);
            this.bRefresh.Name = "bRefresh";
            this.bRefresh.Size = new System.Drawing.Size(153, 29);
            this.bRefresh.TabIndex = 0;
            this.bRefresh.Text = "Обновить";
            this.bRefresh.UseVisualStyleBackColor = true;
            this.bRefresh.Click += new System.EventHandler(this.bRefresh_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupDocType);
            this.panel1.Controls.Add(this.groupBox5);
            this.panel1.Controls.Add(this.cbSelectAll);
            this.panel1.Controls.Add(this.groupBox4);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.groupBox3);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1042, 99);
            this.panel1.TabIndex = 1;
            // 
            // groupDocType
            // 
            this.groupDocType.Controls.Add(this.compTypeCheckAll);
            this.groupDocType.Controls.Add(this.compTypeCCB);
            this.groupDocType.Location = new System.Drawing.Point(9, 45);
            this.groupDocType.Name = "groupDocType";
            this.groupDocType.Size = new System.Drawing.Size(216, 38);
            this.groupDocType.TabIndex = 17;
            this.groupDocType.TabStop = false;
            this.groupDocType.Text = "Тип торгов";
            // 
            // compTypeCheckAll
            // 
            this.compTypeCheckAll.AutoSize = true;
            this.compTypeCheckAll.Checked = true;
            this.compTypeCheckAll.CheckState = System.Windows.Forms.CheckState.Checked;
            this.compTypeCheckAll.Location = new System.Drawing.Point(114, -3);
            this.compTypeCheckAll.Name = "compTypeCheckAll";
            this.compTypeCheckAll.Size = new System.Drawing.Size(97, 17);
            this.compTypeCheckAll.TabIndex = 17;
            this.compTypeCheckAll.Text = "Выделить всё";
            this.compTypeCheckAll.UseVisualStyleBackColor = true;
            // 
            // compTypeCCB
            // 
            this.compTypeCCB.AutoGenerateEventForCheckAllBox = true;
            this.compTypeCCB.BoldStyleUpdateButton = null;
            this.compTypeCCB.CheckBoxForAllCheck = null;
            this.compTypeCCB.DropHeigth = 142;
            this.compTypeCCB.DropHeigthAuto = true;
            this.compTypeCCB.DropHeigthMax = 600;
            this.compTypeCCB.EnableInverse = false;
            this.compTypeCCB.FirstColumnWidthAuto = true;
            this.compTypeCCB.Location = new System.Drawing.Point(3, 14);
            this.compTypeCCB.Name = "compTypeCCB";
            this.compTypeCCB.Size = new System.Drawing.Size(209, 21);
            this.compTypeCCB.TabIndex = 47;
            this.compTypeCCB.WidthOffset = 0;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.OfferConsideringDateCheckBox);
            this.groupBox5.Controls.Add(this.endOfferConsideringDatePicker);
            this.groupBox5.Controls.Add(this.label3);
            this.groupBox5.Controls.Add(this.label4);
            this.groupBox5.Controls.Add(this.startOfferConsideringDatePicker);
            this.groupBox5.Location = new System.Drawing.Point(421, 3);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(193, 90);
            this.groupBox5.TabIndex = 3;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "Дата рассмотрения заявок";
            // 
            // OfferConsideringDateCheckBox
            // 
            this.OfferConsideringDateCheckBox.AutoSize = true;
            this.OfferConsideringDateCheckBox.Location = new System.Drawing.Point(9, 17);
            this.OfferConsideringDateCheckBox.Name = "OfferConsideringDateCheckBox";
            this.OfferConsideringDateCheckBox.Size = new System.Drawing.Size(149, 17);
            this.OfferConsideringDateCheckBox.TabIndex = 0;
            this.OfferConsideringDateCheckBox.Text = "Включить поиск по дате";
            this.OfferConsideringDateCheckBox.UseVisualStyleBackColor = true;
            this.OfferConsideringDateCheckBox.CheckedChanged += new System.EventHandler(this.OfferConsideringDateCheckBox_CheckedChanged);
            // 
            // endOfferConsideringDatePicker
            // 
            this.endOfferConsideringDatePicker.Enabled = false;
            this.endOfferConsideringDatePicker.Location = new System.Drawing.Point(36, 64);
            this.endOfferConsideringDatePicker.Name = "endOfferConsideringDatePicker";
            this.endOfferConsideringDatePicker.Size = new System.Drawing.Size(151, 20);
            this.endOfferConsideringDatePicker.TabIndex = 2;
            this.endOfferConsideringDatePicker.ValueChanged += new System.EventHandler(this.startBiddingEndDatePicker_ValueChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 67);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(21, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "По";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 43);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(14, 13);
            this.label4.TabIndex = 1;
            this.label4.Text = "С";
            // 
            // startOfferConsideringDatePicker
            // 
            this.startOfferConsideringDatePicker.Enabled = false;
            this.startOfferConsideringDatePicker.Location = new System.Drawing.Point(36, 38);
            this.startOfferConsideringDatePicker.Name = "startOfferConsideringDatePicker";
            this.startOfferConsideringDatePicker.Size = new System.Drawing.Size(151, 20);
            this.startOfferConsideringDatePicker.TabIndex = 1;
            this.startOfferConsideringDatePicker.ValueChanged += new System.EventHandler(this.startBiddingEndDatePicker_ValueChanged);
            // 
            // cbSelectAll
            // 
            this.cbSelectAll.AutoSize = true;
            this.cbSelectAll.Location = new System.Drawing.Point(9, 82);
            this.cbSelectAll.Name = "cbSelectAll";
            this.cbSelectAll.Size = new System.Drawing.Size(97, 17);
            this.cbSelectAll.TabIndex = 1;
            this.cbSelectAll.Text = "Выделить всё";
            this.cbSelectAll.UseVisualStyleBackColor = true;
            this.cbSelectAll.CheckedChanged += new System.EventHandler(this.cbSelectAll_CheckedChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.bClearCandidate);
            this.groupBox4.Controls.Add(this.bSelectCandidate);
            this.groupBox4.Controls.Add(this.tbCandidate);
            this.groupBox4.Location = new System.Drawing.Point(9, 3);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(216, 43);
            this.groupBox4.TabIndex = 0;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Участник";
            // 
            // bClearCandidate
            // 
            this.bClearCandidate.Location = new System.Drawing.Point(183, 17);
            this.bClearCandidate.Name = "bClearCandidate";
            this.bClearCandidate.Size = new System.Drawing.Size(30, 23);
            this.bClearCandidate.TabIndex = 2;
            this.bClearCandidate.Text = "X";
            this.bClearCandidate.UseVisualStyleBackColor = true;
            this.bClearCandidate.Click += new System.EventHandler(this.bClearCandidate_Click);
            // 
            // bSelectCandidate
            // 
            this.bSelectCandidate.Location = new System.Drawing.Point(153, 17);
            this.bSelectCandidate.Name = "bSelectCandidate";
            this.bSelectCandidate.Size = new System.Drawing.Size(30, 23);
            this.bSelectCandidate.TabIndex = 1;
            this.bSelectCandidate.Text = "...";
            this.bSelectCandidate.UseVisualStyleBackColor = true;
            this.bSelectCandidate.Click += new System.EventHandler(this.bSelectCandidate_Click);
            // 
            // tbCandidate
            // 
            this.tbCandidate.Location = new System.Drawing.Point(6, 19);
            this.tbCandidate.Name = "tbCandidate";
            this.tbCandidate.ReadOnly = true;
            this.tbCandidate.Size = new System.Drawing.Size(145, 20);
            this.tbCandidate.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.tbCompCode);
            this.groupBox1.Location = new System.Drawing.Point(615, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(225, 46);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Реестровый номер запроса котировок";
            // 
            // tbCompCode
            // 
            this.tbCompCode.Location = new System.Drawing.Point(6, 19);
            this.tbCompCode.Name = "tbCompCode";
            this.tbCompCode.Size = new System.Drawing.Size(213, 20);
            this.tbCompCode.TabIndex = 0;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.biddingEndDateCheckBox);
            this.groupBox3.Controls.Add(this.endBiddingEndDatePicker);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.startBiddingEndDatePicker);
            this.groupBox3.Location = new System.Drawing.Point(227, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(193, 90);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Дата окончания подачи заявок";
            // 
            // biddingEndDateCheckBox
            // 
            this.biddingEndDateCheckBox.AutoSize = true;
            this.biddingEndDateCheckBox.Location = new System.Drawing.Point(9, 17);
            this.biddingEndDateCheckBox.Name = "biddingEndDateCheckBox";
            this.biddingEndDateCheckBox.Size = new System.Drawing.Size(149, 17);
            this.biddingEndDateCheckBox.TabIndex = 0;
            this.biddingEndDateCheckBox.Text = "Включить поиск по дате";
            this.biddingEndDateCheckBox.UseVisualStyleBackColor = true;
            this.biddingEndDateCheckBox.CheckedChanged += new System.EventHandler(this.biddingEndDateCheckBox_CheckedChanged);
            // 
            // endBiddingEndDatePicker
            // 
            this.endBiddingEndDatePicker.Enabled = false;
            this.endBiddingEndDatePicker.Location = new System.Drawing.Point(36, 64);
            this.endBiddingEndDatePicker.Name = "endBiddingEndDatePicker";
            this.endBiddingEndDatePicker.Size = new System.Drawing.Size(151, 20);
            this.endBiddingEndDatePicker.TabIndex = 2;
            this.endBiddingEndDatePicker.ValueChanged += new System.EventHandler(this.startBiddingEndDatePicker_ValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 67);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(21, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "По";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 41);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(14, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "С";
            // 
            // startBiddingEndDatePicker
            // 
            this.startBiddingEndDatePicker.Enabled = false;
            this.startBiddingEndDatePicker.Location = new System.Drawing.Point(36, 38);
            this.startBiddingEndDatePicker.Name = "startBiddingEndDatePicker";
            this.startBiddingEndDatePicker.Size = new System.Drawing.Size(151, 20);
            this.startBiddingEndDatePicker.TabIndex = 1;
            this.startBiddingEndDatePicker.ValueChanged += new System.EventHandler(this.startBiddingEndDatePicker_ValueChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.tbCoverRegNumber);
            this.groupBox2.Location = new System.Drawing.Point(615, 48);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(225, 45);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Реестровый номер заявки";
            // 
            // tbCoverRegNumber
            // 
            this.tbCoverRegNumber.Location = new System.Drawing.Point(6, 19);
            this.tbCoverRegNumber.Name = "tbCoverRegNumber";
            this.tbCoverRegNumber.Size = new System.Drawing.Size(213, 20);
            this.tbCoverRegNumber.TabIndex = 0;
            // 
            // dgvQuotationQuery
            // 
            this.dgvQuotationQuery.AllowUserToAddRows = false;
            this.dgvQuotationQuery.AllowUserToDeleteRows = false;
            this.dgvQuotationQuery.AllowUserToOrderColumns = true;
            this.dgvQuotationQuery.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvQuotationQuery.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.CheckColumn,
            this.NumberColumn,
            this.CompCodeColumn,
            this.ReestrNumberOS,
            this.CompName,
            this.Lot_Number,
            this.BiddingEndDate,
            this.OfferConsideringDate,
            this.Sum,
            this.OfferPriceColumn,
            this.CandidateNameColumn,
            this.OrganizationName,
            this.CandidateINNColumn,
            this.CoverRegNumberColumn,
            this.OfferDateColumn,
            this.TypeColumn,
            this.NumberOfPagesColumn,
            this.OtherInformationColumn,
            this.UserName,
            this.Customers,
            this.FileNumberColumn,
            this.SentToPerformerColumn});
            this.dgvQuotationQuery.ContextMenuStrip = this.cmsChangeCandidate;
            this.dgvQuotationQuery.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvQuotationQuery.Location = new System.Drawing.Point(0, 99);
            this.dgvQuotationQuery.MultiSelect = false;
            this.dgvQuotationQuery.Name = "dgvQuotationQuery";
            this.dgvQuotationQuery.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dgvQuotationQuery.Size = new System.Drawing.Size(1042, 585);
            this.dgvQuotationQuery.TabIndex = 0;
            this.dgvQuotationQuery.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvQuotationQuery_CellClick);
            this.dgvQuotationQuery.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvQuotationQuery_CellContentClick);
            this.dgvQuotationQuery.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvQuotationQuery_CellDoubleClick);
            this.dgvQuotationQuery.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvQuotationQuery_CellValueChanged);
            this.dgvQuotationQuery.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgvQuotationQuery_CellValueNeeded);
            this.dgvQuotationQuery.CellValuePushed += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dgvQuotationQuery_CellValuePushed);
            this.dgvQuotationQuery.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvQuotationQuery_ColumnHeaderMouseClick);
            this.dgvQuotationQuery.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvQuotationQuery_DataError);
            this.dgvQuotationQuery.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgvQuotationQuery_EditingControlShowing);
            this.dgvQuotationQuery.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.dgvQuotationQuery_RowPrePaint);
            // 
            // cmsChangeCandidate
            // 
            this.cmsChangeCandidate.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiChangeCandidate});
            this.cmsChangeCandidate.Name = "cmsChangeCandidate";
            this.cmsChangeCandidate.Size = new System.Drawing.Size(182, 26);
            // 
            // tsmiChangeCandidate
            // 
            this.tsmiChangeCandidate.Name = "tsmiChangeCandidate";
            this.tsmiChangeCandidate.Size = new System.Drawing.Size(181, 22);
            this.tsmiChangeCandidate.Text = "Сменить участника";
            this.tsmiChangeCandidate.Click += new System.EventHandler(this.tsmiChangeCandidate_Click);
            // 
            // CheckColumn
            // 
            this.CheckColumn.FalseValue = "False";
            this.CheckColumn.FillWeight = 40F;
            this.CheckColumn.HeaderText = "";
            this.CheckColumn.MinimumWidth = 20;
            this.CheckColumn.Name = "CheckColumn";
            this.CheckColumn.TrueValue = "True";
            this.CheckColumn.Width = 20;
            // 
            // NumberColumn
            // 
            this.NumberColumn.DataPropertyName = "Number";
            this.NumberColumn.HeaderText = "";
            this.NumberColumn.Name = "NumberColumn";
            this.NumberColumn.ReadOnly = true;
            this.NumberColumn.Visible = false;
            // 
            // CompCodeColumn
            // 
            this.CompCodeColumn.DataPropertyName = "CompCode";
            this.CompCodeColumn.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.CompCodeColumn.HeaderText = "Реестровый номер";
            this.CompCodeColumn.Name = "CompCodeColumn";
            this.CompCodeColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.CompCodeColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.CompCodeColumn.Width = 142;
            // 
            // ReestrNumberOS
            // 
            this.ReestrNumberOS.DataPropertyName = "ReestrNumberOS";
            this.ReestrNumberOS.HeaderText = "Реестровый номер ЕИС";
            this.ReestrNumberOS.Name = "ReestrNumberOS";
            this.ReestrNumberOS.ReadOnly = true;
            this.ReestrNumberOS.Width = 121;
            // 
            // CompName
            // 
            this.CompName.DataPropertyName = "CompName";
            this.CompName.HeaderText = "Наименование торгов";
            this.CompName.Name = "CompName";
            this.CompName.ReadOnly = true;
            this.CompName.Width = 133;
            // 
            // Lot_Number
            // 
            this.Lot_Number.DataPropertyName = "Lot_Number";
            dataGridViewCellStyle1.Format = "N0";
            dataGridViewCellStyle1.NullValue = "1";
            this.Lot_Number.DefaultCellStyle = dataGridViewCellStyle1;
            this.Lot_Number.HeaderText = "Номер лота";
            this.Lot_Number.Name = "Lot_Number";
            // 
            // BiddingEndDate
            // 
            this.BiddingEndDate.DataPropertyName = "BiddingEndDate";
            this.BiddingEndDate.HeaderText = "Дата окончания подачи заявок";
            this.BiddingEndDate.Name = "BiddingEndDate";
            this.BiddingEndDate.ReadOnly = true;
            this.BiddingEndDate.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.BiddingEndDate.Width = 123;
            // 
            // OfferConsideringDate
            // 
            this.OfferConsideringDate.DataPropertyName = "OfferConsideringDate";
            this.OfferConsideringDate.HeaderText = "Дата рассмотрения заявок";
            this.OfferConsideringDate.Name = "OfferConsideringDate";
            this.OfferConsideringDate.ReadOnly = true;
            this.OfferConsideringDate.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.OfferConsideringDate.Width = 139;
            // 
            // Sum
            // 
            this.Sum.DataPropertyName = "Sum";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle2.Format = "N2";
            dataGridViewCellStyle2.NullValue = "0";
            this.Sum.DefaultCellStyle = dataGridViewCellStyle2;
            this.Sum.HeaderText = "Сумма по торгам";
            this.Sum.Name = "Sum";
            this.Sum.ReadOnly = true;
            this.Sum.Visible = false;
            this.Sum.Width = 110;
            // 
            // OfferPriceColumn
            // 
            this.OfferPriceColumn.DataPropertyName = "OfferPrice";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle3.Format = "N2";
            dataGridViewCellStyle3.NullValue = "0";
            this.OfferPriceColumn.DefaultCellStyle = dataGridViewCellStyle3;
            this.OfferPriceColumn.HeaderText = "Сумма предложения";
            this.OfferPriceColumn.Name = "OfferPriceColumn";
            this.OfferPriceColumn.Width = 125;
            // 
            // CandidateNameColumn
            // 
            this.CandidateNameColumn.DataPropertyName = "CandidateName";
            this.CandidateNameColumn.HeaderText = "Название организации из базы";
            this.CandidateNameColumn.Name = "CandidateNameColumn";
            this.CandidateNameColumn.ReadOnly = true;
            this.CandidateNameColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.CandidateNameColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.CandidateNameColumn.ToolTipText = "Открыть карточку участника";
            this.CandidateNameColumn.Width = 153;
            // 
            // OrganizationName
            // 
            this.OrganizationName.DataPropertyName = "OrganizationName";
            dataGridViewCellStyle4.NullValue = "\"\"";
            this.OrganizationName.DefaultCellStyle = dataGridViewCellStyle4;
            this.OrganizationName.HeaderText = "Название организации из заявки";
            this.OrganizationName.Name = "OrganizationName";
            this.OrganizationName.Width = 153;
            // 
            // CandidateINNColumn
            // 
            this.CandidateINNColumn.DataPropertyName = "INN";
            this.CandidateINNColumn.HeaderText = "ИНН участника";
            this.CandidateINNColumn.Name = "CandidateINNColumn";
            this.CandidateINNColumn.Width = 101;
            // 
            // CoverRegNumberColumn
            // 
            this.CoverRegNumberColumn.DataPropertyName = "RegNumber";
            this.CoverRegNumberColumn.HeaderText = "Реестровый номер заявки";
            this.CoverRegNumberColumn.Name = "CoverRegNumberColumn";
            this.CoverRegNumberColumn.Width = 121;
            // 
            // OfferDateColumn
            // 
            this.OfferDateColumn.DataPropertyName = "CoverDate";
            dataGridViewCellStyle5.NullValue = null;
            this.OfferDateColumn.DefaultCellStyle = dataGridViewCellStyle5;
            this.OfferDateColumn.HeaderText = "Дата поступления заявки";
            this.OfferDateColumn.Name = "OfferDateColumn";
            this.OfferDateColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.OfferDateColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.OfferDateColumn.Width = 150;
            // 
            // TypeColumn
            // 
            this.TypeColumn.DataPropertyName = "Type";
            this.TypeColumn.HeaderText = "Тип подачи заявки";
            this.TypeColumn.Name = "TypeColumn";
            // 
            // NumberOfPagesColumn
            // 
            this.NumberOfPagesColumn.DataPropertyName = "NumberOfPages";
            dataGridViewCellStyle6.Format = "N0";
            dataGridViewCellStyle6.NullValue = "0";
            this.NumberOfPagesColumn.DefaultCellStyle = dataGridViewCellStyle6;
            this.NumberOfPagesColumn.FillWeight = 60F;
            this.NumberOfPagesColumn.HeaderText = "Кол-во листов";
            this.NumberOfPagesColumn.Name = "NumberOfPagesColumn";
            this.NumberOfPagesColumn.Width = 96;
            // 
            // OtherInformationColumn
            // 
            this.OtherInformationColumn.DataPropertyName = "OtherInformation";
            dataGridViewCellStyle7.NullValue = "\"\"";
            this.OtherInformationColumn.DefaultCellStyle = dataGridViewCellStyle7;
            this.OtherInformationColumn.HeaderText = "Прочая информация";
            this.OtherInformationColumn.Name = "OtherInformationColumn";
            this.OtherInformationColumn.Width = 124;
            // 
            // UserName
            // 
            this.UserName.DataPropertyName = "UserName";
            this.UserName.HeaderText = "Исполнитель";
            this.UserName.Name = "UserName";
            this.UserName.ReadOnly = true;
            this.UserName.Width = 99;
            // 
            // Customers
            // 
            this.Customers.DataPropertyName = "Customers";
            this.Customers.HeaderText = "Заказчик";
            this.Customers.Name = "Customers";
            this.Customers.ReadOnly = true;
            this.Customers.Width = 80;
            // 
            // FileNumberColumn
            // 
            this.FileNumberColumn.DataPropertyName = "FileNumber";
            dataGridViewCellStyle8.NullValue = "0";
            this.FileNumberColumn.DefaultCellStyle = dataGridViewCellStyle8;
            this.FileNumberColumn.HeaderText = "Количество файлов";
            this.FileNumberColumn.Name = "FileNumberColumn";
            this.FileNumberColumn.ReadOnly = true;
            this.FileNumberColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.FileNumberColumn.ToolTipText = "Открыть список прикрепленных файлов";
            // 
            // SentToPerformerColumn
            // 
            this.SentToPerformerColumn.DataPropertyName = "SentToPerformer";
            this.SentToPerformerColumn.HeaderText = "Передана исполнителю";
            this.SentToPerformerColumn.Name = "SentToPerformerColumn";
            this.SentToPerformerColumn.ReadOnly = true;
            // 
            // QuotationQueryRegister
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dgvQuotationQuery);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Name = "QuotationQueryRegister";
            this.Size = new System.Drawing.Size(1213, 684);
            this.Load += new System.EventHandler(this.QuotationQueryRegister_Load);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupDocType.ResumeLayout(false);
            this.groupDocType.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvQuotationQuery)).EndInit();
            this.cmsChangeCandidate.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.DataGridView dgvQuotationQuery;
        private System.Windows.Forms.TextBox tbCoverRegNumber;
        private System.Windows.Forms.TextBox tbCompCode;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.DateTimePicker startBiddingEndDatePicker;
        private System.Windows.Forms.DateTimePicker endBiddingEndDatePicker;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Button bSelectCandidate;
        private System.Windows.Forms.TextBox tbCandidate;
        private System.Windows.Forms.Button bClearCandidate;
        private System.Windows.Forms.Button bRefresh;
        private System.Windows.Forms.Button bSave;
        private System.Windows.Forms.Button bAddRow;
        private System.Windows.Forms.Button bDeleteRow;
        private System.Windows.Forms.Button bSentToPerformer;
        private System.Windows.Forms.CheckBox cbSelectAll;
        private System.Windows.Forms.Button bDocuments;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.DateTimePicker endOfferConsideringDatePicker;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.DateTimePicker startOfferConsideringDatePicker;
        private System.Windows.Forms.CheckBox OfferConsideringDateCheckBox;
        private System.Windows.Forms.CheckBox biddingEndDateCheckBox;
        private System.Windows.Forms.Button orderHistoryButton;
        private System.Windows.Forms.DataGridViewCheckBoxColumn CheckColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn NumberColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn CompCodeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ReestrNumberOS;
        private System.Windows.Forms.DataGridViewTextBoxColumn CompName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Lot_Number;
        private Controls.DataGridViewDateTimePickerColumn BiddingEndDate;
        private Controls.DataGridViewDateTimePickerColumn OfferConsideringDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn Sum;
        private System.Windows.Forms.DataGridViewTextBoxColumn OfferPriceColumn;
        private System.Windows.Forms.DataGridViewLinkColumn CandidateNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn OrganizationName;
        private System.Windows.Forms.DataGridViewTextBoxColumn CandidateINNColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn CoverRegNumberColumn;
        private Controls.DataGridViewDateTimePickerColumn OfferDateColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn TypeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn NumberOfPagesColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn OtherInformationColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn UserName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Customers;
        private System.Windows.Forms.DataGridViewLinkColumn FileNumberColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn SentToPerformerColumn;
        private System.Windows.Forms.ContextMenuStrip cmsChangeCandidate;
        private System.Windows.Forms.ToolStripMenuItem tsmiChangeCandidate;
        private System.Windows.Forms.Button buttonOpenCover;
        private System.Windows.Forms.GroupBox groupDocType;
        protected Controls.UC_ComboCheckBox compTypeCCB;
        private System.Windows.Forms.CheckBox compTypeCheckAll;
        private System.Windows.Forms.Button buttonEditCover;
        private System.Windows.Forms.Button button1;
    }
}
