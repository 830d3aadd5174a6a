namespace Velvotra.Client.Operator
{
	partial class CandidateDocTypesListForm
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CandidateDocTypesListForm));
			this.listViewDirectoryControl = new Velvotra.Controls.ListViewDirectoryControl();
			this.bottomPanel = new System.Windows.Forms.Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.acceptButton = new System.Windows.Forms.Button();
			this.bottomPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// listViewDirectoryControl
			// 
			this.listViewDirectoryControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listViewDirectoryControl.Location = new System.Drawing.Point(0, 0);
			this.listViewDirectoryControl.Name = "listViewDirectoryControl";
			this.listViewDirectoryControl.SelectedItem = null;
			this.listViewDirectoryControl.Size = new System.Drawing.Size(496, 459);
			this.listViewDirectoryControl.TabIndex = 0;
			// 
			// bottomPanel
			// 
			this.bottomPanel.Controls.Add(this.cancelButton);
			this.bottomPanel.Controls.Add(this.acceptButton);
			this.bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.bottomPanel.Location = new System.Drawing.Point(0, 459);
			this.bottomPanel.Name = "bottomPanel";
			this.bottomPanel.Size = new System.Drawing.Size(496, 35);
			this.bottomPanel.TabIndex = 5;
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(409, 6);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 6;
			this.cancelButton.Text = "Отмена";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// acceptButton
			// 
			this.acceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.acceptButton.Location = new System.Drawing.Point(313, 6);
			this.acceptButton.Name = "acceptButton";
			this.acceptButton.Size = new System.Drawing.Size(90, 23);
			this.acceptButton.TabIndex = 5;
			this.acceptButton.Text = "Сохранить";
			this.acceptButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.acceptButton.UseVisualStyleBackColor = true;
			// 
			// CandidateDocTypesListForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(496, 494);
			this.Controls.Add(this.listViewDirectoryControl);
			this.Controls.Add(this.bottomPanel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "CandidateDocTypesListForm";
			this.Text = "Виды документов на торги";
			this.Load += new System.EventHandler(this.CompetitionDocumentList_Load);
			this.ResizeEnd += new System.EventHandler(this.CandidateDocTypesListForm_ResizeEnd);
			this.bottomPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private Velvotra.Controls.ListViewDirectoryControl listViewDirectoryControl;
		private System.Windows.Forms.Panel bottomPanel;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button acceptButton;
	}
}
