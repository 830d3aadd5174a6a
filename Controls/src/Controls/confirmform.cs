/*
 * A small yes/no dialog that shows the text passed to its constructor. Its buttons return
 * DialogResult.OK or Cancel, Enter and Escape are bound to them, and a checkbox is exposed through
 * DoNotShow.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Velvotra.Controls
{
	public class ConfirmForm : Form
	{
		private CheckBox doNotShowCheckBox;
		private Button okButton;
		private Button cancelButton;
		private Label labelMessage;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ConfirmForm(string text)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			labelMessage.Text = text;
		}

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

		#region Designer generated code

		/// <summary>
		/// Reads and writes the checkbox directly, so the value can be preset before the dialog is
		/// shown and read after it closes.
		/// </summary>
		public bool DoNotShow
		{
			get{return doNotShowCheckBox.Checked;}
			set{doNotShowCheckBox.Checked = value;}
		}

		private void InitializeComponent()
		{
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.doNotShowCheckBox = new System.Windows.Forms.CheckBox();
			this.labelMessage = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// okButton
			// 
			this.okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(194, 66);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 0;
			this.okButton.Text = "Да";
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(274, 66);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Нет";
			// 
			// doNotShowCheckBox
			// 
			this.doNotShowCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.doNotShowCheckBox.Location = new System.Drawing.Point(8, 66);
			this.doNotShowCheckBox.Name = "doNotShowCheckBox";
			this.doNotShowCheckBox.Size = new System.Drawing.Size(184, 24);
			this.doNotShowCheckBox.TabIndex = 2;
			this.doNotShowCheckBox.Text = "Больше не показывать";
			// 
			// labelMessage
			// 
			this.labelMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelMessage.Location = new System.Drawing.Point(16, 16);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(330, 42);
			this.labelMessage.TabIndex = 3;
			// 
			// ConfirmForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(354, 96);
			this.Controls.Add(this.labelMessage);
			this.Controls.Add(this.doNotShowCheckBox);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MinimumSize = new System.Drawing.Size(360, 120);
			this.Name = "ConfirmForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);

		}
		#endregion
	}
}
