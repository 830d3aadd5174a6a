namespace Velvotra.Common.OfferMark
{
	partial class OfferCriteria
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tvOfferCriteria = new System.Windows.Forms.TreeView();
			this.tbTextCriteria = new System.Windows.Forms.TextBox();
			this.bSaveCriteria = new System.Windows.Forms.Button();
			this.bDeleteCriteria = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.lCriteriaName = new System.Windows.Forms.Label();
			this.lCriteriaWeightingFactor = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// tvOfferCriteria
			// 
			this.tvOfferCriteria.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tvOfferCriteria.FullRowSelect = true;
			this.tvOfferCriteria.ImageIndex = -1;
			this.tvOfferCriteria.Location = new System.Drawing.Point(0, 0);
			this.tvOfferCriteria.Name = "tvOfferCriteria";
			this.tvOfferCriteria.SelectedImageIndex = -1;
			this.tvOfferCriteria.Size = new System.Drawing.Size(328, 494);
			this.tvOfferCriteria.TabIndex = 0;
			this.tvOfferCriteria.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvOfferCriteria_AfterSelect);
			// 
			// tbTextCriteria
			// 
			this.tbTextCriteria.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbTextCriteria.Location = new System.Drawing.Point(0, 136);
			this.tbTextCriteria.Multiline = true;
			this.tbTextCriteria.Name = "tbTextCriteria";
			this.tbTextCriteria.Size = new System.Drawing.Size(344, 360);
			this.tbTextCriteria.TabIndex = 1;
			this.tbTextCriteria.Text = "";
			// 
			// bSaveCriteria
			// 
			this.bSaveCriteria.Location = new System.Drawing.Point(16, 80);
			this.bSaveCriteria.Name = "bSaveCriteria";
			this.bSaveCriteria.TabIndex = 2;
			this.bSaveCriteria.Text = "Применить";
			this.bSaveCriteria.Click += new System.EventHandler(this.bSaveCriteria_Click);
			// 
			// bDeleteCriteria
			// 
			this.bDeleteCriteria.Location = new System.Drawing.Point(104, 80);
			this.bDeleteCriteria.Name = "bDeleteCriteria";
			this.bDeleteCriteria.TabIndex = 3;
			this.bDeleteCriteria.Text = "Очистить";
			this.bDeleteCriteria.Click += new System.EventHandler(this.bDeleteCriteria_Click);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Location = new System.Drawing.Point(8, 112);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(328, 16);
			this.label1.TabIndex = 4;
			this.label1.Text = "Предложение по критерию";
			// 
			// lCriteriaName
			// 
			this.lCriteriaName.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lCriteriaName.Location = new System.Drawing.Point(8, 8);
			this.lCriteriaName.Name = "lCriteriaName";
			this.lCriteriaName.Size = new System.Drawing.Size(336, 24);
			this.lCriteriaName.TabIndex = 5;
			// 
			// lCriteriaWeightingFactor
			// 
			this.lCriteriaWeightingFactor.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lCriteriaWeightingFactor.Location = new System.Drawing.Point(8, 40);
			this.lCriteriaWeightingFactor.Name = "lCriteriaWeightingFactor";
			this.lCriteriaWeightingFactor.Size = new System.Drawing.Size(336, 32);
			this.lCriteriaWeightingFactor.TabIndex = 6;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.tvOfferCriteria);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(328, 494);
			this.panel1.TabIndex = 7;
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(328, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 494);
			this.splitter1.TabIndex = 8;
			this.splitter1.TabStop = false;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.bSaveCriteria);
			this.panel2.Controls.Add(this.bDeleteCriteria);
			this.panel2.Controls.Add(this.label1);
			this.panel2.Controls.Add(this.lCriteriaName);
			this.panel2.Controls.Add(this.lCriteriaWeightingFactor);
			this.panel2.Controls.Add(this.tbTextCriteria);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(331, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(349, 494);
			this.panel2.TabIndex = 9;
			// 
			// OfferCriteria
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(680, 494);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.panel1);
			this.Name = "OfferCriteria";
			this.Text = "Предложения по критериям";
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.Button bSaveCriteria;
		private System.Windows.Forms.Button bDeleteCriteria;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TreeView tvOfferCriteria;
		private System.Windows.Forms.TextBox tbTextCriteria;
		private System.Windows.Forms.Label lCriteriaName;
		private System.Windows.Forms.Label lCriteriaWeightingFactor;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel panel2;
	}
}
