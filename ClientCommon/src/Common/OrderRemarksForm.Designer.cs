namespace Velvotra.Common
{
	partial class OrderRemarksForm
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OrderRemarksForm));
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.addRemarkButton = new System.Windows.Forms.ToolStripButton();
			this.deleteRemarkButton = new System.Windows.Forms.ToolStripButton();
			this.viewRemarkBurron = new System.Windows.Forms.ToolStripButton();
			this.goToOrderFieldButton = new System.Windows.Forms.ToolStripButton();
			this.historyButton = new System.Windows.Forms.ToolStripButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.acceptButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.remarksGridView = new System.Windows.Forms.DataGridView();
			this.toolStripSplitButtonAddRemarkCommon = new System.Windows.Forms.ToolStripSplitButton();
			this.toolStripMenuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemAddFromTemplate = new System.Windows.Forms.ToolStripMenuItem();
			this.fixedColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.dateColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.remarkTextColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.typeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.userColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.telephoneColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.CheckNumberColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.orderStatusColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.Deleted = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.copyButton = new System.Windows.Forms.ToolStripButton();
			this.toolStrip1.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.remarksGridView)).BeginInit();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripSplitButtonAddRemarkCommon,
			this.addRemarkButton,
			this.copyButton,
			this.deleteRemarkButton,
			this.viewRemarkBurron,
			this.goToOrderFieldButton,
			this.historyButton});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(734, 25);
			this.toolStrip1.TabIndex = 0;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// addRemarkButton
			// 
			this.addRemarkButton.Image = Properties.Resources.add;
			this.addRemarkButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.addRemarkButton.Name = "addRemarkButton";
			this.addRemarkButton.Size = new System.Drawing.Size(141, 22);
			this.addRemarkButton.Text = "Добавить замечание";
			this.addRemarkButton.Click += new System.EventHandler(this.addRemarkButton_Click);
			// 
			// deleteRemarkButton
			// 
			this.deleteRemarkButton.Image = Properties.Resources.delete;
			this.deleteRemarkButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.deleteRemarkButton.Name = "deleteRemarkButton";
			this.deleteRemarkButton.Size = new System.Drawing.Size(133, 22);
			this.deleteRemarkButton.Text = "Удалить замечание";
			this.deleteRemarkButton.Click += new System.EventHandler(this.deleteRemarkButton_Click);
			// 
			// viewRemarkBurron
			// 
			this.viewRemarkBurron.Image = Properties.Resources.view_1;
			this.viewRemarkBurron.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.viewRemarkBurron.Name = "viewRemarkBurron";
			this.viewRemarkBurron.Size = new System.Drawing.Size(163, 22);
			this.viewRemarkBurron.Text = "Просмотреть замечание";
			this.viewRemarkBurron.Click += new System.EventHandler(this.viewRemarkButton_Click);
			// 
			// goToOrderFieldButton
			// 
			this.goToOrderFieldButton.Image = Properties.Resources.filter;
			this.goToOrderFieldButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.goToOrderFieldButton.Name = "goToOrderFieldButton";
			this.goToOrderFieldButton.Size = new System.Drawing.Size(156, 20);
			this.goToOrderFieldButton.Text = "Перейти к полю заявки";
			this.goToOrderFieldButton.Click += new System.EventHandler(this.goToOrderFieldButton_Click);
			// 
			// historyButton
			// 
			this.historyButton.Image = Properties.Resources.utilityText_16x16;
			this.historyButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.historyButton.Name = "historyButton";
			this.historyButton.Size = new System.Drawing.Size(137, 20);
			this.historyButton.Text = "История замечаний";
			this.historyButton.Click += new System.EventHandler(this.historyButton_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.acceptButton);
			this.panel1.Controls.Add(this.cancelButton);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 414);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(734, 33);
			this.panel1.TabIndex = 1;
			// 
			// acceptButton
			// 
			this.acceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.acceptButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.acceptButton.Location = new System.Drawing.Point(555, 6);
			this.acceptButton.Name = "acceptButton";
			this.acceptButton.Size = new System.Drawing.Size(75, 23);
			this.acceptButton.TabIndex = 0;
			this.acceptButton.Text = "Принять";
			this.acceptButton.UseVisualStyleBackColor = true;
			this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(636, 6);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Отмена";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// remarksGridView
			// 
			this.remarksGridView.AllowUserToAddRows = false;
			this.remarksGridView.AllowUserToDeleteRows = false;
			this.remarksGridView.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
			this.remarksGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.remarksGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.fixedColumn,
			this.dateColumn,
			this.remarkTextColumn,
			this.typeColumn,
			this.userColumn,
			this.telephoneColumn,
			this.CheckNumberColumn,
			this.orderStatusColumn,
			this.Deleted});
			this.remarksGridView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.remarksGridView.GridColor = System.Drawing.SystemColors.ControlLightLight;
			this.remarksGridView.Location = new System.Drawing.Point(0, 25);
			this.remarksGridView.MultiSelect = false;
			this.remarksGridView.Name = "remarksGridView";
			this.remarksGridView.RowHeadersVisible = false;
			this.remarksGridView.Size = new System.Drawing.Size(734, 389);
			this.remarksGridView.TabIndex = 2;
			this.remarksGridView.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.remarksGridView_CellMouseDoubleClick);
			// 
			// toolStripSplitButtonAddRemarkCommon
			// 
			this.toolStripSplitButtonAddRemarkCommon.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripMenuItemAdd,
			this.toolStripMenuItemAddFromTemplate});
			this.toolStripSplitButtonAddRemarkCommon.Image = Properties.Resources.add;
			this.toolStripSplitButtonAddRemarkCommon.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripSplitButtonAddRemarkCommon.Name = "toolStripSplitButtonAddRemarkCommon";
			this.toolStripSplitButtonAddRemarkCommon.Size = new System.Drawing.Size(153, 22);
			this.toolStripSplitButtonAddRemarkCommon.Text = "Добавить замечание";
			this.toolStripSplitButtonAddRemarkCommon.ButtonClick += new System.EventHandler(this.addRemarkButton_Click);
			// 
			// toolStripMenuItemAdd
			// 
			this.toolStripMenuItemAdd.Name = "toolStripMenuItemAdd";
			this.toolStripMenuItemAdd.Size = new System.Drawing.Size(257, 22);
			this.toolStripMenuItemAdd.Text = "Добавить замечание";
			this.toolStripMenuItemAdd.Click += new System.EventHandler(this.addRemarkButton_Click);
			// 
			// toolStripMenuItemAddFromTemplate
			// 
			this.toolStripMenuItemAddFromTemplate.Name = "toolStripMenuItemAddFromTemplate";
			this.toolStripMenuItemAddFromTemplate.Size = new System.Drawing.Size(257, 22);
			this.toolStripMenuItemAddFromTemplate.Text = "Добавить замечание из шаблона";
			this.toolStripMenuItemAddFromTemplate.Click += new System.EventHandler(this.toolStripMenuItemAddFromTemplate_Click);
			// 
			// fixedColumn
			// 
			this.fixedColumn.FalseValue = "False";
			this.fixedColumn.Frozen = true;
			this.fixedColumn.HeaderText = "Исправлено";
			this.fixedColumn.Name = "fixedColumn";
			this.fixedColumn.TrueValue = "True";
			// 
			// dateColumn
			// 
			this.dateColumn.Frozen = true;
			this.dateColumn.HeaderText = "Дата";
			this.dateColumn.Name = "dateColumn";
			this.dateColumn.ReadOnly = true;
			this.dateColumn.Width = 70;
			// 
			// remarkTextColumn
			// 
			this.remarkTextColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
			this.remarkTextColumn.Frozen = true;
			this.remarkTextColumn.HeaderText = "Замечание";
			this.remarkTextColumn.Name = "remarkTextColumn";
			this.remarkTextColumn.ReadOnly = true;
			this.remarkTextColumn.Width = 151;
			// 
			// typeColumn
			// 
			this.typeColumn.Frozen = true;
			this.typeColumn.HeaderText = "Тип замечания";
			this.typeColumn.Name = "typeColumn";
			this.typeColumn.ReadOnly = true;
			this.typeColumn.Width = 200;
			// 
			// userColumn
			// 
			this.userColumn.Frozen = true;
			this.userColumn.HeaderText = "ФИО специалиста";
			this.userColumn.Name = "userColumn";
			this.userColumn.ReadOnly = true;
			this.userColumn.Width = 150;
			// 
			// telephoneColumn
			// 
			this.telephoneColumn.Frozen = true;
			this.telephoneColumn.HeaderText = "Телефон";
			this.telephoneColumn.Name = "telephoneColumn";
			this.telephoneColumn.ReadOnly = true;
			this.telephoneColumn.Width = 140;
			// 
			// CheckNumberColumn
			// 
			this.CheckNumberColumn.Frozen = true;
			this.CheckNumberColumn.HeaderText = "Номер проверки";
			this.CheckNumberColumn.Name = "CheckNumberColumn";
			this.CheckNumberColumn.ReadOnly = true;
			this.CheckNumberColumn.Width = 120;
			// 
			// orderStatusColumn
			// 
			this.orderStatusColumn.HeaderText = "Статус заявки";
			this.orderStatusColumn.Name = "orderStatusColumn";
			this.orderStatusColumn.ReadOnly = true;
			this.orderStatusColumn.Width = 140;
			// 
			// Deleted
			// 
			this.Deleted.FalseValue = "false";
			this.Deleted.HeaderText = "Удалено";
			this.Deleted.Name = "Deleted";
			this.Deleted.ReadOnly = true;
			this.Deleted.TrueValue = "true";
			this.Deleted.Width = 70;
			// 
			// copyButton
			// 
			this.copyButton.Image = Properties.Resources.copy;
			this.copyButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.copyButton.Name = "copyButton";
			this.copyButton.Size = new System.Drawing.Size(92, 22);
			this.copyButton.Text = "Копировать";
			this.copyButton.Click += new System.EventHandler(this.copyButton_Click);
			// 
			// OrderRemarksForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(734, 447);
			this.Controls.Add(this.remarksGridView);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.toolStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "OrderRemarksForm";
			this.Text = "Замечания к заявке";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OrderRemarksForm_FormClosing);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.remarksGridView)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button acceptButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.DataGridView remarksGridView;
		private System.Windows.Forms.ToolStripButton viewRemarkBurron;
		private System.Windows.Forms.ToolStripButton addRemarkButton;
		private System.Windows.Forms.ToolStripButton deleteRemarkButton;
		private System.Windows.Forms.ToolStripButton historyButton;
		private System.Windows.Forms.ToolStripButton goToOrderFieldButton;
		private System.Windows.Forms.ToolStripSplitButton toolStripSplitButtonAddRemarkCommon;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAdd;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAddFromTemplate;
		private System.Windows.Forms.DataGridViewCheckBoxColumn fixedColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn dateColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn remarkTextColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn typeColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn userColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn telephoneColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn CheckNumberColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn orderStatusColumn;
		private System.Windows.Forms.DataGridViewCheckBoxColumn Deleted;
		private System.Windows.Forms.ToolStripButton copyButton;
	}
}
