namespace Velvotra.Client.Operator
{
	partial class UC_PagesLinkLabel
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
			this.linkLabelsPanel = new System.Windows.Forms.Panel();
			this.labelNumberOfPages = new System.Windows.Forms.Label();
			this.nextButton = new System.Windows.Forms.Button();
			this.selectedPageUpDown = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.linkLabelsPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.selectedPageUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// linkLabelsPanel
			// 
			this.linkLabelsPanel.Controls.Add(this.labelNumberOfPages);
			this.linkLabelsPanel.Controls.Add(this.nextButton);
			this.linkLabelsPanel.Controls.Add(this.selectedPageUpDown);
			this.linkLabelsPanel.Controls.Add(this.label1);
			this.linkLabelsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.linkLabelsPanel.Location = new System.Drawing.Point(0, 0);
			this.linkLabelsPanel.Name = "linkLabelsPanel";
			this.linkLabelsPanel.Size = new System.Drawing.Size(659, 40);
			this.linkLabelsPanel.TabIndex = 0;
			// 
			// labelNumberOfPages
			// 
			this.labelNumberOfPages.AutoSize = true;
			this.labelNumberOfPages.Location = new System.Drawing.Point(171, 5);
			this.labelNumberOfPages.Name = "labelNumberOfPages";
			this.labelNumberOfPages.Size = new System.Drawing.Size(22, 13);
			this.labelNumberOfPages.TabIndex = 3;
			this.labelNumberOfPages.Text = "из ";
			// 
			// nextButton
			// 
			this.nextButton.Location = new System.Drawing.Point(131, 3);
			this.nextButton.Name = "nextButton";
			this.nextButton.Size = new System.Drawing.Size(34, 20);
			this.nextButton.TabIndex = 2;
			this.nextButton.Text = ">";
			this.nextButton.UseVisualStyleBackColor = true;
			this.nextButton.Click += new System.EventHandler(this.button_Click);
			// 
			// selectedPageUpDown
			// 
			this.selectedPageUpDown.Location = new System.Drawing.Point(64, 3);
			this.selectedPageUpDown.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.selectedPageUpDown.Name = "selectedPageUpDown";
			this.selectedPageUpDown.Size = new System.Drawing.Size(61, 20);
			this.selectedPageUpDown.TabIndex = 1;
			this.selectedPageUpDown.Value = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.selectedPageUpDown.KeyDown += new System.Windows.Forms.KeyEventHandler(this.selectedPageUpDown_KeyDown);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(0, 5);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(55, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Страница";
			// 
			// UC_PagesLinkLabel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.linkLabelsPanel);
			this.Name = "UC_PagesLinkLabel";
			this.Size = new System.Drawing.Size(659, 40);
			this.Load += new System.EventHandler(this.UC_PagesLinkLabel_Load);
			this.linkLabelsPanel.ResumeLayout(false);
			this.linkLabelsPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.selectedPageUpDown)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Panel linkLabelsPanel;
		private System.Windows.Forms.NumericUpDown selectedPageUpDown;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button nextButton;
		private System.Windows.Forms.Label labelNumberOfPages;
	}
}
