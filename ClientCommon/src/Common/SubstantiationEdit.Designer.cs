namespace Velvotra.Common {
	partial class SubstantiationEdit {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.sumLabel = new System.Windows.Forms.Label();
			this.sumTextBox = new System.Windows.Forms.TextBox();
			this.candidateNameLabel = new System.Windows.Forms.Label();
			this.candidateNameTextBox = new System.Windows.Forms.TextBox();
			this.productName = new System.Windows.Forms.Label();
			this.productNameTextBox = new System.Windows.Forms.TextBox();
			this.innLabel = new System.Windows.Forms.Label();
			this.innTextBox = new System.Windows.Forms.TextBox();
			this.dateLabel = new System.Windows.Forms.Label();
			this.dateDTP = new System.Windows.Forms.DateTimePicker();
			this.substantiationSourseLabel = new System.Windows.Forms.Label();
			this.sourseTextBox = new System.Windows.Forms.TextBox();
			this.addSourseButton = new System.Windows.Forms.Button();
			this.deleteSourseButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.candidateGroupBox = new System.Windows.Forms.GroupBox();
			this.chooseCandidateButton = new System.Windows.Forms.Button();
			this.productGroupBox = new System.Windows.Forms.GroupBox();
			this.chooseProductButton = new System.Windows.Forms.Button();
			this.substantiationGroupBox = new System.Windows.Forms.GroupBox();
			this.substantiationTypeTextBox = new System.Windows.Forms.TextBox();
			this.substantiationTypeLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.candidateGroupBox.SuspendLayout();
			this.productGroupBox.SuspendLayout();
			this.substantiationGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// sumLabel
			// 
			this.sumLabel.AutoSize = true;
			this.sumLabel.Location = new System.Drawing.Point(14, 44);
			this.sumLabel.Name = "sumLabel";
			this.sumLabel.Size = new System.Drawing.Size(130, 26);
			this.sumLabel.TabIndex = 0;
			this.sumLabel.Text = "Сумма за ед:\r\n(товара, работы, услуги)";
			// 
			// sumTextBox
			// 
			this.sumTextBox.Location = new System.Drawing.Point(150, 50);
			this.sumTextBox.Name = "sumTextBox";
			this.sumTextBox.Size = new System.Drawing.Size(249, 20);
			this.sumTextBox.TabIndex = 3;
			this.sumTextBox.Validated += new System.EventHandler(this.sumTextBox_Validated);
			// 
			// candidateNameLabel
			// 
			this.candidateNameLabel.AutoSize = true;
			this.candidateNameLabel.Location = new System.Drawing.Point(7, 48);
			this.candidateNameLabel.Name = "candidateNameLabel";
			this.candidateNameLabel.Size = new System.Drawing.Size(140, 13);
			this.candidateNameLabel.TabIndex = 2;
			this.candidateNameLabel.Text = "Наименование участника:";
			// 
			// candidateNameTextBox
			// 
			this.candidateNameTextBox.Location = new System.Drawing.Point(150, 45);
			this.candidateNameTextBox.Name = "candidateNameTextBox";
			this.candidateNameTextBox.Size = new System.Drawing.Size(249, 20);
			this.candidateNameTextBox.TabIndex = 1;
			// 
			// productName
			// 
			this.productName.AutoSize = true;
			this.productName.Location = new System.Drawing.Point(14, 22);
			this.productName.Name = "productName";
			this.productName.Size = new System.Drawing.Size(124, 13);
			this.productName.TabIndex = 4;
			this.productName.Text = "Наименование товара:";
			// 
			// productNameTextBox
			// 
			this.productNameTextBox.Location = new System.Drawing.Point(150, 19);
			this.productNameTextBox.Name = "productNameTextBox";
			this.productNameTextBox.Size = new System.Drawing.Size(249, 20);
			this.productNameTextBox.TabIndex = 2;
			// 
			// innLabel
			// 
			this.innLabel.AutoSize = true;
			this.innLabel.Location = new System.Drawing.Point(59, 22);
			this.innLabel.Name = "innLabel";
			this.innLabel.Size = new System.Drawing.Size(88, 13);
			this.innLabel.TabIndex = 6;
			this.innLabel.Text = "ИНН участника:";
			// 
			// innTextBox
			// 
			this.innTextBox.Location = new System.Drawing.Point(150, 19);
			this.innTextBox.MaxLength = 15;
			this.innTextBox.Name = "innTextBox";
			this.innTextBox.Size = new System.Drawing.Size(249, 20);
			this.innTextBox.TabIndex = 0;
			// 
			// dateLabel
			// 
			this.dateLabel.AutoSize = true;
			this.dateLabel.Location = new System.Drawing.Point(108, 80);
			this.dateLabel.Name = "dateLabel";
			this.dateLabel.Size = new System.Drawing.Size(36, 13);
			this.dateLabel.TabIndex = 8;
			this.dateLabel.Text = "Дата:";
			// 
			// dateDTP
			// 
			this.dateDTP.Location = new System.Drawing.Point(150, 76);
			this.dateDTP.Name = "dateDTP";
			this.dateDTP.Size = new System.Drawing.Size(125, 20);
			this.dateDTP.TabIndex = 4;
			// 
			// substantiationSourseLabel
			// 
			this.substantiationSourseLabel.AutoSize = true;
			this.substantiationSourseLabel.Location = new System.Drawing.Point(102, 48);
			this.substantiationSourseLabel.Name = "substantiationSourseLabel";
			this.substantiationSourseLabel.Size = new System.Drawing.Size(42, 13);
			this.substantiationSourseLabel.TabIndex = 10;
			this.substantiationSourseLabel.Text = "Метод:";
			// 
			// sourseTextBox
			// 
			this.sourseTextBox.Enabled = false;
			this.sourseTextBox.Location = new System.Drawing.Point(150, 45);
			this.sourseTextBox.Name = "sourseTextBox";
			this.sourseTextBox.Size = new System.Drawing.Size(227, 20);
			this.sourseTextBox.TabIndex = 5;
			// 
			// addSourseButton
			// 
			this.addSourseButton.Image = global::Velvotra.Common.Properties.Resources.add;
			this.addSourseButton.Location = new System.Drawing.Point(383, 31);
			this.addSourseButton.Name = "addSourseButton";
			this.addSourseButton.Size = new System.Drawing.Size(24, 23);
			this.addSourseButton.TabIndex = 6;
			this.addSourseButton.UseVisualStyleBackColor = true;
			this.addSourseButton.Click += new System.EventHandler(this.addSourseButton_Click);
			// 
			// deleteSourseButton
			// 
			this.deleteSourseButton.Image = global::Velvotra.Common.Properties.Resources.delete;
			this.deleteSourseButton.Location = new System.Drawing.Point(411, 31);
			this.deleteSourseButton.Name = "deleteSourseButton";
			this.deleteSourseButton.Size = new System.Drawing.Size(24, 23);
			this.deleteSourseButton.TabIndex = 7;
			this.deleteSourseButton.UseVisualStyleBackColor = true;
			this.deleteSourseButton.Click += new System.EventHandler(this.deleteSourseButton_Click);
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(296, 295);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 8;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(377, 295);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 9;
			this.cancelButton.Text = "Отмена";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// candidateGroupBox
			// 
			this.candidateGroupBox.Controls.Add(this.chooseCandidateButton);
			this.candidateGroupBox.Controls.Add(this.candidateNameTextBox);
			this.candidateGroupBox.Controls.Add(this.candidateNameLabel);
			this.candidateGroupBox.Controls.Add(this.innLabel);
			this.candidateGroupBox.Controls.Add(this.innTextBox);
			this.candidateGroupBox.Location = new System.Drawing.Point(10, 210);
			this.candidateGroupBox.Name = "candidateGroupBox";
			this.candidateGroupBox.Size = new System.Drawing.Size(446, 79);
			this.candidateGroupBox.TabIndex = 12;
			this.candidateGroupBox.TabStop = false;
			this.candidateGroupBox.Text = "Участник";
			// 
			// chooseCandidateButton
			// 
			this.chooseCandidateButton.Image = global::Velvotra.Common.Properties.Resources.folderOpen_16x16;
			this.chooseCandidateButton.Location = new System.Drawing.Point(405, 27);
			this.chooseCandidateButton.Name = "chooseCandidateButton";
			this.chooseCandidateButton.Size = new System.Drawing.Size(30, 29);
			this.chooseCandidateButton.TabIndex = 7;
			this.chooseCandidateButton.UseVisualStyleBackColor = true;
			this.chooseCandidateButton.Click += new System.EventHandler(this.chooseCandidateButton_Click);
			// 
			// productGroupBox
			// 
			this.productGroupBox.Controls.Add(this.chooseProductButton);
			this.productGroupBox.Controls.Add(this.productNameTextBox);
			this.productGroupBox.Controls.Add(this.sumLabel);
			this.productGroupBox.Controls.Add(this.sumTextBox);
			this.productGroupBox.Controls.Add(this.productName);
			this.productGroupBox.Controls.Add(this.dateLabel);
			this.productGroupBox.Controls.Add(this.dateDTP);
			this.productGroupBox.Location = new System.Drawing.Point(10, 94);
			this.productGroupBox.Name = "productGroupBox";
			this.productGroupBox.Size = new System.Drawing.Size(446, 110);
			this.productGroupBox.TabIndex = 13;
			this.productGroupBox.TabStop = false;
			this.productGroupBox.Text = "Товар";
			// 
			// chooseProductButton
			// 
			this.chooseProductButton.Enabled = false;
			this.chooseProductButton.Image = global::Velvotra.Common.Properties.Resources.folderOpen_16x16;
			this.chooseProductButton.Location = new System.Drawing.Point(405, 22);
			this.chooseProductButton.Name = "chooseProductButton";
			this.chooseProductButton.Size = new System.Drawing.Size(30, 29);
			this.chooseProductButton.TabIndex = 9;
			this.chooseProductButton.UseVisualStyleBackColor = true;
			// 
			// substantiationGroupBox
			// 
			this.substantiationGroupBox.Controls.Add(this.substantiationTypeTextBox);
			this.substantiationGroupBox.Controls.Add(this.substantiationTypeLabel);
			this.substantiationGroupBox.Controls.Add(this.sourseTextBox);
			this.substantiationGroupBox.Controls.Add(this.substantiationSourseLabel);
			this.substantiationGroupBox.Controls.Add(this.addSourseButton);
			this.substantiationGroupBox.Controls.Add(this.deleteSourseButton);
			this.substantiationGroupBox.Location = new System.Drawing.Point(10, 12);
			this.substantiationGroupBox.Name = "substantiationGroupBox";
			this.substantiationGroupBox.Size = new System.Drawing.Size(446, 79);
			this.substantiationGroupBox.TabIndex = 14;
			this.substantiationGroupBox.TabStop = false;
			this.substantiationGroupBox.Text = "Источник";
			// 
			// substantiationTypeTextBox
			// 
			this.substantiationTypeTextBox.Location = new System.Drawing.Point(150, 19);
			this.substantiationTypeTextBox.Name = "substantiationTypeTextBox";
			this.substantiationTypeTextBox.ReadOnly = true;
			this.substantiationTypeTextBox.Size = new System.Drawing.Size(227, 20);
			this.substantiationTypeTextBox.TabIndex = 12;
			this.substantiationTypeTextBox.Text = "(тип не определен)";
			// 
			// substantiationTypeLabel
			// 
			this.substantiationTypeLabel.AutoSize = true;
			this.substantiationTypeLabel.Location = new System.Drawing.Point(5, 22);
			this.substantiationTypeLabel.Name = "substantiationTypeLabel";
			this.substantiationTypeLabel.Size = new System.Drawing.Size(139, 13);
			this.substantiationTypeLabel.TabIndex = 11;
			this.substantiationTypeLabel.Text = "Метод обоснования НМЦ:";
			// 
			// SubstantiationEdit
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(464, 327);
			this.Controls.Add(this.substantiationGroupBox);
			this.Controls.Add(this.productGroupBox);
			this.Controls.Add(this.candidateGroupBox);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SubstantiationEdit";
			this.Text = "Редактирование обоснования";
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.candidateGroupBox.ResumeLayout(false);
			this.candidateGroupBox.PerformLayout();
			this.productGroupBox.ResumeLayout(false);
			this.productGroupBox.PerformLayout();
			this.substantiationGroupBox.ResumeLayout(false);
			this.substantiationGroupBox.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.Label sumLabel;
		private System.Windows.Forms.TextBox sumTextBox;
		private System.Windows.Forms.Label candidateNameLabel;
		private System.Windows.Forms.TextBox candidateNameTextBox;
		private System.Windows.Forms.Label productName;
		private System.Windows.Forms.TextBox productNameTextBox;
		private System.Windows.Forms.Label innLabel;
		private System.Windows.Forms.TextBox innTextBox;
		private System.Windows.Forms.Label dateLabel;
		private System.Windows.Forms.DateTimePicker dateDTP;
		private System.Windows.Forms.Label substantiationSourseLabel;
		private System.Windows.Forms.TextBox sourseTextBox;
		private System.Windows.Forms.Button addSourseButton;
		private System.Windows.Forms.Button deleteSourseButton;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.Windows.Forms.GroupBox productGroupBox;
		private System.Windows.Forms.GroupBox candidateGroupBox;
		private System.Windows.Forms.Button chooseCandidateButton;
		private System.Windows.Forms.GroupBox substantiationGroupBox;
		private System.Windows.Forms.Label substantiationTypeLabel;
		private System.Windows.Forms.Button chooseProductButton;
		private System.Windows.Forms.TextBox substantiationTypeTextBox;
	}
}
