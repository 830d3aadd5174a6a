namespace Velvotra.Client.Operator
{
	partial class IdenticalPlaceNamesForm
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
			this.panel1 = new System.Windows.Forms.Panel();
			this.filterGroupBox = new System.Windows.Forms.GroupBox();
			this.filterTextBox = new System.Windows.Forms.TextBox();
			this.clearFilterButton = new System.Windows.Forms.Button();
			this.pBottom = new System.Windows.Forms.Panel();
			this.bCancel = new System.Windows.Forms.Button();
			this.bOK = new System.Windows.Forms.Button();
			this.lvIdenticalPlaceNames = new System.Windows.Forms.ListView();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.panel1.SuspendLayout();
			this.filterGroupBox.SuspendLayout();
			this.pBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.filterGroupBox);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(733, 62);
			this.panel1.TabIndex = 1;
			// 
			// filterGroupBox
			// 
			this.filterGroupBox.Controls.Add(this.filterTextBox);
			this.filterGroupBox.Controls.Add(this.clearFilterButton);
			this.filterGroupBox.Location = new System.Drawing.Point(4, 4);
			this.filterGroupBox.Name = "filterGroupBox";
			this.filterGroupBox.Size = new System.Drawing.Size(720, 51);
			this.filterGroupBox.TabIndex = 2;
			this.filterGroupBox.TabStop = false;
			this.filterGroupBox.Text = "Фильтр";
			// 
			// filterTextBox
			// 
			this.filterTextBox.Location = new System.Drawing.Point(6, 19);
			this.filterTextBox.Name = "filterTextBox";
			this.filterTextBox.Size = new System.Drawing.Size(682, 20);
			this.filterTextBox.TabIndex = 0;
			this.filterTextBox.TextChanged += new System.EventHandler(this.filterTextBox_TextChanged);
			// 
			// clearFilterButton
			// 
			this.clearFilterButton.AccessibleDescription = "";
			this.clearFilterButton.Location = new System.Drawing.Point(694, 19);
			this.clearFilterButton.Name = "clearFilterButton";
			this.clearFilterButton.Size = new System.Drawing.Size(20, 20);
			this.clearFilterButton.TabIndex = 1;
			this.clearFilterButton.Text = "X";
			this.clearFilterButton.UseVisualStyleBackColor = true;
			this.clearFilterButton.Click += new System.EventHandler(this.clearFilterButton_Click);
			// 
			// pBottom
			// 
			this.pBottom.Controls.Add(this.bCancel);
			this.pBottom.Controls.Add(this.bOK);
			this.pBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pBottom.Location = new System.Drawing.Point(0, 435);
			this.pBottom.Name = "pBottom";
			this.pBottom.Size = new System.Drawing.Size(733, 46);
			this.pBottom.TabIndex = 2;
			// 
			// bCancel
			// 
			this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bCancel.Location = new System.Drawing.Point(633, 11);
			this.bCancel.Name = "bCancel";
			this.bCancel.Size = new System.Drawing.Size(88, 23);
			this.bCancel.TabIndex = 4;
			this.bCancel.Text = "Отмена";
			// 
			// bOK
			// 
			this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.bOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.bOK.Location = new System.Drawing.Point(539, 11);
			this.bOK.Name = "bOK";
			this.bOK.Size = new System.Drawing.Size(88, 23);
			this.bOK.TabIndex = 3;
			this.bOK.Text = "Выбрать";
			// 
			// lvIdenticalPlaceNames
			// 
			this.lvIdenticalPlaceNames.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader2});
			this.lvIdenticalPlaceNames.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvIdenticalPlaceNames.GridLines = true;
			this.lvIdenticalPlaceNames.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.lvIdenticalPlaceNames.HideSelection = false;
			this.lvIdenticalPlaceNames.Location = new System.Drawing.Point(0, 62);
			this.lvIdenticalPlaceNames.MultiSelect = false;
			this.lvIdenticalPlaceNames.Name = "lvIdenticalPlaceNames";
			this.lvIdenticalPlaceNames.Size = new System.Drawing.Size(733, 373);
			this.lvIdenticalPlaceNames.TabIndex = 3;
			this.lvIdenticalPlaceNames.UseCompatibleStateImageBehavior = false;
			this.lvIdenticalPlaceNames.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Width = 1000;
			// 
			// IdenticalPlaceNamesForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(733, 481);
			this.Controls.Add(this.lvIdenticalPlaceNames);
			this.Controls.Add(this.pBottom);
			this.Controls.Add(this.panel1);
			this.Name = "IdenticalPlaceNamesForm";
			this.ShowIcon = false;
			this.Text = "Группа номенклатуры";
			this.panel1.ResumeLayout(false);
			this.filterGroupBox.ResumeLayout(false);
			this.filterGroupBox.PerformLayout();
			this.pBottom.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.GroupBox filterGroupBox;
		private System.Windows.Forms.TextBox filterTextBox;
		private System.Windows.Forms.Button clearFilterButton;
		private System.Windows.Forms.Panel pBottom;
		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.ListView lvIdenticalPlaceNames;
		private System.Windows.Forms.ColumnHeader columnHeader2;
	}
}
