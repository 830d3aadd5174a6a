namespace Velvotra.Common.Contracts
{
    partial class ContractForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle16 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle17 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle18 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle19 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle20 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle21 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle22 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle23 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle24 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle25 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle26 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle27 = new System.Windows.Forms.DataGridViewCellStyle();
            this.tabContractInfo = new System.Windows.Forms.TabControl();
            this.tabContractsPos = new System.Windows.Forms.TabPage();
            this.dgvContractsPos = new System.Windows.Forms.DataGridView();
            this.contractPosToolStrip = new System.Windows.Forms.ToolStrip();
            this.addContractPosButton = new System.Windows.Forms.ToolStripButton();
            this.editContractPosButton = new System.Windows.Forms.ToolStripButton();
            this.deleteContractPosButton = new System.Windows.Forms.ToolStripButton();
            this.contractPosErrorLabel = new System.Windows.Forms.ToolStripLabel();
            this.tabCandidate = new System.Windows.Forms.TabPage();
            this.dgvCandidate = new System.Windows.Forms.DataGridView();
            this.CandidateNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AddressColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.INNColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.KPPColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TelephonColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.candidateToolStrip = new System.Windows.Forms.ToolStrip();
            this.tsButtonCandidateAdd = new System.Windows.Forms.ToolStripButton();
            this.tsButtonCandidateEdit = new System.Windows.Forms.ToolStripButton();
            this.tsButtonCandidateDelete = new System.Windows.Forms.ToolStripButton();
            this.candidateErrorLabel = new System.Windows.Forms.ToolStripLabel();
            this.tabContractsQualifiers0 = new System.Windows.Forms.TabPage();
            this.dgvContractsQualifiers0 = new System.Windows.Forms.DataGridView();
            this.QualifierCodeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.QualifierMonthColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.QualifierYearColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.QualifierSummColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.QualifierRezumeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.qualifierSummBudgetTotalLabel = new System.Windows.Forms.ToolStripLabel();
            this.contractsBudgetQualifiersToolStrip = new System.Windows.Forms.ToolStrip();
            this.addBudgetKBKButton = new System.Windows.Forms.ToolStripButton();
            this.editBudgetKBKButton = new System.Windows.Forms.ToolStripButton();
            this.deleteBudgetKBKButton = new System.Windows.Forms.ToolStripButton();
            this.tabContractsQualifiers1 = new System.Windows.Forms.TabPage();
            this.dgvContractsQualifiers1 = new System.Windows.Forms.DataGridView();
            this.CodeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MonthColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.YearColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SummColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolStrip3 = new System.Windows.Forms.ToolStrip();
            this.qualifierSummTotalLabel = new System.Windows.Forms.ToolStripLabel();
            this.contractsQualifiersToolStrip = new System.Windows.Forms.ToolStrip();
            this.addKBKButton = new System.Windows.Forms.ToolStripButton();
            this.editKBKButton = new System.Windows.Forms.ToolStripButton();
            this.deleteKBKButton = new System.Windows.Forms.ToolStripButton();
            this.tabExecution = new System.Windows.Forms.TabPage();
            this.dgvExecution = new System.Windows.Forms.DataGridView();
            this.ExecutionSummColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DocumentDetailsColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExecutionSummOOSColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dateExecutionColumn = new Velvotra.Controls.DataGridViewDateTimePickerColumn();
            this.GroundExecutionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExecutionDocumentNumberColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExecutionDocumentDateColumn = new Velvotra.Controls.DataGridViewDateTimePickerColumn();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.totalExecutionSummLabel = new System.Windows.Forms.ToolStripLabel();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.balanceExecutionLabel = new System.Windows.Forms.ToolStripLabel();
            this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            this.oosExecutionLabel = new System.Windows.Forms.ToolStripLabel();
            this.terminationSummTextLabel = new System.Windows.Forms.ToolStripLabel();
            this.terminationSummLabel = new System.Windows.Forms.ToolStripLabel();
            this.closeDateTextLabel = new System.Windows.Forms.ToolStripLabel();
            this.closeDateLabel = new System.Windows.Forms.ToolStripLabel();
            this.executionToolStrip = new System.Windows.Forms.ToolStrip();
            this.addExecutionButton = new System.Windows.Forms.ToolStripButton();
            this.deleteExecutionButton = new System.Windows.Forms.ToolStripButton();
            this.tabClose = new System.Windows.Forms.TabPage();
            this.dgvContractsClose = new System.Windows.Forms.DataGridView();
            this.closeSummColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TerminationSummColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.closeDateColumn = new Velvotra.Controls.DataGridViewDateTimePickerColumn();
            this.closeGroundColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contractsCloseToolStrip = new System.Windows.Forms.ToolStrip();
            this.addCloseButton = new System.Windows.Forms.ToolStripButton();
            this.deleteCloseButton = new System.Windows.Forms.ToolStripButton();
            this.tabExecutionQualifiers = new System.Windows.Forms.TabPage();
            this.dgvExecutionQualifiers = new System.Windows.Forms.DataGridView();
            this.ExecutionQualifierCodeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExecutionQualifierSummColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExecutionQualifierTypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.CustomerLinkLabel = new System.Windows.Forms.LinkLabel();
            this.selectCustomerButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.competitionTypeComboBox = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.itogDatePicker = new Velvotra.Controls.NullableDatePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.tbContractName = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tbReestrNumber = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tbNumIzv = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.contractDatePicker = new Velvotra.Controls.NullableDatePicker();
            this.label8 = new System.Windows.Forms.Label();
            this.tbContractNumer = new System.Windows.Forms.TextBox();
            this.bSave = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.tbContractsSum = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.tbResursFinans = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.cbTypeBudget0 = new System.Windows.Forms.ComboBox();
            this.cbTypeBudget1 = new System.Windows.Forms.ComboBox();
            this.label13 = new System.Windows.Forms.Label();
            this.tbDocuments = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.endDatePicker = new Velvotra.Controls.NullableDatePicker();
            this.label15 = new System.Windows.Forms.Label();
            this.reestrDatePicker = new Velvotra.Controls.NullableDatePicker();
            this.label16 = new System.Windows.Forms.Label();
            this.candidateEndDatePicker = new Velvotra.Controls.NullableDatePicker();
            this.label17 = new System.Windows.Forms.Label();
            this.sendingDatePicker = new Velvotra.Controls.NullableDatePicker();
            this.label18 = new System.Windows.Forms.Label();
            this.actualSendingDatePicker = new Velvotra.Controls.NullableDatePicker();
            this.label19 = new System.Windows.Forms.Label();
            this.signedDatePicker = new Velvotra.Controls.NullableDatePicker();
            this.labelStatus = new System.Windows.Forms.Label();
            this.contractPanel = new System.Windows.Forms.Panel();
            this.orderToolStrip = new System.Windows.Forms.ToolStrip();
            this.viewRemarksButton = new System.Windows.Forms.ToolStripButton();
            this.baseContractButton = new System.Windows.Forms.ToolStripButton();
            this.mainMenu1 = new System.Windows.Forms.MenuStrip();
            this.miReports = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItem_viewRemarks = new System.Windows.Forms.ToolStripMenuItem();
            this.NamePosColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OKDPNamePosColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NodeIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EnumNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EnumColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MaxPriceColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.QuantityColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PosSummColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CommentColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OriginCountryColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.tabContractInfo.SuspendLayout();
            this.tabContractsPos.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvContractsPos)).BeginInit();
            this.contractPosToolStrip.SuspendLayout();
            this.tabCandidate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCandidate)).BeginInit();
            this.candidateToolStrip.SuspendLayout();
            this.tabContractsQualifiers0.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvContractsQualifiers0)).BeginInit();
            this.toolStrip2.SuspendLayout();
            this.contractsBudgetQualifiersToolStrip.SuspendLayout();
            this.tabContractsQualifiers1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvContractsQualifiers1)).BeginInit();
            this.toolStrip3.SuspendLayout();
            this.contractsQualifiersToolStrip.SuspendLayout();
            this.tabExecution.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvExecution)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.executionToolStrip.SuspendLayout();
            this.tabClose.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvContractsClose)).BeginInit();
            this.contractsCloseToolStrip.SuspendLayout();
            this.tabExecutionQualifiers.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvExecutionQualifiers)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.contractPanel.SuspendLayout();
            this.orderToolStrip.SuspendLayout();
            this.mainMenu1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabContractInfo
            // 
            this.tabContractInfo.Controls.Add(this.tabContractsPos);
            this.tabContractInfo.Controls.Add(this.tabCandidate);
            this.tabContractInfo.Controls.Add(this.tabContractsQualifiers0);
            this.tabContractInfo.Controls.Add(this.tabContractsQualifiers1);
            this.tabContractInfo.Controls.Add(this.tabExecution);
            this.tabContractInfo.Controls.Add(this.tabClose);
            this.tabContractInfo.Controls.Add(this.tabExecutionQualifiers);
            this.tabContractInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabContractInfo.Location = new System.Drawing.Point(0, 366);
            this.tabContractInfo.Name = "tabContractInfo";
            this.tabContractInfo.SelectedIndex = 0;
            this.tabContractInfo.Size = new System.Drawing.Size(914, 323);
            this.tabContractInfo.TabIndex = 1;
            // 
            // tabContractsPos
            // 
            this.tabContractsPos.Controls.Add(this.dgvContractsPos);
            this.tabContractsPos.Controls.Add(this.contractPosToolStrip);
            this.tabContractsPos.Location = new System.Drawing.Point(4, 22);
            this.tabContractsPos.Name = "tabContractsPos";
            this.tabContractsPos.Padding = new System.Windows.Forms.Padding(3);
            this.tabContractsPos.Size = new System.Drawing.Size(906, 297);
            this.tabContractsPos.TabIndex = 2;
            this.tabContractsPos.Text = "Предмет контракта";
            this.tabContractsPos.UseVisualStyleBackColor = true;
            // 
            // dgvContractsPos
            // 
            this.dgvContractsPos.AllowUserToAddRows = false;
            this.dgvContractsPos.AllowUserToDeleteRows = false;
            this.dgvContractsPos.AllowUserToOrderColumns = true;
            this.dgvContractsPos.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvContractsPos.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvContractsPos.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvContractsPos.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.NamePosColumn,
            this.OKDPNamePosColumn,
            this.NodeIdColumn,
            this.EnumNameColumn,
            this.EnumColumn,
            this.MaxPriceColumn,
            this.QuantityColumn,
            this.PosSummColumn,
            this.CommentColumn,
            this.OriginCountryColumn});
            this.dgvContractsPos.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvContractsPos.Location = new System.Drawing.Point(3, 28);
            this.dgvContractsPos.Name = "dgvContractsPos";
            this.dgvContractsPos.ReadOnly = true;
            this.dgvContractsPos.Size = new System.Drawing.Size(900, 266);
            this.dgvContractsPos.TabIndex = 1;
            this.dgvContractsPos.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvContractsPos_CellDoubleClick);
            // 
            // contractPosToolStrip
            // 
            this.contractPosToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addContractPosButton,
            this.editContractPosButton,
            this.deleteContractPosButton,
            this.contractPosErrorLabel});
            this.contractPosToolStrip.Location = new System.Drawing.Point(3, 3);
            this.contractPosToolStrip.Name = "contractPosToolStrip";
            this.contractPosToolStrip.Size = new System.Drawing.Size(900, 25);
            this.contractPosToolStrip.TabIndex = 0;
            this.contractPosToolStrip.Text = "toolStrip3";
            // 
            // addContractPosButton
            // 
            this.addContractPosButton.Image = global::Velvotra.Common.Properties.Resources.add;
            this.addContractPosButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addContractPosButton.Name = "addContractPosButton";
            this.addContractPosButton.Size = new System.Drawing.Size(79, 22);
            this.addContractPosButton.Text = "Добавить";
            this.addContractPosButton.Click += new System.EventHandler(this.addContractPosButton_Click);
            // 
            // editContractPosButton
            // 
            this.editContractPosButton.Image = global::Velvotra.Common.Properties.Resources.edit;
            this.editContractPosButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editContractPosButton.Name = "editContractPosButton";
            this.editContractPosButton.Size = new System.Drawing.Size(107, 22);
            this.editContractPosButton.Text = "Редактировать";
            this.editContractPosButton.Click += new System.EventHandler(this.editContractPosButton_Click);
            // 
            // deleteContractPosButton
            // 
            this.deleteContractPosButton.Image = global::Velvotra.Common.Properties.Resources.delete;
            this.deleteContractPosButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteContractPosButton.Name = "deleteContractPosButton";
            this.deleteContractPosButton.Size = new System.Drawing.Size(71, 22);
            this.deleteContractPosButton.Text = "Удалить";
            this.deleteContractPosButton.Click += new System.EventHandler(this.deleteContractPosButton_Click);
            // 
            // contractPosErrorLabel
            // 
            this.contractPosErrorLabel.ForeColor = System.Drawing.Color.Red;
            this.contractPosErrorLabel.Name = "contractPosErrorLabel";
            this.contractPosErrorLabel.Size = new System.Drawing.Size(0, 22);
            this.contractPosErrorLabel.Visible = false;
            // 
            // tabCandidate
            // 
            this.tabCandidate.Controls.Add(this.dgvCandidate);
            this.tabCandidate.Controls.Add(this.candidateToolStrip);
            this.tabCandidate.Location = new System.Drawing.Point(4, 22);
            this.tabCandidate.Name = "tabCandidate";
            this.tabCandidate.Padding = new System.Windows.Forms.Padding(3);
            this.tabCandidate.Size = new System.Drawing.Size(906, 297);
            this.tabCandidate.TabIndex = 3;
            this.tabCandidate.Text = "Информация о поставщиках";
            this.tabCandidate.UseVisualStyleBackColor = true;
            // 
            // dgvCandidate
            // 
            this.dgvCandidate.AllowUserToAddRows = false;
            this.dgvCandidate.AllowUserToDeleteRows = false;
            this.dgvCandidate.AllowUserToOrderColumns = true;
            this.dgvCandidate.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvCandidate.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dgvCandidate.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvCandidate.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.CandidateNameColumn,
            this.AddressColumn,
            this.INNColumn,
            this.KPPColumn,
            this.TelephonColumn});
            this.dgvCandidate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvCandidate.Location = new System.Drawing.Point(3, 28);
            this.dgvCandidate.Name = "dgvCandidate";
            this.dgvCandidate.ReadOnly = true;
            this.dgvCandidate.Size = new System.Drawing.Size(900, 266);
            this.dgvCandidate.TabIndex = 1;
            // 
            // CandidateNameColumn
            // 
            this.CandidateNameColumn.DataPropertyName = "Name";
            this.CandidateNameColumn.HeaderText = "Наименование";
            this.CandidateNameColumn.Name = "CandidateNameColumn";
            this.CandidateNameColumn.ReadOnly = true;
            // 
            // AddressColumn
            // 
            this.AddressColumn.DataPropertyName = "Address";
            this.AddressColumn.HeaderText = "Адрес";
            this.AddressColumn.Name = "AddressColumn";
            this.AddressColumn.ReadOnly = true;
            // 
            // INNColumn
            // 
            this.INNColumn.DataPropertyName = "INN";
            this.INNColumn.HeaderText = "ИНН";
            this.INNColumn.Name = "INNColumn";
            this.INNColumn.ReadOnly = true;
            // 
            // KPPColumn
            // 
            this.KPPColumn.DataPropertyName = "KPP";
            this.KPPColumn.HeaderText = "КПП";
            this.KPPColumn.Name = "KPPColumn";
            this.KPPColumn.ReadOnly = true;
            // 
            // TelephonColumn
            // 
            this.TelephonColumn.DataPropertyName = "Telephon";
            this.TelephonColumn.HeaderText = "Телефон";
            this.TelephonColumn.Name = "TelephonColumn";
            this.TelephonColumn.ReadOnly = true;
            // 
            // candidateToolStrip
            // 
            this.candidateToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsButtonCandidateAdd,
            this.tsButtonCandidateEdit,
            this.tsButtonCandidateDelete,
            this.candidateErrorLabel});
            this.candidateToolStrip.Location = new System.Drawing.Point(3, 3);
            this.candidateToolStrip.Name = "candidateToolStrip";
            this.candidateToolStrip.Size = new System.Drawing.Size(900, 25);
            this.candidateToolStrip.TabIndex = 0;
            this.candidateToolStrip.Text = "toolStrip4";
            // 
            // tsButtonCandidateAdd
            // 
            this.tsButtonCandidateAdd.Image = global::Velvotra.Common.Properties.Resources.add;
            this.tsButtonCandidateAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsButtonCandidateAdd.Name = "tsButtonCandidateAdd";
            this.tsButtonCandidateAdd.Size = new System.Drawing.Size(79, 22);
            this.tsButtonCandidateAdd.Text = "Добавить";
            this.tsButtonCandidateAdd.Click += new System.EventHandler(this.tsButtonCandidateAdd_Click);
            // 
            // tsButtonCandidateEdit
            // 
            this.tsButtonCandidateEdit.Image = global::Velvotra.Common.Properties.Resources.edit;
            this.tsButtonCandidateEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsButtonCandidateEdit.Name = "tsButtonCandidateEdit";
            this.tsButtonCandidateEdit.Size = new System.Drawing.Size(107, 22);
            this.tsButtonCandidateEdit.Text = "Редактировать";
            this.tsButtonCandidateEdit.Click += new System.EventHandler(this.tsButtonCandidateEdit_Click);
            // 
            // tsButtonCandidateDelete
            // 
            this.tsButtonCandidateDelete.Image = global::Velvotra.Common.Properties.Resources.delete;
            this.tsButtonCandidateDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsButtonCandidateDelete.Name = "tsButtonCandidateDelete";
            this.tsButtonCandidateDelete.Size = new System.Drawing.Size(71, 22);
            this.tsButtonCandidateDelete.Text = "Удалить";
            this.tsButtonCandidateDelete.Click += new System.EventHandler(this.tsButtonCandidateDelete_Click);
            // 
            // candidateErrorLabel
            // 
            this.candidateErrorLabel.ForeColor = System.Drawing.Color.Red;
            this.candidateErrorLabel.Name = "candidateErrorLabel";
            this.candidateErrorLabel.Size = new System.Drawing.Size(0, 22);
            this.candidateErrorLabel.Visible = false;
            // 
            // tabContractsQualifiers0
            // 
            this.tabContractsQualifiers0.Controls.Add(this.dgvContractsQualifiers0);
            this.tabContractsQualifiers0.Controls.Add(this.toolStrip2);
            this.tabContractsQualifiers0.Controls.Add(this.contractsBudgetQualifiersToolStrip);
            this.tabContractsQualifiers0.Location = new System.Drawing.Point(4, 22);
            this.tabContractsQualifiers0.Name = "tabContractsQualifiers0";
            this.tabContractsQualifiers0.Padding = new System.Windows.Forms.Padding(3);
            this.tabContractsQualifiers0.Size = new System.Drawing.Size(906, 297);
            this.tabContractsQualifiers0.TabIndex = 5;
            this.tabContractsQualifiers0.Text = "За счет бюджетных средств";
            this.tabContractsQualifiers0.UseVisualStyleBackColor = true;
            // 
            // dgvContractsQualifiers0
            // 
            this.dgvContractsQualifiers0.AllowUserToAddRows = false;
            this.dgvContractsQualifiers0.AllowUserToDeleteRows = false;
            this.dgvContractsQualifiers0.AllowUserToOrderColumns = true;
            this.dgvContractsQualifiers0.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvContractsQualifiers0.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgvContractsQualifiers0.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvContractsQualifiers0.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.QualifierCodeColumn,
            this.QualifierMonthColumn,
            this.QualifierYearColumn,
            this.QualifierSummColumn,
            this.QualifierRezumeColumn});
            this.dgvContractsQualifiers0.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvContractsQualifiers0.Location = new System.Drawing.Point(3, 28);
            this.dgvContractsQualifiers0.Name = "dgvContractsQualifiers0";
            this.dgvContractsQualifiers0.ReadOnly = true;
            this.dgvContractsQualifiers0.Size = new System.Drawing.Size(900, 241);
            this.dgvContractsQualifiers0.TabIndex = 1;
            this.dgvContractsQualifiers0.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvContractsQualifiers0_CellDoubleClick);
            // 
            // QualifierCodeColumn
            // 
            this.QualifierCodeColumn.DataPropertyName = "Code";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.QualifierCodeColumn.DefaultCellStyle = dataGridViewCellStyle4;
            this.QualifierCodeColumn.FillWeight = 31.15736F;
            this.QualifierCodeColumn.HeaderText = "Код бюджетной классификации";
            this.QualifierCodeColumn.Name = "QualifierCodeColumn";
            this.QualifierCodeColumn.ReadOnly = true;
            // 
            // QualifierMonthColumn
            // 
            this.QualifierMonthColumn.DataPropertyName = "Month";
            this.QualifierMonthColumn.FillWeight = 6.142132F;
            this.QualifierMonthColumn.HeaderText = "Месяц";
            this.QualifierMonthColumn.Name = "QualifierMonthColumn";
            this.QualifierMonthColumn.ReadOnly = true;
            // 
            // QualifierYearColumn
            // 
            this.QualifierYearColumn.DataPropertyName = "Year";
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.QualifierYearColumn.DefaultCellStyle = dataGridViewCellStyle5;
            this.QualifierYearColumn.FillWeight = 10.38579F;
            this.QualifierYearColumn.HeaderText = "Год";
            this.QualifierYearColumn.Name = "QualifierYearColumn";
            this.QualifierYearColumn.ReadOnly = true;
            // 
            // QualifierSummColumn
            // 
            this.QualifierSummColumn.DataPropertyName = "Summ";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle6.Format = "C2";
            dataGridViewCellStyle6.NullValue = "0";
            this.QualifierSummColumn.DefaultCellStyle = dataGridViewCellStyle6;
            this.QualifierSummColumn.FillWeight = 31.15736F;
            this.QualifierSummColumn.HeaderText = "Сумма";
            this.QualifierSummColumn.Name = "QualifierSummColumn";
            this.QualifierSummColumn.ReadOnly = true;
            // 
            // QualifierRezumeColumn
            // 
            this.QualifierRezumeColumn.DataPropertyName = "Rezume";
            this.QualifierRezumeColumn.FillWeight = 31.15736F;
            this.QualifierRezumeColumn.HeaderText = "Примечание";
            this.QualifierRezumeColumn.Name = "QualifierRezumeColumn";
            this.QualifierRezumeColumn.ReadOnly = true;
            // 
            // toolStrip2
            // 
            this.toolStrip2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.qualifierSummBudgetTotalLabel});
            this.toolStrip2.Location = new System.Drawing.Point(3, 269);
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Size = new System.Drawing.Size(900, 25);
            this.toolStrip2.TabIndex = 3;
            this.toolStrip2.Text = "toolStrip2";
            // 
            // qualifierSummBudgetTotalLabel
            // 
            this.qualifierSummBudgetTotalLabel.Name = "qualifierSummBudgetTotalLabel";
            this.qualifierSummBudgetTotalLabel.Size = new System.Drawing.Size(46, 22);
            this.qualifierSummBudgetTotalLabel.Text = "Итого: ";
            // 
            // contractsBudgetQualifiersToolStrip
            // 
            this.contractsBudgetQualifiersToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addBudgetKBKButton,
            this.editBudgetKBKButton,
            this.deleteBudgetKBKButton});
            this.contractsBudgetQualifiersToolStrip.Location = new System.Drawing.Point(3, 3);
            this.contractsBudgetQualifiersToolStrip.Name = "contractsBudgetQualifiersToolStrip";
            this.contractsBudgetQualifiersToolStrip.Size = new System.Drawing.Size(900, 25);
            this.contractsBudgetQualifiersToolStrip.TabIndex = 0;
            this.contractsBudgetQualifiersToolStrip.Text = "toolStrip1";
            // 
            // addBudgetKBKButton
            // 
            this.addBudgetKBKButton.Image = global::Velvotra.Common.Properties.Resources.add;
            this.addBudgetKBKButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addBudgetKBKButton.Name = "addBudgetKBKButton";
            this.addBudgetKBKButton.Size = new System.Drawing.Size(79, 22);
            this.addBudgetKBKButton.Text = "Добавить";
            this.addBudgetKBKButton.Click += new System.EventHandler(this.addBudgetKBKButton_Click);
            // 
            // editBudgetKBKButton
            // 
            this.editBudgetKBKButton.Image = global::Velvotra.Common.Properties.Resources.edit;
            this.editBudgetKBKButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editBudgetKBKButton.Name = "editBudgetKBKButton";
            this.editBudgetKBKButton.Size = new System.Drawing.Size(107, 22);
            this.editBudgetKBKButton.Text = "Редактировать";
            this.editBudgetKBKButton.Click += new System.EventHandler(this.editBudgetKBKButton_Click);
            // 
            // deleteBudgetKBKButton
            // 
            this.deleteBudgetKBKButton.Image = global::Velvotra.Common.Properties.Resources.delete;
            this.deleteBudgetKBKButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteBudgetKBKButton.Name = "deleteBudgetKBKButton";
            this.deleteBudgetKBKButton.Size = new System.Drawing.Size(71, 22);
            this.deleteBudgetKBKButton.Text = "Удалить";
            this.deleteBudgetKBKButton.Click += new System.EventHandler(this.deleteBudgetKBKButton_Click);
            // 
            // tabContractsQualifiers1
            // 
            this.tabContractsQualifiers1.Controls.Add(this.dgvContractsQualifiers1);
            this.tabContractsQualifiers1.Controls.Add(this.toolStrip3);
            this.tabContractsQualifiers1.Controls.Add(this.contractsQualifiersToolStrip);
            this.tabContractsQualifiers1.Location = new System.Drawing.Point(4, 22);
            this.tabContractsQualifiers1.Name = "tabContractsQualifiers1";
            this.tabContractsQualifiers1.Padding = new System.Windows.Forms.Padding(3);
            this.tabContractsQualifiers1.Size = new System.Drawing.Size(906, 297);
            this.tabContractsQualifiers1.TabIndex = 6;
            this.tabContractsQualifiers1.Text = "За счет внебюджетных средств";
            this.tabContractsQualifiers1.UseVisualStyleBackColor = true;
            // 
            // dgvContractsQualifiers1
            // 
            this.dgvContractsQualifiers1.AllowUserToAddRows = false;
            this.dgvContractsQualifiers1.AllowUserToDeleteRows = false;
            this.dgvContractsQualifiers1.AllowUserToOrderColumns = true;
            this.dgvContractsQualifiers1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle7.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle7.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle7.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvContractsQualifiers1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle7;
            this.dgvContractsQualifiers1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvContractsQualifiers1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.CodeColumn,
            this.MonthColumn,
            this.YearColumn,
            this.SummColumn});
            this.dgvContractsQualifiers1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvContractsQualifiers1.Location = new System.Drawing.Point(3, 28);
            this.dgvContractsQualifiers1.Name = "dgvContractsQualifiers1";
            this.dgvContractsQualifiers1.ReadOnly = true;
            this.dgvContractsQualifiers1.Size = new System.Drawing.Size(900, 241);
            this.dgvContractsQualifiers1.TabIndex = 1;
            // 
            // CodeColumn
            // 
            this.CodeColumn.DataPropertyName = "Code";
            this.CodeColumn.FillWeight = 43.1269F;
            this.CodeColumn.HeaderText = "Код";
            this.CodeColumn.Name = "CodeColumn";
            this.CodeColumn.ReadOnly = true;
            // 
            // MonthColumn
            // 
            this.MonthColumn.DataPropertyName = "Month";
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.MonthColumn.DefaultCellStyle = dataGridViewCellStyle8;
            this.MonthColumn.FillWeight = 12.18274F;
            this.MonthColumn.HeaderText = "Месяц";
            this.MonthColumn.Name = "MonthColumn";
            this.MonthColumn.ReadOnly = true;
            // 
            // YearColumn
            // 
            this.YearColumn.DataPropertyName = "Year";
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.YearColumn.DefaultCellStyle = dataGridViewCellStyle9;
            this.YearColumn.FillWeight = 21.56345F;
            this.YearColumn.HeaderText = "Год";
            this.YearColumn.Name = "YearColumn";
            this.YearColumn.ReadOnly = true;
            // 
            // SummColumn
            // 
            this.SummColumn.DataPropertyName = "Summ";
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle10.Format = "C2";
            dataGridViewCellStyle10.NullValue = "0";
            this.SummColumn.DefaultCellStyle = dataGridViewCellStyle10;
            this.SummColumn.FillWeight = 43.1269F;
            this.SummColumn.HeaderText = "Сумма";
            this.SummColumn.Name = "SummColumn";
            this.SummColumn.ReadOnly = true;
            // 
            // toolStrip3
            // 
            this.toolStrip3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.qualifierSummTotalLabel});
            this.toolStrip3.Location = new System.Drawing.Point(3, 269);
            this.toolStrip3.Name = "toolStrip3";
            this.toolStrip3.Size = new System.Drawing.Size(900, 25);
            this.toolStrip3.TabIndex = 4;
            this.toolStrip3.Text = "toolStrip3";
            // 
            // qualifierSummTotalLabel
            // 
            this.qualifierSummTotalLabel.Name = "qualifierSummTotalLabel";
            this.qualifierSummTotalLabel.Size = new System.Drawing.Size(46, 22);
            this.qualifierSummTotalLabel.Text = "Итого: ";
            // 
            // contractsQualifiersToolStrip
            // 
            this.contractsQualifiersToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addKBKButton,
            this.editKBKButton,
            this.deleteKBKButton});
            this.contractsQualifiersToolStrip.Location = new System.Drawing.Point(3, 3);
            this.contractsQualifiersToolStrip.Name = "contractsQualifiersToolStrip";
            this.contractsQualifiersToolStrip.Size = new System.Drawing.Size(900, 25);
            this.contractsQualifiersToolStrip.TabIndex = 0;
            this.contractsQualifiersToolStrip.Text = "toolStrip2";
            // 
            // addKBKButton
            // 
            this.addKBKButton.Image = global::Velvotra.Common.Properties.Resources.add;
            this.addKBKButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addKBKButton.Name = "addKBKButton";
            this.addKBKButton.Size = new System.Drawing.Size(79, 22);
            this.addKBKButton.Text = "Добавить";
            this.addKBKButton.Click += new System.EventHandler(this.addKBKButton_Click);
            // 
            // editKBKButton
            // 
            this.editKBKButton.Image = global::Velvotra.Common.Properties.Resources.edit;
            this.editKBKButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.editKBKButton.Name = "editKBKButton";
            this.editKBKButton.Size = new System.Drawing.Size(107, 22);
            this.editKBKButton.Text = "Редактировать";
            this.editKBKButton.Click += new System.EventHandler(this.editKBKButton_Click);
            // 
            // deleteKBKButton
            // 
            this.deleteKBKButton.Image = global::Velvotra.Common.Properties.Resources.delete;
            this.deleteKBKButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteKBKButton.Name = "deleteKBKButton";
            this.deleteKBKButton.Size = new System.Drawing.Size(71, 22);
            this.deleteKBKButton.Text = "Удалить";
            this.deleteKBKButton.Click += new System.EventHandler(this.deleteKBKButton_Click);
            // 
            // tabExecution
            // 
            this.tabExecution.Controls.Add(this.dgvExecution);
            this.tabExecution.Controls.Add(this.toolStrip1);
            this.tabExecution.Controls.Add(this.executionToolStrip);
            this.tabExecution.Location = new System.Drawing.Point(4, 22);
            this.tabExecution.Name = "tabExecution";
            this.tabExecution.Padding = new System.Windows.Forms.Padding(3);
            this.tabExecution.Size = new System.Drawing.Size(906, 297);
            this.tabExecution.TabIndex = 7;
            this.tabExecution.Text = "Исполнение контракта";
            this.tabExecution.UseVisualStyleBackColor = true;
            // 
            // dgvExecution
            // 
            this.dgvExecution.AllowUserToAddRows = false;
            this.dgvExecution.AllowUserToDeleteRows = false;
            this.dgvExecution.AllowUserToOrderColumns = true;
            this.dgvExecution.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle11.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle11.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle11.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle11.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle11.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvExecution.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle11;
            this.dgvExecution.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvExecution.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ExecutionSummColumn,
            this.DocumentDetailsColumn,
            this.ExecutionSummOOSColumn,
            this.dateExecutionColumn,
            this.GroundExecutionColumn,
            this.ExecutionDocumentNumberColumn,
            this.ExecutionDocumentDateColumn});
            this.dgvExecution.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvExecution.Location = new System.Drawing.Point(3, 28);
            this.dgvExecution.Name = "dgvExecution";
            this.dgvExecution.Size = new System.Drawing.Size(900, 241);
            this.dgvExecution.TabIndex = 1;
            this.dgvExecution.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvExecution_CellValueChanged);
            this.dgvExecution.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvExecution_DataError);
            // 
            // ExecutionSummColumn
            // 
            this.ExecutionSummColumn.DataPropertyName = "Summ";
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle12.Format = "C2";
            this.ExecutionSummColumn.DefaultCellStyle = dataGridViewCellStyle12;
            this.ExecutionSummColumn.FillWeight = 71F;
            this.ExecutionSummColumn.HeaderText = "Фактически оплачено";
            this.ExecutionSummColumn.Name = "ExecutionSummColumn";
            this.ExecutionSummColumn.ToolTipText = "Фактически оплачено";
            // 
            // DocumentDetailsColumn
            // 
            this.DocumentDetailsColumn.DataPropertyName = "DocumentDetails";
            this.DocumentDetailsColumn.HeaderText = "Реквизиты документа";
            this.DocumentDetailsColumn.Name = "DocumentDetailsColumn";
            this.DocumentDetailsColumn.ToolTipText = "Реквизиты документа";
            // 
            // ExecutionSummOOSColumn
            // 
            this.ExecutionSummOOSColumn.DataPropertyName = "SummOOS";
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle13.Format = "C2";
            this.ExecutionSummOOSColumn.DefaultCellStyle = dataGridViewCellStyle13;
            this.ExecutionSummOOSColumn.FillWeight = 85F;
            this.ExecutionSummOOSColumn.HeaderText = "Оплата, опубликованная на ЕИС";
            this.ExecutionSummOOSColumn.Name = "ExecutionSummOOSColumn";
            this.ExecutionSummOOSColumn.ReadOnly = true;
            this.ExecutionSummOOSColumn.ToolTipText = "Оплата, опубликованная на ЕИС";
            // 
            // dateExecutionColumn
            // 
            this.dateExecutionColumn.DataPropertyName = "DateExecution";
            dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dateExecutionColumn.DefaultCellStyle = dataGridViewCellStyle14;
            this.dateExecutionColumn.FillWeight = 152F;
            this.dateExecutionColumn.HeaderText = "Этап контракта";
            this.dateExecutionColumn.Name = "dateExecutionColumn";
            this.dateExecutionColumn.ToolTipText = "Этап контракта";
            // 
            // GroundExecutionColumn
            // 
            this.GroundExecutionColumn.DataPropertyName = "Ground";
            this.GroundExecutionColumn.FillWeight = 137F;
            this.GroundExecutionColumn.HeaderText = "Документы, подтверждающие исполнение контракта";
            this.GroundExecutionColumn.Name = "GroundExecutionColumn";
            this.GroundExecutionColumn.ToolTipText = "Документы, подтверждающие исполнение контракта";
            // 
            // ExecutionDocumentNumberColumn
            // 
            this.ExecutionDocumentNumberColumn.DataPropertyName = "ExecutionDocumentNumber";
            this.ExecutionDocumentNumberColumn.FillWeight = 96F;
            this.ExecutionDocumentNumberColumn.HeaderText = "Номер документа";
            this.ExecutionDocumentNumberColumn.Name = "ExecutionDocumentNumberColumn";
            this.ExecutionDocumentNumberColumn.ToolTipText = "Номер документа";
            // 
            // ExecutionDocumentDateColumn
            // 
            this.ExecutionDocumentDateColumn.DataPropertyName = "ExecutionDocumentDate";
            dataGridViewCellStyle15.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.ExecutionDocumentDateColumn.DefaultCellStyle = dataGridViewCellStyle15;
            this.ExecutionDocumentDateColumn.FillWeight = 56F;
            this.ExecutionDocumentDateColumn.HeaderText = "Дата документа";
            this.ExecutionDocumentDateColumn.Name = "ExecutionDocumentDateColumn";
            this.ExecutionDocumentDateColumn.ToolTipText = "Дата документа";
            // 
            // toolStrip1
            // 
            this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.totalExecutionSummLabel,
            this.toolStripLabel2,
            this.balanceExecutionLabel,
            this.toolStripLabel3,
            this.oosExecutionLabel,
            this.terminationSummTextLabel,
            this.terminationSummLabel,
            this.closeDateTextLabel,
            this.closeDateLabel});
            this.toolStrip1.Location = new System.Drawing.Point(3, 269);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(900, 25);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(46, 22);
            this.toolStripLabel1.Text = "Итого: ";
            // 
            // totalExecutionSummLabel
            // 
            this.totalExecutionSummLabel.Name = "totalExecutionSummLabel";
            this.totalExecutionSummLabel.Size = new System.Drawing.Size(0, 22);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(57, 22);
            this.toolStripLabel2.Text = "Остаток: ";
            // 
            // balanceExecutionLabel
            // 
            this.balanceExecutionLabel.Name = "balanceExecutionLabel";
            this.balanceExecutionLabel.Size = new System.Drawing.Size(0, 22);
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.toolStripLabel3.Size = new System.Drawing.Size(83, 22);
            this.toolStripLabel3.Text = "Остаток ЕИС: ";
            // 
            // oosExecutionLabel
            // 
            this.oosExecutionLabel.Name = "oosExecutionLabel";
            this.oosExecutionLabel.Size = new System.Drawing.Size(0, 22);
            // 
            // terminationSummTextLabel
            // 
            this.terminationSummTextLabel.Name = "terminationSummTextLabel";
            this.terminationSummTextLabel.Size = new System.Drawing.Size(124, 22);
            this.terminationSummTextLabel.Text = "Сумма расторжения:";
            this.terminationSummTextLabel.Visible = false;
            // 
            // terminationSummLabel
            // 
            this.terminationSummLabel.Name = "terminationSummLabel";
            this.terminationSummLabel.Size = new System.Drawing.Size(0, 22);
            this.terminationSummLabel.Visible = false;
            // 
            // closeDateTextLabel
            // 
            this.closeDateTextLabel.Name = "closeDateTextLabel";
            this.closeDateTextLabel.Size = new System.Drawing.Size(169, 22);
            this.closeDateTextLabel.Text = "Дата растрожения контракта:";
            this.closeDateTextLabel.Visible = false;
            // 
            // closeDateLabel
            // 
            this.closeDateLabel.Name = "closeDateLabel";
            this.closeDateLabel.Size = new System.Drawing.Size(0, 22);
            this.closeDateLabel.Visible = false;
            // 
            // executionToolStrip
            // 
            this.executionToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addExecutionButton,
            this.deleteExecutionButton});
            this.executionToolStrip.Location = new System.Drawing.Point(3, 3);
            this.executionToolStrip.Name = "executionToolStrip";
            this.executionToolStrip.Size = new System.Drawing.Size(900, 25);
            this.executionToolStrip.TabIndex = 0;
            this.executionToolStrip.Text = "toolStrip5";
            // 
            // addExecutionButton
            // 
            this.addExecutionButton.Image = global::Velvotra.Common.Properties.Resources.add;
            this.addExecutionButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addExecutionButton.Name = "addExecutionButton";
            this.addExecutionButton.Size = new System.Drawing.Size(79, 22);
            this.addExecutionButton.Text = "Добавить";
            this.addExecutionButton.Click += new System.EventHandler(this.addExecutionButton_Click);
            // 
            // deleteExecutionButton
            // 
            this.deleteExecutionButton.Image = global::Velvotra.Common.Properties.Resources.delete;
            this.deleteExecutionButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteExecutionButton.Name = "deleteExecutionButton";
            this.deleteExecutionButton.Size = new System.Drawing.Size(71, 22);
            this.deleteExecutionButton.Text = "Удалить";
            this.deleteExecutionButton.Click += new System.EventHandler(this.deleteExecutionButton_Click);
            // 
            // tabClose
            // 
            this.tabClose.Controls.Add(this.dgvContractsClose);
            this.tabClose.Controls.Add(this.contractsCloseToolStrip);
            this.tabClose.Location = new System.Drawing.Point(4, 22);
            this.tabClose.Name = "tabClose";
            this.tabClose.Padding = new System.Windows.Forms.Padding(3);
            this.tabClose.Size = new System.Drawing.Size(906, 297);
            this.tabClose.TabIndex = 8;
            this.tabClose.Text = "Прекращение действия контракта";
            this.tabClose.UseVisualStyleBackColor = true;
            // 
            // dgvContractsClose
            // 
            this.dgvContractsClose.AllowUserToAddRows = false;
            this.dgvContractsClose.AllowUserToDeleteRows = false;
            this.dgvContractsClose.AllowUserToOrderColumns = true;
            this.dgvContractsClose.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle16.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle16.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle16.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle16.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle16.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle16.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle16.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvContractsClose.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle16;
            this.dgvContractsClose.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvContractsClose.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.closeSummColumn,
            this.TerminationSummColumn,
            this.closeDateColumn,
            this.closeGroundColumn});
            this.dgvContractsClose.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvContractsClose.Location = new System.Drawing.Point(3, 28);
            this.dgvContractsClose.Name = "dgvContractsClose";
            this.dgvContractsClose.Size = new System.Drawing.Size(900, 266);
            this.dgvContractsClose.TabIndex = 1;
            this.dgvContractsClose.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvContractsClose_CellValueChanged);
            this.dgvContractsClose.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvContractsClose_DataError);
            // 
            // closeSummColumn
            // 
            this.closeSummColumn.DataPropertyName = "Summ";
            dataGridViewCellStyle17.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle17.Format = "C2";
            dataGridViewCellStyle17.NullValue = "0";
            this.closeSummColumn.DefaultCellStyle = dataGridViewCellStyle17;
            this.closeSummColumn.FillWeight = 30F;
            this.closeSummColumn.HeaderText = "Фактически оплачено";
            this.closeSummColumn.Name = "closeSummColumn";
            // 
            // TerminationSummColumn
            // 
            this.TerminationSummColumn.DataPropertyName = "TerminationSumm";
            dataGridViewCellStyle18.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle18.Format = "C2";
            dataGridViewCellStyle18.NullValue = "0";
            this.TerminationSummColumn.DefaultCellStyle = dataGridViewCellStyle18;
            this.TerminationSummColumn.FillWeight = 30F;
            this.TerminationSummColumn.HeaderText = "Сумма расторжения";
            this.TerminationSummColumn.Name = "TerminationSummColumn";
            // 
            // closeDateColumn
            // 
            this.closeDateColumn.DataPropertyName = "DateClose";
            dataGridViewCellStyle19.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.closeDateColumn.DefaultCellStyle = dataGridViewCellStyle19;
            this.closeDateColumn.FillWeight = 30F;
            this.closeDateColumn.HeaderText = "Дата расторжения";
            this.closeDateColumn.Name = "closeDateColumn";
            // 
            // closeGroundColumn
            // 
            this.closeGroundColumn.DataPropertyName = "Ground";
            this.closeGroundColumn.FillWeight = 60F;
            this.closeGroundColumn.HeaderText = "Основание и причина расторжения";
            this.closeGroundColumn.Name = "closeGroundColumn";
            this.closeGroundColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.closeGroundColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // contractsCloseToolStrip
            // 
            this.contractsCloseToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addCloseButton,
            this.deleteCloseButton});
            this.contractsCloseToolStrip.Location = new System.Drawing.Point(3, 3);
            this.contractsCloseToolStrip.Name = "contractsCloseToolStrip";
            this.contractsCloseToolStrip.Size = new System.Drawing.Size(900, 25);
            this.contractsCloseToolStrip.TabIndex = 0;
            this.contractsCloseToolStrip.Text = "toolStrip6";
            // 
            // addCloseButton
            // 
            this.addCloseButton.Image = global::Velvotra.Common.Properties.Resources.add;
            this.addCloseButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addCloseButton.Name = "addCloseButton";
            this.addCloseButton.Size = new System.Drawing.Size(79, 22);
            this.addCloseButton.Text = "Добавить";
            this.addCloseButton.Click += new System.EventHandler(this.addCloseButton_Click);
            // 
            // deleteCloseButton
            // 
            this.deleteCloseButton.Image = global::Velvotra.Common.Properties.Resources.delete;
            this.deleteCloseButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteCloseButton.Name = "deleteCloseButton";
            this.deleteCloseButton.Size = new System.Drawing.Size(71, 22);
            this.deleteCloseButton.Text = "Удалить";
            this.deleteCloseButton.Click += new System.EventHandler(this.deleteCloseButton_Click);
            // 
            // tabExecutionQualifiers
            // 
            this.tabExecutionQualifiers.Controls.Add(this.dgvExecutionQualifiers);
            this.tabExecutionQualifiers.Location = new System.Drawing.Point(4, 22);
            this.tabExecutionQualifiers.Name = "tabExecutionQualifiers";
            this.tabExecutionQualifiers.Padding = new System.Windows.Forms.Padding(3);
            this.tabExecutionQualifiers.Size = new System.Drawing.Size(906, 297);
            this.tabExecutionQualifiers.TabIndex = 9;
            this.tabExecutionQualifiers.Text = "Финансирование прекращения контракта";
            this.tabExecutionQualifiers.UseVisualStyleBackColor = true;
            // 
            // dgvExecutionQualifiers
            // 
            this.dgvExecutionQualifiers.AllowUserToAddRows = false;
            this.dgvExecutionQualifiers.AllowUserToDeleteRows = false;
            this.dgvExecutionQualifiers.AllowUserToOrderColumns = true;
            this.dgvExecutionQualifiers.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dataGridViewCellStyle20.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle20.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle20.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle20.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle20.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle20.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle20.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvExecutionQualifiers.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle20;
            this.dgvExecutionQualifiers.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvExecutionQualifiers.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ExecutionQualifierCodeColumn,
            this.ExecutionQualifierSummColumn,
            this.ExecutionQualifierTypeColumn});
            this.dgvExecutionQualifiers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvExecutionQualifiers.Location = new System.Drawing.Point(3, 3);
            this.dgvExecutionQualifiers.Name = "dgvExecutionQualifiers";
            this.dgvExecutionQualifiers.Size = new System.Drawing.Size(900, 291);
            this.dgvExecutionQualifiers.TabIndex = 0;
            this.dgvExecutionQualifiers.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvExecutionQualifiers_CellValueChanged);
            this.dgvExecutionQualifiers.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvExecutionQualifiers_DataError);
            // 
            // ExecutionQualifierCodeColumn
            // 
            this.ExecutionQualifierCodeColumn.DataPropertyName = "Code";
            this.ExecutionQualifierCodeColumn.HeaderText = "Код";
            this.ExecutionQualifierCodeColumn.Name = "ExecutionQualifierCodeColumn";
            this.ExecutionQualifierCodeColumn.ReadOnly = true;
            // 
            // ExecutionQualifierSummColumn
            // 
            this.ExecutionQualifierSummColumn.DataPropertyName = "Summ";
            dataGridViewCellStyle21.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle21.Format = "C2";
            dataGridViewCellStyle21.NullValue = "0";
            this.ExecutionQualifierSummColumn.DefaultCellStyle = dataGridViewCellStyle21;
            this.ExecutionQualifierSummColumn.HeaderText = "Сумма";
            this.ExecutionQualifierSummColumn.Name = "ExecutionQualifierSummColumn";
            // 
            // ExecutionQualifierTypeColumn
            // 
            this.ExecutionQualifierTypeColumn.DataPropertyName = "TypeText";
            this.ExecutionQualifierTypeColumn.HeaderText = "Вид учета";
            this.ExecutionQualifierTypeColumn.Name = "ExecutionQualifierTypeColumn";
            this.ExecutionQualifierTypeColumn.ReadOnly = true;
            // 
            // errorProvider
            // 
            this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this.errorProvider.ContainerControl = this;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 37);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 26);
            this.label1.TabIndex = 0;
            this.label1.Text = "Наименование\r\nзаказчика";
            // 
            // CustomerLinkLabel
            // 
            this.CustomerLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CustomerLinkLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.CustomerLinkLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.CustomerLinkLabel.Location = new System.Drawing.Point(101, 26);
            this.CustomerLinkLabel.Name = "CustomerLinkLabel";
            this.CustomerLinkLabel.Size = new System.Drawing.Size(512, 40);
            this.CustomerLinkLabel.TabIndex = 0;
            this.CustomerLinkLabel.TabStop = true;
            this.CustomerLinkLabel.Text = "(не задан)";
            this.CustomerLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.CustomerLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.CustomerLinkLabel_LinkClicked);
            // 
            // selectCustomerButton
            // 
            this.selectCustomerButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.selectCustomerButton.Location = new System.Drawing.Point(640, 26);
            this.selectCustomerButton.Name = "selectCustomerButton";
            this.selectCustomerButton.Size = new System.Drawing.Size(122, 40);
            this.selectCustomerButton.TabIndex = 1;
            this.selectCustomerButton.Text = "Выбрать\r\nзаказчика";
            this.selectCustomerButton.UseVisualStyleBackColor = true;
            this.selectCustomerButton.Click += new System.EventHandler(this.selectCustomerButton_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 124);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(151, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Способ размещения заказа";
            // 
            // competitionTypeComboBox
            // 
            this.competitionTypeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.competitionTypeComboBox.DisplayMember = "Name";
            this.competitionTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.competitionTypeComboBox.Location = new System.Drawing.Point(239, 121);
            this.competitionTypeComboBox.Name = "competitionTypeComboBox";
            this.competitionTypeComboBox.Size = new System.Drawing.Size(235, 21);
            this.competitionTypeComboBox.TabIndex = 6;
            this.competitionTypeComboBox.ValueMember = "Id";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(492, 91);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(96, 26);
            this.label3.TabIndex = 7;
            this.label3.Text = "Дата подведения\r\nитогов по торгам";
            // 
            // itogDatePicker
            // 
            this.itogDatePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.itogDatePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.itogDatePicker.Location = new System.Drawing.Point(650, 97);
            this.itogDatePicker.Name = "itogDatePicker";
            this.itogDatePicker.Padding = new System.Windows.Forms.Padding(3);
            this.itogDatePicker.ReadOnly = false;
            this.itogDatePicker.Size = new System.Drawing.Size(239, 20);
            this.itogDatePicker.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 74);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(107, 13);
            this.label4.TabIndex = 18;
            this.label4.Text = "Предмет контракта";
            // 
            // tbContractName
            // 
            this.tbContractName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbContractName.Location = new System.Drawing.Point(169, 71);
            this.tbContractName.Name = "tbContractName";
            this.tbContractName.Size = new System.Drawing.Size(719, 20);
            this.tbContractName.TabIndex = 3;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 151);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(142, 13);
            this.label5.TabIndex = 20;
            this.label5.Text = "Номер реестровой записи";
            // 
            // tbReestrNumber
            // 
            this.tbReestrNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbReestrNumber.Location = new System.Drawing.Point(239, 148);
            this.tbReestrNumber.Name = "tbReestrNumber";
            this.tbReestrNumber.Size = new System.Drawing.Size(235, 20);
            this.tbReestrNumber.TabIndex = 8;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 100);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(80, 13);
            this.label6.TabIndex = 22;
            this.label6.Text = "Номер заказа";
            // 
            // tbNumIzv
            // 
            this.tbNumIzv.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbNumIzv.Location = new System.Drawing.Point(239, 97);
            this.tbNumIzv.Name = "tbNumIzv";
            this.tbNumIzv.ReadOnly = true;
            this.tbNumIzv.Size = new System.Drawing.Size(235, 20);
            this.tbNumIzv.TabIndex = 4;
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(492, 203);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(152, 13);
            this.label7.TabIndex = 24;
            this.label7.Text = "Дата заключения контракта";
            // 
            // contractDatePicker
            // 
            this.contractDatePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.contractDatePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.contractDatePicker.Location = new System.Drawing.Point(649, 200);
            this.contractDatePicker.Name = "contractDatePicker";
            this.contractDatePicker.Padding = new System.Windows.Forms.Padding(3);
            this.contractDatePicker.ReadOnly = false;
            this.contractDatePicker.Size = new System.Drawing.Size(239, 20);
            this.contractDatePicker.TabIndex = 13;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(12, 177);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(96, 13);
            this.label8.TabIndex = 26;
            this.label8.Text = "Номер контракта";
            // 
            // tbContractNumer
            // 
            this.tbContractNumer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbContractNumer.Location = new System.Drawing.Point(239, 174);
            this.tbContractNumer.Name = "tbContractNumer";
            this.tbContractNumer.Size = new System.Drawing.Size(235, 20);
            this.tbContractNumer.TabIndex = 10;
            // 
            // bSave
            // 
            this.bSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bSave.Image = global::Velvotra.Common.Properties.Resources.save_changes_20x20;
            this.bSave.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.bSave.Location = new System.Drawing.Point(768, 26);
            this.bSave.Name = "bSave";
            this.bSave.Size = new System.Drawing.Size(117, 40);
            this.bSave.TabIndex = 2;
            this.bSave.Text = "Сохранить";
            this.bSave.UseVisualStyleBackColor = true;
            this.bSave.Click += new System.EventHandler(this.bSave_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(12, 203);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(134, 13);
            this.label9.TabIndex = 29;
            this.label9.Text = "Цена контракта в рублях";
            // 
            // tbContractsSum
            // 
            this.tbContractsSum.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbContractsSum.Location = new System.Drawing.Point(239, 200);
            this.tbContractsSum.Name = "tbContractsSum";
            this.tbContractsSum.Size = new System.Drawing.Size(235, 20);
            this.tbContractsSum.TabIndex = 12;
            this.tbContractsSum.Enter += new System.EventHandler(this.tbContractsSum_Enter);
            this.tbContractsSum.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbContractsSum_KeyPress);
            this.tbContractsSum.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbContractsSum_KeyUp);
            this.tbContractsSum.Leave += new System.EventHandler(this.tbContractsSum_Leave);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(12, 228);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(144, 13);
            this.label10.TabIndex = 31;
            this.label10.Text = "Источник финансирования";
            // 
            // tbResursFinans
            // 
            this.tbResursFinans.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbResursFinans.Location = new System.Drawing.Point(239, 225);
            this.tbResursFinans.Name = "tbResursFinans";
            this.tbResursFinans.Size = new System.Drawing.Size(235, 20);
            this.tbResursFinans.TabIndex = 14;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(12, 253);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(131, 13);
            this.label11.TabIndex = 33;
            this.label11.Text = "Наименование бюджета";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(12, 280);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(149, 13);
            this.label12.TabIndex = 34;
            this.label12.Text = "Вид внебюджетных средств";
            // 
            // cbTypeBudget0
            // 
            this.cbTypeBudget0.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbTypeBudget0.DisplayMember = "Text";
            this.cbTypeBudget0.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTypeBudget0.Location = new System.Drawing.Point(239, 250);
            this.cbTypeBudget0.Name = "cbTypeBudget0";
            this.cbTypeBudget0.Size = new System.Drawing.Size(235, 21);
            this.cbTypeBudget0.TabIndex = 16;
            this.cbTypeBudget0.ValueMember = "Id";
            this.cbTypeBudget0.SelectedIndexChanged += new System.EventHandler(this.cbTypeBudget0_SelectedIndexChanged);
            // 
            // cbTypeBudget1
            // 
            this.cbTypeBudget1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbTypeBudget1.DisplayMember = "Text";
            this.cbTypeBudget1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTypeBudget1.Location = new System.Drawing.Point(239, 277);
            this.cbTypeBudget1.Name = "cbTypeBudget1";
            this.cbTypeBudget1.Size = new System.Drawing.Size(235, 21);
            this.cbTypeBudget1.TabIndex = 18;
            this.cbTypeBudget1.ValueMember = "Id";
            this.cbTypeBudget1.SelectedIndexChanged += new System.EventHandler(this.cbTypeBudget1_SelectedIndexChanged);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(12, 301);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(221, 26);
            this.label13.TabIndex = 37;
            this.label13.Text = "Реквизиты документа, подтверждающего\r\nоснование заключения контракта";
            // 
            // tbDocuments
            // 
            this.tbDocuments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDocuments.Location = new System.Drawing.Point(239, 307);
            this.tbDocuments.Name = "tbDocuments";
            this.tbDocuments.Size = new System.Drawing.Size(405, 20);
            this.tbDocuments.TabIndex = 20;
            // 
            // label14
            // 
            this.label14.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(492, 245);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(123, 26);
            this.label14.TabIndex = 38;
            this.label14.Text = "Срок исполнения\r\nконтракта заказчиком";
            // 
            // endDatePicker
            // 
            this.endDatePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.endDatePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.endDatePicker.Location = new System.Drawing.Point(650, 251);
            this.endDatePicker.Name = "endDatePicker";
            this.endDatePicker.Padding = new System.Windows.Forms.Padding(3);
            this.endDatePicker.ReadOnly = false;
            this.endDatePicker.Size = new System.Drawing.Size(239, 20);
            this.endDatePicker.TabIndex = 17;
            // 
            // label15
            // 
            this.label15.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(492, 228);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(95, 13);
            this.label15.TabIndex = 40;
            this.label15.Text = "Дата публикации";
            // 
            // reestrDatePicker
            // 
            this.reestrDatePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.reestrDatePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.reestrDatePicker.Location = new System.Drawing.Point(649, 226);
            this.reestrDatePicker.Name = "reestrDatePicker";
            this.reestrDatePicker.Padding = new System.Windows.Forms.Padding(3);
            this.reestrDatePicker.ReadOnly = false;
            this.reestrDatePicker.Size = new System.Drawing.Size(240, 20);
            this.reestrDatePicker.TabIndex = 15;
            // 
            // label16
            // 
            this.label16.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(492, 271);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(132, 26);
            this.label16.TabIndex = 41;
            this.label16.Text = "Срок исполнения\r\nконтракта поставщиком";
            // 
            // candidateEndDatePicker
            // 
            this.candidateEndDatePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.candidateEndDatePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.candidateEndDatePicker.Location = new System.Drawing.Point(650, 277);
            this.candidateEndDatePicker.Name = "candidateEndDatePicker";
            this.candidateEndDatePicker.Padding = new System.Windows.Forms.Padding(3);
            this.candidateEndDatePicker.ReadOnly = false;
            this.candidateEndDatePicker.Size = new System.Drawing.Size(239, 20);
            this.candidateEndDatePicker.TabIndex = 19;
            // 
            // label17
            // 
            this.label17.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(492, 118);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(118, 26);
            this.label17.TabIndex = 43;
            this.label17.Text = "Планируемая дата\r\nотправки победителю";
            // 
            // sendingDatePicker
            // 
            this.sendingDatePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.sendingDatePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.sendingDatePicker.Location = new System.Drawing.Point(650, 124);
            this.sendingDatePicker.Name = "sendingDatePicker";
            this.sendingDatePicker.Padding = new System.Windows.Forms.Padding(3);
            this.sendingDatePicker.ReadOnly = true;
            this.sendingDatePicker.Size = new System.Drawing.Size(238, 20);
            this.sendingDatePicker.TabIndex = 7;
            // 
            // label18
            // 
            this.label18.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(492, 171);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(118, 26);
            this.label18.TabIndex = 45;
            this.label18.Text = "Фактическая дата\r\nотправки победителю";
            // 
            // actualSendingDatePicker
            // 
            this.actualSendingDatePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.actualSendingDatePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.actualSendingDatePicker.Location = new System.Drawing.Point(650, 174);
            this.actualSendingDatePicker.Name = "actualSendingDatePicker";
            this.actualSendingDatePicker.Padding = new System.Windows.Forms.Padding(3);
            this.actualSendingDatePicker.ReadOnly = false;
            this.actualSendingDatePicker.Size = new System.Drawing.Size(239, 20);
            this.actualSendingDatePicker.TabIndex = 11;
            // 
            // label19
            // 
            this.label19.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(492, 142);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(102, 26);
            this.label19.TabIndex = 47;
            this.label19.Text = "Планируемая дата\r\nподписания";
            // 
            // signedDatePicker
            // 
            this.signedDatePicker.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.signedDatePicker.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.signedDatePicker.Location = new System.Drawing.Point(650, 151);
            this.signedDatePicker.Name = "signedDatePicker";
            this.signedDatePicker.Padding = new System.Windows.Forms.Padding(3);
            this.signedDatePicker.ReadOnly = true;
            this.signedDatePicker.Size = new System.Drawing.Size(238, 20);
            this.signedDatePicker.TabIndex = 9;
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelStatus.AutoSize = true;
            this.labelStatus.Location = new System.Drawing.Point(650, 310);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(102, 13);
            this.labelStatus.TabIndex = 48;
            this.labelStatus.Text = "Статус контракта: ";
            // 
            // contractPanel
            // 
            this.contractPanel.Controls.Add(this.orderToolStrip);
            this.contractPanel.Controls.Add(this.labelStatus);
            this.contractPanel.Controls.Add(this.signedDatePicker);
            this.contractPanel.Controls.Add(this.label19);
            this.contractPanel.Controls.Add(this.actualSendingDatePicker);
            this.contractPanel.Controls.Add(this.label18);
            this.contractPanel.Controls.Add(this.sendingDatePicker);
            this.contractPanel.Controls.Add(this.label17);
            this.contractPanel.Controls.Add(this.candidateEndDatePicker);
            this.contractPanel.Controls.Add(this.label16);
            this.contractPanel.Controls.Add(this.reestrDatePicker);
            this.contractPanel.Controls.Add(this.label15);
            this.contractPanel.Controls.Add(this.endDatePicker);
            this.contractPanel.Controls.Add(this.label14);
            this.contractPanel.Controls.Add(this.tbDocuments);
            this.contractPanel.Controls.Add(this.label13);
            this.contractPanel.Controls.Add(this.cbTypeBudget1);
            this.contractPanel.Controls.Add(this.cbTypeBudget0);
            this.contractPanel.Controls.Add(this.label12);
            this.contractPanel.Controls.Add(this.label11);
            this.contractPanel.Controls.Add(this.tbResursFinans);
            this.contractPanel.Controls.Add(this.label10);
            this.contractPanel.Controls.Add(this.tbContractsSum);
            this.contractPanel.Controls.Add(this.label9);
            this.contractPanel.Controls.Add(this.bSave);
            this.contractPanel.Controls.Add(this.tbContractNumer);
            this.contractPanel.Controls.Add(this.label8);
            this.contractPanel.Controls.Add(this.contractDatePicker);
            this.contractPanel.Controls.Add(this.label7);
            this.contractPanel.Controls.Add(this.tbNumIzv);
            this.contractPanel.Controls.Add(this.label6);
            this.contractPanel.Controls.Add(this.tbReestrNumber);
            this.contractPanel.Controls.Add(this.label5);
            this.contractPanel.Controls.Add(this.tbContractName);
            this.contractPanel.Controls.Add(this.label4);
            this.contractPanel.Controls.Add(this.itogDatePicker);
            this.contractPanel.Controls.Add(this.label3);
            this.contractPanel.Controls.Add(this.competitionTypeComboBox);
            this.contractPanel.Controls.Add(this.label2);
            this.contractPanel.Controls.Add(this.selectCustomerButton);
            this.contractPanel.Controls.Add(this.CustomerLinkLabel);
            this.contractPanel.Controls.Add(this.label1);
            this.contractPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.contractPanel.Location = new System.Drawing.Point(0, 24);
            this.contractPanel.Name = "contractPanel";
            this.contractPanel.Size = new System.Drawing.Size(914, 342);
            this.contractPanel.TabIndex = 0;
            // 
            // orderToolStrip
            // 
            this.orderToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewRemarksButton,
            this.baseContractButton});
            this.orderToolStrip.Location = new System.Drawing.Point(0, 0);
            this.orderToolStrip.Name = "orderToolStrip";
            this.orderToolStrip.Size = new System.Drawing.Size(914, 25);
            this.orderToolStrip.TabIndex = 49;
            this.orderToolStrip.Text = "toolStrip1";
            this.orderToolStrip.Visible = false;
            // 
            // viewRemarksButton
            // 
            this.viewRemarksButton.Image = global::Velvotra.Common.Properties.Resources.balloons_exclamation;
            this.viewRemarksButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.viewRemarksButton.Name = "viewRemarksButton";
            this.viewRemarksButton.Size = new System.Drawing.Size(116, 22);
            this.viewRemarksButton.Text = "Список ошибок";
            this.viewRemarksButton.Click += new System.EventHandler(this.viewRemarksButton_Click);
            // 
            // baseContractButton
            // 
            this.baseContractButton.Image = global::Velvotra.Common.Properties.Resources.infomation_16x16;
            this.baseContractButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.baseContractButton.Name = "baseContractButton";
            this.baseContractButton.Size = new System.Drawing.Size(216, 22);
            this.baseContractButton.Text = "Основание заключения контракта";
            this.baseContractButton.Click += new System.EventHandler(this.baseContractButton_Click);
            // 
            // mainMenu1
            // 
            this.mainMenu1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miReports,
            this.menuItem_viewRemarks});
            this.mainMenu1.Location = new System.Drawing.Point(0, 0);
            this.mainMenu1.Name = "mainMenu1";
            this.mainMenu1.Size = new System.Drawing.Size(914, 24);
            this.mainMenu1.TabIndex = 2;
            // 
            // miReports
            // 
            this.miReports.Name = "miReports";
            this.miReports.Size = new System.Drawing.Size(60, 20);
            this.miReports.Text = "Отчеты";
            this.miReports.DropDownOpening += new System.EventHandler(this.miReports_Popup);
            // 
            // menuItem_viewRemarks
            // 
            this.menuItem_viewRemarks.Name = "menuItem_viewRemarks";
            this.menuItem_viewRemarks.Size = new System.Drawing.Size(108, 20);
            this.menuItem_viewRemarks.Text = "Список ошибок";
            this.menuItem_viewRemarks.Click += new System.EventHandler(this.menuItem_viewRemarks_Click);
            // 
            // NamePosColumn
            // 
            this.NamePosColumn.DataPropertyName = "NamePos";
            this.NamePosColumn.HeaderText = "Наименование товара, работ, услуг";
            this.NamePosColumn.Name = "NamePosColumn";
            this.NamePosColumn.ReadOnly = true;
            // 
            // OKDPNamePosColumn
            // 
            this.OKDPNamePosColumn.DataPropertyName = "NodeName";
            this.OKDPNamePosColumn.HeaderText = "Наименование по ОКДП";
            this.OKDPNamePosColumn.Name = "OKDPNamePosColumn";
            this.OKDPNamePosColumn.ReadOnly = true;
            // 
            // NodeIdColumn
            // 
            this.NodeIdColumn.DataPropertyName = "NodeCode";
            dataGridViewCellStyle22.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.NodeIdColumn.DefaultCellStyle = dataGridViewCellStyle22;
            this.NodeIdColumn.HeaderText = "Код по ОКДП";
            this.NodeIdColumn.Name = "NodeIdColumn";
            this.NodeIdColumn.ReadOnly = true;
            // 
            // EnumNameColumn
            // 
            this.EnumNameColumn.DataPropertyName = "EnumName";
            dataGridViewCellStyle23.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.EnumNameColumn.DefaultCellStyle = dataGridViewCellStyle23;
            this.EnumNameColumn.HeaderText = "Единица измерения";
            this.EnumNameColumn.Name = "EnumNameColumn";
            this.EnumNameColumn.ReadOnly = true;
            // 
            // EnumColumn
            // 
            this.EnumColumn.DataPropertyName = "EnumCode";
            dataGridViewCellStyle24.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.EnumColumn.DefaultCellStyle = dataGridViewCellStyle24;
            this.EnumColumn.HeaderText = "Код по ОКЕИ";
            this.EnumColumn.Name = "EnumColumn";
            this.EnumColumn.ReadOnly = true;
            // 
            // MaxPriceColumn
            // 
            this.MaxPriceColumn.DataPropertyName = "MaxPrice";
            dataGridViewCellStyle25.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle25.Format = "C2";
            dataGridViewCellStyle25.NullValue = "0";
            this.MaxPriceColumn.DefaultCellStyle = dataGridViewCellStyle25;
            this.MaxPriceColumn.HeaderText = "Цена за единицу";
            this.MaxPriceColumn.Name = "MaxPriceColumn";
            this.MaxPriceColumn.ReadOnly = true;
            // 
            // QuantityColumn
            // 
            this.QuantityColumn.DataPropertyName = "Quantity";
            dataGridViewCellStyle26.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle26.Format = "N6";
            dataGridViewCellStyle26.NullValue = "0";
            this.QuantityColumn.DefaultCellStyle = dataGridViewCellStyle26;
            this.QuantityColumn.HeaderText = "Количество";
            this.QuantityColumn.Name = "QuantityColumn";
            this.QuantityColumn.ReadOnly = true;
            // 
            // PosSummColumn
            // 
            this.PosSummColumn.DataPropertyName = "Summ";
            dataGridViewCellStyle27.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle27.Format = "C2";
            dataGridViewCellStyle27.NullValue = "0";
            this.PosSummColumn.DefaultCellStyle = dataGridViewCellStyle27;
            this.PosSummColumn.HeaderText = "Сумма";
            this.PosSummColumn.Name = "PosSummColumn";
            this.PosSummColumn.ReadOnly = true;
            // 
            // CommentColumn
            // 
            this.CommentColumn.DataPropertyName = "Comment";
            this.CommentColumn.HeaderText = "Примечание";
            this.CommentColumn.Name = "CommentColumn";
            this.CommentColumn.ReadOnly = true;
            // 
            // OriginCountryColumn
            // 
            this.OriginCountryColumn.DataPropertyName = "OriginCountry";
            this.OriginCountryColumn.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.Nothing;
            this.OriginCountryColumn.DisplayStyleForCurrentCellOnly = true;
            this.OriginCountryColumn.HeaderText = "Страна происхождения";
            this.OriginCountryColumn.Name = "OriginCountryColumn";
            this.OriginCountryColumn.ReadOnly = true;
            this.OriginCountryColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.OriginCountryColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // ContractForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(914, 689);
            this.Controls.Add(this.tabContractInfo);
            this.Controls.Add(this.contractPanel);
            this.Controls.Add(this.mainMenu1);
            this.Name = "ContractForm";
            this.ShowIcon = false;
            this.Text = "Сведения о контракте";
            this.Load += new System.EventHandler(this.ContractForm_Load);
            this.tabContractInfo.ResumeLayout(false);
            this.tabContractsPos.ResumeLayout(false);
            this.tabContractsPos.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvContractsPos)).EndInit();
            this.contractPosToolStrip.ResumeLayout(false);
            this.contractPosToolStrip.PerformLayout();
            this.tabCandidate.ResumeLayout(false);
            this.tabCandidate.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCandidate)).EndInit();
            this.candidateToolStrip.ResumeLayout(false);
            this.candidateToolStrip.PerformLayout();
            this.tabContractsQualifiers0.ResumeLayout(false);
            this.tabContractsQualifiers0.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvContractsQualifiers0)).EndInit();
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.contractsBudgetQualifiersToolStrip.ResumeLayout(false);
            this.contractsBudgetQualifiersToolStrip.PerformLayout();
            this.tabContractsQualifiers1.ResumeLayout(false);
            this.tabContractsQualifiers1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvContractsQualifiers1)).EndInit();
            this.toolStrip3.ResumeLayout(false);
            this.toolStrip3.PerformLayout();
            this.contractsQualifiersToolStrip.ResumeLayout(false);
            this.contractsQualifiersToolStrip.PerformLayout();
            this.tabExecution.ResumeLayout(false);
            this.tabExecution.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvExecution)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.executionToolStrip.ResumeLayout(false);
            this.executionToolStrip.PerformLayout();
            this.tabClose.ResumeLayout(false);
            this.tabClose.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvContractsClose)).EndInit();
            this.contractsCloseToolStrip.ResumeLayout(false);
            this.contractsCloseToolStrip.PerformLayout();
            this.tabExecutionQualifiers.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvExecutionQualifiers)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.contractPanel.ResumeLayout(false);
            this.contractPanel.PerformLayout();
            this.orderToolStrip.ResumeLayout(false);
            this.orderToolStrip.PerformLayout();
            this.mainMenu1.ResumeLayout(false);
            this.mainMenu1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TabControl tabContractInfo;
        private System.Windows.Forms.TabPage tabContractsPos;
        private System.Windows.Forms.DataGridView dgvContractsPos;
        private System.Windows.Forms.ToolStrip contractPosToolStrip;
        private System.Windows.Forms.TabPage tabCandidate;
        private System.Windows.Forms.DataGridView dgvCandidate;
        private System.Windows.Forms.ToolStrip candidateToolStrip;
        private System.Windows.Forms.TabPage tabContractsQualifiers0;
        private System.Windows.Forms.DataGridView dgvContractsQualifiers0;
        private System.Windows.Forms.ToolStrip contractsBudgetQualifiersToolStrip;
        private System.Windows.Forms.TabPage tabContractsQualifiers1;
        private System.Windows.Forms.DataGridView dgvContractsQualifiers1;
        private System.Windows.Forms.ToolStrip contractsQualifiersToolStrip;
        private System.Windows.Forms.ToolStripButton tsButtonCandidateAdd;
        private System.Windows.Forms.ToolStripButton tsButtonCandidateEdit;
        private System.Windows.Forms.ToolStripButton tsButtonCandidateDelete;
        private System.Windows.Forms.ToolStripButton addContractPosButton;
        private System.Windows.Forms.ToolStripButton editContractPosButton;
        private System.Windows.Forms.ToolStripButton deleteContractPosButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn CandidateNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn AddressColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn INNColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn KPPColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn TelephonColumn;
        private System.Windows.Forms.ToolStripButton addBudgetKBKButton;
        private System.Windows.Forms.ToolStripButton editBudgetKBKButton;
        private System.Windows.Forms.ToolStripButton deleteBudgetKBKButton;
        private System.Windows.Forms.ToolStripButton addKBKButton;
        private System.Windows.Forms.ToolStripButton editKBKButton;
        private System.Windows.Forms.ToolStripButton deleteKBKButton;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.ToolStripLabel candidateErrorLabel;
        private System.Windows.Forms.TabPage tabExecution;
        private System.Windows.Forms.TabPage tabClose;
        private System.Windows.Forms.ToolStrip executionToolStrip;
        private System.Windows.Forms.ToolStripButton addExecutionButton;
        private System.Windows.Forms.ToolStripButton deleteExecutionButton;
        private System.Windows.Forms.DataGridView dgvContractsClose;
        private System.Windows.Forms.ToolStrip contractsCloseToolStrip;
        private System.Windows.Forms.ToolStripButton addCloseButton;
        private System.Windows.Forms.ToolStripButton deleteCloseButton;
        private System.Windows.Forms.ToolStripLabel contractPosErrorLabel;
        private System.Windows.Forms.TabPage tabExecutionQualifiers;
        private System.Windows.Forms.DataGridView dgvExecutionQualifiers;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExecutionQualifierCodeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExecutionQualifierSummColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExecutionQualifierTypeColumn;
        private System.Windows.Forms.DataGridView dgvExecution;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripLabel totalExecutionSummLabel;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripLabel balanceExecutionLabel;
        private System.Windows.Forms.ToolStripLabel closeDateTextLabel;
        private System.Windows.Forms.ToolStripLabel closeDateLabel;
        private System.Windows.Forms.ToolStripLabel terminationSummTextLabel;
        private System.Windows.Forms.ToolStripLabel terminationSummLabel;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripLabel qualifierSummBudgetTotalLabel;
        private System.Windows.Forms.ToolStrip toolStrip3;
        private System.Windows.Forms.ToolStripLabel qualifierSummTotalLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn closeSummColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn TerminationSummColumn;
        private Velvotra.Controls.DataGridViewDateTimePickerColumn closeDateColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn closeGroundColumn;
        private System.Windows.Forms.Panel contractPanel;
        private System.Windows.Forms.Label labelStatus;
        private Velvotra.Controls.NullableDatePicker signedDatePicker;
        private System.Windows.Forms.Label label19;
        private Velvotra.Controls.NullableDatePicker actualSendingDatePicker;
        private System.Windows.Forms.Label label18;
        private Velvotra.Controls.NullableDatePicker sendingDatePicker;
        private System.Windows.Forms.Label label17;
        private Velvotra.Controls.NullableDatePicker candidateEndDatePicker;
        private System.Windows.Forms.Label label16;
        private Velvotra.Controls.NullableDatePicker reestrDatePicker;
        private System.Windows.Forms.Label label15;
        private Velvotra.Controls.NullableDatePicker endDatePicker;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox tbDocuments;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.ComboBox cbTypeBudget1;
        private System.Windows.Forms.ComboBox cbTypeBudget0;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox tbResursFinans;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox tbContractsSum;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Button bSave;
        private System.Windows.Forms.TextBox tbContractNumer;
        private System.Windows.Forms.Label label8;
        private Velvotra.Controls.NullableDatePicker contractDatePicker;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox tbNumIzv;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbReestrNumber;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tbContractName;
        private System.Windows.Forms.Label label4;
        private Velvotra.Controls.NullableDatePicker itogDatePicker;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox competitionTypeComboBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button selectCustomerButton;
        private System.Windows.Forms.LinkLabel CustomerLinkLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ToolStrip orderToolStrip;
        private System.Windows.Forms.ToolStripButton viewRemarksButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn QualifierCodeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn QualifierMonthColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn QualifierYearColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn QualifierSummColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn QualifierRezumeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn CodeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn MonthColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn YearColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn SummColumn;
        private System.Windows.Forms.ToolStripButton baseContractButton;
        private System.Windows.Forms.ToolStripLabel toolStripLabel3;
        private System.Windows.Forms.ToolStripLabel oosExecutionLabel;
        private System.Windows.Forms.MenuStrip mainMenu1;
        private System.Windows.Forms.ToolStripMenuItem miReports;
        private System.Windows.Forms.ToolStripMenuItem menuItem_viewRemarks;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExecutionSummColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn DocumentDetailsColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExecutionSummOOSColumn;
        private Velvotra.Controls.DataGridViewDateTimePickerColumn dateExecutionColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn GroundExecutionColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn ExecutionDocumentNumberColumn;
        private Velvotra.Controls.DataGridViewDateTimePickerColumn ExecutionDocumentDateColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn NamePosColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn OKDPNamePosColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn NodeIdColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn EnumNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn EnumColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn MaxPriceColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn QuantityColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn PosSummColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn CommentColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn OriginCountryColumn;
    }
}
