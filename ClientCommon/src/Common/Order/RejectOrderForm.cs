/*
 * A modal dialog in which the user enters a reason for rejecting an order or a planned purchase.
 * The caller shows it, checks the DialogResult, and then reads Comment. The OK button returns OK
 * and is the form's AcceptButton, so Enter confirms; the other button returns Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace Velvotra.Common.Order
{
	public class RejectOrderForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label _rejectReasonLabel;
		private System.Windows.Forms.Label _orderNameLabel;
		private System.Windows.Forms.ToolTip _toolTip;
		private System.Windows.Forms.TextBox _commentTextBox;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.Button _okButton;
		public RejectOrderForm(String reestrNumber, String orderName, bool fromPlan)
		{
			// Must run first, because it creates the labels and text box that the following lines
			// fill in.
			InitializeComponent();
			// fromPlan switches the heading to planned-purchase wording. A null or empty number
			// drops the "№" part; otherwise the number and the name go on separate lines.
			if (fromPlan)
			{
				if (String.IsNullOrEmpty(reestrNumber))
					_orderNameLabel.Text = "Планируемая закупка " + orderName;
				else
					_orderNameLabel.Text = "Планируемая закупка №" + reestrNumber + " "+ System.Environment.NewLine + orderName;
			}
			else
			{
				if (String.IsNullOrEmpty(reestrNumber))
					_orderNameLabel.Text = "Заявка " +  orderName;
				else
					_orderNameLabel.Text = "Заявка №" + reestrNumber + System.Environment.NewLine + orderName;
			}

			// Pre-fills the reason from the DefaultRejectReason parameter when it exists, and the
			// user can still edit it.
			if (Parameters.Instance.Contains("DefaultRejectReason"))
				_commentTextBox.Text = Parameters.Instance.GetValue("DefaultRejectReason");
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                if (components != null)
                    components.Dispose();
			}
			base.Dispose(disposing);
		}

        public string Comment
        {
            get { return _commentTextBox.Text; }
            set { _commentTextBox.Text = value; }
        }

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._rejectReasonLabel = new System.Windows.Forms.Label();
			this._commentTextBox = new System.Windows.Forms.TextBox();
			this._okButton = new System.Windows.Forms.Button();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._orderNameLabel = new System.Windows.Forms.Label();
			this._cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _rejectReasonLabel
			// 
			this._rejectReasonLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._rejectReasonLabel.Location = new System.Drawing.Point(8, 80);
			this._rejectReasonLabel.Name = "_rejectReasonLabel";
			this._rejectReasonLabel.Size = new System.Drawing.Size(304, 16);
			this._rejectReasonLabel.TabIndex = 1;
			this._rejectReasonLabel.Text = "Укажите причину:";
			// 
			// _commentTextBox
			// 
			this._commentTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._commentTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._commentTextBox.Location = new System.Drawing.Point(8, 96);
			this._commentTextBox.Multiline = true;
			this._commentTextBox.Name = "_commentTextBox";
			this._commentTextBox.Size = new System.Drawing.Size(432, 88);
			this._commentTextBox.TabIndex = 3;
			// 
			// _okButton
			// 
			this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._okButton.ForeColor = System.Drawing.SystemColors.WindowText;
			this._okButton.Location = new System.Drawing.Point(284, 193);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new System.Drawing.Size(75, 23);
			this._okButton.TabIndex = 4;
			this._okButton.Text = "Отказать";
			// 
			// _orderNameLabel
			// 
			this._orderNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._orderNameLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._orderNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this._orderNameLabel.Location = new System.Drawing.Point(8, 8);
			this._orderNameLabel.Name = "_orderNameLabel";
			this._orderNameLabel.Size = new System.Drawing.Size(432, 64);
			this._orderNameLabel.TabIndex = 5;
			this._orderNameLabel.Text = "Заявка:";
			// 
			// _cancelButton
			// 
			this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.Location = new System.Drawing.Point(365, 193);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(75, 23);
			this._cancelButton.TabIndex = 6;
			this._cancelButton.Text = "Отмена";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// RejectOrderForm
			// 
			this.AcceptButton = this._okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(448, 228);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._orderNameLabel);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._commentTextBox);
			this.Controls.Add(this._rejectReasonLabel);
			this.Name = "RejectOrderForm";
			this.Text = "Отказ в принятии";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
