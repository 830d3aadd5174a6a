/*
 * Modal dialog in which the user types a free-text note for an offer. Pressing the save button
 * copies the text into ResumeText and closes the dialog with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Common
{
	public class OfferResumeEditForm : System.Windows.Forms.Form
	{
		private string _resumeText = null;

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox tbRezume;
		private System.Windows.Forms.Button btnSaveRezume;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		public OfferResumeEditForm()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Read this after ShowDialog returns OK. The setter only stores the value and does not
		/// fill the text box.
		/// </summary>
		public string ResumeText
		{
			get {return _resumeText;}
			set {_resumeText = value;}
		}

		#region Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OfferResumeEditForm));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.tbRezume = new System.Windows.Forms.TextBox();
			this.btnSaveRezume = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.groupBox1.Controls.Add(this.tbRezume);
			this.groupBox1.Location = new System.Drawing.Point(0, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(392, 144);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = " Введите примечание для данного предложения ";
			// 
			// tbRezume
			// 
			this.tbRezume.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbRezume.Location = new System.Drawing.Point(3, 16);
			this.tbRezume.Multiline = true;
			this.tbRezume.Name = "tbRezume";
			this.tbRezume.Size = new System.Drawing.Size(386, 125);
			this.tbRezume.TabIndex = 0;
			this.tbRezume.Text = "";
			// 
			// btnSaveRezume
			// 
			this.btnSaveRezume.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSaveRezume.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSaveRezume.ForeColor = System.Drawing.SystemColors.Control;
			this.btnSaveRezume.Image = ((System.Drawing.Image)(resources.GetObject("btnSaveRezume.Image")));
			this.btnSaveRezume.Location = new System.Drawing.Point(352, 160);
			this.btnSaveRezume.Name = "btnSaveRezume";
			this.btnSaveRezume.Size = new System.Drawing.Size(32, 32);
			this.btnSaveRezume.TabIndex = 1;
			this.btnSaveRezume.Click += new System.EventHandler(this.SaveRezume_Click);
			// 
			// OfferResumeEditForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 196);
			this.Controls.Add(this.btnSaveRezume);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "OfferResumeEditForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Примечание";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void SaveRezume_Click(object sender, EventArgs e)
		{
			this._resumeText = this.tbRezume.Text;
			this.DialogResult = DialogResult.OK;
		}
	}
}
