namespace Velvotra.Common.Commission
{
    public partial class CommissionMembersForm
    {
        private System.Windows.Forms.TabControl tabcComission;
        private System.Windows.Forms.TabPage tabpCompWorkGroup;
        private System.Windows.Forms.DataGrid dgMembers_WorkGroup;
        private System.Windows.Forms.DataGrid dgComissionCompetition;
        private System.Windows.Forms.Button btnComissionMemberDel;
        private System.Windows.Forms.TabPage tabpRepresentative;
        private System.Windows.Forms.Panel pnlCompWorkGroup_Top;
        private System.Windows.Forms.Panel pnlCompWorkGroup_Fill;
        private System.Windows.Forms.Panel pnlCompWorkGroup_Left;
        private System.Windows.Forms.Panel pnlCompWorkGroup_Center;
        private System.Windows.Forms.Splitter splCompWorkGroup;
        private System.Windows.Forms.Panel pnlCompWorkGroup_Right;
        private System.Windows.Forms.Panel pnlRepresentative_Left;
        private System.Windows.Forms.Panel pnlRepresentative_Fill;
        private System.Windows.Forms.Splitter splRepresentative;
        private System.Windows.Forms.Panel pnlRepresentative_Right;
        private System.Windows.Forms.Panel pnlRepresentative_Center;
        private System.Windows.Forms.DataGrid dgRepresentative;
        private System.Windows.Forms.Button btnComissionMemberAdd;
        private System.Windows.Forms.Button btnRepresentativeDel;
        private System.Windows.Forms.Button btnRepresentativeAdd;
        private System.Windows.Forms.Panel pnlSessionTop;
        private System.Windows.Forms.DataGrid dgComissionCompetition_Session;
        private System.Windows.Forms.DataGrid dgSessionMembers;
        private System.Windows.Forms.Panel pnlSessionMembersEdit;
        private System.Windows.Forms.Button btnSessionMember_Del;
        private System.Windows.Forms.Button btnSessionMember_Add;
        private System.Windows.Forms.Splitter splSession;
        private System.Windows.Forms.Panel pnlSession_Right;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.TabPage tabpExplanation;
        private System.Windows.Forms.DataGrid dgExplanation;
        private System.Windows.Forms.Panel pnlExplanation_Top;
        private System.Windows.Forms.GroupBox gbQuestion;
        private System.Windows.Forms.TextBox tbQuestion;
        private System.Windows.Forms.ComboBox cbRepresentative;
        private System.Windows.Forms.ComboBox cbSessionMember;
        private System.Windows.Forms.TextBox tbExplanation;
        private System.Windows.Forms.Panel pnlExplanation_Fill;
        private System.Windows.Forms.Panel pnlExplanation_Edit;
        private System.Windows.Forms.Button btnExplanation_Add;
        private System.Windows.Forms.Button btnExplanation_Del;
        private System.Windows.Forms.DataGridTableStyle dgtsMembers_ComissionMembers;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn11;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn12;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn13;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn14;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn15;
        private System.Windows.Forms.DataGridBoolColumn actualGridBoolColumn;
        private System.Windows.Forms.DataGridTableStyle dgtsComissionCompetition;
        private System.Windows.Forms.DataGrid dgCandidates;
        private System.Windows.Forms.DataGridTableStyle dgtsCandidates;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn19;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn20;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn21;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn22;
        private System.Windows.Forms.DataGridTableStyle dgеыRepresentative;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn23;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn24;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn25;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn26;
        private System.Windows.Forms.DataGridTableStyle dgtsSessionMembers;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn30;
        private System.Windows.Forms.DataGridTableStyle dgtsExplanation;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn31;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn32;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn33;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn34;
        private System.Windows.Forms.DataGridTableStyle dgtsMembers_SampleMembers;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn35;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn37;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn39;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn40;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn41;
        private System.Windows.Forms.DataGridTableStyle dgtsComissionCompetition_Session;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn42;
        private System.Windows.Forms.DataGridBoolColumn agreementGridBoolColumn;
        private System.Windows.Forms.DataGridBoolColumn auctioneerGridBoolColumn;
        private System.Windows.Forms.DataGridBoolColumn secretaryGridBoolColumn;
        private System.Windows.Forms.DataGridBoolColumn voteGridBoolColumn;
        private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn28;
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
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button protocol3Button;
        private System.Windows.Forms.Button protocol2Button;
        private System.Windows.Forms.Button protocolButton;
        private System.Windows.Forms.ComboBox comissionSampleComboBox;
        private System.Windows.Forms.Panel panel1;
        private Velvotra.Controls.SearchStringControl searchStringControl;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommissionMembersForm));
            this.toolBarPanel = new System.Windows.Forms.Panel();
            this.protocol3Button = new System.Windows.Forms.Button();
            this.protocol2Button = new System.Windows.Forms.Button();
            this.protocolButton = new System.Windows.Forms.Button();
            this.votingWizardButton = new System.Windows.Forms.Button();
            this.saveChangesButton = new System.Windows.Forms.Button();
            this.refreshDataButton = new System.Windows.Forms.Button();
            this.tabcComission = new System.Windows.Forms.TabControl();
            this.tabpCompWorkGroup = new System.Windows.Forms.TabPage();
            this.pnlCompWorkGroup_Fill = new System.Windows.Forms.Panel();
            this.pnlCompWorkGroup_Right = new System.Windows.Forms.Panel();
            this.dgComissionCompetition = new System.Windows.Forms.DataGrid();
            this.dgtsComissionCompetition = new System.Windows.Forms.DataGridTableStyle();
            this.pnlCompWorkGroup_Center = new System.Windows.Forms.Panel();
            this.btnComissionMemberDel = new System.Windows.Forms.Button();
            this.btnComissionMemberAdd = new System.Windows.Forms.Button();
            this.splCompWorkGroup = new System.Windows.Forms.Splitter();
            this.pnlCompWorkGroup_Left = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.dgMembers_WorkGroup = new System.Windows.Forms.DataGrid();
            this.dgtsMembers_ComissionMembers = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn11 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn12 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn13 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn14 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn15 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.actualGridBoolColumn = new System.Windows.Forms.DataGridBoolColumn();
            this.dgtsMembers_SampleMembers = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn35 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn37 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn28 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.agreementGridBoolColumn = new System.Windows.Forms.DataGridBoolColumn();
            this.auctioneerGridBoolColumn = new System.Windows.Forms.DataGridBoolColumn();
            this.secretaryGridBoolColumn = new System.Windows.Forms.DataGridBoolColumn();
            this.voteGridBoolColumn = new System.Windows.Forms.DataGridBoolColumn();
            this.pnlCompWorkGroup_Top = new System.Windows.Forms.Panel();
            this.selectSamplePanel = new System.Windows.Forms.Panel();
            this.selectedSampleLabel = new System.Windows.Forms.Label();
            this.selectSampleButton = new System.Windows.Forms.Button();
            this.comissionSampleComboBox = new System.Windows.Forms.ComboBox();
            this.useSamplesCheckBox = new System.Windows.Forms.CheckBox();
            this.tabpSessions = new System.Windows.Forms.TabPage();
            this.sessionsTabControl = new System.Windows.Forms.TabControl();
            this.tabpSessionMembers = new System.Windows.Forms.TabPage();
            this.splSession = new System.Windows.Forms.Splitter();
            this.pnlSession_Right = new System.Windows.Forms.Panel();
            this.dgSessionMembers = new System.Windows.Forms.DataGrid();
            this.dgtsSessionMembers = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn30 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn42 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.pnlSessionMembersEdit = new System.Windows.Forms.Panel();
            this.btnSessionMember_Del = new System.Windows.Forms.Button();
            this.btnSessionMember_Add = new System.Windows.Forms.Button();
            this.dgComissionCompetition_Session = new System.Windows.Forms.DataGrid();
            this.dgtsComissionCompetition_Session = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn39 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn40 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn41 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tabpRepresentative = new System.Windows.Forms.TabPage();
            this.splRepresentative = new System.Windows.Forms.Splitter();
            this.pnlRepresentative_Fill = new System.Windows.Forms.Panel();
            this.pnlRepresentative_Right = new System.Windows.Forms.Panel();
            this.dgRepresentative = new System.Windows.Forms.DataGrid();
            this.dgеыRepresentative = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn23 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn26 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn24 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn25 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.pnlRepresentative_Center = new System.Windows.Forms.Panel();
            this.btnRepresentativeDel = new System.Windows.Forms.Button();
            this.btnRepresentativeAdd = new System.Windows.Forms.Button();
            this.pnlRepresentative_Left = new System.Windows.Forms.Panel();
            this.dgCandidates = new System.Windows.Forms.DataGrid();
            this.dgtsCandidates = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn19 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn20 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn21 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn22 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.tabpExplanation = new System.Windows.Forms.TabPage();
            this.pnlExplanation_Fill = new System.Windows.Forms.Panel();
            this.dgExplanation = new System.Windows.Forms.DataGrid();
            this.dgtsExplanation = new System.Windows.Forms.DataGridTableStyle();
            this.dataGridTextBoxColumn31 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn32 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn33 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.dataGridTextBoxColumn34 = new System.Windows.Forms.DataGridTextBoxColumn();
            this.pnlExplanation_Edit = new System.Windows.Forms.Panel();
            this.btnExplanation_Del = new System.Windows.Forms.Button();
            this.pnlExplanation_Top = new System.Windows.Forms.Panel();
            this.groupBoxExplanationAnswer = new System.Windows.Forms.GroupBox();
            this.tbExplanation = new System.Windows.Forms.TextBox();
            this.cbRepresentative = new System.Windows.Forms.ComboBox();
            this.explanationToolBarPanel = new System.Windows.Forms.Panel();
            this.btnExplanation_Add = new System.Windows.Forms.Button();
            this.gbQuestion = new System.Windows.Forms.GroupBox();
            this.tbQuestion = new System.Windows.Forms.TextBox();
            this.cbSessionMember = new System.Windows.Forms.ComboBox();
            this.pnlSessionTop = new System.Windows.Forms.Panel();
            this.sessionGroupBox = new System.Windows.Forms.GroupBox();
            this.comissionSessionLabel = new System.Windows.Forms.Label();
            this.selectComissionSessionButton = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.searchStringControl = new Velvotra.Controls.SearchStringControl();
            this.toolBarPanel.SuspendLayout();
            this.tabcComission.SuspendLayout();
            this.tabpCompWorkGroup.SuspendLayout();
            this.pnlCompWorkGroup_Fill.SuspendLayout();
            this.pnlCompWorkGroup_Right.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgComissionCompetition)).BeginInit();
            this.pnlCompWorkGroup_Center.SuspendLayout();
            this.pnlCompWorkGroup_Left.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgMembers_WorkGroup)).BeginInit();
            this.pnlCompWorkGroup_Top.SuspendLayout();
            this.selectSamplePanel.SuspendLayout();
            this.tabpSessions.SuspendLayout();
            this.sessionsTabControl.SuspendLayout();
            this.tabpSessionMembers.SuspendLayout();
            this.pnlSession_Right.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgSessionMembers)).BeginInit();
            this.pnlSessionMembersEdit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgComissionCompetition_Session)).BeginInit();
            this.tabpRepresentative.SuspendLayout();
            this.pnlRepresentative_Fill.SuspendLayout();
            this.pnlRepresentative_Right.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgRepresentative)).BeginInit();
            this.pnlRepresentative_Center.SuspendLayout();
            this.pnlRepresentative_Left.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgCandidates)).BeginInit();
            this.tabpExplanation.SuspendLayout();
            this.pnlExplanation_Fill.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgExplanation)).BeginInit();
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
            this.toolBarPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.toolBarPanel.Controls.Add(this.protocol3Button);
            this.toolBarPanel.Controls.Add(this.protocol2Button);
            this.toolBarPanel.Controls.Add(this.protocolButton);
            this.toolBarPanel.Controls.Add(this.votingWizardButton);
            this.toolBarPanel.Controls.Add(this.saveChangesButton);
            this.toolBarPanel.Controls.Add(this.refreshDataButton);
            this.toolBarPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolBarPanel.Location = new System.Drawing.Point(0, 0);
            this.toolBarPanel.Name = "toolBarPanel";
            this.toolBarPanel.Size = new System.Drawing.Size(794, 48);
            this.toolBarPanel.TabIndex = 13;
            // 
            // protocol3Button
            // 
            this.protocol3Button.Location = new System.Drawing.Point(594, 2);
            this.protocol3Button.Name = "protocol3Button";
            this.protocol3Button.Size = new System.Drawing.Size(137, 38);
            this.protocol3Button.TabIndex = 49;
            this.protocol3Button.Text = "Протокол оценки и\r\nсопоставления заявок";
            this.protocol3Button.UseVisualStyleBackColor = true;
            this.protocol3Button.Visible = false;
            this.protocol3Button.Click += new System.EventHandler(this.protocol3Button_Click);
            // 
            // protocol2Button
            // 
            this.protocol2Button.Location = new System.Drawing.Point(451, 2);
            this.protocol2Button.Name = "protocol2Button";
            this.protocol2Button.Size = new System.Drawing.Size(137, 38);
            this.protocol2Button.TabIndex = 48;
            this.protocol2Button.Text = "Протокол\r\nвскрытия конвертов";
            this.protocol2Button.UseVisualStyleBackColor = true;
            this.protocol2Button.Visible = false;
            this.protocol2Button.Click += new System.EventHandler(this.protocol2Button_Click);
            // 
            // protocolButton
            // 
            this.protocolButton.Location = new System.Drawing.Point(308, 2);
            this.protocolButton.Name = "protocolButton";
            this.protocolButton.Size = new System.Drawing.Size(137, 38);
            this.protocolButton.TabIndex = 47;
            this.protocolButton.Text = "Протокол\r\nрассмотрения заявок";
            this.protocolButton.UseVisualStyleBackColor = true;
            this.protocolButton.Visible = false;
            this.protocolButton.Click += new System.EventHandler(this.protocolButton_Click);
            // 
            // votingWizardButton
            // 
            this.votingWizardButton.Image = ((System.Drawing.Image)(resources.GetObject("votingWizardButton.Image")));
            this.votingWizardButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.votingWizardButton.Location = new System.Drawing.Point(206, 2);
            this.votingWizardButton.Name = "votingWizardButton";
            this.votingWizardButton.Size = new System.Drawing.Size(96, 38);
            this.votingWizardButton.TabIndex = 46;
            this.votingWizardButton.Text = "Помощник";
            this.votingWizardButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.votingWizardButton.Click += new System.EventHandler(this.votingWizardButton_Click);
            // 
            // saveChangesButton
            // 
            this.saveChangesButton.ForeColor = System.Drawing.SystemColors.WindowText;
            this.saveChangesButton.Image = ((System.Drawing.Image)(resources.GetObject("saveChangesButton.Image")));
            this.saveChangesButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.saveChangesButton.Location = new System.Drawing.Point(10, 2);
            this.saveChangesButton.Name = "saveChangesButton";
            this.saveChangesButton.Size = new System.Drawing.Size(96, 38);
            this.saveChangesButton.TabIndex = 8;
            this.saveChangesButton.Text = "Сохранить изменения";
            this.saveChangesButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip.SetToolTip(this.saveChangesButton, "Сохранить все изменения");
            this.saveChangesButton.Click += new System.EventHandler(this.SaveData_Click);
            // 
            // refreshDataButton
            // 
            this.refreshDataButton.ForeColor = System.Drawing.SystemColors.WindowText;
            this.refreshDataButton.Image = ((System.Drawing.Image)(resources.GetObject("refreshDataButton.Image")));
            this.refreshDataButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.refreshDataButton.Location = new System.Drawing.Point(112, 2);
            this.refreshDataButton.Name = "refreshDataButton";
            this.refreshDataButton.Size = new System.Drawing.Size(88, 38);
            this.refreshDataButton.TabIndex = 12;
            this.refreshDataButton.Text = "Обновить данные";
            this.refreshDataButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.toolTip.SetToolTip(this.refreshDataButton, "Обновить данные по комисии текущих торгов");
            this.refreshDataButton.Click += new System.EventHandler(this.RefreshData_Click);
            // 
            // tabcComission
            // 
            this.tabcComission.Controls.Add(this.tabpCompWorkGroup);
            this.tabcComission.Controls.Add(this.tabpSessions);
            this.tabcComission.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabcComission.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tabcComission.Location = new System.Drawing.Point(0, 48);
            this.tabcComission.Name = "tabcComission";
            this.tabcComission.SelectedIndex = 0;
            this.tabcComission.Size = new System.Drawing.Size(794, 531);
            this.tabcComission.TabIndex = 14;
            // 
            // tabpCompWorkGroup
            // 
            this.tabpCompWorkGroup.Controls.Add(this.pnlCompWorkGroup_Fill);
            this.tabpCompWorkGroup.Controls.Add(this.pnlCompWorkGroup_Top);
            this.tabpCompWorkGroup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tabpCompWorkGroup.Location = new System.Drawing.Point(4, 22);
            this.tabpCompWorkGroup.Name = "tabpCompWorkGroup";
            this.tabpCompWorkGroup.Size = new System.Drawing.Size(786, 505);
            this.tabpCompWorkGroup.TabIndex = 1;
            this.tabpCompWorkGroup.Text = "Комиссия по торгам";
            // 
            // pnlCompWorkGroup_Fill
            // 
            this.pnlCompWorkGroup_Fill.Controls.Add(this.pnlCompWorkGroup_Right);
            this.pnlCompWorkGroup_Fill.Controls.Add(this.splCompWorkGroup);
            this.pnlCompWorkGroup_Fill.Controls.Add(this.pnlCompWorkGroup_Left);
            this.pnlCompWorkGroup_Fill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCompWorkGroup_Fill.Location = new System.Drawing.Point(0, 53);
            this.pnlCompWorkGroup_Fill.Name = "pnlCompWorkGroup_Fill";
            this.pnlCompWorkGroup_Fill.Size = new System.Drawing.Size(786, 452);
            this.pnlCompWorkGroup_Fill.TabIndex = 8;
            // 
            // pnlCompWorkGroup_Right
            // 
            this.pnlCompWorkGroup_Right.Controls.Add(this.dgComissionCompetition);
            this.pnlCompWorkGroup_Right.Controls.Add(this.pnlCompWorkGroup_Center);
            this.pnlCompWorkGroup_Right.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCompWorkGroup_Right.Location = new System.Drawing.Point(468, 0);
            this.pnlCompWorkGroup_Right.Name = "pnlCompWorkGroup_Right";
            this.pnlCompWorkGroup_Right.Size = new System.Drawing.Size(318, 452);
            this.pnlCompWorkGroup_Right.TabIndex = 8;
            // 
            // dgComissionCompetition
            // 
            this.dgComissionCompetition.AllowNavigation = false;
            this.dgComissionCompetition.CaptionText = "Комиссия по торгам";
            this.dgComissionCompetition.DataMember = "";
            this.dgComissionCompetition.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgComissionCompetition.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgComissionCompetition.Location = new System.Drawing.Point(40, 0);
            this.dgComissionCompetition.Name = "dgComissionCompetition";
            this.dgComissionCompetition.Size = new System.Drawing.Size(278, 452);
            this.dgComissionCompetition.TabIndex = 2;
            this.dgComissionCompetition.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dgtsComissionCompetition});
            // 
            // dgtsComissionCompetition
            // 
            this.dgtsComissionCompetition.DataGrid = this.dgComissionCompetition;
            this.dgtsComissionCompetition.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgtsComissionCompetition.MappingName = "CompetitionWorkGroup";
            // 
            // pnlCompWorkGroup_Center
            // 
            this.pnlCompWorkGroup_Center.Controls.Add(this.btnComissionMemberDel);
            this.pnlCompWorkGroup_Center.Controls.Add(this.btnComissionMemberAdd);
            this.pnlCompWorkGroup_Center.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlCompWorkGroup_Center.Location = new System.Drawing.Point(0, 0);
            this.pnlCompWorkGroup_Center.Name = "pnlCompWorkGroup_Center";
            this.pnlCompWorkGroup_Center.Size = new System.Drawing.Size(40, 452);
            this.pnlCompWorkGroup_Center.TabIndex = 9;
            // 
            // btnComissionMemberDel
            // 
            this.btnComissionMemberDel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnComissionMemberDel.ForeColor = System.Drawing.SystemColors.Control;
            this.btnComissionMemberDel.Image = ((System.Drawing.Image)(resources.GetObject("btnComissionMemberDel.Image")));
            this.btnComissionMemberDel.Location = new System.Drawing.Point(4, 176);
            this.btnComissionMemberDel.Name = "btnComissionMemberDel";
            this.btnComissionMemberDel.Size = new System.Drawing.Size(28, 32);
            this.btnComissionMemberDel.TabIndex = 6;
            this.btnComissionMemberDel.Click += new System.EventHandler(this.btnComissionMemberDel_Click);
            // 
            // btnComissionMemberAdd
            // 
            this.btnComissionMemberAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnComissionMemberAdd.ForeColor = System.Drawing.SystemColors.Control;
            this.btnComissionMemberAdd.Image = ((System.Drawing.Image)(resources.GetObject("btnComissionMemberAdd.Image")));
            this.btnComissionMemberAdd.Location = new System.Drawing.Point(4, 136);
            this.btnComissionMemberAdd.Name = "btnComissionMemberAdd";
            this.btnComissionMemberAdd.Size = new System.Drawing.Size(28, 32);
            this.btnComissionMemberAdd.TabIndex = 5;
            this.btnComissionMemberAdd.Click += new System.EventHandler(this.btnComissionMemberAdd_Click);
            // 
            // splCompWorkGroup
            // 
            this.splCompWorkGroup.Location = new System.Drawing.Point(460, 0);
            this.splCompWorkGroup.Name = "splCompWorkGroup";
            this.splCompWorkGroup.Size = new System.Drawing.Size(8, 452);
            this.splCompWorkGroup.TabIndex = 7;
            this.splCompWorkGroup.TabStop = false;
            // 
            // pnlCompWorkGroup_Left
            // 
            this.pnlCompWorkGroup_Left.Controls.Add(this.panel1);
            this.pnlCompWorkGroup_Left.Controls.Add(this.searchStringControl);
            this.pnlCompWorkGroup_Left.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlCompWorkGroup_Left.Location = new System.Drawing.Point(0, 0);
            this.pnlCompWorkGroup_Left.Name = "pnlCompWorkGroup_Left";
            this.pnlCompWorkGroup_Left.Size = new System.Drawing.Size(460, 452);
            this.pnlCompWorkGroup_Left.TabIndex = 7;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.dgMembers_WorkGroup);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 25);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(460, 427);
            this.panel1.TabIndex = 2;
            // 
            // dgMembers_WorkGroup
            // 
            this.dgMembers_WorkGroup.AllowNavigation = false;
            this.dgMembers_WorkGroup.CaptionText = "Члены конкурсных комиссий (#)";
            this.dgMembers_WorkGroup.DataMember = "";
            this.dgMembers_WorkGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgMembers_WorkGroup.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgMembers_WorkGroup.Location = new System.Drawing.Point(0, 0);
            this.dgMembers_WorkGroup.Name = "dgMembers_WorkGroup";
            this.dgMembers_WorkGroup.ReadOnly = true;
            this.dgMembers_WorkGroup.Size = new System.Drawing.Size(460, 427);
            this.dgMembers_WorkGroup.TabIndex = 1;
            this.dgMembers_WorkGroup.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dgtsMembers_ComissionMembers,
            this.dgtsMembers_SampleMembers});
            // 
            // dgtsMembers_ComissionMembers
            // 
            this.dgtsMembers_ComissionMembers.DataGrid = this.dgMembers_WorkGroup;
            this.dgtsMembers_ComissionMembers.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn11,
            this.dataGridTextBoxColumn12,
            this.dataGridTextBoxColumn13,
            this.dataGridTextBoxColumn14,
            this.dataGridTextBoxColumn15,
            this.actualGridBoolColumn});
            this.dgtsMembers_ComissionMembers.HeaderForeColor = System.Drawing.SystemColors.ControlText;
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
            this.dgtsMembers_SampleMembers.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn35,
            this.dataGridTextBoxColumn37,
            this.dataGridTextBoxColumn28,
            this.agreementGridBoolColumn,
            this.auctioneerGridBoolColumn,
            this.secretaryGridBoolColumn,
            this.voteGridBoolColumn});
            this.dgtsMembers_SampleMembers.HeaderForeColor = System.Drawing.SystemColors.ControlText;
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
            this.pnlCompWorkGroup_Top.Controls.Add(this.comissionSampleComboBox);
            this.pnlCompWorkGroup_Top.Controls.Add(this.useSamplesCheckBox);
            this.pnlCompWorkGroup_Top.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlCompWorkGroup_Top.Location = new System.Drawing.Point(0, 0);
            this.pnlCompWorkGroup_Top.Name = "pnlCompWorkGroup_Top";
            this.pnlCompWorkGroup_Top.Size = new System.Drawing.Size(786, 53);
            this.pnlCompWorkGroup_Top.TabIndex = 7;
            // 
            // selectSamplePanel
            // 
            this.selectSamplePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.selectSamplePanel.Controls.Add(this.selectedSampleLabel);
            this.selectSamplePanel.Controls.Add(this.selectSampleButton);
            this.selectSamplePanel.Enabled = false;
            this.selectSamplePanel.Location = new System.Drawing.Point(170, 0);
            this.selectSamplePanel.Name = "selectSamplePanel";
            this.selectSamplePanel.Size = new System.Drawing.Size(616, 28);
            this.selectSamplePanel.TabIndex = 11;
            // 
            // selectedSampleLabel
            // 
            this.selectedSampleLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.selectedSampleLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selectedSampleLabel.Location = new System.Drawing.Point(0, 0);
            this.selectedSampleLabel.Name = "selectedSampleLabel";
            this.selectedSampleLabel.Size = new System.Drawing.Size(496, 28);
            this.selectedSampleLabel.TabIndex = 9;
            this.selectedSampleLabel.Text = "(шаблон не выбран)";
            this.selectedSampleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // selectSampleButton
            // 
            this.selectSampleButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.selectSampleButton.Image = ((System.Drawing.Image)(resources.GetObject("selectSampleButton.Image")));
            this.selectSampleButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.selectSampleButton.Location = new System.Drawing.Point(496, 0);
            this.selectSampleButton.Name = "selectSampleButton";
            this.selectSampleButton.Size = new System.Drawing.Size(120, 28);
            this.selectSampleButton.TabIndex = 10;
            this.selectSampleButton.Text = "Выбрать шаблон";
            this.selectSampleButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.selectSampleButton.Click += new System.EventHandler(this.selectSampleButton_Click);
            // 
            // comissionSampleComboBox
            // 
            this.comissionSampleComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comissionSampleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comissionSampleComboBox.Location = new System.Drawing.Point(170, 29);
            this.comissionSampleComboBox.Name = "comissionSampleComboBox";
            this.comissionSampleComboBox.Size = new System.Drawing.Size(616, 21);
            this.comissionSampleComboBox.TabIndex = 12;
            this.comissionSampleComboBox.SelectedIndexChanged += new System.EventHandler(this.comissionSampleComboBox_SelectedIndexChanged);
            // 
            // useSamplesCheckBox
            // 
            this.useSamplesCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.useSamplesCheckBox.Image = ((System.Drawing.Image)(resources.GetObject("useSamplesCheckBox.Image")));
            this.useSamplesCheckBox.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.useSamplesCheckBox.Location = new System.Drawing.Point(8, 6);
            this.useSamplesCheckBox.Name = "useSamplesCheckBox";
            this.useSamplesCheckBox.Size = new System.Drawing.Size(152, 36);
            this.useSamplesCheckBox.TabIndex = 8;
            this.useSamplesCheckBox.Text = "        Использовать шаблоны";
            this.useSamplesCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.useSamplesCheckBox.CheckedChanged += new System.EventHandler(this.useSamplesCheckBox_CheckedChanged);
            // 
            // tabpSessions
            // 
            this.tabpSessions.Controls.Add(this.sessionsTabControl);
            this.tabpSessions.Controls.Add(this.pnlSessionTop);
            this.tabpSessions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tabpSessions.Location = new System.Drawing.Point(4, 22);
            this.tabpSessions.Name = "tabpSessions";
            this.tabpSessions.Size = new System.Drawing.Size(786, 505);
            this.tabpSessions.TabIndex = 5;
            this.tabpSessions.Text = "Заседания комиссии";
            // 
            // sessionsTabControl
            // 
            this.sessionsTabControl.Controls.Add(this.tabpSessionMembers);
            this.sessionsTabControl.Controls.Add(this.tabpRepresentative);
            this.sessionsTabControl.Controls.Add(this.tabpExplanation);
            this.sessionsTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sessionsTabControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.sessionsTabControl.Location = new System.Drawing.Point(0, 48);
            this.sessionsTabControl.Name = "sessionsTabControl";
            this.sessionsTabControl.SelectedIndex = 0;
            this.sessionsTabControl.Size = new System.Drawing.Size(786, 457);
            this.sessionsTabControl.TabIndex = 0;
            // 
            // tabpSessionMembers
            // 
            this.tabpSessionMembers.Controls.Add(this.splSession);
            this.tabpSessionMembers.Controls.Add(this.pnlSession_Right);
            this.tabpSessionMembers.Controls.Add(this.dgComissionCompetition_Session);
            this.tabpSessionMembers.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tabpSessionMembers.Location = new System.Drawing.Point(4, 22);
            this.tabpSessionMembers.Name = "tabpSessionMembers";
            this.tabpSessionMembers.Size = new System.Drawing.Size(778, 431);
            this.tabpSessionMembers.TabIndex = 3;
            this.tabpSessionMembers.Text = "Присутствующие на заседание";
            // 
            // splSession
            // 
            this.splSession.Location = new System.Drawing.Point(344, 0);
            this.splSession.Name = "splSession";
            this.splSession.Size = new System.Drawing.Size(3, 431);
            this.splSession.TabIndex = 5;
            this.splSession.TabStop = false;
            // 
            // pnlSession_Right
            // 
            this.pnlSession_Right.Controls.Add(this.dgSessionMembers);
            this.pnlSession_Right.Controls.Add(this.pnlSessionMembersEdit);
            this.pnlSession_Right.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlSession_Right.Location = new System.Drawing.Point(344, 0);
            this.pnlSession_Right.Name = "pnlSession_Right";
            this.pnlSession_Right.Size = new System.Drawing.Size(434, 431);
            this.pnlSession_Right.TabIndex = 6;
            // 
            // dgSessionMembers
            // 
            this.dgSessionMembers.AllowNavigation = false;
            this.dgSessionMembers.CaptionText = "Присутствующие на заседание";
            this.dgSessionMembers.DataMember = "";
            this.dgSessionMembers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgSessionMembers.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgSessionMembers.Location = new System.Drawing.Point(48, 0);
            this.dgSessionMembers.Name = "dgSessionMembers";
            this.dgSessionMembers.Size = new System.Drawing.Size(386, 431);
            this.dgSessionMembers.TabIndex = 3;
            this.dgSessionMembers.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dgtsSessionMembers});
            // 
            // dgtsSessionMembers
            // 
            this.dgtsSessionMembers.DataGrid = this.dgSessionMembers;
            this.dgtsSessionMembers.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn30,
            this.dataGridTextBoxColumn42});
            this.dgtsSessionMembers.HeaderForeColor = System.Drawing.SystemColors.ControlText;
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
            this.pnlSessionMembersEdit.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlSessionMembersEdit.Location = new System.Drawing.Point(0, 0);
            this.pnlSessionMembersEdit.Name = "pnlSessionMembersEdit";
            this.pnlSessionMembersEdit.Size = new System.Drawing.Size(48, 431);
            this.pnlSessionMembersEdit.TabIndex = 4;
            // 
            // btnSessionMember_Del
            // 
            this.btnSessionMember_Del.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSessionMember_Del.ForeColor = System.Drawing.SystemColors.Control;
            this.btnSessionMember_Del.Image = ((System.Drawing.Image)(resources.GetObject("btnSessionMember_Del.Image")));
            this.btnSessionMember_Del.Location = new System.Drawing.Point(8, 160);
            this.btnSessionMember_Del.Name = "btnSessionMember_Del";
            this.btnSessionMember_Del.Size = new System.Drawing.Size(28, 32);
            this.btnSessionMember_Del.TabIndex = 8;
            this.btnSessionMember_Del.Click += new System.EventHandler(this.btnSessionMember_Del_Click);
            // 
            // btnSessionMember_Add
            // 
            this.btnSessionMember_Add.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSessionMember_Add.ForeColor = System.Drawing.SystemColors.Control;
            this.btnSessionMember_Add.Image = ((System.Drawing.Image)(resources.GetObject("btnSessionMember_Add.Image")));
            this.btnSessionMember_Add.Location = new System.Drawing.Point(8, 120);
            this.btnSessionMember_Add.Name = "btnSessionMember_Add";
            this.btnSessionMember_Add.Size = new System.Drawing.Size(28, 32);
            this.btnSessionMember_Add.TabIndex = 7;
            this.btnSessionMember_Add.Click += new System.EventHandler(this.btnSessionMember_Add_Click);
            // 
            // dgComissionCompetition_Session
            // 
            this.dgComissionCompetition_Session.AllowNavigation = false;
            this.dgComissionCompetition_Session.CaptionText = "Члены конкурсной комиссии (#)";
            this.dgComissionCompetition_Session.DataMember = "";
            this.dgComissionCompetition_Session.Dock = System.Windows.Forms.DockStyle.Left;
            this.dgComissionCompetition_Session.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgComissionCompetition_Session.Location = new System.Drawing.Point(0, 0);
            this.dgComissionCompetition_Session.Name = "dgComissionCompetition_Session";
            this.dgComissionCompetition_Session.ReadOnly = true;
            this.dgComissionCompetition_Session.Size = new System.Drawing.Size(344, 431);
            this.dgComissionCompetition_Session.TabIndex = 2;
            this.dgComissionCompetition_Session.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dgtsComissionCompetition_Session});
            // 
            // dgtsComissionCompetition_Session
            // 
            this.dgtsComissionCompetition_Session.DataGrid = this.dgComissionCompetition_Session;
            this.dgtsComissionCompetition_Session.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn39,
            this.dataGridTextBoxColumn40,
            this.dataGridTextBoxColumn41});
            this.dgtsComissionCompetition_Session.HeaderForeColor = System.Drawing.SystemColors.ControlText;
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
            this.tabpRepresentative.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tabpRepresentative.Location = new System.Drawing.Point(4, 22);
            this.tabpRepresentative.Name = "tabpRepresentative";
            this.tabpRepresentative.Size = new System.Drawing.Size(778, 431);
            this.tabpRepresentative.TabIndex = 2;
            this.tabpRepresentative.Text = "Представители от поставщиков";
            // 
            // splRepresentative
            // 
            this.splRepresentative.Location = new System.Drawing.Point(328, 0);
            this.splRepresentative.Name = "splRepresentative";
            this.splRepresentative.Size = new System.Drawing.Size(8, 431);
            this.splRepresentative.TabIndex = 2;
            this.splRepresentative.TabStop = false;
            // 
            // pnlRepresentative_Fill
            // 
            this.pnlRepresentative_Fill.Controls.Add(this.pnlRepresentative_Right);
            this.pnlRepresentative_Fill.Controls.Add(this.pnlRepresentative_Center);
            this.pnlRepresentative_Fill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRepresentative_Fill.Location = new System.Drawing.Point(328, 0);
            this.pnlRepresentative_Fill.Name = "pnlRepresentative_Fill";
            this.pnlRepresentative_Fill.Size = new System.Drawing.Size(450, 431);
            this.pnlRepresentative_Fill.TabIndex = 1;
            // 
            // pnlRepresentative_Right
            // 
            this.pnlRepresentative_Right.Controls.Add(this.dgRepresentative);
            this.pnlRepresentative_Right.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlRepresentative_Right.Location = new System.Drawing.Point(48, 0);
            this.pnlRepresentative_Right.Name = "pnlRepresentative_Right";
            this.pnlRepresentative_Right.Size = new System.Drawing.Size(402, 431);
            this.pnlRepresentative_Right.TabIndex = 0;
            // 
            // dgRepresentative
            // 
            this.dgRepresentative.AllowNavigation = false;
            this.dgRepresentative.CaptionText = "Представители от поставщиков по торгам";
            this.dgRepresentative.DataMember = "";
            this.dgRepresentative.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgRepresentative.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgRepresentative.Location = new System.Drawing.Point(0, 0);
            this.dgRepresentative.Name = "dgRepresentative";
            this.dgRepresentative.Size = new System.Drawing.Size(402, 431);
            this.dgRepresentative.TabIndex = 0;
            this.dgRepresentative.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dgеыRepresentative});
            // 
            // dgеыRepresentative
            // 
            this.dgеыRepresentative.DataGrid = this.dgRepresentative;
            this.dgеыRepresentative.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn23,
            this.dataGridTextBoxColumn26,
            this.dataGridTextBoxColumn24,
            this.dataGridTextBoxColumn25});
            this.dgеыRepresentative.HeaderForeColor = System.Drawing.SystemColors.ControlText;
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
            this.pnlRepresentative_Center.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlRepresentative_Center.Location = new System.Drawing.Point(0, 0);
            this.pnlRepresentative_Center.Name = "pnlRepresentative_Center";
            this.pnlRepresentative_Center.Size = new System.Drawing.Size(48, 431);
            this.pnlRepresentative_Center.TabIndex = 1;
            // 
            // btnRepresentativeDel
            // 
            this.btnRepresentativeDel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRepresentativeDel.ForeColor = System.Drawing.SystemColors.Control;
            this.btnRepresentativeDel.Image = ((System.Drawing.Image)(resources.GetObject("btnRepresentativeDel.Image")));
            this.btnRepresentativeDel.Location = new System.Drawing.Point(8, 215);
            this.btnRepresentativeDel.Name = "btnRepresentativeDel";
            this.btnRepresentativeDel.Size = new System.Drawing.Size(32, 43);
            this.btnRepresentativeDel.TabIndex = 6;
            this.btnRepresentativeDel.Click += new System.EventHandler(this.btnRepresentativeDel_Click);
            // 
            // btnRepresentativeAdd
            // 
            this.btnRepresentativeAdd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRepresentativeAdd.ForeColor = System.Drawing.SystemColors.Control;
            this.btnRepresentativeAdd.Image = ((System.Drawing.Image)(resources.GetObject("btnRepresentativeAdd.Image")));
            this.btnRepresentativeAdd.Location = new System.Drawing.Point(8, 159);
            this.btnRepresentativeAdd.Name = "btnRepresentativeAdd";
            this.btnRepresentativeAdd.Size = new System.Drawing.Size(32, 43);
            this.btnRepresentativeAdd.TabIndex = 5;
            this.btnRepresentativeAdd.Click += new System.EventHandler(this.btnRepresentativeAdd_Click);
            // 
            // pnlRepresentative_Left
            // 
            this.pnlRepresentative_Left.Controls.Add(this.dgCandidates);
            this.pnlRepresentative_Left.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlRepresentative_Left.Location = new System.Drawing.Point(0, 0);
            this.pnlRepresentative_Left.Name = "pnlRepresentative_Left";
            this.pnlRepresentative_Left.Size = new System.Drawing.Size(328, 431);
            this.pnlRepresentative_Left.TabIndex = 0;
            // 
            // dgCandidates
            // 
            this.dgCandidates.AllowNavigation = false;
            this.dgCandidates.CaptionText = "Поставщики по торгам (#)";
            this.dgCandidates.DataMember = "";
            this.dgCandidates.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgCandidates.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgCandidates.Location = new System.Drawing.Point(0, 0);
            this.dgCandidates.Name = "dgCandidates";
            this.dgCandidates.ReadOnly = true;
            this.dgCandidates.Size = new System.Drawing.Size(328, 431);
            this.dgCandidates.TabIndex = 0;
            this.dgCandidates.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dgtsCandidates});
            // 
            // dgtsCandidates
            // 
            this.dgtsCandidates.DataGrid = this.dgCandidates;
            this.dgtsCandidates.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn19,
            this.dataGridTextBoxColumn20,
            this.dataGridTextBoxColumn21,
            this.dataGridTextBoxColumn22});
            this.dgtsCandidates.HeaderForeColor = System.Drawing.SystemColors.ControlText;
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
            this.tabpExplanation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tabpExplanation.Location = new System.Drawing.Point(4, 22);
            this.tabpExplanation.Name = "tabpExplanation";
            this.tabpExplanation.Size = new System.Drawing.Size(778, 431);
            this.tabpExplanation.TabIndex = 4;
            this.tabpExplanation.Text = "Содержание протокола";
            // 
            // pnlExplanation_Fill
            // 
            this.pnlExplanation_Fill.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlExplanation_Fill.Controls.Add(this.dgExplanation);
            this.pnlExplanation_Fill.Controls.Add(this.pnlExplanation_Edit);
            this.pnlExplanation_Fill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlExplanation_Fill.Location = new System.Drawing.Point(0, 272);
            this.pnlExplanation_Fill.Name = "pnlExplanation_Fill";
            this.pnlExplanation_Fill.Padding = new System.Windows.Forms.Padding(3);
            this.pnlExplanation_Fill.Size = new System.Drawing.Size(778, 159);
            this.pnlExplanation_Fill.TabIndex = 12;
            // 
            // dgExplanation
            // 
            this.dgExplanation.AllowNavigation = false;
            this.dgExplanation.CaptionText = "Содержание протокола";
            this.dgExplanation.DataMember = "";
            this.dgExplanation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgExplanation.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgExplanation.Location = new System.Drawing.Point(3, 27);
            this.dgExplanation.Name = "dgExplanation";
            this.dgExplanation.Size = new System.Drawing.Size(770, 127);
            this.dgExplanation.TabIndex = 5;
            this.dgExplanation.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
            this.dgtsExplanation});
            // 
            // dgtsExplanation
            // 
            this.dgtsExplanation.DataGrid = this.dgExplanation;
            this.dgtsExplanation.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
            this.dataGridTextBoxColumn31,
            this.dataGridTextBoxColumn32,
            this.dataGridTextBoxColumn33,
            this.dataGridTextBoxColumn34});
            this.dgtsExplanation.HeaderForeColor = System.Drawing.SystemColors.ControlText;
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
            this.pnlExplanation_Edit.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlExplanation_Edit.Location = new System.Drawing.Point(3, 3);
            this.pnlExplanation_Edit.Name = "pnlExplanation_Edit";
            this.pnlExplanation_Edit.Size = new System.Drawing.Size(770, 24);
            this.pnlExplanation_Edit.TabIndex = 6;
            // 
            // btnExplanation_Del
            // 
            this.btnExplanation_Del.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnExplanation_Del.ForeColor = System.Drawing.SystemColors.WindowText;
            this.btnExplanation_Del.Image = ((System.Drawing.Image)(resources.GetObject("btnExplanation_Del.Image")));
            this.btnExplanation_Del.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExplanation_Del.Location = new System.Drawing.Point(2, 0);
            this.btnExplanation_Del.Name = "btnExplanation_Del";
            this.btnExplanation_Del.Size = new System.Drawing.Size(88, 24);
            this.btnExplanation_Del.TabIndex = 13;
            this.btnExplanation_Del.Text = "Удалить";
            this.btnExplanation_Del.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnExplanation_Del.Click += new System.EventHandler(this.btnExplanation_Del_Click);
            // 
            // pnlExplanation_Top
            // 
            this.pnlExplanation_Top.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlExplanation_Top.Controls.Add(this.groupBoxExplanationAnswer);
            this.pnlExplanation_Top.Controls.Add(this.explanationToolBarPanel);
            this.pnlExplanation_Top.Controls.Add(this.gbQuestion);
            this.pnlExplanation_Top.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlExplanation_Top.Location = new System.Drawing.Point(0, 0);
            this.pnlExplanation_Top.Name = "pnlExplanation_Top";
            this.pnlExplanation_Top.Padding = new System.Windows.Forms.Padding(3);
            this.pnlExplanation_Top.Size = new System.Drawing.Size(778, 272);
            this.pnlExplanation_Top.TabIndex = 11;
            // 
            // groupBoxExplanationAnswer
            // 
            this.groupBoxExplanationAnswer.Controls.Add(this.tbExplanation);
            this.groupBoxExplanationAnswer.Controls.Add(this.cbRepresentative);
            this.groupBoxExplanationAnswer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxExplanationAnswer.Location = new System.Drawing.Point(3, 115);
            this.groupBoxExplanationAnswer.Name = "groupBoxExplanationAnswer";
            this.groupBoxExplanationAnswer.Size = new System.Drawing.Size(770, 128);
            this.groupBoxExplanationAnswer.TabIndex = 15;
            this.groupBoxExplanationAnswer.TabStop = false;
            this.groupBoxExplanationAnswer.Text = "Представитель поставщика - ответ";
            // 
            // tbExplanation
            // 
            this.tbExplanation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbExplanation.Location = new System.Drawing.Point(3, 37);
            this.tbExplanation.MaxLength = 4000;
            this.tbExplanation.Multiline = true;
            this.tbExplanation.Name = "tbExplanation";
            this.tbExplanation.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbExplanation.Size = new System.Drawing.Size(764, 88);
            this.tbExplanation.TabIndex = 3;
            // 
            // cbRepresentative
            // 
            this.cbRepresentative.Dock = System.Windows.Forms.DockStyle.Top;
            this.cbRepresentative.Location = new System.Drawing.Point(3, 16);
            this.cbRepresentative.Name = "cbRepresentative";
            this.cbRepresentative.Size = new System.Drawing.Size(764, 21);
            this.cbRepresentative.TabIndex = 1;
            // 
            // explanationToolBarPanel
            // 
            this.explanationToolBarPanel.Controls.Add(this.btnExplanation_Add);
            this.explanationToolBarPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.explanationToolBarPanel.Location = new System.Drawing.Point(3, 243);
            this.explanationToolBarPanel.Name = "explanationToolBarPanel";
            this.explanationToolBarPanel.Padding = new System.Windows.Forms.Padding(3);
            this.explanationToolBarPanel.Size = new System.Drawing.Size(770, 24);
            this.explanationToolBarPanel.TabIndex = 16;
            // 
            // btnExplanation_Add
            // 
            this.btnExplanation_Add.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExplanation_Add.ForeColor = System.Drawing.SystemColors.WindowText;
            this.btnExplanation_Add.Image = ((System.Drawing.Image)(resources.GetObject("btnExplanation_Add.Image")));
            this.btnExplanation_Add.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnExplanation_Add.Location = new System.Drawing.Point(680, 0);
            this.btnExplanation_Add.Name = "btnExplanation_Add";
            this.btnExplanation_Add.Size = new System.Drawing.Size(88, 23);
            this.btnExplanation_Add.TabIndex = 12;
            this.btnExplanation_Add.Text = "Добавить";
            this.btnExplanation_Add.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnExplanation_Add.Click += new System.EventHandler(this.btnExplanation_Add_Click);
            // 
            // gbQuestion
            // 
            this.gbQuestion.Controls.Add(this.tbQuestion);
            this.gbQuestion.Controls.Add(this.cbSessionMember);
            this.gbQuestion.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbQuestion.Location = new System.Drawing.Point(3, 3);
            this.gbQuestion.Name = "gbQuestion";
            this.gbQuestion.Size = new System.Drawing.Size(770, 112);
            this.gbQuestion.TabIndex = 14;
            this.gbQuestion.TabStop = false;
            this.gbQuestion.Text = "Член комиссии по торгам - вопрос";
            // 
            // tbQuestion
            // 
            this.tbQuestion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbQuestion.Location = new System.Drawing.Point(3, 37);
            this.tbQuestion.MaxLength = 4000;
            this.tbQuestion.Multiline = true;
            this.tbQuestion.Name = "tbQuestion";
            this.tbQuestion.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbQuestion.Size = new System.Drawing.Size(764, 72);
            this.tbQuestion.TabIndex = 3;
            // 
            // cbSessionMember
            // 
            this.cbSessionMember.Dock = System.Windows.Forms.DockStyle.Top;
            this.cbSessionMember.Location = new System.Drawing.Point(3, 16);
            this.cbSessionMember.Name = "cbSessionMember";
            this.cbSessionMember.Size = new System.Drawing.Size(764, 21);
            this.cbSessionMember.TabIndex = 0;
            // 
            // pnlSessionTop
            // 
            this.pnlSessionTop.Controls.Add(this.sessionGroupBox);
            this.pnlSessionTop.Controls.Add(this.selectComissionSessionButton);
            this.pnlSessionTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlSessionTop.Location = new System.Drawing.Point(0, 0);
            this.pnlSessionTop.Name = "pnlSessionTop";
            this.pnlSessionTop.Size = new System.Drawing.Size(786, 48);
            this.pnlSessionTop.TabIndex = 0;
            // 
            // sessionGroupBox
            // 
            this.sessionGroupBox.Controls.Add(this.comissionSessionLabel);
            this.sessionGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sessionGroupBox.Location = new System.Drawing.Point(0, 0);
            this.sessionGroupBox.Name = "sessionGroupBox";
            this.sessionGroupBox.Size = new System.Drawing.Size(698, 48);
            this.sessionGroupBox.TabIndex = 13;
            this.sessionGroupBox.TabStop = false;
            this.sessionGroupBox.Text = "Заседание комиссии";
            // 
            // comissionSessionLabel
            // 
            this.comissionSessionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comissionSessionLabel.Location = new System.Drawing.Point(3, 16);
            this.comissionSessionLabel.Name = "comissionSessionLabel";
            this.comissionSessionLabel.Size = new System.Drawing.Size(692, 29);
            this.comissionSessionLabel.TabIndex = 2;
            this.comissionSessionLabel.Text = "(заседание комиссии не выбрано)";
            this.comissionSessionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // selectComissionSessionButton
            // 
            this.selectComissionSessionButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.selectComissionSessionButton.Image = ((System.Drawing.Image)(resources.GetObject("selectComissionSessionButton.Image")));
            this.selectComissionSessionButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.selectComissionSessionButton.Location = new System.Drawing.Point(698, 0);
            this.selectComissionSessionButton.Name = "selectComissionSessionButton";
            this.selectComissionSessionButton.Size = new System.Drawing.Size(88, 48);
            this.selectComissionSessionButton.TabIndex = 0;
            this.selectComissionSessionButton.Text = "Выбрать заседание";
            this.selectComissionSessionButton.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.selectComissionSessionButton.Click += new System.EventHandler(this.selectComissionSessionButton_Click);
            // 
            // searchStringControl
            // 
            this.searchStringControl.AutoApplyInterval = 3000;
            this.searchStringControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.searchStringControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.searchStringControl.Friend = this.dgMembers_WorkGroup;
            this.searchStringControl.InitialText = "";
            this.searchStringControl.Location = new System.Drawing.Point(0, 0);
            this.searchStringControl.Name = "searchStringControl";
            this.searchStringControl.Size = new System.Drawing.Size(460, 25);
            this.searchStringControl.TabIndex = 8;
            this.searchStringControl.Apply += new System.EventHandler(this.searchStringControl_Apply);
            // 
            // CommissionMembersForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(794, 579);
            this.Controls.Add(this.tabcComission);
            this.Controls.Add(this.toolBarPanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "CommissionMembersForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Комиссии по торгам";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.CommissionMembers_Closing);
            this.Load += new System.EventHandler(this.CommissionMembers_Load);
            this.toolBarPanel.ResumeLayout(false);
            this.tabcComission.ResumeLayout(false);
            this.tabpCompWorkGroup.ResumeLayout(false);
            this.pnlCompWorkGroup_Fill.ResumeLayout(false);
            this.pnlCompWorkGroup_Right.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgComissionCompetition)).EndInit();
            this.pnlCompWorkGroup_Center.ResumeLayout(false);
            this.pnlCompWorkGroup_Left.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgMembers_WorkGroup)).EndInit();
            this.pnlCompWorkGroup_Top.ResumeLayout(false);
            this.selectSamplePanel.ResumeLayout(false);
            this.tabpSessions.ResumeLayout(false);
            this.sessionsTabControl.ResumeLayout(false);
            this.tabpSessionMembers.ResumeLayout(false);
            this.pnlSession_Right.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgSessionMembers)).EndInit();
            this.pnlSessionMembersEdit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgComissionCompetition_Session)).EndInit();
            this.tabpRepresentative.ResumeLayout(false);
            this.pnlRepresentative_Fill.ResumeLayout(false);
            this.pnlRepresentative_Right.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgRepresentative)).EndInit();
            this.pnlRepresentative_Center.ResumeLayout(false);
            this.pnlRepresentative_Left.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgCandidates)).EndInit();
            this.tabpExplanation.ResumeLayout(false);
            this.pnlExplanation_Fill.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgExplanation)).EndInit();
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

        #endregion
    }
}
