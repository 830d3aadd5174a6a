namespace Velvotra.Common.ContractProjects
{
    partial class ContractProjectsList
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
            this.contractsDataGridView = new System.Windows.Forms.DataGridView();
            this.idColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.oosIdColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.customerColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.subjectColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StatusColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.filtersPanel = new System.Windows.Forms.Panel();
            this.statusFilterComboBox = new System.Windows.Forms.ComboBox();
            this.statusFilterLabel = new System.Windows.Forms.Label();
            this.contractSubjectFilterTextBox = new System.Windows.Forms.TextBox();
            this.competitionCodeFilterTextBox = new System.Windows.Forms.TextBox();
            this.oosCompetitionCodeFilterTextBox = new System.Windows.Forms.TextBox();
            this.subjectFilterLabel = new System.Windows.Forms.Label();
            this.oosCompetitionIdFilterLabel = new System.Windows.Forms.Label();
            this.competitionIdFilterLabel = new System.Windows.Forms.Label();
            this.actionsPanel = new System.Windows.Forms.Panel();
            this.refreshButton = new System.Windows.Forms.Button();
            this.jumpToCompetitionButton = new System.Windows.Forms.Button();
            this.sendToETPButton = new System.Windows.Forms.Button();
            this.editContractButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.contractsDataGridView)).BeginInit();
            this.filtersPanel.SuspendLayout();
            this.actionsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // contractsDataGridView
            // 
            this.contractsDataGridView.AllowUserToAddRows = false;
            this.contractsDataGridView.AllowUserToDeleteRows = false;
            this.contractsDataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.contractsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.contractsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.idColumn,
            this.oosIdColumn,
            this.customerColumn,
            this.subjectColumn,
            this.StatusColumn});
            this.contractsDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contractsDataGridView.Location = new System.Drawing.Point(0, 115);
            this.contractsDataGridView.MultiSelect = false;
            this.contractsDataGridView.Name = "contractsDataGridView";
            this.contractsDataGridView.ReadOnly = true;
            this.contractsDataGridView.Size = new System.Drawing.Size(797, 425);
            this.contractsDataGridView.TabIndex = 0;
            this.contractsDataGridView.RowEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.contractsDataGridView_RowEnter);
            // 
            // idColumn
            // 
            this.idColumn.DataPropertyName = "CompetitionCode";
            this.idColumn.HeaderText = "№ аукциона";
            this.idColumn.Name = "idColumn";
            this.idColumn.ReadOnly = true;
            // 
            // oosIdColumn
            // 
            this.oosIdColumn.DataPropertyName = "OosCompetitionCode";
            this.oosIdColumn.HeaderText = "№ аукциона на ЕИС";
            this.oosIdColumn.Name = "oosIdColumn";
            this.oosIdColumn.ReadOnly = true;
            // 
            // customerColumn
            // 
            this.customerColumn.DataPropertyName = "CustomerName";
            this.customerColumn.HeaderText = "Заказчик";
            this.customerColumn.Name = "customerColumn";
            this.customerColumn.ReadOnly = true;
            // 
            // subjectColumn
            // 
            this.subjectColumn.DataPropertyName = "Subject";
            this.subjectColumn.HeaderText = "Предмет контракта";
            this.subjectColumn.Name = "subjectColumn";
            this.subjectColumn.ReadOnly = true;
            // 
            // StatusColumn
            // 
            this.StatusColumn.DataPropertyName = "Status";
            this.StatusColumn.HeaderText = "Статус";
            this.StatusColumn.Name = "StatusColumn";
            this.StatusColumn.ReadOnly = true;
            // 
            // filtersPanel
            // 
            this.filtersPanel.Controls.Add(this.statusFilterComboBox);
            this.filtersPanel.Controls.Add(this.statusFilterLabel);
            this.filtersPanel.Controls.Add(this.contractSubjectFilterTextBox);
            this.filtersPanel.Controls.Add(this.competitionCodeFilterTextBox);
            this.filtersPanel.Controls.Add(this.oosCompetitionCodeFilterTextBox);
            this.filtersPanel.Controls.Add(this.subjectFilterLabel);
            this.filtersPanel.Controls.Add(this.oosCompetitionIdFilterLabel);
            this.filtersPanel.Controls.Add(this.competitionIdFilterLabel);
            this.filtersPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.filtersPanel.Location = new System.Drawing.Point(0, 0);
            this.filtersPanel.Name = "filtersPanel";
            this.filtersPanel.Size = new System.Drawing.Size(797, 115);
            this.filtersPanel.TabIndex = 1;
            // 
            // statusFilterComboBox
            // 
            this.statusFilterComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.statusFilterComboBox.FormattingEnabled = true;
            this.statusFilterComboBox.Location = new System.Drawing.Point(138, 84);
            this.statusFilterComboBox.Name = "statusFilterComboBox";
            this.statusFilterComboBox.Size = new System.Drawing.Size(166, 21);
            this.statusFilterComboBox.TabIndex = 24;
            // 
            // statusFilterLabel
            // 
            this.statusFilterLabel.AutoSize = true;
            this.statusFilterLabel.Location = new System.Drawing.Point(8, 89);
            this.statusFilterLabel.Name = "statusFilterLabel";
            this.statusFilterLabel.Size = new System.Drawing.Size(99, 13);
            this.statusFilterLabel.TabIndex = 23;
            this.statusFilterLabel.Text = "Статус контракта:";
            // 
            // contractSubjectFilterTextBox
            // 
            this.contractSubjectFilterTextBox.Location = new System.Drawing.Point(138, 58);
            this.contractSubjectFilterTextBox.Name = "contractSubjectFilterTextBox";
            this.contractSubjectFilterTextBox.Size = new System.Drawing.Size(166, 20);
            this.contractSubjectFilterTextBox.TabIndex = 22;
            // 
            // competitionCodeFilterTextBox
            // 
            this.competitionCodeFilterTextBox.Location = new System.Drawing.Point(138, 5);
            this.competitionCodeFilterTextBox.Name = "competitionCodeFilterTextBox";
            this.competitionCodeFilterTextBox.Size = new System.Drawing.Size(166, 20);
            this.competitionCodeFilterTextBox.TabIndex = 4;
            // 
            // oosCompetitionCodeFilterTextBox
            // 
            this.oosCompetitionCodeFilterTextBox.Location = new System.Drawing.Point(138, 32);
            this.oosCompetitionCodeFilterTextBox.Name = "oosCompetitionCodeFilterTextBox";
            this.oosCompetitionCodeFilterTextBox.Size = new System.Drawing.Size(166, 20);
            this.oosCompetitionCodeFilterTextBox.TabIndex = 3;
            // 
            // subjectFilterLabel
            // 
            this.subjectFilterLabel.AutoSize = true;
            this.subjectFilterLabel.Location = new System.Drawing.Point(8, 62);
            this.subjectFilterLabel.Name = "subjectFilterLabel";
            this.subjectFilterLabel.Size = new System.Drawing.Size(110, 13);
            this.subjectFilterLabel.TabIndex = 2;
            this.subjectFilterLabel.Text = "Предмет контракта:";
            // 
            // oosCompetitionIdFilterLabel
            // 
            this.oosCompetitionIdFilterLabel.AutoSize = true;
            this.oosCompetitionIdFilterLabel.Location = new System.Drawing.Point(8, 35);
            this.oosCompetitionIdFilterLabel.Name = "oosCompetitionIdFilterLabel";
            this.oosCompetitionIdFilterLabel.Size = new System.Drawing.Size(127, 13);
            this.oosCompetitionIdFilterLabel.TabIndex = 1;
            this.oosCompetitionIdFilterLabel.Text = "Номер аукциона на ЕИС:";
            // 
            // competitionIdFilterLabel
            // 
            this.competitionIdFilterLabel.AutoSize = true;
            this.competitionIdFilterLabel.Location = new System.Drawing.Point(8, 8);
            this.competitionIdFilterLabel.Name = "competitionIdFilterLabel";
            this.competitionIdFilterLabel.Size = new System.Drawing.Size(94, 13);
            this.competitionIdFilterLabel.TabIndex = 0;
            this.competitionIdFilterLabel.Text = "Номер аукциона:";
            // 
            // actionsPanel
            // 
            this.actionsPanel.Controls.Add(this.refreshButton);
            this.actionsPanel.Controls.Add(this.jumpToCompetitionButton);
            this.actionsPanel.Controls.Add(this.sendToETPButton);
            this.actionsPanel.Controls.Add(this.editContractButton);
            this.actionsPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.actionsPanel.Location = new System.Drawing.Point(797, 0);
            this.actionsPanel.Name = "actionsPanel";
            this.actionsPanel.Size = new System.Drawing.Size(172, 540);
            this.actionsPanel.TabIndex = 2;
            // 
            // refreshButton
            // 
            this.refreshButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.refreshButton.Image = global::Velvotra.Common.Properties.Resources.refresh;
            this.refreshButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.refreshButton.Location = new System.Drawing.Point(6, 8);
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Size = new System.Drawing.Size(160, 23);
            this.refreshButton.TabIndex = 3;
            this.refreshButton.Text = "Обновить";
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
            // 
            // jumpToCompetitionButton
            // 
            this.jumpToCompetitionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.jumpToCompetitionButton.Location = new System.Drawing.Point(6, 188);
            this.jumpToCompetitionButton.Name = "jumpToCompetitionButton";
            this.jumpToCompetitionButton.Size = new System.Drawing.Size(160, 23);
            this.jumpToCompetitionButton.TabIndex = 2;
            this.jumpToCompetitionButton.Text = "Перейти к торгам";
            this.jumpToCompetitionButton.UseVisualStyleBackColor = true;
            this.jumpToCompetitionButton.Click += new System.EventHandler(this.jumpToCompetitionButton_Click);
            // 
            // sendToETPButton
            // 
            this.sendToETPButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.sendToETPButton.Location = new System.Drawing.Point(6, 145);
            this.sendToETPButton.Name = "sendToETPButton";
            this.sendToETPButton.Size = new System.Drawing.Size(160, 23);
            this.sendToETPButton.TabIndex = 1;
            this.sendToETPButton.Text = "Выгрузить на ЭТП";
            this.sendToETPButton.UseVisualStyleBackColor = true;
            this.sendToETPButton.Click += new System.EventHandler(this.sendToETPButton_Click);
            // 
            // editContractButton
            // 
            this.editContractButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.editContractButton.Image = global::Velvotra.Common.Properties.Resources.edit;
            this.editContractButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.editContractButton.Location = new System.Drawing.Point(6, 116);
            this.editContractButton.Name = "editContractButton";
            this.editContractButton.Size = new System.Drawing.Size(160, 23);
            this.editContractButton.TabIndex = 0;
            this.editContractButton.Text = "Редактировать";
            this.editContractButton.UseVisualStyleBackColor = true;
            this.editContractButton.Click += new System.EventHandler(this.editContractButton_Click);
            // 
            // ContractProjectsList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.contractsDataGridView);
            this.Controls.Add(this.filtersPanel);
            this.Controls.Add(this.actionsPanel);
            this.Name = "ContractProjectsList";
            this.Size = new System.Drawing.Size(969, 540);
            this.Load += new System.EventHandler(this.ContractProjectsList_Load);
            ((System.ComponentModel.ISupportInitialize)(this.contractsDataGridView)).EndInit();
            this.filtersPanel.ResumeLayout(false);
            this.filtersPanel.PerformLayout();
            this.actionsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView contractsDataGridView;
        private System.Windows.Forms.Panel filtersPanel;
        private System.Windows.Forms.Panel actionsPanel;
        private System.Windows.Forms.Button editContractButton;
        private System.Windows.Forms.Button sendToETPButton;
        private System.Windows.Forms.Button jumpToCompetitionButton;
        private System.Windows.Forms.Button refreshButton;
        private System.Windows.Forms.Label competitionIdFilterLabel;
        private System.Windows.Forms.Label oosCompetitionIdFilterLabel;
        private System.Windows.Forms.Label subjectFilterLabel;
        private System.Windows.Forms.TextBox competitionCodeFilterTextBox;
        private System.Windows.Forms.TextBox oosCompetitionCodeFilterTextBox;
        private System.Windows.Forms.TextBox contractSubjectFilterTextBox;
        private System.Windows.Forms.ComboBox statusFilterComboBox;
        private System.Windows.Forms.Label statusFilterLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn idColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn oosIdColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn customerColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn subjectColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn StatusColumn;
    }
}
