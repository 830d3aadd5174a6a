namespace Velvotra.Common
{
	partial class SubstantiationSourceForm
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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.fileRadioButton = new System.Windows.Forms.RadioButton();
			this.urlRadioButton = new System.Windows.Forms.RadioButton();
			this.browseFileButton = new System.Windows.Forms.Button();
			this.pathTextBox = new System.Windows.Forms.TextBox();
			this.acceptButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.nameLabel = new System.Windows.Forms.Label();
			this.nameTextBox = new System.Windows.Forms.TextBox();
			this.pathLabel = new System.Windows.Forms.Label();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.typeComboBox = new System.Windows.Forms.ComboBox();
			this.typeLabel = new System.Windows.Forms.Label();
			this.sourceGroupBox = new System.Windows.Forms.GroupBox();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.sourceGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// fileRadioButton
			// 
			this.fileRadioButton.AutoSize = true;
			this.fileRadioButton.Checked = true;
			this.fileRadioButton.Location = new System.Drawing.Point(10, 19);
			this.fileRadioButton.Name = "fileRadioButton";
			this.fileRadioButton.Size = new System.Drawing.Size(76, 17);
			this.fileRadioButton.TabIndex = 1;
			this.fileRadioButton.TabStop = true;
			this.fileRadioButton.Text = "Документ";
			this.fileRadioButton.UseVisualStyleBackColor = true;
			this.fileRadioButton.CheckedChanged += new System.EventHandler(this.fileRadioButton_CheckedChanged);
			// 
			// urlRadioButton
			// 
			this.urlRadioButton.AutoSize = true;
			this.urlRadioButton.Location = new System.Drawing.Point(109, 19);
			this.urlRadioButton.Name = "urlRadioButton";
			this.urlRadioButton.Size = new System.Drawing.Size(177, 17);
			this.urlRadioButton.TabIndex = 0;
			this.urlRadioButton.Text = "Ссылка на интернет источник";
			this.urlRadioButton.UseVisualStyleBackColor = true;
			this.urlRadioButton.CheckedChanged += new System.EventHandler(this.urlRadioButton_CheckedChanged);
			// 
			// browseFileButton
			// 
			this.browseFileButton.Image = global::Velvotra.Common.Properties.Resources.folderOpen_16x16;
			this.browseFileButton.Location = new System.Drawing.Point(440, 115);
			this.browseFileButton.Name = "browseFileButton";
			this.browseFileButton.Size = new System.Drawing.Size(26, 22);
			this.browseFileButton.TabIndex = 1;
			this.browseFileButton.UseVisualStyleBackColor = true;
			this.browseFileButton.Click += new System.EventHandler(this.browseFileButton_Click);
			// 
			// pathTextBox
			// 
			this.pathTextBox.Location = new System.Drawing.Point(136, 116);
			this.pathTextBox.Name = "pathTextBox";
			this.pathTextBox.ReadOnly = true;
			this.pathTextBox.Size = new System.Drawing.Size(300, 20);
			this.pathTextBox.TabIndex = 0;
			// 
			// acceptButton
			// 
			this.acceptButton.Location = new System.Drawing.Point(310, 152);
			this.acceptButton.Name = "acceptButton";
			this.acceptButton.Size = new System.Drawing.Size(75, 23);
			this.acceptButton.TabIndex = 2;
			this.acceptButton.Text = "Добавить";
			this.acceptButton.UseVisualStyleBackColor = true;
			this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(391, 152);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Отмена";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// nameLabel
			// 
			this.nameLabel.AutoSize = true;
			this.nameLabel.Location = new System.Drawing.Point(88, 93);
			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Size = new System.Drawing.Size(42, 13);
			this.nameLabel.TabIndex = 4;
			this.nameLabel.Text = "Метод:";
			// 
			// nameTextBox
			// 
			this.nameTextBox.Location = new System.Drawing.Point(136, 90);
			this.nameTextBox.Name = "nameTextBox";
			this.nameTextBox.Size = new System.Drawing.Size(330, 20);
			this.nameTextBox.TabIndex = 5;
			// 
			// pathLabel
			// 
			this.pathLabel.AutoSize = true;
			this.pathLabel.Location = new System.Drawing.Point(53, 120);
			this.pathLabel.Name = "pathLabel";
			this.pathLabel.Size = new System.Drawing.Size(77, 13);
			this.pathLabel.TabIndex = 2;
			this.pathLabel.Text = "Путь к файлу:";
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// typeComboBox
			// 
			this.typeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.typeComboBox.FormattingEnabled = true;
			this.typeComboBox.Location = new System.Drawing.Point(136, 63);
			this.typeComboBox.Name = "typeComboBox";
			this.typeComboBox.Size = new System.Drawing.Size(330, 21);
			this.typeComboBox.TabIndex = 5;
			this.typeComboBox.SelectedIndexChanged += new System.EventHandler(this.sourceAliasComboBox_SelectedIndexChanged);
			// 
			// typeLabel
			// 
			this.typeLabel.AutoSize = true;
			this.typeLabel.Location = new System.Drawing.Point(61, 66);
			this.typeLabel.Name = "typeLabel";
			this.typeLabel.Size = new System.Drawing.Size(69, 13);
			this.typeLabel.TabIndex = 4;
			this.typeLabel.Text = "Тип метода:";
			// 
			// sourceGroupBox
			// 
			this.sourceGroupBox.Controls.Add(this.urlRadioButton);
			this.sourceGroupBox.Controls.Add(this.fileRadioButton);
			this.sourceGroupBox.Location = new System.Drawing.Point(8, 6);
			this.sourceGroupBox.Name = "sourceGroupBox";
			this.sourceGroupBox.Size = new System.Drawing.Size(458, 51);
			this.sourceGroupBox.TabIndex = 6;
			this.sourceGroupBox.TabStop = false;
			this.sourceGroupBox.Text = "Источник";
			// 
			// SubstantiationSourceForm
			// 
			this.AcceptButton = this.acceptButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(475, 187);
			this.Controls.Add(this.sourceGroupBox);
			this.Controls.Add(this.pathLabel);
			this.Controls.Add(this.pathTextBox);
			this.Controls.Add(this.browseFileButton);
			this.Controls.Add(this.nameLabel);
			this.Controls.Add(this.typeComboBox);
			this.Controls.Add(this.nameTextBox);
			this.Controls.Add(this.typeLabel);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.acceptButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "SubstantiationSourceForm";
			this.Text = "Выбор метода";
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.sourceGroupBox.ResumeLayout(false);
			this.sourceGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.RadioButton fileRadioButton;
		private System.Windows.Forms.RadioButton urlRadioButton;
		private System.Windows.Forms.Button browseFileButton;
		private System.Windows.Forms.TextBox pathTextBox;
		private System.Windows.Forms.Button acceptButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label nameLabel;
		private System.Windows.Forms.TextBox nameTextBox;
		private System.Windows.Forms.Label pathLabel;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.Windows.Forms.ComboBox typeComboBox;
		private System.Windows.Forms.Label typeLabel;
		private System.Windows.Forms.GroupBox sourceGroupBox;
	}
}
