/*
 * Shows a fixed-size warning dialog that reports how many returned trades are new and how many
 * there are in total, and asks whether to open their list. The constructor builds the controls and
 * then fills in the message. The message is styled by selecting each of its two sentences in turn.
 * The icon is painted on demand, and the buttons answer through DialogResult: Yes as OK, No as
 * Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Velvotra.Client.Operator
{
	/// <summary>
	/// Summary description for ReturnedTradesWarningDialog.
	/// </summary>
	public class ReturnedTradesWarningDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.PictureBox iconPicBox;
		private System.Windows.Forms.RichTextBox messageRichTextBox;

		public ReturnedTradesWarningDialog(int newCount, int allCount)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			ShowMessage(newCount, allCount);
		}

		public void ShowMessage(int newCount, int allCount)
		{
			String first = "Обнаружены новые отклоненные торги: " + newCount.ToString() + " шт. ";
			String last = "Общее количество отклоненных торгов: " + allCount.ToString() +
				" шт. Открыть список отклоненных торгов?";
			messageRichTextBox.Text = first + last;
			// Find returns the start of the first sentence, which is 0 because it leads the text;
			// that range is made bold and red.
			messageRichTextBox.Select(messageRichTextBox.Find(first), first.Length);
			messageRichTextBox.SelectionFont = new Font("Microsoft Sans Serif", 8, System.Drawing.FontStyle.Bold);
			messageRichTextBox.SelectionColor = Color.Red;

			// The second sentence starts where the first ends and is set back to the regular
			// weight.
			messageRichTextBox.Select(messageRichTextBox.Find(last), last.Length);
			messageRichTextBox.SelectionFont = new Font("Microsoft Sans Serif", 8, System.Drawing.FontStyle.Regular);

			// Collapsing the selection to the start leaves no text shown as selected when the
			// dialog opens.
			messageRichTextBox.SelectionStart = 0;
			messageRichTextBox.SelectionLength = 0;
		}

		private void iconPicBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Drawn at each paint, since the picture box has no Image set.
			e.Graphics.DrawIcon(System.Drawing.SystemIcons.Warning, 0, 0);
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.iconPicBox = new System.Windows.Forms.PictureBox();
			this.messageRichTextBox = new System.Windows.Forms.RichTextBox();
			((System.ComponentModel.ISupportInitialize)(this.iconPicBox)).BeginInit();
			this.SuspendLayout();
			// 
			// okButton
			// 
			this.okButton.Location = new System.Drawing.Point(98, 70);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "Да";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(179, 70);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Нет";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// iconPicBox
			// 
			this.iconPicBox.Location = new System.Drawing.Point(12, 12);
			this.iconPicBox.Name = "iconPicBox";
			this.iconPicBox.Size = new System.Drawing.Size(40, 38);
			this.iconPicBox.TabIndex = 2;
			this.iconPicBox.TabStop = false;
			this.iconPicBox.Paint += new System.Windows.Forms.PaintEventHandler(this.iconPicBox_Paint);
			// 
			// messageRichTextBox
			// 
			this.messageRichTextBox.BackColor = System.Drawing.SystemColors.Control;
			this.messageRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.messageRichTextBox.Location = new System.Drawing.Point(58, 12);
			this.messageRichTextBox.Name = "messageRichTextBox";
			this.messageRichTextBox.Size = new System.Drawing.Size(282, 52);
			this.messageRichTextBox.TabIndex = 3;
			this.messageRichTextBox.Text = "";
			// 
			// ReturnedTradesWarningDialog
			// 
			this.AcceptButton = this.okButton;
			this.AccessibleRole = System.Windows.Forms.AccessibleRole.Dialog;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(352, 105);
			this.Controls.Add(this.messageRichTextBox);
			this.Controls.Add(this.iconPicBox);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReturnedTradesWarningDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Обнаружены новые отклонненые торги!";
			((System.ComponentModel.ISupportInitialize)(this.iconPicBox)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

	}
}
