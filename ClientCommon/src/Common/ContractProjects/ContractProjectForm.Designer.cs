namespace Velvotra.Common.ContractProjects {
    partial class ContractProjectForm {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContractProjectForm));
            this.candidateNameLabel = new System.Windows.Forms.Label();
            this.CandidateLinkLabel = new System.Windows.Forms.LinkLabel();
            this.sumLabel = new System.Windows.Forms.Label();
            this.priceTextBox = new System.Windows.Forms.TextBox();
            this.docsGroupBox = new System.Windows.Forms.GroupBox();
            this.documentsListView = new System.Windows.Forms.ListView();
            this.nameColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.typeColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.docToolStrip = new System.Windows.Forms.ToolStrip();
            this.openDocumentButton = new System.Windows.Forms.ToolStripButton();
            this.addDocumentButton = new System.Windows.Forms.ToolStripButton();
            this.deleteDocumentButton = new System.Windows.Forms.ToolStripButton();
            this.closeButton = new System.Windows.Forms.Button();
            this.ETPtoolStrip = new System.Windows.Forms.ToolStrip();
            this.sendToEtpButton = new System.Windows.Forms.ToolStripButton();
            this.jumpToEtpButton = new System.Windows.Forms.ToolStripButton();
            this.saveButton = new System.Windows.Forms.ToolStripButton();
            this.CandidatePanel = new System.Windows.Forms.Panel();
            this.BottomPanel = new System.Windows.Forms.Panel();
            this.docsPanel = new System.Windows.Forms.Panel();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.docsGroupBox.SuspendLayout();
            this.docToolStrip.SuspendLayout();
            this.ETPtoolStrip.SuspendLayout();
            this.CandidatePanel.SuspendLayout();
            this.BottomPanel.SuspendLayout();
            this.docsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // candidateNameLabel
            // 
            this.candidateNameLabel.AutoSize = true;
            this.candidateNameLabel.Location = new System.Drawing.Point(9, 11);
            this.candidateNameLabel.Name = "candidateNameLabel";
            this.candidateNameLabel.Size = new System.Drawing.Size(58, 13);
            this.candidateNameLabel.TabIndex = 3;
            this.candidateNameLabel.Text = "Участник:";
            // 
            // CandidateLinkLabel
            // 
            this.CandidateLinkLabel.AutoSize = true;
            this.CandidateLinkLabel.Location = new System.Drawing.Point(73, 11);
            this.CandidateLinkLabel.Name = "CandidateLinkLabel";
            this.CandidateLinkLabel.Size = new System.Drawing.Size(83, 13);
            this.CandidateLinkLabel.TabIndex = 4;
            this.CandidateLinkLabel.TabStop = true;
            this.CandidateLinkLabel.Text = "CandidateName";
            this.CandidateLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.CandidateLinkLabel_LinkClicked);
            // 
            // sumLabel
            // 
            this.sumLabel.AutoSize = true;
            this.sumLabel.Location = new System.Drawing.Point(9, 36);
            this.sumLabel.Name = "sumLabel";
            this.sumLabel.Size = new System.Drawing.Size(44, 13);
            this.sumLabel.TabIndex = 6;
            this.sumLabel.Text = "Сумма:";
            // 
            // priceTextBox
            // 
            this.priceTextBox.Location = new System.Drawing.Point(76, 36);
            this.priceTextBox.Name = "priceTextBox";
            this.priceTextBox.Size = new System.Drawing.Size(110, 20);
            this.priceTextBox.TabIndex = 7;
            this.priceTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.priceTextBox_Validating);
            this.priceTextBox.Validated += new System.EventHandler(this.priceTextBox_Validated);
            // 
            // docsGroupBox
            // 
            this.docsGroupBox.Controls.Add(this.documentsListView);
            this.docsGroupBox.Controls.Add(this.docToolStrip);
            this.docsGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.docsGroupBox.Location = new System.Drawing.Point(0, 0);
            this.docsGroupBox.Name = "docsGroupBox";
            this.docsGroupBox.Size = new System.Drawing.Size(643, 347);
            this.docsGroupBox.TabIndex = 8;
            this.docsGroupBox.TabStop = false;
            this.docsGroupBox.Text = "Документы";
            // 
            // documentsListView
            // 
            this.documentsListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.nameColumnHeader,
            this.typeColumnHeader});
            this.documentsListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.documentsListView.FullRowSelect = true;
            this.documentsListView.GridLines = true;
            this.documentsListView.Location = new System.Drawing.Point(3, 41);
            this.documentsListView.MultiSelect = false;
            this.documentsListView.Name = "documentsListView";
            this.documentsListView.ShowItemToolTips = true;
            this.documentsListView.Size = new System.Drawing.Size(637, 303);
            this.documentsListView.TabIndex = 13;
            this.documentsListView.UseCompatibleStateImageBehavior = false;
            this.documentsListView.View = System.Windows.Forms.View.Details;
            this.documentsListView.ItemActivate += new System.EventHandler(this.documentsListView_ItemActivate);
            this.documentsListView.SelectedIndexChanged += new System.EventHandler(this.documentsListView_SelectedIndexChanged);
            this.documentsListView.SizeChanged += new System.EventHandler(this.documentsListView_SizeChanged);
            // 
            // nameColumnHeader
            // 
            this.nameColumnHeader.DisplayIndex = 1;
            this.nameColumnHeader.Text = "Название";
            this.nameColumnHeader.Width = 456;
            // 
            // typeColumnHeader
            // 
            this.typeColumnHeader.DisplayIndex = 0;
            this.typeColumnHeader.Text = "Тип";
            this.typeColumnHeader.Width = 176;
            // 
            // docToolStrip
            // 
            this.docToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openDocumentButton,
            this.addDocumentButton,
            this.deleteDocumentButton});
            this.docToolStrip.Location = new System.Drawing.Point(3, 16);
            this.docToolStrip.Name = "docToolStrip";
            this.docToolStrip.Size = new System.Drawing.Size(637, 25);
            this.docToolStrip.TabIndex = 12;
            this.docToolStrip.Text = "toolStrip1";
            // 
            // openDocumentButton
            // 
            this.openDocumentButton.Enabled = false;
            this.openDocumentButton.Image = global::Velvotra.Common.Properties.Resources.folderOpen_16x16;
            this.openDocumentButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.openDocumentButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.openDocumentButton.Name = "openDocumentButton";
            this.openDocumentButton.Size = new System.Drawing.Size(74, 22);
            this.openDocumentButton.Tag = "";
            this.openDocumentButton.Text = "Открыть";
            this.openDocumentButton.Click += new System.EventHandler(this.openDocumentButton_Click);
            // 
            // addDocumentButton
            // 
            this.addDocumentButton.Image = global::Velvotra.Common.Properties.Resources.@add;
            this.addDocumentButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.addDocumentButton.Name = "addDocumentButton";
            this.addDocumentButton.Size = new System.Drawing.Size(79, 22);
            this.addDocumentButton.Text = "Добавить";
            this.addDocumentButton.Click += new System.EventHandler(this.addDocumentButton_Click);
            // 
            // deleteDocumentButton
            // 
            this.deleteDocumentButton.Enabled = false;
            this.deleteDocumentButton.Image = global::Velvotra.Common.Properties.Resources.delete;
            this.deleteDocumentButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.deleteDocumentButton.Name = "deleteDocumentButton";
            this.deleteDocumentButton.Size = new System.Drawing.Size(71, 22);
            this.deleteDocumentButton.Text = "Удалить";
            this.deleteDocumentButton.Click += new System.EventHandler(this.deleteDocumentButton_Click);
            // 
            // closeButton
            // 
            this.closeButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.closeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.closeButton.Location = new System.Drawing.Point(556, 11);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(75, 23);
            this.closeButton.TabIndex = 9;
            this.closeButton.Text = "Закрыть";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // ETPtoolStrip
            // 
            this.ETPtoolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sendToEtpButton,
            this.jumpToEtpButton,
            this.saveButton});
            this.ETPtoolStrip.Location = new System.Drawing.Point(0, 0);
            this.ETPtoolStrip.Name = "ETPtoolStrip";
            this.ETPtoolStrip.Size = new System.Drawing.Size(643, 25);
            this.ETPtoolStrip.TabIndex = 10;
            this.ETPtoolStrip.Text = "toolStrip2";
            // 
            // sendToEtpButton
            // 
            this.sendToEtpButton.Image = global::Velvotra.Common.Properties.Resources.upload_16x16;
            this.sendToEtpButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.sendToEtpButton.Name = "sendToEtpButton";
            this.sendToEtpButton.Size = new System.Drawing.Size(126, 22);
            this.sendToEtpButton.Text = "Выгрузить на ЭТП";
            this.sendToEtpButton.Click += new System.EventHandler(this.uploadETPToolStripButton_Click);
            // 
            // jumpToEtpButton
            // 
            this.jumpToEtpButton.Image = ((System.Drawing.Image)(resources.GetObject("jumpToEtpButton.Image")));
            this.jumpToEtpButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.jumpToEtpButton.Name = "jumpToEtpButton";
            this.jumpToEtpButton.Size = new System.Drawing.Size(116, 22);
            this.jumpToEtpButton.Text = "Перейти на ЭТП";
            this.jumpToEtpButton.Click += new System.EventHandler(this.jumpToEtpButton_Click);
            // 
            // saveButton
            // 
            this.saveButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.saveButton.Image = global::Velvotra.Common.Properties.Resources.save;
            this.saveButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(85, 22);
            this.saveButton.Text = "Сохранить";
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // CandidatePanel
            // 
            this.CandidatePanel.Controls.Add(this.candidateNameLabel);
            this.CandidatePanel.Controls.Add(this.CandidateLinkLabel);
            this.CandidatePanel.Controls.Add(this.sumLabel);
            this.CandidatePanel.Controls.Add(this.priceTextBox);
            this.CandidatePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.CandidatePanel.Location = new System.Drawing.Point(0, 25);
            this.CandidatePanel.Name = "CandidatePanel";
            this.CandidatePanel.Size = new System.Drawing.Size(643, 66);
            this.CandidatePanel.TabIndex = 11;
            // 
            // BottomPanel
            // 
            this.BottomPanel.Controls.Add(this.closeButton);
            this.BottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.BottomPanel.Location = new System.Drawing.Point(0, 438);
            this.BottomPanel.Name = "BottomPanel";
            this.BottomPanel.Size = new System.Drawing.Size(643, 46);
            this.BottomPanel.TabIndex = 12;
            // 
            // docsPanel
            // 
            this.docsPanel.Controls.Add(this.docsGroupBox);
            this.docsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.docsPanel.Location = new System.Drawing.Point(0, 91);
            this.docsPanel.Name = "docsPanel";
            this.docsPanel.Size = new System.Drawing.Size(643, 347);
            this.docsPanel.TabIndex = 13;
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // ContractProjectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.closeButton;
            this.ClientSize = new System.Drawing.Size(643, 484);
            this.Controls.Add(this.docsPanel);
            this.Controls.Add(this.BottomPanel);
            this.Controls.Add(this.CandidatePanel);
            this.Controls.Add(this.ETPtoolStrip);
            this.MinimumSize = new System.Drawing.Size(360, 300);
            this.Name = "ContractProjectForm";
            this.Text = "Проект контракта: ";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ContractProjectForm_FormClosed);
            this.Load += new System.EventHandler(this.ContractProjectForm_Load);
            this.docsGroupBox.ResumeLayout(false);
            this.docsGroupBox.PerformLayout();
            this.docToolStrip.ResumeLayout(false);
            this.docToolStrip.PerformLayout();
            this.ETPtoolStrip.ResumeLayout(false);
            this.ETPtoolStrip.PerformLayout();
            this.CandidatePanel.ResumeLayout(false);
            this.CandidatePanel.PerformLayout();
            this.BottomPanel.ResumeLayout(false);
            this.docsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label candidateNameLabel;
        private System.Windows.Forms.LinkLabel CandidateLinkLabel;
        private System.Windows.Forms.Label sumLabel;
        private System.Windows.Forms.TextBox priceTextBox;
        private System.Windows.Forms.GroupBox docsGroupBox;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.ToolStrip docToolStrip;
        private System.Windows.Forms.ToolStripButton openDocumentButton;
        private System.Windows.Forms.ToolStripButton addDocumentButton;
        private System.Windows.Forms.ToolStripButton deleteDocumentButton;
        private System.Windows.Forms.ListView documentsListView;
        private System.Windows.Forms.ColumnHeader typeColumnHeader;
        private System.Windows.Forms.ColumnHeader nameColumnHeader;
        private System.Windows.Forms.ToolStrip ETPtoolStrip;
        private System.Windows.Forms.ToolStripButton sendToEtpButton;
        private System.Windows.Forms.ToolStripButton jumpToEtpButton;
        private System.Windows.Forms.ToolStripButton saveButton;
        private System.Windows.Forms.Panel CandidatePanel;
        private System.Windows.Forms.Panel BottomPanel;
        private System.Windows.Forms.Panel docsPanel;
        private System.Windows.Forms.ErrorProvider errorProvider;
    }
}
