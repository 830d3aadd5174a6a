namespace Velvotra.Client.Operator
{
	partial class CompetitionDocumentForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompetitionDocumentForm));
			this.glacialListDocuments = new Velvotra.Controls.GlacialList();
			this.bottomPanel = new System.Windows.Forms.Panel();
			this.saveChangesButton = new System.Windows.Forms.Button();
			this.mainToolStrip = new System.Windows.Forms.ToolStrip();
			this.addDocumentToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.editDocumentToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.delDocumentToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.refreshToolStripButton = new System.Windows.Forms.ToolStripButton();
			this.bottomPanel.SuspendLayout();
			this.mainToolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// glacialListDocuments
			// 
			this.glacialListDocuments.AlternateBackground = System.Drawing.Color.DarkGreen;
			this.glacialListDocuments.AutoHeight = false;
			this.glacialListDocuments.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.glacialListDocuments.Dock = System.Windows.Forms.DockStyle.Fill;
			this.glacialListDocuments.GridColor = System.Drawing.Color.LightGray;
			this.glacialListDocuments.GridLines = Velvotra.Controls.GLGridLines.gridNone;
			this.glacialListDocuments.GridLineStyle = Velvotra.Controls.GLGridLineStyles.gridSolid;
			this.glacialListDocuments.GridTypes = Velvotra.Controls.GLGridTypes.gridBoth;
			this.glacialListDocuments.HeaderHeight = 22;
			this.glacialListDocuments.HotTrackingColor = System.Drawing.Color.LightGray;
			this.glacialListDocuments.HoverTime = 1;
			this.glacialListDocuments.ImageList = null;
			this.glacialListDocuments.ItemHeight = 20;
			this.glacialListDocuments.Location = new System.Drawing.Point(0, 25);
			this.glacialListDocuments.Name = "glacialListDocuments";
			this.glacialListDocuments.SelectedTextColor = System.Drawing.Color.White;
			this.glacialListDocuments.SelectionColor = System.Drawing.Color.DarkBlue;
			this.glacialListDocuments.Size = new System.Drawing.Size(784, 362);
			this.glacialListDocuments.SuperFlatHeaderColor = System.Drawing.Color.White;
			this.glacialListDocuments.TabIndex = 7;
			this.glacialListDocuments.DoubleClick += new System.EventHandler(this.glacialListDocuments_DoubleClick);
			this.glacialListDocuments.Resize += new System.EventHandler(this.glacialListDocuments_Resize);
			// 
			// bottomPanel
			// 
			this.bottomPanel.Controls.Add(this.saveChangesButton);
			this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bottomPanel.Location = new System.Drawing.Point(0, 387);
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.Size = new System.Drawing.Size(784, 35);
			this.bottomPanel.TabIndex = 53;
			// 
			// saveChangesButton
			// 
			this.saveChangesButton.Image = global::Velvotra.Client.Operator.Properties.Resources.save_16x16;
			this.saveChangesButton.Location = new System.Drawing.Point(684, 6);
			this.saveChangesButton.Name = "saveChangesButton";
			this.saveChangesButton.Size = new System.Drawing.Size(88, 23);
			this.saveChangesButton.TabIndex = 0;
			this.saveChangesButton.Text = "Сохранить";
			this.saveChangesButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.saveChangesButton.UseVisualStyleBackColor = true;
			this.saveChangesButton.Click += new System.EventHandler(this.saveChangesButton_Click);
			// 
			// mainToolStrip
			// 
			this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addDocumentToolStripButton,
            this.editDocumentToolStripButton,
            this.delDocumentToolStripButton,
            this.refreshToolStripButton});
			this.mainToolStrip.Location = new System.Drawing.Point(0, 0);
			this.mainToolStrip.Name = "mainToolStrip";
			this.mainToolStrip.Size = new System.Drawing.Size(784, 25);
			this.mainToolStrip.TabIndex = 53;
			this.mainToolStrip.Text = "toolStrip1";
			// 
			// addDocumentToolStripButton
			// 
			this.addDocumentToolStripButton.Image = global::Velvotra.Client.Operator.Properties.Resources.add_16x16;
			this.addDocumentToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.addDocumentToolStripButton.Name = "addDocumentToolStripButton";
			this.addDocumentToolStripButton.Size = new System.Drawing.Size(79, 22);
			this.addDocumentToolStripButton.Text = "Добавить";
			this.addDocumentToolStripButton.Click += new System.EventHandler(this.addDocumentToolStripButton_Click);
			// 
			// editDocumentToolStripButton
			// 
			this.editDocumentToolStripButton.Image = global::Velvotra.Client.Operator.Properties.Resources.edit;
			this.editDocumentToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.editDocumentToolStripButton.Name = "editDocumentToolStripButton";
			this.editDocumentToolStripButton.Size = new System.Drawing.Size(107, 22);
			this.editDocumentToolStripButton.Text = "Редактировать";
			this.editDocumentToolStripButton.Click += new System.EventHandler(this.editDocumentToolStripButton_Click);
			// 
			// delDocumentToolStripButton
			// 
			this.delDocumentToolStripButton.Image = global::Velvotra.Client.Operator.Properties.Resources.delete_16x16;
			this.delDocumentToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.delDocumentToolStripButton.Name = "delDocumentToolStripButton";
			this.delDocumentToolStripButton.Size = new System.Drawing.Size(71, 22);
			this.delDocumentToolStripButton.Text = "Удалить";
			this.delDocumentToolStripButton.Click += new System.EventHandler(this.delDocumentToolStripButton_Click);
			// 
			// refreshToolStripButton
			// 
			this.refreshToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.refreshToolStripButton.Image = global::Velvotra.Client.Operator.Properties.Resources.refresh;
			this.refreshToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.refreshToolStripButton.Name = "refreshToolStripButton";
			this.refreshToolStripButton.Size = new System.Drawing.Size(81, 22);
			this.refreshToolStripButton.Text = "Обновить";
			this.refreshToolStripButton.Click += new System.EventHandler(this.refreshToolStripButton_Click);
			// 
			// CompetitionDocumentForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(784, 422);
			this.Controls.Add(this.glacialListDocuments);
			this.Controls.Add(this.bottomPanel);
			this.Controls.Add(this.mainToolStrip);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "CompetitionDocumentForm";
			this.Text = "Документы на торги";
			this.bottomPanel.ResumeLayout(false);
			this.mainToolStrip.ResumeLayout(false);
			this.mainToolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private Velvotra.Controls.GlacialList glacialListDocuments;
		private System.Windows.Forms.ToolStrip mainToolStrip;
		private System.Windows.Forms.ToolStripButton addDocumentToolStripButton;
		private System.Windows.Forms.ToolStripButton delDocumentToolStripButton;
		private System.Windows.Forms.ToolStripButton refreshToolStripButton;
		private System.Windows.Forms.Button saveChangesButton;
		private System.Windows.Forms.ToolStripButton editDocumentToolStripButton;
		private System.Windows.Forms.Panel bottomPanel;
	}
}
